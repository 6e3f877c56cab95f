// The daily auto-open chain, login bonus, friends' cheer reward, achievements, badges, profile, first-run name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DailyTests
{
    /// <summary>
    /// PlayerPrefs key holding the date of the last login bonus as yyyyMMdd; setting it to today
    /// keeps the bonus window shut, and setting it to yesterday makes the next entry into the House
    /// count as a new day.
    /// </summary>
    const string LastDate = "LoginBonusWindow.LastDateKey";
    /// <summary>
    /// Built in the same yyyyMMdd form as the stored value, so the two compare as equal strings. It
    /// is fixed once per load of this class, and each Device has its own load.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

    /// <summary>A phone past the main tutorial (a prepared save) in the House; quiet: today's bonus taken, no news.</summary>
    static SaveData House(bool quiet = true)
    {
        // Boots before touching SaveData.Instance, so the values set below are in place when the
        // title scene hands over to the House.
        Play.Boot();
        var sd = SaveData.Instance;
        // Daily windows stay shut during the main tutorial (see DailyChainBody), so a finished
        // tutorial is needed for anything to open.
        sd.mainTutorial = (int)MainTutorial.Phase.Finish;
        // Quiet mode stamps today's bonus as taken and turns off the forced news, so the House
        // opens with no window on top.
        if (quiet) { PlayerPrefs.SetString(LastDate, Today); sd.alwaysOpenNews = false; }
        // The daily chain is decided on entering the House, so every save change above must come
        // before this tap.
        Play.Do("tap TitleManager.NextScene");
        // Returns the live save so a test can change more fields before its first tap.
        return sd;
    }

    /// <summary>
    /// The server's record for this phone's user, found by GenerateId. It is null when the server
    /// has no such user, and reading Id then throws.
    /// </summary>
    static Server.UserRec Me => Play.Server.Users.Find(u => u.GenerateId == MainManager.User.GenerateId);
    /// <summary>
    /// Reads an instance field by name, public or private, through reflection. An unknown name
    /// makes GetField return null, so the GetValue call throws.
    /// </summary>
    static object F(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Writes straight into a window's InputField, found through F, without going through Play's
    /// type command.
    /// </summary>
    static void Type(object o, string name, string text) => ((UnityEngine.UI.InputField)F(o, name)).text = text;
    /// <summary>
    /// The newest history row of this user with that item category, or null if there is none. The
    /// category is compared as text because Fields holds strings.
    /// </summary>
    static Server.Row Hst(int category) => Play.Server.History.LastOrDefault(r => r.UserId == Me.Id && r.Fields["item_category"] == category.ToString());

    /// <summary>
    /// Each fact gets its own phone, which is unloaded when the using ends. The body is static
    /// because Device.Run finds it by name in the phone's own load of this class.
    /// </summary>
    [Fact] public void DailyChain() { using var d = new Device(); d.Run(DailyChainBody); }
    static void DailyChainBody()
    {
        // A fresh save with the tutorial not finished, so entering the House must not open the
        // bonus.
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        Assert.Contains("LoginBonusWindow: window=closed", Play.Do("show LoginBonusWindow"));   // in the tutorial nothing opens
        // Ending the tutorial starts the chain, and the login bonus comes first.
        Play.Do("tap MainTutorial.SetData 1 false");                                         // the tutorial ends
        var screen = Play.Do("show");
        Assert.Contains("LoginBonusWindow: window=open", screen);
        // News is held back while the bonus window is open; each window waits for the one before
        // it to close.
        Assert.DoesNotContain("NewsManager", screen);
        Play.Do("tap LoginBonusWindow.Close");
        screen = Play.Do("show");                         // no cheer, no surplus cats: on to the news
        Assert.Contains("NewsManager: window=open", screen);
        Assert.DoesNotContain("LoginBonusWindow", screen);
        Assert.DoesNotContain("SupportRewardWindow", screen);
        // Closing the news is the last step; nothing else opens after it.
        Play.Do("tap NewsManager.Close");
        Assert.Contains("NewsManager: window=closed", Play.Do("show NewsManager"));
    }

    [Fact] public void LoginBonusOnceADay() { using var d = new Device(); d.Run(LoginBonusBody); }
    static void LoginBonusBody()
    {
        Play.Boot();
        var sd = SaveData.Instance;
        // Tutorial value 1 counts as finished here. The four daily counters are given non-zero
        // values so the new-day reset can be seen.
        sd.mainTutorial = 1; sd.shareProfileRewardCount = 3; sd.useFriendCount = 5; sd.convertDiamond = 2; sd.captureStudioCount = 4;
        Play.Do("tap TitleManager.NextScene");
        Assert.Contains("LoginBonusWindow: window=open", Play.Do("show"));
        // The first login of a day raises totalLogin from 0 to 1 and sets each of the four daily
        // counters back to 0.
        Assert.Equal((1, 0, 0, 0, 0), (sd.totalLogin, sd.shareProfileRewardCount, sd.useFriendCount, sd.convertDiamond, sd.captureStudioCount));
        // The bonus stamps today's date, and this stamp is what refuses a second bonus later the
        // same day.
        Assert.Equal(Today, PlayerPrefs.GetString(LastDate));
        Play.Do("tap LoginBonusWindow.Close");

        Play.Do("key Escape");                            // back to the title and in again the same day: no bonus
        Play.Do("tap TitleManager.NextScene");
        Assert.Contains("LoginBonusWindow: window=closed", Play.Do("show LoginBonusWindow"));
        // Still 1: re-entering on the same date grants nothing.
        Assert.Equal(1, sd.totalLogin);

        PlayerPrefs.SetString(LastDate, DateTime.Today.AddDays(-1).ToString("yyyyMMdd"));   // the next day
        Play.Do("key Escape");
        Play.Do("tap TitleManager.NextScene");
        Play.Do("wait 1");
        Assert.Contains("LoginBonusWindow: window=open", Play.Do("show"));
        // The back-dated stamp counts as a new day, so totalLogin goes from 1 to 2.
        Assert.Equal(2, sd.totalLogin);
        // The window's private list of day nodes, one per bonus day.
        var nodes = (System.Collections.Generic.List<LoginBonusNode>)F(Play.Get<LoginBonusWindow>(), "nodeList");
        // Check marks on days 1 and 2 only: day 1 was received earlier and day 2 was just stamped.
        // Day 3 has none.
        Assert.Equal(new[] { true, true, false }, nodes.Take(3).Select(n => ((Component)F(n, "checkImage")).gameObject.activeSelf));   // day 1 received, day 2 stamped
        Assert.Equal(1f, ((UnityEngine.UI.Image)F(nodes[1], "checkImage")).color.a);
        // The day already received has a grey item image, while today's stays white.
        Assert.Equal((Color.gray, Color.white), (((UnityEngine.UI.Image)F(nodes[0], "itemImage")).color, ((UnityEngine.UI.Image)F(nodes[1], "itemImage")).color));
    }

    [Fact]
    public void FriendsCheerReward()
    {
        // Two phones share one server: A registers, B visits and greets A, then A sees the reward.
        using var a = new Device();
        using var b = new Device();
        // Run returns object, so the id A's body returns must be cast back.
        int idA = (int)a.Run(HomeBody);
        b.Run(GreetBody, idA);
        a.Run(FriendsCheerRewardBody);
    }
    /// <summary>
    /// Enters the House quietly and gives the server id other phones use to visit this player.
    /// </summary>
    static int HomeBody() { House(); return Me.Id; }
    static void GreetBody(int id)
    {
        var sd = House();
        // The name set here is the one the reward window on A shows.
        sd.userName = "Mike";
        Play.Do("tap FriendWindow.Visit " + id);
        Play.Do("tap FriendWindow.ClickGreeting");
        EngineHost.Pause(true);                           // the phone goes to the background: the save is sent
    }
    static void FriendsCheerRewardBody()
    {
        // Runs in the same load as HomeBody, so the save and the engine state from that run are
        // still there.
        var sd = SaveData.Instance;
        // Forced news, so after the reward window the chain has one more step to check.
        sd.alwaysOpenNews = true;
        Play.Do("key Escape");
        // The greeting is picked up when the House is entered again.
        Play.Do("tap TitleManager.NextScene");
        // The cheer reward is 10 coins and 1 heart shard, and its text carries the greeter's name.
        Assert.Contains("SupportRewardWindow: window=open text=\"t388Miket392\" coinText=\"+10\" heartText=\"+1\"", Play.Do("show"));
        int coin = sd.coin;
        var id = MainManager.User.GenerateId;
        // With an id the server does not know, the reset call fails. The id is put back right
        // after the tap so the next tap can succeed.
        MainManager.User.GenerateId = "unknown";         // the reset fails: an error, and the button works again
        Play.Do("tap SupportRewardWindow.Click");
        MainManager.User.GenerateId = id;
        Assert.Contains("errorWindow=open", Play.Do("show LoadingWindow"));
        // A failed reset pays nothing, so coins are unchanged.
        Assert.Equal(coin, sd.coin);
        Play.Do("tap SupportRewardWindow.Click");
        // Success pays +10 coins, and heart shards go from 0 to 1.
        Assert.Equal((coin + 10, 1), (sd.coin, sd.heartShard));
        Play.Do("tap SupportRewardWindow.Click");         // pressed again as the window closes: nothing more
        Assert.Equal((coin + 10, 1), (sd.coin, sd.heartShard));
        // The server empties A's supporter list once the reward is taken.
        Assert.Empty(Me.Supporters);
        var screen = Play.Do("show");
        Assert.DoesNotContain("SupportRewardWindow", screen);
        Assert.Contains("NewsManager: window=open", screen);   // the chain goes on after the window closed
    }

    [Fact] public void Achievements() { using var d = new Device(); d.Run(AchievementsBody); }
    static void AchievementsBody()
    {
        var sd = House();
        // Two logins meet the first login goal. Ten shares meet the first share goal but not the
        // next one.
        sd.totalLogin = 2; sd.totlaShareCount = 10;
        Play.Do("tap AchieveManager.Open");
        // The login-count item shows its goal of 2 as reached.
        Assert.Contains("conditionText=\"ac16\" progressText=\"2/2\"", Play.Do("show"));
        Play.Do("tap AchieveManager.achieveItemList[0].ClickGet");      // 1/3 cat types: not yet
        // A refused claim pays nothing.
        Assert.Equal(0, sd.diamond);
        Play.Do("tap AchieveManager.achieveItemList[15].ClickGet");     // two logins
        // The login claim pays 1 diamond, moves the login step to 1 and sets the selected badge to
        // 76.
        Assert.Equal((1, 1, 76), (sd.diamond, sd.GetAchieveStep(AchieveManager.AchieveType.LoginCount), sd.selectBadge));
        Assert.Contains("window=open", Play.Do("show GetWindow"));
        Play.Do("tap AchieveManager.ClickBulkGet");                     // the ten shares
        // The bulk claim takes the only goal left open, the shares: diamonds go from 1 to 2, the
        // share step becomes 1, and the selected badge stays 76.
        Assert.Equal((2, 1, 76), (sd.diamond, sd.GetAchieveStep(AchieveManager.AchieveType.ShareCount), sd.selectBadge));
        // After the claim, the share item shows its next goal, 30, with a reward of 2.
        Assert.Contains("conditionText=\"ac18\" progressText=\"10/30\" itemNumText=\"x2\"", Play.Do("show"));
        Play.Do("tap AchieveManager.ClickBulkGet");                     // none left to claim
        Assert.Equal(2, sd.diamond);
    }

    [Fact] public void ChooseMyBadge() { using var d = new Device(); d.Run(ChooseMyBadgeBody); }
    static void ChooseMyBadgeBody()
    {
        var sd = House();
        // Login step 1 unlocks badge 76 but does not select it, so selectBadge stays 0.
        sd.SetAchieveStep(AchieveManager.AchieveType.LoginCount, 1);
        Play.Do("tap HouseMenuWindow.ClickProfileWindow");
        var badge = (Component)F(Play.Get<ProfileWindow>(), "badgeImage");
        // With no badge selected, the profile hides the badge image.
        Assert.False(badge.gameObject.activeSelf);
        Play.Do("tap BadgeChangeWindow.Open");
        var nodes = (System.Collections.Generic.List<BadgeChangeNode>)F(Play.Get<BadgeChangeWindow>(), "nodeList");
        // Ninety badge nodes are shown, and every one but 76 carries its lock (next assert).
        Assert.Equal(90, nodes.Count(n => n.gameObject.activeSelf));
        Assert.Equal(new[] { 76 }, nodes.Where(n => !((GameObject)F(n, "lockObject")).activeSelf).Select(n => n.id));
        Play.Do("tap BadgeChangeWindow.nodeList[0].Click");               // locked
        Assert.Equal(0, sd.selectBadge);
        // Node index 75 is the node with id 76.
        Play.Do("tap BadgeChangeWindow.nodeList[75].Click");
        Assert.Equal(76, sd.selectBadge);
        // The chosen node shows its selection mark.
        Assert.True(((GameObject)F(nodes[75], "selectObject")).activeSelf);
        Assert.True(badge.gameObject.activeSelf);                        // the profile shows it
    }

    [Fact] public void EditMyProfile() { using var d = new Device(); d.Run(EditMyProfileBody); }
    static void EditMyProfileBody()
    {
        var sd = House();
        sd.userName = "Tama";
        // Adds a cat of type 2, so there is something to pick as favourite further down.
        sd.AddNewCat(2);
        Play.Do("tap HouseMenuWindow.ClickProfileWindow");
        // The profile opens with the saved name judged valid and the save's friend id.
        Assert.Contains($"ProfileWindow: window=open catLvText=\"Lv.1\" nameInputField=\"Tama\" nameJudgeText=\"OK!\" idText=\"{SaveData.FriendId}\"", Play.Do("show"));
        Type(Play.Get<ProfileWindow>(), "nameInputField", "　　");     // blank (ideographic spaces)
        // Judging the blank name gives Failed.
        Play.Do("tap ProfileWindow.UpdateInputName");
        // Closing with a failed name keeps the window open and leaves the saved name as it was.
        Play.Do("tap ProfileWindow.CloseUserProfile");
        Assert.Contains("ProfileWindow: window=open catLvText=\"Lv.1\" nameInputField=\"　　\" nameJudgeText=\"Failed\"", Play.Do("show"));
        Assert.Equal("Tama", sd.userName);
        Play.Do("tap ProfileWindow.ClickChangeFavorite");
        Play.Do("tap CatTypeNode[1].Click");
        // Type node 1 is cat type 2, and identity node 0 is the first cat of that type, the one
        // added above.
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Equal((2, sd.GetUserCatDataList(2)[0].identity), (sd.favoriteNo, sd.favoriteIdentity));
        Play.Do("type ProfileWindow.nameInputField Mike");
        Play.Do("type ProfileWindow.commentInputField hello cats");
        Play.Do("tap ProfileWindow.CloseUserProfile");
        Assert.Contains("window=closed", Play.Do("show ProfileWindow"));
        // A valid close writes both the name and the comment to the save.
        Assert.Equal(("Mike", "hello cats"), (sd.userName, sd.comment));
        EngineHost.Pause(true);
        // Thirty frames give the upload sent by the pause time to reach the server before its
        // record is read.
        Play.Do("frames 30");
        // The server's save now has the new name, the new comment and favourite cat type 2.
        Assert.Equal(("Mike", "hello cats", "2"), (Me.Save["name"], Me.Save["comment"], Me.Save["cat_no"]));
    }

    [Fact] public void ShareTheProfileCard() { using var d = new Device(); d.Run(ShareTheProfileCardBody); }
    static void ShareTheProfileCardBody()
    {
        var sd = House();
        // Links the account first; its token is stored under the per-user key read further down.
        Play.Do("tap SettingWindow.ClickTwitter");
        Play.Do("tap HouseMenuWindow.ClickProfileWindow");
        var pw = Play.Get<ProfileWindow>();
        int tweets = Play.Server.Tweets.Count, pad = sd.padPoint;
        // Called directly, with no frames in between, so the second call comes while the first
        // share is still running.
        pw.ClickShareButton();
        pw.ClickShareButton();                            // refused while the first share runs
        Play.Do("wait 1");
        // Only one tweet is posted.
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);
        var tweet = Play.Server.Tweets.Last();
        Assert.Equal("s5_1", tweet.Text);
        // Exactly one media item has the tweet's media id, and its Png text begins with the fixed
        // prefix checked here.
        Assert.StartsWith("iVBORw0KGgo", Play.Server.Media.Single(m => m.Id == tweet.MediaIds).Png);
        Assert.Contains("ShareResultWindow: resultWindow=open text=\"t355\"", Play.Do("show"));
        Play.Do("tap ShareResultWindow.resultWindow.Close");
        // The reward is paid only when the result window is closed: 1 pad point, and the day's
        // share counter goes to 1.
        Assert.Equal((pad + 1, 1), (sd.padPoint, sd.shareProfileRewardCount));
        Assert.Contains("GetPadPointWindow: window=open text=\"1t63\"", Play.Do("show"));
        // A history row of category 1008 records the reward: item 5, volume 1, price 1.
        Assert.Equal(("5", "1", "1"), (Hst(1008).Fields["item_id"], Hst(1008).Fields["volume"], Hst(1008).Fields["price"]));

        // The link token is stored per user, so the key includes GenerateId.
        var key = "JALNEDOR.Twitter." + MainManager.User.GenerateId;
        var token = PlayerPrefs.GetString(key);
        PlayerPrefs.SetString(key, "oauth_token=revoked&oauth_token_secret=x");    // the link no longer works
        Play.Do("tap ProfileWindow.ClickShareButton");
        Play.Do("wait 1");
        Assert.Contains("ShareResultWindow: resultWindow=open text=\"t356\"", Play.Do("show"));
        // The failed share posts nothing and pays nothing.
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);
        Play.Do("tap ShareResultWindow.resultWindow.Close");
        Assert.Equal(pad + 1, sd.padPoint);

        // Puts the working token back.
        PlayerPrefs.SetString(key, token);
        sd.shareProfileRewardCount = 3;                  // today's rewards are used up
        Play.Do("tap HouseMenuWindow.ClickProfileWindow");
        Play.Do("tap ProfileWindow.ClickShareButton");
        Play.Do("wait 1");
        Play.Do("tap ShareResultWindow.resultWindow.Close");
        // The share is posted and the counter still rises from 3 to 4, but no pad point is paid
        // beyond the limit.
        Assert.Equal((tweets + 2, pad + 1, 4), (Play.Server.Tweets.Count, sd.padPoint, sd.shareProfileRewardCount));
        Assert.Equal("s5_1", Play.Server.Tweets.Last().Text);    // the failed share took "s5_2"
    }

    [Fact] public void FirstRunPlayerName() { using var d = new Device(); d.Run(FirstRunPlayerNameBody); }
    static void FirstRunPlayerNameBody()
    {
        // A fresh save has no name and tutorial value 0, so entering opens the name window.
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        var w = Play.Get<UserNameInputWindow>();
        var field = (UnityEngine.UI.InputField)F(w, "nameInputField");
        Assert.Contains("UserNameInputWindow: window=open", Play.Do("show"));
        var first = field.text;
        // The field starts filled with a generated name.
        Assert.NotEqual("", first);
        Play.Do("tap UserNameInputWindow.ClickRandom");
        Assert.NotEqual(first, field.text);
        field.text = "　";                                 // blank (an ideographic space)
        Play.Do("tap UserNameInputWindow.Close");
        // A blank name is refused: the window stays open, and neither the name nor the tutorial
        // value changes.
        Assert.Contains("UserNameInputWindow: window=open", Play.Do("show"));
        Assert.Equal(("", 0), (SaveData.Instance.userName, SaveData.Instance.mainTutorial));
        Play.Do("type UserNameInputWindow.nameInputField Tama");
        Play.Do("tap UserNameInputWindow.Close");
        Assert.DoesNotContain("UserNameInputWindow", Play.Do("show"));
        // A valid name is saved, and the tutorial moves on to the Greeting phase.
        Assert.Equal(("Tama", (int)MainTutorial.Phase.Greeting), (SaveData.Instance.userName, SaveData.Instance.mainTutorial));
    }
}
