// The puzzle stage select, ready window and result screen; the main, studio and contest tutorials.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTutorialTests
{
    /// <summary>
    /// Reads an instance field, public or not, through reflection. If no field has that name,
    /// GetField returns null and the GetValue call throws. A field of another type fails the cast.
    /// </summary>
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Read on each use, so it always points at whatever SaveData.Instance is after the latest
    /// boot.
    /// </summary>
    static SaveData SD => SaveData.Instance;
    /// <summary>
    /// The field may hold a Component or a GameObject. It is first read as Object; a Component is
    /// judged by its gameObject, anything else is read again as a GameObject. activeSelf ignores
    /// the parents, so a child of a hidden parent still counts as shown.
    /// </summary>
    static bool Shown(object o, string name) => F<Object>(o, name) is Component c ? c.gameObject.activeSelf : F<GameObject>(o, name).activeSelf;
    /// <summary>
    /// Uses the Window's own openFlag, not whether its object is active, so a window counts as open
    /// while it is still animating.
    /// </summary>
    static bool Open(object o, string name) => F<Window>(o, name).openFlag;

    /// <summary>A player past the main tutorial, with the given save changes, at the stage select.</summary>
    static void ToSelect(System.Action setup = null)
    {
        // Each body runs on a Device whose Home already holds the save, so this boot starts from
        // that state.
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        // Marks the main tutorial as done before any setup runs. The setup then changes the save
        // before the footer opens the stage select, so the select is built from the changed
        // values.
        Play.Do("tap MainTutorial.SetData 1 false");
        setup?.Invoke();
        Play.Do("tap HouseFooter.ClickPuzzleStageSelect");
    }

    /// <summary>From the stage select: plays stage no (ready, play) to the PuzzleStage scene.</summary>
    static void PlayStage(int no)
    {
        // Clicking a node opens the ready window for that stage. ClickPlay then leaves for the
        // PuzzleStage scene, provided there is a heart to spend.
        Play.Do("tap PuzzleSelectManager.ClickStageNode " + no);
        Play.Do("tap PuzzleSelectReadyWindow.ClickPlay");
    }

    /// <summary>
    /// FindObjectsOfType without includeInactive lists active objects only. First throws when no
    /// active node has that stageNo.
    /// </summary>
    static PuzzleSelectStageNode Node(int no) => Object.FindObjectsOfType<PuzzleSelectStageNode>().First(n => n.stageNo == no);

    [Fact] public void StageMap() { using var d = new Device(); d.Run(StageMapBody); }
    static void StageMapBody()
    {
        // Stage 1 gets 3 stars and stage 2 gets 1, so stage 3 is the next playable stage and stage
        // 4 is the first locked one. 125 s on the heart timer would show 02:05.
        ToSelect(() => { SD.SetPuzzleRank(1, 3); SD.SetPuzzleRank(2, 1); SD.heart = 3; SD.addHeartTimer = 125; });
        Assert.StartsWith("[PuzzleSelect]", Play.Do("show"));
        var m = Play.Do("show PuzzleSelectManager");
        Assert.Contains("heartNumText=\"3\"", m);
        // The pattern accepts 01:xx as well as 02:xx, because the 125 s timer may tick below two
        // minutes before the screen is read.
        Assert.Matches("addHeartTimeText=\"0[12]:[0-5][0-9]\"", m);
        // released stages have their number, stars and button; the next one is playable; later ones are locked
        Assert.True(F<GameObject[]>(Node(1), "starOnObjects").All(o => o.activeSelf));
        Assert.Equal(new[] { true, false, false }, F<GameObject[]>(Node(2), "starOnObjects").Select(o => o.activeSelf));
        Assert.Equal("3", F<Text>(Node(3), "stageNoText").text);
        Assert.True(F<Button>(Node(3), "button").enabled);
        Assert.Equal("", F<Text>(Node(4), "stageNoText").text);
        Assert.False(F<Button>(Node(4), "button").enabled);
        Assert.Equal("stageicon_lock", F<Image>(Node(4), "frameImage").sprite.name);
        Assert.Equal("drop_stage_icon_3", F<Image>(Node(5), "frameImage").sprite.name);
        Assert.Equal(Color.gray, F<Image>(Node(5), "frameImage").color);
        // All 100 nodes are active, locked ones included.
        Assert.Equal(100, Object.FindObjectsOfType<PuzzleSelectStageNode>().Length);
        // 50-stage jumps: stars per block, open up to the shown stages
        var jumps = Object.FindObjectsOfType<PuzzleSelectJumpNode>().OrderBy(j => int.Parse(F<Text>(j, "stageText").text)).ToArray();
        Assert.Equal(6, jumps.Length);
        // 3 + 1 stars earned in the first 50-stage block, out of 3 × 50 possible.
        Assert.Equal("4/150", F<Text>(jumps[0], "starText").text);
        // The first two jump nodes can be pressed, the third cannot.
        Assert.Equal(new[] { true, true, false }, jumps.Take(3).Select(j => F<Button>(j, "button").interactable));
        Play.Do("tap PuzzleSelectJumpNode.Click");
        Play.Do("tap PuzzleStageSelectFooter.ClickHouse");
        Assert.StartsWith("[House]", Play.Do("show"));
    }

    [Fact] public void ReadyAndItems() { using var d = new Device(); d.Run(ReadyAndItemsBody); }
    static void ReadyAndItemsBody()
    {
        // 20 diamonds and 2 owned bombs. The bomb can be chosen for free, while cross (10) and
        // rainbow (13) must reserve diamonds.
        ToSelect(() => { SD.diamond = 20; SD.puzzleBomb = 2; });
        Play.Do("tap PuzzleSelectStageNode.Click");
        var s = Play.Do("show PuzzleSelectReadyWindow");
        Assert.Contains("readyWindow=open readyTitleText=\"Stage 1\"", s);
        Assert.Contains("bombPossesionText=\"x2\" crossCheckObjects[0]=hidden crossCheckObjects[1]=hidden crossCheckObjects[2]=hidden crossPriceObject=shown crossPriceText=\"x10\"", s);
        Assert.Contains("rainbowPriceText=\"x13\"", s);
        Assert.Contains("normalDropText=\"t3243t325\"", s);
        // an owned item is free, the others reserve diamonds; short of diamonds: the lack window, nothing reserved
        Play.Do("tap PuzzleSelectReadyWindow.ClickBomb");
        Play.Do("tap PuzzleSelectReadyWindow.ClickCross");
        // The cross reserves 10 of the 20 diamonds, leaving 10 shown.
        Assert.Contains("diamondText=\"10\"", Play.Do("show PuzzleSelectReadyWindow"));
        // Rainbow costs 13 but only 10 diamonds are free, so the lack window opens and nothing is
        // reserved.
        Play.Do("tap PuzzleSelectReadyWindow.ClickRainbow");
        Assert.Contains("lackWindow=open coinCover=shown diamondCover=hidden", Play.Do("show LackWindow"));
        // Unchecking the cross gives its 10 back. Rainbow then reserves 13, leaving 20 − 13 = 7.
        Play.Do("tap PuzzleSelectReadyWindow.ClickCross");
        Play.Do("tap PuzzleSelectReadyWindow.ClickRainbow");
        Assert.Contains("itemDesText=\"t259\" bombCheckObjects[0]=shown", s = Play.Do("show PuzzleSelectReadyWindow"));
        Assert.Contains("diamondText=\"7\"", s);
        Assert.Equal(new[] { BlockManager.Type.Bomb, BlockManager.Type.SameColorRelease }, BlockManager.startCreateBlocks);
        // Diamonds are only reserved at the ready window: the save still holds 20 until play.
        Assert.Equal(20, SD.diamond);
    }

    [Fact] public void ReadyDropInfo_ExchangeLimitAndRepeatDrop() { using var d = new Device(); d.Run(ReadyDropBody); }
    static void ReadyDropBody()
    {
        // Building 79 is owned 10 times and the pad-point conversion count is already at 30.
        ToSelect(() => { BuyManager.AddItem(BuyManager.Category.Building, 79, 10); SD.convertPadPoint = 30; });
        var w = Play.Get<PuzzleSelectReadyWindow>();
        Play.Do("tap PuzzleSelectManager.ClickStageNode 10");
        Assert.True(Shown(w, "exchangeObject") && Shown(w, "exchangeLimitObject") && !Shown(w, "dropObject"));
        // Stage 10's exchange shows the count against its limit of 30, and the limit marker is
        // shown.
        Assert.Equal("30/30", F<Text>(w, "exchangeText").text);
        Play.Do("tap PuzzleSelectManager.ClickStageNode 20");
        Assert.True(Shown(w, "getObject") && Shown(w, "dropObject") && Shown(w, "rareDropText"));
        Assert.False(Shown(w, "exchangeLimitObject"));
        // Stage 20's exchange counts against 3 instead.
        Assert.Equal("0/3", F<Text>(w, "exchangeText").text);
        Play.Do("tap PuzzleSelectManager.ClickStageNode 3");
        Assert.False(Shown(w, "dropAllObject"));
    }

    [Fact] public void PlayAStage() { using var d = new Device(); d.Run(PlayAStageBody); }
    static void PlayAStageBody()
    {
        // 25 diamonds with no bombs or crosses owned, so both items must be bought at 10 each.
        ToSelect(() => SD.diamond = 25);
        var before = Play.Server.History.Count;
        Play.Do("tap PuzzleSelectManager.ClickStageNode 1");
        Play.Do("tap PuzzleSelectReadyWindow.ClickBomb");
        Play.Do("tap PuzzleSelectReadyWindow.ClickCross");
        Play.Do("tap PuzzleSelectReadyWindow.ClickPlay");
        Assert.StartsWith("[PuzzleStage]", Play.Do("show"));
        // 25 − 2 × 10 = 5 diamonds left. The bought items are used on the board at once, so both
        // item counts are back at 0.
        Assert.Equal((5, 0, 0, 9), (SD.diamond, SD.puzzleBomb, SD.puzzleCross, SD.heart));   // bought, then placed on the board
        Assert.Equal(new[] { BlockManager.Type.Bomb, BlockManager.Type.CrossRelease }, BlockManager.startCreateBlocks);
        Assert.Equal(1, PuzzleSelectManager.StageNo);
        // The wait gives the purchase records time to reach Play.Server before the history is
        // read.
        Play.Do("wait 1");
        // Only the rows added since the stage select, with price "10", are counted, i.e. the two
        // item purchases.
        var rows = Play.Server.History.Skip(before).Select(r => r.Fields).Where(f => f.GetValueOrDefault("price") == "10").ToList();
        // Sorted by number so the check does not depend on the order the two rows arrived in.
        Assert.Equal(new[] { "10", "8" }, rows.Select(f => f["item_category"]).OrderByDescending(x => int.Parse(x)));
    }

    [Fact] public void NoHeart_LifeRecovery() { using var d = new Device(); d.Run(NoHeartBody); }
    static void NoHeartBody()
    {
        // With no heart, ClickPlay must refuse: the scene stays on the select, the life recovery
        // window opens and no heart goes negative.
        ToSelect(() => SD.heart = 0);
        Play.Do("tap PuzzleSelectStageNode.Click");
        Play.Do("tap PuzzleSelectReadyWindow.ClickPlay");
        Assert.StartsWith("[PuzzleSelect]", Play.Do("show"));
        Assert.Contains("infoWindow=open currentText=\"0\"", Play.Do("show LifeRecoveryWindow"));
        Assert.Equal(0, SD.heart);
    }

    /// <summary>
    /// Looked up again on each use, since the result window belongs to the scene that is current.
    /// </summary>
    static ResultWindow Result => Play.Get<ResultWindow>();

    [Fact] public void ClearAndRewards() { using var d = new Device(); d.Run(ClearAndRewardsBody); }
    static void ClearAndRewardsBody()
    {
        ToSelect();
        // These values are saved before the clear so the reward can be checked as a difference.
        var (coin, diamond, star) = (SD.coin, SD.diamond, SD.puzzleStar);
        PlayStage(1);
        Play.Do("tap PuzzleBoard.Clear 3 12345");
        Play.Do("wait 4");
        var s = Play.Do("show");
        Assert.Contains("ResultWindow: resultWindow=open titleTexts[0]=\"Stage1\"", s);
        Assert.Contains("scoreTexts[0]=\"12345\"", s);
        Assert.Contains("normalClearText=\"+20\" firstClearDiamondText=\"+1\" firstClearCoinText=\"+400\" dropWindow=open", s);
        // The first clear at 3 stars pays 20 + 400 = 420 coins, 1 diamond and 3 stars, and records
        // rank 3.
        Assert.Equal((coin + 420, diamond + 1, star + 3, 3, 10), (SD.coin, SD.diamond, SD.puzzleStar, SD.GetPuzzleRank(1), SD.heart));
        // The stage's one-time drop gives exactly one cat 4.
        Assert.Single(SD.GetUserCatDataFromCatNo(4));
        Assert.Equal(1f, F<GameObject>(Result, "nextButtonObject").transform.localScale.x);
        Play.Do("tap ResultWindow.CloseDrop");
        Assert.DoesNotContain("dropWindow=open", Play.Do("show"));
        // Closing the drop moves the select on to the next stage.
        Assert.Equal(2, PuzzleSelectManager.StageNo);
        // again with fewer stars: coins for the stars only, no first-clear reward, the one-time drop is gone
        Play.Do("tap ResultWindow.ClickNext");
        Assert.Contains("readyTitleText=\"Stage 2\"", Play.Do("show PuzzleSelectReadyWindow"));
        // ClickNext opened stage 2, but the body replays stage 1 to check a repeat clear.
        PlayStage(1);
        (coin, diamond) = (SD.coin, SD.diamond);
        Play.Do("tap PuzzleBoard.Clear 2 10");
        Play.Do("wait 4");
        Assert.Contains("normalClearText=\"+14\"", s = Play.Do("show ResultWindow"));
        Assert.Contains("dropWindow=closed", s);
        // At 2 stars only 14 coins are paid. The best rank stays 3, so puzzleStar does not grow
        // again.
        Assert.Equal((coin + 14, diamond, star + 3, 3, 9), (SD.coin, SD.diamond, SD.puzzleStar, SD.GetPuzzleRank(1), SD.heart));
        Assert.Single(SD.GetUserCatDataFromCatNo(4));
    }

    [Fact] public void ClearDrop_ReliefConversionAndLimits() { using var d = new Device(); d.Run(ClearDropBody); }
    static void ClearDropBody()
    {
        ToSelect(() =>
        {
            BuyManager.AddItem(BuyManager.Category.Building, 79, 10); SD.convertPadPoint = 28; SD.SetPuzzleDrop(3, 21);
            // Only the AddItem call is the loop body. convertDiamond and SetPuzzleDrop run once,
            // after the ten cats are added.
            for (int i = 0; i < 10; i++) BuyManager.AddItem(BuyManager.Category.Cat, 25); SD.convertDiamond = 3; SD.SetPuzzleDrop(5, 20);
        });
        // stage 10 repeats a building drop: the 22nd try drops for sure; owned 10 times, it turns into pad points up to 30
        var pad = SD.padPoint;
        PlayStage(10);
        Play.Do("tap PuzzleBoard.Clear 3 1");
        Play.Do("wait 4");
        Assert.True(Open(Result, "dropWindow") && Open(Result, "convertWindow"));
        // The conversion would pass the cap of 30 from 28, so only 30 − 28 = 2 pad points are
        // paid.
        Assert.Equal("+2", F<Text>(Result, "convertText").text);
        // The drop count for that building resets from 21 to 0, and no eleventh copy is added.
        Assert.Equal((pad + 2, 30, 0, 10), (SD.padPoint, SD.convertPadPoint, SD.GetPuzzleDrop(3), SD.GetUserBuildingDataList(79).Count));
        // stage 20 with too few stars: no drop, the miss count stays
        Play.Do("tap ResultWindow.ClickNext");
        PlayStage(20);
        Play.Do("tap PuzzleBoard.Clear 2 1");
        Play.Do("wait 4");
        Assert.False(Open(Result, "dropWindow"));
        // A clear below the star requirement leaves the miss count for this drop at 20.
        Assert.Equal(20, SD.GetPuzzleDrop(5));
        // with the stars: the relief drop of a cat owned 10 times, past the 3 conversions: the limit window, no cat
        Play.Do("tap ResultWindow.ClickNext");
        PlayStage(20);
        Play.Do("tap PuzzleBoard.Clear 3 1");
        Play.Do("wait 4");
        Assert.True(Open(Result, "dropWindow") && Open(Result, "convertLimitWindow"));
        // The relief drop resets the count to 0. convertDiamond is already at its limit of 3, so
        // it stays there, no cat is added and the limit window opens.
        Assert.Equal((0, 3, 10), (SD.GetPuzzleDrop(5), SD.convertDiamond, SD.GetUserCatDataFromCatNo(25).Count));
    }

    [Fact] public void GameOverAndNext() { using var d = new Device(); d.Run(GameOverAndNextBody); }
    static void GameOverAndNextBody()
    {
        ToSelect();
        var (coin, rate) = (SD.coin, SD.appRateCount);
        PlayStage(1);
        Play.Do("tap PuzzleBoard.GameOver 50");
        Play.Do("wait 2");
        var s = Play.Do("show ResultWindow");
        Assert.Contains("resultWindow=open titleTexts[0]=\"Stage1\"", s);
        Assert.Contains("scoreTexts[0]=\"50\"", s);
        Assert.Contains("gameOverObject=shown nextButtonObject=shown", s);
        Assert.Equal(1f, F<GameObject>(Result, "nextButtonObject").transform.localScale.x);
        Assert.Equal(0f, F<GameObject>(Result, "shareButtonObject").transform.localScale.x);
        // A game over pays no coins and records no rank, but adds one to appRateCount.
        Assert.Equal((coin, 0, rate + 1), (SD.coin, SD.GetPuzzleRank(1), SD.appRateCount));
        Play.Do("tap ResultWindow.ClickNext");
        // After a game over, Next reopens the same stage rather than the next one.
        Assert.Contains("readyWindow=open readyTitleText=\"Stage 1\"", Play.Do("show PuzzleSelectReadyWindow"));
        // the last stage: its window, and the select stays on it
        PlayStage(300);
        Play.Do("tap PuzzleBoard.Clear 1 1");
        Play.Do("wait 4");
        Play.Do("tap ResultWindow.CloseDrop");
        Assert.True(Open(Result, "lastStageClearWindow"));
        Assert.Equal(300, PuzzleSelectManager.StageNo);
    }

    /// <summary>
    /// Closes the share result through that window's nested resultWindow field.
    /// </summary>
    static void CloseShareResult() => Play.Do("tap ShareResultWindow.resultWindow.Close");

    [Fact] public void ShareResultAndDrop() { using var d = new Device(); d.Run(ShareResultAndDropBody); }
    static void ShareResultAndDropBody()
    {
        ToSelect();
        // Baselines for pad points, posted tweets and history rows, so only this run's effects are
        // compared.
        var (pad, tweets, hst) = (SD.padPoint, Play.Server.Tweets.Count, Play.Server.History.Count);
        PlayStage(1);
        Play.Do("tap PuzzleBoard.Clear 3 1");
        Play.Do("wait 4");
        Play.Do("tap ResultWindow.ClickShareButton");
        Assert.Contains("ShareResultWindow: resultWindow=open text=\"t355\"", Play.Do("show"));
        // busy: a second share (either button) is refused until the first is done
        Play.Do("tap ResultWindow.ClickShareButton");
        Play.Do("tap ResultWindow.ClickDropShareButton");
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);
        Assert.Equal("s3_1", Play.Server.Tweets.Last().Text);
        CloseShareResult();
        // The first result share pays 3 pad points and raises sharePuzzleRewardCount to 1.
        Assert.Equal((pad + 3, 1), (SD.padPoint, SD.sharePuzzleRewardCount));
        Assert.Contains("GetPadPointWindow: window=open", Play.Do("show"));
        Play.Do("tap ResultWindow.ClickDropShareButton");
        CloseShareResult();
        Assert.Equal("s4_1", Play.Server.Tweets.Last().Text);
        // The drop share pays its own 3, making 6 in total.
        Assert.Equal(pad + 6, SD.padPoint);
        // each reward once per result: a second result share counts but pays nothing
        Play.Do("tap ResultWindow.ClickShareButton");
        CloseShareResult();
        // A second result share still posts and counts (count 2, 3 tweets) but pays nothing.
        Assert.Equal((pad + 6, 2, tweets + 3), (SD.padPoint, SD.sharePuzzleRewardCount, Play.Server.Tweets.Count));
        // Keeps only the share rows (category 1008) as (item_id, volume, price), in the order they
        // were recorded.
        var rows = Play.Server.History.Skip(hst).Select(r => r.Fields).Where(f => f["item_category"] == "1008").Select(f => (f["item_id"], f["volume"], f["price"])).ToList();
        // Result, drop, result. The result shares carry the share count (1, then 2) as volume, and
        // the last one records price 0 because it paid nothing.
        Assert.Equal(new[] { ("3", "1", "3"), ("4", "0", "3"), ("3", "2", "0") }, rows);
    }

    [Fact] public void ShareReward_CappedAtTenResultShares() { using var d = new Device(); d.Run(ShareCapBody); }
    static void ShareCapBody()
    {
        // The reward count already stands at 10 before this clear.
        ToSelect(() => SD.sharePuzzleRewardCount = 10);
        var pad = SD.padPoint;
        PlayStage(2);
        Play.Do("tap PuzzleBoard.Clear 1 1");
        Play.Do("wait 4");
        Assert.False(Shown(Result, "shareRewardObject"));
        Play.Do("tap ResultWindow.ClickShareButton");
        CloseShareResult();
        // Past 10 the share still raises the count to 11, but pays no pad points and hides the
        // reward marker.
        Assert.Equal((pad, 11), (SD.padPoint, SD.sharePuzzleRewardCount));
    }

    static string Say(string type)
    {
        // Reads the tutorial component's printed fields.
        var s = Play.Do("show " + type);
        // The group 1 value is the windowObject state and group 2 is the quoted windowText. If
        // there is no match, both groups are "".
        var m = System.Text.RegularExpressions.Regex.Match(s, "windowObject=(\\w+).*windowText=\"([^\"]*)\"");
        // A message counts only when both activObject and windowObject are shown. Otherwise the
        // result is "", which the expected arrays use for steps with no message.
        return s.Contains("activObject=shown") && m.Groups[1].Value == "shown" ? m.Groups[2].Value : "";
    }

    /// <summary>
    /// The resume bodies quit here so the next Device on the same Home starts from the saved state.
    /// </summary>
    static void Quit() => Play.Do("quit");

    /// <summary>Types the lines (a line may be made when it is typed: a node's place in its list, a cat's place on the screen) and returns the tutorial's message after each ("" when none is shown).</summary>
    static string[] Steps(string who, params object[] lines) => lines.Select(o => { Play.Do(o as string ?? ((System.Func<string>)o)()); return Say(who); }).ToArray();

    [Fact] public void StudioTutorialFromStart() { using var d = new Device(); d.Run(StudioTutorialBody); }
    /// <summary>
    /// Each string in the expected arrays is the message read after the line at the same index is
    /// typed.
    /// </summary>
    static void StudioTutorialBody()
    {
        ToSelect();
        Play.Do("tap PuzzleStageSelectFooter.ClickStudio");
        Assert.Equal("st1", Say("StudioTutorial"));
        // The tutorial's cat starts with useFlag −1.
        Assert.Equal(-1, SD.GetUserCatDataFromTypeSort(1, 0).useFlag);
        var pad = SD.padPoint;
        Assert.Equal(new[] { "st2", "st3", "st4", "st5", "st6", "st7", "st8", "st9" }, Steps("StudioTutorial", "tap StudioTutorial.NextPhase",
            "tap CatVisualDictionaryWindow.OpenAllList false", "tap CatTypeNode.Click", "tap CatIdentityNode.Click", "tap CatVisualDictionaryWindow.CloseTypeWindow",
            "tap CatVisualDictionaryWindow.CloseAllListWindow", "tap StudioScreenShotManager.ClickCaptureMode", "tap StudioScreenShotManager.ClickCapture"));
        // The cat is placed (useFlag 1) once the capture step has run.
        Assert.Equal(1, SD.GetUserCatDataFromTypeSort(1, 0).useFlag);
        Assert.Equal("st10", Steps("StudioTutorial", "tap StudioTutorial.NextPhase")[0]);
        // Finishing the photo step pays 3 pad points and counts one album share.
        Assert.Equal((pad + 3, 1), (SD.padPoint, SD.shareAlbumRewardCount));
        Assert.Contains("GetPadPointWindow: window=open text=\"3t63\"", Play.Do("show"));
        // The last NextPhase shows no message, which ends the tutorial.
        Assert.Equal(new[] { "st11", "st12", "st13", "" }, Steps("StudioTutorial", "tap StudioScreenShotManager.ClickOK", "tap StudioScreenShotManager.OpenAlbum",
            "tap StudioTutorial.NextPhase", "tap StudioTutorial.NextPhase"));
        Assert.Equal(1, SD.studioTutorial);
        Assert.False(StudioTutorial.IsTutorial);
        // over: the studio's windows no longer move it
        Play.Do("tap CatVisualDictionaryWindow.OpenAllList false");
        Assert.Contains("CatVisualDictionaryWindow: allListWindow=open capacityTexts[0]=\"1/1\"", Play.Do("show"));   // the studio's own list: placed/capacity
        Assert.Equal(1, SD.studioTutorial);
        // One more pad point than after the reward; the list opened here no longer moves the
        // phase.
        Assert.Equal(pad + 4, SD.padPoint);
    }

    /// <summary>
    /// Three Devices share d.Home, so runs 1 and 2 boot with whatever the earlier runs saved.
    /// </summary>
    [Fact] public void StudioTutorial_PhaseOrderAndResume() { using var d = new Device(); d.Run(StudioResumeBody, 0); using var again = new Device(d.Home); again.Run(StudioResumeBody, 1); using var third = new Device(d.Home); third.Run(StudioResumeBody, 2); }
    static void StudioResumeBody(int run)
    {
        // Only the first run sets up a new player; later runs boot straight from the saved home.
        if (run == 0) ToSelect(); else Play.Boot();
        if (run == 0)
        {
            Play.Do("tap PuzzleStageSelectFooter.ClickStudio");
            Steps("StudioTutorial", "tap StudioTutorial.NextPhase", "tap CatVisualDictionaryWindow.OpenAllList false", "tap CatTypeNode.Click", "tap CatIdentityNode.Click");
            // an earlier step is ignored: the list reopened at st5 does not go back to st3
            Assert.Equal("st5", Steps("StudioTutorial", "tap CatVisualDictionaryWindow.OpenAllList false")[0]);
            // Reopening the list at st5 keeps the later saved phase.
            Assert.Equal((int)StudioTutorial.Phase.CloseCatIdentityWindow, SD.studioTutorial);
            Quit();
            return;
        }
        Play.Do("tap TitleManager.NextScene");
        // The later runs reach the studio from the House footer, not from the stage select.
        Play.Do("tap HouseFooter.ClickStudio");
        if (run == 1)
        {
            // stopped before the photo was saved: it starts again at the greeting
            Assert.Equal("st1", Say("StudioTutorial"));
            Steps("StudioTutorial", "tap StudioTutorial.NextPhase", "tap CatVisualDictionaryWindow.OpenAllList false", "tap CatTypeNode.Click", "tap CatIdentityNode.Click",
                "tap CatVisualDictionaryWindow.CloseTypeWindow", "tap CatVisualDictionaryWindow.CloseAllListWindow", "tap StudioScreenShotManager.ClickCaptureMode",
                "tap StudioScreenShotManager.ClickCapture", "tap StudioTutorial.NextPhase");
            // Runs from the greeting up to the phase that follows the capture, then saves it as
            // SaveImage.
            Assert.Equal((int)StudioTutorial.Phase.SaveImage, SD.studioTutorial);
            Quit();
            return;
        }
        // stopped after the reward: it goes on at the album, without paying again
        var pad = SD.padPoint;
        Assert.Equal("st11", Say("StudioTutorial"));
        // Resuming at st11 must not pay the 3-point reward a second time.
        Assert.Equal(pad, SD.padPoint);
    }

    /// <summary>A player past the main tutorial with its cats and furniture (dish, gift, wall, floor), in the House.</summary>
    static void ToHouse()
    {
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        Play.Do("tap MainTutorial.SetData 1 false");
        // Buildings 1, 139, 241 and 243 and cat 2 are added after the main tutorial is marked
        // done.
        foreach (var b in new[] { 1, 139, 241, 243 }) BuyManager.AddItem(BuyManager.Category.Building, b);
        BuyManager.AddItem(BuyManager.Category.Cat, 2);
    }

    /// <summary>
    /// Fifteen lines drive the contest tutorial from the greeting to the stage result. The resume
    /// test types only the first ten.
    /// </summary>
    static readonly object[] ContestToResult = { "tap ContestTutorial.NextPhase", "tap ContestSelectManager.ClickStage 1", "tap ContestTutorial.NextPhase",
        "tap ContestSelectManager.ClickFriendList", "tap ContestSelectManager.ClickGo", "tap ContestTutorial.NextPhase", "tap ContestTutorial.NextPhase",
        "tap ContestStageThemeWindow.OpenRecommend", "tap ContestStageThemeWindow.ExecuteRecommend", "tap ContestTutorial.NextPhase", "tap ContestStageManager.ClickDecision",
        "tap ContestStageManager.ClickCapture", "tap ContestTutorial.NextPhase", "tap ContestStageManager.ClickResult", "wait 5" };

    [Fact] public void ContestTutorialFromStart() { using var d = new Device(); d.Run(ContestTutorialBody); }
    static void ContestTutorialBody()
    {
        ToHouse();
        Play.Do("tap HouseFooter.ClickContest");
        Assert.Equal("ct1", Say("ContestTutorial"));
        // One message for each of the 15 lines. A "" means that step shows no message, e.g. after
        // ClickStage and after ClickResult.
        Assert.Equal(new[] { "ct2", "", "ct3", "ct4", "ct6", "ct7", "ct8", "ct9", "ct10", "ct11", "ct12", "ct13", "ct14", "", "ct15" }, Steps("ContestTutorial", ContestToResult));
        // During the waits the tutorial shows nothing, then each charm step's message appears in
        // turn.
        Assert.Equal(new[] { "", "ct17", "", "ct18", "", "ct19", "" }, Steps("ContestTutorial", "tap ContestStageResultWindow.ClickCatCharmNext", "wait 5",
            "tap ContestStageResultWindow.ClickToyCharmNext", "wait 5", "tap ContestStageResultWindow.ClickBackCharmNext", "wait 8", "tap ContestTutorial.NextPhase"));
        Assert.True(Open(Play.Get<ContestTutorial>(), "reviewWindow"));
        Play.Do("tap ContestTutorial.NextPhase");
        // Closing the review ends the tutorial.
        Assert.Equal(1, SD.contestTutorial);
        Assert.False(ContestTutorial.IsTutorial);
    }

    [Fact] public void ContestTutorial_PhaseOrderAndResume() { using var d = new Device(); d.Run(ContestResumeBody, 0); using var again = new Device(d.Home); again.Run(ContestResumeBody, 1); using var third = new Device(d.Home); third.Run(ContestResumeBody, 2); }
    static void ContestResumeBody(int run)
    {
        // The fresh run sets up a House player. The later runs only boot and leave Title.
        if (run == 0) ToHouse(); else { Play.Boot(); Play.Do("tap TitleManager.NextScene"); }
        Play.Do("tap HouseFooter.ClickContest");
        if (run == 0)
        {
            // stopped in the stage: it starts again at the greeting; an earlier step (the recommend window again) is ignored
            Steps("ContestTutorial", ContestToResult.Take(10).ToArray());
            // The tenth line leaves the tutorial at ct11; opening the recommend window again keeps
            // it there.
            Assert.Equal("ct11", Steps("ContestTutorial", "tap ContestStageThemeWindow.OpenRecommend")[0]);
            Quit();
            return;
        }
        if (run == 1)
        {
            Assert.Equal("ct1", Say("ContestTutorial"));
            Steps("ContestTutorial", ContestToResult);
            // The full sequence ends in the result, saved as the CatCharm phase.
            Assert.Equal((int)ContestTutorial.Phase.CatCharm, SD.contestTutorial);
            Quit();
            return;
        }
        // stopped in the result: the tutorial is over
        Assert.Equal("", Say("ContestTutorial"));
        Assert.Equal(1, SD.contestTutorial);
    }

    [Fact]
    public void MainTutorial_VeteranSkipAndResume()
    {
        using var d = new Device();
        // The save holds the Greeting phase; after Title it should be phase 2 with mt1 shown.
        d.Run(ResumeBody, (int)MainTutorial.Phase.Greeting, 2, "mt1");
        // Each tuple is a saved phase, the phase it resumes at after Title, and the message
        // expected then. For example, 51 resumes at 18 showing mt21, and 11 resumes at 8 with no
        // message but the help object shown.
        foreach (var (saved, resumed, say) in new[] { (11, 8, ""), (51, 18, "mt21"), (32, 28, "mt36"), (23, 20, "mt31") })
        { using var again = new Device(d.Home); again.Run(ResumeBody, saved, resumed, say); }
        using var veteran = new Device();
        veteran.Run(VeteranBody);
    }
    static void ResumeBody(int saved, int resumed, string say)
    {
        Play.Boot();
        SD.mainTutorial = saved;
        if (saved == 51) BuyManager.AddItem(BuyManager.Category.Building, 241);
        // Every building starts unplaced (useFlag 0), so any −1 afterwards comes from the resume.
        SD.UserBuilding.data.ForEach(b => b.useFlag = 0);
        Play.Do("tap TitleManager.NextScene");
        Assert.Equal((resumed, say), (SD.mainTutorial, Say("MainTutorial")));
        Assert.Equal(saved == 11, Shown(Play.Get<MainTutorial>(), "helpObject"));
        // Only a save resumed from 51 has all its buildings set to −1. Any() keeps an empty list
        // from passing.
        Assert.Equal(saved == 51, SD.UserBuilding.data.Any() && SD.UserBuilding.data.All(b => b.useFlag == -1));
        // The login bonus stays closed while the tutorial runs.
        Assert.Contains("LoginBonusWindow: window=closed", Play.Do("show LoginBonusWindow"));
        Quit();
    }
    static void VeteranBody()
    {
        // a save that has been past the studio (e.g. restored by takeover) skips the main tutorial
        Play.Boot();
        // Main tutorial not done but studio tutorial done.
        SD.mainTutorial = 0;
        SD.studioTutorial = 1;
        Play.Do("tap TitleManager.NextScene");
        // Leaving Title marks the main tutorial done, skips the name input and opens the login
        // bonus.
        Assert.Equal(1, SD.mainTutorial);
        Assert.False(MainTutorial.IsTutorial);
        Assert.Equal("", Say("MainTutorial"));
        Assert.Contains("UserNameInputWindow: window=closed", Play.Do("show UserNameInputWindow"));
        Assert.Contains("LoginBonusWindow: window=open", Play.Do("show LoginBonusWindow"));
    }

    /// <summary>
    /// Index in the full list of the first active node the pick accepts. Hidden nodes still take up
    /// positions, and the result is −1 when none matches.
    /// </summary>
    static int Index<T>(object owner, string list, System.Func<T, bool> pick) where T : Component => F<List<T>>(owner, list).FindIndex(n => n.gameObject.activeSelf && pick(n));
    /// <summary>
    /// These build tap lines by list index. They are passed to Steps as Func so the list is read
    /// only after the window has opened.
    /// </summary>
    static string Shop(int id) => $"tap InventoryWindow.inventoryNodeList[{Index<InventoryNode>(Play.Get<InventoryWindow>(), "inventoryNodeList", n => n.mstBuilding.id == id)}].ClickPlus 1";
    static string Box(int id) => $"tap StorageWindow.storageNodeList[{Index<StorageNode>(Play.Get<StorageWindow>(), "storageNodeList", n => F<MstBuilding>(n, "mstBuilding").id == id)}].ClickNode";
    static string CatType(int no) => $"tap CatVisualDictionaryWindow.catTypeNodeList[{Index<CatTypeNode>(Play.Get<CatVisualDictionaryWindow>(), "catTypeNodeList", n => F<MstCat>(n, "mstCat").id == no)}].Click";


    [Fact] public void MainTutorialFromStart() { using var d = new Device(); d.Run(MainTutorialBody); }
    static void MainTutorialBody()
    {
        Play.Boot();
        // a new install starts with the coins and stars the tutorial's shop asks for
        Assert.Equal((4000, 20), (SD.coin, SD.puzzleStar));
        Play.Do("tap TitleManager.NextScene");
        Assert.Contains("UserNameInputWindow: window=open nameInputField=", Play.Do("show"));
        // Screen point of the first active House cat, worked out again on each call in case the
        // cat has moved.
        var cat = (System.Func<Vector3>)(() => Camera.main.WorldToScreenPoint(Object.FindObjectsOfType<HouseCatManager>().First(c => c.gameObject.activeSelf).transform.position));
        // The line after "wait 2.2" touches 200 px above the cat inside the Func and returns
        // "release", so the drag ends on the typed line.
        Assert.Equal(new[] { "mt1", "mt2", "mt3", "mt4", "mt5", "mt6", "", "mt7", "mt8", "mt9", "mt10", "mt11" }, Steps("MainTutorial", "tap UserNameInputWindow.Close", "tap MainTutorial.NextPhase",
            "tap HouseMenuWindow.ClickCatWindow", "tap CatTypeNode.Click", "tap CatIdentityNode.Click", "tap CatVisualDictionaryWindow.CloseTypeWindow",
            "tap CatVisualDictionaryWindow.CloseAllListWindow", "tap MainTutorial.NextPhase", (System.Func<string>)(() => $"touch {cat().x} {cat().y}"), "wait 2.2",
            (System.Func<string>)(() => { var p = cat(); Play.Do($"touch {p.x} {p.y + 200}"); return "release"; }), "tap MainTutorial.NextPhase"));
        Assert.NotEqual("", SD.userName);
        Assert.Equal(new[] { "mt12", "mt13", "mt14", "mt15", "mt16", "mt17", "mt18", "mt19", "mt20", "mt21", "mt22", "mt23", "mt24", "mt25", "mt26", "mt27", "mt28", "mt29", "mt30", "mt31" },
            Steps("MainTutorial", "tap InventoryWindow.Open", "tap MainTutorial.NextPhase", (System.Func<string>)(() => Shop(1)), "tap InventoryWindow.ClickCategory 2", (System.Func<string>)(() => Shop(241)),
            "tap InventoryWindow.typeNodeList[1].Click", (System.Func<string>)(() => Shop(243)), "tap InventoryWindow.OpenConfirm", "tap InventoryWindow.ClickBuy", "tap InventoryWindow.Close",
            "tap StorageWindow.Open", "tap MainTutorial.NextPhase", (System.Func<string>)(() => Box(1)), "tap StorageWindow.Open", "tap StorageWindow.ClickCategory 2",
            (System.Func<string>)(() => Box(241)), "tap SelectBack.ClickFinish", "tap StorageWindow.typeNodeList[1].Click", (System.Func<string>)(() => Box(243)), "tap SelectBack.ClickFinish"));
        // The tutorial's shop purchases use up exactly the 4000 coins and 20 stars.
        Assert.Equal((0, 0), (SD.coin, SD.puzzleStar));
        // the puzzle part: hearts filled, stage 1; the board starts its tutorial step, then its result
        Assert.Equal(new[] { "", "mt32", "mt33", "" }, Steps("MainTutorial", "tap HouseFooter.ClickPuzzleStageSelect", "tap MainTutorial.NextPhase", "tap PuzzleSelectStageNode.Click",
            "tap PuzzleSelectReadyWindow.ClickPlay"));
        // Starting stage 1 leaves 9 hearts.
        Assert.Equal(9, SD.heart);
        Assert.Equal(new[] { "", "mt34", "mt35" }, Steps("MainTutorial", "tap PuzzleBoard.Clear 3 100", "wait 4",
            "tap ResultWindow.CloseDrop"));
        // The share button stays hidden while the tutorial runs.
        Assert.False(Shown(Result, "shareButtonObject"));
        Assert.Equal(new[] { "mt36", "mt37", "mt38", "mt39", "mt40", "mt41", "mt42", "mt43", "mt44", "mt45", "mt46", "mt47", "mt48" }, Steps("MainTutorial", "tap ResultWindow.ClickNext",
            "tap MainTutorial.NextPhase", "tap HouseMenuWindow.ClickCatWindow", "tap CatVisualDictionaryWindow.OpenLimitWindow", "tap CatLimitWindow.OpenConfirm", "tap CatLimitWindow.ClickBuy",
            "tap CatLimitWindow.CloseResult", (System.Func<string>)(() => CatType(4)), "tap CatIdentityNode.Click", "tap CatVisualDictionaryWindow.CloseTypeWindow",
            "tap CatVisualDictionaryWindow.CloseAllListWindow", "tap MainTutorial.NextPhase", "tap MainTutorial.NextPhase"));
        Assert.Contains("GetWindow: window=open", Play.Do("show GetWindow"));
        Assert.Equal(new[] { "mt49", "" }, Steps("MainTutorial", "tap GetWindow.Close", "tap MainTutorial.NextPhase"));
        // Buying the cat limit raises the house capacity to 2, and the new cat 4 is unplaced
        // (useFlag 0).
        Assert.Equal((1, 2, 0), (SD.mainTutorial, SD.catCapacityHouse, SD.GetUserCatDataFromCatNo(4)[0].useFlag));
        Assert.Single(SD.GetUserBuildingDataList(139));
        // The login bonus opens only once the tutorial is finished.
        Assert.Contains("LoginBonusWindow: window=open", Play.Do("show LoginBonusWindow"));
    }
}
