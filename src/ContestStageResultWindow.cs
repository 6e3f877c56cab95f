/*
 * Runs the result screen shown after a contest stage. Open scores the chosen cats, toys, wall,
 * floor and an optional friend cat, derives the rank, writes coins, diamonds and the cleared rank
 * to SaveData, and then raises the curtain. Window open and close events then chain the panels in
 * a fixed order: curtain, cat, friend (only when a profile exists), toy, wall and floor (only when
 * their bonus is above 0), light, total, reward. Each panel's nodes report values into its own
 * total. Update counts the on-screen numbers and the meter toward those totals every frame.
 * Sharing captures a screenshot and tweets it, and an interstitial ad is loaded on a clear and
 * shown once the reward window has opened.
 */
using JALNEDOR;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Derives from AdEventBase, whose On... overrides at the end record when the interstitial has
/// loaded, failed or closed.
/// </summary>
public class ContestStageResultWindow : JALNEDOR.Ad.AdEventBase
{
	[SerializeField]
	private Window curtain;

	[SerializeField]
	private Window resultWindow;

	private MstContest mstContest;

	private ElementBonus bonus;

	private FriendWindow.TblUserProfileDto profile;

	private bool isFriend;

	/// <summary>
	/// Built with null user data, so its charm is only the master charm plus any element bonus.
	/// </summary>
	private ContestStageResultWindow.BuildingCharm wallCharm;

	private ContestStageResultWindow.BuildingCharm floorCharm;

	/// <summary>
	/// True when the saved rank for this contest was 0 before this result was stored.
	/// </summary>
	private bool firstClear;

	/// <summary>
	/// True only when this result is rank 3 and beats the previously saved rank.
	/// </summary>
	private bool firstGold;

	private MstStageCoin mstStageCoin;

	/// <summary>
	/// Result of mstContest.GetRank. Values above 0 take the clear path, with rewards, the ad load
	/// and the next stage id; 0 takes the retry path.
	/// </summary>
	private int rank;

	[SerializeField]
	private GameObject[] hideObjects;

	[SerializeField]
	private Image meterImage;

	[SerializeField]
	private Image[] rankImages;

	/// <summary>
	/// Local x distance that spans the meter from 0 to the gold threshold, used to place the bronze
	/// and silver markers.
	/// </summary>
	private const float rankMeterLength = 258f;

	/// <summary>
	/// Set to the gold threshold, so a displayed value equal to gold fills the meter.
	/// </summary>
	private int meterMax;

	/// <summary>
	/// Meter value shown this frame; UpdateMeter moves it toward TotalPoint.
	/// </summary>
	private int totalDisp;

	[SerializeField]
	private Animator curtainAnimator;

	[SerializeField]
	[Header("ねこ魅力値")]
	private Window catCharmWindow;

	[SerializeField]
	private GameObject catCharmNext;

	[SerializeField]
	private ContestStageResultNode catCharmNodeBase;

	[SerializeField]
	private Text catCharmTotalText;

	/// <summary>
	/// Grows as cat nodes report their values and once more when the image bonus is added; the Disp
	/// field below chases it for the text.
	/// </summary>
	private int catCharmTotal;

	private int catCharmTotalDisp;

	[SerializeField]
	private CanvasGroup catCharmImageCanvas;

	[SerializeField]
	private Text catCharmImageText;

	/// <summary>
	/// Sum of every cat's element bonus, shown as "Npt" and added to catCharmTotal only after all
	/// cat nodes finish.
	/// </summary>
	private int catCharmImageBonus;

	[SerializeField]
	[Header("フレンド魅力値")]
	private Window friendCharmWindow;

	[SerializeField]
	private GameObject friendCharmNext;

	[SerializeField]
	private ContestStageResultNode friendCharmNode;

	[SerializeField]
	private Text friendNameText;

	[SerializeField]
	private Text friendCharmTotalText;

	private int friendCharmTotal;

	private int friendCharmTotalDisp;

	[SerializeField]
	private CanvasGroup friendCharmImageCanvas;

	[SerializeField]
	private Text friendCharmImageText;

	private int friendCharmImageBonus;

	/// <summary>
	/// Set when a friend's cat was used and a heart shard was granted; the shard popup opens after
	/// the total.
	/// </summary>
	private bool isOpenHeartShard;

	/// <summary>
	/// Set when the profile is not a friend; the friend request popup opens after the total.
	/// </summary>
	private bool isOpenFriendRequest;

	[SerializeField]
	[Header("おもちゃ魅力値")]
	private Window toyCharmWindow;

	[SerializeField]
	private GameObject toyCharmNext;

	[SerializeField]
	private ContestStageResultNode toyCharmNodeBase;

	[SerializeField]
	private Text toyCharmTotalText;

	private int toyCharmTotal;

	private int toyCharmTotalDisp;

	[SerializeField]
	private CanvasGroup toyCharmImageCanvas;

	[SerializeField]
	private Text toyCharmImageText;

	private int toyCharmImageBonus;

	[SerializeField]
	[Header("壁床魅力値")]
	private Window backCharmWindow;

	[SerializeField]
	private GameObject backCharmNext;

	[SerializeField]
	private ContestStageResultNode wallCharmNode;

	[SerializeField]
	private ContestStageResultNode floorCharmNode;

	/// <summary>
	/// Has no counting text of its own and only feeds TotalPoint and the meter.
	/// </summary>
	private int backCharmTotal;

	[SerializeField]
	private CanvasGroup backCharmImageCanvas;

	[SerializeField]
	private Text backCharmImageText;

	private int backCharmImageBonus;

	[SerializeField]
	private Animator lightAnimator;

	[SerializeField]
	[Header("合計")]
	private Window totalWindow;

	[SerializeField]
	private GameObject totalFinish;

	[SerializeField]
	private Image[] totalRankImages;

	[SerializeField]
	private Image[] totalStarImages;

	[SerializeField]
	private GameObject[] shareTotalStarObjects;

	[SerializeField]
	private Text[] totalPointTexts;

	[SerializeField]
	private Text[] levelTexts;

	[SerializeField]
	private Text[] stageNameTexts;

	[SerializeField]
	private Window rewardWindow;

	[SerializeField]
	private GameObject addRewardObject;

	[SerializeField]
	private GameObject firstClearRewardObject;

	[SerializeField]
	private Text firstCoinText;

	[SerializeField]
	private GameObject firstGoldRewardObject;

	[SerializeField]
	private Text firstDiamondText;

	[SerializeField]
	private Text rankCoinText;

	[SerializeField]
	private GameObject shareButton;

	[SerializeField]
	private GameObject shareRewardObject;

	[SerializeField]
	private GameObject shareObject;

	/// <summary>
	/// Blocks a second share until the tweet callback clears it.
	/// </summary>
	private bool isShare;

