/*
 * Runs the result screen of a puzzle stage in two forms. OpenGameOver shows only the logo and the
 * next button. OpenClear saves stars, coins, first-clear rewards and an item drop, then coroutines
 * reveal the elements one after another. When the reveal ends, the drop window, the last-stage
 * window or the rating dialog may open, and whichever closes last shows the interstitial ad. Share
 * buttons capture the screen and post it, granting points under limits. Ad callbacks only store an
 * action, which Update runs on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リザルト画面
/// </summary>
public class ResultWindow : JALNEDOR.Ad.AdEventBase
{
	public Window resultWindow;
	/// <summary>
	/// Set to true by both open methods; nothing in this class resets it.
	/// </summary>
	[System.NonSerialized]
	public bool isOpenResult;

	[SerializeField]
	Text[] titleTexts;
	[SerializeField]
	Image[] starImages;
	[SerializeField]
	GameObject[] shareStarObjects;
	[SerializeField]
	Text[] scoreTexts;
	[SerializeField]
	Image logoImage;
	/// <summary>
	/// Sprite names looked up in the puzzle atlas for the logo: the first on game over, the second
	/// on clear.
	/// </summary>
	const string gameoverName = "efect_5";
	const string clearName = "efect_6";

	[SerializeField]
	GameObject normalClearObject;
	[SerializeField]
	Text normalClearText;
	[SerializeField]
	GameObject firstClearObject;
	[SerializeField]
	Text firstClearDiamondText;
	[SerializeField]
	Text firstClearCoinText;
	[SerializeField]
	GameObject gameOverObject;
	[SerializeField]
	GameObject nextButtonObject;
	[SerializeField]
	GameObject shareButtonObject;
	[SerializeField]
	GameObject shareRewardObject;
	[SerializeField]
	GameObject[] shareShowObjects;
	/// <summary>
	/// Static, so it carries over between result screens; it alternates 0 and 1, so the share text
	/// key alternates between s3_1 and s3_2.
	/// </summary>
	static int shareIdx = 0;

	[SerializeField]
	Window dropWindow;
	[SerializeField]
	Image[] dropImages;
	[SerializeField]
	GameObject dropCloseButtonObject;
	[SerializeField]
	GameObject dropShareButtonObject;
	[SerializeField]
	GameObject dropShareRewardObject;
	[SerializeField]
	GameObject[] dropShareShowObjects;
	/// <summary>
	/// Alternates 0 and 1 in the same way, picking the text key s4_1 or s4_2 for drop shares.
	/// </summary>
	static int dropShareIdx = 0;

	[SerializeField]
	Window convertWindow;
	[SerializeField]
	Text convertText;
	/// <summary>
	/// isConvet is set when the dropped cat or building is already owned 10 or more times;
	/// convertNum is how much was actually converted, and 0 makes DropCheck open the limit window
	/// instead.
	/// </summary>
	bool isConvet = false;
	int convertNum = 0;
	[SerializeField]
	Window convertLimitWindow;

	[SerializeField]
	Window lastStageClearWindow;

	[SerializeField]
	RateDialog rateDialog;

	/// <summary>
	/// Stored by OpenClear so the reveal coroutine, DropCheck and LastStageCheck can read them
	/// later.
	/// </summary>
	int stageNo = 0;
	int star = 0;
	/// <summary>
	/// True only when the stage had no saved rank before this clear.
	/// </summary>
	bool first = false;
	/// <summary>
	/// Still non-null after OpenClear only if a drop was granted; DropCheck opens the drop window
	/// on that basis.
	/// </summary>
	MstStageDrop stageDrop = null;
	[SerializeField]
	CatSaleWindow catSaleWindow;

	/// <summary>
	/// One flag for both share buttons; it blocks a second share until the success or failure
	/// callback clears it.
	/// </summary>
	bool isShare = false;
	/// <summary>
	/// Latest screenshot; it is destroyed before the next capture replaces it.
	/// </summary>
	Texture2D tex;

	[Header("広告")]
	[SerializeField]
	protected JALNEDOR.Ad.AdLauncher adLancher;
	/// <summary>
	/// Set by OnAdLoaded; until then ShowResultInterstitial does nothing.
	/// </summary>
	private bool adReady = false;
	/// <summary>
	/// Stored by ad callbacks and run from Update through CheckAd, so the loading window closes
	/// from Unity's frame loop.
	/// </summary>
	private System.Action adFinishAction = null;

	/// <summary>
	/// Seconds the loading window stays up before the ad is shown.
	/// </summary>
	private float loadingTime = 1f;

	private void Awake()
	{
	}

	private void Update()
	{
		CheckAd();
	}

	/// <summary>
	/// Hides the stars and logo and scales the buttons and labels to zero, so the coroutines can
	/// reveal them. Both share buttons appear only when a twitterController exists outside the
	/// tutorial. The share reward badge shows while fewer than 10 rewarded shares have been made.
	/// </summary>
	void Initialize()
	{
		for (int i = 0, iMax = starImages.Length; i < iMax; i++)
		{
			starImages[i].ChangeAlpha(0f);
			starImages[i].gameObject.SetActive(true);
		}
		logoImage.ChangeAlpha(0f);
		normalClearObject.transform.SetLocalScale(0f);
		normalClearObject.SetActive(true);
		firstClearObject.transform.SetLocalScale(0f);
		firstClearObject.SetActive(true);
		nextButtonObject.transform.SetLocalScale(0f);

		bool useShare = MainManager.Instance.twitterController != null && !MainTutorial.IsTutorial;
		shareButtonObject.SetActive(useShare);
		shareButtonObject.transform.SetLocalScale(0f);
		shareRewardObject.SetActive(SaveData.Instance.sharePuzzleRewardCount < MstData.SharePuzzleRewardLimit);
		dropShareButtonObject.SetActive(useShare);
		dropShareRewardObject.SetActive(true);
	}

	/// <summary>
	/// ゲームオーバー時のリザルト画面を開く
	/// </summary>
	public void OpenGameOver(int stageNo, int score)
	{
		isOpenResult = true;
		resultWindow.Open();
		titleTexts.SetText("Stage" + stageNo);
		logoImage.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(gameoverName);
		scoreTexts.SetText(score.ToString());

		// Runs after the texts and sprite are set and before the animation starts from window
		// open.
		Initialize();
		Time.timeScale = 1f; //対策本部などの他画面から再開された際にTimeScaleが1になっていないので、こちらで処理
		gameOverObject.SetActive(true);
		resultWindow.Open();
		// The reveal starts only after the window finishes its opening animation.
		resultWindow.openCompleteEvent.AddListener(() => { OpneCompleteGameOver(); });
	}

	void OpneCompleteGameOver()
	{
		StartCoroutine(UpdateGameOver());
	}

	IEnumerator UpdateGameOver()
	{
		// Game over reveals only the logo, runs the rating check with false, then shows the next
		// button; the share button stays at zero scale.
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(UpdateImage(0.5f, logoImage));

		//評価ダイアログ
		rateDialog.RateCheck(false);

		yield return StartCoroutine(UpdateScale(0.5f, nextButtonObject));
	}

	/// <summary>
	/// クリア時のリザルト画面を開く
	/// </summary>
	public void OpenClear(int stageNo, int star, int score)
	{
		this.stageNo = stageNo;
		this.star = star;
		isOpenResult = true;
		titleTexts.SetText("Stage" + stageNo);
		logoImage.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(clearName);
		scoreTexts.SetText(score.ToString());
		for (int i = 0, iMax = shareStarObjects.Length; i < iMax; i++)
		{
			// Shows as many share-view stars as were earned, so with star 2 only indices 0 and 1
			// are shown.
			shareStarObjects[i].SetActive(star > i);
		}

		Initialize();
		gameOverObject.SetActive(false);
		// Points the stage select at the next stage; LastStageCheck sets it back to this stage
		// when there is none.
		PuzzleSelectManager.StageNo = stageNo + 1;

		//★を増やし、保存
		int saveStar = SaveData.Instance.GetPuzzleRank(stageNo);
		// Only an improvement adds to the star total: a saved 1 and a new 3 add 2, while a lower
		// result adds nothing.
		int plusStar = star - saveStar;
		if (plusStar > 0)
		{
			SaveData.Instance.puzzleStar += plusStar;
		}
		SaveData.Instance.SetPuzzleRank(stageNo, star);
		MstStageCoin mstStageCoin = MstData.GetPuzzleStageCoin(stageNo);
		// A saved rank of 0 marks a first clear, which gives one diamond and one heart and fills
		// the first-clear labels.
		if (saveStar == 0)
		{
			SaveData.Instance.diamond += 1;
			first = true;
			firstClearCoinText.text = "+" + mstStageCoin.GetCoin(0, true);
			firstClearDiamondText.text = "+1";
			SaveData.Instance.heart += 1;
		}

		//コイン追加
		SaveData.Instance.coin += mstStageCoin.GetCoin(star, (saveStar == 0));
		// The granted coins pass the first-clear flag, while this label always shows the normal
		// amount for the stars earned.
		normalClearText.text = "+" + mstStageCoin.GetCoin(star, false);

		//ドロップ取得
		stageDrop = MstData.GetPuzzleStageDropFromStageId(stageNo);
		if (stageDrop != null)
		{
			// 初クリア
			if (stageDrop.first)
			{
				// 対象星獲得 && 未取得
				if (stageDrop.needStar > saveStar && stageDrop.needStar <= star)
				{
					// A one-time drop is given only on the clear that first reaches needStar: with
					// needStar 2, a saved 1 and a new 2 grant it, and a saved 2 does not.
					SetNormalDrop();
				}
				else
				{
					stageDrop = null;
				}
			}
			else
			{
				// 対象星獲得
				if (stageDrop.needStar <= star)
				{
					// Random.Range with integers excludes 100, so the roll is 0 to 99 and a rate
					// of 30 hits 30% of the time.
					if (Random.Range(0, 100) < stageDrop.rate)
					{
						SetRareDrop();
					}
					else
					{
						// A miss raises the stored miss count; when it reaches relief the drop is
						// granted anyway. With relief 5, misses store 1 to 4 and the fifth miss
						// drops.
						int count = SaveData.Instance.GetPuzzleDrop(stageDrop.id);
						count++;
						// 救済
						if (count >= stageDrop.relief)
						{
							SetRareDrop();
						}
						else
						{
							SaveData.Instance.SetPuzzleDrop(stageDrop.id, count);
							// A null stageDrop means no drop window opens.
							stageDrop = null;
						}
					}
				}
				else
				{
					stageDrop = null;
				}
			}
		}
		if (stageDrop != null)
		{
			Sprite sprite = BuyManager.GetSprite(stageDrop.itemCategory, stageDrop.itemId);
			for (int i = 0, iMax = dropImages.Length; i < iMax; i++)
			{
				// Every drop image shows the granted item's sprite.
				dropImages[i].sprite = BuyManager.GetSprite(stageDrop.itemCategory, stageDrop.itemId);
			}
		}

		// Resets time scale, because the game can resume here from another screen with it not at
		// 1.
		Time.timeScale = 1f; //対策本部などの他画面から再開された際にTimeScaleが1になっていないので、こちらで処理
		resultWindow.Open();
		resultWindow.openCompleteEvent.AddListener(() => { OpneCompleteClear(); });

		//広告のロード
		if (!MainTutorial.IsTutorial)
		{
			// The ad is loaded while the animation plays, so it can be ready when the reveal ends;
			// no load is requested here during the tutorial.
			LoadResultInterstitial();
		}
		else
		{
			// ドロップウィンドウ閉じるまで
			MainTutorial.SetData(MainTutorial.Phase.FinishPuzzle);
		}
	}

	void OpneCompleteClear()
	{
		StartCoroutine(UpdateClear());
	}

	/// <summary>
	/// レアドロップをセット
	/// </summary>
	void SetRareDrop()
	{
		// Resets the miss counter to 0, then grants the item as a normal drop.
		if (stageDrop == null)
		{
			return;
		}
		SaveData.Instance.SetPuzzleDrop(stageDrop.id, 0);
		SetNormalDrop();
	}

	/// <summary>
	/// 通常ドロップのセット
	/// </summary>
	void SetNormalDrop()
	{
		if (stageDrop == null)
		{
			return;
		}
		// 所有数
		int possesion = BuyManager.GetPossesionNum(stageDrop.itemCategory, stageDrop.itemId);
		// ネコ
		if (stageDrop.itemCategory == BuyManager.Category.Cat)
		{
			// コレクションニーコではない
			if (possesion < MstData.CatTypeCapacityMax)
			{
				BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId);
			}
			else
			{
				isConvet = true;
				// 変換上限未達
				if (SaveData.Instance.convertDiamond < MstData.ConvertDiamondLimit)
				{
					// At most 3 cat conversions are counted in save data; each still adds the cat,
					// and convertNum 1 makes DropCheck open the sale window.
					BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId);
					convertNum = 1;
					SaveData.Instance.convertDiamond++;
				}
			}
		}
		// 建物
		else if (stageDrop.itemCategory == BuyManager.Category.Building)
		{
			// コレクションニーコではない
			if (possesion < MstData.MaxPossesionBuilding)
			{
				BuyManager.AddItem(stageDrop.itemCategory, stageDrop.itemId);
			}
			else
			{
				isConvet = true;
				// 変換上限未達
				if (SaveData.Instance.convertPadPoint < MstData.ConvertPadPointLimit)
				{
					// Building conversions are capped at 30 points in total: with 25 already
					// converted and a value of 8, only 5 are given, reaching 30.
					convertNum = MstData.GetConvertPadPoint(stageDrop.itemId);
					// 変換数が30を超える場合
					if (convertNum > MstData.ConvertPadPointLimit - SaveData.Instance.convertPadPoint)
					{
						convertNum = MstData.ConvertPadPointLimit - SaveData.Instance.convertPadPoint;
					}
					SaveData.Instance.convertPadPoint += convertNum;
					SaveData.Instance.padPoint += convertNum;
					convertText.text = "+" + convertNum;
				}

			}
		}
	}

	IEnumerator UpdateClear()
	{
		// The earned stars appear one by one, then the logo, then the clear labels. The && chain
		// after that checks drop, last stage and rating in order. It stops at the first check that
		// opens a window, whose close listener later shows the ad. The ad is shown at once only
		// when no window opened. The next and share buttons appear without waiting for those
		// windows.
		yield return new WaitForSeconds(0.5f);
		//星
		for (int i = 0, iMax = starImages.Length; i < iMax; i++)
		{
			if (star > i)
			{
				yield return StartCoroutine(UpdateImage(0.5f, starImages[i]));
			}
		}
		yield return StartCoroutine(UpdateImage(0.5f, logoImage));
		if (first)
		{
			yield return StartCoroutine(UpdateScale(0.5f, normalClearObject, firstClearObject));
		}
		else
		{
			yield return StartCoroutine(UpdateScale(0.5f, normalClearObject));
		}

		// 最終ステージではない && ドロップなし
		if (!DropCheck() && !LastStageCheck() && !rateDialog.RateCheck(true))
		{
			// 結果広告
			ShowResultInterstitial();
		}

		yield return StartCoroutine(UpdateScale(0.5f, nextButtonObject, shareButtonObject));
	}

	IEnumerator UpdateImage(float time, params Image[] image)
	{
		// Alpha eases from 0 to 1 and scale from 2 to 1 over time seconds. The final loop snaps
		// both to exact values, because the last frame's ratio can go past 1.
		float animCount = 0;
		while (animCount < time)
		{
			animCount += Time.deltaTime;
			for (int i = 0, iMax = image.Length; i < iMax; i++)
			{
				image[i].ChangeAlpha(Ease.OutQuad(0f, 1f, animCount / time));
				image[i].transform.SetLocalScale(Ease.OutQuad(2f, 1f, animCount / time));
			}
			yield return null;
		}
		for (int i = 0, iMax = image.Length; i < iMax; i++)
		{
			image[i].ChangeAlpha(1f);
			image[i].transform.SetLocalScale(1f);
		}
	}

	IEnumerator UpdateScale(float time, params GameObject[] gameObject)
	{
		// Scales from 0 to 1 with OutBack easing, which briefly overshoots, then snaps to exactly
		// 1.
		float animCount = 0;
		while (animCount < time)
		{
			animCount += Time.deltaTime;
			for (int i = 0, iMax = gameObject.Length; i < iMax; i++)
			{
				gameObject[i].transform.SetLocalScale(Ease.OutBack(0f, 1f, animCount / time));
			}
			yield return null;
		}
		for (int i = 0, iMax = gameObject.Length; i < iMax; i++)
		{
			gameObject[i].transform.SetLocalScale(1f);
		}
	}

	/// <summary>
	/// ドロップの処理
	/// </summary>
	/// <returns></returns>
	bool DropCheck()
	{
		// Listeners are added before openFlag opens the window. Closing continues the last-stage,
		// rating and ad chain. Opening shows the conversion window for a duplicate.
		if (stageDrop != null)
		{
			//ドロップした場合
			dropWindow.closeCompleteEvent.AddListener(() =>
			{
				if (!LastStageCheck() && !rateDialog.RateCheck(true))
				{
					// 結果広告
					ShowResultInterstitial();
				}
			}
			);
			dropWindow.openCompleteEvent.AddListener(() =>
			{
				if (isConvet)
				{
					//アイテム変換
					if (stageDrop.itemCategory == BuyManager.Category.Building)
					{
						if (convertNum > 0)
						{
							convertWindow.openFlag = true;
						}
						else
						{
							convertLimitWindow.openFlag = true;
						}
					}
					else
					{
						if (convertNum > 0)
						{
							List<UserCatData> cats = SaveData.Instance.GetUserCatDataFromCatNo(stageDrop.itemId);
							// The sale window gets the last entry returned for this cat number.
							catSaleWindow.Open(cats[cats.Count - 1]);
						}
						else
						{
							convertLimitWindow.openFlag = true;
						}
					}

				}
			}
			);
			dropWindow.openFlag = true;
			//チュートリアル用
			MainTutorial.SetData(MainTutorial.Phase.OpenPuzzleDrop);
			// Returning true tells UpdateClear to leave the ad to the close listener.
			return true;
		}
		return false;
	}

	/// <summary>
	/// ドロップを閉じる
	/// </summary>
	public void CloseDrop()
	{
		// Called when the drop window is closed, and moves the tutorial on.
		dropWindow.openFlag = false;
		//チュートリアル用
		MainTutorial.SetData(MainTutorial.Phase.ReturnHouse);
	}

	bool LastStageCheck()
	{
		// Applies only in default world mode, when this stage is the last or beyond it.
		if (stageNo >= WorldManager.GetStageTotal() && WorldManager.worldMode == WorldManager.WorldMode.defalut)
		{
			lastStageClearWindow.closeCompleteEvent.AddListener(() =>
			{
				if (!rateDialog.RateCheck(true))
				{
					// 結果広告
					ShowResultInterstitial();
				}
			});
			// Keeps the stage select on this stage, replacing the +1 set in OpenClear.
			PuzzleSelectManager.StageNo = stageNo;
			lastStageClearWindow.openFlag = true;
			return true;
		}
		return false;
	}

	public void ClickNext()
	{
		// The tutorial goes back to House instead of stage select.
		string sceneName = "PuzzleSelect";
		//チュートリアルの時最初の画面に戻る
		if (MainTutorial.IsTutorial)
		{
			sceneName = "House";
		}
		SceneChange.Curtain(sceneName, true);
	}
	public void ClickShareButton()
	{
		// Hides the share and next buttons and shows the share-only objects, so the screenshot
		// shows the share view. Share then restores them and posts.
		if (isShare)
		{
			return;
		}
		isShare = true;
		shareButtonObject.SetActive(false);
		for (int i = 0, iMax = shareShowObjects.Length; i < iMax; i++)
		{
			shareShowObjects[i].SetActive(true);
		}
		nextButtonObject.SetActive(false);
		StartCoroutine(UpdateShare(Share));
	}

	void Share()
	{
		shareButtonObject.SetActive(true);
		for (int i = 0, iMax = shareShowObjects.Length; i < iMax; i++)
		{
			shareShowObjects[i].SetActive(false);
		}
		nextButtonObject.SetActive(true);

		//ツイッター画像投稿処理
		byte[] byte_screenshot = tex.EncodeToPNG();
		MainManager.Instance.TweetImage(Localization.GetText("s3_" + (shareIdx + 1)), byte_screenshot,
			() =>
			{
				Debug.Log("成功");
				ShareResultWindow.Success(
					() =>
					{
						bool isGetReward = false;
						//ペットポイント獲得
						if (SaveData.Instance.sharePuzzleRewardCount < MstData.SharePuzzleRewardLimit && shareRewardObject.activeSelf)
						{
							SaveData.Instance.padPoint += MstData.SharePuzzleReward;
							GetPadPointWindow.Open(MstData.SharePuzzleReward);
							isGetReward = true;
						}
						SaveData.Instance.sharePuzzleRewardCount++;
						MainManager.Instance.SendShareHst(3, SaveData.Instance.sharePuzzleRewardCount, MstData.SharePuzzleReward, isGetReward);
						shareRewardObject.SetActive(false);
						isShare = false;
					}
				);
			},
			() =>
			{
				Debug.Log("失敗");
				ShareResultWindow.Failed(null);
				// Clearing the flag on failure allows another try.
				isShare = false;
			}
		);

		// The text index advances as soon as the request is sent, whatever its outcome.
		shareIdx = (shareIdx + 1) % 2;
	}

	public void ClickDropShareButton()
	{
		if (isShare)
		{
			return;
		}
		isShare = true;
		dropShareButtonObject.SetActive(false);
		for (int i = 0, iMax = dropShareShowObjects.Length; i < iMax; i++)
		{
			dropShareShowObjects[i].SetActive(true);
		}
		dropCloseButtonObject.SetActive(false);
		StartCoroutine(UpdateShare(DropShare));
	}

	void DropShare()
	{
		dropShareButtonObject.SetActive(true);
		for (int i = 0, iMax = dropShareShowObjects.Length; i < iMax; i++)
		{
			dropShareShowObjects[i].SetActive(false);
		}
		dropCloseButtonObject.SetActive(true);
		//ツイッター画像投稿処理
		byte[] byte_screenshot = tex.EncodeToPNG();
		MainManager.Instance.TweetImage(Localization.GetText("s4_" + (dropShareIdx + 1)), byte_screenshot,
			() =>
			{
				Debug.Log("成功");
				ShareResultWindow.Success(
					() =>
					{
						bool isGetReward = false;
						//ペットポイント獲得
						if (dropShareRewardObject.activeSelf)
						{
							SaveData.Instance.padPoint += MstData.ShareDropReward;
							GetPadPointWindow.Open(MstData.ShareDropReward);
							isGetReward = true;
						}
						MainManager.Instance.SendShareHst(4, 0, MstData.ShareDropReward, isGetReward);
						dropShareRewardObject.SetActive(false);
						isShare = false;
					}
				);
			},
			() =>
			{
				Debug.Log("失敗");
				ShareResultWindow.Failed(null);
				isShare = false;
			}
		);

		dropShareIdx = (dropShareIdx + 1) % 2;
	}

	IEnumerator UpdateShare(System.Action shareAction)
	{
		if (tex != null)
		{
			// Destroys the previous screenshot before taking a new one.
			Destroy(tex);
		}

		// Waiting for the end of the frame lets the share-only objects render before the capture.
		yield return new WaitForEndOfFrame();
		tex = ScreenShotManager.CaptureLandscape();
		ShareResultWindow.StartShare();
		if (shareAction != null)
		{
			shareAction();
		}
	}

	protected void CheckAd()
	{
		if (adFinishAction != null)
		{
			// Runs the stored action once, then clears it.
			adFinishAction();
			adFinishAction = null;
		}
	}

	/// <summary>
	/// 結果広告のロード
	/// </summary>
	public void LoadResultInterstitial()
	{
		adLancher.LoadAd();
	}

	/// <summary>
	/// 結果広告の表示
	/// </summary>
	public void ShowResultInterstitial()
	{
		// With no ad loaded, the result flow simply goes on without one.
		if (!adReady)
		{
			return;
		}
		StartCoroutine(ShowAd());
	}

	private void AdStartAction()
	{
		LoadingWindow.OpenLoad();
	}

	private void AdFinishAction()
	{
		LoadingWindow.CloseLoad();
	}

	private IEnumerator ShowAd()
	{
		// The loading window opens first; AdFinishAction closes it after the ad closes or fails to
		// load.
		AdStartAction();
		yield return new WaitForSeconds(loadingTime);
		adLancher.ShowAd();
	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when the AdLauncher is loaded.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdLoaded(params object[] args)
	{
		// Lets ShowResultInterstitial show the ad.
		adReady = true;
	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when the AdLauncher fails to load.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdFailedToLoad(params object[] args)
	{
		// A load failure also queues the loading window to close.
		adFinishAction = AdFinishAction;
	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when the ad is displayed.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdOpening(params object[] args)
	{

	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when an ad is closed.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdClosed(params object[] args)
	{
		// Queues the loading window to close on the next Update.
		adFinishAction = AdFinishAction;
	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when an ad triggers the OnAdLeavingApplication event.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdLeavingApplication(params object[] args)
	{

	}

	/// <summary>
	/// Event listener to be attached to the AdLauncher component.
	/// This callback is triggered when user rewarded.
	/// </summary>
	/// <param name="args">
	/// Arguments passed by the AdEvent broadcast.
	/// </param>
	public override void OnAdRewarded(params object[] args)
	{

	}
}
