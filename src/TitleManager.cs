/*
 * Title screen controls: moving to the House scene, opening the exit dialog on Escape, opening a
 * language-dependent link, and wiping all saved preferences before quitting.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
	[SerializeField]
	private ExitDialog exitDialog;

	private const string DefaultTwitterURL = "https://twitter.com/sample_app";
	/// <summary>TwitterURL日本語</summary>
	public const string TwitterURLJpKey = "TitleManager.TwitterURLJpKey";
	/// <summary>TwitterURL英語</summary>
	public const string TwitterURLEnKey = "TitleManager.TwitterURLEnKey";
	public static string TwitterURLJp
	{
		set
		{
			PlayerPrefs.SetString(TwitterURLJpKey, value);
		}
		get
		{
			// Both links fall back to the same default until a value is stored under their own
			// PlayerPrefs key.
			return PlayerPrefs.GetString(TwitterURLJpKey, DefaultTwitterURL);
		}
	}
	public static string TwitterURLEn
	{
		set
		{
			PlayerPrefs.SetString(TwitterURLEnKey, value);
		}
		get
		{
			return PlayerPrefs.GetString(TwitterURLEnKey, DefaultTwitterURL);
		}
	}

	public void NextScene()
	{
		SceneChange.Curtain("House", true);
	}
		
	void Update()
	{
		// Unity reports the Android back button as Escape, so the dialog also opens on that press.
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			exitDialog.Open();
		}
	}

	/// <summary>Twitterアイコンを押したとき</summary>
	public void ClickTwitterIcon()
	{
		Application.OpenURL(SaveData.Instance.japanese ? TwitterURLJp : TwitterURLEn);
	}
    
	public void ClickDelete()
	{
		// Every PlayerPrefs key in the app is deleted, including the link values above, and the
		// in-memory id is cleared before quitting.
		PlayerPrefs.DeleteAll();
		MainManager.User.GenerateId = null;
		Application.Quit();
	}
}
