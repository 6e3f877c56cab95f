/*
 * Holds the UI sprite atlases and hands out their sprites by name: UI parts, shop icons of
 * buildings, cat icons, element, currency and badge icons and puzzle parts. No scene holds it:
 * Instance is made on first use from the prefab Resources/SpriteAtlasHolder and kept across scenes.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SpriteAtlasHolder : MonoBehaviour
{
    private static SpriteAtlasHolder instance;
    public static SpriteAtlasHolder Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holderObject = Instantiate(Resources.Load("SpriteAtlasHolder")) as GameObject;
                DontDestroyOnLoad(holderObject);
                instance = holderObject.GetComponent<SpriteAtlasHolder>();
            }
            return instance;
        }
    }

    [SerializeField] SpriteAtlas uiAtlas;
    [SerializeField] SpriteAtlas shopAtlas;
    [SerializeField] SpriteAtlas catAtlas;
    [SerializeField] SpriteAtlas elementAtlas;
    [SerializeField] SpriteAtlas badgeAtlas;
    [SerializeField] SpriteAtlas puzzleAtlas;

    public Sprite GetUISprite(string name)
    {
        return uiAtlas.GetSprite(name);
    }

    public Sprite GetShopIcon(int buildingId)
    {
        return shopAtlas.GetSprite("shop_" + buildingId);
    }

    public Sprite GetCatIcon(int catNo)
    {
        return catAtlas.GetSprite(CatManager.GetImageNameNGUI(catNo));
    }

    public Sprite GetElementIcon(int element)
    {
        return elementAtlas.GetSprite("element_" + element);
    }

    // 通貨なし(None)は該当スプライトなし
    public Sprite GetCurrencyIcon(BuyManager.CurrencyType currencyType)
    {
        return uiAtlas.GetSprite("currency_" + (int)currencyType);
    }

    public Sprite GetBadgeIcon(int badgeId)
    {
        return badgeAtlas.GetSprite("badge_" + badgeId);
    }

    public Sprite GetPuzzleSprite(string name)
    {
        return puzzleAtlas.GetSprite(name);
    }
}