	/// <summary>
	/// Last screenshot; it is destroyed before a new one is captured.
	/// </summary>
	private Texture2D tex;

	/// <summary>
	/// Static, so it alternates between 0 and 1 across every result window and picks the s8_1 or
	/// s8_2 tweet text.
	/// </summary>
	private static int shareIdx;

	[SerializeField]
	[Header("フレンド申請")]
	private Window friendRequestWindow;

	[SerializeField]
	private Text friendRequestNameText;

	[SerializeField]
	private Text friendRequestLevelText;

	[SerializeField]
	private Image friendRequestCatImage;

	/// <summary>
	/// Blocks repeated friend requests while one is in flight.
	/// </summary>
	private bool isConnecting;

	[SerializeField]
	[Header("ハートのかけら")]
	private Window heartShardWindow;

	[SerializeField]
	[Header("広告")]
	protected JALNEDOR.Ad.AdLauncher adLancher;

	/// <summary>
	/// Set by OnAdLoaded; ShowResultInterstitial does nothing until it is true.
	/// </summary>
	private bool adReady;

	/// <summary>
	/// Filled by ad callbacks and run once by CheckAd from Update.
	/// </summary>
	private Action adFinishAction;

	/// <summary>
	/// Seconds the loading overlay stays up before the ad is shown.
	/// </summary>
	private float loadingTime = 1f;

	/// <summary>
	/// Built in Open. Its order matches catCharmNodeList, so node i shows entry i.
	/// </summary>
	private List<ContestStageResultWindow.CatCharm> catCharmList = new List<ContestStageResultWindow.CatCharm>();

	private List<ContestStageResultWindow.BuildingCharm> toyCharmList = new List<ContestStageResultWindow.BuildingCharm>();

	/// <summary>
	/// Node lists are reused across layouts; CreateResultNode only adds clones when a list is too
	/// short.
	/// </summary>
	private List<ContestStageResultNode> catCharmNodeList = new List<ContestStageResultNode>();

	private List<ContestStageResultNode> toyCharmNodeList = new List<ContestStageResultNode>();

	public ContestStageResultWindow()
	{
	}

	public void Open(MstContest mstContest, ElementBonus bonus, FriendWindow.TblUserProfileDto profile, bool isFriend, List<ContestStageThemeWindow.SelectCat> selectCatList, List<ContestStageThemeWindow.SelectBuilding> selectBuildingList, MstBuilding wall, MstBuilding floor)
	{
		this.mstContest = mstContest;
		this.bonus = bonus;
		this.profile = profile;
		this.isFriend = isFriend;
		// One CatCharm or BuildingCharm per selection, scored right away against this contest's
		// element bonuses.
		for (int i = 0; i < selectCatList.Count; i++)
		{
			this.catCharmList.Add(new ContestStageResultWindow.CatCharm(selectCatList[i].mstCat, selectCatList[i].userCat, mstContest, bonus));
		}
		for (int j = 0; j < selectBuildingList.Count; j++)
		{
			this.toyCharmList.Add(new ContestStageResultWindow.BuildingCharm(selectBuildingList[j].mstBuilding, selectBuildingList[j].userBuilding, mstContest, bonus));
		}
		// Wall and floor take no user data, so no user charm is added to their master charm.
		this.wallCharm = new ContestStageResultWindow.BuildingCharm(wall, null, mstContest, bonus);
		this.floorCharm = new ContestStageResultWindow.BuildingCharm(floor, null, mstContest, bonus);
		// Per-category sums are kept apart because SendHstStage records each one as well as the
		// total.
		int catCharmSum = 0;
		int toyCharmSum = 0;
		int wallCharmSum = 0;
		int floorCharmSum = 0;
		int totalCharm = 0;
		for (int k = 0; k < this.catCharmList.Count; k++)
		{
			catCharmSum += this.catCharmList[k].totalCharm;
		}
		totalCharm += catCharmSum;
		for (int l = 0; l < this.toyCharmList.Count; l++)
		{
			toyCharmSum += this.toyCharmList[l].totalCharm;
		}
		totalCharm += toyCharmSum;
		wallCharmSum += this.wallCharm.totalCharm;
		totalCharm += this.wallCharm.totalCharm;
		floorCharmSum += this.floorCharm.totalCharm;
		totalCharm += this.floorCharm.totalCharm;
		// The friend cat scores its level charm from cat_exp. Element bonuses are added only when
		// the profile is an actual friend.
		int friendCharm = 0;
		if (profile != null)
		{
			MstLevel mstLevelFromExp = MstData.GetMstLevelFromExp(profile.cat_exp);
			friendCharm = mstLevelFromExp.charm;
			MstCat mstCat = MstData.GetMstCat(profile.cat_no);
			if (isFriend)
			{
				if (mstContest.bonus_element1 == mstCat.element1)
				{
					friendCharm += bonus.cat1;
				}
				if (mstContest.bonus_element2 == mstCat.element2)
				{
					friendCharm += bonus.cat2;
				}
			}
		}
		totalCharm += friendCharm;
		// The rank comes from the grand total, including the friend's charm, before any panel
		// animates.
		this.rank = mstContest.GetRank(totalCharm);
		if (this.rank > 0)
		{
			// firstClear and firstGold both compare against the previous saved rank, so they must
			// be read before SetContestRank overwrites it below.
			this.firstClear = (SaveData.Instance.GetContestRank(mstContest.id) == 0);
			this.firstGold = (SaveData.Instance.GetContestRank(mstContest.id) < this.rank && this.rank == 3);
			if (this.firstGold)
			{
				// The one diamond for a first rank-3 clear is granted here; InitializeTotal shows
				// the same "1".
				SaveData.Instance.diamond++;
			}
			this.mstStageCoin = MstData.GetContestStageCoin(mstContest.id);
			// Coins are credited immediately. GetCoin takes the rank and whether this is the first
			// clear.
			SaveData.Instance.coin += this.mstStageCoin.GetCoin(this.rank, this.firstClear);
			SaveData.Instance.SetContestRank(mstContest.id, this.rank);
			SaveData.Instance.AddClearContest(mstContest.level);
			// The interstitial is loaded only on a clear, early enough to be ready by the time the
			// reward window opens.
			this.LoadResultInterstitial();
			MstContest lastMstContest = MstData.GetLastMstContest();
			// Moves selection to the next stage, clamped to the last contest. For example,
			// clearing stage 20 when the last id is 20 keeps 20.
			int nextStageId = mstContest.id + 1;
			if (nextStageId > lastMstContest.id)
			{
				nextStageId = lastMstContest.id;
			}
			ContestSelectManager.StageId = nextStageId;
		}
		else
		{
			// On a failed result the selection stays on this stage for a retry.
			ContestSelectManager.StageId = mstContest.id;
		}
		StageModeManager.SendHstStage(2, (byte)this.rank, mstContest.id, totalCharm, (short)catCharmSum, (short)toyCharmSum, (short)wallCharmSum, (short)floorCharmSum, (short)friendCharm, 1, new string[0]);
		// Listeners are cleared before adding, so opening again does not stack handlers.
		this.curtain.openCompleteEvent.RemoveAllListeners();
		this.curtain.openCompleteEvent.AddListener(delegate
		{
			this.MiddleCurtain();
		});
		ContestTutorial.SetData(ContestTutorial.Phase.None1);
		// Raising openFlag starts the curtain; when it finishes opening, MiddleCurtain runs.
		this.curtain.openFlag = true;
	}

