/*
 * Sets up the house scene: in the player's own house it chains and opens the login bonus, support
 * reward, sale and news windows. It hides visitHideObjects while visiting, builds furniture
 * through CreateFurniture and spawns cats. Cats live in a pool of inactive CatManager clones
 * sharing catList; CatPlacementFunc, given to four windows, moves a cat between the house and
 * inventory. A double tap on empty space sends one random willing cat toward the tapped point.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseManager : MonoBehaviour {

    [SerializeField]
    CreateFurniture createFurniture;
    [SerializeField]
    CatManager catBase;

    [SerializeField]
    CatVisualDictionaryWindow catVisualDictionaryWindow;
    [SerializeField]
    CouplingWindow couplingWindow;
    [SerializeField]
    CatPutAwayWindow catPutAwayWindow;
    [SerializeField]
    CatSaleWindow catSaleWindow;

    [SerializeField]
    GameObject[] visitHideObjects;

    List<CatManager> catList = new List<CatManager>();

    [SerializeField]
    EmptyCollision emptyCollision;

    [SerializeField]
    LoginBonusWindow loginBonusWindow;

    [SerializeField]
    SupportRewardWindow supportRewardWindow;

    [SerializeField]
    NewsManager newsManager;

    [SerializeField]
    MainTutorial mainTutorial;

    bool isVisit;

    // Start is called before the first frame update
    void Start() {
        isVisit = FriendWindow.IsVisit;
        mainTutorial.Initialize();
        if (!isVisit) {
            GachaManager.LoadGachaData();
            // nextWindow links login bonus to support reward to sale to news; AutoOpenWindows
            // opens only the first.
            loginBonusWindow.nextWindow = supportRewardWindow;
            supportRewardWindow.nextWindow = catSaleWindow;
            catSaleWindow.nextWindow = newsManager;
            loginBonusWindow.Initialize();
            supportRewardWindow.Initialize();
            catSaleWindow.Initialize();
            newsManager.Initialize();
            AutoOpenWindows();
        }
        for (int i = 0, max = visitHideObjects.Length; i < max; i++) {
            visitHideObjects[i].SetActive(!isVisit);
        }
        createFurniture.Initialize(isVisit);
        CreateAllCat();
        catVisualDictionaryWindow.placementFunc = CatPlacementFunc;
        couplingWindow.placementFunc = CatPlacementFunc;
        catPutAwayWindow.placementFunc = CatPlacementFunc;
        catSaleWindow.placementFunc = CatPlacementFunc;
        emptyCollision.doubleTouchAction = DoubleTouch;
    }

    void Update() {
        // Ignored during the tutorial and while a roulette animation runs. When visiting, the
        // visit flag is cleared before the House scene reloads, otherwise the Title scene loads.
        if (Input.GetKeyDown(KeyCode.Escape) && !MainTutorial.IsTutorial && !RouletteManager.AnimationNow) {
            if (isVisit) {
                FriendWindow.IsVisit = false;
                SceneChange.FadeInOut("House", true);
            } else {
                SceneChange.FadeInOut("Title", true);
            }
        }
    }

    public void AutoOpenWindows() {
        // Nothing opens automatically during the tutorial.
        if (MainTutorial.IsTutorial) { return; }
        loginBonusWindow.AutoOpen();
    }

    private void CreateAllCat() {
        // The pool size is the friend's cat count when visiting, otherwise the house capacity.
        CreateCatObject(isVisit ? FriendWindow.houseJson.catList.Count : SaveData.Instance.catCapacityHouse);
        int placedCount = 0;
        List<UserCatData> datas = null;
        if (isVisit) {
            datas = FriendWindow.houseJson.catList;
        } else {
            datas = SaveData.Instance.UserCat.data;
        }
        for (int i = 0, max = datas.Count; i < max; i++) {
            // Only records flagged House with a known master are placed, each at a random
            // position. Placement stops once the pool is full, e.g. capacity 3 with 5 house cats
            // shows the first 3 in list order.
            if (datas[i].useFlag != (int)UseFlag.House || MstData.GetMstCat(datas[i].catNo) == null) { continue; }
            catList[placedCount].Initialize(datas[i]);
            catList[placedCount].transform.SetLocalPosition(GetRandomPos());
            catList[placedCount].gameObject.SetActive(true);
            placedCount++;
            if (placedCount >= catList.Count) {
                break;
            }
        }
    }

    /// <summary>
    /// ネコオブジェクト生成
    /// </summary>
    private void CreateCatObject(int num) {
        catBase.gameObject.SetActive(true);
        for (int i = 0, max = num; i < max; i++) {
            CatManager catManager = Instantiate<CatManager>(catBase);
            catManager.transform.SetParent(catBase.transform.parent, false);
            catManager.gameObject.SetActive(false);
            catManager.catManagerList = catList;
            catList.Add(catManager);
        }
        catBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Works as a toggle. An active cat with the same catNo and identity is sent back to inventory;
    /// otherwise the pool is grown to the current capacity and the first inactive object takes the
    /// cat. Both paths save cat data and return true; false means no free object was found.
    /// </summary>
    bool CatPlacementFunc(MstCat mstCat, UserCatData userCat) {
        // まず活動中のネコから探す
        for (int i = 0, max = catList.Count; i < max; i++) {
            if (catList[i].gameObject.activeSelf && catList[i].userCat.catNo == userCat.catNo && catList[i].userCat.identity == userCat.identity) {
                // いた場合は退勤させる
                catList[i].gameObject.SetActive(false);
                userCat.useFlag = (int)UseFlag.Inventory;
                // データ保存
                SaveData.Instance.SaveCatData(true);
                return true;
            }
        }

        // E.g. a pool of 4 after the capacity rises to 6 gets 2 new objects.
        if (catList.Count < SaveData.Instance.catCapacityHouse) {
            // 今いるオブジェクトより保持上限数が多い場合はオブジェクト生成
            CreateCatObject(SaveData.Instance.catCapacityHouse - catList.Count);
        }
        for (int i = 0, max = catList.Count; i < max; i++) {
            if (!catList[i].gameObject.activeSelf) {
                catList[i].Initialize(userCat);
                catList[i].transform.SetLocalPosition(GetRandomPos());
                catList[i].gameObject.SetActive(true);
                userCat.useFlag = (int)UseFlag.House;
                // データ保存
                SaveData.Instance.SaveCatData(true);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects active cats whose CheckDoubleTouchCome is true and sends one of them toward pos.
    /// The integer Random.Range excludes its upper bound, so the index stays in range; with no
    /// candidate nothing happens.
    /// </summary>
    void DoubleTouch(Vector3 pos) {
        List<CatManager> doubleTouchList = new List<CatManager>();
        for (int i = 0, max = catList.Count; i < max; i++) {
            if (catList[i].gameObject.activeSelf && catList[i].CheckDoubleTouchCome()) {
                doubleTouchList.Add(catList[i]);
            }
        }
        if (doubleTouchList.Count > 0) {
            doubleTouchList[Random.Range(0, doubleTouchList.Count)].SetTouchVelocity(pos, false);
        }
    }

    /// <summary>
    /// Spawn area in local units: x from -200 to 200, y from -300 to 50.
    /// </summary>
    private Vector3 GetRandomPos() {
        float topPos = 50f;
        float bottomPos = -300f;
        float width = 200f;
        return new Vector3(
            Random.Range(-width, width),
            Random.Range(bottomPos, topPos)
            );
    }
}
