/*
 * Shows one owned cat's details and lets the player rename it. Open fills in the icon and scales
 * it by size. It derives level and charm from the cat's stroke count through the level table and
 * shows a placement icon. It also keeps the cat so that Close can save the typed name, but only
 * when the name passes the checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatStatusWindow : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    Window statusWindow = null;
    [SerializeField]
    Image catImage = null;
    [SerializeField]
    InputField nameInputField = null;
    [SerializeField]
    Text levelText = null;
    [SerializeField]
    Text expText = null;
    [SerializeField]
    Image putIcon = null;
    [SerializeField]
    Text charmText = null;
    #endregion

    UserCatData userCat = null;

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    /// <param name="mstCat"></param>
    /// <param name="userCat"></param>
    public void Open(MstCat mstCat, UserCatData userCat)
    {
        this.userCat = userCat;

        //猫の数値をセット
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);

        nameInputField.text = userCat.name;

        // Size 0 draws at full scale and any other size at 0.75, the same scale the size picker
        // previews.
        catImage.transform.SetLocalScale((userCat.size == 0) ? 1f : 0.75f);

        //レベル
        MstLevel mstLevel = MstData.GetMstLevelFromExp(userCat.stroke);
        levelText.text = "Lv." + mstLevel.level.ToString();
        // The denominator is the next level's exp. At the top level there is no next row, so the
        // current level's exp is used instead.
        MstLevel nextMstLevel = MstData.GetMstLevel(mstLevel.level + 1);
        if (nextMstLevel == null)
        {
            nextMstLevel = mstLevel;
        }
        expText.text = "exp " + userCat.stroke.ToString() + "/" + nextMstLevel.exp.ToString();

        //魅力値
        charmText.text = mstLevel.charm.ToString() + " point";

        //設置アイコン
        putIcon.gameObject.SetActive(userCat.useFlag == (int)UseFlag.House || userCat.useFlag == (int)UseFlag.Studio);
        // Only useFlag 0 or 1 shows an icon. The sprite is put_icon_1 or put_icon_2, found by
        // adding one to the flag.
        if (putIcon.gameObject.activeSelf)
        {
            putIcon.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userCat.useFlag + 1).ToString());
        }

        statusWindow.openFlag = true;
    }

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    public void Close()
    {
        //名前登録
        if (!string.IsNullOrEmpty(nameInputField.text) && MstData.CheckEmptyString(nameInputField.text))
        {
            // Empty input, or text that fails MstData.CheckEmptyString, keeps the old name, so
            // closing with an empty field never blanks the name.
            userCat.name = nameInputField.text;
        }

        statusWindow.openFlag = false;
    }
}
