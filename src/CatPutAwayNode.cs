/*
 * One selectable cat row used by the put-away and sale lists. It shows the icon, level, optional
 * name, a mix badge and optional favorite and new markers, and passes its cat to clickAction on a
 * click. The name, favorite and new objects are null-checked, so the same node fits layouts
 * without them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CatPutAwayNode : MonoBehaviour
{
    [SerializeField] private Image catImage;
    [SerializeField] private Text levelText;
    [SerializeField] private Text nameText;
    [SerializeField] private Image mixImage;
    [SerializeField] private GameObject selectFrame;
    [SerializeField] private GameObject favoriteObject;
    [SerializeField] private GameObject newObject;

    public UserCatData userCat { get; private set; }
    public Action<UserCatData> clickAction;

    public void Initialize(UserCatData userCat, bool isNew = false)
    {
        this.userCat = userCat;
        
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(userCat.catNo);
        if (nameText != null)
        {
            nameText.text = userCat.name;
        }

        // Mix 2 shows no level and the baby icon, and mix 1 gets the coupling icon. Any other
        // non-zero mix shows the badge with whatever sprite it already had.
        if (userCat.mix == 2) levelText.text = string.Empty;
        else levelText.text = "Lv." + MstData.GetMstLevelNum(userCat.stroke);

        mixImage.gameObject.SetActive(userCat.mix!=0);
        if (mixImage.gameObject.activeSelf)
        {
            if (userCat.mix == 1) mixImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("coupling_icon");
            else if (userCat.mix == 2) mixImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("baby_icon");
        }

        // Initialization always clears the selection frame; the owner sets it through SetSelect.
        selectFrame.SetActive(false);

        if (favoriteObject != null)
        {
            favoriteObject.SetActive(SaveData.Instance.favoriteNo==userCat.catNo && SaveData.Instance.favoriteIdentity==userCat.identity);
        }

        if (newObject != null)
        {
            newObject.SetActive(isNew);
        }
    }

    public void Click()
    {
        if(clickAction!=null) clickAction(userCat);
    }
    
    public void SetSelect(bool active)
    {
        selectFrame.SetActive(active);
    }
}
