/*
 * Runs a limited-time cat offer that is bought with pad points. Start asks the server for the
 * current offer, stores it in a static field and enables the header button and notice. Open fills
 * the shop from that data, including a rounded time-left label. ClickBuy checks pad points and
 * sends the purchase request. On success, the points are deducted locally, the cat is added and
 * the offer is cleared. isConnect keeps a second request from starting while one is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LimitedCatWindow : MonoBehaviour {

    [System.Serializable]
    public class MstLimitedCatDto
    {
        public int id;
        public int android;
        public int ios;
        public int cat_no;
        public int price;
        public string finish_datetime;
        private DateTime datetime;

        public DateTime FinishDatetime
        {
            get
            {
                // default(DateTime) marks "not parsed yet," so finish_datetime is parsed on first
                // access and cached after that.
                if (datetime == default(DateTime))
                {
                    datetime = DateTime.Parse(finish_datetime);
                }

                return datetime;
            }
        }

    }

    public class LimitedCatJson : JALNEDOR.Json.JsonBase
    {
        public bool isNone;
        public MstLimitedCatDto mstLimitedCat;
    }

    [SerializeField]
    private Button headerButton;
    [SerializeField]
    private GameObject headerNotice;
    private bool isConnect;

    [SerializeField]
    private Window shopWindow;
    [SerializeField]
    private Image[] catImages;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text[] priceTexts;
    [SerializeField]
    private Text[] padPointTexts;
    [SerializeField]
    private Text leftTimeText;
    [SerializeField]
    private Text finishTimeText;

    [SerializeField]
    private Window updateWindow;
    [SerializeField]
    private LackWindow lackWindow;
    [SerializeField]
    private Window confirmWindow;
    [SerializeField]
    private Window resultWindow;

    /// <summary>
    /// Static, so the fetched offer outlives this component and is shared by every instance.
    /// </summary>
    private static LimitedCatJson limitedCatJson = null;

    private void Start()
    {
        isConnect = true;
        headerNotice.SetActive(false);
        new JALNEDOR.Json.JsonController<LimitedCatJson>(
            JALNEDOR.Url.User("GetLimitedCat"),
            SuccessGetLimitedCat,
            () =>
            {
                isConnect = false;
            },
            "generate_id", MainManager.User.GenerateId,
            "os", (int)SaveData.PlatformType.Android);
    }

    private void SuccessGetLimitedCat(LimitedCatJson json)
    {
        isConnect = false;

        if (json == null)
        {
            return;
        }

        limitedCatJson = json;

        // isNone disables the header button. The notice shows only when this offer's id is newer
        // than the last one the player has seen.
        headerButton.interactable = !limitedCatJson.isNone;

        if (headerButton.interactable)
        {
            headerNotice.SetActive(SaveData.Instance.newestLimitedCat < limitedCatJson.mstLimitedCat.id);
        }

    }


    public void Open()
    {
        // No offer has loaded yet, either because the request failed or is still pending, so an
        // error is shown instead.
        if (limitedCatJson == null)
        {
            LoadingWindow.OpenError();
            return;
        }

        MstCat mstCat = MstData.GetMstCat(limitedCatJson.mstLimitedCat.cat_no);

        // No local master entry exists for cat_no, so the update window is shown instead of the
        // shop.
        if (mstCat == null)
        {
            updateWindow.openFlag = true;
            return;
        }

        // Opening marks this offer as seen, which clears the header notice.
        if (SaveData.Instance.newestLimitedCat < limitedCatJson.mstLimitedCat.id)
        {
            SaveData.Instance.newestLimitedCat = limitedCatJson.mstLimitedCat.id;
            headerNotice.SetActive(false);
        }

        var catIcon = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);

        for (int i = 0, n = catImages.Length; i < n; i++)
        {
            catImages[i].sprite = catIcon;
        }

        nameText.text = Localization.GetText(mstCat.name);

        for (int i = 0, n = priceTexts.Length; i < n; i++)
        {
            priceTexts[i].text = limitedCatJson.mstLimitedCat.price.ToString();
        }

        for (int i = 0, n = padPointTexts.Length; i < n; i++)
        {
            padPointTexts[i].text = SaveData.Instance.padPoint.ToString();
        }

        // The time left is measured against the server time sent with the response, not the device
        // clock.
        var leftTimeSpan = limitedCatJson.mstLimitedCat.FinishDatetime - limitedCatJson.ServerDatetime;

        string time = string.Empty;
        // Only the largest unit is shown. Days are capped at 99, so 2 days 5 hours shows "2" plus
        // the day text, and 0 days 3 hours shows "3" plus the hour text. When no unit is positive,
        // including when the offer has expired, it shows 1 minute.
        if (leftTimeSpan.Days > 0)
        {
            if (leftTimeSpan.Days >= 99)
            {
                time = "99" + Localization.GetText("t394");
            }
            else
            {
                time = leftTimeSpan.Days + Localization.GetText("t394");
            }
        }
        else if (leftTimeSpan.Hours > 0)
        {
            time = leftTimeSpan.Hours + Localization.GetText("t395");
        }
        else if (leftTimeSpan.Minutes > 0)
        {
            time = leftTimeSpan.Minutes + Localization.GetText("t396");
        }
        else
        {
            time = "1" + Localization.GetText("t396");
        }

        leftTimeText.text = Localization.GetText("t393") + time;
        // Japanese uses a year-first format. Other languages get a month-name format with a "
        // (JST)" suffix.
        finishTimeText.text = SaveData.Instance.japanese ? limitedCatJson.mstLimitedCat.FinishDatetime.ToString("yyy/M/d H:mm") : limitedCatJson.mstLimitedCat.FinishDatetime.ToString("MMM/d/yyy H:mm") + " (JST)";

        shopWindow.openFlag = true;

    }

    public void ClickBuy()
    {
        // The price is charged in pad points, so only the padPoint slot is checked.
        if (lackWindow.CheckCurrency(0, 0, limitedCatJson.mstLimitedCat.price, 0))
        {
            return;
        }

        // The currency check runs first, so the lack window can still open while a request is
        // pending.
        if (isConnect)
        {
            return;
        }
        isConnect = true;

        new JALNEDOR.Json.JsonController<JALNEDOR.Json.JsonBase>(
            JALNEDOR.Url.User("BuyLimitedCat"),
            SuccessBuyLimitedCat,
            () =>
            {
                LoadingWindow.OpenError();
                isConnect = false;
            },
            "generate_id", MainManager.User.GenerateId,
            "mst_id", limitedCatJson.mstLimitedCat.id);
    }

    private void SuccessBuyLimitedCat(JALNEDOR.Json.JsonBase json)
    {
        isConnect = false;

        confirmWindow.openFlag = false;
        resultWindow.openFlag = true;
        shopWindow.openFlag = false;

        headerButton.interactable = false;
        // The deduction and the cat grant are applied locally after the server confirms the
        // purchase.
        SaveData.Instance.padPoint -= limitedCatJson.mstLimitedCat.price;
        BuyManager.AddItem(BuyManager.Category.Cat, limitedCatJson.mstLimitedCat.cat_no, 1);
        SoundManager.PlaySe("UseDiamond");

        // Marks the offer as gone, matching the disabled header button.
        limitedCatJson.isNone = true;
        limitedCatJson.mstLimitedCat = null;

    }

}
