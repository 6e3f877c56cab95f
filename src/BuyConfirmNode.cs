/*
 * Fills one row of a purchase or sale confirmation with the item icon, a price, and either a
 * quantity or rarity stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmNode : MonoBehaviour {
    [SerializeField] private Image itemImage;
    [SerializeField] private Image currencyImage;
    [SerializeField] private Text priceText;
    [SerializeField] private Text volumeText;
    [SerializeField] private GameObject[] starObjects;
    
    public void InitializeShop(MstBuilding mstBuilding, int count) {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
        // Total price is unit price times count, so 200 at count 3 shows "600".
        priceText.text = (mstBuilding.money * count).ToString();
        volumeText.text = "x" + count;
    }
    
    public void InitializeSale(MstBuilding mstBuilding) {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        priceText.text = mstBuilding.salePrice.ToString();
        for (int i = 0, n = starObjects.Length; i < n; i++)
        {
            // Lights the first rare stars: rare 2 turns on stars 0 and 1 and hides the rest. A
            // rarity above the star count lights them all.
            starObjects[i].SetActive(i<mstBuilding.rare);
        }
    }
}
