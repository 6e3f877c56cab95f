/*
 * One tile in the cat-type grid. The owning list calls one of the two initializers with a master
 * cat entry. The tile then shows the icon, localized name, both element icons and an owned count,
 * plus a lock when none are owned and, in the dictionary, a favourite mark. Click hands that entry
 * to whatever clickAction the list assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CatTypeNode : MonoBehaviour
{
    [SerializeField]
    CatVisualDictionaryWindow catVisualDictionaryWindow = null;

    //猫データ
    public Action<MstCat> clickAction = null;

    #region SerializeField
    [SerializeField]
    Image[] catImages = null;
    [SerializeField]
    Text nameText = null;
    [SerializeField]
    Button button = null;
    [SerializeField]
    GameObject lockObject = null;
    [SerializeField]
    GameObject putInfoObject = null;
    [SerializeField]
    Text putInfoText = null;
    [SerializeField]
    GameObject favoriteObject = null;

    [SerializeField]
    Image element1Image = null;
    [SerializeField]
    Image element2Image = null;
    #endregion

    MstCat mstCat = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void InitializeDictionary(MstCat mstCat, bool selectFavorite, bool isContest)
    {
        this.mstCat = mstCat;

        // Owning no cat of this type disables the button, shows the lock and hides the count.
        int ownedNum = SaveData.Instance.GetCatPossesionNum(mstCat.id);

        //アイコン設定
        Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        for (int i = 0, max = catImages.Length; i < max; i++)
        {
            catImages[i].sprite = sprite;
        }

        //名前
        nameText.text = Localization.GetText(mstCat.name);

        //属性
        element1Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element1);
        element2Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element2);

        button.interactable = (ownedNum > 0);

        lockObject.SetActive(ownedNum == 0);
        putInfoObject.SetActive((ownedNum > 0));
        if (ownedNum > 0)
        {
            if (!isContest)
            {
                // Outside a contest the count reads usable/owned, where usable subtracts cats of
                // this type in the Get use state. For example, owning 3 with 1 in that state shows
                // 2/3.
                int usableNum = ownedNum - SaveData.Instance.GetCatNum(mstCat.id, UseFlag.Get);
                putInfoText.text = usableNum.ToString() + "/" + ownedNum.ToString();
            }
            else
            {
                // In a contest the count reads selected/owned, taken from the contest theme window
                // through the dictionary window. Both fields must therefore be set when isContest
                // is true.
                int selectNum = catVisualDictionaryWindow.contestThemeWindow.GetSelectCatNum(mstCat.id);
                putInfoText.text = selectNum.ToString() + "/" + ownedNum.ToString();
            }
        }

        // The mark appears only in favourite-picking mode and only on the saved favourite type.
        favoriteObject.SetActive(mstCat.id == SaveData.Instance.favoriteNo && selectFavorite);
    }

    /// <summary>
    /// Same display as the dictionary path, except it always shows usable/owned and never shows the
    /// favourite mark.
    /// </summary>
    public void InitializeCoupling(MstCat mstCat)
    {
        this.mstCat = mstCat;

        int ownedNum = SaveData.Instance.GetCatPossesionNum(mstCat.id);

        //アイコン設定
        Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        for (int i = 0, max = catImages.Length; i < max; i++)
        {
            catImages[i].sprite = sprite;
        }

        //名前
        nameText.text = Localization.GetText(mstCat.name);

        //属性
        element1Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element1);
        element2Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element2);

        button.interactable = (ownedNum > 0);

        lockObject.SetActive(ownedNum == 0);
        putInfoObject.SetActive((ownedNum > 0));
        if (ownedNum > 0)
        {
            int usableNum = ownedNum - SaveData.Instance.GetCatNum(mstCat.id, UseFlag.Get);
            putInfoText.text = usableNum.ToString() + "/" + ownedNum.ToString();
        }

        favoriteObject.SetActive(false);
    }

    /// <summary>
    /// ボタン押下
    /// </summary>
    public void Click()
    {
        // With no action assigned, the tap does nothing.
        if (clickAction != null)
        {
            clickAction(mstCat);
        }
    }
}
