/*
 * Lets the player pull data from another serial by entering that serial and its password. Open
 * works like the register window: the first call builds a JALNEDOR.Takeover whose callbacks clear
 * isConnect and open the window, and later calls just clear the inputs and open it. ClickOK checks
 * the inputs, then sends TransferData with the user's GenerateId. Success shows the success
 * window, and any failure goes through Failed, which clears isConnect and shows a localized
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>引き継ぎ番号で引き継ぐウィンドウ。</summary>
public class TakeoverTransferWindow : MonoBehaviour
{
    // インスタンス。
    private JALNEDOR.Takeover takeover = null;
    // ウィンドウ。
    [SerializeField]
    private Window takeoverWindow = null;

    // サーバー接続中。
    private bool isConnect = false;

    // シリアルの入力欄。
    [SerializeField]
    private InputField serialInputField = null;

    // パスワードの入力欄。
    [SerializeField]
    private InputField passwordInputField = null;

    // 引き継ぎの成功表示。
    [SerializeField]
    private Window successWindow = null;

    // 引き継ぎの失敗表示。
    [SerializeField]
    private Window failedWindow = null;
    [SerializeField]
    private Text failedText = null;

    // 開く時に呼ぶ。
    public void Open()
    {
        // A pending request blocks reopening and building a second instance.
        if (isConnect == true) { return; }

        if (takeover == null)
        {
            isConnect = true;

            takeover = new JALNEDOR.Takeover(OpenTakeoverWindow, OpenTakeoverWindow, null, OpenTakeoverWindow);

            // 端末では情報が削除されてもデータベースにデータが存在してしまう状態を防ぐ。
            if (string.IsNullOrEmpty(takeover.Uid) == true && string.IsNullOrEmpty(SaveData.Instance.takeoverUid) == false)
            {
                // The locally saved uid is applied only when the new instance has none of its own.
                takeover.Uid = SaveData.Instance.takeoverUid;
            }
        }
        else
        {
            Initialize();

            takeoverWindow.openFlag = true;
        }
    }
    private void OpenTakeoverWindow()
    {
        isConnect = false;

        Initialize();

        takeoverWindow.openFlag = true;
    }
    /// <summary>
    /// A null json, or one without takeover, skips the uid restore and just opens the window.
    /// </summary>
    private void OpenTakeoverWindow(JALNEDOR.TakeoverJson json)
    {
        if (json != null && json.takeover != null)
        {
            // サーバーとの接続時に端末側の情報を復旧する。
            SaveData.Instance.takeoverUid = json.takeover.uid;
        }

        OpenTakeoverWindow();
    }
    // 両方の入力欄を初期化。
    private void Initialize()
    {
        // Inputs are cleared on each open, so an earlier attempt's serial and password do not
        // carry over.
        serialInputField.text = string.Empty;
        passwordInputField.text = string.Empty;
    }

    // OKボタンを押したときに呼ぶ。
    public void ClickOK()
    {
        if (isConnect == true) { return; }

        // 入力チェック。
        if (string.IsNullOrEmpty(serialInputField.text) == true) { Failed("t375"); return; }

        if (string.IsNullOrEmpty(passwordInputField.text) == true) { Failed("t376"); return; }

        // Entering this device's own public serial is refused before any request is sent.
        if (serialInputField.text == SaveData.PublicId) { Failed("t446"); return; }

        isConnect = true;

        // The failure lambda maps every TransferData failure to one message key.
        takeover.TransferData(MainManager.User.GenerateId, serialInputField.text, passwordInputField.text, Success, () => { Failed("t383"); });
    }

    // サーバー保存値に成功した。
    private void Success(JALNEDOR.TakeoverJson json)
    {
        successWindow.openFlag = true;
    }

    // 失敗した処理。
    private void Failed(string key)
    {
        // Clearing the flag lets the user correct the input and press OK again.
        isConnect = false;

        failedText.text = Localization.GetText(key);
        failedWindow.openFlag = true;
    }
}
