/*
 * Fetches the player's pending friend-cheer reward, shows it, and credits it once the server
 * accepts the reset. Initialize stores the check result in json and sets the inherited isReady and
 * isLoadSuccess flags, and Open renders that json. Click sends the reset, and its success adds the
 * stored amounts to the save data, closes the window and then runs Next. isConnect keeps only one
 * request in flight at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.Json;

public class SupportRewardWindow : AutoOpenWindow
{
    /// <summary>supportリワードステータス保持json</summary>
    private FriendSupportJson json = null;
    /// <summary>通信中フラグ</summary>
    private bool isConnect = false;

    [SerializeField]
    private Window window = null;
    [SerializeField]
    private Text text = null;

    [SerializeField]
    private GameObject coinObject = null;
    [SerializeField]
    private Text coinText = null;

    [SerializeField]
    private GameObject heartObject = null;
    [SerializeField]
    private Text heartText = null;


    /// <summary>json初期化時に使用</summary>
    public class FriendSupportJson : JsonBase
    {
        /// <summary>報酬があるか</summary>
        public bool isReward;

        /// <summary>報酬の元になりました友達の名前</summary>
        public string userName;
        /// <summary>この報酬受け取りで応援をしてくれた友達の数</summary>
        public int userNum;

        /// <summary>コイン</summary>
        public int coin;
        /// <summary>ハートの欠片</summary>
        public int heart;

        /// <summary>名前を取得</summary>
        public string GetName()
        {
            if (string.IsNullOrEmpty(userName))
            {
                return Localization.GetText("NoName");
            }
            return userName;
        }
    }

    public override void Initialize()
    {
        isConnect = true;

        // On failure the window is still marked ready but not loaded, so readiness is reported on
        // both paths.
        new JsonController<FriendSupportJson>(JALNEDOR.Url.Friend("CheckSupportReward"), SuccessCheckSupportReward,
            () => { isLoadSuccess = false; isReady = true; isConnect = false; },
            "generate_id", MainManager.User.GenerateId);
    }

    protected override void OpenWindow()
    {
        Open();
    }

    private void SuccessCheckSupportReward(FriendSupportJson json)
    {
        isConnect = false;

        this.json = json;
        isReady = true;
        // isLoadSuccess mirrors isReward, so a successful check with no reward leaves the window
        // marked as not loaded.
        isLoadSuccess = json.isReward;
    }

    /// <summary>ウィンドウのオープン</summary>
    private void Open()
    {
        text.text = Localization.GetText("t388") + json.GetName();
        // With userNum 3 the text is the t388 text, the name, the t389 text, "3" and the t390
        // text; with 1 or less only the t392 text follows the name.
        if (json.userNum > 1)
        {
            text.text += Localization.GetText("t389") + json.userNum.ToString() + Localization.GetText("t390");
        }
        else
        {
            text.text += Localization.GetText("t392");
        }

        // Each reward row is shown only for a positive amount, though its label is always written.
        coinObject.SetActive(json.coin > 0);
        coinText.text = "+" + json.coin.ToString();

        heartObject.SetActive(json.heart > 0);
        heartText.text = "+" + json.heart.ToString();

        window.openFlag = true;
    }

    /// <summary>つづけるボタンを押したとき</summary>
    public void Click()
    {
        // The window is closing (or closed) once the reset succeeded: no second reset.
        if(isConnect || !window.openFlag) { return; }
        isConnect = true;

        //リセット
        new JsonController<FriendSupportJson>(JALNEDOR.Url.Friend("ResetSupport"), SuccessResetSupport, () =>
        {
            // Clearing the flag after the error lets the player press again to retry.
            LoadingWindow.OpenError();
            isConnect = false;
        },
        "generate_id", MainManager.User.GenerateId);
    }

    /// <summary>サーバーへのリセット完了</summary>
    private void SuccessResetSupport(FriendSupportJson json)
    {
        //SavaデータにAPIから得たものを代入
        SaveData.Instance.coin += this.json.coin;
        // The amounts come from the stored check result in this.json, not from the reset response
        // passed in, so the credited coins and hearts match what Open showed.
        SaveData.Instance.heartShard += this.json.heart;

        isConnect = false;

        //ウィンドウクローズ後に次の処理
        window.closeCompleteEvent.AddListener(() => { Next(); });
        // Next is hooked to closeCompleteEvent so it runs only after the window reports its close
        // complete.
        window.openFlag = false;
    }
}
