/*
 * Drives the friend screens: the friend list, the request and unapproved lists, profile view,
 * search by code, recommendations, and visiting another user's house. Every server call goes
 * through a JsonController that sends the user's generate_id. Entry points that send a request
 * return early while the shared isConnecting flag is set, and each success and failure callback
 * clears it. The last friend-list response is kept in the static friendInfoJson, so it survives
 * the House scene reload that a visit triggers; most operation results are fed back through
 * SuccessGetFriendList to redraw the list. When the static IsVisit is set, Start shows the visit
 * UI built from houseJson instead of fetching the friend list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FriendWindow : MonoBehaviour {

    /// <summary>
    /// Set before each request and cleared by every success and failure callback in this class, so
    /// only one request is in flight at a time.
    /// </summary>
    private bool isConnecting;
    /// <summary>
    /// Index of the visited friend in friendInfoJson.friendList. It is static so it survives the
    /// scene change into the visit, and VisitNextFriend advances from it.
    /// </summary>
    private static int friendIndex;

    [SerializeField]
    private Window friendListWindow; 
    [SerializeField]
    private FriendListNode friendListNodeBase;
    [SerializeField]
    private Text unapproveNoticeText;
    [SerializeField]
    private Text[] friendNumTexts;

    /// <summary>
    /// Pool of rows cloned from friendListNodeBase. The pool grows to the longest list seen;
    /// surplus rows are hidden rather than destroyed.
    /// </summary>
    private List<FriendListNode> friendListNodeList = new List<FriendListNode>();


    [SerializeField]
    private Window applovalWindow;
    [SerializeField]
    private FriendListNode applovalFriendNodeBase;
    [SerializeField]
    private GameObject[] requestObjects;
    [SerializeField]
    private GameObject[] unapprovedObjects;

    /// <summary>
    /// Row pool for the approval window, reused for both requestList and unapprovedList.
    /// </summary>
    private List<FriendListNode> applovalFriendNodeList = new List<FriendListNode>();

    [SerializeField]
    private Window profileWindow;
    [SerializeField]
    private Image catImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text commentText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Image badgeImage;

    /// <summary>
    /// Profile last opened in the profile window. ReleaseFriendOperation and ClickBadgeList act on
    /// this user.
    /// </summary>
    private TblUserProfileDto profile;

    [SerializeField]
    private BadgeChangeWindow badgeChangeWindow;

    [SerializeField]
    private Window searchWindow;
    [SerializeField]
    private Text searchInformation;
    [SerializeField]
    private InputField searchInputField;
    /// <summary>
    /// True only when the search field holds exactly 8 characters and passes
    /// MstData.CheckEmptyString. ClickSearch does nothing otherwise.
    /// </summary>
    private bool isCanSearch;

    [SerializeField]
    private Window searchResultWindow;
    [SerializeField]
    private FriendListNode searchResultFriend;

    /// <summary>
    /// These two fields remember whether the pending friend request came from the recommend list,
    /// and for which user. SuccessSendRequest needs them because it receives only the response.
    /// </summary>
    private bool isRecommend;
    private int recommendId;

    [SerializeField]
    private Window recoomendWindow;
    [SerializeField]
    private FriendListNode recommendFriendNodeBase;
    /// <summary>
    /// Last recommend response. It is kept so a successfully requested user can be removed locally
    /// and the list redrawn without another GetRecommend call.
    /// </summary>
    private FriendInfoJson recommendJson;


    [SerializeField]
    private Window operationConfirmWindow;
    [SerializeField]
    private Text operationConfirmText;
    [SerializeField]
    private Button operationConfirmButton;

    [SerializeField]
    private Window informationWindow;
    [SerializeField]
    private Text informationText;


    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start ()
    {
        // IsVisit is static and set by SuccessGetHouseData before switching to the House scene. On
        // the reloaded scene, Start therefore builds the visit UI instead of fetching friends.
        if (IsVisit)
        {
            InitializeVisit();
        }
        else
        {
            isConnecting = true;
            // This startup fetch only updates the unapproved-friend notice. A failure just clears
            // isConnecting, whereas OpenFriendList shows an error window.
            new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetFriendList"), SuccessStartGetFriendList, ()=> { isConnecting = false; }
            , "generate_id", MainManager.User.GenerateId);
        }
        
	}

    private void SuccessStartGetFriendList(FriendInfoJson json)
    {
        isConnecting = false;
        if(json == null || json.unapprovedList == null)
        {
            UINotice.SetNotice(UINoticeType.UnapprovedFriend, 0);   
        }
        else
        {
            UINotice.SetNotice(UINoticeType.UnapprovedFriend, json.unapprovedList.Count > 0); 
        }   
    }

    public void OpenFriendList()
    {
        if (isConnecting) { return; } 
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetFriendList"), SuccessGetFriendList, () => {
            isConnecting = false;
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId);
    }

    private void SuccessGetFriendList(FriendInfoJson json)
    {
        isConnecting = false;

        // A null response keeps the previous friendInfoJson, so the list is redrawn from the last
        // data instead of being emptied.
        if(json != null)
        {
            friendInfoJson = json;
        }

        int num = 0;
        // The template is active only while rows are filled and is hidden again afterwards. Rows
        // are reused by index, and a new clone is made whenever the pool is shorter than the list;
        // for example, 5 friends with 3 pooled rows creates 2 clones.
        friendListNodeBase.gameObject.SetActive(true);
        if (friendInfoJson != null && friendInfoJson.friendList != null && friendInfoJson.friendList.Count > 0)
        {
            for (int i = 0, max = friendInfoJson.friendList.Count; i < max; i++)
            {
                if(friendListNodeList.Count <= i)
                {
                    FriendListNode listNode = Instantiate(friendListNodeBase);
                    // Passing false keeps the clone's local layout values, so it sits alongside
                    // the template under the same parent.
                    listNode.transform.SetParent(friendListNodeBase.transform.parent, false);
                    friendListNodeList.Add(listNode);
                }   
                friendListNodeList[i].InitializeFriend(friendInfoJson.friendList[i], friendInfoJson.ServerDatetime);
                friendListNodeList[i].gameObject.SetActive(true);
                num++;
            }
        }
        friendListNodeBase.gameObject.SetActive(false);
        // Rows past the current count are hidden. For example, with 3 friends and 5 pooled rows,
        // rows 3 and 4 are deactivated.
        for (int i = num, max = friendListNodeList.Count; i < max; i++)
        {
            friendListNodeList[i].gameObject.SetActive(false);
        }


        // The count container is shown only when unapproved entries exist. Its active state then
        // decides both whether the count text is written and the global notice.
        unapproveNoticeText.transform.parent.gameObject.SetActive(friendInfoJson != null && friendInfoJson.unapprovedList != null && friendInfoJson.unapprovedList.Count > 0);
        if (unapproveNoticeText.transform.parent.gameObject.activeSelf)
        {
            unapproveNoticeText.text = friendInfoJson.unapprovedList.Count.ToString();
        }
        UINotice.SetNotice(UINoticeType.UnapprovedFriend, unapproveNoticeText.transform.parent.gameObject.activeSelf);

        // Shown as count over limit; for example, 4 friends with max_friend 30 gives "4/30". The
        // limit falls back to 0 when no data has been stored.
        string friendNumText = num.ToString() + "/" + (friendInfoJson != null ? friendInfoJson.max_friend : 0).ToString();
        for (int i = 0, max = friendNumTexts.Length; i < max; i++)
        {
            friendNumTexts[i].text = friendNumText;
        }

        friendListWindow.openFlag = true;
    }

    public void OpenApploval(bool isRequest)
    {
        int num = 0;
        applovalFriendNodeBase.gameObject.SetActive(true);

        // A true isRequest picks requestList, otherwise unapprovedList. The list is read from the
        // stored friendInfoJson, so a friend-list response must have been stored first.
        List<TblUserProfileDto> apllovalList = isRequest ? friendInfoJson.requestList : friendInfoJson.unapprovedList;
        for (int i = 0, max = apllovalList.Count; i < max; i++)
        {
            if (applovalFriendNodeList.Count <= i)
            {
                FriendListNode listNode = Instantiate(applovalFriendNodeBase);
                listNode.transform.SetParent(applovalFriendNodeBase.transform.parent, false);
                applovalFriendNodeList.Add(listNode);
            }
            applovalFriendNodeList[i].InitializeApproval(apllovalList[i], isRequest);
            applovalFriendNodeList[i].gameObject.SetActive(true);
            num++;
        }
        applovalFriendNodeBase.gameObject.SetActive(false);
        for (int i = num, max = applovalFriendNodeList.Count; i < max; i++)
        {
            applovalFriendNodeList[i].gameObject.SetActive(false);
        }        

        applovalWindow.openFlag = true;

        // The window-level groups follow the same isRequest split as each row.
        for (int i = 0, max = requestObjects.Length; i < max; i++)
        {
            requestObjects[i].SetActive(isRequest);
        }
        for (int i = 0, max = unapprovedObjects.Length; i < max; i++)
        {
            unapprovedObjects[i].SetActive(!isRequest);
        }
    }


    public void ClickBulkCancel()
    {
        // Returns without opening the confirm window when requestList is empty.
        // BulkCancelOperation repeats these checks because the confirm button runs it later, after
        // state may have changed.
        if (isConnecting || friendInfoJson.requestList.Count == 0) { return; }
        OpenOperationConfrim(BulkCancelOperation, "t210");
    }

    public void BulkCancelOperation()
    {
        if (isConnecting || friendInfoJson.requestList.Count == 0) { return; }
        // All request ids go out in one ProcessCancel call as a comma-separated user_id value.
        string userIds = ConvertToString(friendInfoJson.requestList);

        if (!string.IsNullOrEmpty(userIds))
        {
            CancelOperation(userIds);
        }

    }

    public void ClickCancel(TblUserProfileDto profile)
    {
        if (isConnecting) { return; }
        // A single cancel sends one id through the same path as the bulk cancel.
        CancelOperation(profile.user_id.ToString());
    }

    private void CancelOperation(string user_id)
    {
        if (isConnecting) { return; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessCancel"), SuccessProcessCancel, ()=> { isConnecting = false; }, "generate_id", MainManager.User.GenerateId, "user_id", user_id);
    }

    /// <summary>
    /// isConnecting is cleared inside SuccessGetFriendList. The approval window is then rebuilt on
    /// the requestList side from the refreshed data.
    /// </summary>
    private void SuccessProcessCancel(FriendInfoJson json)
    {
        OpenInformationWindow("t212");
        operationConfirmWindow.openFlag = false;
        SuccessGetFriendList(json);
        OpenApploval(true);
    }

    public void ClickBulkRejection()
    {
        if(isConnecting || friendInfoJson.unapprovedList.Count == 0) { return; }
        OpenOperationConfrim(BulkRejectionOperation, "t208");        
    }

    public void BulkRejectionOperation()
    {
        // Same guards as ClickBulkRejection, checked again when the confirm button fires.
        if (isConnecting || friendInfoJson.unapprovedList.Count == 0) { return; }
        string userIds = ConvertToString(friendInfoJson.unapprovedList);

        if (!string.IsNullOrEmpty(userIds))
        {
            RejectionOperation(userIds);
        }
    }

    public void ClickRejection(TblUserProfileDto profile)
    {
        if (isConnecting) { return; }
        RejectionOperation(profile.user_id.ToString());
    }

    private void RejectionOperation(string user_id)
    {
        if (isConnecting) { return; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessRejection"), SuccessProcessRejection
        , ()=> { isConnecting = false; }, "generate_id", MainManager.User.GenerateId, "user_id", user_id);
    }

    /// <summary>
    /// Mirrors SuccessProcessCancel but rebuilds the unapprovedList side.
    /// </summary>
    private void SuccessProcessRejection(FriendInfoJson json)
    {
        OpenInformationWindow("t213");
        operationConfirmWindow.openFlag = false;
        SuccessGetFriendList(json);
        OpenApploval(false);
    }

    public void ClickApproval(TblUserProfileDto profile)
    {
        if (isConnecting) { return; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessApproval"), SuccessProcessApproval, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }

    private void SuccessProcessApproval(FriendInfoJson json)
    {
        isConnecting = false;
        // value_1 decides the outcome. Values 1 and 2 only show a message and leave the lists
        // unchanged; 3 and any other value refresh the friend list and the unapproved view from
        // the response.
        if(json.value_1 == 1)
        {
            OpenInformationWindow("t214");
        }
        else if(json.value_1 == 2)
        {
            OpenInformationWindow("t192");
        }
        else if (json.value_1 == 3)
        {
            OpenInformationWindow("t215");
            SuccessGetFriendList(json);
            OpenApploval(false);
        }
        else
        {
            OpenInformationWindow("t216");
            SuccessGetFriendList(json);
            OpenApploval(false);
        }
    }


    /// <summary>
    /// Joins user ids with commas and no trailing separator; for example, ids 12, 34 and 56 give
    /// "12,34,56". An empty list gives an empty string, which the bulk callers skip.
    /// </summary>
    private string ConvertToString(List<TblUserProfileDto> list)
    {
        string result = string.Empty;

        for (int i=0, max=list.Count; i<max; i++)
        {
            if (i > 0) { result += ","; }
            result += list[i].user_id;
        }

        return result;

    }

    public void OpenProfile(TblUserProfileDto profile)
    {
        // Stored so the release and badge actions know which user the window shows.
        this.profile = profile;

        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(profile.cat_no);
        
        nameText.text = profile.GetName();
        MstLevel level = MstData.GetMstLevelFromExp(profile.cat_exp);
        levelText.text = "Lv." + level.level.ToString();

        badgeImage.gameObject.SetActive(profile.badge_select > 0);
        if (badgeImage.gameObject.activeSelf)
        {
            badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(profile.badge_select);   
        }        

        commentText.text = profile.GetComment();

        profileWindow.openFlag = true;
    }

    private void ReleaseFriendOperation()
    {
        if (isConnecting) { return; }
        isConnecting = true;
        // Uses the profile last opened in the profile window, because the confirm callback takes
        // no arguments.
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ReleaseFriend"), SuccessReleaseFriend, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }

    private void SuccessReleaseFriend(FriendInfoJson json)
    {
        isConnecting = false;
        // Redraws the friend list from the response before closing the confirm and profile windows
        // and showing the result message.
        SuccessGetFriendList(json);
        operationConfirmWindow.openFlag = false;
        profileWindow.openFlag = false;
        OpenInformationWindow("t217");
    }

    public void ClickReleaseFriend()
    {
        // The release request is sent only if the confirm button is pressed.
        OpenOperationConfrim(ReleaseFriendOperation, "t203");

    }

    public void ClickBadgeList()
    {
        badgeChangeWindow.Open(profile);
    }

    public void OpenSearch()
    {
        searchInformation.text = string.Empty;
        searchInputField.text = string.Empty;
        UpdateSearchInputField();
        searchWindow.openFlag = true;
    }

    /// <summary>
    /// Re-evaluates isCanSearch from the current text and clears any old message. OpenSearch calls
    /// it after emptying the field, so search starts disabled.
    /// </summary>
    public void UpdateSearchInputField()
    {
        isCanSearch = searchInputField.text.Length == 8 && MstData.CheckEmptyString(searchInputField.text);

        searchInformation.text = string.Empty;
    }

    public void ClickSearch()
    {
        if (isConnecting || !isCanSearch) { return; }
        isConnecting = true;

        searchInformation.text = Localization.GetText("t220");
        // On failure the information text shows "Failed..." and the flag is cleared; no window
        // opens.
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SearchFriend"), SuccessSearchFriend, () => { 
            searchInformation.text = "Failed...";
            isConnecting = false;
        }
        , "generate_id", MainManager.User.GenerateId, "search_code", searchInputField.text);
    }

    private void SuccessSearchFriend(FriendInfoJson json)
    {
        isConnecting = false;
        searchInformation.text = string.Empty;

        // Values 1 to 4 of value_1 each show their own localized message and stop. Any other value
        // means friendList holds the found user, and only its first entry is shown.
        if(json.value_1 == 1)
        {
            searchInformation.text = Localization.GetText("t189");
            return;
        }
        else if (json.value_1 == 2)
        {
            searchInformation.text = Localization.GetText("t219");
            return;
        }
        else if (json.value_1 == 3)
        {
            searchInformation.text = Localization.GetText("t218");
            return;
        }
        else if (json.value_1 == 4)
        {
            searchInformation.text = Localization.GetText("t201");
            return;
        }

        // The result row is built with isRecommend false, so a request sent from it leaves the
        // recommend list alone.
        searchResultFriend.InitializeFriend(json.friendList[0], json.ServerDatetime);
        searchResultWindow.openFlag = true;
    }

    /// <summary>
    /// フレンドをリクエスト
    /// </summary>
    public void ClickRequest(TblUserProfileDto profile, bool isRecommend)
    {
        if (isConnecting) { return; }

        this.isRecommend = isRecommend;
        // recommendId is only overwritten for recommend requests; SuccessSendRequest reads it only
        // when isRecommend is true.
        if (isRecommend) { recommendId = profile.user_id; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SendRequest"), SuccessSendRequest, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }


    /// <summary>
    /// Refreshes the friend list, closes the search result window and shows the t191 message. For a
    /// recommend request it then removes the user from recommendJson and redraws it, which also
    /// reopens the recommend window.
    /// </summary>
    private void SuccessSendRequest(FriendInfoJson json)
    {
        isConnecting = false;
        SuccessGetFriendList(json);
        searchResultWindow.openFlag = false;
        OpenInformationWindow("t191");

        if (isRecommend)
        {
            // Scans from the end and removes only the first matching entry found.
            for (int i = recommendJson.friendList.Count - 1; i >= 0; i--)
            {
                if(recommendJson.friendList[i].user_id == recommendId)
                {
                    recommendJson.friendList.RemoveAt(i);
                    break;
                }
            }
            SuccessGetRecommend(recommendJson);
        }
    }

    /// <summary>
    /// おすすめリストを取得
    /// </summary>
    public void ClickGetRecommend()
    {
        if (isConnecting) { return; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetRecommend"), SuccessGetRecommend, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId);
    }

    private void SuccessGetRecommend(FriendInfoJson json)
    {
        isConnecting = false;
        recommendJson = json;

        recommendFriendNodeBase.gameObject.SetActive(true);
        // Same pooled-row scheme as the friend list, with each row marked as a recommend row so
        // its request button follows the recommend path.
        for (int i = 0, max = recommendJson.friendList.Count; i < max; i++)
        {
            if (recommendFriendNodeList.Count <= i)
            {
                FriendListNode listNode = Instantiate(recommendFriendNodeBase);
                listNode.transform.SetParent(recommendFriendNodeBase.transform.parent, false);
                recommendFriendNodeList.Add(listNode);
            }
            recommendFriendNodeList[i].InitializeFriend(recommendJson.friendList[i], recommendJson.ServerDatetime, true);
            recommendFriendNodeList[i].gameObject.SetActive(true);
        }
        recommendFriendNodeBase.gameObject.SetActive(false);
        // Hides pooled rows beyond the new count, for example after a user was removed by
        // SuccessSendRequest.
        for (int i = recommendJson.friendList.Count, max = recommendFriendNodeList.Count; i < max; i++)
        {
            recommendFriendNodeList[i].gameObject.SetActive(false);
        }
        recoomendWindow.openFlag = true;
    }

    /// <summary>
    /// Row pool for the recommend window.
    /// </summary>
    private List<FriendListNode> recommendFriendNodeList = new List<FriendListNode>();

    /// <summary>
    /// 確認画面を開き、決定時の処理を設定する
    /// </summary>
    private void OpenOperationConfrim(System.Action confirmAction, string key)
    {
        operationConfirmText.text = Localization.GetText(key);
        // Clearing first makes the button run only the latest action; otherwise every earlier
        // confirm action would also fire.
        operationConfirmButton.onClick.RemoveAllListeners();
        operationConfirmButton.onClick.AddListener(() => { confirmAction(); });
        operationConfirmWindow.openFlag = true;
    }

    private void OpenInformationWindow(string key)
    {
        informationText.text = Localization.GetText(key);
        informationWindow.openFlag = true;
    }

    /// <summary>
    /// Records the friend's position for VisitNextFriend. If the id is not in the list, friendIndex
    /// keeps its previous value. The visit starts either way.
    /// </summary>
    public void ClickNodeVisit(int userId)
    {
        if(friendInfoJson != null && friendInfoJson.friendList != null)
        {
            for (int i = 0, max = friendInfoJson.friendList.Count; i < max; i++)
            {
                if(friendInfoJson.friendList[i].user_id == userId)
                {
                    friendIndex = i;
                    break;
                }
            }
        }

        Visit(userId);
    }

    [System.Serializable]
    public class FriendInfoJson : JALNEDOR.Json.JsonBase
    {
        public List<TblUserProfileDto> friendList;
        public List<TblUserProfileDto> requestList;
        public List<TblUserProfileDto> unapprovedList;
        /// <summary>
        /// Friend limit shown after the count in friendNumTexts.
        /// </summary>
        public int max_friend;
        /// <summary>
        /// Status read by SuccessProcessApproval and SuccessSearchFriend to choose which message to
        /// show and whether to continue.
        /// </summary>
        public int value_1;
    }

    [System.Serializable]
    public class TblUserProfileDto
    {
        public int user_id;
        public string name;
        public int cat_no;
        public int cat_size;
        public int cat_exp;
        public string badge_all;
        public int badge_select;
        public string comment;

        /// <summary>
        /// Raw server text. UpdateDatetime parses it lazily.
        /// </summary>
        public string update_datetime;
        /// <summary>
        /// Cache for the parsed time; default(DateTime) means it has not been parsed yet.
        /// </summary>
        private System.DateTime updateDatetime;

        /// <summary>
        /// Rebuilt from badge_all on the first call to GetAchieveStep or GetFinishAchieveNum,
        /// replacing whatever it held before.
        /// </summary>
        public List<int> achieveList;
        private bool isInitializeAchieve;

        public string GetName()
        {
            if (string.IsNullOrEmpty(name))
            {
                return Localization.GetText("NoName");
            }
            return name;
        }

        public System.DateTime UpdateDatetime
        {
            get {
                // Parsed on first read with DateTime.Parse. A null string throws
                // ArgumentNullException, and text the current culture cannot read throws
                // FormatException.
                if (updateDatetime == default(System.DateTime))
                {
                    updateDatetime = System.DateTime.Parse(update_datetime);
                }
                return updateDatetime;
            }
        }

        public int GetAchieveStep(AchieveManager.AchieveType achieveType)
        {
            if(achieveList == null || !isInitializeAchieve)
            {
                InitializeAchieveList();
            }

            // The enum's numeric value is a 1-based index: type 3 reads achieveList[2], and a type
            // beyond the list's length returns 0.
            int i = (int)achieveType;
            if(achieveList.Count < i)
            {
                return 0;
            }

            return achieveList[i - 1]; 
        }

        public int GetFinishAchieveNum()
        {
            if (achieveList == null || !isInitializeAchieve)
            {
                InitializeAchieveList();
            }

            // Sum of all entries; for example, badge_all "1_0_2" gives 3.
            int num = 0;
            for (int i = 0, max = achieveList.Count; i < max; i++)
            {
                num += achieveList[i];
            }
            return num;
        }

        private void InitializeAchieveList()
        {
            isInitializeAchieve = true;
            achieveList = new List<int>();

            // Splits on underscores and skips empty pieces, so "2__1_" gives [2, 1]. A non-numeric
            // piece makes int.Parse throw.
            string[] strs = badge_all.Split("_"[0]);
            for (int i=0,max=strs.Length; i<max; i++)
            {
                if(!string.IsNullOrEmpty(strs[i]))
                {
                    achieveList.Add(int.Parse(strs[i].ToString()));
                }
            }
            
        }

        public int GetCatLevel()
        {
            MstLevel level = MstData.GetMstLevelFromExp(cat_exp);
            // Returns 0 when no level entry matches cat_exp.
            if(level == null) { return 0; }
            return level.level;
        }

        public string GetComment()
        {
            // Falls back to the t363 localized text when the comment is empty or does not pass
            // MstData.CheckEmptyString.
            if (!string.IsNullOrEmpty(comment) && MstData.CheckEmptyString(comment))
            {
                return comment;
            }
            else
            {
                return Localization.GetText("t363");
            }
        }
    }

    /// <summary>
    /// Set by SuccessGetHouseData before the scene change. It is static so the FriendWindow in the
    /// reloaded scene can read it in InitializeVisit.
    /// </summary>
    public static HouseJson houseJson;
    /// <summary>
    /// User being visited. It is static so ClickGreeting still has the id after the scene reload.
    /// </summary>
    private static int UserId;

    public static bool IsVisit;

    public void Visit(int userId)
    {
        if (isConnecting) { return; }
        isConnecting = true;

        UserId = userId;
        new JALNEDOR.Json.JsonController<HouseJson>(JALNEDOR.Url.Friend("GetHouseData"), SuccessGetHouseData, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId, "user_id", userId);
    }

    private void SuccessGetHouseData(HouseJson json)
    {
        isConnecting = false;
        // A null response leaves IsVisit unset and stays in the current scene.
        if (json == null) { return; }
        IsVisit = true;
        houseJson = json;

        // Records the visit, with the visited user's id, through BuyManager.SendHst before the
        // fade into the House scene.
        BuyManager.SendHst(1002, UserId, 0, 0, 0, 0, 0, 0, 0);
        SceneChange.FadeInOut("House", true);
    }

    public class HouseJson : JALNEDOR.Json.JsonBase
    {
        public List<UserBuildingData> toyList;
        public List<UserBuildingData> furnitureList;
        public List<UserBuildingData> interiorList;
        public List<UserCatData> catList;

        public string name;
        public string comment;
        public int greeting;

        public string GetComment()
        {
            if (!string.IsNullOrEmpty(comment) && MstData.CheckEmptyString(comment))
            {
                return comment;
            }
            else
            {
                return Localization.GetText("t363");
            }
        }
    }

    [SerializeField]
    private Window visitUI; 
    [SerializeField]
    private Text visitNameText;
    [SerializeField]
    private Window visitCommentWindow;
    [SerializeField]
    private Text visitCommentText;
    [SerializeField]
    private GameObject greetingObject;
    [SerializeField]
    private Window greetingWindow;

    /// <summary>
    /// Reads the static houseJson filled by SuccessGetHouseData, so it runs only after a visit has
    /// been loaded.
    /// </summary>
    private void InitializeVisit()
    {
        visitNameText.text = houseJson.name;
        visitCommentText.text = houseJson.GetComment();

        visitUI.openFlag = true;
        visitCommentWindow.Open(Window.AnimType.None);

        // The greeting button appears only when greeting equals 1.
        greetingObject.SetActive(houseJson.greeting == 1);   
    }

    public void VisitNextFriend()
    {
        // Wraps to the first friend after the last; for example, with 3 friends, index 2 moves to
        // 0. It relies on the friendInfoJson stored before the scene change.
        friendIndex++;
        if(friendInfoJson.friendList.Count <= friendIndex)
        {
            friendIndex = 0;
        }

        Visit(friendInfoJson.friendList[friendIndex].user_id);
    }

    public void ReturnHome()
    {
        // Clearing IsVisit first makes Start in the reloaded scene fetch the friend list instead
        // of showing the visit UI.
        IsVisit = false;
        SceneChange.FadeInOut("House", true);
    }

    /// <summary>
    /// Static so the friend list survives the House scene reload used for visits. It stays null
    /// until a non-null friend-list response arrives.
    /// </summary>
    private static FriendInfoJson friendInfoJson = null;

    public void ClickGreeting()
    {
        if (isConnecting) { return; }
        isConnecting = true;
        new JALNEDOR.Json.JsonController<JALNEDOR.Json.JsonBase>(JALNEDOR.Url.Friend("SetGreeting"), SuccessSetGreeting, ()=> { isConnecting = false; }
        , "generate_id", MainManager.User.GenerateId, "user_id", UserId);
    }

    private void SuccessSetGreeting(JALNEDOR.Json.JsonBase json)
    {
        isConnecting = false;
        // Hides the greeting button so it cannot be used again in this visit, adds 30 coins to the
        // save data and records the greeting with the visited user's id.
        greetingObject.SetActive(false);

        SaveData.Instance.coin += 30;
        greetingWindow.openFlag = true;

        BuyManager.SendHst(1006, UserId, 0, 0, 0, 0, 0, 0, 0);
    }
}
