/*
 * Fills one row of a friend list from a TblUserProfileDto and forwards the row's button clicks to
 * the owning FriendWindow. FriendWindow clones these rows and calls either InitializeFriend
 * (friend, search-result and recommend rows, which show how long ago the user updated) or
 * InitializeApproval (rows for the request and unapproved lists). Both initializers store the
 * profile that the click handlers later pass back, so an initializer must run before any click is
 * handled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendListNode : MonoBehaviour
{
    [SerializeField]
    private FriendWindow friendWindow;
    [SerializeField]
    private Image catImage;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Image badgeImage;
    [SerializeField]
    private Text updateText;

    /// <summary>
    /// Profile shown by this row. Either initializer sets it, and each click handler hands it, or
    /// its user_id, back to FriendWindow.
    /// </summary>
    private FriendWindow.TblUserProfileDto profile;
    /// <summary>
    /// True only for rows built from the recommend list. ClickRequest passes it on so FriendWindow
    /// can remove this user from the stored recommend response once the request succeeds.
    /// </summary>
    private bool isRecommend;

    public void InitializeFriend(FriendWindow.TblUserProfileDto profile, System.DateTime now, bool isRecommend = false)
    {
        this.profile = profile;
        this.isRecommend = isRecommend;

        // 共通の初期化
        InitializeCommon(profile);

        if (updateText != null)
        {
            // Age is measured against the now value the caller supplies. FriendWindow passes the
            // ServerDatetime of the response, not the device clock.
            System.TimeSpan diff = now - profile.UpdateDatetime;
            string timeText = string.Empty;
            // Only the largest nonzero unit is shown. For example, 2 days 5 hours gives "2" plus
            // the t223 text, and 3 hours 40 minutes gives "3" plus the t222 text.
            if (diff.Days > 0)
            {
                // Caps the label at two digits, so an age of 150 days shows as "99".
                if (diff.Days >= 99)
                {
                    timeText = "99" + Localization.GetText("t223");
                }
                else
                {
                    timeText = diff.Days.ToString() + Localization.GetText("t223");
                }
            }
            else if (diff.Hours > 0)
            {
                timeText = diff.Hours.ToString() + Localization.GetText("t222");
            }
            else if (diff.Minutes > 0)
            {
                timeText = diff.Minutes.ToString() + Localization.GetText("t221");
            }
            else
            {
                // Reached when under a minute has passed. It is also reached when the update time
                // is not earlier than now, because days, hours and minutes are then all zero or
                // negative.
                timeText = "1" + Localization.GetText("t221");
            }   
            updateText.text = timeText; 
        }
        


    }

    /// <summary>
    /// 相方の共通初期化
    /// </summary>
    private void InitializeCommon(FriendWindow.TblUserProfileDto profile)
    {
        // ネコ画像初期化
        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(profile.cat_no);
        // A cat_size of 0 keeps the icon at full scale; any other value shrinks it to 0.75.
        catImage.transform.SetLocalScale(profile.cat_size == 0 ? 1f : 0.75f);

        MstLevel level = MstData.GetMstLevelFromExp(profile.cat_exp);
        levelText.text = "Lv." + level.level.ToString();

        nameText.text = profile.GetName();

        // The badge is hidden when badge_select is zero or negative. The badge sprite is looked up
        // only when the badge is shown.
        badgeImage.gameObject.SetActive(profile.badge_select > 0);
        if (badgeImage.gameObject.activeSelf)
        {
            badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(profile.badge_select);
        }       
    }


    public void ClickProfile()
    {
        friendWindow.OpenProfile(profile);
    }

    public void ClickRequest()
    {
       friendWindow.ClickRequest(profile, isRecommend);
    }

    public void ClickVisit()
    {
        // Passes only the id. FriendWindow first looks up the friend's position in its list so
        // VisitNextFriend can continue from there, then starts the visit.
        friendWindow.ClickNodeVisit(profile.user_id);
    }


    [SerializeField]
    private GameObject requestObject;

    [SerializeField]
    private GameObject unapplovedObject;

    /// <summary>
    /// Sets up rows for the request and unapproved lists. Unlike InitializeFriend, it leaves
    /// isRecommend and the update label untouched.
    /// </summary>
    public void InitializeApproval(FriendWindow.TblUserProfileDto profile, bool isRequest)
    {
        this.profile = profile;
        InitializeCommon(profile);

        // Exactly one of the two groups is active, chosen by whether the row comes from
        // requestList (true) or unapprovedList (false).
        requestObject.SetActive(isRequest);
        unapplovedObject.SetActive(!isRequest);
    }

    public void ClickApproval()
    {
        friendWindow.ClickApproval(profile);
    }

    public void ClickRejection()
    {
        friendWindow.ClickRejection(profile);
    }

    public void ClickCancel()
    {
        friendWindow.ClickCancel(profile);
    }
}
