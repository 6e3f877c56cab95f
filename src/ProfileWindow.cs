/*
 * Drives the profile panel. OpenUserProfile fills the fields from SaveData, and UpdateInputName
 * judges the typed name. CloseUserProfile writes the name and comment back only when that name
 * passes the same test. The favourite-cat picker gets a callback that redraws the icon and level.
 * Sharing runs as a coroutine: it swaps in a share-only layout, captures the screen, restores the
 * layout and posts the PNG through MainManager, while ShareResultWindow shows progress and the
 * outcome.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProfileWindow : MonoBehaviour
{
	[SerializeField] Window window;
	[SerializeField] Image catImage;
	[SerializeField] Text catLvText;
	[SerializeField] InputField nameInputField;
	[SerializeField] Text nameJudgeText;
	[SerializeField] InputField idText;
	[SerializeField] InputField commentInputField;
	[SerializeField] Image badgeImage;
	[SerializeField] Text totalBadgeText;
	[SerializeField] CatVisualDictionaryWindow catVisualDictionaryWindow;
	[SerializeField] GameObject shareButton;
	[SerializeField] GameObject shareRewardObject;

	[SerializeField] GameObject[] shareHideObjects;
	[SerializeField] GameObject[] shareShowObjects;

	[SerializeField] Text shareNameText;
	[SerializeField] Text shareIdText;
	[SerializeField] Text shareLevelText;
	[SerializeField] Text shareCommentText;
	[SerializeField] Image shareCatImage;
	[SerializeField] Image shareBadgeImage;

	public void OpenUserProfile()
	{
		nameInputField.text = SaveData.Instance.userName;
		UpdateInputName();
		commentInputField.text = SaveData.Instance.comment;

		catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(SaveData.Instance.favoriteNo);

		UserCatData userCat = SaveData.Instance.GetUserCatData(SaveData.Instance.favoriteNo, SaveData.Instance.favoriteIdentity);
		// A size of 0 shows the icon at full scale; any other size shows it at 0.75.
		catImage.transform.SetLocalScale(userCat.size == 0 ? 1f : 0.75f);
		// The level comes from the cat's stroke value, read as experience by MstData.
		MstLevel mstLevel = MstData.GetMstLevelFromExp(userCat.stroke);
		catLvText.text = "Lv." + mstLevel.level.ToString();


		if (!string.IsNullOrEmpty(SaveData.FriendId))
		{
			idText.text = SaveData.FriendId;
		}
		else
		{
			idText.text = "--------";
		}

		UpdateSelectBadge();
		totalBadgeText.text = SaveData.Instance.GetFinishAchieveNum().ToString();

		shareButton.SetActive(MainManager.Instance.twitterController != null);
		// The reward marker shows only while fewer than 3 shares have been counted; Share reads
		// this marker again before paying out.
		shareRewardObject.SetActive(SaveData.Instance.shareProfileRewardCount < MstData.ShareProfileRewardLimit);

		window.openFlag = true;
	}

	public void CloseUserProfile()
	{
		// The same test as UpdateInputName: while the name is empty or fails CheckEmptyString, the
		// window stays open and nothing is saved.
		if (string.IsNullOrEmpty(nameInputField.text) || !MstData.CheckEmptyString(nameInputField.text))
		{
			return;
		}
		SaveData.Instance.userName = nameInputField.text;
		SaveData.Instance.comment = commentInputField.text;
		window.openFlag = false;
	}

	public void UpdateInputName()
	{
		bool failed = false;
		if (string.IsNullOrEmpty(nameInputField.text) || !MstData.CheckEmptyString(nameInputField.text))
		{
			failed = true;
		}

		nameJudgeText.text = failed ? "Failed" : "OK!";
	}

	public void ClickChangeFavorite()
	{
		// The picker calls back into UpdateFavoriteImage, which only redraws this window; this
		// class writes no favourite to SaveData.
		catVisualDictionaryWindow.favoriteAction = UpdateFavoriteImage;
		catVisualDictionaryWindow.OpenAllList(true);
	}

	private void UpdateFavoriteImage(MstCat mstCat, UserCatData userCat)
	{
		catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
		MstLevel mstLevel = MstData.GetMstLevelFromExp(userCat.stroke);
		catImage.transform.SetLocalScale(userCat.size == 0? 1f: 0.75f);
		catLvText.text = "Lv." + mstLevel.level.ToString();
	}

	public void UpdateSelectBadge()
	{
		// A selectBadge of 0 or less means no badge, so the image is hidden and its sprite is left
		// as it was.
		badgeImage.gameObject.SetActive(SaveData.Instance.selectBadge > 0);
		if (badgeImage.gameObject.activeSelf)
		{
			badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(SaveData.Instance.selectBadge);
		}
	}

	/// <summary>
	/// isShare blocks a second share until the post reports back; it is cleared only in the success
	/// close callback or the failure callback. shareIdx is static, so it alternates the message key
	/// between "s5_1" and "s5_2" across every instance.
	/// </summary>
	bool isShare = false;
	static int shareIdx = 0;

	public void ClickShareButton()
	{
		if (isShare)
		{
			return;
		}

		isShare = true;
		StartCoroutine(UpdateShare());
	}

	/// <summary>
	/// The last capture is kept so that the next share can destroy it before taking a new one.
	/// </summary>
	Texture2D tex = null;
	private IEnumerator UpdateShare()
	{
		shareButton.SetActive(false);

		for(int i = 0, max = shareHideObjects.Length; i < max; i++)
		{
			shareHideObjects[i].SetActive(false);
		}

		for (int i = 0, max = shareShowObjects.Length; i < max; i++)
		{
			shareShowObjects[i].SetActive(true);
		}

		// Empty or rejected text is replaced by localized fallbacks in the shared image; the input
		// fields keep what was typed.
		if (string.IsNullOrEmpty(nameInputField.text) || !MstData.CheckEmptyString(nameInputField.text))
		{
			shareNameText.text = Localization.GetText("NoName");
		}
		else
		{
			shareNameText.text = nameInputField.text;
		}

		if (string.IsNullOrEmpty(commentInputField.text) || !MstData.CheckEmptyString(commentInputField.text))
		{
			shareCommentText.text = Localization.GetText("t363");
		}
		else
		{
			shareCommentText.text = commentInputField.text;
		}

		shareIdText.text = "ID "+ idText.text;
		shareLevelText.text = catLvText.text;
		shareCatImage.sprite = catImage.sprite;
		shareCatImage.transform.localScale = catImage.transform.localScale;
		shareBadgeImage.sprite = badgeImage.sprite;
		shareBadgeImage.gameObject.SetActive(badgeImage.gameObject.activeSelf);

		if(tex != null)
		{
			Destroy(tex);
		}

		// Waiting for the end of the frame lets the share-only layout render before the screen is
		// captured.
		yield return new WaitForEndOfFrame();
		tex = ScreenShotManager.CaptureLandscape();

		// The sharing indicator opens only after the capture, so it does not appear in the image.
		ShareResultWindow.StartShare();

		shareButton.SetActive(true);

		for (int i = 0, max = shareHideObjects.Length; i < max; i++)
		{
			shareHideObjects[i].SetActive(true);
		}

		for (int i = 0, max = shareShowObjects.Length; i < max; i++)
		{
			shareShowObjects[i].SetActive(false);
		}

		Share();
	}

	private void Share()
	{
		byte[] data = tex.EncodeToPNG();
		MainManager.Instance.TweetImage(
			Localization.GetText("s5_" + (shareIdx + 1).ToString()),
			data,
			() => {
				Debug.Log("成功");
				ShareResultWindow.Success(() => {
					bool isPad = false;
					// A pad point is paid only while the count is under 3 and the marker is still
					// shown. The count rises on every success, even past 3. For example, the third
					// success finds the count at 2, pays, raises it to 3 and hides the marker.
					if(SaveData.Instance.shareProfileRewardCount < MstData.ShareProfileRewardLimit && shareRewardObject.activeSelf)
					{
						SaveData.Instance.padPoint++;
						GetPadPointWindow.Open(1);
						isPad = true;
					}
					SaveData.Instance.shareProfileRewardCount++;
					MainManager.Instance.SendShareHst(5,SaveData.Instance.shareProfileRewardCount,1,isPad);
					shareRewardObject.SetActive(false);

					isShare = false;
				});
			},
			() => {
				Debug.Log("失敗");
				ShareResultWindow.Failed();
				isShare = false;
			}
		);

		// The index advances as soon as the post is requested, not in its callbacks.
		shareIdx = (shareIdx + 1) % 2;
	}
}
