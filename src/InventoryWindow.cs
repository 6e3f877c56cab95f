/*
 * Runs one inventory screen for building items, which has three modes. The shop mode lets the
 * player pick quantities and buy them. The box mode lists owned items so they can be placed or
 * taken back, and the sale mode lists toys held in inventory for sale. Each mode method rebuilds
 * the same pooled UI node lists from master data. It filters those lists by the active state of
 * filter toggle objects and by the shared `category` and `type` fields. Pending purchases build up
 * in `selectShopList` and pending sales in `selectSaleList` until confirmed. `Start` reads the
 * active scene name to choose between house, studio and contest behaviour, so it must run before
 * any `Open` call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// One MonoBehaviour serves every inventory window in a scene. Public methods are wired to UI
/// buttons and to other components such as nodes and `CreateFurniture`. Many of them end by
/// rebuilding a list through `OpenShop`, `OpenBox` or `OpenSale`, so the visible nodes always
/// reflect the current selection and filters.
/// </summary>
public class InventoryWindow : MonoBehaviour
{
    /// <summary>
    /// 選択されているタブの色
    /// </summary>
    [SerializeField]
    private Color frameOnColor = Color.white;
    /// <summary>
    /// 選択されていないタブの色
    /// </summary>
    [SerializeField]
    private Color frameOffColor = Color.white;

    /// <summary>
    /// `category` starts at the enum's zero value and `type` starts at 1. `CreateTypeNode` may move
    /// `type` to the lowest available value. The node lists are pools of clones of the serialized
    /// template nodes. They are reused and hidden, never destroyed. `needMoneyTexts` is indexed by
    /// money type, so it needs at least four entries. `count` is the elapsed-time field used only
    /// by `UpdateSwitching`.
    /// </summary>
    [Header("リスト")]
    /// <summary>
    /// リストウィンドウ
    /// </summary>
    [SerializeField]
    private Window listWindow = null;
    /// <summary>
    /// ヘッダーテキスト
    /// </summary>
    [SerializeField]
    private Text headerText = null;
    /// <summary>
    /// コインテキスト
    /// </summary>
    [SerializeField]
    private Text coinText = null;
    /// <summary>
    /// ダイヤテキスト
    /// </summary>
    [SerializeField]
    private Text diamondText = null;
    /// <summary>
    /// パッドテキスト
    /// </summary>
    [SerializeField]
    private Text padPointText = null;
    /// <summary>
    /// ステージテキスト
    /// </summary>
    [SerializeField]
    private Text stageStarText = null;
    /// <summary>
    /// フォーカスしているカテゴリ
    /// </summary>
    private MstData.BuildingCategory category;
    /// <summary>
    /// カテゴリフレームイメージ
    /// </summary>
    [SerializeField]
    private Image[] catagoryFrameImages = null;
    /// <summary>
    /// 選択されているタイプ
    /// </summary>
    private int type = 1;
    /// <summary>
    /// インベントリノードベース
    /// </summary>
    [SerializeField]
    private InventoryNode inventoryNodeBase = null;
    /// <summary>
    /// インベントリノードのリスト
    /// </summary>
    private List<InventoryNode> inventoryNodeList = new List<InventoryNode>();
    /// <summary>
    /// かかるMoney
    /// </summary>
    [SerializeField]
    private Text[] needMoneyTexts = null;

    /// <summary>
    /// 切り替えコルーチン
    /// </summary>
    private Coroutine switchingCoroutine = null;
    /// <summary>
    /// ショップフッダーオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject shopFooterObject = null;
    /// <summary>
    /// 箱フッダーオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject boxFooterObject = null;
    /// <summary>
    /// 売却フッダーオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject saleFooterObject = null;
    /// <summary>
    /// 通常スクロールオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject normalScroll = null;
    /// <summary>
    /// 売却スクロールオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject saleScroll = null;

    /// <summary>
    /// 選択しているショップリスト
    /// </summary>
    private List<SelectShop> selectShopList = new List<SelectShop>();
    /// <summary>
    /// 購入タイプノードのベース
    /// </summary>
    [SerializeField]
    private InventoryTypeNode typeNodeBase = null;
    /// <summary>
    /// タイプノードのリスト
    /// </summary>
    private List<InventoryTypeNode> typeNodeList = new List<InventoryTypeNode>();
    /// <summary>
    /// カウント
    /// </summary>
    private float count;
    /// <summary>
    /// タイマー
    /// </summary>
    private const float timer = 0.25f;

    /// <summary>
    /// 売れる部屋か判定
    /// </summary>
    private bool isHouse;

    /// <summary>
    /// The confirm texts are copied index by index from `needMoneyTexts`. `buyConfirmMoneyTexts`
    /// must therefore be at least as long as `needMoneyTexts`. `lackWindow` decides whether a
    /// purchase can go ahead.
    /// </summary>
    [Header("購入確認")]
    /// <summary>
    /// 購入確認ウィンドウ
    /// </summary>
    [SerializeField]
    private Window buyConfirmWindow = null;
    /// <summary>
    /// 確認コインテキスト
    /// </summary>
    [SerializeField]
    private Text[] buyConfirmMoneyTexts = null;
    /// <summary>
    /// 確認ノードベース
    /// </summary>
    [SerializeField]
    private BuyConfirmNode buyConfirmNodeBase = null;
    /// <summary>
    /// 確認ノードのリスト
    /// </summary>
    private List<BuyConfirmNode> buyConfirmNodeList = new List<BuyConfirmNode>();
    /// <summary>
    /// 通貨不足ウィンドウ
    /// </summary>
    [SerializeField]
    private LackWindow lackWindow = null;

    /// <summary>
    /// `selectCount` and `possesion` describe the one item currently shown in the detail window.
    /// They are set by `ClickInfo` and adjusted by the detail `ClickPlus(int)`. `mstBuilding` holds
    /// that item and must be set before either of them is used.
    /// </summary>
    [Header("詳細(ショップ)")]
    /// <summary>
    /// ショップ詳細ウィンドウ
    /// </summary>
    [SerializeField]
    private Window shopDetailWindow = null;
    /// <summary>
    /// 商品名テキスト
    /// </summary>
    [SerializeField]
    private Text shopDetailNameText = null;
    /// <summary>
    /// 商品アイコンイメージ
    /// </summary>
    [SerializeField]
    private Image shopDetailIconImage = null;
    /// <summary>
    /// ショップの詳細のレアーリティ
    /// </summary>
    [SerializeField]
    private GameObject[] shopDetailRares = null;
    /// <summary>
    /// ショップ詳細の魅力量テキスト
    /// </summary>
    [SerializeField]
    private Text shopDetailCharmText = null;
    /// <summary>
    /// ショップ詳細の属性アイコン
    /// </summary>
    [SerializeField]
    private Image shopDetailElementImage = null;
    /// <summary>
    /// 通貨アイコン
    /// </summary>
    [SerializeField]
    private Image[] currencyImages = null;
    /// <summary>
    /// 価格
    /// </summary>
    [SerializeField]
    private Text priceText = null;
    /// <summary>
    /// 選択テキスト
    /// </summary>
    [SerializeField]
    private Text selectText = null;
    /// <summary>
    /// 必要額
    /// </summary>
    [SerializeField]
    private Text needMoneyText = null;
    /// <summary>
    /// 選択数
    /// </summary>
    private int selectCount;
    /// <summary>
    /// 所持数
    /// </summary>
    private int possesion;
    /// <summary>
    /// MstBuilding格納先
    /// </summary>
    private MstBuilding mstBuilding = null;

    /// <summary>
    /// `CreateFurniture` places and removes items in the scene when box entries are used or removal
    /// runs.
    /// </summary>
    [Header("配置用")]
    /// <summary>
    /// 家具配置
    /// </summary>
    [SerializeField]
    private CreateFurniture createFurniture = null;

    /// <summary>
    /// The type list window shows one `BuildingIdentityNode` per owned instance of a single master
    /// item.
    /// </summary>
    [Header("おもちゃリスト")]
    /// <summary>
    /// おもちゃリスト
    /// </summary>
    [SerializeField]
    private Window typeListWindow = null;
    /// <summary>
    /// おもちゃリストテキスト
    /// </summary>
    [SerializeField]
    private Text typeListText = null;
    /// <summary>
    /// 同種類の家具ノードのベース
    /// </summary>
    [SerializeField]
    private BuildingIdentityNode buildingIdentityNodeBase = null;
    /// <summary>
    /// 同種類の家具ノードのリスト
    /// </summary>
    private List<BuildingIdentityNode> buildingIdentityNodeList = new List<BuildingIdentityNode>();

    /// <summary>
    /// The house and studio toggles choose which placed items `ClickExecuteRemove` sends back to
    /// inventory. The contest scene uses its own window instead.
    /// </summary>
    [Header("撤去")]
    /// <summary>
    /// 撤去確認ウィンドウ
    /// </summary>
    [SerializeField]
    private Window removeConfirmWindow = null;
    /// <summary>
    /// コンテスト撤去確認ウィンドウ
    /// </summary>
    [SerializeField]
    private Window contestRemoveWindow = null;
    /// <summary>
    /// ハウススタジオトグル
    /// </summary>
    [SerializeField]
    private Toggle houseToggle = null;
    /// <summary>
    /// スタジオトグル
    /// </summary>
    [SerializeField]
    private Toggle studioToggle = null;

    /// <summary>
    /// The filter state is held in the GameObjects themselves. An item of element N or rarity N is
    /// shown only while the first object of the matching array is active. Each array must have at
    /// least one element, because index 0 is always read. The sort objects are only rotated to show
    /// a direction.
    /// </summary>
    [Header("フィルター関係")]
    /// <summary>
    /// フィルターウィンドウ
    /// </summary>
    [SerializeField]
    private Window filterWindow = null;
    /// <summary>
    /// 属性ソートオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] elementSortObjects = null;

    /// <summary>
    /// 属性1オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] element1Objects = null;
    /// <summary>
    /// 属性2オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] element2Objects = null;
    /// <summary>
    /// 属性3オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] element3Objects = null;
    /// <summary>
    /// 属性4オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] element4Objects = null;

    /// <summary>
    /// レアソートオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] rareSortObjects = null;

    /// <summary>
    /// レア1オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] rare1Objects = null;
    /// <summary>
    /// レア2オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] rare2Objects = null;
    /// <summary>
    /// レア3オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject[] rare3Objects = null;
    /// <summary>
    /// アニメーションオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject animationObject = null;
    /// <summary>
    /// MAX魅力オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject maxCharmObject = null;
    /// <summary>
    /// お気に入りオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject favoriteObject = null;

    /// <summary>
    /// 属性のソートを反転しているか
    /// </summary>
    private bool reverseElementSort = false;
    /// <summary>
    /// レアのソートを反転しているか
    /// </summary>
    private bool reverseRareSort = false;


    /// <summary>
    /// Sale nodes use their own scroll and pool. Each node stands for one owned instance, not one
    /// master item.
    /// </summary>
    [Header("売却")]
    /// <summary>
    /// 売却ノードベース
    /// </summary>
    [SerializeField]
    private InventorySaleNode inventorySaleNodeBase = null;
    /// <summary>
    /// 売却ノードリスト
    /// </summary>
    private List<InventorySaleNode> inventorySaleNodeList = new List<InventorySaleNode>();
    /// <summary>
    /// 売却coinテキスト
    /// </summary>
    [SerializeField]
    private Text[] saleCoinTexts = null;

    /// <summary>
    /// Sale confirmation reuses `BuyConfirmNode` through its `InitializeSale` entry point, with its
    /// own separate pool.
    /// </summary>
    [Header("売却確認")]
    /// <summary>
    /// 売却確認ウィンドウ
    /// </summary>
    [SerializeField]
    private Window saleConfirmWindow = null;
    /// <summary>
    /// 売却確認ノードベース
    /// </summary>
    [SerializeField]
    private BuyConfirmNode saleConfirmNodeBase = null;
    /// <summary>
    /// 売却確認ノードリスト
    /// </summary>
    private List<BuyConfirmNode> saleConfirmNodeList = new List<BuyConfirmNode>();

    /// <summary>
    /// 選択している売却リスト
    /// </summary>
    private List<SelectSale> selectSaleList = new List<SelectSale>();

    /// <summary>
    /// `isContest` is set in `Start`. While the box list is in use, `contestThemeWindow` is hidden,
    /// and `isOpenThemeWindow` remembers whether to show it again.
    /// </summary>
    [Header("コンテスト")]
    /// <summary>
    /// コンテスト中フラグ
    /// </summary>
    private bool isContest;
    /// <summary>
    /// ステージのテーマウインドウ
    /// </summary>
    public ContestStageThemeWindow contestThemeWindow;

    /// <summary>
    /// Shown only outside the contest scene. `Start` sets it and `contestObject` to opposite
    /// states.
    /// </summary>
    [SerializeField]
    private GameObject normalObject = null;
    /// <summary>
    /// Shown only in the contest scene.
    /// </summary>
    [SerializeField]
    private GameObject contestObject = null;

    /// <summary>
    /// テーマウインドウを開いていたか
    /// </summary>
    private bool isOpenThemeWindow;

    /// <summary>
    /// These scroll rects are turned off during the main tutorial and back on when it finishes.
    /// </summary>
    [Header("チュートリアル")]
    [SerializeField]
    private ScrollRect listScroll = null;
    [SerializeField]
    private ScrollRect typeScroll = null;


    /// <summary>
    /// Filters are reset before the scene flags are read. `isHouse` and `isContest` only change
    /// here, so later changes of scene are not seen by this instance.
    /// </summary>
    void Start()
    {
        InitializeFilter();
        isHouse = SceneManager.GetActiveScene().name == "House";
        isContest = SceneManager.GetActiveScene().name == "ContestStage";
        normalObject.SetActive(!isContest);
        contestObject.SetActive(isContest);
    }

    public void Open()
    {
        // Frame image i is highlighted when i equals the enum value of `category`. The image order
        // must therefore follow the enum order.
        for (int i = 0, length = catagoryFrameImages.Length; i < length; i++)
        {
            catagoryFrameImages[i].color = category == (MstData.BuildingCategory)i ? frameOnColor : frameOffColor;
        }

        // `Open` always lands in shop mode. Box and sale modes are reached through their own
        // methods afterwards.
        OpenShop();

        headerText.text = Localization.GetText("t26");

        listWindow.openFlag = true;

        // Stopping a running header animation before starting a new one keeps two coroutines from
        // writing the header scale at once when `Open` is called quickly again.
        if (switchingCoroutine != null)
        {
            StopCoroutine(switchingCoroutine);
            switchingCoroutine = null;
        }
        switchingCoroutine = StartCoroutine(UpdateSwitching());

        MainTutorial.SetData(MainTutorial.Phase.SelectPoduct);

    }

    public void Close()
    {
        listWindow.openFlag = false;
        MainTutorial.SetData(MainTutorial.Phase.OpenStorage);
    }

    /// <summary>
    /// Builds the row of type tabs for a category. `checkFunc` returns true for masters that must
    /// be left out, so the tabs match the filter used for the item list.
    /// </summary>
    void CreateTypeNode(MstData.BuildingCategory category, System.Func<MstBuilding, bool> checkFunc = null)
    {
        var mstBuildingList = MstData.GetMstBuildingFromCategory(category);

        // リストから削除
        if (checkFunc != null)
        {
            // Removes from the end backwards so that each `RemoveAt` leaves the indexes still to
            // be visited unchanged.
            for (int i = mstBuildingList.Count - 1; i >= 0; i--)
            {
                if (checkFunc(mstBuildingList[i]))
                {
                    mstBuildingList.RemoveAt(i);
                }
            }
        }

        // タイプ数取得
        List<int> typeList = new List<int>();
        // Collects the distinct `type` values. For example, types 2, 1, 2, 3 give the list 1, 2, 3
        // after the sort.
        for (int i = 0, length = mstBuildingList.Count; i < length; i++)
        {
            if (!typeList.Contains(mstBuildingList[i].type))
            {
                typeList.Add(mstBuildingList[i].type);
            }
        }
			
        typeList.Sort();
        // 対象Typeが無い場合(フィルター次第で起こりうる)、一番低いものにしておく
        if (!typeList.Contains(type) && typeList.Count > 0)
        {
            type = typeList [0];
        }

        // The template is shown only while clones are made and hidden again at the end, so it
        // never shows as a tab itself.
        typeNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = typeList.Count; i < length; i++)
        {
            if (typeNodeList.Count <= i)
            {
                var node = Instantiate<InventoryTypeNode>(typeNodeBase);
                node.transform.SetParent(typeNodeBase.transform.parent, false);
                node.clickAction = ClickTypeNode;
                typeNodeList.Add(node);
            }
            // The first argument is the category shifted to a 1-based number. The last argument
            // marks the tab matching the current `type` as selected.
            typeNodeList[i].Initialize((int)category + 1, typeList[i], typeList[i] == type);
            typeNodeList[i].gameObject.SetActive(true);
        }
        // Tabs beyond the current type count stay in the pool but are hidden, ready for a later
        // call that needs more.
        for (int i = typeList.Count, count = typeNodeList.Count; i < count; i++)
        {
            typeNodeList[i].gameObject.SetActive(false);
        }
        typeNodeBase.gameObject.SetActive(false);
    }


    /// <summary>
    /// The click callback set on each type tab. A click on the already selected type does nothing.
    /// Any other click sets the tutorial phase and rebuilds the whole window.
    /// </summary>
    void ClickTypeNode(int type)
    {
        if (this.type == type)
        {
            return;
        }

        this.type = type;

        MainTutorial.SetData(MainTutorial.Phase.SelectShopFloor);
        Open();
    }

    /// <summary>
    /// Pulses the header over two phases of `timer` seconds each, about 0.5 s in total. The first
    /// phase eases the scale from 1 up to 1.2 and the second eases it back down. Each phase ends by
    /// setting the exact end scale, because the last frame can overshoot `count / timer`.
    /// </summary>
    IEnumerator UpdateSwitching()
    {
        count = 0f;
        while (count < timer)
        {
            count += Time.deltaTime;
            headerText.transform.SetLocalScale(Ease.OutCubic(1f, 1.2f, count / timer));
            yield return null;
        }
        headerText.transform.SetLocalScale(1.2f);

        count = 0f;
        while (count < timer)
        {
            count += Time.deltaTime;
            headerText.transform.SetLocalScale(Ease.InCubic(1.2f, 1f, count / timer));
            yield return null;
        }
        headerText.transform.SetLocalScale(1f);
    }

    /// <summary>
    /// Goes back to the shop view with an empty purchase selection and zeroed cost texts.
    /// </summary>
    public void ClickChange()
    {
        selectShopList.Clear();
        UpdateNeedMoney();
        Open();
    }
    /// <summary>
    /// カテゴリが押された時のコールバック.
    /// </summary>
    public void ClickCategory(int category)
    {
        // A click on the current category is ignored. A new category always starts again from type
        // 1, which `CreateTypeNode` may move to the lowest type available.
        if ((int)this.category == category)
        {
            return;
        }

        MainTutorial.SetData(MainTutorial.Phase.SelectShopWall);
        this.category = (MstData.BuildingCategory)category;
        type = 1;
        Open();
    }

    /// <summary>
    /// Copies the four currency totals from the save data into the header texts. Each mode method
    /// calls this so the header is refreshed after buying or selling.
    /// </summary>
    void DispHeaderCurrency()
    {
        coinText.text = SaveData.Instance.coin.ToString();
        diamondText.text = SaveData.Instance.diamond.ToString();
        padPointText.text = SaveData.Instance.padPoint.ToString();
        stageStarText.text = SaveData.Instance.puzzleStar.ToString();
    }

    /// <summary>
    /// ショップの状態生成
    /// </summary>
    public void OpenShop()
    {
        // Switches the footers and scrolls to shop mode before the list is filled.
        shopFooterObject.SetActive(true);
        boxFooterObject.SetActive(false);
        saleFooterObject.SetActive(false);
        normalScroll.SetActive(true);
        saleScroll.SetActive(false);

        var mstBuildingList = MstData.GetMstBuildingFromCategoryAndType(category, type);
        for (int i = mstBuildingList.Count - 1; i >= 0; i--)
        {
            // A master is hidden from the shop when the element or rarity filter excludes it, when
            // its `releaseLv` is negative, or when the animation filter is on and the item is not
            // animated.
            if (CheckCommonFilter(mstBuildingList[i]) || mstBuildingList[i].releaseLv < 0 || CheckShopFilter(mstBuildingList[i]))
            {
                mstBuildingList.RemoveAt(i);
            }
        }

        CreateTypeNode(category, (mst) => {
            return CheckCommonFilter(mst) || mst.releaseLv < 0 || CheckShopFilter(mst);
        });

        UpdateNeedMoney();
        DispHeaderCurrency();

        Sort(mstBuildingList);
        int count = 0;
        inventoryNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = mstBuildingList.Count; i < length; i++)
        {
            if (inventoryNodeList.Count <= count)
            {
                var node = Instantiate<InventoryNode>(inventoryNodeBase);
                node.transform.SetParent(inventoryNodeBase.transform.parent, false);
                inventoryNodeList.Add(node);
            }
            // A node is initialized with the master, the owned count and the category. Any earlier
            // selection for that master is then replayed with `ClickPlus`, so picked counts
            // survive a filter or tab change.
            inventoryNodeList[count].InitializeShop(mstBuildingList[i], SaveData.Instance.GetBuildingPossesionNum(mstBuildingList[i].id), category);
            inventoryNodeList[count].gameObject.SetActive(true);

            var selectShop = GetSelectShop(mstBuildingList[i].id);
            if (selectShop != null)
            {
                inventoryNodeList[count].ClickPlus(selectShop.count, false);
            }

            count++;
        }
        // Hides pooled nodes left over from a longer earlier list.
        for (int i = count, length = inventoryNodeList.Count; i < length; i++)
        {
            inventoryNodeList[i].gameObject.SetActive(false);
        }
        inventoryNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the pending purchase for a master id, or returns null when nothing is selected for it.
    /// It matches on id and not on object reference.
    /// </summary>
    SelectShop GetSelectShop(int mstId)
    {
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            if (selectShopList[i].mstBuilding.id == mstId)
            {
                return selectShopList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ボックスの状態生成
    /// </summary>
    public void OpenBox()
    {
        // Box mode lists only masters the player owns at least one instance of. Pending shop
        // selections are cleared, so leaving the shop discards them.
        shopFooterObject.SetActive(false);
        boxFooterObject.SetActive(true);
        saleFooterObject.SetActive(false);
        normalScroll.SetActive(true);
        saleScroll.SetActive(false);

        var mstBuildingList = MstData.GetMstBuildingFromCategoryAndType(category, type);
        for (int i = mstBuildingList.Count - 1; i >= 0; i--)
        {
            // Only the element and rarity filter applies to the box. Release level and the
            // animation filter do not.
            if (CheckCommonFilter(mstBuildingList[i]))
            {
                mstBuildingList.RemoveAt(i);
            }
        }
        
        CreateTypeNode(category, (mst) => {
            return CheckCommonFilter(mst);
        });

        DispHeaderCurrency();

        selectShopList.Clear();
        UpdateNeedMoney();

        Sort(mstBuildingList);
        int count = 0;
        inventoryNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = mstBuildingList.Count; i < length; i++)
        {
            var userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuildingList[i].id);

            // A master is skipped when nothing is owned or when the max-charm or favourite filter
            // excludes all of its owned instances.
            if (userBuildingList.Count == 0 || CheckBoxFilter(userBuildingList))
            {
                continue;
            }

            if (inventoryNodeList.Count <= count)
            {
                var node = Instantiate<InventoryNode>(inventoryNodeBase);
                node.transform.SetParent(inventoryNodeBase.transform.parent, false);
                inventoryNodeList.Add(node);
            }
            // The node receives the number of owned instances, in every use state, and the contest
            // flag.
            inventoryNodeList[count].InitializeBox(mstBuildingList[i], userBuildingList.Count, category, isContest);
            inventoryNodeList[count].gameObject.SetActive(true);
            count++;
        }
        for (int i = count, length = inventoryNodeList.Count; i < length; i++)
        {
            inventoryNodeList[i].gameObject.SetActive(false);
        }
        inventoryNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// リストからの購入決定
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    /// <param name="count">Count.</param>
    public void ClickPlus(MstBuilding mstBuilding, int count)
    {
        // Stores the new total count for a master, not an increment. Entries are matched by
        // reference, so the same `MstBuilding` object used when the entry was added must be
        // passed. A count of 0 removes the entry, and a master not yet listed is appended, even
        // with a count of 0.
        bool isAdd = false;
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            if (object.ReferenceEquals(selectShopList[i].mstBuilding, mstBuilding))
            {
                selectShopList[i].count = count;
                if (selectShopList[i].count == 0)
                {
                    selectShopList.RemoveAt(i);
                }
                isAdd = true;
                break;
            }
        }
        if (!isAdd)
        {
            SelectShop selectShop = new SelectShop();
            selectShop.mstBuilding = mstBuilding;
            selectShop.count = count;
            selectShopList.Add(selectShop);
        }

        // Recomputes the cost texts after every change so the footer totals stay in step with
        // `selectShopList`.
        UpdateNeedMoney();

        // During the tutorial, selecting certain master ids moves the tutorial on to its next
        // phase.
        if (MainTutorial.IsTutorial)
        {
            switch (mstBuilding.id)
            {
                case 1: MainTutorial.SetData(MainTutorial.Phase.TouchShopInterior); break;
                case 241: MainTutorial.SetData(MainTutorial.Phase.TouchShopFloor); break;
                case 243: MainTutorial.SetData(MainTutorial.Phase.OpenInventoryConfirm); break;
            }
        }
    }

    void UpdateNeedMoney()
    {
        // Totals the cost per money type. `moneyType` must be between 0 and 3. For example, two
        // entries of type 0 costing 100 × 2 and 50 × 1 give 250 in slot 0 and 0 in the other
        // slots.
        int[] needMoney = new int[4];
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            needMoney[selectShopList[i].mstBuilding.moneyType] += selectShopList[i].mstBuilding.money * selectShopList[i].count;
        }
        for(int i = 0, length = needMoney.Length; i < length; i++)
        {
            needMoneyTexts[i].text = needMoney[i].ToString();
        }

    }

    /// <summary>
    /// Returns the selected count for a master id, or 0 when it is not selected.
    /// </summary>
    int CheckSelectShop(int id)
    {
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            if (selectShopList[i].mstBuilding.id == id)
            {
                return selectShopList[i].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts every save-data building whose `itemNo` equals `id`, whatever its use state.
    /// </summary>
    int CheckGetBuildingItemNo(int id)
    {
        int buildingNum = 0;

        List<UserBuildingData> userBuildingList = SaveData.Instance.UserBuilding.data;

        for (int i = 0, length = userBuildingList.Count; i < length; i++)
        {
            // 道具IDが一致していればカウント
            if (userBuildingList[i].itemNo == id)
            {
                buildingNum++;
            }
        }

        return buildingNum;
    }

    /// <summary>
    /// 購入確認ウィンドウをオープン(開く).
    /// </summary>
    public void OpenConfirm()
    {
        // 選択リストに何も入っていなければreturnして終り.
        if (selectShopList.Count == 0)
        {
            return;
        }

        // The totals are copied from the footer texts, so `UpdateNeedMoney` must have run after
        // the last selection change.
        for (int i = 0, length = needMoneyTexts.Length; i < length; i++)
        {
            buyConfirmMoneyTexts[i].text = needMoneyTexts[i].text;
        }

        buyConfirmNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            if (buyConfirmNodeList.Count <= i)
            {
                var node = Instantiate<BuyConfirmNode>(buyConfirmNodeBase);
                node.transform.SetParent(buyConfirmNodeBase.transform.parent, false);
                buyConfirmNodeList.Add(node);
            }
            // One confirm row per pending purchase, in the order items were selected.
            buyConfirmNodeList[i].InitializeShop(selectShopList[i].mstBuilding, selectShopList[i].count);
            buyConfirmNodeList[i].gameObject.SetActive(true);
        }
        for (int i = selectShopList.Count, length = buyConfirmNodeList.Count; i < length; i++)
        {
            buyConfirmNodeList[i].gameObject.SetActive(false);
        }
        buyConfirmNodeBase.gameObject.SetActive(false);

        buyConfirmWindow.openFlag = true;

        // チュートリアル管理をアイテム購入に設定
        MainTutorial.SetData(MainTutorial.Phase.BuyItem);
    }

    /// <summary>
    /// 選択リセット
    /// </summary>
    public void ClickSelectReset()
    {
        selectShopList.Clear();
        UpdateNeedMoney();
        OpenShop();
    }

    /// <summary>
    /// 購入を実行する
    /// </summary>
    public void ClickBuy()
    {
        // Recomputes the totals from the selection instead of parsing the texts. When
        // `CheckCurrency` returns true, the method stops and nothing is bought.
        int[] needMoney = new int[4];
        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            needMoney[selectShopList[i].mstBuilding.moneyType] += selectShopList[i].mstBuilding.money * selectShopList[i].count;
        }
        if (lackWindow.CheckCurrency(needMoney[0], needMoney[1], needMoney[2], needMoney[3]))
        {
            return;
        }

        for (int i = 0, length = selectShopList.Count; i < length; i++)
        {
            // One buy call per selected master, with the unit price times the count as the total.
            // For example, 3 items at 40 give 120.
            BuyManager.BuyItem(
                BuyManager.Category.Building,
                selectShopList[i].mstBuilding.id,
                selectShopList[i].count,
                (BuyManager.CurrencyType)selectShopList[i].mstBuilding.moneyType,
                selectShopList[i].mstBuilding.money * selectShopList[i].count, true
            );
        }
        SoundManager.PlaySe("BuyShop", false);
        // The window is closed and the selection cleared before `OpenShop`. The rebuilt list then
        // shows new owned counts and no carried-over picks.
        buyConfirmWindow.openFlag = false;
        selectShopList.Clear();
        OpenShop();

        // チュートリアル管理をインベントリを閉じる区間に設定
        MainTutorial.SetData(MainTutorial.Phase.CloseInventory);
    }

    /// <summary>
    /// ショップでの選択インフォ反映
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    /// <param name="selectCount">Select count.</param>
    public void ClickInfo(MstBuilding mstBuilding, int selectCount)
    {
        // Fills the detail window for one master and stores the state that the detail plus and OK
        // buttons use. Rarity marker i is shown when `rare` is greater than i, so rare 2 shows the
        // first two markers.
        this.mstBuilding = mstBuilding;
        shopDetailNameText.text = Localization.GetText(mstBuilding.name);
        shopDetailIconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        for (int i = 0, length = shopDetailRares.Length; i < length; i++)
        {
            shopDetailRares[i].SetActive(mstBuilding.rare > i);
        }
        shopDetailCharmText.text = mstBuilding.charm.ToString();
        shopDetailElementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
        Sprite currencyIcon = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
        for (int i = 0, length = currencyImages.Length; i < length; i++)
        {
            currencyImages[i].sprite = currencyIcon;
        }
        priceText.text = mstBuilding.money.ToString();
        this.selectCount = selectCount;
        selectText.text = selectCount.ToString();
        // The shown cost is the selected count times the unit price, in the item's currency.
        needMoneyText.text = (selectCount * mstBuilding.money).ToString();
        possesion = SaveData.Instance.GetBuildingPossesionNum(mstBuilding.id);
        shopDetailWindow.openFlag = true;
    }

    /// <summary>
    /// ショップ詳細での個数選択
    /// </summary>
    /// <param name="add">Add.</param>
    public void ClickPlus(int add)
    {
        // Clamps the detail count to the range from 0 to the limit minus the number owned.
        // Interior items use the wall-and-floor limit and other categories use the building limit.
        // For example, with a limit of 10, 3 owned and a count of 6, pressing +2 gives 8, which is
        // clamped to 7.
        selectCount += add;
        if (selectCount < 0)
        {
            selectCount = 0;
        }
        int limit = 0;
        if (category != MstData.BuildingCategory.Interior)
        {
            limit = MstData.MaxPossesionBuilding;
        }
        else
        {
            limit = MstData.MaxPossesionWallAndFloor;
        }
        if (selectCount + possesion > limit)
        {
            selectCount = limit - possesion;
        }

        selectText.text = selectCount.ToString();
        needMoneyText.text = (selectCount * mstBuilding.money).ToString();
    }

    /// <summary>
    /// ショップ詳細決定
    /// </summary>
    public void ClickShopCountOK()
    {
        // Every node showing this master is re-initialized with the stored owned count and then
        // given the chosen count, which brings the list node in line with the detail window.
        for (int i = 0, length = inventoryNodeList.Count; i < length; i++)
        {
            if (inventoryNodeList[i].mstBuilding.id == mstBuilding.id)
            {
                inventoryNodeList[i].InitializeShop(mstBuilding, possesion, category);
                inventoryNodeList[i].ClickPlus(selectCount);
            }
        }

        shopDetailWindow.openFlag = false;
    }

    /// <summary>
    /// ボックスの中の同じタイプの家具を選択した時
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    /// <param name="userBuilding">User building.</param>
    public void ClickIdentityNode(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        // Null input does nothing. Outside contests, an item in inventory is placed and the lists
        // are closed. A placed item is taken back. Items placed in the other scene type only have
        // their flag reset to inventory, because their objects are not in this scene.
        if (mstBuilding == null || userBuilding == null)
        {
            return;
        }

        if (!isContest)
        {
            if (userBuilding.useFlag == (int)UseFlag.Inventory)
            {
                createFurniture.Create(mstBuilding, userBuilding, false, false);
                listWindow.openFlag = false;
                typeListWindow.openFlag = false;
            }
            else
            {
                // 取り出し
                if ((isHouse && userBuilding.useFlag == (int)UseFlag.House) || (!isHouse && userBuilding.useFlag == (int)UseFlag.Studio))
                {
                    createFurniture.DeleteFurniture(mstBuilding, userBuilding);
                }
                else
                {
                    userBuilding.useFlag = (int)UseFlag.Inventory;
                }

                OpenBox();
                ClickNode(mstBuilding);
            }
        }
        //コンテスト
        else
        {
            // In contests, an item already selected for the theme is removed. Otherwise it is
            // placed only when the theme window reports a free toy slot. The theme window's
            // visibility is saved in `isOpenThemeWindow` before it is hidden, for
            // `OpenFromFurniture` to restore.
            if (contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding))
            {
                createFurniture.DeleteFurniture(mstBuilding, userBuilding);
                OpenBox();
                ClickNode(mstBuilding);
            }
            else
            {
                //おもちゃに空きがない場合はコンテストに出さない
                if (!contestThemeWindow.IsEmptyToy())
                {
                    return;
                }

                // ここより下がコンテストの配置
                createFurniture.Create(mstBuilding, userBuilding, false, false);
                isOpenThemeWindow = contestThemeWindow.openFlag;
                contestThemeWindow.openFlag = false;
                listWindow.openFlag = false;
                typeListWindow.openFlag = false;
            }
        }
    }

    /// <summary>
    /// 家具削除時の動作、家具にて開く
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    public void OpenFromFurniture(MstBuilding mstBuilding)
    {
        // Reopens the window, which resets it to shop mode, and then shows the identity list for
        // the master whose furniture was just removed.
        Open();
        ClickNode(mstBuilding);
        if (isContest)
        {
            contestThemeWindow.openFlag = isOpenThemeWindow;
        }
    }

    /// <summary>
    /// 撤去画面戻る
    /// </summary>
    public void OpenFromSelectBack()
    {
        // Like `OpenFromFurniture` but without opening an item list. In contests it restores the
        // theme window state saved earlier.
        Open();
        if (isContest)
        {
            contestThemeWindow.openFlag = isOpenThemeWindow;
        }
    }

    /// <summary>
    /// ボックスの中の同じタイプを選択ウィンドウを開く
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    public void ClickNode(MstBuilding mstBuilding)
    {
        // Interior items such as walls and floors are not chosen one by one. The master goes
        // straight to `SetBack` and the list window closes.
        if (category == MstData.BuildingCategory.Interior)
        {
            createFurniture.SetBack(mstBuilding);
            if (isContest)
            {
                isOpenThemeWindow = contestThemeWindow.openFlag;
                contestThemeWindow.openFlag = false;
            }
            listWindow.openFlag = false;
            return;
        }

        typeListText.text = Localization.GetText(mstBuilding.name);
        var spriteBuilding = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding.id);
        var userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuilding.id);
        buildingIdentityNodeBase.gameObject.SetActive(true);
        // One identity node per owned instance, reusing the pool the same way as the other lists.
        for (int i = 0, length = userBuildingList.Count; i < length; i++)
        {
            if (buildingIdentityNodeList.Count <= i)
            {
                var node = Instantiate<BuildingIdentityNode>(buildingIdentityNodeBase);
                node.transform.SetParent(buildingIdentityNodeBase.transform.parent, false);
                buildingIdentityNodeList.Add(node);
            }
            buildingIdentityNodeList[i].Initialize(mstBuilding, userBuildingList[i], spriteBuilding, isContest);
            buildingIdentityNodeList[i].gameObject.SetActive(true);
        }
        for (int i = userBuildingList.Count, length = buildingIdentityNodeList.Count; i < length; i++)
        {
            buildingIdentityNodeList[i].gameObject.SetActive(false);
        }
        buildingIdentityNodeBase.gameObject.SetActive(false);

        typeListWindow.openFlag = true;
    }

    /// <summary>
    /// リストを閉じる
    /// </summary>
    public void CloseTypeList()
    {
        // Goes back from the identity list to the box view, which is rebuilt so any change in use
        // state shows.
        typeListWindow.openFlag = false;
        OpenBox();
    }

    /// <summary>
    /// 撤去確認ウィンドウ
    /// </summary>
    public void ClickRemove()
    {
        // コンテスト撤去確認ウィンドウを開く.
        if (isContest)
        {
            // Contests use their own removal confirmation with no house or studio choice.
            contestRemoveWindow.openFlag = true;
            return;
        }

        // Preselects only the toggle for the current scene type.
        houseToggle.isOn = isHouse;
        studioToggle.isOn = !isHouse;
        removeConfirmWindow.openFlag = true;
    }

    /// <summary>
    /// 撤去を実行する
    /// </summary>
    public void ClickExecuteRemove()
    {
        if (!isContest)
        {
            // With both toggles off, nothing is removed and the confirm window stays open.
            if (!houseToggle.isOn && !studioToggle.isOn)
            {
                return;
            }

            var userBuildingList = SaveData.Instance.UserBuilding.data;
            for (int i = 0, length = userBuildingList.Count; i < length; i++)
            {
                // Every matching building goes back to inventory. Only those placed in the scene
                // type currently loaded also have their objects deleted here.
                if ((houseToggle.isOn && userBuildingList[i].useFlag == (int)UseFlag.House) || (studioToggle.isOn && userBuildingList[i].useFlag == (int)UseFlag.Studio))
                {
                    userBuildingList[i].useFlag = (int)UseFlag.Inventory;
                    if ((isHouse && houseToggle.isOn) || (!isHouse && studioToggle.isOn))
                    {
                        var mst = MstData.GetMstBuilding(userBuildingList[i].itemNo);
                        createFurniture.DeleteFurniture(mst, userBuildingList[i]);
                    }
                }
            }
            // Saving happens once after the loop, not once per item.
            SaveData.Instance.SaveBuildingData(false);
        }
        // コンテスト撤去
        else
        {
            createFurniture.DeleteAllFurniture();
        }

        // The box list is rebuilt and both removal windows are closed in either mode.
        OpenBox();

        contestRemoveWindow.openFlag = false;
        removeConfirmWindow.openFlag = false;
    }

    /// <summary>
    /// フィルターリセット
    /// </summary>
    void InitializeFilter()
    {
        // 属性は全部表示
        SetSortObject(false, elementSortObjects);
        // Sets the sort arrows to the not-reversed angle, shows every element and rarity, and
        // turns off the animation, max-charm and favourite filters. It runs from `Start`. The
        // `reverse` flags are left as they are.
        SetActive(true, element1Objects);
        SetActive(true, element2Objects);
        SetActive(true, element3Objects);
        SetActive(true, element4Objects);
        // レアは全部表示
        SetSortObject(false, rareSortObjects);
        SetActive(true, rare1Objects);
        SetActive(true, rare2Objects);
        SetActive(true, rare3Objects);
        // その他フィルター解除
        SetActive(false, animationObject);
        SetActive(false, maxCharmObject);
        SetActive(false, favoriteObject);
    }

    /// <summary>
    /// フィルターウィンドウを開く.
    /// </summary>
    public void OpenFilter()
    {
        // The filter window cannot be opened during the main tutorial.
        if (MainTutorial.IsTutorial)
        {
            return;
        }

        filterWindow.openFlag = true;

    }

    /// <summary>
    /// フィルターウィンドウを閉じる.
    /// </summary>
    public void CloseFilter()
    {
        // Closing the filter always rebuilds the shop list with the new filter state.
        filterWindow.openFlag = false;
        OpenShop();

    }

    /// <summary>
    /// 属性系の反転を行う.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ClickElement(int id)
    {
        // Ids 1 to 4 flip the matching element group. Any other id does nothing.
        switch (id)
        {
            case 1: ReverceActive(element1Objects); break;
            case 2: ReverceActive(element2Objects); break;
            case 3: ReverceActive(element3Objects); break;
            case 4: ReverceActive(element4Objects); break;
        }
    }

    /// <summary>
    /// レア系の反転を行う.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void ClickRare(int id)
    {
        // Ids 1 to 3 flip the matching rarity group. Any other id does nothing.
        switch (id)
        {
            case 1: ReverceActive(rare1Objects); break;
            case 2: ReverceActive(rare2Objects); break;
            case 3: ReverceActive(rare3Objects); break;
        }
    }

    /// <summary>
    /// オブジェクトの有効の反転を行う.
    /// </summary>
    /// <param name="gameobjects">Gameobjects.</param>
    void ReverceActive(params GameObject[] gameobjects)
    {
        // The new state comes from the first object only and is applied to all of them, which
        // keeps a group in step even if its members had drifted apart.
        bool active = !gameobjects[0].activeSelf;
        SetActive(active, gameobjects);
    }

    /// <summary>
    /// オブジェクトの有効無効設定を行う.
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    /// <param name="gameobjects">Gameobjects.</param>
    void SetActive(bool active, params GameObject[] gameobjects)
    {
        for (int i = 0, length = gameobjects.Length; i < length; i++)
        {
            gameobjects[i].SetActive(active);
        }
    }

    /// <summary>
    /// 属性反転クリック.
    /// </summary>
    public void ClickElementSort()
    {
        // Flips the stored direction and turns the arrows. The `Sort` method itself orders by id
        // in every case.
        reverseElementSort = !reverseElementSort;
        SetSortObject(reverseElementSort, elementSortObjects);
    }

    /// <summary>
    /// 回転オブジェクトの反転
    /// </summary>
    /// <param name="active">If set to <c>true</c> active.</param>
    /// <param name="gameobjects">Gameobjects.</param>
    void SetSortObject(bool active, params GameObject[] gameobjects)
    {
        // true gives 0 degrees and false gives 180 degrees about Z.
        for (int i = 0, length = gameobjects.Length; i < length; i++)
        {
            gameobjects[i].transform.SetLocalEulerAnglesZ(active ? 0 : 180f);
        }
    }

    /// <summary>
    /// レア反転クリック.
    /// </summary>
    public void ClickRareSort()
    {
        reverseRareSort = !reverseRareSort;
        SetSortObject(reverseRareSort, rareSortObjects);
    }

    /// <summary>
    /// アニメーションクリック.
    /// </summary>
    public void ClickAnimation()
    {
        ReverceActive(animationObject);
    }

    /// <summary>
    /// MAX魅力クリック.
    /// </summary>
    public void ClickMaxCharm()
    {
        ReverceActive(maxCharmObject);
    }

    /// <summary>
    /// お気に入りクリック.
    /// </summary>
    public void ClickFavorite()
    {
        ReverceActive(favoriteObject);
    }

    /// <summary>
    /// ソート関係
    /// </summary>
    /// <param name="list">List.</param>
    void Sort(List<MstBuilding> list)
    {
        // Orders masters by id, ascending. For example, ids 243, 1, 241 become 1, 241, 243.
        list.Sort((a, b) =>
        {
            if (a.id < b.id)
            {
                return -1;
            }

            if (a.id > b.id)
            {
                return 1;
            }

            return 0;
        });

    }

    /// <summary>
    /// 共通のフィルタリング
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    bool CheckCommonFilter(MstBuilding mstBuilding)
    {
        // Returns true when the master must be hidden. That happens when its element (1 to 4) or
        // rarity (1 to 3) group is turned off. Element or rarity values outside these ranges are
        // never hidden.
        return (mstBuilding.element == 1 && !element1Objects[0].activeSelf) ||
            (mstBuilding.element == 2 && !element2Objects[0].activeSelf) ||
            (mstBuilding.element == 3 && !element3Objects[0].activeSelf) ||
            (mstBuilding.element == 4 && !element4Objects[0].activeSelf) ||
            (mstBuilding.rare == 1 && !rare1Objects[0].activeSelf) ||
            (mstBuilding.rare == 2 && !rare2Objects[0].activeSelf) ||
            (mstBuilding.rare == 3 && !rare3Objects[0].activeSelf);

    }

    /// <summary>
    /// ショッピング画面でのフィルタリング 
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    bool CheckShopFilter(MstBuilding mstBuilding)
    {
        // True hides the item: the animation filter is on and the master is not an animated item.
        return animationObject.activeSelf && !MstData.CheckAnimationFurniture(mstBuilding);
    }

    /// <summary>
    /// ボックスでのフィルタリング
    /// </summary>
    /// <returns><c>true</c>, if box filter was checked, <c>false</c> otherwise.</returns>
    /// <param name="list">List.</param>
    bool CheckBoxFilter(List<UserBuildingData> list)
    {
        // True hides the master. An active filter starts as unmet and becomes met when any owned
        // instance passes it, which is charm at `MaxCharm` or above, or the favourite flag set to
        // 1. For example, with only max-charm on and no instance at `MaxCharm`, the result is
        // true.
        bool maxCheck = !maxCharmObject.activeSelf;
        bool favoriteCheck = !favoriteObject.activeSelf;

        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (list[i].charm >= MstData.MaxCharm)
            {
                maxCheck = true;
            }

            if (list[i].favorite == 1)
            {
                favoriteCheck = true;
            }

            // Stops early once both filters are met, since more instances cannot change the
            // result.
            if (maxCheck && favoriteCheck)
            {
                break;
            }
        }

        return !maxCheck || !favoriteCheck;
    }

    /// <summary>
    /// 売却の状態生成
    /// </summary>
    void OpenSale()
    {
        // Sale mode always switches to the toy category and only offers masters with money type 0.
        // It keeps the current `type`, which `CreateTypeNode` may move.
        category = MstData.BuildingCategory.Toy;
        shopFooterObject.SetActive(false);
        boxFooterObject.SetActive(false);
        saleFooterObject.SetActive(true);
        normalScroll.SetActive(false);
        saleScroll.SetActive(true);

        // Any earlier sale selection is dropped and the coin total reset, because the rebuilt
        // nodes start unselected.
        DispHeaderCurrency();
        selectSaleList.Clear();
        SetSaleCoin(0);
        var mstBuildingList = MstData.GetMstBuildingFromCategoryAndType(category, type);
        for (int i = mstBuildingList.Count - 1; i >= 0; i--)
        {
            if (CheckCommonFilter(mstBuildingList[i]) || mstBuildingList[i].moneyType != 0)
            {
                mstBuildingList.RemoveAt(i);
            }
        }

        CreateTypeNode(category, (mst) => {
            return CheckCommonFilter(mst) || mst.moneyType != 0;
        });

        Sort(mstBuildingList);
        int count = 0;
        inventorySaleNodeBase.gameObject.SetActive(true);
        for (int indexMstBuilding = 0, mstLength = mstBuildingList.Count; indexMstBuilding < mstLength; indexMstBuilding++)
        {
            if (CheckCommonFilter(mstBuildingList[indexMstBuilding]) || mstBuildingList[indexMstBuilding].moneyType != 0)
            {
                continue;
            }
            var userBuildingList = SaveData.Instance.GetUserBuildingDataList(mstBuildingList[indexMstBuilding].id);

            if (userBuildingList.Count == 0)
            {
                continue;
            }

            // Only instances currently in inventory are listed. Placed ones are skipped, so each
            // sale node is one instance that can be sold.
            for (int indexUserBuilding = 0, userLength = userBuildingList.Count; indexUserBuilding < userLength; indexUserBuilding++)
            {
                if (userBuildingList[indexUserBuilding].useFlag != (int)UseFlag.Inventory)
                {
                    continue;
                }

                if (inventorySaleNodeList.Count <= count)
                {
                    var node = Instantiate<InventorySaleNode>(inventorySaleNodeBase);
                    node.transform.SetParent(inventorySaleNodeBase.transform.parent, false);
                    inventorySaleNodeList.Add(node);
                }
                inventorySaleNodeList[count].Initialize(mstBuildingList[indexMstBuilding], userBuildingList[indexUserBuilding]);
                inventorySaleNodeList[count].gameObject.SetActive(true);
                count++;
            }
        }
        for (int i = count, length = inventorySaleNodeList.Count; i < length; i++)
        {
            inventorySaleNodeList[i].gameObject.SetActive(false);
        }
        inventorySaleNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// 売却coinを反映する。
    /// </summary>
    /// <param name="coin">Coin.</param>
    void SetSaleCoin(int coin)
    {

        // Writes the same total into every sale coin text.
        for (int i = 0, length = saleCoinTexts.Length; i < length; i++)
        {
            saleCoinTexts[i].text = coin.ToString();
        }
    }

    /// <summary>
    /// 選択売却リセット
    /// </summary>
    public void ClickResetSale()
    {
        selectSaleList.Clear();
        OpenSale();

    }

    /// <summary>
    /// ノードがクリックされたら、選択されたか否か
    /// </summary>
    /// <param name="mstBuilding">Mst building.</param>
    /// <param name="userBuilding">User building.</param>
    /// <param name="isSelect">If set to <c>true</c> is select.</param>
    public void ClickSaleNode(MstBuilding mstBuilding, UserBuildingData userBuilding, bool isSelect)
    {
        // Selecting adds a new master and instance pair. Deselecting removes the first pair with
        // the same two references. The total is then recomputed from scratch. For example,
        // selected items with sale prices 10 and 30 show 40.
        if (isSelect)
        {
            selectSaleList.Add(new SelectSale(mstBuilding, userBuilding));
        }
        else
        {
            for (int i = 0, length = selectSaleList.Count; i < length; i++)
            {
                if (object.ReferenceEquals(selectSaleList[i].mstBuilding, mstBuilding) && object.ReferenceEquals(selectSaleList[i].userBuilding, userBuilding))
                {
                    selectSaleList.RemoveAt(i);
                    break;
                }
            }
        }
        // coin取得
        int coin = 0;
        for (int i = 0, length = selectSaleList.Count; i < length; i++)
        {
            coin += selectSaleList[i].mstBuilding.salePrice;
        }
        SetSaleCoin(coin);
    }

    /// <summary>
    /// 売却ボタンクリック
    /// </summary>
    public void ClickSale()
    {
        // With nothing selected, the confirm window is not opened.
        if (selectSaleList.Count == 0)
        {
            return;
        }

        saleConfirmNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = selectSaleList.Count; i < length; i++)
        {
            if (saleConfirmNodeList.Count <= i)
            {
                var node = Instantiate<BuyConfirmNode>(saleConfirmNodeBase);
                node.transform.SetParent(saleConfirmNodeBase.transform.parent, false);
                saleConfirmNodeList.Add(node);
            }
            // One confirm row per selected instance, so two copies of the same master give two
            // rows.
            saleConfirmNodeList[i].InitializeSale(selectSaleList[i].mstBuilding);
            saleConfirmNodeList[i].gameObject.SetActive(true);
        }
        for (int i = selectSaleList.Count, length = saleConfirmNodeList.Count; i < length; i++)
        {
            saleConfirmNodeList[i].gameObject.SetActive(false);
        }
        saleConfirmNodeBase.gameObject.SetActive(false);

        saleConfirmWindow.openFlag = true;
    }

    /// <summary>
    /// 売却決定クリック
    /// </summary>
    public void ClickConfirmSale()
    {
        // Each selected instance is handed back to the save data and its sale price added. The
        // coins are credited in one step after the loop, and the list is then rebuilt so sold
        // instances disappear.
        int coin = 0;
        for (int i = 0, length = selectSaleList.Count; i < length; i++)
        {
            SaveData.Instance.RelinquishBuilding(selectSaleList[i].userBuilding);
            coin += selectSaleList[i].mstBuilding.salePrice;
        }
        SaveData.Instance.coin += coin;
        selectSaleList.Clear();
        OpenSale();
        saleConfirmWindow.openFlag = false;
    }

    public void InitializeMainTutorial()
    {
        // Stops scrolling during the tutorial so the list positions stay where the tutorial
        // expects them.
        listScroll.enabled = false;
        typeScroll.enabled = false;
    }

    public void FinishMainTutorial()
    {
        // Scrolling is allowed again once the tutorial is done.
        listScroll.enabled = true;
        typeScroll.enabled = true;
    }

    /// <summary>
    /// A pending purchase: one entry per master, holding the absolute selected count.
    /// </summary>
    private class SelectShop
    {
        /// <summary>
        /// 家具mst
        /// </summary>
        public MstBuilding mstBuilding;
        /// <summary>
        /// 選択数
        /// </summary>
        public int count;
    }

    /// <summary>
    /// A pending sale: one owned instance together with its master, whose `salePrice` is used for
    /// the totals.
    /// </summary>
    private class SelectSale
    {
        /// <summary>
        /// 家具マスタ
        /// </summary>
        public MstBuilding mstBuilding;
        /// <summary>
        /// 家具ユーザーデータ
        /// </summary>
        public UserBuildingData userBuilding;

        public SelectSale(MstBuilding mstBuilding, UserBuildingData userBuilding)
        {
            this.mstBuilding = mstBuilding;
            this.userBuilding = userBuilding;
        }
    }
}
