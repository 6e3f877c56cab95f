/*
 * Defines a fixed table of staged achievements, five for each achievement type, and uses it to
 * drive the achievement list window and its notice badge. Progress is kept in SaveData as a
 * claimed step count for each type. Init compares that count with each type's entries, shows the
 * next claimable entry of each type first and the claimed ones after it, and reuses pooled row
 * objects. Claiming one entry through GetItem, or all claimable rows through ClickBulkGet, grants
 * the reward, advances the saved step and calls Init again. Init then refreshes the notice through
 * HasAchieveNotice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchieveManager : MonoBehaviour {
    [SerializeField]
    GetWindow getWindow;
    /// <summary>
    /// Built once by the static constructor. Each type's entries are in step order with rising
    /// conditionNum. Init and HasAchieveNotice rely on an entry's index in its type's list being
    /// its step minus one.
    /// </summary>
    public static List<Achieve> AchieveList;

    /// <summary>
    /// Values start at 1, and Max is only a loop bound, not a real type. The integers 1 to 18 in
    /// the static table map onto these members in order, and GetAchieveConditionTextKey uses the
    /// number directly.
    /// </summary>
    public enum AchieveType
    {
        CatType=1,
        TotalStripeCharm,
        TotalFluffyCharm,
        TotalChillinCharm,
        TotalActiveharm,
        ToyType,
        PolishSpring,
        PolishSummer,
        PolishAutumn,
        PolishWinter,
        PuzzleProgress,
        ClearContestEasy,
        ClearContestNormal,
        ClearContestHard,
        ClearContestVeryHard,
        LoginCount,
        CaptureCount,
        ShareCount,
        Max,
    }

    /// <summary>
    /// One achievement stage: which counter it watches, the threshold conditionNum that counter
    /// must reach, and the reward granted when it is claimed.
    /// </summary>
    [Serializable]
    public class Achieve
    {
        /// <summary>
        /// GetItem also stores this as SaveData.selectBadge when no badge is selected yet.
        /// </summary>
        public int id;
        public AchieveType achieveType;
        /// <summary>
        /// Position within its type, starting at 1. After a claim this value becomes the type's
        /// saved step, so the next unclaimed entry sits at the list index equal to it.
        /// </summary>
        public int step;
        public BuyManager.Category itemType;
        public int itemId;
        public int itemNum;
        public int conditionNum;

        public Achieve(int id, int achieveType, int step, int itemType, int itemId, int itemNum, int conditionNum)
        {
            this.id = id;
            // Plain cast with no range check; the static table passes only 1 to 18.
            this.achieveType = (AchieveManager.AchieveType)achieveType;
            this.step = step;
            this.itemType = ConvertItem(itemType);
            this.itemId = itemId;
            this.itemNum = itemNum;
            this.conditionNum = conditionNum;
        }
        /// <summary>
        /// Only code 1 maps to Diamond; every other code yields Category.None.
        /// </summary>
        BuyManager.Category ConvertItem(int itemType)
        {
            switch (itemType)
            {
                case 1:return BuyManager.Category.Diamond;
                default:break;
            }
            return BuyManager.Category.None;
        }
    }

    [SerializeField]
    Window achieveWindow;
    [SerializeField]
    AchieveItem achieveItem;

    /// <summary>
    /// Pool of row objects reused across Init calls. Rows beyond those in use are hidden, not
    /// destroyed.
    /// </summary>
    [SerializeField]
    List<AchieveItem> achieveItemList = new List<AchieveItem>();

    /// <summary>
    /// Claims the given achievement by passing it straight to GetItem.
    /// </summary>
    public void FinishAchieve(Achieve achieve)
    {
        GetItem(achieve);
    }
    public void GetItem(Achieve achieve)
    {
        // A null achievement grants nothing and leaves save data and the list untouched.
        if (achieve == null)
        {
            return;
        }

        BuyManager.AddItem(achieve.itemType, achieve.itemId, achieve.itemNum);
        getWindow.Open(new BuyManager.Item[] { new BuyManager.Item(achieve.itemType, achieve.itemId, achieve.itemNum) });
        // The first claimed achievement becomes the selected badge when none is set; later claims
        // leave the selection alone.
        if(SaveData.Instance.selectBadge == 0)
        {
            SaveData.Instance.selectBadge = achieve.id;
        }


        // Writes this entry's step as the claimed count. Init then moves the row into the finished
        // group and shows the next stage as current.
        SaveData.Instance.SetAchieveStep(achieve.achieveType, achieve.step);
        Init();
    }

    /// <summary>
    /// Walks the type's entries in ascending threshold order and returns the one whose conditionNum
    /// equals the value exactly. A value between thresholds, or above the last one, returns null.
    /// Example for CatType: 10 returns id 2, while 11 skips 3 and 10, then meets 20 and returns
    /// null.
    /// </summary>
    public static Achieve CheckAchieve(AchieveType achieveType, int conditionNum)
    {
        List<Achieve> achieveList = GetAchieveList(achieveType);
        int length = achieveList.Count;
        for (int i = 0; i < length; i++)
        {
            if(conditionNum > achieveList[i].conditionNum)
            {
                continue;
            }
            else if(conditionNum == achieveList[i].conditionNum)
            {
                return achieveList[i];
            }
            else if(conditionNum < achieveList[i].conditionNum)
            {
                return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear filter of the shared table that keeps its order. It returns an empty list, not null,
    /// for a type with no entries such as Max.
    /// </summary>
    public static List<Achieve> GetAchieveList(AchieveType achieveType)
    {
        List<Achieve> achieveList = new List<Achieve>();
        int len = AchieveList.Count;
        for (int i = 0; i < len; i++)
        {
            if(AchieveList[i].achieveType == achieveType)
            {
                achieveList.Add(AchieveList[i]);
            }
        }
        return achieveList;
    }

    /// <summary>
    /// Builds the localization key from the enum's number; for example LoginCount, which is 16,
    /// gives "ac16".
    /// </summary>
    public static string GetAchieveConditionTextKey(AchieveType achieveType)
    {
        return "ac" + (int)achieveType;
    }
    public static string GetAchieveConditionText(AchieveType achieveType)
    {
        return Localization.GetText(GetAchieveConditionTextKey(achieveType));
    }
    /// <summary>
    /// Reads the current progress value that gets compared with conditionNum. The charm types pass
    /// arguments 5 to 8, and the polish and contest types pass 1 to 4, in enum order.
    /// </summary>
    public static int GetAchieveConditionNum(AchieveType achieveType)
    {
        switch (achieveType)
        {
            case AchieveType.CatType:
                {
                    return SaveData.Instance.GetCatTypeNum();
                }
            case AchieveType.TotalStripeCharm:
                {
                    return SaveData.GetCatTotalCharmLevelFromElement(5);
                }
            case AchieveType.TotalFluffyCharm:
                {
                    return SaveData.GetCatTotalCharmLevelFromElement(6);
                }
            case AchieveType.TotalChillinCharm:
                {
                    return SaveData.GetCatTotalCharmLevelFromElement(7);
                }
            case AchieveType.TotalActiveharm:
                {
                    return SaveData.GetCatTotalCharmLevelFromElement(8);
                }
            case AchieveType.ToyType:
                {
                    return SaveData.Instance.GetBuildingTypeNum();
                }
            case AchieveType.PolishSpring:
                {
                    return SaveData.Instance.GetPolishCount(1);
                }
            case AchieveType.PolishSummer:
                {
                    return SaveData.Instance.GetPolishCount(2);
                }
            case AchieveType.PolishAutumn:
                {
                    return SaveData.Instance.GetPolishCount(3);
                }
            case AchieveType.PolishWinter:
                {
                    return SaveData.Instance.GetPolishCount(4);
                }
            case AchieveType.PuzzleProgress:
                {
                    return SaveData.Instance.GetLastPuzzleStage();
                }
            case AchieveType.ClearContestEasy:
                {
                    return SaveData.Instance.GetClearContest(1);
                }
            case AchieveType.ClearContestNormal:
                {
                    return SaveData.Instance.GetClearContest(2);
                }
            case AchieveType.ClearContestHard:
                {
                    return SaveData.Instance.GetClearContest(3);
                }
            case AchieveType.ClearContestVeryHard:
                {
                    return SaveData.Instance.GetClearContest(4);
                }
            case AchieveType.LoginCount:
                {
                    return SaveData.Instance.totalLogin;
                }
            case AchieveType.CaptureCount:
                {
                    return SaveData.Instance.totalCaptureCount;
                }
            case AchieveType.ShareCount:
                {
                    return SaveData.Instance.totlaShareCount;
                }
            // Max, or any value not listed, reports zero progress.
            default:break;
        }
        return 0;
    }

    /// <summary>
    /// Fills the list and the notice as soon as the object starts, before the window is first
    /// opened.
    /// </summary>
    void Start()
    {
        Init();
    }

    public void Open()
    {
        // Rebuilds the rows from current save data before the window is shown, so progress changed
        // elsewhere is reflected.
        Init();
        achieveWindow.openFlag = true;
    }

    /// <summary>
    /// Rebuilds the displayed rows. With a saved step s for a type, the entry at index s (step s+1)
    /// is the current goal and the entries below index s are claimed. For example s = 2 makes step
    /// 3 current and steps 1 and 2 finished, while s = 5 leaves only finished rows for that type.
    /// </summary>
    public void Init()
    {
        AchieveType achieveType = 0;
        int achieveStep = 0;
        List<Achieve> achieveListTemp = new List<Achieve>();
        List<Achieve> achieveNowList = new List<Achieve>();
        List<Achieve> achieveFinishList = new List<Achieve>();

        Achieve achieve = null;

        // Starts at 1 because the enum has no member 0, and stops before Max.
        for(int i = 1; i < (int)AchieveType.Max; i++)
        {
            achieveType = (AchieveType)i;

            achieveStep = SaveData.Instance.GetAchieveStep(achieveType);
            achieveListTemp = GetAchieveList(achieveType);
            if(achieveListTemp == null)
            {
                continue;
            }
            int length = achieveListTemp.Count;
            for(int j = 0; j < length; j++)
            {
                achieve = achieveListTemp[j];

                if(achieve == null)
                {
                    continue;
                }

                if(j == achieveStep)
                {
                    achieveNowList.Add(achieve);
                }
                else if (j < achieveStep)
                {
                    achieveFinishList.Add(achieve);
                }
                else
                {
                    continue;
                }
                
            }
        }
        // The template is active while rows are built, then hidden again afterwards so it does not
        // stay visible as a row itself.
        achieveItem.gameObject.SetActive(true);
        int len = achieveNowList.Count;
        for(int i = 0; i < len; i++)
        {
            // Current goals fill the first row slots and finished ones follow from index
            // achieveNowList.Count, so the indices run consecutively from 0.
            CreateAchieveItem(achieveNowList[i], i);
        }
        len = achieveFinishList.Count;
        for (int i = 0; i < len; i++)
        {
            CreateAchieveItem(achieveFinishList[i], achieveNowList.Count+i );
        }
        len = achieveItemList.Count;
        // Hides pooled rows left over from an earlier, longer list.
        for (int i = achieveNowList.Count + achieveFinishList.Count; i < len; i++)
        {
            achieveItemList[i].gameObject.SetActive(false);
        }
        achieveItem.gameObject.SetActive(false);



        // Keeps the notice badge in step with the freshly built rows.
        InitAchieveNotice();
    }

    void InitAchieveNotice()
    {
        UINotice.SetNotice(UINoticeType.Achieve, HasAchieveNotice());
    }
    /// <summary>
    /// Indices arrive consecutively from 0. When index reaches the pool size it equals Count, so
    /// the new clone is appended exactly at that index.
    /// </summary>
    void CreateAchieveItem(Achieve achieve,int index)
    {
        AchieveItem ai = null;
        if(achieveItemList.Count <= index)
        {
            ai = Instantiate(achieveItem);
            // Parented beside the template with worldPositionStays false, so the clone keeps its
            // local layout values under the same container.
            ai.transform.SetParent(achieveItem.transform.parent, false);
            achieveItemList.Add(ai);
        }
        else
        {
            ai = achieveItemList[index];
        }
        // Rebinds the row to this manager and entry each time, because a pooled row may have shown
        // a different achievement before.
        ai.Init(this, achieve);
        ai.gameObject.SetActive(true);
    }

    /// <summary>
    /// Recomputes from save data alone, without the UI rows, so it can be called statically. It
    /// returns true at the first current goal whose progress is at or above its threshold and whose
    /// step is not below the saved step.
    /// </summary>
    public static bool HasAchieveNotice()
    {
        AchieveType achieveType = 0;
        int achieveStep = 0;
        List<Achieve> achieveListTemp = new List<Achieve>();
        List<Achieve> achieveNowList = new List<Achieve>();
        Achieve achieve = null;
        for (int i = 1; i < (int)AchieveType.Max; i++)
        {
            achieveType = (AchieveType)i;

            achieveStep = SaveData.Instance.GetAchieveStep(achieveType);
            achieveListTemp = GetAchieveList(achieveType);
            if (achieveListTemp == null)
            {
                continue;
            }
            int length = achieveListTemp.Count;
            for (int j = 0; j < length; j++)
            {
                achieve = achieveListTemp[j];

                if (achieve == null)
                {
                    continue;
                }

                if (j == achieveStep)
                {
                    achieveNowList.Add(achieve);
                }
                else
                {
                    continue;
                }
            }
        }
        int len = achieveNowList.Count;
        for (int i = 0; i < len; i++)
        {
            if(achieveNowList[i] == null)
            {
                continue;
            }
            bool isReached = false;
            bool isReceived = false;
            int nowNum = 0;
            nowNum = GetAchieveConditionNum(achieveNowList[i].achieveType);
            isReached = nowNum >= achieveNowList[i].conditionNum;
            isReceived = achieveNowList[i].step < SaveData.Instance.GetAchieveStep(achieveNowList[i].achieveType);
            if (isReached && !isReceived)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Claims every visible row whose IsGetAchieve is true in one pass and shows all the rewards
    /// together in a single get window. Unlike GetItem, it does not set selectBadge. Inactive
    /// pooled rows are skipped because they may still hold stale entries.
    /// </summary>
    public void ClickBulkGet()
    {
        List<Achieve> achieveList = new List<Achieve>();

        int len = achieveItemList.Count;
        for (int i = 0; i < len; i++)
        {
            if (achieveItemList[i].gameObject.activeSelf)
            {
                if (achieveItemList[i].IsGetAchieve)
                {
                    achieveList.Add(achieveItemList[i].achieve);
                }
            }
        }
        // With nothing claimable, no window opens and no save data changes.
        if(achieveList.Count == 0)
        {
            return;
        }

        List<BuyManager.Item> buyItem = new List<BuyManager.Item>();
        len = achieveList.Count;
        for (int i = 0; i < len; i++)
        {
            Achieve a = achieveList[i];
            BuyManager.AddItem(a.itemType, a.itemId, a.itemNum);
            buyItem.Add(new BuyManager.Item(a.itemType, a.itemId, a.itemNum));
            // Each claimed entry's step is written as its type's saved step.
            SaveData.Instance.SetAchieveStep(a.achieveType, a.step);
        }
        getWindow.Open(buyItem.ToArray());
        // Refreshes the rows and the notice once every step has been saved.
        Init();
    }

    /// <summary>
    /// Fills AchieveList before any static member is used. Each entry's arguments are id, type,
    /// step, reward item code, item id, item count and threshold. Every entry rewards code 1
    /// (Diamond) with a count equal to its step; for example id 3 is CatType step 3, which gives 3
    /// Diamonds at a threshold of 20.
    /// </summary>
    static AchieveManager()
    {
        List<Achieve> achieveList = new List<Achieve>();

        achieveList.Add(new Achieve(1, 1, 1, 1, 0, 1, 3));
        achieveList.Add(new Achieve(2, 1, 2, 1, 0, 2, 10));
        achieveList.Add(new Achieve(3, 1, 3, 1, 0, 3, 20));
        achieveList.Add(new Achieve(4, 1, 4, 1, 0, 4, 30));
        achieveList.Add(new Achieve(5, 1, 5, 1, 0, 5, 50));

        achieveList.Add(new Achieve(6, 2, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(7, 2, 2, 1, 0, 2, 40));
        achieveList.Add(new Achieve(8, 2, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(9, 2, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(10, 2, 5, 1, 0, 5, 500));

        achieveList.Add(new Achieve(11, 3, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(12, 3, 2, 1, 0, 2, 40));
        achieveList.Add(new Achieve(13, 3, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(14, 3, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(15, 3, 5, 1, 0, 5, 500));

        achieveList.Add(new Achieve(16, 4, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(17, 4, 2, 1, 0, 2, 40));
        achieveList.Add(new Achieve(18, 4, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(19, 4, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(20, 4, 5, 1, 0, 5, 500));

        achieveList.Add(new Achieve(21, 5, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(22, 5, 2, 1, 0, 2, 40));
        achieveList.Add(new Achieve(23, 5, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(24, 5, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(25, 5, 5, 1, 0, 5, 500));

        achieveList.Add(new Achieve(26, 6, 1, 1, 0, 1, 3));
        achieveList.Add(new Achieve(27, 6, 2, 1, 0, 2, 10));
        achieveList.Add(new Achieve(28, 6, 3, 1, 0, 3, 50));
        achieveList.Add(new Achieve(29, 6, 4, 1, 0, 4, 100));
        achieveList.Add(new Achieve(30, 6, 5, 1, 0, 5, 180));

        achieveList.Add(new Achieve(31, 7, 1, 1, 0, 1, 2));
        achieveList.Add(new Achieve(32, 7, 2, 1, 0, 2, 5));
        achieveList.Add(new Achieve(33, 7, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(34, 7, 4, 1, 0, 4, 80));
        achieveList.Add(new Achieve(35, 7, 5, 1, 0, 5, 120));

        achieveList.Add(new Achieve(36, 8, 1, 1, 0, 1, 2));
        achieveList.Add(new Achieve(37, 8, 2, 1, 0, 2, 5));
        achieveList.Add(new Achieve(38, 8, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(39, 8, 4, 1, 0, 4, 80));
        achieveList.Add(new Achieve(40, 8, 5, 1, 0, 5, 120));

        achieveList.Add(new Achieve(41, 9, 1, 1, 0, 1, 2));
        achieveList.Add(new Achieve(42, 9, 2, 1, 0, 2, 5));
        achieveList.Add(new Achieve(43, 9, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(44, 9, 4, 1, 0, 4, 80));
        achieveList.Add(new Achieve(45, 9, 5, 1, 0, 5, 120));

        achieveList.Add(new Achieve(46, 10, 1, 1, 0, 1, 2));
        achieveList.Add(new Achieve(47, 10, 2, 1, 0, 2, 5));
        achieveList.Add(new Achieve(48, 10, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(49, 10, 4, 1, 0, 4, 80));
        achieveList.Add(new Achieve(50, 10, 5, 1, 0, 5, 120));

        achieveList.Add(new Achieve(51, 11, 1, 1, 0, 1, 3));
        achieveList.Add(new Achieve(52, 11, 2, 1, 0, 2, 15));
        achieveList.Add(new Achieve(53, 11, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(54, 11, 4, 1, 0, 4, 100));
        achieveList.Add(new Achieve(55, 11, 5, 1, 0, 5, 300));

        achieveList.Add(new Achieve(56, 12, 1, 1, 0, 1, 3));
        achieveList.Add(new Achieve(57, 12, 2, 1, 0, 2, 15));
        achieveList.Add(new Achieve(58, 12, 3, 1, 0, 3, 50));
        achieveList.Add(new Achieve(59, 12, 4, 1, 0, 4, 150));
        achieveList.Add(new Achieve(60, 12, 5, 1, 0, 5, 300));

        achieveList.Add(new Achieve(61, 13, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(62, 13, 2, 1, 0, 2, 30));
        achieveList.Add(new Achieve(63, 13, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(64, 13, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(65, 13, 5, 1, 0, 5, 500));

        achieveList.Add(new Achieve(66, 14, 1, 1, 0, 1, 15));
        achieveList.Add(new Achieve(67, 14, 2, 1, 0, 2, 50));
        achieveList.Add(new Achieve(68, 14, 3, 1, 0, 3, 150));
        achieveList.Add(new Achieve(69, 14, 4, 1, 0, 4, 500));
        achieveList.Add(new Achieve(70, 14, 5, 1, 0, 5, 900));

        achieveList.Add(new Achieve(71, 15, 1, 1, 0, 1, 20));
        achieveList.Add(new Achieve(72, 15, 2, 1, 0, 2, 80));
        achieveList.Add(new Achieve(73, 15, 3, 1, 0, 3, 200));
        achieveList.Add(new Achieve(74, 15, 4, 1, 0, 4, 700));
        achieveList.Add(new Achieve(75, 15, 5, 1, 0, 5, 1200));

        achieveList.Add(new Achieve(76, 16, 1, 1, 0, 1, 2));
        achieveList.Add(new Achieve(77, 16, 2, 1, 0, 2, 7));
        achieveList.Add(new Achieve(78, 16, 3, 1, 0, 3, 30));
        achieveList.Add(new Achieve(79, 16, 4, 1, 0, 4, 100));
        achieveList.Add(new Achieve(80, 16, 5, 1, 0, 5, 365));

        achieveList.Add(new Achieve(81, 17, 1, 1, 0, 1, 30));
        achieveList.Add(new Achieve(82, 17, 2, 1, 0, 2, 100));
        achieveList.Add(new Achieve(83, 17, 3, 1, 0, 3, 500));
        achieveList.Add(new Achieve(84, 17, 4, 1, 0, 4, 1000));
        achieveList.Add(new Achieve(85, 17, 5, 1, 0, 5, 3000));

        achieveList.Add(new Achieve(86, 18, 1, 1, 0, 1, 10));
        achieveList.Add(new Achieve(87, 18, 2, 1, 0, 2, 30));
        achieveList.Add(new Achieve(88, 18, 3, 1, 0, 3, 100));
        achieveList.Add(new Achieve(89, 18, 4, 1, 0, 4, 300));
        achieveList.Add(new Achieve(90, 18, 5, 1, 0, 5, 500));

        // Assigned only after all 90 entries have been added.
        AchieveList = achieveList;
    }

}
