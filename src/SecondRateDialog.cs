/*
 * Runs the same rate check as RateDialog but shows and hides plain GameObjects. dialog1 asks the
 * question, the positive answer opens rateDialog, the negative one opens dialog2 for a comment,
 * and dialog3 confirms the comment was sent. It shares appRateCount and secondAppRateFlg in
 * SaveData with RateDialog, so both advance the same count and whichever opens first blocks the
 * other.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.FeedBack;

public class SecondRateDialog : MonoBehaviour {

    // サーバから取得
    public static string secondRateMeesageString = string.Empty;
    public static string secondRateButtonYString = string.Empty;
    public static string secondRateButtonNoString = string.Empty;

    [SerializeField]
    GameObject dialog1;

    [SerializeField]
    GameObject dialog2;

    [SerializeField]
    GameObject dialog3;

    [SerializeField]
    GameObject rateDialog;

    [SerializeField]
    InputField inputField;

    bool rateFlg = false;

    /// <summary>
    /// Returns true only when dialog1 was opened. A second call on the same instance, a threshold
    /// of -1, a count below the threshold, a false clear when wins are required, or an already set
    /// flag all return false.
    /// </summary>
    public bool RateCheck(bool clear) {
        if (rateFlg) return false;
        rateFlg = true;

        int count = GeneralController.RateDialogShowCount;
        if (count == -1) return false;

        SaveData.Instance.appRateCount++;
        if (SaveData.Instance.appRateCount < count) return false;

		if (GeneralController.RateDialogShowWin == 0) clear = true; //ゲームオーバーでも出る

        return Initialize(clear);
    }

    bool Initialize(bool clear) {
        if (!clear) return false;
        if (SaveData.Instance.secondAppRateFlg == 1) return false;
        SaveData.Instance.secondAppRateFlg = 1;

        dialog1.gameObject.SetActive(true);
        return true;
    }

    public void DialogPositive1() {
        dialog1.gameObject.SetActive(false);
        rateDialog.gameObject.SetActive(true);
    }

    public void Dialognegative1() {
        dialog1.gameObject.SetActive(false);
        dialog2.gameObject.SetActive(true);
    }

    public void DialogPositive2() {
        // An empty comment keeps dialog2 open; Dialognegative2 closes it without sending.
        if (string.IsNullOrEmpty(inputField.text)) return;

        dialog2.gameObject.SetActive(false);
        dialog3.gameObject.SetActive(true);
        JALNEDOR.FeedBack.FeedBackManager.Send(MainManager.User.GenerateId, 0, inputField.text, Application.version);
    }

    public void Dialognegative2() {
        dialog2.gameObject.SetActive(false);
    }

    public void DialogPositive3() {
        dialog3.gameObject.SetActive(false);
    }

    public void DialogDebugButton() {
        dialog1.gameObject.SetActive(true);
    }
}
