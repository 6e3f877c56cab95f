/*
 * Drives the owned-cat screens. OpenAllList builds one tile per cat type, and ClickTypeIcon opens
 * a second list of each owned cat of that type. ClickIdentityIcon acts on one cat: it sets the
 * favourite, opens the size picker for an eligible adult, takes back a placed cat, or asks
 * placementFunc to place it, falling back to an information or limit window on failure. Start
 * reads the active scene once to pick House, ContestStage or other behaviour. Update refreshes the
 * capacity labels and the growth notice every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using System;

public class CatVisualDictionaryWindow : MonoBehaviour
{
    #region SerializeField
    [Header("すべて"), SerializeField]
    Window allListWindow = null;
    [SerializeField]
    CatTypeNode catTypeNodeBase = null;
    bool selectFavorite = false;
    [SerializeField]
    Text[] capacityTexts = null;
    /// <summary>
    /// Set once in Start from the scene name. Any scene other than House and ContestStage takes the
    /// non-house, non-contest branches.
    /// </summary>
    bool isHouse = false;
    bool isContest = false;
    /// <summary>
    /// Read only when isContest is true: the type tiles and UpdateCapacity get the contest's
    /// selected cats and cat limit through it.
    /// </summary>
    public ContestStageThemeWindow contestThemeWindow = null;
    #endregion

    /// <summary>
    /// Tiles are pooled: each is created on first need, reused on later opens, and hidden rather
    /// than destroyed when surplus.
    /// </summary>
    List<CatTypeNode> catTypeNodeList = new List<CatTypeNode>();

    #region SerializeField
    [Header("種類"), SerializeField]
    Window typeListWindow = null;
    [SerializeField]
    Text typeListText = null;
    [SerializeField]
    CatIdentityNode catIdentityNodeBase = null;

    /// <summary>
    /// Called to place a cat. true means it was placed; false, or no function assigned, leads to
    /// the information or limit window.
    /// </summary>
    public Func<MstCat, UserCatData, bool> placementFunc = null;


    [SerializeField]
    CatSizeWindow catSizeWindow = null;
    #endregion

    List<CatIdentityNode> catIdentityNodeList = new List<CatIdentityNode>();

    /// <summary>
    /// お気に入り設定関数
    /// </summary>
    public Action<MstCat, UserCatData> favoriteAction = null;

    #region SerializeField
    [Header("詳細"), SerializeField]
    CatStatusWindow statusWindow = null;

    [Header("インフォメーション"), SerializeField]
    Window informationWindow = null;
    [SerializeField]
    Text informationText = null;

    [Header("上限購入ウィンドウ"), SerializeField]
    CatLimitWindow catLimitWindow = null;
    [SerializeField]
    GameObject limitWindowButton = null;

    [Header("チュートリアル"), SerializeField]
    ScrollRect listScroll = null;

    [Header("ヘルプ"), SerializeField]
    HelpWindow helpWindow = null;
    #endregion

    /// <summary>
    /// 開始時
    /// </summary>
    void Start()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
        isContest = SceneManager.GetActiveScene().name == "ContestStage";

        // The limit purchase button is hidden in the contest stage, where ClickIdentityIcon never
        // opens the limit window.
        limitWindowButton.SetActive(!isContest);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        //おうち広場の容量チェック
        UpdateCapacity();

        //育成中の子猫のチェック
        CheckGrowthBaby();
    }

    /// <summary>
    /// キャラ容量更新
    /// </summary>
    public void UpdateCapacity()
    {
        string text = string.Empty;

        // Outside a contest the label reads placed/capacity for the current area; 4 cats in the
        // House state with capacity 10 gives 4/10. In a contest it reads selected/allowed once the
        // theme window has a contest loaded, and stays empty otherwise.
        if (!isContest)
        {
            int catCapacity = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
            text = SaveData.Instance.GetUserCatDataFromUseFlag(isHouse ? UseFlag.House : UseFlag.Free).Count.ToString()
                 + "/" + catCapacity.ToString();
        }
        else if (contestThemeWindow != null && contestThemeWindow.mstContest != null)
        {
            text = contestThemeWindow.selectCatList.Count.ToString()
                   + "/" + contestThemeWindow.mstContest.cat.ToString();
        }

        // The same text goes to every label, and null entries are skipped.
        for (int i = 0, max = capacityTexts.Length; i < max; i++)
        {
            if (capacityTexts[i] != null)
            {
                capacityTexts[i].text = text;
            }
        }
    }

    void CheckGrowthBaby()
    {
        // Raises the growth notice when any cat fetched for mix 2 has wait at or below zero, which
        // is the same test that sends a tapped cat to the size picker. Otherwise the notice is
        // cleared, including when the fetch returns nothing.
        List<UserCatData> list = SaveData.Instance.GetMixUserCatData((int)MixType.Child);
        if (list == null || list.Count == 0)
        {
            UINotice.SetNotice(UINoticeType.GrowthBaby, false);
            return;
        }

        for (int i = 0, max = list.Count; i < max; i++)
        {
            if (list[i].wait <= 0)
            {
                UINotice.SetNotice(UINoticeType.GrowthBaby, true);
                return;
            }
        }

        UINotice.SetNotice(UINoticeType.GrowthBaby, false);
    }

    /// <summary>
    /// 保有猫一覧を開く
    /// </summary>
    public void OpenAllList(bool selectFavorite)
    {
        this.selectFavorite = selectFavorite;

        List<MstCat> catList = MstData.CatList;

        int tileCount = 0;
        // The template is shown only while it is cloned and is hidden again afterwards, so it
        // never appears as a tile itself.
        catTypeNodeBase.gameObject.SetActive(true);
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            // A disabled type is skipped only when none are owned, so a type the player already
            // has stays listed.
            if (catList[i].disable == 1
                && SaveData.Instance.GetCatPossesionNum(catList[i].id) == 0)
            {
                continue;
            }

            // A clone is made only when the pool has no tile at that index, and its clickAction is
            // wired once at creation.
            if (catTypeNodeList.Count <= tileCount)
            {
                CatTypeNode node = Instantiate(catTypeNodeBase);
                node.transform.SetParent(catTypeNodeBase.transform.parent, false);
                node.clickAction = ClickTypeIcon;
                catTypeNodeList.Add(node);
            }

            catTypeNodeList[tileCount].InitializeDictionary(catList[i], selectFavorite, isContest);
            catTypeNodeList[tileCount].gameObject.SetActive(true);
            tileCount++;
        }
        // Tiles left over from a longer earlier list are hidden.
        for (int i = tileCount, max = catTypeNodeList.Count; i < max; i++)
        {
            catTypeNodeList[i].gameObject.SetActive(false);
        }
        catTypeNodeBase.gameObject.SetActive(false);

        allListWindow.openFlag = true;

        // The saved tutorial step number picks which phase to advance to; at any other step
        // nothing changes.
        if (MainTutorial.IsTutorial)
        {
            if (SaveData.Instance.mainTutorial == 3)
            {
                MainTutorial.SetData(MainTutorial.Phase.SelectMongrel);
            }
            else if (SaveData.Instance.mainTutorial == 29)
            {
                MainTutorial.SetData(MainTutorial.Phase.OpenLimitWindow);
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.SelectMongrel);
        }
    }

    /// <summary>
    /// 保有猫一覧を閉じる
    /// </summary>
    public void CloseAllListWindow()
    {
        allListWindow.openFlag = false;

        if (MainTutorial.IsTutorial)
        {
            if (SaveData.Instance.mainTutorial == 7)
            {
                MainTutorial.SetData(MainTutorial.Phase.LevelDescription);
            }
            else if (SaveData.Instance.mainTutorial == 37)
            {
                MainTutorial.SetData(MainTutorial.Phase.LastSpurt);
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.CaptureReady);
        }
    }

    /// <summary>
    /// ベース猫タイプを押下
    /// </summary>
    public void ClickTypeIcon(MstCat mstCat)
    {
        // Line breaks in the localized name are removed for the single-line header.
        typeListText.text = Localization.GetText(mstCat.name).Replace("\n", string.Empty);

        Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataList(mstCat.id);

        catIdentityNodeBase.gameObject.SetActive(true);
        // Builds one identity tile per owned cat of this type, pooled like the type tiles and
        // wired for tap, long press and warning.
        for (int i = 0, max = userCatDataList.Count; i < max; i++)
        {
            if (catIdentityNodeList.Count <= i)
            {
                CatIdentityNode node = Instantiate(catIdentityNodeBase);
                node.transform.SetParent(catIdentityNodeBase.transform.parent, false);
                node.clickAction = ClickIdentityIcon;
                node.pressAction = PressIdentityIcon;
                node.warningAction = OpenInformation;
                catIdentityNodeList.Add(node);
            }

            catIdentityNodeList[i].InitializeDictionary(mstCat, userCatDataList[i], sprite, selectFavorite, isContest);
            catIdentityNodeList[i].gameObject.SetActive(true);
        }
        for (int i = userCatDataList.Count, max = catIdentityNodeList.Count; i < max; i++)
        {
            catIdentityNodeList[i].gameObject.SetActive(false);
        }
        catIdentityNodeBase.gameObject.SetActive(false);

        typeListWindow.openFlag = true;

        if (MainTutorial.IsTutorial)
        {
            if (SaveData.Instance.mainTutorial == 4)
            {
                MainTutorial.SetData(MainTutorial.Phase.PlacementMongrel);
            }
            else if (SaveData.Instance.mainTutorial == 34)
            {
                MainTutorial.SetData(MainTutorial.Phase.PlacementRagdoll);
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.PlacementMongrel);
        }
    }

    public void CloseTypeWindow()
    {
        typeListWindow.openFlag = false;

        if (MainTutorial.IsTutorial)
        {
            if (SaveData.Instance.mainTutorial == 6)
            {
                MainTutorial.SetData(MainTutorial.Phase.CloseCatList);
            }
            else if (SaveData.Instance.mainTutorial == 36)
            {
                MainTutorial.SetData(MainTutorial.Phase.CloseCatList2);
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.CloseCatList);
        }
    }

    /// <summary>
    /// 個体を押下
    /// </summary>
    public void ClickIdentityIcon(MstCat mstCat, UserCatData userCat)
    {
        // Favourite mode saves the type and the individual, notifies favoriteAction, and rebuilds
        // both lists so the marks move. ClickTypeIcon reopens the individual list, so closing it
        // must come after that call.
        if (selectFavorite)
        {
            //お気に入り登録
            SaveData.Instance.favoriteNo = mstCat.id;
            SaveData.Instance.favoriteIdentity = userCat.identity;

            //描画更新
            if (favoriteAction != null)
            {
                favoriteAction(mstCat, userCat);
            }

            //一覧再描画
            OpenAllList(selectFavorite);

            //タイプアイコン更新
            ClickTypeIcon(mstCat);

            //ウィンドウを閉じる
            typeListWindow.openFlag = false;
        }
        else if (userCat.mix == (int)MixType.Child && userCat.wait <= 0)
        {
            //大人の猫なら体型選択を表示
            catSizeWindow.Open(userCat);

            //ウィンドウを閉じる
            typeListWindow.openFlag = false;
        }
        else
        {
            // An adult with mix 2 and wait at or below zero has already gone to the size picker,
            // so it never reaches this point. Outside a contest, tapping a cat already placed in
            // this area (useFlag 1 in House, 0 elsewhere) takes it back instead of placing it.
            if (!isContest)
            {
                //設置猫の判断
                if (isHouse && userCat.useFlag == 1 ||
                    !isHouse && userCat.useFlag == 0)
                {
                    // Setting -1 unplaces the cat. ClickTypeIcon then redraws the counts, and the
                    // method returns without calling placementFunc.
                    userCat.useFlag = (int)UseFlag.Inventory;

                    //戻す
                    ClickTypeIcon(mstCat);

                    return;
                }
            }

            //設置可能上限　ok
            if (placementFunc != null && placementFunc(mstCat, userCat))
            {
                //一覧再描画
                OpenAllList(selectFavorite);

                //持ち数アイコン更新
                ClickTypeIcon(mstCat);

                // After a successful placement, the main or studio tutorial advances to its next
                // step.
                if (MainTutorial.IsTutorial)
                {
                    if (SaveData.Instance.mainTutorial == 5)
                    {
                        MainTutorial.SetData(MainTutorial.Phase.CloseCatIdentityWindow);
                    }
                    else if (SaveData.Instance.mainTutorial == 35)
                    {
                        MainTutorial.SetData(MainTutorial.Phase.CloseCatIdentityWindow2);
                    }
                }
                else if (StudioTutorial.IsTutorial)
                {
                    StudioTutorial.SetData(StudioTutorial.Phase.CloseCatIdentityWindow);
                }
            }
            else
            {
                // Failure in a contest shows an information message. Elsewhere it opens the limit
                // purchase window, if one is assigned.
                if (isContest)
                {
                    OpenInformation("t304");
                }
                else
                {
                    //コンテストステージじゃない場合のみ上限を確認出来るように
                    OpenLimitWindow();
                }
            }
        }
    }

    /// <summary>
    /// 個体を長押し
    /// </summary>
    public void PressIdentityIcon(MstCat mstCat, UserCatData userCat)
    {
        // A long press opens the detail view, whose Close saves any rename.
        statusWindow.Open(mstCat, userCat);
    }

    /// <summary>
    /// インフォメーション設定
    /// </summary>
    public void OpenInformation(string key)
    {
        informationText.text = Localization.GetText(key);
        informationWindow.openFlag = true;
    }

    /// <summary>
    /// 上限ウィンドウを開く
    /// </summary>
    public void OpenLimitWindow()
    {
        if (catLimitWindow != null)
        {
            catLimitWindow.Open();
        }
    }

    /// <summary>
    /// メインチュートリアルページ開始時処理
    /// </summary>
    public void InitializeMainTutorial()
    {
        // Scrolling is locked during main tutorial pages and unlocked when they finish.
        listScroll.enabled = false;
    }

    /// <summary>
    /// メインチュートリアルページ終了時処理
    /// </summary>
    public void FinishMainTutorial()
    {
        listScroll.enabled = true;
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    public void OpenHelp()
    {
        helpWindow.ClickNode(3);
    }
}
