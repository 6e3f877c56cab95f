/*
 * Drives a furniture storage list where the player places, removes or sells owned furniture,
 * filters the list and buys a higher placement limit. Start reads the active scene name to pick
 * house, studio or contest mode. Open stores the function, category and type and rebuilds the view
 * through CreateNode, which draws type tabs via CreateTypeNode and then one StorageNode per owned
 * item that passes the filters. A node click goes through ClickIdentityNode to Placement or
 * SaleConfirm, depending on the function. Selling and buying capacity take two steps: SaleConfirm
 * and OpenCapacity store the pending item or price in fields that ClickConfirmSale and
 * ClickBuyCapacity read later, so the first call must come first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StorageWindow : MonoBehaviour
{
	[SerializeField]
	private Color frameOnColor = Color.white;

	[SerializeField]
	private Color frameOffColor = Color.white;

	[SerializeField]
	private Color ModeButtonColor = Color.white;

	public enum Function
	{
		Box,
		Sale,
		Max
	}

	[Header("リスト")]
	[SerializeField]
	private Window listWindow;

	/// <summary>
	/// Tinted by index against the current Function value in Open, so element i belongs to the enum
	/// member with value i.
	/// </summary>
	[SerializeField]
	private Image[] functionImages;

	/// <summary>
	/// Tinted by index against the BuildingCategory value, so the array order must follow the enum
	/// order.
	/// </summary>
	[SerializeField]
	private Image[] catagoryFrameImages;

	/// <summary>
	/// Template that is cloned into storageNodeList; it is shown only while cloning and hidden
	/// again, so it never appears as an entry itself.
	/// </summary>
	[SerializeField]
	private StorageNode storageNodeBase;

	/// <summary>
	/// Pool of clones that only grows; CreateNode reuses entries from index 0 and hides any left
	/// over from a longer earlier list.
	/// </summary>
	private List<StorageNode> storageNodeList = new List<StorageNode>();

	[SerializeField]
	private GameObject noItemObject;

	private Function function;

	private MstData.BuildingCategory category;

	private bool isHouse;

	[SerializeField]
	private Image[] sceneImages;

	/// <summary>
	/// Type tab that is currently selected; it starts at 1, and CreateTypeNode replaces it with the
	/// lowest available type when the category has no such type.
	/// </summary>
	private int type = 1;

	[SerializeField]
	private InventoryTypeNode typeNodeBase;

	private List<InventoryTypeNode> typeNodeList = new List<InventoryTypeNode>();

	[SerializeField]
	private Text putNumText;

	[Header("売却確認")]
	[SerializeField]
	private Window saleConfirmWindow;

	[SerializeField]
	private Image saleConfirmIconImage;

	[SerializeField]
	private GameObject[] saleConfirmRares;

	[SerializeField]
	private Text saleConfirmCharmText;

	[SerializeField]
	private Image saleConfirmElementImage;

	[SerializeField]
	private Image currencyImage;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Image putImage;

	/// <summary>
	/// Pending sale set by SaleConfirm and read by ClickConfirmSale, so the confirm button only
	/// works after SaleConfirm has run.
	/// </summary>
	private MstBuilding saleMstBuilding;

	private UserBuildingData saleUserBuilding;

	[Header("配置用")]
	[SerializeField]
	private CreateFurniture createFurniture;

	[Header("撤去")]
	[SerializeField]
	private Window removeConfirmWindow;

	[Header("フィルター関係")]
	[SerializeField]
	private Window filterWindow;

	[SerializeField]
	private GameObject elementSortObjects;

	[SerializeField]
	private GameObject element1Objects;

	[SerializeField]
	private GameObject element2Objects;

	[SerializeField]
	private GameObject element3Objects;

	[SerializeField]
	private GameObject element4Objects;

	[SerializeField]
	private GameObject rareSortObjects;

	[SerializeField]
	private GameObject rare1Objects;

	[SerializeField]
	private GameObject rare2Objects;

	[SerializeField]
	private GameObject rare3Objects;

	[SerializeField]
	private GameObject maxCharmObject;

	[SerializeField]
	private GameObject favoriteObject;

	/// <summary>
	/// Toggled by the sort buttons; the only thing that reads them is SetSortObject, which rotates
	/// the arrow objects.
	/// </summary>
	private bool reverseElementSort;

	private bool reverseRareSort;

	[Header("上限アップ")]
	[SerializeField]
	private Window capacityWindow;

	[SerializeField]
	private Text[] capacityPriceTexts;

	[SerializeField]
	private GameObject capacityPriceObject;

	[SerializeField]
	private GameObject capacityMaxObject;

	[SerializeField]
	private Button capacityButton;

	[SerializeField]
	private Window capacityConfirmWindow;

	[SerializeField]
	private Window capacityResultWindow;

	[SerializeField]
	private Text capacityResultText;

	/// <summary>
	/// Maps a target placement limit to its price, and GetLimitPrice looks entries up by exact
	/// limit. A current capacity of 5 finds limit 6 at price 5; a capacity of 20 asks for 21, finds
	/// nothing and shows the maximum state.
	/// </summary>
	private static readonly List<LimitPrice> LimitPriceList = new List<LimitPrice>(new[]
	{
		new LimitPrice(6, 5),
		new LimitPrice(7, 10),
		new LimitPrice(8, 10),
		new LimitPrice(9, 15),
		new LimitPrice(10, 15),
		new LimitPrice(11, 20),
		new LimitPrice(12, 20),
		new LimitPrice(13, 20),
		new LimitPrice(14, 20),
		new LimitPrice(15, 20),
		new LimitPrice(16, 20),
		new LimitPrice(17, 20),
		new LimitPrice(18, 20),
		new LimitPrice(19, 20),
		new LimitPrice(20, 20),
	});

	public class LimitPrice
	{
		public int limit;

		public int price;

		public LimitPrice(int limit, int price)
		{
			this.limit = limit;
			this.price = price;
		}
	}

	/// <summary>
	/// Set by OpenCapacity for the next limit step and read by ClickBuyCapacity; it is null once no
	/// further step exists, in which case the buy button is made non-interactable.
	/// </summary>
	private LimitPrice limitPrice;

	[SerializeField]
	private LackWindow lackWindow;

	[Header("お知らせ")]
	[SerializeField]
	private Window informationWindow;

	[SerializeField]
	private Text informationText;

	private bool isContest;

	[Header("コンテスト")]
    public ContestStageThemeWindow contestThemeWindow;

	[SerializeField]
	private GameObject[] normalObjects;

    void Start()
    {
		InitializeFilter();

		// The mode comes only from the scene name: "ContestStage" turns on contest mode, "House"
		// selects house counting and capacity, and any other scene is treated as the studio.
		isHouse = SceneManager.GetActiveScene().name == "House";
		isContest = SceneManager.GetActiveScene().name == "ContestStage";
		for (int i = 0, max = normalObjects.Length; i < max; i++)
		{
			// Objects listed in normalObjects are hidden for the whole lifetime of a contest
			// scene.
			normalObjects[i].SetActive(!isContest);
		}

		// One sprite is shared by every scene image, with contest taking priority over house.
		Sprite sprite = null;
		if(isContest)
		{
			sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_contest");
		}
		else if(isHouse)
		{
			sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_1");
		}
		else
		{
			sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_2");
		}
		for(int i = 0, max = sceneImages.Length; i < max; i++)
		{
			sceneImages[i].sprite = sprite;
		}
    }

	/// <summary>
	/// 家具リストを開く
	/// </summary>
	/// <param name="function">機能モード</param>
	/// <param name="category">選択カテゴリ</param>
	public void Open(Function function, MstData.BuildingCategory category, int type = 1)
	{
		this.function = function;
		this.category = category;
		this.type = type;
		Open();
	}

	public void Open()
	{
		// While the tutorial is running, the current phase moves forward here. The PlacementFloor
		// case returns before anything is rebuilt, so the list is neither refreshed nor opened in
		// that phase.
		if(MainTutorial.IsTutorial)
		{
			switch((MainTutorial.Phase)SaveData.Instance.mainTutorial)
			{
				case MainTutorial.Phase.PlacementDish:
					MainTutorial.SetData(MainTutorial.Phase.TouchStorageInterior);
					break;
				case MainTutorial.Phase.PlacementWall:
					MainTutorial.SetData(MainTutorial.Phase.TouchStorageFloor);
					break;
				case MainTutorial.Phase.PlacementFloor:
					MainTutorial.SetData(MainTutorial.Phase.GoPuzzleSelect);
					return;
			}
		}

		for(int i = 0, max = functionImages.Length; i < max; i++)
		{
			// Only the button whose index equals the current function gets ModeButtonColor; all
			// other buttons reset to white.
			functionImages[i].color = (int)function == i ? ModeButtonColor : Color.white;
		}

		for(int i = 0, max = catagoryFrameImages.Length; i < max; i++)
		{
			catagoryFrameImages[i].color = (int)category == i ? frameOnColor : frameOffColor;
		}

		CreateNode();
		listWindow.openFlag = true;
		// This runs after every successful Open, whether or not the tutorial is active.
		MainTutorial.SetData(MainTutorial.Phase.PlacementFurniture);
    }

	/// <summary>
	/// 家具リストを閉じる
	/// </summary>
    public void Close()
    {
		// During the tutorial the list cannot be closed by this button.
		if(MainTutorial.IsTutorial)
		{
			return;
		}
        listWindow.openFlag = false;
    }

	/// <summary>
	/// タイプノードを生成
	/// </summary>
	private void CreateTypeNode(MstData.BuildingCategory category, System.Func<MstBuilding, bool> checkFunc = null)
	{
		// The category's master list is filtered with checkFunc (true means drop the entry) before
		// its distinct types are collected, so only tabs that still have visible items are shown.
		var list = MstData.GetMstBuildingFromCategory(category);

		if(checkFunc != null)
		{
			for(int i = list.Count -1; i >= 0 ; i--)
			{
				if(checkFunc(list[i]))
				{
					list.RemoveAt(i);
				}
			}
		}


		// Distinct types are collected in ascending order. For example, types 3, 1, 3, 2 become
		// [1, 2, 3], and a current type of 5 then falls back to 1.
		var typelist = new List<int>();

		for(int i = 0, max = list.Count; i < max; i++)
		{
			if(!typelist.Contains(list[i].type))
			{
				typelist.Add(list[i].type);
			}
		}

		typelist.Sort();

		if(!typelist.Contains(type) && typelist.Count > 0)
		{
			type = typelist[0];
		}

		// The template is shown briefly so that clones are made from an active object; it is
		// hidden again at the end of the method.
		typeNodeBase.gameObject.SetActive(true);
		for(int i = 0, max = typelist.Count; i < max; i++)
		{
			if(typeNodeList.Count <= i)
			{
				var node = Instantiate<InventoryTypeNode>(typeNodeBase);
				node.transform.SetParent(typeNodeBase.transform.parent, false);
				node.clickAction = ClickTypeNode;
				typeNodeList.Add(node);
			}

			// The category is passed one-based, and the tab whose type equals the current type is
			// marked as selected.
			typeNodeList[i].Initialize((int)category+1, typelist[i], typelist[i] == type);
			typeNodeList[i].gameObject.SetActive(true);
		}

		// Pooled tabs beyond the current type count are hidden rather than destroyed, so they can
		// be reused later.
		for(int i = typelist.Count, max = typeNodeList.Count; i < max; i++)
		{
			typeNodeList[i].gameObject.SetActive(false);
		}

		typeNodeBase.gameObject.SetActive(false);
	}

	private int CheckGetBuildingItemNo(int id)
	{
		// Counts the save entries that have this itemNo and are still in inventory; placed copies
		// are not counted.
		int result = 0;
		List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
		for(int i = 0, max = list.Count; i < max; i++)
		{
			if(list[i].itemNo == id && list[i].useFlag == (int)UseFlag.Inventory)
			{
				result += 1;
			}
		}

		return result;
	}

	private void ClickTypeNode(int type)
	{
		// Clicking the tab that is already selected does nothing, which avoids a needless rebuild.
		if(this.type == type)
		{
			return;
		}

		this.type = type;
		MainTutorial.SetData(MainTutorial.Phase.SelectStorageFloor);

		Open();
	}

	/// <summary>
	/// 収納家具ボタン
	/// </summary>
	public void ClickStorage()
	{
		if(function == Function.Box)
		{
			return;
		}

		function = Function.Box;
		Open();
	}

	/// <summary>
	/// 売却家具ボタン
	/// </summary>
	public void ClickSale()
	{
		if(function == Function.Sale || MainTutorial.IsTutorial)
		{
			return;
		}

		function = Function.Sale;
		Open();
	}

	/// <summary>
	/// カテゴリボタン
	/// </summary>
	/// <param name="category">カテゴリ(種類)</param>
	public void ClickCategory(int category)
	{
		// Choosing a new category resets type to 1; CreateTypeNode corrects it if that category
		// has no type 1.
		if(this.category == (MstData.BuildingCategory)category)
		{
			return;
		}

		this.category = (MstData.BuildingCategory)category;
		MainTutorial.SetData(MainTutorial.Phase.SelectStorageWall);
		// If the category is unchanged, the method returns before this line, so the selected type
		// is kept.
		type = 1;
		Open();
	}

	private void UpdatePutNum()
	{
		if(!isContest)
		{
			List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
			int putNum = 0;
			// Sorts the shared save list in place. The cached master record is reused while
			// consecutive entries have the same itemNo, so a lookup happens only when itemNo
			// changes.
			list.Sort(UserBuildingData.CompareSort);
			MstBuilding mstBuilding = null;
			for(int i = 0, max = list.Count; i < max; i++)
			{
				if(mstBuilding == null || mstBuilding.id != list[i].itemNo)
				{
					mstBuilding = MstData.GetMstBuilding(list[i].itemNo);
				}
				if(mstBuilding == null) continue;
				// Interior entries and any categories after it are not counted against the limit.
				if(mstBuilding.category >= (int)BuildingCategory.Interior) continue;
				if(isHouse && list[i].useFlag == (int)UseFlag.House)
				{
					putNum++;
				}
				else if(!isHouse && list[i].useFlag == (int)UseFlag.Studio)
				{
					putNum++;
				}
			}
			int capacity = isHouse ? SaveData.Instance.furnitureCapacityHouse : SaveData.Instance.furnitureCapacityStudio;

			// Shown as placed/limit for the current scene, for example 3 placed in a house with a
			// limit of 10 gives "3/10".
			putNumText.text = putNum.ToString() + "/" + capacity.ToString();
		}
		else
		{
			// In contest mode the count is the contest's selected buildings against the contest's
			// building limit, not the saved capacity.
			putNumText.text = contestThemeWindow.selectBuildingList.Count.ToString() + "/" + contestThemeWindow.mstContest.building.ToString();
		}
	}

	/// <summary>
	/// 家具リストノードを生成
	/// </summary>
	public void CreateNode()
	{
		UpdatePutNum();

		// CheckCommonFilter returns true for entries to hide, so the type tabs and the node list
		// use the same element and rarity filter.
		CreateTypeNode(category, mst => CheckCommonFilter(mst));
		var mstBuildingList = MstData.GetMstBuildingFromCategoryAndType(category, type);
		for(int i = mstBuildingList.Count - 1; i >= 0; i--)
		{
			if(CheckCommonFilter(mstBuildingList[i]))
			{
				mstBuildingList.RemoveAt(i);
			}
		}

		// Orders masters by ascending id only; the element and rarity sort flags do not change
		// this order.
		Sort(mstBuildingList);
		int index = 0;

		storageNodeBase.gameObject.SetActive(true);
		// One node is made per owned copy, not per master entry. With two masters owning 3 and 2
		// copies, and one copy removed by the box filter, index ends at 4.
		for(int i = 0, max = mstBuildingList.Count; i < max; i++)
		{
	        List<UserBuildingData> userBuildinglist = SaveData.Instance.GetUserBuildingDataList(mstBuildingList[i].id);
            Sprite icon = SpriteAtlasHolder.Instance.GetShopIcon(mstBuildingList[i].id);

			for(int j = 0, max2 = userBuildinglist.Count; j < max2; j++)
			{
				if(CheckBoxFilter(userBuildinglist[j])) continue;

				if(storageNodeList.Count <= index)
				{
					var node = Instantiate<StorageNode>(storageNodeBase);
					node.transform.SetParent(storageNodeBase.transform.parent, false);
					storageNodeList.Add(node);
				}

				// The sale flag switches the node's display mode; isContest is passed through so
				// that each node matches the scene.
				storageNodeList[index].Initialize(mstBuildingList[i], icon, userBuildinglist[j], function == Function.Sale, isContest);
				storageNodeList[index].gameObject.SetActive(true);
				index += 1;
			}
		}

		for(int i = index, max = storageNodeList.Count; i < max; i++)
		{
			storageNodeList[i].gameObject.SetActive(false);
		}

		storageNodeBase.gameObject.SetActive(false);
		// The empty-state object appears only when no owned copy survived the filters.
		noItemObject.SetActive(index == 0);
	}

	/// <summary>
	/// 家具売却最終確認
	/// </summary>
	/// <param name="mstBuilding">マスター家具データ</param>
	/// <param name="userBuilding">所持データ</param>
	public void SaleConfirm(MstBuilding mstBuilding, UserBuildingData userBuilding)
	{
		// Only coin-priced items can be sold, and favorites are blocked as well. Either case shows
		// a localized message and leaves the pending sale fields unchanged.
		if(mstBuilding.moneyType != (int)BuyManager.CurrencyType.Coin)
		{
			OpenInformation("t408");
			return;
		}
		if(userBuilding.favorite == 1)
		{
			OpenInformation("t409");
			return;
		}

		saleMstBuilding = mstBuilding;
		saleUserBuilding = userBuilding;

		saleConfirmIconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
		for(int i = 0, max = saleConfirmRares.Length; i < max; i++)
		{
			// Star i is shown while rare > i, so rarity 2 shows the first two stars.
			saleConfirmRares[i].SetActive(mstBuilding.rare > i);
		}
		saleConfirmCharmText.text = mstBuilding.charm.ToString();
		saleConfirmElementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);

		currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
		// The placed marker appears for items placed in a house or studio; its sprite name ends in
		// useFlag + 1.
		putImage.gameObject.SetActive(userBuilding.useFlag == (int)UseFlag.House || userBuilding.useFlag == (int)UseFlag.Studio);
		if(putImage.gameObject.activeSelf)
		{
			putImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag +1).ToString());
		}
		priceText.text = mstBuilding.salePrice.ToString();

		saleConfirmWindow.openFlag = true;
	}

	public void ClickConfirmSale()
	{
		// If the sold copy is placed in the current scene, it is first sent through Placement,
		// which takes the removal path for a copy that is not in inventory, before the save entry
		// is given up.
		if(isHouse && saleUserBuilding.useFlag == (int)UseFlag.House || !isHouse && saleUserBuilding.useFlag == (int)UseFlag.Studio)
		{
			Placement(saleMstBuilding, saleUserBuilding);
		}

		int price = 0;
		SaveData.Instance.RelinquishBuilding(saleUserBuilding);
		// Only one copy is sold per confirmation, so the payout is one salePrice.
		price += saleMstBuilding.salePrice;

		// お金追加
		SaveData.Instance.coin += price;

		// Rebuilds the list so that the sold copy disappears before the dialog closes.
		Open();
        saleConfirmWindow.openFlag = false;
	}

	public void ClickIdentityNode(MstBuilding mstBuilding, UserBuildingData userBuilding)
	{
        switch(function)
		{
			case Function.Box: Placement(mstBuilding, userBuilding); break;
			case Function.Sale: SaleConfirm(mstBuilding, userBuilding); break;	
		}
	}

	/// <summary>
	/// 家具配置
	/// </summary>
	/// <param name="mstBuilding">マスター家具データ</param>
	/// <param name="userBuilding">所持データ</param>
	private void Placement(MstBuilding mstBuilding, UserBuildingData userBuilding)
	{
		if(mstBuilding == null || userBuilding == null) return;

		// Interior items are handled as the room's background rather than as counted furniture,
		// and this branch always returns.
		if(category == MstData.BuildingCategory.Interior)
		{
			if(isContest)
			{
				// In a contest, type 1 is treated as the wall slot and type 2 as the floor slot.
				// Clicking the piece that is already selected removes it; any other piece is
				// applied and closes both windows.
				if(mstBuilding.type == 1 && contestThemeWindow.selectWall == mstBuilding || mstBuilding.type == 2 && contestThemeWindow.selectFloor == mstBuilding)
				{
					createFurniture.DeleteBack(mstBuilding, userBuilding);
					CreateNode();
				}
				else
				{
					createFurniture.SetBack(mstBuilding);
					listWindow.openFlag = false;
					contestThemeWindow.openFlag = false;
				}
			}
			else
			{
				if(userBuilding.useFlag == (int)UseFlag.Inventory)
				{
					// These two master ids move the tutorial on to specific phases when they are
					// placed.
					switch(mstBuilding.id)
					{
						case 241:
							MainTutorial.SetData(MainTutorial.Phase.PlacementWall);
							break;
						case 243:
							MainTutorial.SetData(MainTutorial.Phase.PlacementFloor);
							break;
					}
					// 置く
					createFurniture.SetBack(mstBuilding);
					listWindow.openFlag = false;
				}
				else
				{
					// mainTutorial: 食器は消さない
					if(MainTutorial.IsTutorial)
					{
						return;
					}
					// 消す
					createFurniture.DeleteBack(mstBuilding, userBuilding);
					CreateNode();
				}
			}
			return;
		}

		if(!isContest)
		{
			if(userBuilding.useFlag == (int)UseFlag.Inventory)
			{

				// 置数チェック
				List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
				int putNum = 0;
				list.Sort(UserBuildingData.CompareSort);
				MstBuilding checkMstBuilding = null;
				// The limit is the saved capacity for the current scene kind, and the counting
				// rules match UpdatePutNum.
				int capacity = isHouse ? SaveData.Instance.furnitureCapacityHouse : SaveData.Instance.furnitureCapacityStudio;
				for(int i = 0, max = list.Count; i < max; i++)
				{
					if(checkMstBuilding == null || checkMstBuilding.id != list[i].itemNo)
					{
						checkMstBuilding = MstData.GetMstBuilding(list[i].itemNo);
					}
					if(checkMstBuilding == null) continue;
					if(checkMstBuilding.category >= (int)BuildingCategory.Interior) continue;
					if(isHouse && list[i].useFlag == (int)UseFlag.House)
					{
						putNum++;
					}
					else if(!isHouse && list[i].useFlag == (int)UseFlag.Studio)
					{
						putNum++;
					}
					// Checked on every iteration, so the method stops as soon as the count reaches
					// the limit. With a limit of 10 and 10 placed, the message is shown and
					// nothing is created.
					if(putNum >= capacity)
					{
						OpenInformation("t304");
						return;
					}
				}

				MainTutorial.SetData(MainTutorial.Phase.PlacementDish);

				// 配置
				createFurniture.Create(mstBuilding, userBuilding, false, false);
				listWindow.openFlag = false;
			}
			else
			{
				// mainTutorial: 食器は消さない
				if(MainTutorial.IsTutorial)
				{
					return;
				}
				// 消す
				if(isHouse && userBuilding.useFlag == (int)UseFlag.House || !isHouse && userBuilding.useFlag == (int)UseFlag.Studio)
				{
					createFurniture.DeleteFurniture(mstBuilding, userBuilding);
				}
				else
				{
					userBuilding.useFlag = (int)UseFlag.Inventory;
				}
				CreateNode();
			}
		}
		else
		{
			// コンテストの時は配置しているかどうかで分岐
			if(contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding))
			{
				// 配置している
				createFurniture.DeleteFurniture(mstBuilding, userBuilding);
				CreateNode();
			}
			else
			{
				// 配置していない
				if(!contestThemeWindow.IsEmptyToy())
				{
					OpenInformation("t304");
					return;
				}

				createFurniture.Create(mstBuilding, userBuilding, false, false);
				contestThemeWindow.openFlag = false;
				listWindow.openFlag = false;
			}
		}

	}

	/// <summary>
	/// 撤去ボタン
	/// </summary>
	public void ClickRemove()
	{
		if(MainTutorial.IsTutorial)
		{
			return;
		}
		removeConfirmWindow.openFlag = true;
	}

	/// <summary>
	/// 撤去実行ボタン
	/// </summary>
	public void ClickExecuteRemove()
	{
		if(!isContest)
		{
			List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
			for(int i = 0, max = list.Count; i < max; i++)
			{
				// Only copies placed in the current scene kind are moved back to inventory, each
				// flag being reset before its object is deleted. The save data is written once
				// after the loop.
				if(isHouse && list[i].useFlag == (int)UseFlag.House || !isHouse && list[i].useFlag == (int)UseFlag.Studio)
				{
					list[i].useFlag = (int)UseFlag.Inventory;
					MstBuilding mstBuilding = MstData.GetMstBuilding(list[i].itemNo);
					createFurniture.DeleteFurniture(mstBuilding, list[i]);
				}
			}
			SaveData.Instance.SaveBuildingData(false);
		}
		else
		{
			// Contest selections are cleared through the furniture creator, and no save data is
			// written.
			createFurniture.DeleteAllFurniture();
		}

		CreateNode();
		removeConfirmWindow.openFlag = false;
	}

	private void InitializeFilter()
	{
		// Defaults are all element and rarity toggles shown (nothing excluded), the max-charm and
		// favorite toggles hidden (no restriction), and the sort arrows at 180 degrees.
		SetSortObject(false, elementSortObjects);
		
		SetActive(true, element1Objects);
		SetActive(true, element2Objects);
		SetActive(true, element3Objects);
		SetActive(true, element4Objects);

		SetSortObject(false, rareSortObjects);
		SetActive(true, rare1Objects);
		SetActive(true, rare2Objects);
		SetActive(true, rare3Objects);
		SetActive(false, maxCharmObject);
		SetActive(false, favoriteObject);
	}

	/// <summary>
	/// フィルターボタン
	/// </summary>
	public void OpenFilter()
	{
		if(MainTutorial.IsTutorial)
		{
			return;
		}
		filterWindow.openFlag = true;
	}

	public void CloseFilter()
	{
		filterWindow.openFlag = false;
		// Filter changes take effect only here, because the toggle handlers just flip objects and
		// never rebuild the list.
		CreateNode();
	}

	public void ClickElement(int id)
	{
		switch(id)
		{
			// The active state of each toggle object is the filter state itself: active means
			// items with that element are shown.
			case 1: ReverceActive(element1Objects); break;
			case 2: ReverceActive(element2Objects); break;
			case 3: ReverceActive(element3Objects); break;
			case 4: ReverceActive(element4Objects); break;
		}
	}

	public void ClickRare(int id)
	{
		switch(id)
		{
			case 1: ReverceActive(rare1Objects); break;
			case 2: ReverceActive(rare2Objects); break;
			case 3: ReverceActive(rare3Objects); break;
		}
	}

	private void ReverceActive(params GameObject[] gameobjects)
	{
		// The new state is the inverse of the first object, and every passed object is set to it,
		// so the group stays in step.
		SetActive(!gameobjects[0].activeSelf, gameobjects);
	}

	private void SetActive(bool active, params GameObject[] gameobjects)
	{
		for(int i = 0, max = gameobjects.Length; i < max; i++)
		{
			gameobjects[i].SetActive(active);
		}
	}

	public void ClickElementSort()
	{
		reverseElementSort = !reverseElementSort;
		SetSortObject(reverseElementSort, elementSortObjects);
	}

	private void SetSortObject(bool active, params GameObject[] gameobjects)
	{
		for(int i = 0, max = gameobjects.Length; i < max; i++)
		{
			// An active sort flag sets Z to 0 degrees and an inactive one sets it to 180, which
			// only changes how the arrow is shown.
			gameobjects[i].transform.SetLocalEulerAnglesZ(active ? 0 : 180);
		}
	}

	public void ClickRareSort()
	{
		reverseRareSort = !reverseRareSort;
		SetSortObject(reverseRareSort, rareSortObjects);
	}

	public void ClickMaxCharm()
	{
		ReverceActive(maxCharmObject);
	}

	public void ClickFavorite()
	{
		ReverceActive(favoriteObject);
	}

	private void Sort(List<MstBuilding> list)
	{
		list.Sort((a, b) =>
		{
			if(a.id < b.id)
			{
				return -1;
			}
			else if(a.id > b.id)
			{
				return 1;
			}
			return 0;
		});
	}

	private bool CheckCommonFilter(MstBuilding mstBuilding)
	{
		// Returns true when the item's element or rarity toggle is off. Elements outside 1 to 4
		// and rarities outside 1 to 3 are never excluded by this check.
		return mstBuilding.element == 1 && !element1Objects.activeSelf
		|| mstBuilding.element == 2 && !element2Objects.activeSelf
		|| mstBuilding.element == 3 && !element3Objects.activeSelf
		|| mstBuilding.element == 4 && !element4Objects.activeSelf
		|| mstBuilding.rare == 1 && !rare1Objects.activeSelf
		|| mstBuilding.rare == 2 && !rare2Objects.activeSelf
		|| mstBuilding.rare == 3 && !rare3Objects.activeSelf;
	}

	private bool CheckBoxFilter(UserBuildingData userBuilding)
	{
		// An active toggle turns on its restriction: with the max-charm toggle active, a copy
		// whose charm is below MaxCharm leaves maxCheck false and is skipped. The two restrictions
		// combine, so both must pass.
		bool maxCheck = !maxCharmObject.activeSelf;
		bool favoriteCheck = !favoriteObject.activeSelf;

		if(userBuilding.charm >= MstData.MaxCharm)
		{
			maxCheck = true;
		}
		if(userBuilding.favorite == 1)
		{
			favoriteCheck = true;
		}

		return !maxCheck || !favoriteCheck;
	}

	private static LimitPrice GetLimitPrice(int limit)
	{
		for(int i = 0, max = LimitPriceList.Count; i < max; i++)
		{
			if(LimitPriceList[i].limit == limit)
			{
				return LimitPriceList[i];
			}
		}

		// Null means no price step exists for that limit, which OpenCapacity treats as already at
		// the maximum.
		return null;
	}

	public void OpenCapacity()
	{
		if(MainTutorial.IsTutorial)
		{
			return;
		}
		// Looks up the price for one more slot than the current scene's capacity.
		limitPrice = GetLimitPrice((isHouse ? SaveData.Instance.furnitureCapacityHouse : SaveData.Instance.furnitureCapacityStudio) +1 );

		if(limitPrice != null)
		{
			capacityPriceObject.SetActive(true);
			for(int i = 0, max = capacityPriceTexts.Length; i < max; i++)
			{
				capacityPriceTexts[i].text = limitPrice.price.ToString();
			}
			capacityMaxObject.SetActive(false);

			capacityButton.interactable = true;

		}
		else
		{
			capacityPriceObject.SetActive(false);
			capacityMaxObject.SetActive(true);

			capacityButton.interactable = false;
		}

		capacityWindow.openFlag = true;
	}

	/// <summary>
	/// 購入最終確認へ
	/// </summary>
	public void OpenCapacityConfirm()
	{
		capacityConfirmWindow.openFlag = true;
	}

	/// <summary>
	/// 購入
	/// </summary>
	public void ClickBuyCapacity()
	{
		// Stops here if the currency check returns true. The price is read from limitPrice, so
		// OpenCapacity must have found a step first.
		if(lackWindow.CheckCurrency(0, limitPrice.price, 0, 0)) return;

		// The capacity is captured before purchase so the result can show, for example, "10→11".
		int before = 0;
		if(isHouse)
		{
			before = SaveData.Instance.furnitureCapacityHouse;
		}
		else
		{
			before = SaveData.Instance.furnitureCapacityStudio;
		}

		// Buys one unit of the scene's capacity category, paid in diamonds at the step price.
		if(BuyManager.BuyItem(isHouse ? BuyManager.Category.FurnitureCapacityHouse : BuyManager.Category.FurnitureCapacityStudio, 0, 1, BuyManager.CurrencyType.Diamond, limitPrice.price, true))
		{
			capacityConfirmWindow.openFlag = false;
			SuccessBuyCapacity(before);
		}
	}

	/// <summary>
	/// 購入成功
	/// </summary>
	private void SuccessBuyCapacity(int before)
	{
		capacityResultText.text = before.ToString() + "→" + (isHouse ? SaveData.Instance.furnitureCapacityHouse : SaveData.Instance.furnitureCapacityStudio).ToString();

		// Reopening refreshes the price or maximum state for the next step; UpdatePutNum then
		// shows the new limit.
		OpenCapacity();
		UpdatePutNum();
		capacityResultWindow.openFlag = true;
	}

	private void OpenInformation(string key)
	{
		informationText.text = Localization.GetText(key);
		informationWindow.openFlag = true;
	}

	[Header("チュートリアル")]
	[SerializeField]
    private ScrollRect listScroll;
    
	[SerializeField]
    private ScrollRect typeScroll;

	public void InitializeMainTutorial()
	{
		// Both lists stop scrolling while the tutorial runs, and FinishMainTutorial turns them
		// back on.
		listScroll.enabled = false;
		typeScroll.enabled = false;
	}

	public void FinishMainTutorial()
	{
		listScroll.enabled = true;
		typeScroll.enabled = true;
	}
}
