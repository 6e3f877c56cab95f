/*
 * Asks the player to rate the app, driven by counts and texts that GeneralController copies from
 * the server. RateCheck counts calls in SaveData and opens the top window once the count reaches
 * the server's threshold. The positive answer shows the localized rate window, and the negative
 * one shows an input window whose text goes to FeedBackManager.Send. The shown flag lives in
 * SaveData, so a dialog answered once stays off unless RateNeutral resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.FeedBack;

public class RateDialog : MonoBehaviour
{
    // サーバから取得
    public static string secondRateMeesageString = string.Empty;
    public static string secondRateButtonYString = string.Empty;
    public static string secondRateButtonNoString = string.Empty;

    // サーバから取得した文字情報
    public static string titleStringJP = string.Empty;
    public static string titleStringUS = string.Empty;
    public static string messageStringJP = string.Empty;
    public static string messageStringUS = string.Empty;
    public static string rateButtonStringJP = string.Empty;
    public static string rateButtonStringUS = string.Empty;
    public static string laterButtonStringJP = string.Empty;
    public static string laterButtonStringUS = string.Empty;
    public static string refuseButtonStringJP = string.Empty;
    public static string refuseButtonStringUS = string.Empty;

    [SerializeField]
    Window topWindow;

    [SerializeField]
    Window inputWindow;

    [SerializeField]
    Window finishWindow;

    [SerializeField]
    Window rateWindow;

    [SerializeField]
    InputField inputField;

    bool rateFlg = false;

    [SerializeField]
    Text titleText;
    [SerializeField]
    Text messageText;
    [SerializeField]
    Text rateButtonText;
    [SerializeField]
    Text laterButtonText;
    [SerializeField]
    Text refuseButtonText;


    /// <summary>
    /// Only the first call on an instance does anything. For example, with a threshold of 5 and a
    /// stored count of 4, the count becomes 5, the check 5 &lt; 5 fails and the dialog may open;
    /// with a stored count of 3 it becomes 4 and the method returns false.
    /// </summary>
    public bool RateCheck(bool clear)
    {
        if (rateFlg) return false;
        rateFlg = true;

        int count = GeneralController.RateDialogShowCount;
        if (count == -1) return false;

        SaveData.Instance.appRateCount++;
        if (SaveData.Instance.appRateCount < count) return false;

        if (GeneralController.RateDialogShowWin == 0) clear = true;//ゲームオーバーでも出る

        return Initialize(clear);
    }

    bool Initialize(bool clear) {
        // secondAppRateFlg is set before the window opens, so the dialog shows only once even if
        // it is never answered.
        if (!clear) return false;
        if (SaveData.Instance.secondAppRateFlg == 1) return false;
        SaveData.Instance.secondAppRateFlg = 1;

        topWindow.openFlag = true;
 
        return true;
    }

    public void DialogPositive1()
    {
        topWindow.openFlag = false;
        OpenRate();
    }

    public void Dialognegative1()
    {
        topWindow.openFlag = false;
        inputWindow.openFlag = true;
    }

    public void DialogPositive2()
    {
        // An empty comment leaves the input window open and sends nothing; the request's reply is
        // not used.
        if (string.IsNullOrEmpty(inputField.text)) return;

        inputWindow.openFlag = false;
        finishWindow.openFlag = true;
        JALNEDOR.FeedBack.FeedBackManager.Send(MainManager.User.GenerateId, 0, inputField.text, Application.version);
    }

    public void DialogDebugButton() {
        topWindow.openFlag = true;
    }


    // レートに関しての処理
    void OpenRate() {
        // 文言の当て込みとか
        if (SaveData.Instance.japanese) {
            titleText.text = titleStringJP;
            messageText.text = messageStringJP;
            rateButtonText.text = rateButtonStringJP;
            laterButtonText.text = laterButtonStringJP;
            refuseButtonText.text = refuseButtonStringJP;
        }
        else {
            titleText.text = titleStringUS;
            messageText.text = messageStringUS;
            rateButtonText.text = rateButtonStringUS;
            laterButtonText.text = laterButtonStringUS;
            refuseButtonText.text = refuseButtonStringUS;
        }

        rateWindow.openFlag = true;
    }
    
    public void RatePositive() {
        rateWindow.openFlag = false;
        Application.OpenURL("market://details?id=com.obveza.catdays");
    }

    public void RateNegative() {
        rateWindow.openFlag = false;
    }

    /// <summary>
    /// Later resets both saved values, so after another threshold's worth of RateCheck calls the
    /// dialog can appear again. RateNegative only closes the window, leaving the dialog off.
    /// </summary>
    public void RateNeutral() {
        SaveData.Instance.appRateCount = 0;
        SaveData.Instance.secondAppRateFlg = 0;
        rateWindow.openFlag = false;
    }
}