	/// <summary>
	/// Runs while the curtain fully covers the screen. Every panel is reset out of sight, then the
	/// result window is opened and the curtain is told to close. The close listener is registered
	/// first so FinishCurtain is not missed.
	/// </summary>
	private void MiddleCurtain()
	{
		this.curtain.closeCompleteEvent.RemoveAllListeners();
		this.curtain.closeCompleteEvent.AddListener(delegate
		{
			this.FinishCurtain();
		});
		this.InitializeCurtainAnim();
		this.InitializeCatCharm();
		this.InitializeFriendCharm();
		this.InitializeToyCharm();
		this.InitializeBackCharm();
		this.InitializeMeter();
		this.InitializeLightAnim();
		this.InitializeTotal();
		Utility.SetActive(this.hideObjects, false);
		this.resultWindow.openFlag = true;
		this.curtain.openFlag = false;
	}

	private void FinishCurtain()
	{
		this.StartCurtainAnim();
	}

	/// <summary>
	/// Each frame, moves the three counting texts and the meter one step toward their targets, then
	/// runs any pending ad finish action.
	/// </summary>
	private void Update()
	{
		this.catCharmTotalDisp = this.UpdateTotalText(this.catCharmTotal, this.catCharmTotalDisp, this.catCharmTotalText);
		this.friendCharmTotalDisp = this.UpdateTotalText(this.friendCharmTotal, this.friendCharmTotalDisp, this.friendCharmTotalText);
		this.toyCharmTotalDisp = this.UpdateTotalText(this.toyCharmTotal, this.toyCharmTotalDisp, this.toyCharmTotalText);
		this.UpdateMeter();
		this.CheckAd();
	}

	/// <summary>
	/// Sum of the four animated totals rather than the total computed in Open, so it rises as each
	/// panel adds its values.
	/// </summary>
	private int TotalPoint
	{
		get
		{
			return this.catCharmTotal + this.friendCharmTotal + this.toyCharmTotal + this.backCharmTotal;
		}
	}

	/// <summary>
	/// Starts the meter empty with every marker on the first sprite. Bronze and silver markers sit
	/// where the eased fill reaches their threshold. For example, bronze 500 and gold 1000 pass 0.5
	/// into the same InQuad curve that UpdateMeter uses for the fill.
	/// </summary>
	private void InitializeMeter()
	{
		this.meterMax = this.mstContest.gold;
		this.meterImage.fillAmount = 0f;
		for (int i = 0; i < this.rankImages.Length; i++)
		{
			this.rankImages[i].sprite = SpriteAtlasHolder.Instance.GetUISprite("star_6_2");
		}
		this.rankImages[0].transform.SetLocalPositionX(ContestStageResultWindow.rankMeterLength * Ease.InQuad(0f, 1f, (float)this.mstContest.bronze / (float)this.mstContest.gold));
		this.rankImages[1].transform.SetLocalPositionX(ContestStageResultWindow.rankMeterLength * Ease.InQuad(0f, 1f, (float)this.mstContest.silver / (float)this.mstContest.gold));
	}

	/// <summary>
	/// Closes a tenth of the remaining gap each frame, with a minimum step of 1. A gap of 250 steps
	/// by 25; a gap of 9 gives 0, which becomes 1. The clamp stops overshoot.
	/// </summary>
	private void UpdateMeter()
	{
		if (this.TotalPoint != this.totalDisp)
		{
			int step = (this.TotalPoint - this.totalDisp) / 10;
			if (step <= 0)
			{
				step = 1;
			}
			this.totalDisp += step;
			if (this.totalDisp > this.TotalPoint)
			{
				this.totalDisp = this.TotalPoint;
			}
			float t = (float)this.totalDisp / (float)this.meterMax;
			this.meterImage.fillAmount = Ease.InQuad(0f, 1f, t);
			for (int i = 0; i < this.rankImages.Length; i++)
			{
				// Each marker switches sprite once its threshold in mstContest.rank is reached,
				// and nothing here switches it back.
				if (this.mstContest.rank[i] <= this.totalDisp)
				{
					this.rankImages[i].sprite = SpriteAtlasHolder.Instance.GetUISprite("star_6_1");
				}
			}
		}
	}

