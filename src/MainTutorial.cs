/*
 * Runs the main tutorial as a chain of phases whose position is kept in SaveData.mainTutorial:
 * each PhaseData entry gives a phase's message, help page and follow-on phase, and SetSort turns
 * those links into a running order. Initialize must be called first. It registers the static
 * instance, orders the chain, rewinds or ends the saved phase, and then either prepares the
 * tutorial windows or closes everything down. Each step is entered through SetData, which saves
 * the phase and then shows its message, runs any entry action, and places the touch collider, help
 * image and pointing finger. NextPhase follows the current entry's link, and the static IsTutorial
 * flag lets other classes such as SelectBack change behaviour while the tutorial runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインチュートリアル.
/// </summary>
public class MainTutorial : MonoBehaviour
{
	/// <summary>
	/// インスタンス.
	/// </summary>
	private static MainTutorial Instance = null;

	/// <summary>
	/// フェイズ.
	/// </summary>
	public enum Phase : int
	{
		/// <summary>
		/// These values are saved as ints, so the numbers must stay fixed. The running order comes
		/// from the next links in PhaseDataList, not from these numbers, which is why the shop and
		/// storage sub-steps can sit at 42 to 54.
		/// </summary>
		NameInput               = 0,
		/// <summary>
		/// Finish has no PhaseData entry. Reaching it ends the chain walk in SetSort, and saving it
		/// makes IsTutorial false.
		/// </summary>
		Finish                  = 1,
		Greeting                = 2,
		OpenCatList             = 3,
		SelectMongrel           = 4,
		PlacementMongrel        = 5,
		CloseCatIdentityWindow  = 6,
		CloseCatList            = 7,
		LevelDescription        = 8,
		StartStroke             = 9,
		StrokeStationary        = 10,
		StrokeRelease           = 11,
		FinishStroke            = 12,
		OpenShop                = 13,
		SelectPoduct            = 14,
		OpenInventoryConfirm    = 15,
		BuyItem                 = 16,
		CloseInventory          = 17,
		OpenStorage             = 18,
		PlacementFurniture      = 19,
		GoPuzzleSelect          = 20,
		OpenPuzzleHelp          = 21,
		SelectPuzzleStage       = 22,
		GoPuzzleStage           = 23,
		StartPuzzle             = 24,
		FinishPuzzle            = 25,
		OpenPuzzleDrop          = 26,
		ReturnHouse             = 27,
		GoodJob                 = 28,
		OpenCatList2            = 29,
		OpenLimitWindow         = 30,
		OpenLimitConfirm        = 31,
		BuyLimit                = 32,
		CloseLimit              = 33,
		SelectRagdoll           = 34,
		PlacementRagdoll        = 35,
		CloseCatIdentityWindow2 = 36,
		CloseCatList2           = 37,
		LastSpurt               = 38,
		PresentFurniture        = 39,
		ClosePresent            = 40,
		GoodLuck                = 41,
		SelectShopDish          = 42,
		TouchShopInterior       = 43,
		SelectShopWall          = 44,
		TouchShopFloor          = 45,
		SelectShopFloor         = 46,
		SelectStorageDish       = 47,
		PlacementDish           = 48,
		TouchStorageInterior    = 49,
		SelectStorageWall       = 50,
		PlacementWall           = 51,
		TouchStorageFloor       = 52,
		SelectStorageFloor      = 53,
		PlacementFloor          = 54,
	}

	/// <summary>
	/// メッセージのデータクラス.
	/// </summary>
	public class MessageData
	{
		/// <summary>
		/// テキストのキー.
		/// </summary>
		public string textKey;
		/// <summary>
		/// 次へマークの表示.
		/// </summary>
		public bool nextMark;
		/// <summary>
		/// 表示位置Y.
		/// </summary>
		public float posY;
		/// <summary>
		/// Local Y positions for the message window. The bool constructor picks one of these, while
		/// the float constructor allows any height, as PlacementWall does with 0.
		/// </summary>
		private const float posTop    = 270.0f;
		private const float posBottom = -270.0f;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public MessageData(string textKey, bool nextMark, bool isPosTop)
		{
			this.textKey  = textKey;
			this.nextMark = nextMark;
			posY          = isPosTop ? posTop : posBottom;
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public MessageData(string textKey, bool nextMark, float posY)
		{
			this.textKey  = textKey;
			this.nextMark = nextMark;
			this.posY     = posY;
		}
	}

	/// <summary>
	/// ヘルプのデータクラス.
	/// </summary>
	public class Help
	{
		/// <summary>
		/// Passed to HelpWindow.GetHelp by SetHelp; if no page matches, the help image stays
		/// hidden.
		/// </summary>
		public int category;
		public int page;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Help(int category, int page)
		{
			this.category = category;
			this.page     = page;
		}
	}

	/// <summary>
	/// フェイズのデータクラス.
	/// </summary>
	public class PhaseData
	{
		/// <summary>
		/// フェイズ番号.
		/// </summary>
		public int id;
		/// <summary>
		/// 次のフェイズ.
		/// </summary>
		public int next;
		/// <summary>
		/// メッセージのテキスト.
		/// </summary>
		public MessageData messageData;
		/// <summary>
		/// ヘルプ.
		/// </summary>
		public Help help;
		/// <summary>
		/// 並び順.
		/// </summary>
		public int sort;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="messageData">メッセージデータ.</param>
		/// <param name="help">ヘルプデータ.</param>
		/// <param name="next">次のフェイズ.</param>
		public PhaseData(int id, MessageData messageData, Help help, int next = -1)
		{
			this.id          = id;
			this.messageData = messageData;
			this.help        = help;
			// -1 means the numerically next phase, so Greeting (2) goes to OpenCatList (3). An
			// explicit value makes a jump, such as SelectPoduct (13) going to SelectShopDish (42).
			if(next == -1)
			{
				this.next = id + 1;
			}
			else
			{
				this.next = next;
			}
		}
	}

	/// <summary>
	/// The windows, scroll and house manager are null-checked before use, so a scene may leave them
	/// unset. The message, help, finger, collider and get-window references are used without null
	/// checks.
	/// </summary>
	[SerializeField]
	private CatVisualDictionaryWindow catListWindow;
	[SerializeField]
	private InventoryWindow         inventoryWindow;
	[SerializeField]
	private StorageWindow           storageWindow;
	[SerializeField]
	private ScrollRect              puzzleScroll;
	[SerializeField]
	private HouseManager            houseManager;
	[SerializeField]
	private GameObject              windowObject;
	[SerializeField]
	private GameObject              nextMarkObject;
	[SerializeField]
	private GameObject              nextTapObject;
	[SerializeField]
	private Text                    windowText;
	[SerializeField]
	private UserNameInputWindow     nameInputWindow;
	[SerializeField]
	private GetWindow               getWindow;
	[SerializeField]
	private GameObject              helpObject;
	[SerializeField]
	private Image                   helpImage;

	/// <summary>
	/// フェイズのデータリスト.
	/// </summary>
	private readonly List<PhaseData> PhaseDataList = new List<PhaseData>
	{
		// 最初.
		new PhaseData((int)Phase.NameInput,               null,                                   null, (int)Phase.Greeting),
		new PhaseData((int)Phase.Greeting,                new MessageData("mt1",  true,  true),   null),
		new PhaseData((int)Phase.OpenCatList,             new MessageData("mt2",  false, false),  null),
		new PhaseData((int)Phase.SelectMongrel,           new MessageData("mt3",  false, false),  null),
		new PhaseData((int)Phase.PlacementMongrel,        new MessageData("mt4",  false, false),  null),
		new PhaseData((int)Phase.CloseCatIdentityWindow,  new MessageData("mt5",  false, false),  null),
		new PhaseData((int)Phase.CloseCatList,            new MessageData("mt6",  false, false),  null),
		new PhaseData((int)Phase.LevelDescription,        null,                                   new Help(4, 2)),
		new PhaseData((int)Phase.StartStroke,             new MessageData("mt7",  false, true),   null),
		new PhaseData((int)Phase.StrokeStationary,        new MessageData("mt8",  false, true),   null),
		new PhaseData((int)Phase.StrokeRelease,           new MessageData("mt9",  false, true),   null),
		new PhaseData((int)Phase.FinishStroke,            new MessageData("mt10", true,  true),   null),
		new PhaseData((int)Phase.OpenShop,                new MessageData("mt11", false, true),   null),
		new PhaseData((int)Phase.SelectPoduct,            new MessageData("mt12", true,  false),  null, (int)Phase.SelectShopDish),
		new PhaseData((int)Phase.OpenInventoryConfirm,    new MessageData("mt18", false, true),   null),
		new PhaseData((int)Phase.BuyItem,                 new MessageData("mt19", false, true),   null),
		new PhaseData((int)Phase.CloseInventory,          new MessageData("mt20", false, false),  null),
		new PhaseData((int)Phase.OpenStorage,             new MessageData("mt21", false, true),   null),
		new PhaseData((int)Phase.PlacementFurniture,      new MessageData("mt22", true,  true),   null, (int)Phase.SelectStorageDish),
		new PhaseData((int)Phase.GoPuzzleSelect,          new MessageData("mt31", false, true),   null),
		new PhaseData((int)Phase.OpenPuzzleHelp,          null,                                   new Help(20, 1)),
		new PhaseData((int)Phase.SelectPuzzleStage,       new MessageData("mt32", false, true),   null),
		new PhaseData((int)Phase.GoPuzzleStage,           new MessageData("mt33", false, true),   null),
		new PhaseData((int)Phase.StartPuzzle,             null,                                   null),
		new PhaseData((int)Phase.FinishPuzzle,            null,                                   null),
		new PhaseData((int)Phase.OpenPuzzleDrop,          new MessageData("mt34", false, true),   null),
		new PhaseData((int)Phase.ReturnHouse,             new MessageData("mt35", false, true),   null),
		new PhaseData((int)Phase.GoodJob,                 new MessageData("mt36", true,  true),   null),
		new PhaseData((int)Phase.OpenCatList2,            new MessageData("mt37", false, false),  null),
		new PhaseData((int)Phase.OpenLimitWindow,         new MessageData("mt38", false, false),  null),
		new PhaseData((int)Phase.OpenLimitConfirm,        new MessageData("mt39", false, false),  null),
		new PhaseData((int)Phase.BuyLimit,                new MessageData("mt40", false, false),  null),
		new PhaseData((int)Phase.CloseLimit,              new MessageData("mt41", false, false),  null),
		new PhaseData((int)Phase.SelectRagdoll,           new MessageData("mt42", false, false),  null),
		new PhaseData((int)Phase.PlacementRagdoll,        new MessageData("mt43", false, false),  null),
		new PhaseData((int)Phase.CloseCatIdentityWindow2, new MessageData("mt44", false, false),  null),
		new PhaseData((int)Phase.CloseCatList2,           new MessageData("mt45", false, false),  null),
		new PhaseData((int)Phase.LastSpurt,               new MessageData("mt46", true,  false),  null),
		new PhaseData((int)Phase.PresentFurniture,        new MessageData("mt47", true,  false),  null),
		new PhaseData((int)Phase.ClosePresent,            new MessageData("mt48", false, false),  null),
		new PhaseData((int)Phase.GoodLuck,                new MessageData("mt49", true,  false),  null, (int)Phase.Finish),
		new PhaseData((int)Phase.SelectShopDish,          new MessageData("mt13", false, false),  null),
		new PhaseData((int)Phase.TouchShopInterior,       new MessageData("mt14", false, false),  null),
		new PhaseData((int)Phase.SelectShopWall,          new MessageData("mt15", false, false),  null),
		new PhaseData((int)Phase.TouchShopFloor,          new MessageData("mt16", false, false),  null),
		new PhaseData((int)Phase.SelectShopFloor,         new MessageData("mt17", false, false),  null, (int)Phase.OpenInventoryConfirm),
		new PhaseData((int)Phase.SelectStorageDish,       new MessageData("mt23", false, true),   null),
		new PhaseData((int)Phase.PlacementDish,           new MessageData("mt24", false, true),   null),
		new PhaseData((int)Phase.TouchStorageInterior,    new MessageData("mt25", false, true),   null),
		new PhaseData((int)Phase.SelectStorageWall,       new MessageData("mt26", false, true),   null),
		new PhaseData((int)Phase.PlacementWall,           new MessageData("mt27", false, 0),      null),
		new PhaseData((int)Phase.TouchStorageFloor,       new MessageData("mt28", false, true),   null),
		new PhaseData((int)Phase.SelectStorageFloor,      new MessageData("mt29", false, true),   null),
		new PhaseData((int)Phase.PlacementFloor,          new MessageData("mt30", false, true),   null, (int)Phase.GoPuzzleSelect),
	};

	/// <summary>
	/// チュートリアルの状態取得.
	/// </summary>
	public static bool IsTutorial
	{
		// Only the saved value decides this: any phase other than Finish, including NameInput (0),
		// counts as tutorial in progress.
		get{ return SaveData.Instance.mainTutorial != (int)Phase.Finish; }
	}

	/// <summary>
	/// Linear search by id. It returns null for an id with no entry, such as Finish, and SetSort
	/// relies on that to stop.
	/// </summary>
	private PhaseData GetPhaseData(int id)
	{
		for(int i = 0, max = PhaseDataList.Count; i < max; i++)
		{
			if(PhaseDataList[i].id == id)
			{
				return PhaseDataList[i];
			}
		}
		return null;
	}

	private void SetSort()
	{
		// Walks the chain from the first list entry (NameInput), numbering each phase by its
		// position: NameInput 1, Greeting 2, SelectPoduct 14, SelectShopDish 15 through
		// SelectShopFloor 19, then OpenInventoryConfirm 20, and so on. The walk ends at GoodLuck,
		// whose next is Finish, and every listed phase is reached.
		PhaseData data = PhaseDataList[0];
		int sort = 1;
		data.sort = sort;
		while(true)
		{
			data = GetPhaseData(data.next);
			if(data == null)
			{
				break;
			}
			sort++;
			data.sort = sort;
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{
		Instance = this;
		// Order matters here. The sort numbers must exist before SetData compares them, and the
		// two Initi methods adjust the saved phase before SetData reads it.
		SetSort();
		InitiRestoreUser();
		InitiCheckTutorialPhase();

		// Passing true makes SetData show the saved phase again even though its sort equals the
		// current one. SetData returns false when the tutorial is already finished, which sends
		// control to Finish to switch the windows out of tutorial mode.
		if(SetData(SaveData.Instance.mainTutorial, true))
		{
			Create();
		}
		else
		{
			Finish();
		}
	}

	private void Update()
	{
		// The finger delay counts down each frame through this call.
		UpdateFinger();
	}

	/// <summary>
	/// Runs when inspector values change. Ticking show on a collider or finger entry previews that
	/// entry once.
	/// </summary>
	private void OnValidate()
	{
		CheckShowCollider();
		CheckShowFinger();
	}

	/// <summary>
	/// ゲームデータからユーザーの状態を比較.
	/// </summary>
	private void InitiRestoreUser()
	{
		// Progress in the studio or contest tutorials, any contest entry or any capture marks the
		// main tutorial as complete, so it is skipped entirely.
		if(SaveData.Instance.studioTutorial > 0 || SaveData.Instance.contestTutorial > 0 || SaveData.Instance.contestList.Count > 0 || SaveData.Instance.totalCaptureCount > 0)
		{
			SaveData.Instance.mainTutorial = (int)Phase.Finish;
		}
	}

	private void InitiCheckTutorialPhase()
	{
		// Restarts an interrupted tutorial at the start of its segment rather than mid-step; for
		// example, a save left at SelectMongrel resumes at OpenCatList. Phases with no case here,
		// such as NameInput, Greeting and GoodJob, are kept as saved.
		switch((Phase)SaveData.Instance.mainTutorial)
		{
			case Phase.OpenCatList:
			case Phase.SelectMongrel:
			case Phase.PlacementMongrel:
				SaveData.Instance.mainTutorial = (int)Phase.OpenCatList;
				break;
			case Phase.CloseCatIdentityWindow:
			case Phase.CloseCatList:
			case Phase.LevelDescription:
			case Phase.StartStroke:
			case Phase.StrokeStationary:
			case Phase.StrokeRelease:
			case Phase.FinishStroke:
				SaveData.Instance.mainTutorial = (int)Phase.LevelDescription;
				break;
			case Phase.OpenShop:
			case Phase.SelectPoduct:
			case Phase.OpenInventoryConfirm:
			case Phase.BuyItem:
			case Phase.SelectShopDish:
			case Phase.TouchShopInterior:
			case Phase.SelectShopWall:
			case Phase.TouchShopFloor:
			case Phase.SelectShopFloor:
				SaveData.Instance.mainTutorial = (int)Phase.OpenShop;
				break;
			case Phase.CloseInventory:
			case Phase.OpenStorage:
			case Phase.PlacementFurniture:
			case Phase.SelectStorageDish:
			case Phase.PlacementDish:
			case Phase.TouchStorageInterior:
			case Phase.SelectStorageWall:
			case Phase.PlacementWall:
			case Phase.TouchStorageFloor:
			case Phase.SelectStorageFloor:
			case Phase.PlacementFloor:
				// Resuming anywhere in the furniture segment sets every saved building's useFlag
				// back to Inventory before the save is rewound to OpenStorage.
				List<UserBuildingData> dataList = SaveData.Instance.UserBuilding.data;
				for(int i = 0, max = dataList.Count; i < max; i++)
				{
					dataList[i].useFlag = (int)UseFlag.Inventory;
				}
				SaveData.Instance.mainTutorial = (int)Phase.OpenStorage;
				break;
			case Phase.GoPuzzleSelect:
			case Phase.OpenPuzzleHelp:
			case Phase.SelectPuzzleStage:
			case Phase.GoPuzzleStage:
			case Phase.StartPuzzle:
				SaveData.Instance.mainTutorial = (int)Phase.GoPuzzleSelect;
				break;
			case Phase.FinishPuzzle:
			case Phase.OpenPuzzleDrop:
			case Phase.ReturnHouse:
			case Phase.OpenCatList2:
			case Phase.OpenLimitWindow:
			case Phase.OpenLimitConfirm:
			case Phase.BuyLimit:
				SaveData.Instance.mainTutorial = (int)Phase.GoodJob;
				break;
			case Phase.CloseLimit:
			case Phase.SelectRagdoll:
			case Phase.PlacementRagdoll:
				SaveData.Instance.mainTutorial = (int)Phase.SelectRagdoll;
				catListWindow.OpenAllList(false);
				break;
			case Phase.CloseCatIdentityWindow2:
			case Phase.CloseCatList2:
			case Phase.LastSpurt:
			case Phase.PresentFurniture:
				SaveData.Instance.mainTutorial = (int)Phase.LastSpurt;
				break;
			case Phase.ClosePresent:
			case Phase.GoodLuck:
				SaveData.Instance.mainTutorial = (int)Phase.GoodLuck;
				break;
		}
	}

	/// <summary>
	/// 部品を作成.
	/// </summary>
	private void Create()
	{
		// Mirrors Finish. It shows the tutorial overlay, puts each assigned window into tutorial
		// mode and disables the puzzle scroll.
		activObject.SetActive(true);
		if(catListWindow != null)
		{
			catListWindow.InitializeMainTutorial();
		}
		if(inventoryWindow != null)
		{
			inventoryWindow.InitializeMainTutorial();
		}
		if(storageWindow != null)
		{
			storageWindow.InitializeMainTutorial();
		}
		if(puzzleScroll != null)
		{
			puzzleScroll.enabled = false;
		}
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	private void Finish()
	{
		// Saving Finish first makes IsTutorial false, so any later SetData call returns false at
		// once.
		SaveData.Instance.mainTutorial = (int)Phase.Finish;
		activObject.SetActive(false);
		if(catListWindow != null)
		{
			catListWindow.FinishMainTutorial();
		}
		if(inventoryWindow != null)
		{
			inventoryWindow.FinishMainTutorial();
		}
		if(storageWindow != null)
		{
			storageWindow.FinishMainTutorial();
		}

		if(puzzleScroll != null)
		{
			puzzleScroll.enabled = true;
		}

		uiCollider.gameObject.SetActive(false);
	}

	/// <summary>
	/// 次の段階へ.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="phase">Phase.</param>
	public static bool SetData(Phase phase)
	{
		// Entry point for other classes. It returns false before Initialize has run and never
		// forces a phase, so requests that do not move forward in the chain are ignored.
		if(Instance == null)
		{
			return false;
		}
		return Instance.SetData((int)phase, false);
	}

	/// <summary>
	/// 次の段階へ.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="phase">Phase.</param>
	/// <param name="initialize">Initialize.初期化の場合はtrueを設定する</param>
	public bool SetData(int phase, bool initialize = false)
	{
		if(!IsTutorial)
		{
			return false;
		}

		// A request for Finish ends the tutorial here and calls AutoOpenWindows on the house
		// manager. It returns false because no phase was shown.
		if(phase == (int)Phase.Finish)
		{
			Finish();
			// 会話完了時
			if(houseManager != null)
			{
 				houseManager.AutoOpenWindows();
			}
			return false;
		}

		PhaseData next = GetPhaseData(phase);
		PhaseData now  = GetPhaseData(SaveData.Instance.mainTutorial);
		// Blocks moving backwards or repeating a phase. With SelectShopFloor saved (id 46, sort
		// 19), a request for OpenInventoryConfirm (id 15, sort 20) goes ahead, while a repeated
		// SelectShopFloor request (19 <= 19) returns false. Comparing ids would reject the first
		// case.
		if(next.sort <= now.sort && initialize == false)
		{
			// 読み込み途中などは再設定しない
			return false;
		}

		// The phase is saved before any UI work. SetMessage, SetColider, SetHelp and SetFinger
		// each hide their part when the new phase has no data for it, so nothing from the previous
		// phase stays on screen.
		SaveData.Instance.mainTutorial = phase;

		SetMessage(next.messageData);
		SetAction((Phase)phase);
		SetColider((Phase)phase);
		SetHelp(next.help);
		SetFinger((Phase)phase);
		return true;
	}

	/// <summary>
	/// メッセージを設定.
	/// </summary>
	/// <param name="message">Message.</param>
	private void SetMessage(MessageData message)
	{
		// A null message (NameInput, LevelDescription, OpenPuzzleHelp, StartPuzzle, FinishPuzzle)
		// hides the window, and the && stops message.nextMark from being read in that case.
		bool windowActive = message != null;
		windowObject.SetActive(windowActive);
		nextMarkObject.SetActive(windowActive && message.nextMark);
		nextTapObject.SetActive(windowActive && message.nextMark);
		if(windowActive)
		{
			// Entries hold only keys; the text is looked up through Localization each time a phase
			// is shown.
			windowText.text = Localization.GetText(message.textKey);
			windowObject.transform.SetLocalPositionY(message.posY);
		}
	}

	/// <summary>
	/// ウィンドウを開く設定.
	/// </summary>
	/// <param name="phase">Phase.</param>
	private void SetAction(Phase phase)
	{
		// Only NameInput and ClosePresent have an entry action; every other phase does nothing
		// here.
		switch(phase)
		{
			case Phase.NameInput:
				if(nameInputWindow != null)
				{
					nameInputWindow.Open();
				}
				break;
			case Phase.ClosePresent:
				// Entering ClosePresent adds a Building item (139, 1) through BuyManager and shows
				// it in the get window. InitiCheckTutorialPhase rewinds a saved ClosePresent to
				// GoodLuck, so resuming does not add it again.
				BuyManager.Item item = new BuyManager.Item(BuyManager.Category.Building, 139, 1);
				BuyManager.AddItem(item);
				getWindow.Open(new BuyManager.Item[]{ item });
				break;
		}
	}

	/// <summary>
	/// ヘルプ画像を設定.
	/// </summary>
	/// <param name="help">Help.</param>
	private void SetHelp(Help help)
	{
		// The image is shown only when the phase has Help data and HelpWindow returns a matching
		// page; otherwise it is hidden. The sprite is picked using the save's japanese flag.
		bool isActive = help != null;
		if(!isActive)
		{
			helpObject.SetActive(false);
			return;
		}

		HelpWindow.Help data = HelpWindow.GetHelp(help.category, help.page);
		isActive = data != null;
		if(!isActive)
		{
			helpObject.SetActive(false);
			return;
		}

		helpObject.SetActive(true);
		helpImage.sprite = HelpWindow.GetHelpSprite(data.imageId, SaveData.Instance.japanese);
	}

	/// <summary>
	/// 会話を進める.
	/// </summary>
	public void NextPhase()
	{
		// Follows the saved phase's next link. When that is Finish, the tutorial ends with the
		// same steps as SetData's Finish branch. Otherwise the static SetData is used, and its
		// sort check passes because next is always one place later in the chain.
		PhaseData data = GetPhaseData(SaveData.Instance.mainTutorial);
		if(data.next == (int)Phase.Finish)
		{
			Finish();
			// 会話完了時
			if(houseManager != null)
			{
				houseManager.AutoOpenWindows();
			}
		}
		else
		{
			SetData(data.next);
		}
	}

	[System.Serializable]
	public class ColliderData
	{
		/// <summary>
		/// New entries start at 50 by 50; AddColliderData overwrites this with the live collider's
		/// size.
		/// </summary>
		public Vector2 size = new Vector2(50.0f, 50.0f);
		public Vector3 position;
		public List<Phase> usePhaseList;
		public bool show;
	}
	[SerializeField]
	private UnityEngine.GameObject activObject;
	[SerializeField]
	private List<ColliderData>      colliderDataList;
	[SerializeField]
	private RectTransform           uiCollider;

	/// <summary>
	/// Previews the first entry whose show box is ticked, then clears the tick so it works as a
	/// one-shot button. Later ticked entries wait for the next validation.
	/// </summary>
	private void CheckShowCollider()
	{
		if(colliderDataList == null || uiCollider == null || activObject == null)
		{
			return;
		}

		for(int i = 0, iMax = colliderDataList.Count; i < iMax; i++)
		{
			if(colliderDataList[i].show == false)
			{
				continue;
			}
			colliderDataList[i].show = false;

			uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
			uiCollider.sizeDelta = colliderDataList[i].size;
			uiCollider.gameObject.SetActive(true);
			activObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// The first entry whose phase list contains the phase wins. If no entry matches, the collider
	/// is hidden.
	/// </summary>
	private void SetColider(Phase phase)
	{
		bool enable = false;
		for(int i = 0, iMax = colliderDataList.Count; i < iMax; i++)
		{
			if(colliderDataList[i].usePhaseList.Contains(phase))
			{
				uiCollider.transform.SetLocalPosition(colliderDataList[i].position);
				uiCollider.sizeDelta = colliderDataList[i].size;
				uiCollider.gameObject.SetActive(true);
				enable = true;
				break;
			}
		}
		if(!enable)
		{
			uiCollider.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Context menu action that stores the collider's current local position and size as a new
	/// entry.
	/// </summary>
	[ContextMenu("AddColliderData")]
	private void AddColliderData()
	{
		if(uiCollider == null)
		{
			return;
		}

		ColliderData data = new ColliderData();
		data.position = uiCollider.localPosition;
		data.size     = uiCollider.sizeDelta;

		if(colliderDataList == null)
		{
			colliderDataList = new List<ColliderData>();
		}
		colliderDataList.Add(data);
	}

	/// <summary>
	/// 指データ配置値.
	/// </summary>
	[System.Serializable]
	public class FingerData
	{
		public Vector3 position;
		public float   angle;
		/// <summary>
		/// Seconds to wait after the phase starts before the finger appears, counted down by
		/// UpdateFinger.
		/// </summary>
		public float   appear = 0.5f;
		public List<Phase> usePhaseList;
		public bool show;
	}
	[SerializeField]
	private GameObject             fingerObject;
	[SerializeField]
	private List<FingerData>       fingerDataList;
	/// <summary>
	/// dispFinger marks that the current phase wants a finger, and fingerAppearCount holds the
	/// remaining delay.
	/// </summary>
	private bool dispFinger;
	private float fingerAppearCount;

	/// <summary>
	/// Hides the finger at once, then arms the delay for the first matching entry. With appear 0.5,
	/// UpdateFinger shows the finger about half a second after SetData.
	/// </summary>
	private void SetFinger(Phase phase)
	{
		fingerObject.SetActive(false);
		dispFinger = false;
		for(int i = 0, iMax = fingerDataList.Count; i < iMax; i++)
		{
			if(fingerDataList[i].usePhaseList.Contains(phase))
			{
				fingerObject.transform.SetLocalPosition(fingerDataList[i].position);
				fingerObject.transform.SetLocalEulerAnglesZ(fingerDataList[i].angle);
				fingerAppearCount = fingerDataList[i].appear;
				dispFinger = true;
				break;
			}
		}
	}

	/// <summary>
	/// The same one-shot preview as CheckShowCollider, applied to the finger.
	/// </summary>
	private void CheckShowFinger()
	{
		if(fingerDataList == null || fingerObject == null || activObject == null)
		{
			return;
		}

		for(int i = 0, iMax = fingerDataList.Count; i < iMax; i++)
		{
			if(fingerDataList[i].show == false)
			{
				continue;
			}
			fingerDataList[i].show = false;

			fingerObject.transform.SetLocalPosition(fingerDataList[i].position);
			fingerObject.transform.SetLocalEulerAnglesZ(fingerDataList[i].angle);
			fingerObject.gameObject.SetActive(true);
			activObject.SetActive(true);
			break;
		}
	}

	private void UpdateFinger()
	{
		// Nothing runs when no finger is wanted or the finger is already visible, so the countdown
		// stops once it appears.
		if(dispFinger == false || fingerObject.activeSelf == true)
		{
			return;
		}
		fingerAppearCount -= Time.deltaTime;
		bool appear = fingerAppearCount <= 0.0f;
		if(appear)
		{
			fingerObject.SetActive(true);
			fingerObject.transform.AddLocalPositionX(1.0f);
			fingerObject.transform.AddLocalPositionX(-1.0f);
		}
	}

	[ContextMenu("AddFingerData")]
	private void AddFingerData()
	{
		if(fingerObject == null)
		{
			return;
		}

		// Only position and Z angle are captured; appear keeps its 0.5 default.
		FingerData data = new FingerData();
		data.position = fingerObject.transform.localPosition;
		data.angle    = fingerObject.transform.localEulerAngles.z;

		if(fingerDataList == null)
		{
			fingerDataList = new List<FingerData>();
		}
		fingerDataList.Add(data);
	}
}
