/*
 * Runs the studio scene. On Start it builds a pool of inactive cat objects sized by the studio
 * capacity and fills it with saved cats marked for the studio. It gives the dictionary, coupling,
 * put-away and sale windows one shared placement callback, which toggles a cat between studio and
 * inventory and saves each change. A double tap on empty space is passed to one randomly chosen
 * eligible cat through SetTouchVelocity.
 */
using UnityEngine;
using System.Collections.Generic;

public class StudioManager : MonoBehaviour
{
    // アイテム作成クラス
    [SerializeField] CreateFurniture createFurniture;

    // メインスタジオ・常に出すキャラオブジェクト
    [SerializeField] CatManager catBase;
    // メインスタジオ・完成図鑑
    [SerializeField] CatVisualDictionaryWindow catVisualDictionaryWindow;
    // メインスタジオ・合体
    [SerializeField] CouplingWindow couplingWindow;
    // メインスタジオ・しまう
    [SerializeField] CatPutAwayWindow catPutAwayWindow;
    // メインスタジオ・売却
    [SerializeField] CatSaleWindow catSaleWindow;
    [SerializeField] EmptyCollision emptyCollision;

    [SerializeField] StudioTutorial studioTutorial;

    // 出しているキャラのリスト
    List<CatManager> catList = new List<CatManager>();

    void Start()
    {

        studioTutorial.Initialize();

        // ガチャのデータ読み込み
        GachaManager.LoadGachaData();

        createFurniture.Initialize(false);

        CreateAllCat();

        // All four windows share one callback, so the placement rules and the pool live in one
        // place.
        catVisualDictionaryWindow.placementFunc = CatPlacementFunc;
        couplingWindow.placementFunc = CatPlacementFunc;
        catPutAwayWindow.placementFunc = CatPlacementFunc;
        catSaleWindow.placementFunc = CatPlacementFunc;
        emptyCollision.doubleTouchAction = DoubleTouch;
    }

    void CreateAllCat()
    {
        // 設定している頭数分オブジェクトを生成する
        CreateCatObject(SaveData.Instance.catCapacityStudio);

        // 最初に出している猫オブジェクトの数をカウント
        int idx = 0;

        // してる猫の数分表示する
        // しまってる or 猫図鑑番号が不正な場合は実施しない
        List<UserCatData> userCatDataList = SaveData.Instance.UserCat.data;
        // Cats are placed in save-list order. Only cats with useFlag Studio and a master entry are
        // placed, and the loop stops once every pool slot is filled, leaving any further studio
        // cats unshown.
        for (int i = 0, n = userCatDataList.Count; i < n; i++)
        {
            if (userCatDataList[i].useFlag != (int)UseFlag.Studio ||
                MstData.GetMstCat(userCatDataList[i].catNo) == null)
            {
                continue;
            }

            // 初期化
            catList[idx].Initialize(userCatDataList[i]);
            catList[idx].transform.SetLocalPosition(GetRandomPos());
            catList[idx].gameObject.SetActive(true);

            idx++;
            // 配置数を超えてたらブレイク
            if (idx >= catList.Count)
            {
                break;
            }
        }
    }

    void CreateCatObject(int num)
    {
        // 最初は有効にしておく
        catBase.gameObject.SetActive(true);

        // 足りない数を追加する
        for (int i = 0, n = num; i < n; i++)
        {
            // Clones copy the template's active state, which is why the template is enabled first
            // and disabled again after the loop.
            CatManager newObject = Instantiate(catBase);

            //親子付け・スケールとアンカー・ポジションを初期化
            newObject.transform.SetParent(catBase.transform.parent, false);
            newObject.gameObject.SetActive(false);
            // Every clone holds a reference to the same catList, not a copy.
            newObject.catManagerList = catList;

            catList.Add(newObject);
        }

        // 影響を与えないためには最後に無効
        catBase.gameObject.SetActive(false);
    }

    private bool CatPlacementFunc(MstCat mstCat, UserCatData userCat)
    {
        // 既に出ているかチェック
        for (int i = 0, n = catList.Count; i < n; i++)
        {
            // A cat is identified by both catNo and identity, so two cats with the same number are
            // treated separately.
            if (catList[i].gameObject.activeSelf &&
                catList[i].userCat.catNo == userCat.catNo &&
                catList[i].userCat.identity == userCat.identity)
            {
                // しまう状態にしておく
                catList[i].gameObject.SetActive(false);
                // Calling the callback for a cat that is already shown puts it away, so the same
                // call toggles it.
                userCat.useFlag = (int)UseFlag.Inventory;
                SaveData.Instance.SaveCatData(true);
                return true;
            }
        }

        // 今出してる数が枠より少なかったら、枠まで増設する
        if (catList.Count < SaveData.Instance.catCapacityStudio)
        {
            // Grows the pool when the capacity has been raised since Start; e.g. a capacity of 5
            // with 3 objects adds 2.
            CreateCatObject(SaveData.Instance.catCapacityStudio - catList.Count);
        }

        // 出していない猫が居たら出す
        for (int i = 0, n = catList.Count; i < n; i++)
        {
            if (catList[i].gameObject.activeSelf == false)
            {
                catList[i].Initialize(userCat);
                catList[i].transform.SetLocalPosition(GetRandomPos());
                catList[i].gameObject.SetActive(true);
                userCat.useFlag = (int)UseFlag.Studio;
                SaveData.Instance.SaveCatData(true);
                return true;
            }
        }

        // False means every slot already shows a cat, and useFlag and the save data stay
        // unchanged.
        return false;
    }
    
    private void DoubleTouch(Vector3 pos)
    {
        List<CatManager> candidate = new List<CatManager>();
        for (int i = 0, n = catList.Count; i < n; i++)
        {
            // タップ出来る状態の猫がタッチ漏れしたら候補に入る
            if (catList[i].gameObject.activeSelf && catList[i].CheckDoubleTouchCome())
            {
                candidate.Add(catList[i]);
            }
        }

        // 候補が居たらランダムで1匹
        if (candidate.Count > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so the index always lies
            // in 0..Count-1.
            candidate[Random.Range(0,candidate.Count)].SetTouchVelocity(pos,false);
        }
    }

    Vector3 GetRandomPos()
    {
        float topPos = 50;
        float bottomPos = -300;
        float sidePos = 200;
        // x lies between -200 and 200, y between -300 and 50, and z is 0.
        return new Vector3(Random.Range(-sidePos, sidePos), Random.Range(bottomPos, topPos));
    }
}
