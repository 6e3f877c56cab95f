/*
 * Lets the player set or change the password tied to the public serial shown in the window, using
 * a JALNEDOR.Takeover instance that is created on the first Open. That first Open only starts the
 * connection. The window opens later from one of the constructor callbacks, which restore the
 * saved uid and fill the fields through Initialize. ClickRegister checks the input, then calls
 * either UpdatePassword or InsertData. isConnect blocks further opens and clicks until
 * SuccessInsertData or FailedInsertData clears it, and the chosen password is written to SaveData
 * only on success.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>引き継ぎ番号登録のウィンドウ。</summary>
public class TakeoverRegisterWindow : MonoBehaviour
{
    // インスタンス。
    private JALNEDOR.Takeover takeover = null;
    // ウィンドウ。
    [SerializeField]
    private Window window = null;

    // パス登録済みを開くときの表示切替。
    [SerializeField]
    private GameObject passExistObject = null;

    // サーバー接続中。
    private bool isConnect = false;

    // シリアルNoのテキスト。
    [SerializeField]
    private InputField serialText = null;

    // パスワードの入力欄。
    [SerializeField]
    private InputField passwordInputField = null;

    // パスワード（確認）の入力欄。
    [SerializeField]
    private InputField confirmInputField = null;

    // アラート用。
    [SerializeField]
    private Window infoWindow = null;
    [SerializeField]
    private Text infoText = null;

    // パスワード入力値。
    private string inputPassword = string.Empty;
    // アラートのキー。
    private string infoKey = string.Empty;

    // 開く時に呼ぶ。
    public void Open()
    {
        // Ignores repeat calls while a request is pending, so a second takeover instance is never
        // built and the window is not opened twice.
        if (isConnect == true) { return; }

        if (takeover == null)
        {
            // OpenWindow, which is among the callbacks handed to the constructor, clears this flag
            // again; until then Open and ClickRegister return early.
            isConnect = true;

            takeover = new JALNEDOR.Takeover(OpenWindow, OpenWindow, null, OpenWindow);

            // 端末では情報が削除されてもデータベースにデータが存在してしまう状態を防ぐ。
            if (string.IsNullOrEmpty(takeover.Uid) == true && string.IsNullOrEmpty(SaveData.Instance.takeoverUid) == false)
            {
                // The uid kept in SaveData is copied in only when the instance has none of its
                // own, so an existing instance uid is never overwritten.
                takeover.Uid = SaveData.Instance.takeoverUid;
            }
        }
        else
        {
            // Later opens skip the server and reuse the existing instance, refilling the fields
            // from SaveData.
            Initialize();

            window.openFlag = true;
        }

        // The registered-password indicator is set on every open from whether a password is stored
        // locally.
        passExistObject.SetActive(string.IsNullOrEmpty(SaveData.Instance.takeoverPassword) == false);
    }
    private void OpenWindow()
    {
        // Parameterless callback that ends the pending state and shows the window with the fields
        // filled.
        isConnect = false;

        Initialize();

        window.openFlag = true;
    }
    /// <summary>
    /// Overload for callbacks that deliver a TakeoverJson; a null json, or one without takeover,
    /// opens the window without touching the saved uid.
    /// </summary>
    private void OpenWindow(JALNEDOR.TakeoverJson json)
    {
        if (json != null && json.takeover != null)
        {
            // サーバーとの接続時に端末側の情報を復旧する。
            SaveData.Instance.takeoverUid = json.takeover.uid;
        }

        OpenWindow();
    }
    // シリアルNoとパスワードを初期化。
    private void Initialize()
    {
        if (string.IsNullOrEmpty(SaveData.PublicId) == false)
        {
            serialText.text = SaveData.PublicId;
        }
        else
        {
            // Without a public id the serial shows a dash placeholder, and ClickRegister refuses
            // to proceed.
            serialText.text = "--------";
        }

        // When no password is stored, the inputs keep whatever text they already hold rather than
        // being cleared.
        if (string.IsNullOrEmpty(SaveData.Instance.takeoverPassword) == false)
        {
            passwordInputField.text = SaveData.Instance.takeoverPassword;
            confirmInputField.text = SaveData.Instance.takeoverPassword;
        }
    }

    // OKボタンを押したときに呼ぶ。
    public void ClickRegister()
    {
        // Nothing is sent without a public id, since InsertData passes it as the serial.
        if (isConnect == true || string.IsNullOrEmpty(SaveData.PublicId) == true) { return; }

        // 入力チェック。
        if (string.IsNullOrEmpty(passwordInputField.text) == true || 
            passwordInputField.text.Length < 4 || passwordInputField.text.Length > 15) 
        { 
            // The length must be 4 to 15 characters inclusive; for example, a 3-character or a
            // 16-character entry both stop here.
            OpenInfo("t443"); 
            return; 
        }

        // This runs after the length check, so the mismatch message only appears for a password of
        // valid length.
        if (passwordInputField.text != confirmInputField.text) { OpenInfo("t444"); return; }

        // The password is kept in a field because SuccessInsertData saves it once the server
        // answers.
        inputPassword = passwordInputField.text;

        // A stored password means the serial is already registered, so only the password is
        // replaced; otherwise a new record is inserted.
        if (string.IsNullOrEmpty(SaveData.Instance.takeoverPassword) == false)
        {
            // 変更はできるが、端末のパスワードと重複しないかのチェック。
            if (SaveData.Instance.takeoverPassword == inputPassword) { OpenInfo("t445"); return; }

            // パスワードのみ変更。
            isConnect = true;

            LoadingWindow.OpenLoad();

            // The old password comes from SaveData, not from user input.
            takeover.UpdatePassword(SaveData.Instance.takeoverPassword, inputPassword, SuccessInsertData, FailedInsertData);

            infoKey = "t384";
        }
        else
        {
            // 新規で登録。
            isConnect = true;

            LoadingWindow.OpenLoad();

            // The last lambda discards its TakeoverJson so that this failure path also ends in
            // FailedInsertData.
            takeover.InsertData(MainManager.User.GenerateId, SaveData.PublicId, inputPassword, MainManager.User.GenerateId, SuccessInsertData, FailedInsertData, (JALNEDOR.TakeoverJson r) => { FailedInsertData(); });

            // This message key is read only in SuccessInsertData.
            infoKey = "t382";
        }
    }
    // サーバー保存値に成功した。
    private void SuccessInsertData(JALNEDOR.TakeoverJson json)
    {
        // Closes the loading overlay that ClickRegister opened.
        LoadingWindow.CloseLoad();

        isConnect = false;

        // A null json still saves the password; only the uid update is skipped.
        if (json != null && json.takeover != null)
        {
            // 初回時もここが呼ばれるため。
            SaveData.Instance.takeoverUid = json.takeover.uid;
        }

        // 登録時のパスワード本体をここで保存する。
        SaveData.Instance.takeoverPassword = inputPassword;

        // Refreshes the indicator now that a password is stored.
        passExistObject.SetActive(string.IsNullOrEmpty(SaveData.Instance.takeoverPassword) == false);

        OpenInfo(infoKey);
    }
    // サーバー保存値に失敗した。
    private void FailedInsertData()
    {
        // Clearing the flag lets the user retry, and the loading overlay is replaced by the error
        // display.
        isConnect = false;
        
        LoadingWindow.CloseLoad();
        LoadingWindow.OpenError();
    }

    // アラートを開く。
    private void OpenInfo(string key)
    {
        // The key is resolved through Localization, so the text follows the current language.
        infoText.text = Localization.GetText(key);
        infoWindow.openFlag = true;
    }
}
