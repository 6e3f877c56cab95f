// The House: setting it up, the cat actors and touches, the header, footer and menu, help, the cat
// dictionary and its windows, cat capacity, breeding and stroking, typed and touched through the Player.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the House scene end to end through the Play harness. Every Fact runs a static body inside
/// a new Device. The body seeds SaveData through Home and leaves the title. It then sends text
/// commands (tap, touch, wait, frames, key, type, toggle) and asserts on the "show" dumps, the live
/// HouseCatManager objects and SaveData fields. Home must come before Cats, Show or Touch, since it
/// boots and enters the scene the other helpers inspect. FriendHouse runs two Devices in turn and
/// passes the friend's server id from the first body to the second. Hst counts server history rows
/// for the current user, so purchases and rewards are also checked on the server side.
/// </summary>
public class HouseTests
{
    /// <summary>
    /// Expression-bodied, so SaveData.Instance is read on every use rather than cached, including
    /// after Play.Boot inside Home.
    /// </summary>
    static SaveData SD => SaveData.Instance;

    /// <summary>Boots past the tutorials with these cats ("catNo:useFlag[:mix:wait:stroke]", spaced) and enters the House.</summary>
    static void Home(int diamond, int cap, string cats, Action more = null)
    {
        // Boot comes first and every SaveData write follows, so all of them are in place before
        // NextScene leaves the title.
        Play.Boot();
        // All three tutorial fields go to 1. LeaveBody shows that mainTutorial 3 makes the House
        // ignore the back key, and BreedingBody shows that studioTutorial 0 blocks the coupling
        // window, so tests that need those states change them afterwards or in more.
        SD.mainTutorial = SD.studioTutorial = SD.contestTutorial = 1;
        SD.diamond = diamond;
        SD.catCapacityHouse = cap;
        // Clearing first means only the spec's cats exist; an empty spec, as in Header and Leave,
        // leaves the save with no cats.
        SD.UserCat.data.Clear();
        // RemoveEmptyEntries lets doubled spaces and an empty spec through without producing a
        // bogus entry.
        foreach (var c in cats.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // An empty field parses as 0 and three zeros are appended: "4:-1:1" gives
            // [4,-1,1,0,0,0] and "1:0::0:40" gives [1,0,0,0,40,0,0,0]. Only three zeros are
            // padded, so each entry needs at least catNo and useFlag for v[4] to exist.
            var v = c.Split(':').Select(x => x == "" ? 0 : int.Parse(x)).Concat(new[] { 0, 0, 0 }).ToArray();
            // The cat is added by number, and the row then fetched for that same number is the one
            // whose fields are overwritten.
            SD.AddNewCat(v[0]);
            var u = SD.GetLastAddCatData(v[0]);
            // In these tests useFlag 0 is a cat placed in the House, -1 one not placed, 1 one
            // placed in the other room and -2 one sold; mix 1 marks a breeding cat and mix 2 a
            // kitten.
            u.useFlag = v[1]; u.mix = v[2]; u.wait = v[3]; u.stroke = v[4];
        }
        // Runs after the cats exist but before the title is left, so extra rows, life or tutorial
        // values are already set when the House loads.
        more?.Invoke();
        Play.Do("tap TitleManager.NextScene");
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects by default; the activeSelf and userCat checks also
    /// drop managers with no cat assigned. The order is not fixed, so callers sort by catNo before
    /// comparing.
    /// </summary>
    static HouseCatManager[] Cats() => UnityEngine.Object.FindObjectsOfType<HouseCatManager>().Where(c => c.gameObject.activeSelf && c.userCat != null).ToArray();
    /// <summary>
    /// identity defaults to 0, so Cat(1) is the first row of cat number 1 when several exist, as in
    /// SellSurplus.
    /// </summary>
    static UserCatData Cat(int no, int identity = 0) => SD.GetUserCatData(no, identity);
    /// <summary>
    /// Returns the harness's text dump of that type, which the asserts match as name="value" or
    /// name=open/closed/shown/hidden.
    /// </summary>
    static string Show(string type) => Play.Do("show " + type);
    static T Get<T>(object o, string field)
    {
        // Walks from the runtime type up through base types so inherited private fields are found.
        // If no type declares the field, t reaches null and GetField throws; a wrong T throws on
        // the cast.
        for (var t = o.GetType(); ; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f) return (T)f.GetValue(o);
    }
    static string Touch(Component c, float dx = 0, float dy = 0)
    {
        // WorldToScreenPoint gives pixel coordinates, so dx and dy are screen-pixel offsets;
        // Stroke uses ±200 of them to swipe across the cat.
        var p = Camera.main.WorldToScreenPoint(c.transform.position);
        // Invariant formatting keeps '.' as the decimal separator whatever the machine culture, so
        // the command parser sees "360.5" and not "360,5".
        return Play.Do(FormattableString.Invariant($"touch {p.x + dx} {p.y + dy}"));
    }
    static int Hst(int category)
    {
        // The local user is matched to its server row by GenerateId; First throws if the server
        // has no such user.
        var me = Play.Server.Users.First(u => u.GenerateId == MainManager.User.GenerateId).Id;
        // History fields hold strings, so the category is compared through ToString.
        return Play.Server.History.Count(r => r.UserId == me && r.Fields["item_category"] == category.ToString());
    }

    [Fact] public void OwnHouse() { using var d = new Device(); d.Run(OwnHouseBody); }
    static void OwnHouseBody()
    {
        // A save row whose cat has no master row is never placed (it would take the third slot).
        Home(0, 3, "1:0 2:-1 3:1 4:0", () => SD.UserCat.data.Add(new UserCatData(999, 0, -1, 0)));
        // Only the useFlag 0 cats, 1 and 4, are placed; 2 (-1) and 3 (1) stay out, though capacity
        // 3 would have room.
        Assert.Equal(new[] { 1, 4 }, Cats().Select(c => c.userCat.catNo).OrderBy(n => n));
        // The same field reads hidden while visiting a friend, in FriendHouseVisitBody.
        Assert.Contains("visitHideObjects[0]=shown", Show("HouseManager"));
        Assert.Contains("window=open", Show("LoginBonusWindow"));
    }

    [Fact]
    public void FriendHouse()
    {
        int id;
        // Run returns object, hence the cast. The using block disposes the friend's Device before
        // the visitor's is created.
        using (var a = new Device()) id = (int)a.Run(FriendHouseFriendBody);
        using var b = new Device();
        b.Run(FriendHouseVisitBody, id);
    }
    static int FriendHouseFriendBody()
    {
        // Capacity 2 with cats 5 and 6 placed and 7 left out, so the visit below can tell placed
        // cats from owned ones.
        Home(0, 2, "5:0 6:0 7:-1");
        Play.Do("quit");
        // The server id is read after quit, from Play.Server, and becomes the argument of the
        // visit body.
        return Play.Server.Users.First(u => u.GenerateId == MainManager.User.GenerateId).Id;
    }
    static void FriendHouseVisitBody(int friend)
    {
        Home(0, 1, "1:0");
        Play.Do("tap FriendWindow.Visit " + friend);
        Assert.True(FriendWindow.IsVisit);
        // The visitor sees the friend's placed cats 5 and 6, not its own cat 1 and not the
        // friend's unplaced 7.
        Assert.Equal(new[] { 5, 6 }, Cats().Select(c => c.userCat.catNo).OrderBy(n => n));
        Assert.Contains("visitHideObjects[0]=hidden", Show("HouseManager"));
        // The back key in a friend's house goes home
        Play.Do("key Escape");
        Assert.False(FriendWindow.IsVisit);
        // Back home, the visitor's own single cat is placed again.
        Assert.Equal(new[] { 1 }, Cats().Select(c => c.userCat.catNo));
    }

    [Fact] public void PlaceAndPutAway() { using var d = new Device(); d.Run(PlaceAndPutAwayBody); }
    static void PlaceAndPutAwayBody()
    {
        // Capacity 1: cat 1 is free, 2 is free, 3 is in the other room and 4 is breeding (mix 1).
        Home(0, 1, "1:-1 2:-1 3:1 4:-1:1");
        Play.Do("tap HouseMenuWindow.ClickCatWindow");
        // These tests take CatTypeNode[i] as the i-th cat number of the spec, so node 0 here is
        // cat 1.
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Equal(0, Cat(1).useFlag);
        Assert.Equal(1, Cats().Single().userCat.catNo);
        // Reads PlayerPrefs directly, so the placement must already be written to the stored save,
        // not only held in memory.
        Assert.Equal(0, JsonUtility.FromJson<UserCat>(PlayerPrefs.GetString("SaveData.Cat")).data.First(c => c.catNo == 1).useFlag);
        // Placed cats over House capacity: one of one.
        Assert.Contains("capacityTexts[0]=\"1/1\"", Show("CatVisualDictionaryWindow"));
        // full: refused, the capacity window opens
        Play.Do("tap CatTypeNode[1].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Cat 2 stays unplaced because the single slot is taken by cat 1.
        Assert.Equal(-1, Cat(2).useFlag);
        Assert.Contains("selectWindow=open", Show("CatLimitWindow"));
        // a cat placed in the other room is taken back, not placed here; a breeding one only warns
        Play.Do("tap CatTypeNode[2].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Cat 3 goes from 1 to -1, and the House still shows only cat 1.
        Assert.Equal(-1, Cat(3).useFlag);
        Play.Do("tap CatTypeNode[3].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // The breeding cat 4 is not placed; the window only shows a message.
        Assert.Contains("informationText=\"t305\"", Show("CatVisualDictionaryWindow"));
        // tapping the placed cat puts it away
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Equal(-1, Cat(1).useFlag);
        // With cat 1 put away, no cat remains in the House.
        Assert.Empty(Cats());
    }

    [Fact] public void CatActor() { using var d = new Device(); d.Run(CatActorBody); }
    static void CatActorBody()
    {
        // Takes the first building the master data marks as an animation furniture; it becomes the
        // toy.
        var toy = MstData.BuildingList.First(b => MstData.CheckAnimationFurniture(b)).id;
        // the toy stands just above the cats' wall, out of reach of a touch on the cat
        Home(0, 1, "1:0", () => { SD.life = 0; SD.AddNewBuilding(toy); var b = SD.UserBuilding.data.Last(); b.useFlag = 0; b.y = 200; });
        // Capacity 1 with one placed cat gives exactly one actor, so Single holds.
        var cat = Cats().Single();
        // Select is lazy: the fifteen one-second waits run only when Count enumerates the
        // sequence. More than one distinct motion shows the cat changes motion by itself.
        var seen = Enumerable.Range(0, 15).Select(i => { Play.Do("wait 1"); return cat.motionType; }).Distinct();
        Assert.True(seen.Count() > 1);
        // a pet (no life, so no stroke gauge): stroke or angry, with its sound
        for (int i = 0; i < 30 && cat.furnitureAnimationFlag; i++) Play.Do("wait 0.5");
        // Forcing Look gives the touch a known starting motion, after the loop above has waited
        // out any toy animation.
        cat.ChangeMotion(CatManager.MotionType.Look);
        // Touch returns the command output, which includes the sound the touch played.
        Assert.Contains("sound: Stroke", Touch(cat));
        Assert.Contains(cat.motionType, new[] { CatManager.MotionType.Stroke, CatManager.MotionType.Angry });
        // held 0.5 s: caught and dragged under the finger up to the wall by the toy, dropped on release
        Play.Do("wait 0.6");
        Assert.True(cat.catchFlag);
        // Moves the held finger; two frames let the drag apply before the position is read.
        Play.Do("touch 360 840");
        Play.Do("frames 2");
        // The cat does not follow the finger all the way: it stops at local x 0, y 120, below the
        // toy set at y 200.
        Assert.Equal(new Vector3(0, 120, 0), cat.transform.localPosition);
        Play.Do("release");
        Assert.False(cat.catchFlag);
        // With life 0 nothing is spent and stroke stays 0.
        Assert.Equal((0, 0), (SD.life, cat.userCat.stroke));
        // standing next to the toy, it sooner or later plays with it, then comes back to the room
        for (int i = 0; i < 30 && !cat.furnitureAnimationFlag; i++)
        {
            // Each pass puts the cat back next to the toy with no motion and waits 3.1 s, for up
            // to 30 passes, since playing with the toy comes at random.
            cat.transform.localPosition = new Vector3(0, 120, 0);
            cat.ChangeMotion(CatManager.MotionType.None);
            Play.Do("wait 3.1");
        }
        // While playing, the motion is FoodDish and the cat is reparented under an object named
        // animationParent.
        Assert.Equal((CatManager.MotionType.FoodDish, "animationParent"), (cat.motionType, cat.transform.parent.name));
        for (int i = 0; i < 30 && cat.furnitureAnimationFlag; i++) Play.Do("wait 0.5");
        // When the animation ends the cat is back under Room.
        Assert.Equal("Room", cat.transform.parent.name);
    }

    [Fact] public void DoubleTap() { using var d = new Device(); d.Run(DoubleTapBody); }
    static void DoubleTapBody()
    {
        Home(0, 2, "1:0 2:0");
        // True if any House cat is walking or running toward the touch.
        bool Comes()
        {
            var m = Cats().Select(c => c.motionType).ToArray();
            return m.Contains(CatManager.MotionType.TouchWalk) || m.Contains(CatManager.MotionType.TouchRun);
        }
        void Look() { foreach (var c in Cats()) c.ChangeMotion(CatManager.MotionType.Look); }
        // Every cat starts in Look so that a later TouchWalk or TouchRun can only come from the
        // taps.
        Look();
        // Two taps 0.6 s apart are too slow to count as a double tap, so no cat comes.
        Play.Do("touch 360 1200"); Play.Do("release"); Play.Do("wait 0.6");
        Play.Do("touch 360 1200"); Play.Do("release");
        Assert.False(Comes());
        Look();
        // The gap keeps the last tap of the first pair from pairing with the first tap of the
        // next.
        Play.Do("wait 0.6");
        // Ten frames between taps is within the double-tap window, so a cat comes toward the
        // point.
        Play.Do("touch 360 1200"); Play.Do("release"); Play.Do("frames 10");
        Play.Do("touch 360 1200"); Play.Do("release");
        Assert.True(Comes());
    }

    [Fact] public void Header() { using var d = new Device(); d.Run(HeaderBody); }
    static void HeaderBody()
    {
        Home(0, 1, "");
        // At full life the count reads 20 and the timer shows MAX!.
        Assert.Contains("lifeNumText=\"20\" addLifeTimeText=\"MAX!\"", Show("HouseHeader"));
        SD.coin = 700;
        SD.diamond = 300;
        SD.life = 5;
        // 125.5 s shows as "02:05": 2 minutes and 5 seconds, with the half second dropped.
        SD.addLifeTimer = 125.5f;
        Play.Do("frames 1");
        var h = Show("HouseHeader");
        // One frame in, the coin text has not reached 700 and the diamond text reads 5. After 70
        // more frames both show the new values, so these counters change over several frames.
        Assert.DoesNotContain("coinText=\"700\"", h);
        Assert.Contains("diamondText=\"5\"", h);
        Assert.Contains("lifeNumText=\"5\" addLifeTimeText=\"02:05\"", h);
        Play.Do("frames 70");
        Assert.Contains("coinText=\"700\" diamondText=\"300\"", Show("HouseHeader"));
    }

    [Fact] public void Leave() { using var d = new Device(); d.Run(LeaveBody); }
    static void LeaveBody()
    {
        Home(0, 1, "");
        // Each footer button opens a scene whose dump starts with its tag, and the back key
        // returns to the House.
        foreach (var (tap, scene) in new[] { ("ClickStudio", "[Studio]"), ("ClickContest", "[ContestSelect]"), ("ClickPuzzleStageSelect", "[PuzzleSelect]") })
        {
            Play.Do("tap HouseFooter." + tap);
            Assert.StartsWith(scene, Play.Do("show"));
            Play.Do("key Escape");
            Assert.StartsWith("[House]", Play.Do("show"));
        }
        // the back key is ignored in the tutorial and while the roulette spins
        SD.mainTutorial = 3;
        // Ignored in the tutorial; the House check after the roulette step covers both cases.
        Play.Do("key Escape");
        SD.mainTutorial = 1;
        RouletteManager.AnimationNow = true;
        Play.Do("key Escape");
        Assert.StartsWith("[House]", Play.Do("show"));
        RouletteManager.AnimationNow = false;
        // With both conditions cleared, back from the House goes to the title.
        Play.Do("key Escape");
        Assert.StartsWith("[Title]", Play.Do("show"));
    }

    [Fact] public void MenuAndHelp() { using var d = new Device(); d.Run(MenuAndHelpBody); }
    static void MenuAndHelpBody()
    {
        Home(0, 1, "1:-1");
        var menu = new[] { ("ClickCatWindow", "CatVisualDictionaryWindow: allListWindow"), ("ClickProfileWindow", "ProfileWindow: window"),
            ("ClickFriendWindow", "FriendWindow: friendListWindow"), ("ClickCouplingWindow", "CouplingWindow: mainWindow"), ("ClickNewsManager", "NewsManager: window"),
            ("ClickHelpWindow", "HelpWindow: listWindow") };
        // Every menu button is tapped in turn; all six windows are then expected open together.
        foreach (var (tap, _) in menu) Play.Do("tap HouseMenuWindow." + tap);
        var screen = Play.Do("show");
        foreach (var (_, window) in menu) Assert.Contains(window + "=open", screen);
        // help: one node per category, page dots, prev/next stop at the ends
        Assert.Equal(21, Show("HelpNode").Split('\n').Count(l => l.StartsWith("HelpNode: nameTet=\"h")));
        var help = Play.Get<HelpWindow>();
        string Page() => Get<UnityEngine.UI.Image>(help, "detailImage").sprite.name;
        // Node 7 opens its first page with prev hidden, and ClickPrev there leaves the page
        // unchanged.
        Play.Do("tap HelpNode[7].Click");
        Assert.Contains("detailWindow=open prevButton=hidden nextButton=shown", Show("HelpWindow"));
        Assert.Equal("help_12_jp", Page());
        Play.Do("tap HelpWindow.ClickPrev");
        Assert.Equal("help_12_jp", Page());
        // This category has three pages, help_12 to help_14: two Nexts reach the last and the
        // third does nothing, matching the three active page icons.
        Play.Do("tap HelpWindow.ClickNext"); Play.Do("tap HelpWindow.ClickNext"); Play.Do("tap HelpWindow.ClickNext");
        Assert.Equal("help_14_jp", Page());
        Assert.Contains("prevButton=shown nextButton=hidden", Show("HelpWindow"));
        Assert.Equal(3, Get<System.Collections.IList>(help, "pageIconList").Cast<Component>().Count(i => i.gameObject.activeSelf));
        // other windows open their category
        SD.japanese = false;
        Play.Do("tap HouseMenuWindow.OpenCouplingHelp");
        Assert.Equal("help_8_en", Page());
    }

    [Fact] public void DictionaryAndStatus() { using var d = new Device(); d.Run(DictionaryAndStatusBody); }
    static void DictionaryAndStatusBody()
    {
        // a12 is a disabled type: listed only because one is owned
        Home(0, 2, "1:0::0:40 1:-1 12:-1 2:-1:2:0");
        // Spec: cat 1 placed with stroke 40, a second cat 1 free, cat 12 free and cat 2 a kitten
        // (mix 2, wait 0); capacity 2.
        Play.Do("tap HouseMenuWindow.ClickCatWindow");
        var types = Show("CatTypeNode");
        Assert.Contains("nameText=\"a12\"", types);
        Assert.DoesNotContain("nameText=\"a16\"", types);
        // a1 reads 1/2 because one of its two rows is placed.
        Assert.Matches("nameText=\"a1\".* putInfoText=\"1/2\"", types);
        Assert.Contains("capacityTexts[0]=\"1/2\"", Show("CatVisualDictionaryWindow"));
        // The GrowthBaby notice is 1 while the kitten's wait is 0 and drops to 0 one frame after
        // wait becomes 60.
        Assert.Equal(1, UINotice.GetNotice(UINoticeType.GrowthBaby));
        Cat(2).wait = 60;
        Play.Do("frames 1");
        Assert.Equal(0, UINotice.GetNotice(UINoticeType.GrowthBaby));
        Play.Do("tap CatTypeNode[0].Click");
        // Cat 1 owns two rows, so its type lists two identities.
        Assert.Equal(2, Show("CatIdentityNode").Split('\n').Count(l => l.StartsWith("CatIdentityNode: nameText")));
        // The status of a long-pressed cat, renamed on close; a blank name is ignored
        Play.Do("tap CatIdentityNode[0].Press");
        Assert.Contains("statusWindow=open", Show("CatStatusWindow"));
        // Level, exp and charm here follow from the stroke of 40 seeded for this cat.
        Assert.Contains("levelText=\"Lv.3\" expText=\"exp 40/67\" charmText=\"48 point\"", Show("CatStatusWindow"));
        // The input is only full-width spaces, which counts as blank, so the name stays null.
        Play.Do("type CatStatusWindow.nameInputField 　　");
        Play.Do("tap CatStatusWindow.Close");
        Assert.Null(Cat(1).name);
        Play.Do("tap CatIdentityNode[0].Press");
        Play.Do("type CatStatusWindow.nameInputField Tama");
        Play.Do("tap CatStatusWindow.Close");
        Assert.Equal("Tama", Cat(1).name);
        Assert.Contains("statusWindow=closed", Show("CatStatusWindow"));
    }

    [Fact] public void SellSurplus() { using var d = new Device(); d.Run(SellSurplusBody); }
    static void SellSurplusBody()
    {
        // Eleven rows of cat 1 with one placed and capacity 1; the sale window opens once the
        // login bonus closes.
        Home(0, 1, "1:0" + string.Concat(Enumerable.Repeat(" 1:-1", 10)));
        Play.Do("tap LoginBonusWindow.Close");
        Assert.Contains("listWindow=open salePriceText=\"+1\"", Show("CatSaleWindow"));
        // With nothing picked, Select and Execute open no confirm and pay nothing.
        Play.Do("tap CatSaleWindow.ClickSelect");
        Play.Do("tap CatSaleWindow.ClickExecute");
        Assert.Contains("confirmWindow=closed", Show("CatSaleWindow"));
        Assert.Equal(0, SD.diamond);
        Play.Do("tap CatSaleWindow.nodeList[0].Click");
        Play.Do("tap CatSaleWindow.ClickSelect");
        Assert.Contains("confirmWindow=open", Show("CatSaleWindow"));
        Play.Do("tap CatSaleWindow.ClickExecute");
        // Node 0 is the placed row, identity 0: it is marked -2, pays 1 diamond and leaves the
        // House empty.
        Assert.Equal(-2, Cat(1).useFlag);
        Assert.Equal(1, SD.diamond);
        Assert.Empty(Cats());
        Assert.Contains("listWindow=closed", Show("CatSaleWindow"));
        // After the sale the news window opens.
        Assert.Contains("window=open", Show("NewsManager"));
    }

    [Fact] public void KittenSize() { using var d = new Device(); d.Run(KittenSizeBody); }
    static void KittenSizeBody()
    {
        // A kitten (mix 2) with wait 0; placing it opens the size window first.
        Home(0, 1, "1:-1:2:0");
        Play.Do("tap HouseMenuWindow.ClickCatWindow");
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Contains("sizeWindow=open", Show("CatSizeWindow"));
        Play.Do("tap CatSizeWindow.ClickSelect");
        Assert.Contains("sizeText=\"t302\"", Show("CatSizeWindow"));
        Play.Do("toggle CatSizeWindow.largeToggle");                   // the small size
        Play.Do("tap CatSizeWindow.ClickSelect");
        Assert.Contains("sizeText=\"t301\"", Show("CatSizeWindow"));
        Play.Do("tap CatSizeWindow.ClickConfirm");
        // Confirming turns it into a grown cat of size 1 with no wait.
        Assert.Equal((0, 1, 0f), (Cat(1).mix, Cat(1).size, Cat(1).wait));
        Assert.Contains("sizeWindow=closed", Show("CatSizeWindow"));
        // the grown cat is placed at small scale
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Size 1 is the small size and is placed at scale 0.75.
        Assert.Equal(0.75f, Cats().Single().scale);
    }

    [Fact] public void BuyCapacity() { using var d = new Device(); d.Run(BuyCapacityBody); }
    static void BuyCapacityBody()
    {
        // Three diamonds and capacity 1, so the first price of 5 cannot be paid.
        Home(3, 1, "1:0");
        Play.Do("tap CatVisualDictionaryWindow.OpenLimitWindow");
        Assert.Matches("houseToggle=on studioToggle=off selectText=\"t19\" .*selectPriceTexts\\[0\\]=\"5\"", Show("CatLimitWindow"));
        Play.Do("tap CatLimitWindow.OpenConfirm");
        Play.Do("tap CatLimitWindow.ClickBuy");
        Assert.Contains("lackWindow=open", Show("LackWindow"));
        // The failed buy changes neither capacity nor diamonds.
        Assert.Equal((1, 3), (SD.catCapacityHouse, SD.diamond));
        SD.diamond = 30;
        Play.Do("tap CatLimitWindow.ClickBuy");
        // 30 − 5 = 25 diamonds, and the next House slot costs 10.
        Assert.Equal((2, 25), (SD.catCapacityHouse, SD.diamond));
        Assert.Contains("capacityText=\"1→2\"", Show("CatLimitWindow"));
        Assert.Contains("selectPriceTexts[0]=\"10\"", Show("CatLimitWindow"));
        // The purchase also writes one server history row under the House capacity category.
        Assert.Equal(1, Hst((int)BuyManager.Category.CatCapacityHouse));
        Play.Do("tap CatLimitWindow.ToggleHouse false");
        // Switching to the studio shows its own text and a price of 5.
        Assert.Matches("selectText=\"t105\" .*selectPriceTexts\\[0\\]=\"5\"", Show("CatLimitWindow"));
        SD.catCapacityHouse = 10;
        Play.Do("tap CatLimitWindow.ToggleHouse true");
        Assert.Contains("selectMaxObject=shown", Show("CatLimitWindow"));
        // At capacity 10 the max marker shows and the buy button is disabled.
        Assert.False(Get<UnityEngine.UI.Button>(Play.Get<CatLimitWindow>(), "selectBuyButton").interactable);
    }

    [Fact] public void Breeding() { using var d = new Device(); d.Run(BreedingBody); }
    static void BreedingBody()
    {
        // Spec: cat 1 placed, cats 2 and 3 free and cat 4 a kitten with wait 100. studioTutorial 0
        // makes the window show an error instead of the main window.
        Home(100, 2, "1:0 2:-1 3:-1 4:-1:2:100", () => SD.studioTutorial = 0);
        Play.Do("tap HouseMenuWindow.ClickCouplingWindow");
        Assert.Contains("errorWindow=open mainWindow=closed", Show("CouplingWindow"));
        SD.studioTutorial = 1;
        Play.Do("tap HouseMenuWindow.ClickCouplingWindow");
        // A growing kitten cannot breed
        Play.Do("tap CatTypeNode[3].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Contains("informationText=\"t379\"", Show("CouplingWindow"));
        // a placed cat is taken out first; a third pick is refused, a second tap drops a pick
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Picking a placed cat asks first; confirming takes it out of the House.
        Assert.Contains("changeConfirmWindow=open", Show("CouplingWindow"));
        Play.Do("tap CouplingWindow.ClickChamgeConfirm");
        Assert.Equal(-1, Cat(1).useFlag);
        Assert.Empty(Cats());
        Play.Do("tap CatTypeNode[1].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Play.Do("tap CatTypeNode[2].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Cats 1 and 2 are picked, so picking cat 3 is refused with a message.
        Assert.Contains("informationText=\"t304\"", Show("CouplingWindow"));
        // Tapping cat 1 again drops it, leaving one pick, so Start hides.
        Play.Do("tap CatTypeNode[0].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        Assert.Contains("startButtonObject=hidden", Show("CouplingWindow"));
        Play.Do("tap CatTypeNode[2].Click");
        Play.Do("tap CatIdentityNode[0].Click");
        // Cats 2 and 3 are now picked, and Start shows.
        Assert.Contains("couplingNameTexts[1]=\"\"", Show("CouplingWindow"));
        Assert.Contains("startButtonObject=shown", Show("CouplingWindow"));
        // Start, both cats wait a day with a running timer
        Play.Do("tap CouplingWindow.ClickStart");
        Assert.Contains("confirmTimeText=\"24:00:00\"", Show("CouplingWindow"));
        Play.Do("tap CouplingWindow.ClickStartConfirm");
        // 86400 s is 24 hours; more than 86390 allows for the seconds already run.
        Assert.All(new[] { Cat(2), Cat(3) }, c => Assert.Equal((1, true), (c.mix, c.wait > 86390)));
        Assert.Matches("couplingTimeText=\"23:59:5.\" startButtonObject=hidden skipButtonObject=shown completeButtonObject=hidden", Show("CouplingWindow"));
        Play.Do("tap CatTypeNode[1].Click");
        Assert.Contains("typeListText=\"a3\"", Show("CouplingWindow"));
        // Skip for 5 diamonds an hour started; short opens the lack window
        Play.Do("tap CouplingWindow.ClickSkip");
        // The 24 hours started cost 5 each: 120 diamonds, more than the 100 held.
        Assert.Contains("skipNeedDiamondText=\"x120\"", Show("CouplingWindow"));
        Play.Do("tap CouplingWindow.ClickSkipConfirm");
        Assert.Contains("lackWindow=open", Show("LackWindow"));
        Assert.True(Cat(2).wait > 0);
        SD.diamond = 150;
        Play.Do("tap CouplingWindow.ClickSkipConfirm");
        // 150 − 120 = 30 diamonds left, and both parents' waits are cleared.
        Assert.Equal((0f, 0f, 30), (Cat(2).wait, Cat(3).wait, SD.diamond));
        // The skip also writes one server history row under category 1005.
        Assert.Equal(1, Hst(1005));
        Assert.Contains("skipButtonObject=hidden completeButtonObject=shown", Show("CouplingWindow"));
        Assert.Equal(1, UINotice.GetNotice(UINoticeType.FinishCoupling));
    }

    [Fact] public void Baby() { using var d = new Device(); d.Run(BabyBody); }
    static void BabyBody()
    {
        // Cat 1 placed, cats 2 and 3 done breeding (mix 1, wait 0), plus the unmatched row 999.
        Home(0, 1, "1:0 2:-1:1:0 3:-1:1:0", () => SD.UserCat.data.Add(new UserCatData(999, 0, -1, 0)));
        Play.Do("tap HouseMenuWindow.ClickCouplingWindow");
        Play.Do("tap CouplingWindow.ClickComplete");
        Assert.Contains("completeWindow=open", Show("CouplingWindow"));
        var baby = SD.UserCat.data.Single(c => c.mix == 2);
        // 604800 s is 7 days; the baby gets identity 1 and size 1, and both parents go back to mix
        // 0.
        Assert.Equal((1, true, 1), (baby.identity, baby.wait > 604790, baby.size));
        Assert.Equal((0, 0), (Cat(2).mix, Cat(3).mix));
        // two parents are needed: a second collect adds nothing
        Play.Do("tap CouplingWindow.ClickComplete");
        // Four seeded rows plus the baby make five; the second Complete adds nothing.
        Assert.Equal(5, SD.UserCat.data.Count);
        Play.Do("tap CouplingWindow.CloseComplete");
        Play.Do("type CatNameInputWindow.nameInputField 　");
        Play.Do("tap CatNameInputWindow.Close");
        // A blank full-width name keeps the input window open.
        Assert.Contains("window=open", Show("CatNameInputWindow"));
        Play.Do("type CatNameInputWindow.nameInputField Mimi");
        Play.Do("tap CatNameInputWindow.Close");
        Assert.Equal("Mimi", baby.name);
        // The House is full: the put-away list (cats placed here) frees a slot, then the baby is placed
        Assert.Matches("window=open .*limitText=\"1/1\"", Show("CatPutAwayWindow"));
        // Only the one cat placed in the House is listed.
        Assert.Single(Get<System.Collections.Generic.List<CatPutAwayNode>>(Play.Get<CatPutAwayWindow>(), "nodeList"), n => n.gameObject.activeSelf);
        // Click with nothing picked leaves the window open.
        Play.Do("tap CatPutAwayWindow.Click");
        Assert.Contains("window=open", Show("CatPutAwayWindow"));
        Play.Do("tap CatPutAwayWindow.nodeList[0].Click");
        Play.Do("tap CatPutAwayWindow.Click");
        // Cat 1 is put away and the baby takes the freed slot.
        Assert.Equal((-1, 0), (Cat(1).useFlag, baby.useFlag));
        Assert.Same(baby, Cats().Single().userCat);
        Assert.Contains("window=closed", Show("CatPutAwayWindow"));
    }

    [Fact] public void Stroke() { using var d = new Device(); d.Run(StrokeBody); }
    static void StrokeBody()
    {
        // Stroke starts at 4 with 3 life, so three strokes spend all life.
        Home(0, 1, "1:0::0:4", () => SD.life = 3);
        var cat = Cats().Single();
        var gauge = Play.Get<CatStrokeGauge>();
        // Returns the stroke gained by one touch, either a plain hold or a hold followed by a
        // swipe.
        int Stroke(bool full, bool right)
        {
            // The wait lets the previous touch settle before the cat is forced to Look.
            Play.Do("wait 1.5");
            cat.ChangeMotion(CatManager.MotionType.Look);
            int before = cat.userCat.stroke;
            Touch(cat);
            if (full)
            {
                Play.Do("wait 2.1");
                Assert.Contains("gaugeObject=shown arrowObject=shown", Show("CatStrokeGauge"));
                Assert.Equal(cat.transform.position.x, gauge.transform.localPosition.x, 2);   // The gauge follows the stroked cat
                Assert.Equal(cat.transform.position.y, gauge.transform.localPosition.y, 2);
                // Maps the gauge's direction to a screen step: 0 up, 1 left, 2 down, 3 right; a
                // right swipe goes 200 px along it, a wrong one 200 px against it.
                var dir = new[] { (0, 1), (-1, 0), (0, -1), (1, 0) }[(int)Get<CatStrokeGauge.Direction>(gauge, "direction")];
                var s = right ? 200 : -200;
                Touch(cat, dir.Item1 * s, dir.Item2 * s);
            }
            else Play.Do("wait 1");
            Play.Do("release");
            Play.Do("frames 1");
            return cat.userCat.stroke - before;
        }
        // A plain touch gains 1, a wrong swipe 2 and a right swipe 3: 4 + 1 + 2 + 3 = 10.
        Assert.Equal(1, Stroke(false, false));
        Assert.Equal(2, Stroke(true, false));
        // No history row yet at 7; the third stroke crosses into level 2 and writes one.
        Assert.Equal(0, Hst(1004));
        Assert.Equal(3, Stroke(true, true));
        Assert.Equal(0, SD.life);
        Assert.Contains("expText=\"+3\"", Show("CatStrokeGauge"));
        // level 2 from 8 exp: the charm window and its history
        Assert.Contains("window=open levelText=\"Lv.2\"", Show("CatCharmUpWindow"));
        Assert.Equal(1, Hst(1004));
        // no life left: a touch only pets the cat
        Assert.Equal(0, Stroke(false, false));
        Assert.Contains("gaugeObject=hidden", Show("CatStrokeGauge"));
        // exp stops at the last level's
        SD.life = 1;
        // One short of the last level's exp, a right swipe gains only 1 and the text reads MAX.
        cat.userCat.stroke = MstData.GetLastMstLevel().exp - 1;
        Assert.Equal(1, Stroke(true, true));
        Assert.Contains("expText=\"MAX\"", Show("CatStrokeGauge"));
        // only a single cat is stroked
        SD.life = 1;
        // With mix 2 the cat is not stroked: it gains nothing and life is not spent.
        cat.userCat.mix = 2;
        Assert.Equal(0, Stroke(false, false));
        Assert.Equal(1, SD.life);
    }
}
