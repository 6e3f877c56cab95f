/*
 * Fills in and opens the pre-play dialog for one stage: earned stars, item toggles with price or
 * owned count, the stage's drop reward, and a diamond counter. Selected items go into the shared
 * BlockManager.startCreateBlocks list. The diamond cost of selected items that are not owned
 * accumulates in minusDiamond. ClickPlay buys each selected unowned item and spends one heart. It
 * then stores the stage in PuzzleSelectManager.StageNo and WorldManager and changes to the puzzle
 * scene. Update rolls the shown diamond count toward the balance minus that pending cost.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// パズルの準備ウィンドウ
/// </summary>
public class PuzzleSelectReadyWindow : MonoBehaviour {

	/// <summary>
	/// レディウィンドウ
	/// </summary>
	[SerializeField,Header("レディダイアログ")]
	private Window readyWindow = null;

	/// <summary>
	/// レディタイトルテキスト
	/// </summary>
	[SerializeField]
	private Text readyTitleText = null;

	/// <summary>
	/// レディ星オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] starObjects = null;


	/// <summary>
	/// アイテム説明テキスト
	/// </summary>
	[SerializeField,Header("アイテム")]
	private Text itemDesText = null;

	/// <summary>
	/// 爆発アイテムチェックオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] bombCheckObjects = null;

	/// <summary>
	/// 爆発アイテム価格オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject bombPriceObject = null;

	/// <summary>
	/// 爆発アイテム価格テキスト
	/// </summary>
	[SerializeField]
	private Text bombPriceText = null;

	/// <summary>
	/// 爆発アイテム所持テキスト
	/// </summary>
	[SerializeField]
	private Text bombPossesionText = null;

	/// <summary>
	/// クロスアイテムチェックオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] crossCheckObjects = null;

	/// <summary>
	/// クロスアイテム価格オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject crossPriceObject = null;

	/// <summary>
	/// クロスアイテム価格テキスト
	/// </summary>
	[SerializeField]
	private Text crossPriceText = null;

	/// <summary>
	/// クロスアイテム所持テキスト
	/// </summary>
	[SerializeField]
	private Text crossPossesionText = null;

	/// <summary>
	/// 虹アイテムチェックオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject[] rainbowCheckObjects = null;

	/// <summary>
	/// 虹アイテム価格オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject rainbowPriceObject = null;

	/// <summary>
	/// 虹アイテム価格テキスト
	/// </summary>
	[SerializeField]
	private Text rainbowPriceText = null;

	/// <summary>
	/// 虹アイテム所持テキスト
	/// </summary>
	[SerializeField]
	private Text rainbowPossesionText = null;
		


	/// <summary>
	/// ドロップ全体
	/// </summary>
	[SerializeField, Header("ドロップ")]
	private GameObject dropAllObject = null;

	/// <summary>
	/// 交換制限オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject exchangeLimitObject = null;

	/// <summary>
	/// ドロップオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject dropObject = null;

	/// <summary>
	/// 入手オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject getObject = null;

	/// <summary>
	/// 交換オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject exchangeObject = null;

	/// <summary>
	/// ドロップイメージ達
	/// </summary>
	[SerializeField]
	private Image[] dropImages = null;

	/// <summary>
	/// ドロップスター達
	/// </summary>
	[SerializeField]
	private GameObject[] dropStars1 = null;

	/// <summary>
	/// ドロップスター達
	/// </summary>
	[SerializeField]
	private GameObject[] dropStars2 = null;

	/// <summary>
	/// ドロップ通貨
	/// </summary>
	[SerializeField]
	private Image dropCurrency = null;

	/// <summary>
	/// ドロップテキスト
	/// </summary>
	[SerializeField]
	private Text normalDropText = null;

	/// <summary>
	/// レアドロップテキスト
	/// </summary>
	[SerializeField]
	private Text rareDropText = null;

	/// <summary>
	/// 交換テキスト
	/// </summary>
	[SerializeField]
	private Text exchangeText = null;


	/// <summary>
	/// ねこ缶テキスト
	/// </summary>
	[SerializeField, Header("ねこ缶")]
	private Text diamondText = null;

	/// <summary>
	/// Number of per-frame steps the diamond counter uses to close a gap, when that gap is at least
	/// this large.
	/// </summary>
	private const int DispFrame = 60;
	/// <summary>
	/// Diamonds set aside for selected items the player does not own. The display and the
	/// affordability check both subtract it, and Open and ClickPlay reset it to 0.
	/// </summary>
	private int minusDiamond = 0;


	/// <summary>
	/// Value currently shown; it moves toward the target by addNumDiamond each frame.
	/// </summary>
	private int dispDiamond = 0;
	/// <summary>
	/// Target from the previous frame, used to tell when the target changes so the step is
	/// recomputed.
	/// </summary>
	private int diamondNumPrev = 0;
	private int addNumDiamond = 0;


	[SerializeField,Header("ハート回復")]
	private LifeRecoveryWindow lifeRecoveryWindow = null;


	/// <summary>
	/// 課金
	/// </summary>
	[SerializeField, Header("課金")]
	private LackWindow lackWindow = null;

	//番号
	private int stageNo = 0;

	/// <summary>
	/// ダイヤショップ
	/// </summary>
	[SerializeField]
	private DiamondShop diamondShop = null;

	/// <summary>
	/// 体力テキスト
	/// </summary>
	[SerializeField, Header("ハート")]
	private Text heartNumText = null;


	/// <summary>
	/// Open the specified stageNo.
	/// </summary>
	/// <param name="stageNo">Stage no.</param>
	public void Open(int stageNo)
	{
		//ステージ番号
		this.stageNo = stageNo;

		// Rank is the star count: a rank of 2 shows the first two star objects and hides the rest.
		int star = SaveData.Instance.GetPuzzleRank (stageNo);
		for (int i = 0; i < starObjects.Length; i++) {
			starObjects [i].SetActive (i >= star ? false : true);
		}

		itemDesText.text = Localization.GetText ("t255");
		// Clearing drops selections left from a previous stage; the check marks are reset to match
		// just below.
		BlockManager.startCreateBlocks.Clear ();

		Utility.SetActive (bombCheckObjects, false);
		// Price is shown only when none are owned, otherwise the owned count. Prices here (10, 10,
		// 13) match what ClickBomb, ClickCross and ClickRainbow charge.
		bombPriceObject.SetActive (SaveData.Instance.puzzleBomb == 0);
		if (bombPriceObject.activeSelf == true) {
			bombPriceText.text = "x" + 10.ToString();
			bombPossesionText.text = "";
		} else {
			bombPriceText.text = "";
			bombPossesionText.text = "x" + SaveData.Instance.puzzleBomb.ToString();
		}

		Utility.SetActive (crossCheckObjects, false);
		crossPriceObject.SetActive (SaveData.Instance.puzzleCross == 0);
		if (crossPriceObject.activeSelf == true) {
			crossPriceText.text = "x" + 10.ToString ();
			crossPossesionText.text = "";
		} else {
			crossPriceText.text = "";
			crossPossesionText.text = "x" + SaveData.Instance.puzzleCross.ToString ();
		}

		Utility.SetActive (rainbowCheckObjects, false);
		rainbowPriceObject.SetActive (SaveData.Instance.puzzleRainbow == 0);
		if (rainbowPriceObject.activeSelf == true) {
			rainbowPriceText.text = "x" + 13.ToString ();
			rainbowPossesionText.text = "";
		} else {
			rainbowPossesionText.text = "x" + SaveData.Instance.puzzleRainbow.ToString ();
			rainbowPriceText.text = "";
		}
		MstStageDrop stageDrop = MstData.GetPuzzleStageDropFromStageId (stageNo);

		// The drop section shows when a drop exists and is either repeatable, or a first-time drop
		// whose star requirement is not yet met. A first-time drop needing 3 stars is hidden once
		// rank 3 is reached.
		if (stageDrop != null && ((stageDrop.first == true && star < stageDrop.needStar) || stageDrop.first == false)) {
			dropAllObject.SetActive (true);
			int possesionNum = BuyManager.GetPossesionNum (stageDrop.itemCategory, stageDrop.itemId);
			// Holding 10 or more of a building or cat item switches the panel from "get" to
			// "exchange".
			bool exchange = (stageDrop.itemCategory == BuyManager.Category.Building && possesionNum >= 10)
							|| (stageDrop.itemCategory == BuyManager.Category.Cat && possesionNum >= 10);
			int convertNum = 0;
			int convertLimit = 0;

			getObject.SetActive (exchange == false);
			exchangeObject.SetActive (exchange == true);
			// Category selects the currency icon and the conversion counter. Other categories
			// leave the counter at 0/0.
			if (stageDrop.itemCategory == BuyManager.Category.Building) {
				dropCurrency.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.PadPoint);
				convertNum = SaveData.Instance.convertPadPoint;
				convertLimit = MstData.ConvertPadPointLimit;
			} else if(stageDrop.itemCategory == BuyManager.Category.Cat) {
				dropCurrency.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.Diamond);
				convertNum = SaveData.Instance.convertDiamond;
				convertLimit = MstData.ConvertDiamondLimit;
			}
			exchangeText.text = convertNum.ToString() + "/" + convertLimit.ToString();

			// Once exchange applies and the conversion limit is reached, the limit notice replaces
			// the drop display.
			if ( exchange == true && convertNum >= convertLimit) {
				exchangeLimitObject.SetActive (true);
				dropObject.SetActive (false);
			} else if (stageDrop.first == true) {
				exchangeLimitObject.SetActive (false);
				dropObject.SetActive (true);
				Sprite sprite = BuyManager.GetSprite (stageDrop.itemCategory, stageDrop.itemId);
				for (int i = 0; i < dropImages.Length; i++) {
					dropImages [i].sprite = sprite;
				}
				normalDropText.gameObject.SetActive (true);
				rareDropText.gameObject.SetActive (false);
				normalDropText.text = Localization.GetText ("t324") + stageDrop.needStar + Localization.GetText ("t325");



				// Building rarity sets how many drop stars show; all other categories show none.
				if (stageDrop.itemCategory == BuyManager.Category.Building) {
					MstBuilding building = MstData.GetMstBuilding (stageDrop.itemId);
					SetStarObject (building.rare, dropStars1);
					SetStarObject (building.rare, dropStars2);
				} else {
					SetStarObject (0, dropStars1);
					SetStarObject (0, dropStars2);
				}
			} else {
				exchangeLimitObject.SetActive (false);
				dropObject.SetActive (true);
				normalDropText.gameObject.SetActive (false);
				rareDropText.gameObject.SetActive (true);
				Sprite sprite = BuyManager.GetSprite (stageDrop.itemCategory, stageDrop.itemId);
				for (int i = 0; i < dropImages.Length; i++) {
					dropImages [i].sprite = sprite;
				}
				if (stageDrop.itemCategory == BuyManager.Category.Building) {
					MstBuilding building = MstData.GetMstBuilding (stageDrop.itemId);
					SetStarObject (building.rare, dropStars1);
					SetStarObject (building.rare, dropStars2);
				} else {
					SetStarObject (0, dropStars1);
					SetStarObject (0, dropStars2);
				}
			}
		} else {
			SetNoneDrop ();
		}

		//タイトル
		readyTitleText.text = "Stage " + stageNo.ToString ();

		// The counter snaps to the current balance on open, so it does not animate from an older
		// value.
		dispDiamond = SaveData.Instance.diamond;
		minusDiamond = 0;

		MainTutorial.SetData (MainTutorial.Phase.GoPuzzleStage);

		//開く
		readyWindow.openFlag = true;
	}

	/// <summary>
	/// ドロップ無し
	/// </summary>
	private void SetNoneDrop()
	{
		dropAllObject.SetActive (false);
	}

	/// <summary>
	/// 変換を満たしているか
	/// </summary>
	/// <returns><c>true</c>, if convert limit was checked, <c>false</c> otherwise.</returns>
	/// <param name="stageDrop">Stage drop.</param>
	private bool CheckConvertLimit(MstStageDrop stageDrop)
	{
		if ((stageDrop.itemCategory == BuyManager.Category.Building && SaveData.Instance.convertPadPoint >= MstData.ConvertPadPointLimit) ||
			(stageDrop.itemCategory == BuyManager.Category.Cat && SaveData.Instance.convertDiamond >= MstData.ConvertDiamondLimit)) {
			exchangeLimitObject.SetActive (true);
			dropObject.SetActive (false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// スターオブジェクト設定
	/// </summary>
	/// <param name="star">Star.</param>
	private void SetStarObject(int star, GameObject[] objects)
	{
		// Shows the first star objects and hides the rest; a negative star count hides all of
		// them.
		for (int i = 0; i < objects.Length; i++) {
			objects [i].SetActive (i < star ? true : false);
		}
	}

	/// <summary>
	/// 爆発クリック
	/// </summary>
	public void ClickBomb()
	{
		ClickItem (BlockManager.Type.Bomb, SaveData.Instance.puzzleBomb, 10, bombCheckObjects, "t257");
	}

	/// <summary>
	/// クロスクリック
	/// </summary>
	public void ClickCross()
	{
		ClickItem (BlockManager.Type.CrossRelease, SaveData.Instance.puzzleCross, 10, crossCheckObjects, "t258");
	}

	/// <summary>
	/// 虹クリック
	/// </summary>
	public void ClickRainbow()
	{
		ClickItem (BlockManager.Type.SameColorRelease, SaveData.Instance.puzzleRainbow, 13, rainbowCheckObjects, "t259");
	}

	/// <summary>
	/// An item toggles when it is owned, affordable after pending costs, or already selected, so a
	/// selection can always be undone. Remove runs before any Add, so the list holds a type at most
	/// once. Example: with 15 diamonds, selecting an unowned bomb reserves 10. An unowned cross
	/// then sees 5 &lt; 10 and opens the lack window.
	/// </summary>
	private void ClickItem(BlockManager.Type type, int possesion, int price, GameObject[] selectObjects, string desKey)
	{
		itemDesText.text = Localization.GetText (desKey);
		if (possesion > 0 || SaveData.Instance.diamond - minusDiamond >= price || selectObjects [0].activeSelf == true) {
			BlockManager.startCreateBlocks.Remove (type);
			// The first check object's active state is the selection flag for that item.
			if (selectObjects [0].activeSelf == false) {
				Utility.SetActive (selectObjects, true);
				BlockManager.startCreateBlocks.Add (type);
				if (possesion <= 0) {
					minusDiamond += price;
				}
			} else {
				Utility.SetActive (selectObjects, false);
				if (possesion <= 0) {
					minusDiamond -= price;
				}
			}
		} else {
			lackWindow.CheckCurrency (BuyManager.CurrencyType.Diamond);
		}
	}

	/// <summary>
	/// ダイヤクリック
	/// </summary>
	public void ClickDiamond()
	{
		diamondShop.Open();
	}

	/// <summary>
	/// プレイ
	/// </summary>
	public void ClickPlay()
	{
		// Without hearts the recovery window opens and nothing is bought or spent.
		if (SaveData.Instance.heart <= 0) {
			lifeRecoveryWindow.Open ();
			return;
		}
		// Only items that are selected and not owned are bought here, one of each.
		if (bombCheckObjects [0].activeSelf == true && SaveData.Instance.puzzleBomb <= 0) {
			BuyManager.BuyItem (BuyManager.Category.PuzzleBomb, 0, 1, true);
		}
		if (crossCheckObjects [0].activeSelf == true && SaveData.Instance.puzzleCross <= 0) {
			BuyManager.BuyItem (BuyManager.Category.PuzzleCross, 0, 1, true);
		}
		if (rainbowCheckObjects [0].activeSelf == true && SaveData.Instance.puzzleRainbow <= 0) {
			BuyManager.BuyItem (BuyManager.Category.PuzzleRainbow, 0, 1, true);
		}
		// Pending cost is cleared because the purchases above have been made.
		minusDiamond = 0;
		SaveData.Instance.heart -= 1;
		// Setting StageNo makes the select screen reopen this stage's ready window when it loads
		// again.
		PuzzleSelectManager.StageNo = stageNo;
		WorldManager.SetStageNumber (stageNo);
		SceneChange.Curtain("PuzzleStage", true);
	}

	void Update()
	{
		UpdateDiamond ();
		UpdateHeart ();
	}

	private void UpdateDiamond()
	{
		if (SaveData.Instance == null) {
			return;
		}

		// The target is the balance minus the diamonds reserved for selected items.
		int diamondNum = SaveData.Instance.diamond - minusDiamond;
		bool change = false;
		if (diamondNum != diamondNumPrev) {
			change = true;
			diamondNumPrev = diamondNum;
		}


		if (dispDiamond < diamondNum) {
			if (change == true) {
				// The step is set only when the target changes and is at least 1, so a gap of 600
				// closes at 10 per frame and a gap of 30 at 1 per frame. Overshoot is clamped to
				// the target.
				addNumDiamond = (diamondNum - dispDiamond) / DispFrame;
			}
			if (addNumDiamond <= 0) {
				addNumDiamond = 1;
			}
			dispDiamond += addNumDiamond;
			if (dispDiamond > diamondNum) {
				dispDiamond = diamondNum;
			}
		} else if (dispDiamond > diamondNum) {
			if (change == true) {
				addNumDiamond = (dispDiamond - diamondNum) / DispFrame;
			}
			if (addNumDiamond <= 0) {
				addNumDiamond = 1;
			}
			dispDiamond -= addNumDiamond;
			if (dispDiamond < diamondNum) {
				dispDiamond = diamondNum;
			}
		}



		diamondText.text = dispDiamond.ToString();
	}

	/// <summary>
	/// 体力更新
	/// </summary>
	private void UpdateHeart()
	{
		if (SaveData.Instance == null) {
			return;
		}

		heartNumText.text = "1";
	}
}