	/// <summary>
	/// Lays out count nodes centred on the origin. When count exceeds twinNum, it uses two rows,
	/// with the extra node going in the first row. For example, count 5 with twinNum 3 gives rows
	/// of 3 and 2 at y = spanY/2 and -spanY/2. With spanX 90, the row of 3 sits at x -90, 0 and 90.
	/// A count of 0 shows nothing.
	/// </summary>
	private void CreateResultNode(List<ContestStageResultNode> list, ContestStageResultNode nodeBase, int count, float spanX, float spanY, int twinNum)
	{
		List<int> rowCounts = new List<int>();
		if (count > twinNum)
		{
			int secondRowCount = count / 2;
			rowCounts.Add(count - secondRowCount);
			rowCounts.Add(secondRowCount);
		}
		else
		{
			rowCounts.Add(count);
		}
		int i = 0;
		// nodeBase is made active so clones start active, and it is hidden again at the end
		// because it is only a template.
		nodeBase.gameObject.SetActive(true);
		for (int j = 0; j < rowCounts.Count; j++)
		{
			float y = spanY / 2f * (float)(rowCounts.Count - 1) - spanY * (float)j;
			int k = 0;
			int rowCount = rowCounts[j];
			while (k < rowCount)
			{
				if (list.Count <= i)
				{
					ContestStageResultNode contestStageResultNode = UnityEngine.Object.Instantiate<ContestStageResultNode>(nodeBase);
					// Clones become siblings of the template, so they share its parent's local
					// coordinates.
					contestStageResultNode.transform.SetParent(nodeBase.transform.parent, false);
					list.Add(contestStageResultNode);
				}
				list[i].gameObject.SetActive(true);
				float x = -spanX / 2f * (float)(rowCounts[j] - 1) + spanX * (float)k;
				list[i].transform.SetLocalPosition(x, y);
				i++;
				k++;
			}
		}
		// Leftover nodes from an earlier, larger layout are hidden rather than destroyed.
		for (int l = count; l < list.Count; l++)
		{
			list[l].gameObject.SetActive(false);
		}
		nodeBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// Uses the same tenth-of-the-gap step as UpdateMeter. It returns the new display value for the
	/// caller to store and writes the text only while the value is still changing.
	/// </summary>
	private int UpdateTotalText(int total, int totalDisp, Text totalText)
	{
		if (total != totalDisp)
		{
			int step = (total - totalDisp) / 10;
			if (step <= 0)
			{
				step = 1;
			}
			totalDisp += step;
			if (totalDisp > total)
			{
				totalDisp = total;
			}
			totalText.text = totalDisp.ToString();
		}
		return totalDisp;
	}

	/// <summary>
	/// Starts each node's animation in turn with time seconds between them, and also waits after
	/// the last one.
	/// </summary>
	private IEnumerator UpdateNodeAnimation(float time, params ContestStageResultNode[] nodeList)
	{
		int i = 0;
		while (i < nodeList.Length)
		{
			nodeList[i].StartAnimation();
			i++;
			yield return new WaitForSeconds(time);
		}
		yield break;
	}

	/// <summary>
	/// Fades the bonus image in over 0.25 seconds and snaps it to full alpha. middleAction then
	/// adds the bonus, and finishAction runs 0.5 seconds later. Either action may be null.
	/// </summary>
	private IEnumerator UpdateImageBonus(CanvasGroup canvasGroup, Action middleAction, Action finishAction)
	{
		float animCount = 0f;
		while (animCount < 0.25f)
		{
			animCount += Time.deltaTime;
			canvasGroup.alpha = Mathf.Lerp(0f, 1f, animCount / 0.25f);
			yield return null;
		}
		canvasGroup.alpha = 1f;
		if (middleAction != null)
		{
			middleAction();
		}
		yield return new WaitForSeconds(0.5f);
		if (finishAction != null)
		{
			finishAction();
		}
		yield break;
	}

	/// <summary>
	/// The animator stays disabled until the curtain has closed, so its animation plays only after
	/// the result window is visible.
	/// </summary>
	private void InitializeCurtainAnim()
	{
		this.curtainAnimator.enabled = false;
	}

	private void StartCurtainAnim()
	{
		base.StartCoroutine(this.UpdateCurtainAnim());
	}

	/// <summary>
	/// After 2 seconds of the curtain animation the cat panel opens; its open event starts the cat
	/// node animations.
	/// </summary>
	private IEnumerator UpdateCurtainAnim()
	{
		this.curtainAnimator.enabled = true;
		yield return new WaitForSeconds(2f);
		this.catCharmWindow.openCompleteEvent.RemoveAllListeners();
		this.catCharmWindow.openCompleteEvent.AddListener(delegate
		{
			this.StartCatCharmAnimation();
		});
		this.catCharmWindow.openFlag = true;
		yield break;
	}

	private void InitializeCatCharm()
	{
		// Closing with AnimType.None hides the panel instantly while it is set up.
		this.catCharmWindow.Close(Window.AnimType.None);
		this.CreateResultNode(this.catCharmNodeList, this.catCharmNodeBase, this.catCharmList.Count, 90f, 100f, 3);
		for (int i = 0; i < this.catCharmNodeList.Count; i++)
		{
			this.catCharmNodeList[i].InitializeCat(this.catCharmList[i].mstCat, this.catCharmList[i].userCat.stroke, this.catCharmList[i].userCat.size);
			// Every cat node adds its value through AddCatCharmTotalValue and calls
			// FinishCatCharmAnimation when done.
			this.catCharmNodeList[i].SetAction(new Action<int>(this.AddCatCharmTotalValue), new Action(this.FinishCatCharmAnimation));
		}
		this.catCharmNodeBase.gameObject.SetActive(false);
		// The bonus text stays empty when no cat matches an element, and the fade step is then
		// skipped.
		this.catCharmImageText.text = string.Empty;
		this.catCharmImageBonus = 0;
		for (int j = 0; j < this.catCharmList.Count; j++)
		{
			this.catCharmImageBonus += this.catCharmList[j].bonusCharm;
		}
		if (this.catCharmImageBonus > 0)
		{
			this.catCharmImageText.text = this.catCharmImageBonus.ToString() + "pt";
		}
		this.catCharmTotalText.text = "0";
		this.catCharmImageCanvas.alpha = 0f;
		this.catCharmNext.SetActive(false);
	}

	private void StartCatCharmAnimation()
	{
		base.StartCoroutine(this.UpdateNodeAnimation(0.5f, this.catCharmNodeList.ToArray()));
	}

	private void AddCatCharmTotalValue(int value)
	{
		this.catCharmTotal += value;
	}

	/// <summary>
	/// Every cat node calls this when it finishes, so it returns until all report isFinish. The
	/// bonus step therefore runs once, after the last node.
	/// </summary>
	private void FinishCatCharmAnimation()
	{
		for (int i = 0; i < this.catCharmNodeList.Count; i++)
		{
			if (!this.catCharmNodeList[i].isFinish)
			{
				return;
			}
		}
		// With no bonus, the Next button appears right away; otherwise it appears only after the
		// bonus fade has added the bonus.
		if (this.catCharmImageBonus == 0)
		{
			this.catCharmNext.SetActive(true);
			ContestTutorial.SetData(ContestTutorial.Phase.CatCharm);
		}
		else
		{
			base.StartCoroutine(this.UpdateImageBonus(this.catCharmImageCanvas, delegate()
			{
				this.AddCatCharmTotalValue(this.catCharmImageBonus);
			}, delegate()
			{
				ContestTutorial.SetData(ContestTutorial.Phase.CatCharm);
				this.catCharmNext.SetActive(true);
			}));
		}
	}

	/// <summary>
	/// Closes the cat panel. When the close completes, it opens the friend panel, or the toy panel
	/// directly when there is no friend profile.
	/// </summary>
	public void ClickCatCharmNext()
	{
		ContestTutorial.SetData(ContestTutorial.Phase.None2);
		this.catCharmWindow.openFlag = false;
		this.catCharmWindow.closeCompleteEvent.RemoveAllListeners();
		this.catCharmWindow.closeCompleteEvent.AddListener(delegate
		{
			if (this.profile != null)
			{
				this.friendCharmWindow.openFlag = true;
				this.friendCharmWindow.openCompleteEvent.RemoveAllListeners();
				this.friendCharmWindow.openCompleteEvent.AddListener(delegate
				{
					this.StartFriendCharmAnimation();
				});
			}
			else
			{
				this.toyCharmWindow.openFlag = true;
				this.toyCharmWindow.openCompleteEvent.RemoveAllListeners();
				this.toyCharmWindow.openCompleteEvent.AddListener(delegate
				{
					this.StartToyCharmAnimation();
				});
			}
		});
	}

	/// <summary>
	/// Besides setting up the friend panel, this has side effects. A friend's cat grants a heart
	/// shard while useFriendCount is below 30. A non-friend's profile prepares the friend request
	/// popup instead. Only the element bonuses go into friendCharmImageBonus.
	/// </summary>
	private void InitializeFriendCharm()
	{
		if (this.profile != null)
		{
			MstLevel mstLevelFromExp = MstData.GetMstLevelFromExp(this.profile.cat_exp);
			this.friendCharmImageBonus = 0;
			MstCat mstCat = MstData.GetMstCat(this.profile.cat_no);
			if (this.isFriend)
			{
				if (this.mstContest.bonus_element1 == mstCat.element1)
				{
					this.friendCharmImageBonus += this.bonus.cat1;
				}
				if (this.mstContest.bonus_element2 == mstCat.element2)
				{
					this.friendCharmImageBonus += this.bonus.cat2;
				}
				if (SaveData.Instance.useFriendCount < 30)
				{
					SaveData.Instance.useFriendCount++;
					SaveData.Instance.heartShard++;
					this.isOpenHeartShard = true;
				}
			}
			else
			{
				this.isOpenFriendRequest = true;
				this.InitializeFriendRequest(this.profile);
			}
			this.friendCharmWindow.Close(Window.AnimType.None);
			this.friendNameText.text = this.profile.GetName();
			this.friendCharmNode.InitializeCat(mstCat, this.profile.cat_exp, this.profile.cat_size);
			this.friendCharmNode.SetAction(new Action<int>(this.AddFriendCharmTotalValue), new Action(this.FinishFriendCharmAnimation));
			this.friendCharmImageText.text = string.Empty;
			if (this.friendCharmImageBonus > 0)
			{
				this.friendCharmImageText.text = this.friendCharmImageBonus.ToString() + "pt";
			}
			this.friendCharmTotalText.text = "0";
			this.friendCharmImageCanvas.alpha = 0f;
			this.friendCharmNext.SetActive(false);
		}
	}

	/// <summary>
	/// A single node, so the 0.25 second interval only delays the end of the coroutine.
	/// </summary>
	private void StartFriendCharmAnimation()
	{
		base.StartCoroutine(this.UpdateNodeAnimation(0.25f, new ContestStageResultNode[]
		{
			this.friendCharmNode
		}));
	}

	private void AddFriendCharmTotalValue(int value)
	{
		this.friendCharmTotal += value;
	}

	/// <summary>
	/// There is one friend node, so no all-finished check is needed before the bonus step.
	/// </summary>
	private void FinishFriendCharmAnimation()
	{
		if (this.friendCharmImageBonus == 0)
		{
			ContestTutorial.SetData(ContestTutorial.Phase.FriendCharm);
			this.friendCharmNext.SetActive(true);
		}
		else
		{
			base.StartCoroutine(this.UpdateImageBonus(this.friendCharmImageCanvas, delegate()
			{
				this.AddFriendCharmTotalValue(this.friendCharmImageBonus);
			}, delegate()
			{
				ContestTutorial.SetData(ContestTutorial.Phase.FriendCharm);
				this.friendCharmNext.SetActive(true);
			}));
		}
	}

	/// <summary>
	/// Always continues to the toy panel, because the friend panel is only reached when a profile
	/// exists.
	/// </summary>
	public void ClickFriendCharmNext()
	{
		this.friendCharmWindow.openFlag = false;
		ContestTutorial.SetData(ContestTutorial.Phase.None3);
		this.friendCharmWindow.closeCompleteEvent.RemoveAllListeners();
		this.friendCharmWindow.closeCompleteEvent.AddListener(delegate
		{
			this.toyCharmWindow.openFlag = true;
			this.toyCharmWindow.openCompleteEvent.RemoveAllListeners();
			this.toyCharmWindow.openCompleteEvent.AddListener(delegate
			{
				this.StartToyCharmAnimation();
			});
		});
	}

	private void InitializeToyCharm()
	{
		this.toyCharmWindow.Close(Window.AnimType.None);
		// Toys use a tighter spacing and stay in one row for up to 5 nodes.
		this.CreateResultNode(this.toyCharmNodeList, this.toyCharmNodeBase, this.toyCharmList.Count, 57f, 95f, 5);
		for (int i = 0; i < this.toyCharmNodeList.Count; i++)
		{
			// Toy nodes get the user building's charm, so every selected toy must carry user data.
			this.toyCharmNodeList[i].InitializeToy(this.toyCharmList[i].mstBuilding, this.toyCharmList[i].userBuilding.charm);
			this.toyCharmNodeList[i].SetAction(new Action<int>(this.AddToyCharmTotalValue), new Action(this.FinishToyCharmAnimation));
		}
		this.toyCharmNodeBase.gameObject.SetActive(false);
		this.toyCharmImageText.text = string.Empty;
		this.toyCharmImageBonus = 0;
		for (int j = 0; j < this.toyCharmList.Count; j++)
		{
			this.toyCharmImageBonus += this.toyCharmList[j].bonusCharm;
		}
		if (this.toyCharmImageBonus > 0)
		{
			this.toyCharmImageText.text = this.toyCharmImageBonus.ToString() + "pt";
		}
		this.toyCharmTotalText.text = "0";
		this.toyCharmImageCanvas.alpha = 0f;
		this.toyCharmNext.SetActive(false);
	}

	private void StartToyCharmAnimation()
	{
		base.StartCoroutine(this.UpdateNodeAnimation(0.25f, this.toyCharmNodeList.ToArray()));
	}

	private void AddToyCharmTotalValue(int value)
	{
		this.toyCharmTotal += value;
	}

	/// <summary>
	/// Returns until every toy node reports isFinish, so the bonus step runs once after the last
	/// node.
	/// </summary>
	private void FinishToyCharmAnimation()
	{
		for (int i = 0; i < this.toyCharmNodeList.Count; i++)
		{
			if (!this.toyCharmNodeList[i].isFinish)
			{
				return;
			}
		}
		if (this.toyCharmImageBonus == 0)
		{
			this.toyCharmNext.SetActive(true);
			ContestTutorial.SetData(ContestTutorial.Phase.ToyCharm);
		}
		else
		{
			base.StartCoroutine(this.UpdateImageBonus(this.toyCharmImageCanvas, delegate()
			{
				this.AddToyCharmTotalValue(this.toyCharmImageBonus);
			}, delegate()
			{
				ContestTutorial.SetData(ContestTutorial.Phase.ToyCharm);
				this.toyCharmNext.SetActive(true);
			}));
		}
	}

	/// <summary>
	/// The wall and floor panel is skipped when neither has an element bonus, going straight to the
	/// light animation.
	/// </summary>
	public void ClickToyCharmNext()
	{
		this.toyCharmWindow.openFlag = false;
		ContestTutorial.SetData(ContestTutorial.Phase.None4);
		this.toyCharmWindow.closeCompleteEvent.RemoveAllListeners();
		this.toyCharmWindow.closeCompleteEvent.AddListener(delegate
		{
			if (this.backCharmImageBonus > 0)
			{
				this.backCharmWindow.openFlag = true;
				this.backCharmWindow.openCompleteEvent.RemoveAllListeners();
				this.backCharmWindow.openCompleteEvent.AddListener(delegate
				{
					this.StartBackCharmAnimation();
				});
			}
			else
			{
				this.StartLightAnim();
			}
		});
	}

	/// <summary>
	/// The panel is prepared only when the wall and floor bonus is nonzero. Within it, each node is
	/// shown only when its own bonus is above 0. For example, wall bonus 10 and floor bonus 0 shows
	/// just the wall node.
	/// </summary>
	private void InitializeBackCharm()
	{
		this.backCharmImageBonus = this.wallCharm.bonusCharm + this.floorCharm.bonusCharm;
		if (this.backCharmImageBonus != 0)
		{
			this.backCharmWindow.Close(Window.AnimType.None);
			if (this.wallCharm.bonusCharm > 0)
			{
				this.wallCharmNode.gameObject.SetActive(true);
				this.wallCharmNode.InitializeBack(this.wallCharm.mstBuilding);
				this.wallCharmNode.SetAction(new Action<int>(this.AddBackCharmTotalValue), new Action(this.FinishBackCharmAnimation));
			}
			else
			{
				this.wallCharmNode.gameObject.SetActive(false);
			}
			if (this.floorCharm.bonusCharm > 0)
			{
				this.floorCharmNode.gameObject.SetActive(true);
				this.floorCharmNode.InitializeBack(this.floorCharm.mstBuilding);
				this.floorCharmNode.SetAction(new Action<int>(this.AddBackCharmTotalValue), new Action(this.FinishBackCharmAnimation));
			}
			else
			{
				this.floorCharmNode.gameObject.SetActive(false);
			}
			this.backCharmImageText.text = string.Empty;
			if (this.backCharmImageBonus > 0)
			{
				this.backCharmImageText.text = this.backCharmImageBonus.ToString() + "pt";
			}
			this.backCharmImageCanvas.alpha = 0f;
			this.backCharmNext.SetActive(false);
		}
	}

	/// <summary>
	/// Only the nodes shown in InitializeBackCharm are animated.
	/// </summary>
	private void StartBackCharmAnimation()
	{
		List<ContestStageResultNode> list = new List<ContestStageResultNode>();
		if (this.wallCharm.bonusCharm > 0)
		{
			list.Add(this.wallCharmNode);
		}
		if (this.floorCharm.bonusCharm > 0)
		{
			list.Add(this.floorCharmNode);
		}
		base.StartCoroutine(this.UpdateNodeAnimation(0.25f, list.ToArray()));
	}

	private void AddBackCharmTotalValue(int value)
	{
		this.backCharmTotal += value;
	}

	/// <summary>
	/// Waits until every shown node has finished; nodes with no bonus are skipped by the &lt;= 0
	/// checks.
	/// </summary>
	private void FinishBackCharmAnimation()
	{
		if (this.wallCharm.bonusCharm <= 0 || this.wallCharmNode.isFinish)
		{
			if (this.floorCharm.bonusCharm <= 0 || this.floorCharmNode.isFinish)
			{
				if (this.backCharmImageBonus == 0)
				{
					ContestTutorial.SetData(ContestTutorial.Phase.InteriorCharm);
					this.backCharmNext.SetActive(true);
				}
				else
				{
					base.StartCoroutine(this.UpdateImageBonus(this.backCharmImageCanvas, delegate()
					{
						this.AddBackCharmTotalValue(this.backCharmImageBonus);
					}, delegate()
					{
						ContestTutorial.SetData(ContestTutorial.Phase.InteriorCharm);
						this.backCharmNext.SetActive(true);
					}));
				}
			}
		}
	}

	public void ClickBackCharmNext()
	{
		this.backCharmWindow.openFlag = false;
		ContestTutorial.SetData(ContestTutorial.Phase.None5);
		this.backCharmWindow.closeCompleteEvent.RemoveAllListeners();
		this.backCharmWindow.closeCompleteEvent.AddListener(delegate
		{
			this.StartLightAnim();
		});
	}

	private void InitializeLightAnim()
	{
		this.lightAnimator.enabled = false;
	}

	private void StartLightAnim()
	{
		base.StartCoroutine(this.UpdateLightAnim());
	}

	/// <summary>
	/// After 1 second of the light animation the total window opens, and its open event starts the
	/// total animation.
	/// </summary>
	private IEnumerator UpdateLightAnim()
	{
		this.lightAnimator.enabled = true;
		yield return new WaitForSeconds(1f);
		this.totalWindow.openFlag = true;
		this.totalWindow.openCompleteEvent.RemoveAllListeners();
		this.totalWindow.openCompleteEvent.AddListener(delegate
		{
			this.StartTotalAnimation();
		});
		yield break;
	}

	/// <summary>
	/// Resets the total and reward windows. The award sprite index is 4 - rank, so rank 3 gives
	/// award_icon_1 and rank 0 gives award_icon_4. Rank and star images start at alpha 0 and are
	/// faded in by UpdateTotalAnimation.
	/// </summary>
	private void InitializeTotal()
	{
		this.totalWindow.Close(Window.AnimType.None);
		this.rewardWindow.Close(Window.AnimType.None);
		Sprite uiSprite = SpriteAtlasHolder.Instance.GetUISprite("award_icon_" + (4 - this.rank).ToString());
		for (int i = 0; i < this.totalRankImages.Length; i++)
		{
			this.totalRankImages[i].sprite = uiSprite;
			this.totalRankImages[i].ChangeAlpha(0f);
		}
		for (int j = 0; j < this.totalStarImages.Length; j++)
		{
			this.totalStarImages[j].ChangeAlpha(0f);
		}
		// The share layout shows its first rank stars at once. For example, rank 2 activates
		// indices 0 and 1.
		for (int k = 0; k < this.shareTotalStarObjects.Length; k++)
		{
			this.shareTotalStarObjects[k].SetActive(this.rank > k);
		}
		for (int l = 0; l < this.levelTexts.Length; l++)
		{
			this.levelTexts[l].text = Localization.GetText("l" + this.mstContest.level);
		}
		for (int m = 0; m < this.stageNameTexts.Length; m++)
		{
			this.stageNameTexts[m].text = Localization.GetText(this.mstContest.name) + " " + Localization.GetText("t411") + this.mstContest.stageId.ToString();
		}
		for (int n = 0; n < this.totalPointTexts.Length; n++)
		{
			this.totalPointTexts[n].text = Localization.GetText("t70") + " 0pt";
		}
		this.totalFinish.SetActive(false);
		if (this.rank > 0)
		{
			this.firstClearRewardObject.SetActive(this.firstClear);
			if (this.firstClear)
			{
				// The first-clear line shows GetCoin(0, true), apart from the rank coins shown by
				// rankCoinText.
				this.firstCoinText.text = this.mstStageCoin.GetCoin(0, true).ToString();
			}
			this.firstGoldRewardObject.SetActive(this.firstGold);
			if (this.firstGold)
			{
				this.firstDiamondText.text = "1";
			}
			this.addRewardObject.SetActive(this.firstClear || this.firstGold);
			this.rankCoinText.text = this.mstStageCoin.GetCoin(this.rank, false).ToString();
			// Sharing is offered only on a clear and only when a Twitter controller exists.
			this.shareButton.SetActive(MainManager.Instance.twitterController != null);
			this.shareRewardObject.SetActive(SaveData.Instance.shareContestResultRewardCount < MstData.ShareContestResultRewardLimit);
		}
		else
		{
			this.shareButton.SetActive(false);
		}
	}

	private void StartTotalAnimation()
	{
		base.StartCoroutine(this.UpdateTotalAnimation());
	}

	/// <summary>
	/// Counts the total text from 0 to TotalPoint over 2 seconds; Mathf.Lerp clamps t, so the last
	/// frame shows the exact total. It then pops in one star per rank in sequence and fades the
	/// award image in while scaling it from 2 to 1.
	/// </summary>
	private IEnumerator UpdateTotalAnimation()
	{
		float animCount = 0f;
		while (animCount < 2f)
		{
			animCount += Time.deltaTime;
			int disp = (int)Mathf.Lerp(0f, (float)this.TotalPoint, animCount / 2f);
			for (int i = 0; i < this.totalPointTexts.Length; i++)
			{
				this.totalPointTexts[i].text = Localization.GetText("t70") + " " + disp.ToString() + "pt";
			}
			yield return null;
		}
		int j = 0;
		int iMax = this.totalStarImages.Length;
		while (j < iMax)
		{
			if (this.rank > j)
			{
				yield return base.StartCoroutine(this.UpdateTotalStar(this.totalStarImages[j]));
			}
			j++;
		}
		animCount = 0f;
		while (animCount < 0.5f)
		{
			animCount += Time.deltaTime;
			for (int k = 0; k < this.totalRankImages.Length; k++)
			{
				this.totalRankImages[k].ChangeAlpha(Ease.OutQuad(0f, 1f, animCount / 0.5f));
				this.totalRankImages[k].transform.SetLocalScale(Ease.OutQuad(2f, 1f, animCount / 0.5f));
			}
			yield return null;
		}
		for (int l = 0; l < this.totalRankImages.Length; l++)
		{
			this.totalRankImages[l].ChangeAlpha(1f);
			this.totalRankImages[l].transform.SetLocalScale(1f);
		}
		// On a clear, the reward window opens first. Outside the tutorial, the interstitial and
		// popups follow its opening; in the tutorial, only the tutorial phase advances. On a
		// failed result, the popups open at once with no ad.
		if (this.rank > 0)
		{
			this.rewardWindow.openCompleteEvent.AddListener(delegate
			{
				this.totalFinish.SetActive(true);
				if (!ContestTutorial.IsTutorial)
				{
					this.ShowResultInterstitial();
					if (this.isOpenFriendRequest)
					{
						this.friendRequestWindow.openFlag = true;
					}
					if (this.isOpenHeartShard)
					{
						this.heartShardWindow.openFlag = true;
					}
				}
				else
				{
					ContestTutorial.SetData(ContestTutorial.Phase.TotalCharm);
				}
			});
			this.rewardWindow.openFlag = true;
		}
		else
		{
			this.totalFinish.SetActive(true);
			if (this.isOpenFriendRequest)
			{
				this.friendRequestWindow.openFlag = true;
			}
			if (this.isOpenHeartShard)
			{
				this.heartShardWindow.openFlag = true;
			}
		}
		yield break;
	}

	/// <summary>
	/// Fades one star in and shrinks it from scale 2 to 1 over 0.5 seconds, then snaps it to its
	/// final values.
	/// </summary>
	private IEnumerator UpdateTotalStar(Image star)
	{
		float animCount = 0f;
		while (animCount < 0.5f)
		{
			animCount += Time.deltaTime;
			star.ChangeAlpha(Ease.OutQuad(0f, 1f, animCount / 0.5f));
			star.transform.SetLocalScale(Ease.OutQuad(2f, 1f, animCount / 0.5f));
			yield return null;
		}
		star.ChangeAlpha(1f);
		star.transform.SetLocalScale(1f);
		yield break;
	}

	/// <summary>
	/// isShare stays true until the tweet succeeds or fails, so repeated taps are ignored.
	/// </summary>
	public void ClickShareButton()
	{
		if (this.isShare)
		{
			return;
		}
		this.isShare = true;
		base.StartCoroutine(this.UpdateShare());
	}

	/// <summary>
	/// Swaps the buttons for the share layout. It waits for the end of the frame so the swap is
	/// rendered before the capture, then restores the buttons.
	/// </summary>
	private IEnumerator UpdateShare()
	{
		this.shareButton.SetActive(false);
		this.totalFinish.SetActive(false);
		this.shareObject.SetActive(true);
		if (this.tex != null)
		{
			UnityEngine.Object.Destroy(this.tex);
		}
		yield return new WaitForEndOfFrame();
		this.tex = ScreenShotManager.CaptureLandscape();
		this.shareButton.SetActive(true);
		this.totalFinish.SetActive(true);
		this.shareObject.SetActive(false);
		this.Share();
		yield break;
	}

	/// <summary>
	/// Encodes the screenshot as PNG and tweets it. shareIdx advances as soon as the tweet is sent,
	/// not when it completes.
	/// </summary>
	private void Share()
	{
		ShareResultWindow.StartShare();
		byte[] bytes = this.tex.EncodeToPNG();
		MainManager.Instance.TweetImage(Localization.GetText("s8_" + (ContestStageResultWindow.shareIdx + 1).ToString()), bytes, delegate
		{
			Debug.Log("成功");
			ShareResultWindow.Success(delegate
			{
				// Pad points are granted only while the count is under the limit and the reward
				// badge is still shown. The count grows on every successful share regardless.
				bool getReward = false;
				if (SaveData.Instance.shareContestResultRewardCount < MstData.ShareContestResultRewardLimit && this.shareRewardObject.activeSelf)
				{
					SaveData.Instance.padPoint += MstData.ShareContestResultReward;
					GetPadPointWindow.Open(MstData.ShareContestResultReward);
					getReward = true;
				}
				this.shareRewardObject.SetActive(false);
				SaveData.Instance.shareContestResultRewardCount++;
				MainManager.Instance.SendShareHst(8, SaveData.Instance.shareContestResultRewardCount, MstData.ShareContestResultReward, getReward);
				this.isShare = false;
			});
		}, delegate
		{
			Debug.Log("失敗");
			ShareResultWindow.Failed(null);
			this.isShare = false;
		});
		ContestStageResultWindow.shareIdx = (ContestStageResultWindow.shareIdx + 1) % 2;
	}

	/// <summary>
	/// Fills the friend request popup. The cat icon is drawn at 0.75 scale when cat_size is
	/// nonzero.
	/// </summary>
	private void InitializeFriendRequest(FriendWindow.TblUserProfileDto profile)
	{
		this.friendRequestNameText.text = profile.GetName();
		MstCat mstCat = MstData.GetMstCat(profile.cat_no);
		this.friendRequestCatImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
		this.friendRequestCatImage.transform.SetLocalScale((profile.cat_size != 0) ? 0.75f : 1f);
		MstLevel mstLevelFromExp = MstData.GetMstLevelFromExp(profile.cat_exp);
		this.friendRequestLevelText.text = "Lv." + mstLevelFromExp.level.ToString();
	}

	/// <summary>
	/// Sends generate_id and the target user_id as key and value pairs. Success closes the popup
	/// and failure shows the error window; both clear isConnecting.
	/// </summary>
	public void ClickRequest()
	{
		if (this.isConnecting)
		{
			return;
		}
		this.isConnecting = true;
		new JALNEDOR.Json.JsonController<FriendWindow.FriendInfoJson>(Url.Friend("SendRequest"), delegate(FriendWindow.FriendInfoJson r)
		{
			this.friendRequestWindow.openFlag = false;
			this.isConnecting = false;
		}, delegate()
		{
			LoadingWindow.OpenError();
			this.isConnecting = false;
		}, new object[]
		{
			"generate_id",
			MainManager.User.GenerateId,
			"user_id",
			this.profile.user_id
		});
	}

	/// <summary>
	/// Ad callbacks only store an action here. Update runs it on the next frame and clears it, so
	/// it runs once.
	/// </summary>
	protected void CheckAd()
	{
		if (this.adFinishAction != null)
		{
			this.adFinishAction();
			this.adFinishAction = null;
		}
	}

	public void LoadResultInterstitial()
	{
		this.adLancher.LoadAd(new JALNEDOR.Ad.IAdEvent[0]);
	}

	/// <summary>
	/// Does nothing unless OnAdLoaded has fired for the ad loaded in Open.
	/// </summary>
	public void ShowResultInterstitial()
	{
		if (!this.adReady)
		{
			return;
		}
		base.StartCoroutine(this.ShowAd());
	}

	private void AdStartAction()
	{
		LoadingWindow.OpenLoad();
	}

	private void AdFinishAction()
	{
		LoadingWindow.CloseLoad();
	}

	/// <summary>
	/// Shows the loading overlay for loadingTime seconds before the ad. The overlay is closed by
	/// AdFinishAction once the ad closes or fails to load.
	/// </summary>
	private IEnumerator ShowAd()
	{
		this.AdStartAction();
		yield return new WaitForSeconds(this.loadingTime);
		this.adLancher.ShowAd(new JALNEDOR.Ad.IAdEvent[0]);
		yield break;
	}

	public override void OnAdLoaded(params object[] args)
	{
		this.adReady = true;
	}

	public override void OnAdFailedToLoad(params object[] args)
	{
		// A load failure also schedules closing the loading overlay.
		this.adFinishAction = new Action(this.AdFinishAction);
	}

	public override void OnAdOpening(params object[] args)
	{
	}

	public override void OnAdClosed(params object[] args)
	{
		this.adFinishAction = new Action(this.AdFinishAction);
	}

	public override void OnAdLeavingApplication(params object[] args)
	{
	}

	public override void OnAdRewarded(params object[] args)
	{
	}

	/// <summary>
	/// Scores one cat. Base charm is the level charm for the cat's stroke experience. The bonus
	/// adds cat1 when element1 matches bonus_element1 and cat2 when element2 matches
	/// bonus_element2. For example, cat1 10 and cat2 5 with both matching gives a bonus of 15.
	/// </summary>
	public class CatCharm
	{
		public MstCat mstCat;

		public UserCatData userCat;

		public int baseCharm;

		public int bonusCharm;

		public CatCharm(MstCat mstCat, UserCatData userCat, MstContest mstContest, ElementBonus elementBonus)
		{
			this.userCat = userCat;
			this.mstCat = mstCat;
			MstLevel mstLevelFromExp = MstData.GetMstLevelFromExp(userCat.stroke);
			this.baseCharm = mstLevelFromExp.charm;
			this.bonusCharm = 0;
			if (mstContest.bonus_element1 == mstCat.element1)
			{
				this.bonusCharm += elementBonus.cat1;
			}
			if (mstContest.bonus_element2 == mstCat.element2)
			{
				this.bonusCharm += elementBonus.cat2;
			}
		}

		public int totalCharm
		{
			get
			{
				return this.baseCharm + this.bonusCharm;
			}
		}
	}

	/// <summary>
	/// Scores one toy, wall or floor. Base charm is the master charm plus the user charm when user
	/// data is given. The bonus is set to toy only when the element matches bonus_element1.
	/// </summary>
	public class BuildingCharm
	{
		public MstBuilding mstBuilding;

		public UserBuildingData userBuilding;

		public int baseCharm;

		public int bonusCharm;

		public BuildingCharm(MstBuilding mstBuilding, UserBuildingData userBuilding, MstContest mstContest, ElementBonus elementBonus)
		{
			this.userBuilding = userBuilding;
			this.mstBuilding = mstBuilding;
			this.baseCharm = mstBuilding.charm;
			if (userBuilding != null)
			{
				this.baseCharm += userBuilding.charm;
			}
			this.bonusCharm = 0;
			if (mstContest.bonus_element1 == mstBuilding.element)
			{
				this.bonusCharm = elementBonus.toy;
			}
		}

		public int totalCharm
		{
			get
			{
				return this.baseCharm + this.bonusCharm;
			}
		}
	}
}
