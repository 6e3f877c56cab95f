// Friends and visiting, two or three phones against the one server stand-in.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendTests
{
    /// <summary>
    /// Open and Confirm end in a newline so they can be put in front of further lines for Lines.
    /// Show is always the last line. Confirm fires the confirm button's onClick listeners, not a
    /// named method.
    /// </summary>
    const string Open = "tap HouseMenuWindow.ClickFriendWindow\n", Show = "show FriendWindow", Confirm = "tap FriendWindow.operationConfirmButton.onClick.Invoke\n";

    /// <summary>A new phone: a player of that name past the main tutorial, in the House with nothing auto-opened; its user id.</summary>
    static int Phone(string name)
    {
        // Each phone boots its own game, then sets up the save before entering the House.
        Play.Boot();
        var sd = SaveData.Instance;
        sd.mainTutorial = (int)MainTutorial.Phase.Finish; sd.userName = name; sd.alwaysOpenNews = false;
        // Today's bonus counts as taken, so no window covers the friend screens.
        PlayerPrefs.SetString("LoginBonusWindow.LastDateKey", DateTime.Today.ToString("yyyyMMdd"));
        Play.Do("tap TitleManager.NextScene");
        // Sends the save, so the server record already has the name when other phones look this
        // player up.
        Background();
        // The server id of this phone's user, matched by GenerateId.
        return Play.Server.Users.Find(u => u.GenerateId == MainManager.User.GenerateId).Id;
    }

    /// <summary>The phone goes to the background and back (the save is sent to the server).</summary>
    static void Background() { EngineHost.Pause(true); EngineHost.Pause(false); Play.Do("frames 30"); }

    /// <summary>Types the lines on the phone; what the last one printed.</summary>
    static string Lines(string lines) { string o = ""; foreach (var l in lines.Split('\n', StringSplitOptions.RemoveEmptyEntries)) o = Play.Do(l); return o; }
    /// <summary>
    /// Runs Lines inside phone d and gives back what its last line printed.
    /// </summary>
    static string R(Device d, string lines) => (string)d.Run(Lines, lines);

    /// <summary>
    /// A user's friend code, read from the server's record for that id.
    /// </summary>
    static string Code(int id) => Play.Server.Users.Find(u => u.Id == id).FriendId;
    /// <summary>
    /// Writes a friendship straight into the server, with no request or approval.
    /// </summary>
    static void Befriend(int a, int b) => Play.Server.Friends.Add(new Server.Pair { A = a, B = b, Date = Server.Store.Now });
    /// <summary>
    /// Opens the search, types the code, lets the window judge the field, then searches. The result
    /// is the friend window's state after the search.
    /// </summary>
    static string Search(string code) => Lines($"tap FriendWindow.OpenSearch\ntype FriendWindow.searchInputField {code}\ntap FriendWindow.UpdateSearchInputField\ntap FriendWindow.ClickSearch\n{Show}");
    /// <summary>
    /// Searches for the target by friend code and sends a request from the result.
    /// </summary>
    static void Request(int id) { Search(Code(id)); Play.Do("tap FriendWindow.searchResultFriend.ClickRequest"); }

    [Fact]
    public void FriendList()
    {
        // Three phones on one server.
        using var a = new Device(); using var b = new Device(); using var c = new Device();
        int idA = (int)a.Run(Phone, "Tama"), idB = (int)b.Run(Phone, "Mike"), idC = (int)c.Run(Phone, "Leo");
        // B and A are friends from the start.
        Befriend(idB, idA);
        // A request from C to A that A has not answered; it is the one in the notice count.
        Play.Server.Requests.Add(new Server.Pair { A = idC, B = idA, Date = Server.Store.Now });
        var screen = R(a, Open + "show");
        // One request waiting, and one friend out of a limit of 50.
        Assert.Contains("FriendWindow: friendListWindow=open unapproveNoticeText=\"1\" friendNumTexts[0]=\"1/50\"", screen);
        // The friend's node shows B's level and name.
        Assert.Contains("FriendListNode: levelText=\"Lv.1\" nameText=\"Mike\" updateText=\"1t221\"", screen);
        // Runs in A after the list loaded, so the notice count comes back as 1.
        Assert.Equal(1, a.Run(FriendListBody));
    }
    static int FriendListBody()
    {
        // Read before the failing reopen.
        int notice = UINotice.GetNotice(UINoticeType.UnapprovedFriend);
        var id = MainManager.User.GenerateId;
        MainManager.User.GenerateId = "unknown";         // the list cannot be read: the error window
        Play.Do("tap HouseMenuWindow.ClickFriendWindow");
        // The id is put back right after the tap, so later calls work.
        MainManager.User.GenerateId = id;
        Assert.Contains("errorWindow=open", Play.Do("show LoadingWindow"));
        return notice;
    }

    [Fact]
    public void AnswerOrCancelRequests()
    {
        using var a = new Device(); using var b = new Device();
        int idA = (int)a.Run(Phone, "Tama"), idB = (int)b.Run(Phone, "Mike");
        // True while B's request to A is on the server.
        bool Asked() => Play.Server.Requests.Any(p => p.A == idB && p.B == idA);
        // nothing sent or received: both bulk buttons are refused
        Assert.Contains("operationConfirmWindow=closed", R(b, Open + "tap FriendWindow.OpenApploval true\ntap FriendWindow.ClickBulkCancel\n" + Show));
        // OpenApploval false is the received list; with nothing received, the bulk rejection opens
        // no confirmation.
        Assert.Contains("operationConfirmWindow=closed", R(a, Open + "tap FriendWindow.OpenApploval false\ntap FriendWindow.ClickBulkRejection\n" + Show));
        // Mike asks, then takes it back
        b.Run(Request, idA);
        // OpenApploval true is the sent list. The bulk cancel asks first, and the request is still
        // on the server until confirmed.
        Assert.Contains("operationConfirmText=\"t210\"", R(b, "tap FriendWindow.OpenApploval true\ntap FriendWindow.ClickBulkCancel\n" + Show));
        Assert.True(Asked());
        // Confirming the cancel removes the request.
        Assert.Contains("informationText=\"t212\"", R(b, Confirm + Show));
        Assert.False(Asked());
        // asks again: Tama refuses
        b.Run(Request, idA);
        // A's bulk rejection asks first, and confirming it removes B's request.
        Assert.Contains("operationConfirmText=\"t208\"", R(a, Open + "tap FriendWindow.OpenApploval false\ntap FriendWindow.ClickBulkRejection\n" + Show));
        Assert.Contains("informationText=\"t213\"", R(a, Confirm + Show));
        Assert.False(Asked());
        // asks again and takes it back while Tama looks at it
        b.Run(Request, idA);
        // A's received list is loaded while the request still exists.
        R(a, Open + "tap FriendWindow.OpenApploval false");
        // B cancels its one request from its own sent list.
        R(b, "tap FriendWindow.OpenApploval true\ntap FriendWindow.applovalFriendNodeList[0].ClickCancel");
        // A approves a request that is no longer there and gets a message instead of a new friend.
        Assert.Contains("informationText=\"t215\"", R(a, "tap FriendWindow.applovalFriendNodeList[0].ClickApproval\n" + Show));
        // asks again: Tama's list is full, then there is room
        b.Run(Request, idA);
        R(a, Open + "tap FriendWindow.OpenApploval false");
        // A limit of 0 makes A's list count as full. The finally block puts back 50, because the
        // server lives on for the other tests.
        Play.Server.Seed.MaxFriend = 0;
        try { Assert.Contains("informationText=\"t214\"", R(a, "tap FriendWindow.applovalFriendNodeList[0].ClickApproval\n" + Show)); }
        finally { Play.Server.Seed.MaxFriend = 50; }
        // The same node approved again, now with room: 1/50, and the pair B→A is stored.
        var list = R(a, "tap FriendWindow.applovalFriendNodeList[0].ClickApproval\n" + Show);
        Assert.Contains("friendNumTexts[0]=\"1/50\"", list);
        Assert.Contains("informationText=\"t216\"", list);
        Assert.Contains(Play.Server.Friends, p => p.A == idB && p.B == idA);
    }

    [Fact]
    public void FriendProfileAndRemoval()
    {
        using var a = new Device(); using var b = new Device();
        // B sets up its profile in its own body and returns its id.
        int idA = (int)a.Run(Phone, "Tama"), idB = (int)b.Run(FriendProfileFriendBody);
        Befriend(idA, idB);
        // Friend node 0's profile shows B's name, comment and level.
        Assert.Contains("profileWindow=open nameText=\"Mike\" commentText=\"hello cats\" levelText=\"Lv.1\"", R(a, Open + "tap FriendWindow.friendListNodeList[0].ClickProfile\n" + Show));
        // The only unlocked badge on B's profile is 76.
        Assert.Equal("76", a.Run(FriendProfileBadgesBody));
        // Removing a friend asks first.
        Assert.Contains("operationConfirmText=\"t203\"", R(a, "tap FriendWindow.ClickReleaseFriend\n" + Show));
        Assert.Contains(Play.Server.Friends, p => p.B == idB);     // nothing before the confirmation
        var list = R(a, Confirm + Show);
        // Confirming deletes the pair, and the count drops from 1/50 to 0/50.
        Assert.DoesNotContain(Play.Server.Friends, p => p.B == idB);
        Assert.Contains("friendNumTexts[0]=\"0/50\"", list);
        Assert.Contains("informationText=\"t217\"", list);
    }
    static int FriendProfileFriendBody()
    {
        int id = Phone("Mike");
        var sd = SaveData.Instance;
        // Set after Phone's first upload, so a second upload is needed.
        sd.comment = "hello cats"; sd.selectBadge = 76;
        // Login step 1 unlocks badge 76.
        sd.SetAchieveStep(AchieveManager.AchieveType.LoginCount, 1);
        Background();
        return id;
    }
    /// <summary>The friend's badges: the unlocked ones, and whether the selected one is marked.</summary>
    static string FriendProfileBadgesBody()
    {
        // The friend's badge list opens the badge window in list mode.
        Assert.Contains("BadgeChangeWindow: listWindow=open titleText=\"t198\"", Lines("tap FriendWindow.ClickBadgeList\nshow"));
        // Nodes are found through the hierarchy by child name, not through the window's private
        // fields.
        var nodes = Play.Get<BadgeChangeWindow>().GetComponentsInChildren<BadgeChangeNode>().Where(n => n.gameObject.activeSelf).ToList();
        Assert.Equal(90, nodes.Count);
        // The badge B selected is marked.
        Assert.True(nodes.Single(n => n.id == 76).transform.Find("selectObject").gameObject.activeSelf);
        return string.Join(",", nodes.Where(n => !n.transform.Find("lockObject").gameObject.activeSelf).Select(n => n.id));
    }

    [Fact]
    public void FindAndAddFriends()
    {
        using var a = new Device(); using var b = new Device();
        int idA = (int)a.Run(Phone, "Tama"), idB = (int)b.Run(Phone, "Mike");
        // The friend code of A, whom B will look for.
        string code = Code(idA);
        Assert.Contains("searchInformation=\"\"", (string)b.Run(Search, code.Substring(1)));   // 7 characters: not sent
        Assert.Contains("searchInformation=\"\"", (string)b.Run(BlankSearchBody));                // 8 blanks: not sent
        Assert.Contains("searchInformation=\"t219\"", (string)b.Run(Search, Code(idB)));       // myself
        Assert.Contains("searchInformation=\"t189\"", (string)b.Run(Search, "00000000"));      // nobody
        // A's own code finds A.
        Assert.Contains("searchResultWindow=open", (string)b.Run(Search, code));
        Assert.Contains("nameText=\"Tama\"", R(b, "show FriendListNode"));
        // Sending the request shows a message and stores B→A on the server.
        Assert.Contains("informationText=\"t191\"", R(b, "tap FriendWindow.searchResultFriend.ClickRequest\n" + Show));
        Assert.Contains(Play.Server.Requests, p => p.A == idB && p.B == idA);
        Assert.Contains("searchInformation=\"t201\"", (string)b.Run(Search, code));            // already asked
        // Removes the request and makes them friends, to reach the last search case.
        Play.Server.Requests.RemoveAll(p => p.A == idB);
        Befriend(idB, idA);
        Assert.Contains("searchInformation=\"t218\"", (string)b.Run(Search, code));            // already friends
    }
    static string BlankSearchBody()
    {
        Play.Do("tap FriendWindow.OpenSearch");
        ((UnityEngine.UI.InputField)typeof(FriendWindow).GetField("searchInputField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Play.Get<FriendWindow>())).text = "　　　　　　　　";
        // The field is judged, then searched, and the window's state is returned.
        return Lines("tap FriendWindow.UpdateSearchInputField\ntap FriendWindow.ClickSearch\n" + Show);
    }

    [Fact]
    public void VisitAndGreet()
    {
        using var a = new Device(); using var b = new Device();
        int idA = (int)a.Run(Phone, "Tama"), idB = (int)b.Run(VisitAndGreetFriendBody);
        Befriend(idA, idB);
        // Visiting friend node 0 shows the friend's name and comment.
        Assert.Contains("FriendWindow: visitUI=open visitNameText=\"Mike\" visitCommentWindow=open visitCommentText=\"welcome\"",
            R(a, Open + "tap FriendWindow.friendListNodeList[0].ClickVisit\nshow"));
        // The visit writes a history row of category 1002 whose item id is the visited user's id.
        Assert.Equal(idB.ToString(), Play.Server.History.Last(r => r.UserId == idA && r.Fields["item_category"] == "1002").Fields["item_id"]);
        a.Run(VisitAndGreetBody);
        // Greeting adds A to B's supporters on the server and writes a category 1006 row naming B.
        Assert.Contains(idA, Play.Server.Users.Find(u => u.Id == idB).Supporters);
        Assert.Equal(idB.ToString(), Play.Server.History.Last(r => r.UserId == idA && r.Fields["item_category"] == "1006").Fields["item_id"]);
        // Runs last, after the greeting, to check the same day's second visit.
        a.Run(GreetAgainBody);
    }
    static int VisitAndGreetFriendBody()
    {
        int id = Phone("Mike");
        SaveData.Instance.comment = "welcome";
        // useFlag 0 puts the first cat in the room; Background then sends it.
        SaveData.Instance.UserCat.data[0].useFlag = 0;   // a cat in the room
        Background();
        return id;
    }
    static void VisitAndGreetBody()
    {
        Assert.True(FriendWindow.IsVisit);
        // The friend's downloaded house, and the cats it has in the room.
        var placed = FriendWindow.houseJson.catList.Where(c => c.useFlag == 0).ToList();
        // Cats shown in the scene, counted only while active.
        var cats = UnityEngine.Object.FindObjectsOfType<HouseCatManager>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.userCat).ToList();
        Assert.NotEmpty(placed);
        Assert.Equal(placed.Count, cats.Count);
        Assert.All(cats, c => Assert.Contains(c, placed));     // the friend's cats, not mine
        var sd = SaveData.Instance;
        int coin = sd.coin;
        var greeting = Play.Get<FriendWindow>().transform.Find("greetingObject").gameObject;
        Assert.True(greeting.activeSelf);
        Play.Do("tap FriendWindow.ClickGreeting");
        // Greeting pays 30 coins and hides its button.
        Assert.Equal(coin + 30, sd.coin);
        Assert.False(greeting.activeSelf);
        Assert.Contains("greetingWindow=open", Play.Do("show"));
    }
    static void GreetAgainBody()
    {
        // The only friend is visited again, and the greeting button stays hidden.
        Play.Do("tap FriendWindow.VisitNextFriend");    // the same friend again today: no greeting button
        Assert.True(FriendWindow.IsVisit);
        Assert.False(Play.Get<FriendWindow>().transform.Find("greetingObject").gameObject.activeSelf);
        // Going home ends the visit, and its UI is gone.
        Play.Do("tap FriendWindow.ReturnHome");
        Assert.False(FriendWindow.IsVisit);
        Assert.DoesNotContain("visitUI", Play.Do("show"));
    }
}
