/*
 * Manager of the ContestSelect scene. It focuses the contest StageId (set by the contest result
 * for the next visit), lets the player pick a released contest and a helper cat from the friend
 * list (isFriend) or the recommended users, and goes to ContestStage with
 * ContestStageManager.mstContest, profile and isFriend set. On the way it moves the contest
 * tutorial from SelectStage to GoContestStage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial phase moves forward only from ClickStage, ClickFriendList's list opening and
/// ClickFriend. Start only initializes it.
/// </summary>
public class ContestSelectManager : MonoBehaviour
{
    // 次に開いた時に選ぶコンテスト
    public static int StageId { get; set; }

    [SerializeField]
    ContestTutorial contestTutorial;
    [SerializeField]
    Text stageNameText;
    [SerializeField]
    Window friendWindow;
    [SerializeField]
    Text friendListText;
    [SerializeField]
    Text friendNameText;

    // 先頭 friendNum 人がフレンド、残りがおすすめ
    List<FriendWindow.TblUserProfileDto> friendList = new List<FriendWindow.TblUserProfileDto>();
    int friendNum;
    /// <summary>
    /// Set while ClickFriendList's two requests are running, so a second tap cannot start another
    /// pair. It is cleared on success or on either failure.
    /// </summary>
    bool isConnecting;

    void Start()
    {
        contestTutorial.Initialize();
        // Clears the helper from an earlier visit, so ClickGo without a pick goes on with profile
        // null and isFriend false.
        ContestStageManager.profile = null;
        ContestStageManager.isFriend = false;
        friendNameText.text = string.Empty;
        // If the remembered id is unknown or its contest is still locked, the first contest of
        // MstData.ContestList is selected instead. That second result is not checked.
        if (!SelectStage(StageId))
        {
            SelectStage(MstData.ContestList[0].id);
        }
    }

    /// <summary>
    /// On rejection nothing changes and false is returned. On success StageId,
    /// ContestStageManager.mstContest and the name label all change together.
    /// </summary>
    bool SelectStage(int id)
    {
        MstContest mstContest = MstData.GetMstContest(id);
        // 解放条件:前のコンテストをクリアしている
        if (mstContest == null || (mstContest.releaseId > 0 && SaveData.Instance.GetContestRank(mstContest.releaseId) == 0))
        {
            return false;
        }
        StageId = id;
        ContestStageManager.mstContest = mstContest;
        // The label is the localized contest name, then the "t411" text, then the contest's
        // stageId.
        stageNameText.text = Localization.GetText(mstContest.name) + " " + Localization.GetText("t411") + mstContest.stageId.ToString();
        return true;
    }

    public void ClickStage(int id)
    {
        if (SelectStage(id))
        {
            // A tap on a locked contest leaves the tutorial phase as it was.
            ContestTutorial.SetData(ContestTutorial.Phase.ElementHelp);
        }
    }

    /// <summary>お手伝いのネコを選ぶリストを開く</summary>
    public void ClickFriendList()
    {
        if (isConnecting) return;
        isConnecting = true;
        // The friend list is requested first, and the recommendations only after it answers.
        // friendNum is taken before the recommendations are appended, so it marks where friends
        // end. A failure of either request goes to FailureConnect.
        new JALNEDOR.Json.JsonController<FriendWindow.FriendInfoJson>(JALNEDOR.Url.Friend("GetFriendList"), json =>
        {
            // A missing list counts as zero friends, so friendNum becomes 0.
            friendList = json.friendList ?? new List<FriendWindow.TblUserProfileDto>();
            friendNum = friendList.Count;
            new JALNEDOR.Json.JsonController<FriendWindow.FriendInfoJson>(JALNEDOR.Url.Friend("GetRecommend"), recommend =>
            {
                if (recommend.friendList != null) friendList.AddRange(recommend.friendList);
                isConnecting = false;
                OpenFriendList();
            }, FailureConnect, "generate_id", MainManager.User.GenerateId);
        }, FailureConnect, "generate_id", MainManager.User.GenerateId);
    }

    void FailureConnect()
    {
        isConnecting = false;
        LoadingWindow.OpenError();
    }

    void OpenFriendList()
    {
        string text = string.Empty;
        for (int i = 0; i < friendList.Count; i++)
        {
            // Each line reads "index: name Lv.level", for example "2: name Lv.5". The index is the
            // one ClickFriend expects.
            text += i + ": " + friendList[i].GetName() + " Lv." + MstData.GetMstLevelFromExp(friendList[i].cat_exp).level + "\n";
        }
        friendListText.text = text;
        friendWindow.openFlag = true;
        ContestTutorial.SetData(ContestTutorial.Phase.SelectFriend);
    }

    public void ClickFriend(int index)
    {
        // Indexes outside the combined list are ignored.
        if (index < 0 || index >= friendList.Count) return;

        ContestStageManager.profile = friendList[index];
        // For example, with 3 friends and 5 recommendations, index 2 is a friend and index 3 is
        // not.
        ContestStageManager.isFriend = index < friendNum;
        friendNameText.text = friendList[index].GetName();
        friendWindow.openFlag = false;
        ContestTutorial.SetData(ContestTutorial.Phase.GoContestStage);
    }

    public void ClickGo()
    {
        // Nothing here checks that a helper cat was picked.
        SceneChange.Curtain("ContestStage");
    }
}
