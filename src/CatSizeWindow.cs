/*
 * Lets the player choose a size for one cat handed over by the cat list. Open shows the cat's icon
 * in every image slot and resets the toggle to large. ClickSelect previews the choice on the third
 * image and opens a confirmation window with the localized size text. ClickConfirm writes the
 * choice into that cat's data and closes both windows. Open must run before ClickConfirm, since
 * userCat is only set there.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatSizeWindow : MonoBehaviour
{
    #region SerializeField
    [SerializeField, Header("ウィンドウ")]
    Window sizeWindow = null;
    [SerializeField]
    Image[] catImages = null;
    [SerializeField]
    Toggle largeToggle = null;
    #endregion

    UserCatData userCat = null;

    #region SerializeField
    [SerializeField, Header("確認ウィンドウ")]
    Window confirmWindow = null;
    [SerializeField]
    Text sizeText = null;
    #endregion
    
    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void Open(UserCatData userCat)
    {
        //猫を取得
        this.userCat = userCat;

        //猫の画像設定
        Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon(userCat.catNo);
        // Every slot gets the same icon, but ClickSelect scales only slot 2, so the array needs at
        // least three entries.
        for (int i = 0, max = catImages.Length; i < max; i++)
        {
            catImages[i].sprite = sprite;
        }

        //ウィンドウを開く
        sizeWindow.openFlag = true;

        //トグルの状態を初期化
        largeToggle.isOn = true;
    }

    /// <summary>
    /// 決定ボタン処理
    /// </summary>
    public void ClickSelect()
    {
        //描画数値設定
        catImages[2].transform.SetLocalScale(largeToggle.isOn ? 1f : 0.75f);

        //確認ウィンドウ数値設定
        sizeText.text = Localization.GetText(largeToggle.isOn ? "t302" : "t301");

        //ウィンドウを開く
        confirmWindow.openFlag = true;
    }

    /// <summary>
    /// サイズ確定
    /// </summary>
    public void ClickConfirm()
    {
        //猫のデータ設定
        userCat.mix = 0;
        // Toggle on stores size 0, which is drawn at scale 1; toggle off stores size 1, drawn at
        // 0.75. This matches CatStatusWindow, which scales size 0 to 1 and any other size to 0.75.
        // mix and wait are reset in the same step.
        userCat.size = largeToggle.isOn ? 0 : 1;
        userCat.wait = 0.0f;

        //ウィンドウを閉じる
        sizeWindow.openFlag = false;
        confirmWindow.openFlag = false;
    }
}
