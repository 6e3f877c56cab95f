/*
 * Decides whether to show an update prompt from version data the server passes through DataSet.
 * DataSet only stores the values in statics and raises ShowStart. The next Update of an active
 * instance clears the flag and runs DialogCheck, which fills the texts in the player's language
 * and opens the window when ServerAppShow is 1 and CompareVersion of the server version against
 * Application.version returns 1. Yes opens the store page and No closes the window.
 */
using UnityEngine;
using JALNEDOR;
using UnityEngine.UI;

public class MarketInduction : MonoBehaviour
{
	// サーバから取得した情報格納
	static string ServerAppMessage = string.Empty;
	static string ServerAppMessageEn = string.Empty;
	static string ServerAppTitle = string.Empty;
	static string ServerAppTitleEn = string.Empty;
	static string ServerAppVer = "1.0.0";
	public static int AppVersion = 1;

	static int ServerAppShow = 0;
	static int ServerAppForce = 0;
	static int ServerAppVerLower = 0;

	/// <summary>
	/// ShowFlg is static and nothing here resets it, so the prompt opens at most once even across
	/// scenes.
	/// </summary>
	public static bool ShowStart = false;
	public static bool ShowFlg = false;
	public static bool MarketUpdateFlg = false;

	[SerializeField]
	Window window;

	[SerializeField]
	GameObject closeButton;

	[SerializeField]
	Text titleText;

	[SerializeField]
	Text titleSubText;


	public static void DataSet(string serverAppVer, string serverAppMessage, string serverAppMessageEn, string serverAppTitle, string serverAppTitleEn, int serverAppShow, int serverAppVerLower, int serverAppForce) {
		ServerAppVer = serverAppVer;
		ServerAppMessage = serverAppMessage;
		ServerAppMessageEn = serverAppMessageEn;
		ServerAppTitle = serverAppTitle;
		ServerAppTitleEn = serverAppTitleEn;
		ServerAppShow = serverAppShow;
		ServerAppVerLower = serverAppVerLower;
		ServerAppForce = serverAppForce;
		ShowStart = true;
	}

	void Update() {
		if (ShowStart) {
			ShowStart = false;
			DialogCheck();
		}
	}

	public void YesButton() {
		Application.OpenURL("market://details?id=com.obveza.catdays");
		MarketUpdateFlg = false;
	}

	public void NoButton() {
		window.openFlag = false;
		MarketUpdateFlg = false;
	}

	void DialogCheck() {

		titleText.text = SaveData.Instance.japanese ? ServerAppTitle : ServerAppTitleEn;
		titleSubText.text = SaveData.Instance.japanese ? ServerAppMessage : ServerAppMessageEn;


		if (!ShowFlg && (ServerAppShow == 1) && (ApplicationExtensions.CompareVersion(ServerAppVer, Application.version) == 1)) {
			window.openFlag = true;
			ShowFlg = true;
			MarketUpdateFlg = true;
			Debug.Log("更新あり");
		}
		else {
			Debug.Log("更新なし");
		}

		// 強制起動の場合は閉じる禁止
		if (ServerAppForce == 0) closeButton.gameObject.SetActive(true);
		else closeButton.gameObject.SetActive(false);
		
	}
}
