/*
 * Runs the contest stage-setup screen, where the player picks cats, toys and a wall and floor for
 * one contest. Initialize must run first for each contest: it stores the contest, looks up its
 * element bonus and sizes the cat and building slot nodes. It also rebuilds a pool of hidden cat
 * objects, one per cat slot. Cats are toggled on and off the stage through CatPlacementFunc, while
 * buildings and backgrounds arrive through AddSelectBuilding, RemoveSelectBuilding and UpdateBack.
 * The two selection lists are mirrored into the slot nodes by UpdateCatNode and
 * UpdateBuildingNode. ExecuteRecommend scores the player's own cats and buildings, sorts them by
 * charm and fills the stage with the best ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContestStageThemeWindow : MonoBehaviour
{
    [SerializeField]
    Window themeWindow = null;
    [SerializeField]
    Text[] stageElementTexts = null;
    [SerializeField]
    Text stageCatText = null;
    [SerializeField]
    Text stageBuildingText = null;
    [SerializeField]
    ContestStageNode wallNode = null;
    [SerializeField]
    ContestStageNode floorNode = null;
    [SerializeField]
    ContestStageNode catNodeBase = null;
    [SerializeField]
    ContestStageNode buildingNodeBase = null;
    [SerializeField]
    CatVisualDictionaryWindow catVisualDictionaryWindow = null;
    [SerializeField]
    CatManager catBase = null;
    [SerializeField]
    StorageWindow storageWindow = null;
    [SerializeField]
    EmptyCollision emptyCollision = null;

	/// <summary>
	/// Forwards to themeWindow.openFlag and keeps no state of its own.
	/// </summary>
	public bool openFlag
    {
		set {
			themeWindow.openFlag = value;
		}
        get {
            return themeWindow.openFlag;
        }
    }

    /// <summary>
    /// Set by Initialize; most methods dereference it, so they need Initialize to have run first.
    /// </summary>
    public MstContest mstContest = null;

    /// <summary>
    /// Looked up from the contest category in Initialize, then passed to the slot nodes and used in
    /// recommendation scoring.
    /// </summary>
    ElementBonus bonus = null;
    /// <summary>
    /// Slot node pools cloned from the base nodes and reused across contests; only the first N
    /// entries are active, where N is the contest's cat or building count.
    /// </summary>
    List<ContestStageNode> catNodeList = new List<ContestStageNode>();
    List<ContestStageNode> buildingNodeList = new List<ContestStageNode>();
    /// <summary>
    /// Pool of stage cats, one per cat slot, destroyed and recreated by each Initialize; an active
    /// object means that slot holds a placed cat.
    /// </summary>
    List<CatManager> catList = new List<CatManager>();
    /// <summary>
    /// Entry i is displayed in cat node i, so removing an entry shifts every later cat one node to
    /// the left.
    /// </summary>
    public List<SelectCat> selectCatList = new List<SelectCat>();
    public List<SelectBuilding> selectBuildingList = new List<SelectBuilding>();
    /// <summary>
    /// Set by UpdateBack; null means no wall or floor is chosen.
    /// </summary>
    public MstBuilding selectWall = null;
    public MstBuilding selectFloor = null;

    [Header("おすすめ")]
    [SerializeField]
    Window recommendWindow = null;
    [SerializeField]
    CreateFurniture createFurniture = null;
    /// <summary>
    /// Scored candidate lists, rebuilt from scratch by every ExecuteRecommend.
    /// </summary>
    List<RecommendCat> recommendCatList = new List<RecommendCat>();
    List<RecommendBuilding> recommendToyList = new List<RecommendBuilding>();
    List<RecommendBuilding> recommendWallList = new List<RecommendBuilding>();
    List<RecommendBuilding> recommendFloorList = new List<RecommendBuilding>();

    /// <summary>
    /// Pairs a cat's master record with the player's owned instance; lookups in this class match on
    /// both fields with ==.
    /// </summary>
    public class SelectCat
    {
        public MstCat mstCat;
        public UserCatData userCat;
        public SelectCat (MstCat mstCat, UserCatData userCat)
        {
            this.mstCat = mstCat;
            this.userCat = userCat;
        }
    }
    public class SelectBuilding
    {
        public MstBuilding mstBuilding;
        public UserBuildingData userBuilding;
        public SelectBuilding () {}
        public SelectBuilding (MstBuilding mstBuilding, UserBuildingData userBuilding)
        {
            this.mstBuilding = mstBuilding;
            this.userBuilding = userBuilding;
        }
    }
    public class RecommendCat
    {
        public MstCat mstCat;
        public UserCatData userCat;
        public int totalCharm;
        /// <summary>
        /// The score starts from the charm of the level reached with the cat's stroke value. The
        /// cat1 bonus is added if the contest's first element equals the cat's first element, and
        /// the cat2 bonus if the second elements match. For example, level charm 50 with cat1 10
        /// and cat2 5, both matching, gives 65.
        /// </summary>
        private RecommendCat (UserCatData userCat, MstContest mstContest, ElementBonus elementBonus)
        {
            this.userCat = userCat;
            this.mstCat =  MstData.GetMstCat(userCat.catNo);
            MstLevel mstLevel = MstData.GetMstLevelFromExp(userCat.stroke);
            totalCharm = mstLevel.charm;
            if (mstContest.bonus_element1 == mstCat.element1)
            {
                totalCharm += elementBonus.cat1;
            }
            if (mstContest.bonus_element2 == mstCat.element2)
            {
                totalCharm += elementBonus.cat2;
            }
        }
        /// <summary>
        /// Checks the master record first because the constructor dereferences it; a null result
        /// tells ExecuteRecommend to skip this cat.
        /// </summary>
        public static RecommendCat Create (UserCatData userCat, MstContest mstContest, ElementBonus elementBonus)
        {
            MstCat mstCat = MstData.GetMstCat(userCat.catNo);
            if (mstCat == null)
            {
                return null;
            }
            return new RecommendCat(userCat, mstContest, elementBonus);
        }
        /// <summary>
        /// Orders by totalCharm from high to low for List.Sort; since that sort is unstable, cats
        /// with equal charm may come out in any order.
        /// </summary>
        public static int Compare (RecommendCat a, RecommendCat b)
        {
            if (a.totalCharm > b.totalCharm)
		    {
		        return -1;
		    }
		    else if (a.totalCharm < b.totalCharm)
		    {
		        return 1;
		    }
		    else
		    {
		        return 0;
		    }
        }
    }
    public class RecommendBuilding
    {
        public MstBuilding mstBuilding;
        public UserBuildingData userBuilding;
        public int totalCharm;
        /// <summary>
        /// Master charm plus the instance's own charm, plus the toy bonus when the building's
        /// element equals the contest's first bonus element; the second element is not checked. For
        /// example, 30 + 5 + toy 8 gives 43.
        /// </summary>
        private RecommendBuilding (UserBuildingData userBuilding, MstContest mstContest, ElementBonus elementBonus)
        {
            this.userBuilding = userBuilding;
            this.mstBuilding =  MstData.GetMstBuilding(userBuilding.itemNo);
            this.totalCharm = mstBuilding.charm + userBuilding.charm;
            if (mstContest.bonus_element1 == mstBuilding.element)
            {
                this.totalCharm += elementBonus.toy;
            }
        }
        public static RecommendBuilding Create (UserBuildingData userBuilding, MstContest mstContest, ElementBonus elementBonus)
        {
            MstBuilding mstBuilding = MstData.GetMstBuilding(userBuilding.itemNo);
            if (mstBuilding == null)
            {
                return null;
            }
            return new RecommendBuilding(userBuilding, mstContest, elementBonus);
        }
        /// <summary>
        /// Same high-to-low charm ordering as RecommendCat.Compare.
        /// </summary>
        public static int Compare (RecommendBuilding a, RecommendBuilding b)
        {
            if (a.totalCharm > b.totalCharm)
		    {
		        return -1;
		    }
		    else if (a.totalCharm < b.totalCharm)
		    {
		        return 1;
		    }
		    else
		    {
		        return 0;
		    }
        }
    }

    public void Initialize (MstContest mstContest)
    {
        this.mstContest = mstContest;
        bonus = MstData.GetElementBonus(mstContest.category);
        // The first bonus element is always shown, and the second label is hidden when
        // bonus_element2 is 0 or less.
        stageElementTexts[0].text = "「" + Localization.GetText("e" + mstContest.bonus_element1) + "」";
        stageElementTexts[1].gameObject.SetActive(mstContest.bonus_element2 > 0);
        // activeSelf reflects the SetActive call just above, so this only fills in the text when
        // the label is shown.
        if (stageElementTexts[1].gameObject.activeSelf)
        {
            stageElementTexts[1].text = "「" + Localization.GetText("e" + mstContest.bonus_element2) + "」";
        }
        stageCatText.text = mstContest.cat.ToString();
        stageBuildingText.text = mstContest.building.ToString();
        wallNode.Initialize();
        floorNode.Initialize();
        // One slot node per allowed cat or building, so the node counts equal the contest limits.
        CreateNode(catNodeList, catNodeBase, mstContest.cat);
        CreateNode(buildingNodeList, buildingNodeBase, mstContest.building);
        // 前のコンテストの猫は消して、このコンテストの数だけ作り直す
        for (int i=0, max=catList.Count; i<max; ++i)
        {
            Destroy(catList[i].gameObject);
        }
        catList.Clear();
        selectCatList.Clear();
        // The template is made active so that clones start active, letting Unity run their Awake.
        // Each clone is then hidden until a cat is placed, and the template is hidden again so it
        // never shows on stage.
        catBase.gameObject.SetActive(true);
        for (int i=0, max=mstContest.cat; i<max; ++i)
        {
            CatManager cat = Instantiate<CatManager>(catBase);
            cat.transform.SetParent(catBase.transform.parent, false);
            cat.gameObject.SetActive(false);
            // Every cat shares a reference to this same list.
            cat.catManagerList = catList;
            catList.Add(cat);
        }
        catBase.gameObject.SetActive(false);
        // Assigning these callbacks replaces any set by an earlier Initialize.
        catVisualDictionaryWindow.placementFunc = CatPlacementFunc;
        emptyCollision.doubleTouchAction = DoubleTouch;
        themeWindow.Open(Window.AnimType.None);
    }
    /// <summary>
    /// Grows the pool when needed but never destroys nodes. With 5 pooled nodes and a count of 3,
    /// nodes 0 to 2 are reset and shown and nodes 3 and 4 are hidden; with a count of 7, two clones
    /// are added.
    /// </summary>
    void CreateNode (List<ContestStageNode> nodeList, ContestStageNode nodeBase, int count)
    {
        nodeBase.gameObject.SetActive(true);
        for (int i=0, max=count; i<max; ++i)
        {
            if (nodeList.Count <= i)
            {
                ContestStageNode node = Instantiate<ContestStageNode>(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            nodeList[i].Initialize();
            nodeList[i].gameObject.SetActive(true);
        }
        for (int i=count, max=nodeList.Count; i<max; ++i)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
    }

    public void Open ()
    {
        openFlag = true;
    }
    public void ClickCatNode ()
    {
        catVisualDictionaryWindow.OpenAllList(false);
    }
    /// <summary>
    /// Acts as a toggle. If a cat with the same catNo and identity is already on stage, it is taken
    /// off and the call returns true. Otherwise the cat fills the first hidden slot at a random
    /// position. The call returns false only when every slot is already in use.
    /// </summary>
    bool CatPlacementFunc (MstCat mstCat, UserCatData userCat)
    {
        for (int i=0, max=catList.Count; i<max; ++i)
        {
            if (catList[i].gameObject.activeSelf)
            {
                if (catList[i].userCat.catNo == userCat.catNo && catList[i].userCat.identity == userCat.identity)
                {
                    catList[i].gameObject.SetActive(false);
                    RemoveSelectCat(mstCat, userCat);
                    UpdateCatNode();
                    return true;
                }
            }
        }
        for (int i=0, max=catList.Count; i<max; ++i)
        {
            if (!catList[i].gameObject.activeSelf)
            {
                catList[i].Initialize(userCat);
                catList[i].transform.SetLocalPosition(GetRandomPos());
                catList[i].gameObject.SetActive(true);
                selectCatList.Add(new SelectCat(mstCat, userCat));
                UpdateCatNode();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes only the first entry matching both references, then stops.
    /// </summary>
    void RemoveSelectCat (MstCat mstCat, UserCatData userCat)
    {
        for (int i=0, max=selectCatList.Count; i<max; ++i)
        {
            if (selectCatList[i].mstCat == mstCat && selectCatList[i].userCat == userCat)
            {
                selectCatList.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// Counts by master id, so several owned copies of the same cat kind all count.
    /// </summary>
    public int GetSelectCatNum (int mstId)
    {
        int count = 0;
        for (int i=0, max=selectCatList.Count; i<max; ++i)
        {
            if (selectCatList[i].mstCat.id == mstId)
            {
                ++count;
            }
        }
        return count;
    }
    /// <summary>
    /// Collects the active cats whose CheckDoubleTouchCome is true and sends one of them, chosen at
    /// random, toward the touched position. The integer Random.Range excludes its maximum, so the
    /// index stays in range, and nothing happens when no cat qualifies.
    /// </summary>
    void DoubleTouch (Vector3 pos)
    {
        List<CatManager> comeCatList = new List<CatManager>();
        for (int i=0, max=catList.Count; i<max; ++i)
        {
            if (catList[i].gameObject.activeSelf)
            {
                if (catList[i].CheckDoubleTouchCome())
                {
                    comeCatList.Add(catList[i]);
                }
            }
        }
        if (comeCatList.Count > 0)
        {
            comeCatList[UnityEngine.Random.Range(0, comeCatList.Count)].SetTouchVelocity(pos, false);
        }
    }
    public bool IsSelectCat (MstCat mstCat, UserCatData userCat)
    {
        for (int i=0, max=selectCatList.Count; i<max; ++i)
        {
            if (selectCatList[i].mstCat == mstCat && selectCatList[i].userCat == userCat)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Node i shows selection i, or is reset to empty once i runs past the selection count.
    /// </summary>
    void UpdateCatNode ()
    {
        for (int i=0, max=catNodeList.Count; i<max; ++i)
        {
            if (selectCatList.Count <= i)
            {
                catNodeList[i].Initialize();
            }
            else
            {
                catNodeList[i].InitializeCat(selectCatList[i].mstCat, selectCatList[i].userCat, mstContest, bonus);
            }
        }
    }
    /// <summary>
    /// Returns x in the range -200 to 200 and y in the range -300 to 0 in local space; the y bounds
    /// are passed lowest first.
    /// </summary>
    Vector3 GetRandomPos ()
    {
		float y_min = 0f;              //猫の画像が見切れるか見切れないかの大体の境目
		float y_max = -300f;
		float x = 200f;
		return new Vector3(UnityEngine.Random.Range(-x, x), UnityEngine.Random.Range(y_max, y_min));
    }

    // buildingの選択
    public void AddSelectBuilding (MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        // Appends without checking the slot count or duplicates, so callers use IsEmptyToy first;
        // entries beyond the node count are kept but not displayed.
        selectBuildingList.Add(new SelectBuilding(mstBuilding, userBuilding));
        UpdateBuildingNode();
    }
    void UpdateBuildingNode ()
    {
        for (int i=0, max=buildingNodeList.Count; i<max; ++i)
        {
            if (selectBuildingList.Count <= i)
            {
                buildingNodeList[i].Initialize();
            }
            else
            {
                buildingNodeList[i].InitializeBuilding(selectBuildingList[i].mstBuilding, selectBuildingList[i].userBuilding, mstContest, bonus);
            }
        }
    }
    /// <summary>
    /// Removes the first matching entry, refreshes the nodes and stops; if nothing matches, the
    /// nodes are left as they are.
    /// </summary>
    public void RemoveSelectBuilding (MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        for (int i=0, max=selectBuildingList.Count; i<max; ++i)
        {
            if (selectBuildingList[i].mstBuilding == mstBuilding && selectBuildingList[i].userBuilding == userBuilding)
            {
                selectBuildingList.RemoveAt(i);
                UpdateBuildingNode();
                return;
            }
        }
    }
    public void ClearSelectBuilding ()
    {
        selectBuildingList.Clear();
        UpdateBuildingNode();
    }
    public bool IsSelectBuilding (MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        for (int i=0, max=selectBuildingList.Count; i<max; ++i)
        {
            if (selectBuildingList[i].mstBuilding == mstBuilding && selectBuildingList[i].userBuilding == userBuilding)
            {
                return true;
            }
        }
        return false;
    }
    public int GetSelectBuildingNum (int mstId)
    {
        int count = 0;
        for (int i=0, max=selectBuildingList.Count; i<max; ++i)
        {
            if (selectBuildingList[i].mstBuilding.id == mstId)
            {
                ++count;
            }
        }
        return count;
    }
    /// <summary>
    /// True while free toy slots remain; for example, a limit of 3 with 2 selected gives true.
    /// </summary>
    public bool IsEmptyToy ()
    {
        return (mstContest.building > selectBuildingList.Count);
    }
    // buildingの変更
    public void UpdateBack (MstBuilding mstBuilding, int type)
    {
        if (type == 1)
        {
            selectWall = mstBuilding;
            if (selectWall == null)
            {
                wallNode.Initialize();
            }
            else
            {
                wallNode.InitializeBack(selectWall, mstContest);
            }
        }
        else if (type == 2)
        {
            selectFloor = mstBuilding;
            if (selectFloor == null)
            {
                floorNode.Initialize();
            }
            else
            {
                floorNode.InitializeBack(selectFloor, mstContest);
            }
        }
    }
    /// <summary>
    /// Hides this window before opening the storage box filtered to the building category.
    /// </summary>
    public void ClickToyNode ()
    {
        openFlag = false;
        storageWindow.Open(StorageWindow.Function.Box, MstData.BuildingCategory.Toy, 1);
    }
    public void ClickWallNode ()
    {
        openFlag = false;
        // For interior items the last argument is 1 for wall and 2 for floor, the same numbers
        // UpdateBack uses as its type.
        storageWindow.Open(StorageWindow.Function.Box, MstData.BuildingCategory.Interior, 1);
    }
    public void ClickFloorNode ()
    {
        openFlag = false;
        storageWindow.Open(StorageWindow.Function.Box, MstData.BuildingCategory.Interior, 2);
    }
    public void OpenRecommend ()
    {
        // Advances the tutorial phase and then shows the recommendation window.
        ContestTutorial.SetData(ContestTutorial.Phase.ExecuteRecommend);
        recommendWindow.openFlag = true;
    }
    public void ExecuteRecommend ()
    {
        recommendCatList.Clear();
        // Skips cats that were given up or are marked as mixed, as well as any cat with no master
        // record.
        List<UserCatData> catList = SaveData.Instance.UserCat.data;
        for (int i=0, max=catList.Count; i<max; ++i)
        {
            if (catList[i].useFlag == (int)UseFlag.Relinquish || catList[i].mix != (int)MixType.None)
            {
                continue;
            }
            RecommendCat recommendCat = RecommendCat.Create(catList[i], mstContest, bonus);
            if (recommendCat == null)
            {
                continue;
            }
            recommendCatList.Add(recommendCat);
        }
        // sort
        recommendCatList.Sort(RecommendCat.Compare);
        recommendToyList.Clear();
        recommendWallList.Clear();
        recommendFloorList.Clear();
        List<UserBuildingData> buildingList = SaveData.Instance.UserBuilding.data;
        for (int i=0, max=buildingList.Count; i<max; ++i)
        {
            if (buildingList[i].useFlag == (int)UseFlag.Relinquish)
            {
                continue;
            }
            RecommendBuilding recommendBuilding = RecommendBuilding.Create(buildingList[i], mstContest, bonus);
            if (recommendBuilding == null)
            {
                continue;
            }
            // Interior items of type 1 become wall candidates and type 2 floor candidates, other
            // interior types are dropped, and everything that is not interior is a toy candidate.
            if (recommendBuilding.mstBuilding.category == (int)BuildingCategory.Interior)
            {
                if (recommendBuilding.mstBuilding.type == 1)
                {
                    recommendWallList.Add(recommendBuilding);
                }
                else if (recommendBuilding.mstBuilding.type == 2)
                {
                    recommendFloorList.Add(recommendBuilding);
                }
            }
            else
            {
                recommendToyList.Add(recommendBuilding);
            }
        }
        // sort
        recommendToyList.Sort(RecommendBuilding.Compare);
        recommendWallList.Sort(RecommendBuilding.Compare);
        recommendFloorList.Sort(RecommendBuilding.Compare);

        // dataとobject
        selectCatList.Clear();
        for (int i=0, max=this.catList.Count; i<max; ++i)
        {
            this.catList[i].gameObject.SetActive(false);
        }
        UpdateCatNode();
        for (int i=0, max=Mathf.Min(mstContest.cat, recommendCatList.Count); i<max; ++i)
        {
            CatPlacementFunc(recommendCatList[i].mstCat, recommendCatList[i].userCat);
        }

        // back
        createFurniture.DeleteAllFurniture();
        if (recommendWallList.Count > 0)
        {
            UpdateBack(recommendWallList[0].mstBuilding, 1);
            createFurniture.SetBackForce(recommendWallList[0].mstBuilding);
        }
        if (recommendFloorList.Count > 0)
        {
            UpdateBack(recommendFloorList[0].mstBuilding, 2);
            createFurniture.SetBackForce(recommendFloorList[0].mstBuilding);
        }
        // building
        for (int i=0, max=Mathf.Min(mstContest.building, recommendToyList.Count); i<max; ++i)
        {
            createFurniture.Create(recommendToyList[i].mstBuilding, recommendToyList[i].userBuilding, true, true);
        }
        UpdateBuildingNode();

        // UI
        ContestTutorial.SetData(ContestTutorial.Phase.FinishRecommend);
        recommendWindow.openFlag = false;
    }
}
