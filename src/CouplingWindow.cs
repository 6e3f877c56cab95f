/*
 * Runs the pairing of two owned cats, which produces a baby cat after a timer. The player picks
 * cats through type nodes and per-cat identity nodes, and the picks are held in selectCatList.
 * Confirming writes the fusion mix and the wait time into both cats' save data. Update polls save
 * data every frame for cats in fusion and sets the shared type state from the first one's
 * remaining wait; that state gates most click handlers and drives the buttons, timer and notice.
 * Skipping spends diamonds to zero the wait, and completing adds a child of one parent's kind,
 * then leads through sale or naming to placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CouplingWindow : MonoBehaviour
{
    /// <summary>
    /// None means no pair is in fusion, Run means the timer is counting, and Complete means the
    /// wait has reached zero and the baby can be collected.
    /// </summary>
    public enum Type
    {
        None,
        Run,
        Complete
    }

    /// <summary>
    /// One picked cat: its master record plus the owned instance.
    /// </summary>
    public class SelectCat
    {
        public MstCat mstCat;
        public UserCatData userCat;

        public SelectCat(MstCat mstCat, UserCatData userCat)
        {
            this.mstCat = mstCat;
            this.userCat = userCat;
        }

        /// <summary>
        /// Two picks are the same cat only when the master id, catNo and identity all match.
        /// </summary>
        public bool Compare(SelectCat selectCat)
        {
            return mstCat.id == selectCat.mstCat.id && userCat.catNo == selectCat.userCat.catNo && userCat.identity == selectCat.userCat.identity;
        }

        public bool Compare(MstCat mstCat, UserCatData userCat)
        {
            return this.mstCat.id == mstCat.id && this.userCat.catNo == userCat.catNo && this.userCat.identity == userCat.identity;
        }
    }

    /// <summary>
    /// At most two entries, kept sorted by ClickIdentityNode; slot i of the display shows entry i.
    /// </summary>
    public List<SelectCat> selectCatList = new List<SelectCat>();

    /// <summary>
    /// True only when the active scene is named "House". It decides whether the house or studio
    /// flag and capacity apply.
    /// </summary>
    bool isHouse;

    [Header("エラー")]
    [SerializeField]
    Window errorWindow;

#pragma warning disable 0649
    [SerializeField]
    Window mainWindow;
    [SerializeField]
    Image[] couplingCatImages;
    [SerializeField]
    Text[] couplingNameTexts;
    [SerializeField]
    Text[] couplingLevelTexts;
    [SerializeField]
    GameObject couplingTimeObject;
    [SerializeField]
    Text couplingTimeText;
    [SerializeField]
    GameObject startButtonObject;

    [SerializeField]
    GameObject skipButtonObject;
    [SerializeField]
    GameObject completeButtonObject;
#pragma warning restore 0649

    [SerializeField]
    CatTypeNode typeNodeBase;
    /// <summary>
    /// Recomputed by Update each frame from save data, and also set directly by ClickStartConfirm
    /// and ClickComplete so the following Open renders the new state immediately.
    /// </summary>
    Type type;
    List<CatTypeNode> typeNodeList = new List<CatTypeNode>();

    [Header("種類")]
    [SerializeField]
    Window typeListWindow;
    [SerializeField]
    Text typeListText;
    [SerializeField]
    CatIdentityNode catIdentityNodeBase;
    List<CatIdentityNode> catIdentityNodeList = new List<CatIdentityNode>();

    [SerializeField]
    CatSizeWindow catSizeWindow;

    [SerializeField]
    Window changeConfirmWindow;
    [SerializeField]
    Image changeConfirmImage;
    /// <summary>
    /// Cat waiting on the change confirmation; read by ClickChamgeConfirm.
    /// </summary>
    SelectCat changeCat;

    [Header("詳細")]
    [SerializeField]
    CatStatusWindow statusWindow;

    [SerializeField]
    Window confirmWindow;
    [SerializeField]
    Image[] confirmCatImages;
    [SerializeField]
    Text confirmTimeText;

    [SerializeField]
    Window skipWindow;
    [SerializeField]
    Text skipNeedDiamondText;
    [SerializeField]
    LackWindow lackWindow;

    [SerializeField]
    Window completeWindow;
    [SerializeField]
    Image[] completeCatImages;
    [SerializeField]
    Image completeBabyImage;
    /// <summary>
    /// Baby created by ClickComplete; CloseComplete, SetName and Placement all depend on it being
    /// set first.
    /// </summary>
    UserCatData babyData;

    [SerializeField]
    CatSaleWindow saleWindow;
    [SerializeField]
    CatNameInputWindow nameInputWindow;

    /// <summary>
    /// Placement callback supplied from outside. Its boolean result is only used by Placement.
    /// </summary>
    public Func<MstCat, UserCatData, bool> placementFunc;

    [SerializeField]
    CatPutAwayWindow catPutAwayWindow;

    [Header("インフォメーション")]
    [SerializeField]
    Window informationWindow;
    [SerializeField]
    Text informationText;


    void Start()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
    }


    void Update()
    {
        // Only the first fusion entry's wait drives the state, so both parents are expected to
        // share one timer.
        List<UserCatData> dataList = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);
        if (dataList.Count == 0)
        {
            type = Type.None;

            skipButtonObject.SetActive(false);
            completeButtonObject.SetActive(false);

            couplingTimeObject.SetActive(false);

            UINotice.SetNotice(UINoticeType.FinishCoupling, false);
            return;
        }

        // Any positive wait means Run; zero or below means Complete.
        type = dataList[0].wait > 0 ? Type.Run : Type.Complete;

        // The start button is hidden while a pair is in fusion; UpdateCatImages shows it again
        // once two cats are picked.
        startButtonObject.SetActive(false);

        skipButtonObject.SetActive(type == Type.Run);
        couplingTimeObject.SetActive(type == Type.Run);

        if (couplingTimeObject.activeSelf)
        {
            int second = (int)dataList[0].wait;

            // Formats seconds as hh:mm:ss, for example 3725 gives 01:02:05.
            couplingTimeText.text =
                (second / 3600).ToString("D2") + ":" +
                (second % 3600 / 60).ToString("D2") + ":" +
                (second % 60).ToString("D2");
        }

        completeButtonObject.SetActive(type == Type.Complete);

        UINotice.SetNotice(UINoticeType.FinishCoupling, type == Type.Complete);
    }


    public void Open()
    {
        // Pairing stays locked behind an error window until both tutorials are finished.
        if (!ContestTutorial.IsEnd || !StudioTutorial.IsEnd)
        {
            errorWindow.openFlag = true;
            return;
        }

        // Each open starts with an empty selection, including the reopen after starting or
        // completing.
        selectCatList.Clear();

        UpdateCatImages();
        CreateTypeNode();

        mainWindow.openFlag = true;
    }


    void CreateTypeNode()
    {
        List<MstCat> mstCatList = MstData.CatList;
        int i = 0;

        typeNodeBase.gameObject.SetActive(true);
        for (int j = 0, n = mstCatList.Count; j < n; j++)
        {
            // Only cat types the player owns at least one of get a node.
            if (SaveData.Instance.GetCatPossesionNum(mstCatList[j].id) == 0)
            {
                continue;
            }

            if (typeNodeList.Count <= i)
            {
                CatTypeNode node = Instantiate(typeNodeBase);
                node.transform.SetParent(typeNodeBase.transform.parent, false);
                node.clickAction = ClickTypeIcon;
                typeNodeList.Add(node);
            }

            typeNodeList[i].InitializeCoupling(mstCatList[j]);
            typeNodeList[i].gameObject.SetActive(true);
            i++;
        }
        for (int j = i, n = typeNodeList.Count; j < n; j++)
        {
            typeNodeList[j].gameObject.SetActive(false);
        }

        typeNodeBase.gameObject.SetActive(false);
    }


    void UpdateCatImages()
    {
        // With no fusion running, the slots show the current picks; otherwise they show the cats
        // in fusion from save data.
        if (type == Type.None)
        {
            for (int i = 0, n = couplingCatImages.Length; i < n; i++)
            {
                if (selectCatList.Count > i)
                {
                    couplingCatImages[i].gameObject.SetActive(true);
                    couplingCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon(selectCatList[i].mstCat.id);
                    // Cats whose size is not Normal are drawn at 0.75 scale, here and in the other
                    // icon views.
                    couplingCatImages[i].transform.SetLocalScale(selectCatList[i].userCat.size == CatSizeType.Normal ? 1.0f : 0.75f);
                    couplingNameTexts[i].text = selectCatList[i].userCat.name;
                    couplingLevelTexts[i].text = "Lv." + MstData.GetMstLevelNum(selectCatList[i].userCat.stroke).ToString();
                }
                else
                {
                    couplingCatImages[i].gameObject.SetActive(false);
                    couplingNameTexts[i].text = string.Empty;
                    couplingLevelTexts[i].text = string.Empty;
                }
            }

            // Starting needs exactly the two picks that the selection limit allows.
            startButtonObject.SetActive(selectCatList.Count >= 2);
        }
        else
        {
            List<UserCatData> dataList = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);

            // Indexes the fusion list by image slot, so it needs at least as many cats in fusion
            // as there are slots.
            for (int i = 0, n = couplingCatImages.Length; i < n; i++)
            {
                couplingCatImages[i].gameObject.SetActive(true);
                couplingCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon(dataList[i].catNo);
                couplingNameTexts[i].text = dataList[i].name;
                couplingLevelTexts[i].text = "Lv." + MstData.GetMstLevelNum(dataList[i].stroke).ToString();
            }
        }
    }


    public void ClickTypeIcon(MstCat mstCat)
    {
        // Picking is ignored while a pair is running or waiting to be collected.
        if (type != Type.None)
        {
            return;
        }

        // Line breaks in the localized name are removed for the single-line header.
        typeListText.text = Localization.GetText(mstCat.name).Replace("\n", string.Empty);
        Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);

        List<UserCatData> dataList = SaveData.Instance.GetUserCatDataList(mstCat.id);

        catIdentityNodeBase.gameObject.SetActive(true);
        for (int i = 0, n = dataList.Count; i < n; i++)
        {
            // Pooled identity nodes get their click, press and warning callbacks once, when
            // created.
            if (catIdentityNodeList.Count <= i)
            {
                CatIdentityNode node = Instantiate(catIdentityNodeBase);
                node.transform.SetParent(catIdentityNodeBase.transform.parent, false);
                node.clickAction = ClickIdentityNode;
                node.pressAction = PressIdentityNode;
                node.warningAction = OpenInformation;
                catIdentityNodeList.Add(node);
            }

            catIdentityNodeList[i].InitializeCoupling(mstCat, dataList[i], sprite);
            catIdentityNodeList[i].gameObject.SetActive(true);
        }
        for (int i = dataList.Count, n = catIdentityNodeList.Count; i < n; i++)
        {
            catIdentityNodeList[i].gameObject.SetActive(false);
        }

        catIdentityNodeBase.gameObject.SetActive(false);

        UpdayeIdentityNodeCheck();
        typeListWindow.openFlag = true;
    }


    public void ClickIdentityNode(MstCat mstCat, UserCatData userCat)
    {
        if (type != Type.None)
        {
            return;
        }

        // The checks run in order. First, a grown child (Child mix with no wait left) opens the
        // size window instead of being picked, and the type list closes.
        if (userCat.mix == (int)MixType.Child && userCat.wait <= 0)
        {
            catSizeWindow.Open(userCat);
            typeListWindow.openFlag = false;
            return;
        }

        // A cat placed in the house or studio must first be released through the confirmation
        // window.
        if (userCat.useFlag == (int)UseFlag.House || userCat.useFlag == (int)UseFlag.Studio)
        {
            changeConfirmImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
            changeConfirmImage.transform.SetLocalScale(userCat.size == CatSizeType.Normal ? 1.0f : 0.75f);

            changeCat = new SelectCat(mstCat, userCat);

            changeConfirmWindow.openFlag = true;
            return;
        }

        SelectCat selectCat = new SelectCat(mstCat, userCat);
        // Picking an already picked cat removes it, so a click toggles the selection.
        for (int i = 0, n = selectCatList.Count; i < n; i++)
        {
            if (selectCatList[i].Compare(selectCat))
            {
                selectCatList.RemoveAt(i);
                UpdateCatImages();
                UpdayeIdentityNodeCheck();
                return;
            }
        }

        // A third pick is refused with an information message.
        if (selectCatList.Count >= 2)
        {
            OpenInformation("t304");
            return;
        }

        selectCatList.Add(selectCat);
        // Sorting by catNo, then typeSort, then identity keeps slot order independent of click
        // order.
        selectCatList.Sort((a, b) => {
            if (a.userCat.catNo < b.userCat.catNo)
            {
                return -1;
            }
            else if (a.userCat.catNo > b.userCat.catNo)
            {
                return 1;
            }

            if (a.userCat.typeSort < b.userCat.typeSort)
            {
                return -1;
            }
            else if (a.userCat.typeSort > b.userCat.typeSort)
            {
                return 1;
            }

            if (a.userCat.identity < b.userCat.identity)
            {
                return -1;
            }
            else if (a.userCat.identity > b.userCat.identity)
            {
                return 1;
            }

            return 0;
        });

        UpdateCatImages();
        UpdayeIdentityNodeCheck();
    }


    public void ClickChamgeConfirm()
    {
        if (changeCat == null)
        {
            return;
        }

        // && binds tighter than ||, so placementFunc runs only when the cat sits in the area of
        // the current scene; otherwise its flag is set to Inventory directly.
        if (isHouse && changeCat.userCat.useFlag == (int)UseFlag.House || !isHouse && changeCat.userCat.useFlag == (int)UseFlag.Studio)
        {
            placementFunc(changeCat.mstCat, changeCat.userCat);
        }
        else
        {
            changeCat.userCat.useFlag = (int)UseFlag.Inventory;
        }

        // Rebuilds the type nodes after the release and then repeats the click, so the released
        // cat goes through the normal pick path.
        CreateTypeNode();
        ClickIdentityNode(changeCat.mstCat, changeCat.userCat);

        changeConfirmWindow.openFlag = false;
    }


    void UpdayeIdentityNodeCheck()
    {
        // Every pooled node, hidden ones included, is marked as picked or not according to whether
        // it matches any entry in selectCatList.
        for (int i = 0, n = catIdentityNodeList.Count; i < n; i++)
        {
            bool check = false;
            for (int j = 0, m = selectCatList.Count; j < m; j++)
            {
                if (selectCatList[j].Compare(catIdentityNodeList[i].mstCat, catIdentityNodeList[i].userCat))
                {
                    catIdentityNodeList[i].SetSelectCoupling(true);
                    check = true;
                    break;
                }
            }

            if (!check)
            {
                catIdentityNodeList[i].SetSelectCoupling(false);
            }
        }
    }


    public void PressIdentityNode(MstCat mstCat, UserCatData userCat)
    {
        statusWindow.Open(mstCat, userCat);
    }


    public void ClickStart()
    {
        // Reads selectCatList by confirm-slot index, so it relies on the start button only
        // appearing once two cats are picked.
        for (int i = 0, n = confirmCatImages.Length; i < n; i++)
        {
            confirmCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon(selectCatList[i].mstCat.id);
            confirmCatImages[i].transform.SetLocalScale(selectCatList[i].userCat.size == CatSizeType.Normal ? 1.0f : 0.75f);

        }

        // Shows the master coupling time in the same hh:mm:ss form as the running timer.
        int second = MstData.CouplingTime;

        confirmTimeText.text =
                (second / 3600).ToString("D2") + ":" +
                (second % 3600 / 60).ToString("D2") + ":" +
                (second % 60).ToString("D2");

        confirmWindow.openFlag = true;
    }


    public void ClickStartConfirm()
    {
        // Marks both picks as in fusion with the full wait, which is what Update later finds in
        // save data.
        for (int i = 0, n = selectCatList.Count; i < n; i++)
        {
            selectCatList[i].userCat.mix = (int)MixType.Fusion;
            selectCatList[i].userCat.wait = MstData.CouplingTime;
        }

        // Set before Open so UpdateCatImages takes the running branch straight away.
        type = Type.Run;

        Open();

        confirmWindow.openFlag = false;
    }


    public void ClickSkip()
    {
        List<UserCatData> dataList = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);
        if (dataList.Count == 0)
        {
            return;
        }

        // The diamond cost shown depends on the seconds still remaining.
        int remaining = (int)dataList[0].wait;

        int diamondNum = MstData.GetCouplingSkipDiamondNum(remaining);
        skipNeedDiamondText.text = "x" + diamondNum.ToString();

        skipWindow.openFlag = true;
    }


    public void ClickSkipConfirm()
    {
        List<UserCatData> dataList = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);
        if (dataList.Count == 0)
        {
            skipWindow.openFlag = false;
            return;
        }

        // The cost is recomputed from the current wait rather than taken from the text shown
        // earlier; a cost of zero just closes the window.
        int diamondNum = MstData.GetCouplingSkipDiamondNum((int)dataList[0].wait);
        if (diamondNum == 0)
        {
            skipWindow.openFlag = false;
            return;
        }

        // When CheckCurrency returns true, nothing is spent and the skip window stays open.
        if (lackWindow.CheckCurrency(0, diamondNum))
        {
            return;
        }

        // The remaining seconds are kept before zeroing, so the history record gets the skipped
        // time.
        int hstSecond = (int)dataList[0].wait;

        // Zeroing every cat in fusion lets the next Update switch to Complete.
        for (int i = 0, n = dataList.Count; i < n; i++)
        {
            dataList[i].wait = 0;
        }

        SaveData.Instance.diamond -= diamondNum;
        // The balance argument adds the cost back, so it is the balance before the deduction.
        BuyManager.SendHst(1005, 0, 0, 1, diamondNum, SaveData.Instance.diamond + diamondNum, hstSecond);

        skipWindow.openFlag = false;
    }


    public void ClickComplete()
    {
        List<UserCatData> dataList = SaveData.Instance.GetMixUserCatData((int)MixType.Fusion);
        // Completion needs exactly two cats in fusion, one per parent slot.
        if (dataList == null || dataList.Count != 2)
        {
            return;
        }

        for (int i = 0, n = completeCatImages.Length; i < n; i++)
        {
            completeCatImages[i].gameObject.SetActive(true);
            completeCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon(dataList[i].catNo);
            completeCatImages[i].transform.SetLocalScale(dataList[i].size == CatSizeType.Normal ? 1.0f : 0.75f);
        }

        // Range with int bounds excludes 2, so each parent's catNo is chosen with equal chance.
        int catNo = UnityEngine.Random.Range(0, 2) == 1 ? dataList[0].catNo : dataList[1].catNo;

        BuyManager.AddItem(BuyManager.Category.Cat, catNo, 1);

        // The new cat is taken as the last one added with this catNo and turned into a small child
        // that must wait BabyGrowthTime; ClickIdentityNode later routes it to the size window.
        babyData = SaveData.Instance.GetLastAddCatData(catNo);
        if (babyData != null)
        {
            babyData.mix = (int)MixType.Child;
            babyData.wait = MstData.BabyGrowthTime;
            babyData.size = CatSizeType.Small;
        }

        completeBabyImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(catNo);

        // Clearing the parents' mix removes them from the fusion list, so Update returns to None.
        for (int i = 0, n = dataList.Count; i < n; i++)
        {
            dataList[i].mix = (int)MixType.None;
        }

        type = Type.None;

        Open();

        completeWindow.openFlag = true;
    }


    public void CloseComplete()
    {
        completeWindow.openFlag = false;

        // With more than 10 cats of this kind, the sale window is offered instead of naming.
        List<UserCatData> dataList = SaveData.Instance.GetUserCatDataFromCatNo(babyData.catNo);
        if (dataList.Count > 10)
        {
            saleWindow.Open(babyData);
        }
        else
        {
            SetName();
        }
    }


    public void SetName()
    {
        // Naming happens only while the main window is open.
        if (!mainWindow.openFlag)
        {
            return;
        }

        // Fetched again by catNo, so the name input gets the latest added record.
        babyData = SaveData.Instance.GetLastAddCatData(babyData.catNo);

        // Listeners are cleared first so each naming run triggers CheckPlacement exactly once.
        nameInputWindow.finishEvent.RemoveAllListeners();
        nameInputWindow.finishEvent.AddListener(() => {
            CheckPlacement();
        });
        nameInputWindow.Open(babyData);
    }


    void CheckPlacement()
    {
        // Uses the house or studio capacity and count according to the current scene; a full area
        // opens the put-away window instead of placing.
        int capacity = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
        int count = SaveData.Instance.GetUserCatDataFromUseFlag(isHouse ? UseFlag.House : UseFlag.Studio).Count;
        if (capacity <= count)
        {
            catPutAwayWindow.Open();
        }
        else
        {
            Placement();
        }
    }


    public void Placement()
    {
        if (placementFunc != null)
        {
            MstCat mstCat = MstData.GetMstCat(babyData.catNo);
            // The window reopens only when placement succeeds.
            if (placementFunc(mstCat, babyData))
            {
                Open();
            }
        }
    }


    /// <summary>
    /// Shows the localized text for key; also wired as the identity nodes' warning callback.
    /// </summary>
    public void OpenInformation(string key)
    {
        informationText.text = Localization.GetText(key);
        informationWindow.openFlag = true;
    }
}
