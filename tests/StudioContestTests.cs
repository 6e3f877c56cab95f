// The Studio (photos, album, sharing) and the contests, played through the Player's taps.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the Studio and the contest screens end to end through scripted taps, then checks the
/// save, private scene fields and the records kept by Play.Server. Each fact creates a Device, runs
/// one body inside it and disposes it. Every body starts from House, which boots, edits SaveData
/// before leaving the title scene, and then moves on through Play.Do commands such as tap, wait,
/// touch and show. Counters are read before an action and compared after it, so the checks are
/// differences rather than absolute values. Shared finishes every share by closing its result
/// popup, which is the point where share rewards are paid.
/// </summary>
public class StudioContestTests
{
    [Fact] public void StudioSetUpAndLeave() { using var d = new Device(); d.Run(StudioSetUpAndLeaveBody); }
    [Fact] public void TakeAndSavePhoto() { using var d = new Device(); d.Run(TakeAndSavePhotoBody); }
    [Fact] public void Album() { using var d = new Device(); d.Run(AlbumBody); }
    [Fact] public void SharePhotoAndTweet() { using var d = new Device(); d.Run(SharePhotoAndTweetBody); }
    [Fact] public void TweetBusyOrFailing() { using var d = new Device(); d.Run(TweetBusyOrFailingBody); }
    [Fact] public void EnterAndChoose() { using var d = new Device(); d.Run(EnterAndChooseBody); }
    [Fact] public void ArrangePhotographScoreShare() { using var d = new Device(); d.Run(ArrangePhotographScoreShareBody); }
    [Fact] public void RankZeroPaysNothing() { using var d = new Device(); d.Run(RankZeroBody); }
    [Fact] public void ResultWithHelpers()
    {
        // A second device only boots and is disposed first, so the server holds another user
        // besides this player; the body later picks that user as first a friend and then a
        // stranger.
        using (var other = new Device()) other.Run(BootOnly);
        using var d = new Device(); d.Run(ResultWithHelpersBody);
    }

    // ---- helpers: the save a player would have, fields the scene shows ----
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    /// <summary>
    /// Reads a Window field by name through F, which looks up public or non-public instance fields
    /// on the runtime type and casts the value; a misspelt name makes GetField return null and the
    /// call throws, failing the test.
    /// </summary>
    static bool Open(object o, string name) => F<Window>(o, name).openFlag;
    static SaveData S => SaveData.Instance;
    /// <summary>
    /// Maps the local player to its server-side id by matching GenerateId; First throws until the
    /// server knows this player, so it is only usable after boot.
    /// </summary>
    static int Me => Play.Server.Users.First(u => u.GenerateId == MainManager.User.GenerateId).Id;
    /// <summary>
    /// The photo folder is built by appending the platform pictures path to the data/storage
    /// directory under Play.Home, so saved photos are looked for inside this device's home.
    /// </summary>
    static string Folder => Path.Combine(Play.Home, "data", "storage") + System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures) + "/CatDays";

    /// <summary>
    /// Run by the extra device in ResultWithHelpers only to register a second user on the server.
    /// </summary>
    static void BootOnly() => Play.Boot();

    /// <summary>A player past the main tutorial (studio and contest ones: 1 done, 0 not begun) with these extra cats (catNo:size) and buildings, in the House.</summary>
    static void House(int tutorials = 1, string cats = "", params int[] buildings)
    {
        // Boot comes first so that the SaveData edits below land on the loaded save before the
        // House scene reads it.
        Play.Boot();
        S.mainTutorial = 1;
        // The studio and contest tutorials share one value: 1 marks them done, 0 lets the scene
        // start them.
        S.studioTutorial = S.contestTutorial = tutorials;
        // The cats string holds entries of the form catNo:size separated by commas; "1:0,4:0" adds
        // cat 1 and cat 4, both with size 0. An empty string splits to no entries because of
        // RemoveEmptyEntries.
        foreach (var c in cats.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
        {
            var p = c.Split(':').Select(int.Parse).ToArray();
            S.AddNewCat(p[0]);
            // The size is written to the last cat in UserCat.data, which is taken to be the cat
            // just added.
            S.UserCat.data.Last().size = p[1];
        }
        foreach (var b in buildings) S.AddNewBuilding(b);
        // Leaving the title scene only after all edits makes the House start with this save.
        Play.Do("tap TitleManager.NextScene");
    }

    static void Shared()
    {
        // The first wait lets the share finish and open its popup; the second, after closing, lets
        // the close handler pay the reward.
        Play.Do("wait 1");
        F<Window>(Play.Get<ShareResultWindow>(), "resultWindow").Close();   // the player closes the popup
        Play.Do("wait 1");
    }

    // ---- Studio ----
    static void StudioSetUpAndLeaveBody()
    {
        // With tutorials set to 0 the studio starts its tutorial on entry.
        House(tutorials: 0);
        // The first cat is marked in use so the test can see the tutorial take it back (-1).
        S.UserCat.data[0].useFlag = 1;
        Play.Do("tap HouseFooter.ClickStudio");
        Assert.StartsWith("[Studio]", Play.Do("show"));
        Assert.Equal((int)StudioTutorial.Phase.Greeting, S.studioTutorial);             // a new player starts the studio tutorial
        Assert.Contains("windowText=\"st1\"", Play.Do("show StudioTutorial"));
        Assert.Equal(-1, S.UserCat.data[0].useFlag);                                    // ...which takes the first cat back
        Assert.True(GachaManager.IsRoulette);                                           // gacha data loaded
        // The show text is expected to list the capture share button as shown, which depends on
        // the Twitter link made at boot.
        Assert.Contains("captureShareButton=shown", Play.Do("show StudioScreenShotManager"));  // Twitter linked: share buttons
        Play.Do("tap StudioFooter.ClickHouse");
        Assert.StartsWith("[House]", Play.Do("show"));

        // Second visit with the tutorial done: the one cat marked in use is the only active cat,
        // and it is cat number 1.
        S.studioTutorial = 1;
        S.UserCat.data[0].useFlag = 1;                                                  // a studio cat
        Play.Do("tap HouseFooter.ClickStudio");
        var cats = Object.FindObjectsOfType<CatManager>().Where(c => c.gameObject.activeSelf).ToList();
        Assert.Single(cats);
        Assert.Equal(1, cats[0].userCat.catNo);
        // Leaving by the puzzle button must reach the puzzle stage selection rather than the
        // House.
        Play.Do("tap StudioFooter.ClickPuzzleStageSelect");
        Assert.StartsWith("[PuzzleSelect]", Play.Do("show"));
    }

    static void TakeAndSavePhotoBody()
    {
        House();
        Play.Do("tap HouseFooter.ClickStudio");
        var m = Play.Get<StudioScreenShotManager>();
        Play.Do("tap StudioScreenShotManager.ClickCaptureMode");
        // Capture mode opens the capture window and closes every window in closeWindows, so the
        // photo has no UI in it.
        Assert.True(Open(m, "captureWindow"));
        Assert.All(F<Window[]>(m, "closeWindows"), w => Assert.False(w.openFlag));     // the UI is hidden
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        Assert.True(Open(m, "resultWindow"));
        Assert.False(Open(m, "captureWindow"));
        var tex = (Texture2D)F<RawImage>(m, "captureImage").texture;
        // The preview is full screen width at 9:16; a 720-pixel-wide screen gives a 720x1280
        // texture, integer division rounding down.
        Assert.Equal((Screen.width, Screen.width * 16 / 9), (tex.width, tex.height));  // 9:16 preview
        // Retake goes back to the capture window and does not save, so the folder is still empty
        // when OK is tapped.
        Play.Do("tap StudioScreenShotManager.ClickRetake");
        Assert.True(Open(m, "captureWindow"));
        Play.Do("tap StudioScreenShotManager.ClickCapture");

        // Save, a real PNG in the pictures folder under the phone's own data
        S.captureStudioCount = 4;
        // captureStudioCount was set to 4 just before, so this save is the fifth paid one; pad
        // points, the total count and the server history length are kept to measure the change.
        int pad = S.padPoint, total = S.totalCaptureCount, hst = Play.Server.History.Count;
        Play.Do("tap StudioScreenShotManager.ClickOK");
        // Exactly one PNG must exist, since this test's device starts with an empty folder.
        var files = Directory.GetFiles(Folder, "*.png");
        Assert.Single(files);
        Assert.StartsWith(Play.Home, Path.GetFullPath(files[0]));
        var png = File.ReadAllBytes(files[0]);
        // A PNG file begins with byte 0x89 followed by the letters PNG.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // In a PNG, the IHDR chunk stores the height as a big-endian int at bytes 20-23, just
        // after the width at 16-19, so this checks that the saved height equals the preview's.
        Assert.Equal(tex.height, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        // The fifth save pays one pad point and raises captureStudioCount from 4 to 5;
        // totalCaptureCount counts every save.
        Assert.Equal((pad + 1, total + 1, 5), (S.padPoint, S.totalCaptureCount, S.captureStudioCount));
        Assert.Contains("text=\"1", Play.Do("show GetPadPointWindow"));
        Assert.All(F<Window[]>(m, "closeWindows"), w => Assert.True(w.openFlag));       // back to the studio
        // The save must add a history record for this player with item_category "1007".
        Assert.Contains(Play.Server.History.Skip(hst), r => r.UserId == Me && r.Fields["item_category"] == "1007");

        // the sixth save pays nothing more
        Play.Do("tap StudioScreenShotManager.ClickCaptureMode");
        // A new capture and OK make a sixth save: totalCaptureCount still rises, but with
        // captureStudioCount at 5 no pad point is paid and the count stays at 5.
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        Play.Do("tap StudioScreenShotManager.ClickOK");
        Assert.Equal((pad + 1, total + 2, 5), (S.padPoint, S.totalCaptureCount, S.captureStudioCount));
    }

    static void AlbumBody()
    {
        House();
        Play.Do("tap HouseFooter.ClickStudio");
        Play.Do("tap StudioScreenShotManager.ClickCaptureMode");
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        Play.Do("tap StudioScreenShotManager.ClickOK");
        // After the one save, copies with four other file names make five photos; the .txt file
        // checks that only PNG files are listed.
        var first = Directory.GetFiles(Folder).Single();
        for (int i = 1; i <= 4; i++) File.Copy(first, Path.Combine(Folder, $"2020-01-0{i}-00-00-00.png"));   // photos saved earlier
        File.WriteAllText(Path.Combine(Folder, "note.txt"), "");

        var m = Play.Get<StudioScreenShotManager>();
        Play.Do("tap StudioScreenShotManager.OpenAlbum");
        Assert.True(Open(m, "pictureListWindow"));
        // Five photos at four per page give two pages.
        Assert.Contains("pageText=\"1/2\"", Play.Do("show StudioScreenShotManager"));
        Assert.Equal(4, Object.FindObjectsOfType<AlbumNode>().Count(n => n.gameObject.activeSelf));
        Assert.True(F<GameObject>(m, "nextButton").activeSelf);
        // Page two holds only the fifth photo, so only one node is active and the back button
        // shows.
        Play.Do("tap StudioScreenShotManager.ClickNext");
        Assert.Contains("pageText=\"2/2\"", Play.Do("show StudioScreenShotManager"));
        Assert.True(F<GameObject>(m, "prevButton").activeSelf);
        var node = Object.FindObjectsOfType<AlbumNode>().Single(n => n.gameObject.activeSelf);
        Assert.Equal(720, node.rawImage.texture.width);

        // Opening a photo shows its album share reward, then deleting it needs the confirm window
        // before the file is removed.
        Play.Do("tap AlbumNode.ClickNode");
        Assert.True(Open(m, "detailWindow"));
        Assert.True(F<GameObject>(m, "albumShareRewardObject").activeSelf);
        Play.Do("tap AlbumNode.ClickDelete");
        Assert.True(Open(m, "deleteConfirmWindow"));
        Play.Do("tap StudioScreenShotManager.ClickDelete");
        Assert.Equal(4, Directory.GetFiles(Folder, "*.png").Length);
        Assert.True(Open(m, "deleteFinishWindow"));
        // Deleting the only photo on page two leaves four, one page, so the album falls back to
        // 1/1.
        Assert.Contains("pageText=\"1/1\"", Play.Do("show StudioScreenShotManager"));      // the emptied page goes back
    }

    static void SharePhotoAndTweetBody()
    {
        House();
        Play.Do("tap HouseFooter.ClickStudio");
        Play.Do("tap StudioScreenShotManager.ClickCaptureMode");
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        var m = Play.Get<StudioScreenShotManager>();
        // A capture not yet shared shows the capture share reward.
        Assert.True(F<GameObject>(m, "captureShareRewardObject").activeSelf);
        // totlaShareCount is the save field as named; the counters are read before sharing so
        // their changes can be checked.
        int pad = S.padPoint, shares = S.totlaShareCount, tweets = Play.Server.Tweets.Count, hst = Play.Server.History.Count;
        Play.Do("tap StudioScreenShotManager.ClickCaptureShareButton");
        // Exactly one post must be added, with its media found by id and holding the same PNG
        // bytes as the preview.
        var tw = Play.Server.Tweets.Skip(tweets).Single();                               // The Twitter stand-in keeps the post
        Assert.Equal("s1_1", tw.Text);
        var media = Play.Server.Media.Single(x => x.Id == tw.MediaIds);
        Assert.Equal(((Texture2D)F<RawImage>(m, "captureImage").texture).EncodeToPNG(), System.Convert.FromBase64String(media.Png));
        Assert.Equal(shares + 1, S.totlaShareCount);
        Assert.Contains("text=\"t355\"", Play.Do("show ShareResultWindow"));
        // Sharing alone must not pay; the reward comes only when Shared closes the popup.
        Assert.Equal(pad, S.padPoint);                                                  // paid when the popup closes
        Shared();
        // The first capture share pays 3 pad points and sets shareStudioRewardCount to 1; the
        // history record carries item_id 1, volume 1 and price 3.
        Assert.Equal((pad + 3, 1), (S.padPoint, S.shareStudioRewardCount));
        Assert.False(F<GameObject>(m, "captureShareRewardObject").activeSelf);
        var h = Play.Server.History.Skip(hst).Single(r => r.UserId == Me && r.Fields["item_category"] == "1008").Fields;
        Assert.Equal(("1", "1", "3"), (h["item_id"], h["volume"], h["price"]));

        // the capture share pays nothing once 10 were paid; the album share pays while fewer than 3
        S.shareStudioRewardCount = 10;
        // With shareStudioRewardCount at 10, the reward marker is hidden and the share is still
        // posted (text s1_2), but no pad points are paid and the count only goes on to 11.
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        Assert.False(F<GameObject>(m, "captureShareRewardObject").activeSelf);
        Play.Do("tap StudioScreenShotManager.ClickCaptureShareButton");
        Assert.Equal("s1_2", Play.Server.Tweets.Last().Text);
        Shared();
        Assert.Equal((pad + 3, 11), (S.padPoint, S.shareStudioRewardCount));
        // OK saves the capture, paying 1 pad point, so the album has a photo to share.
        Play.Do("tap StudioScreenShotManager.ClickOK");
        Play.Do("tap StudioScreenShotManager.OpenAlbum");
        Play.Do("tap AlbumNode.ClickNode");
        Play.Do("tap StudioScreenShotManager.ClickAlbumShareButton");
        Assert.StartsWith("s2_", Play.Server.Tweets.Last().Text);
        Shared();
        // Pad points total +7: 3 from the first capture share, 1 from the save and 3 from the
        // album share, which sets shareAlbumRewardCount to 1 and logs item_id 2.
        Assert.Equal((pad + 7, 1), (S.padPoint, S.shareAlbumRewardCount));              // +1 for the save, +3 for the share
        Assert.Contains(Play.Server.History, r => r.UserId == Me && r.Fields["item_category"] == "1008" && r.Fields["item_id"] == "2");
    }

    static void TweetBusyOrFailingBody()
    {
        House();
        Play.Do("tap HouseFooter.ClickStudio");
        Play.Do("tap StudioScreenShotManager.ClickCaptureMode");
        Play.Do("tap StudioScreenShotManager.ClickCapture");
        int tweets = Play.Server.Tweets.Count, ok = 0;
        // Posting is tested directly on MainManager with a small 4x4 image and no failure
        // callback.
        var png = new Texture2D(4, 4).EncodeToPNG();
        MainManager.Instance.TweetImage("a", png, () => ok++, null);
        // The second call comes while the first is still being sent, so it is refused: after the
        // wait only one post, "a", exists and the success callback ran once.
        MainManager.Instance.TweetImage("b", png, () => ok++, null);                     // busy: refused
        Play.Do("wait 1");
        Assert.Equal((1, "a"), (ok, Play.Server.Tweets.Last().Text));
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);

        // the link is gone on Twitter's side: the share fails and pays nothing
        var token = PlayerPrefs.GetString("JALNEDOR.Twitter." + MainManager.User.GenerateId).Split('&')[0].Substring("oauth_token=".Length);
        Play.Server.TwitterTokens.RemoveAll(t => t.Token == token);
        int shares = S.totlaShareCount, pad = S.padPoint;
        Play.Do("tap StudioScreenShotManager.ClickCaptureShareButton");
        // The failed share shows a different result text (t356) from a successful one (t355).
        Assert.Contains("text=\"t356\"", Play.Do("show ShareResultWindow"));
        Shared();
        // A failed share changes no counter and pays nothing, and no post is added.
        Assert.Equal((shares, pad, 0), (S.totlaShareCount, S.padPoint, S.shareStudioRewardCount));
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);
    }

    // ---- Contests ----
    static ContestStageThemeWindow Theme => Play.Get<ContestStageThemeWindow>();

    /// <summary>
    /// Opens contest selection, optionally picks the contest with that number, and starts it; the
    /// default of 0 keeps the contest already selected.
    /// </summary>
    static void ToStage(int contest = 0)
    {
        Play.Do("tap HouseFooter.ClickContest");
        if (contest > 0) Play.Do("tap ContestSelectManager.ClickStage " + contest);
        Play.Do("tap ContestSelectManager.ClickGo");
        Assert.StartsWith("[ContestStage]", Play.Do("show"));
    }

    /// <summary>Picks the n-th owned cat of the first type, as the dictionary's tiles are tapped.</summary>
    static void PickCat(int n)
    {
        // Each call reopens the cat picker, so tapping the same tile twice puts a cat in and then
        // takes it out.
        Play.Do("tap ContestStageThemeWindow.ClickCatNode");
        Play.Do("tap CatTypeNode.Click");
        Play.Do($"tap CatIdentityNode[{n}].Click");
    }

    static void PickFromBox(string node, int n, bool put = true)
    {
        // Toys have to be placed with a touch at a spot that depends on n (x = 300 + 50n, y = 500)
        // and a release; with put false the toy is chosen but not placed. Wall and floor are
        // confirmed with the finish button instead.
        Play.Do($"tap ContestStageThemeWindow.Click{node}Node");
        Play.Do($"tap StorageNode[{n}].ClickNode");
        if (node == "Toy" && put) { Play.Do($"touch {300 + 50 * n} 500"); Play.Do("release"); }
        if (node != "Toy") Play.Do("tap SelectBack.ClickFinish");
    }

    static void EnterAndChooseBody()
    {
        // Tutorials at 0 with two extra cat 1s and buildings 1, 2 and 4 as toys, 241 as a wall and
        // 243 as a floor.
        House(0, "1:0,1:0", 1, 2, 4, 241, 243);
        ToStage();
        Assert.Equal(1, ContestStageManager.mstContest.id);
        // The first contest asks for 2 cats and 2 buildings, which gives six stage nodes: wall,
        // floor, two cat nodes and two toy nodes.
        Assert.Contains("stageCatText=\"2\" stageBuildingText=\"2\"", Play.Do("show ContestStageThemeWindow"));
        Assert.Equal(6, Object.FindObjectsOfType<ContestStageNode>().Count(n => n.gameObject.activeInHierarchy));  // wall, floor, 2 cats, 2 toys
        Assert.Equal(2, F<System.Collections.Generic.List<CatManager>>(Theme, "catList").Count);
        // Entering the stage starts the contest tutorial at its StartContest phase.
        Assert.Equal((int)ContestTutorial.Phase.StartContest, S.contestTutorial);
        var mgr = Play.Get<ContestStageManager>();
        Assert.True(F<GameObject>(mgr, "captureShareButton").activeSelf && F<GameObject>(mgr, "captureShareRewardObject").activeSelf);
        Play.Do("tap ContestTutorial.SetData 1 false");

        // A cat toggles in and out of the selection; nothing is saved; no free slot -> t304
        var before = JsonUtility.ToJson(S.UserCat);
        // Choosing a cat is only a selection for this stage, so the saved cats must still
        // serialize the same afterwards.
        PickCat(0);
        Assert.Single(Theme.selectCatList);
        // Cat 1's charm is shown as 40 + 90 (base plus element bonus), the same figures used in
        // the score later.
        Assert.Contains("charmText=\"40+90\"", Play.Do("show ContestStageNode"));
        PickCat(0);
        Assert.Empty(Theme.selectCatList);
        PickCat(0); PickCat(1);
        // With both slots full, a third cat is refused and the picker shows t304.
        PickCat(2);
        Assert.Equal(2, Theme.selectCatList.Count);
        Assert.Contains("t304", Play.Do("show CatVisualDictionaryWindow"));
        Assert.Equal(before, JsonUtility.ToJson(S.UserCat));

        // Toys from the box, placed by a touch; the third is refused; wall and floor
        PickFromBox("Toy", 0);
        Assert.Single(Theme.selectBuildingList);
        PickFromBox("Toy", 1);
        // The third toy is refused with t304 while the first two (ids 1 and 2) stay selected in
        // order.
        PickFromBox("Toy", 2, put: false);
        Assert.Equal(new[] { 1, 2 }, Theme.selectBuildingList.Select(b => b.mstBuilding.id));
        Assert.Contains("informationText=\"t304\"", Play.Do("show StorageWindow"));
        PickFromBox("Wall", 0);
        PickFromBox("Floor", 0);
        Assert.Equal((241, 243), (Theme.selectWall.id, Theme.selectFloor.id));
        Play.Do("tap ContestStageThemeWindow.ClickWallNode");
        // Tapping the chosen wall again takes it off, leaving selectWall null.
        Play.Do("tap StorageNode.ClickNode");                                           // the chosen wall again: taken off
        Assert.Null(Theme.selectWall);
    }

    static void ArrangePhotographScoreShareBody()
    {
        // cat 1 (element 1, the theme) twice and cat 4 (element 2); toys b1 90, b2 180 (element 1), b4 90 (element 2)
        House(1, "1:0,4:0", 1, 2, 4, 241, 243, 245);
        ToStage();
        var mgr = Play.Get<ContestStageManager>();
        // Deciding with nothing chosen opens both notEnough windows.
        Play.Do("tap ContestStageManager.ClickDecision");                               // Nothing chosen
        Assert.True(Open(mgr, "notEnough") && Open(mgr, "notEnough2"));
        Play.Do("tap ContestStageManager.ClickCapture");
        // A capture tap while those windows are open must not open the result window.
        Assert.False(Open(mgr, "captureResultWindow"));                                  // refused while the window is up
        F<Window>(mgr, "notEnough").Close(); F<Window>(mgr, "notEnough2").Close();

        Play.Do("tap ContestStageThemeWindow.OpenRecommend");
        Assert.True(Open(Theme, "recommendWindow"));
        Play.Do("tap ContestStageThemeWindow.ExecuteRecommend");
        // Recommend fills the stage with theme-element picks: both cat 1s, toys 2 then 1, wall 241
        // and floor 243, leaving out the element 2 cat and toy.
        Assert.Equal(new[] { 1, 1 }, Theme.selectCatList.Select(c => c.mstCat.id));
        Assert.Equal(new[] { 2, 1 }, Theme.selectBuildingList.Select(b => b.mstBuilding.id));
        Assert.Equal((241, 243), (Theme.selectWall.id, Theme.selectFloor.id));
        Assert.False(Open(Theme, "recommendWindow"));
        var spots = Object.FindObjectsOfType<FurnitureManager>().Where(f => f.gameObject.activeSelf).Select(f => (f.transform.localPosition.x, f.transform.localPosition.y)).ToList();
        // The two toys land on different spots, each inside x -200 to 200 and y -300 to 0.
        Assert.Equal(2, spots.Distinct().Count());                                       // at random spots of the room
        Assert.All(spots, p => Assert.True(p.x >= -200 && p.x <= 200 && p.y >= -300 && p.y <= 0));

        Play.Do("tap ContestStageManager.ClickDecision");
        // Deciding shows the capture button and hides the footer and theme window, so the capture
        // shows only the room.
        Assert.True(Open(mgr, "captureButton") && !Open(mgr, "footer") && !Theme.openFlag);
        Play.Do("tap ContestStageManager.ClickCapture");
        Assert.True(Open(mgr, "captureResultWindow"));
        Assert.NotNull(F<RawImage>(mgr, "captureImage").texture);

        // Share the photo: +1 pad point while fewer than 5 were paid
        int pad = S.padPoint, hst = Play.Server.History.Count;
        // The first contest capture share posts s7_1 and, after closing, pays 1 pad point, logged
        // as item_id 7 at price 1.
        Play.Do("tap ContestStageManager.ClickCaptureShareButton");
        Assert.Equal("s7_1", Play.Server.Tweets.Last().Text);
        Shared();
        Assert.Equal((pad + 1, 1), (S.padPoint, S.shareContestCaptureRewardCount));
        Assert.Contains(Play.Server.History.Skip(hst), r => r.Fields["item_category"] == "1008" && r.Fields["item_id"] == "7" && r.Fields["price"] == "1");

        // Cats 2x(40+90), toys 180+80 and 90+80, wall and floor 80 each: 850, gold
        int coin = S.coin, diamond = S.diamond, stages = Play.Server.Stages.Count;
        // Score 850 = cats 2x(40+90) 260 + toys (180+80)+(90+80) 430 + wall 80 + floor 80, which
        // ranks gold (3). The coins rise by 550, which is the first-clear 500 plus the rank 50,
        // and one diamond is added.
        Play.Do("tap ContestStageManager.ClickResult");
        Assert.Equal((coin + 550, diamond + 1, 3), (S.coin, S.diamond, S.GetContestRank(1)));
        // The result moves the selection on to contest 2, and the server keeps one stage record
        // with the per-part charms and no friend charm.
        Assert.Equal(2, ContestSelectManager.StageId);
        var st = Play.Server.Stages.Skip(stages).Single().Fields;
        Assert.Equal(("2", "3", "1", "850"), (st["mode"], st["rank"], st["stage_id"], st["score"]));
        Assert.Equal(("260", "430", "80", "80", "0"), (st["cat_charm"], st["toy_charm"], st["wall_charm"], st["floor_charm"], st["friend_charm"]));

        // The panels run to the total, then the rewards
        var r = Play.Get<ContestStageResultWindow>();
        // The waits let each panel count up before its next button is tapped: cat charm, toy
        // charm, then wall and floor, and at last the total and rewards.
        Play.Do("wait 5");
        Play.Do("tap ContestStageResultWindow.ClickCatCharmNext");
        Play.Do("wait 4");
        Assert.Contains("toyCharmTotalText=\"430\"", Play.Do("show ContestStageResultWindow"));
        Play.Do("tap ContestStageResultWindow.ClickToyCharmNext");
        Play.Do("wait 3");
        Play.Do("tap ContestStageResultWindow.ClickBackCharmNext");
        Play.Do("wait 6");
        var show = Play.Do("show ContestStageResultWindow");
        Assert.Contains("totalPointTexts[0]=\"t70 850pt\"", show);
        Assert.Contains("firstCoinText=\"500\" firstGoldRewardObject=shown firstDiamondText=\"1\" rankCoinText=\"50\"", show);
        Assert.True(Open(r, "rewardWindow") && F<GameObject>(r, "totalFinish").activeSelf);
        // Gold lights all three stars on the share image.
        Assert.Equal(3, F<GameObject[]>(r, "shareTotalStarObjects").Count(o => o.activeSelf));

        // Share the result: +3 while fewer than 10 were paid; a second tap while sharing is refused
        pad = S.padPoint; int tweets = Play.Server.Tweets.Count;
        // Both taps come before any wait, so the second arrives while the first share is still
        // being sent and is refused: one post, s8_1.
        r.ClickShareButton(); r.ClickShareButton();
        Play.Do("wait 1");
        Assert.Equal(tweets + 1, Play.Server.Tweets.Count);
        Assert.Equal("s8_1", Play.Server.Tweets.Last().Text);
        Shared();
        // The first result share pays 3 pad points and sets shareContestResultRewardCount to 1.
        Assert.Equal((pad + 3, 1), (S.padPoint, S.shareContestResultRewardCount));

        Play.Do("tap ContestStageManager.ClickReturn");
        Assert.StartsWith("[ContestSelect]", Play.Do("show"));
        // Going back to the contest selection keeps contest 2 chosen.
        Assert.Equal(2, ContestStageManager.mstContest.id);                              // the next contest is chosen
    }

    static void RankZeroBody()
    {
        House(1, "1:0", 4, 4, 245, 247);
        // Contests 1 to 8 are marked cleared so that contest 9 can be started.
        for (int i = 1; i <= 8; i++) S.SetContestRank(i, 1);                            // contests 1-8 cleared
        ToStage(9);                                                                      // bronze needs 642
        PickCat(0); PickCat(1);
        PickFromBox("Toy", 0); PickFromBox("Toy", 1);
        PickFromBox("Wall", 0); PickFromBox("Floor", 0);
        Play.Do("tap ContestStageManager.ClickDecision");
        Play.Do("tap ContestStageManager.ClickCapture");
        int coin = S.coin, diamond = S.diamond, stages = Play.Server.Stages.Count;
        // Two cat 1s at 40+90 each plus toys 245 and 247 at 90 each give 440, below the 642 needed
        // for bronze, so rank 0.
        Play.Do("tap ContestStageManager.ClickResult");                                 // 2x(40+90) + 2x90 = 440
        // Rank 0 pays no coins or diamonds and records rank 0, but the result is still sent with
        // the score 440 and the stage selection stays on 9.
        Assert.Equal((coin, diamond, 0), (S.coin, S.diamond, S.GetContestRank(9)));
        Assert.Equal(9, ContestSelectManager.StageId);
        Assert.Equal(("0", "440"), (Play.Server.Stages.Skip(stages).Single().Fields["rank"], Play.Server.Stages.Last().Fields["score"]));
        Play.Do("wait 5");
        // Without a rank the result cannot be shared, so the share button stays hidden.
        Assert.False(F<GameObject>(Play.Get<ContestStageResultWindow>(), "shareButton").activeSelf);
    }

    static void ResultWithHelpersBody()
    {
        // a small cat (size 1) shows at 0.75 in the result; a friend's cat brings a heart shard; a stranger gets a request
        House(1, "1:1", 1, 2, 241, 243);
        // The helper is the other user with the highest id; the pair added to Friends makes that
        // user this player's friend.
        var other = Play.Server.Users.Where(u => u.Id != Me).OrderBy(u => u.Id).Last();
        Play.Server.Friends.Add(new Server.Pair { A = Me, B = other.Id });
        Play.Do("tap HouseFooter.ClickContest");
        Play.Do("tap ContestSelectManager.ClickFriendList");
        // The friend list must show an entry at index 0, which is then chosen as the helper.
        Assert.Contains("0: ", Play.Do("show ContestSelectManager"));
        Play.Do("tap ContestSelectManager.ClickFriend 0");
        Assert.True(ContestStageManager.isFriend);
        Play.Do("tap ContestSelectManager.ClickGo");
        Play.Do("tap ContestStageThemeWindow.OpenRecommend");
        Play.Do("tap ContestStageThemeWindow.ExecuteRecommend");
        Play.Do("tap ContestStageManager.ClickDecision");
        Play.Do("tap ContestStageManager.ClickCapture");
        int shards = S.heartShard;
        Play.Do("tap ContestStageManager.ClickResult");
        // A friend's cat in the contest adds one heart shard.
        Assert.Equal(shards + 1, S.heartShard);
        Play.Do("wait 5");
        var r = Play.Get<ContestStageResultWindow>();
        var cats = F<System.Collections.IList>(r, "catCharmList").Cast<ContestStageResultWindow.CatCharm>().Select(c => c.userCat.size).ToList();
        var nodes = F<System.Collections.Generic.List<ContestStageResultNode>>(r, "catCharmNodeList");
        // The result nodes scale each cat's image by its size: size 0 at 1 and size 1 at 0.75,
        // checked to three decimal places.
        for (int i = 0; i < 2; i++) Assert.Equal(cats[i] == 0 ? 1f : 0.75f, F<Image>(nodes[i], "itemImage").transform.localScale.x, 3);
        Play.Do("tap ContestStageResultWindow.ClickCatCharmNext");
        Play.Do("wait 4");
        Assert.True(Open(r, "friendCharmWindow"));
        // The friend panel opens after the cat panel, and the friend's cat gives 40 + 90 = 130.
        Assert.Contains("friendCharmTotalText=\"130\"", Play.Do("show ContestStageResultWindow"));   // 40 + element bonus 90

        // a stranger's cat: the request window, sent to the server; with the server down -> error
        Play.Server.Friends.RemoveAll(p => p.A == Me);
        Play.Do("tap ContestStageManager.ClickReturn");
        Play.Do("tap ContestSelectManager.ClickFriendList");
        Play.Do("tap ContestSelectManager.ClickFriend 0");
        Assert.False(ContestStageManager.isFriend);
        Play.Do("tap ContestSelectManager.ClickGo");
        Play.Do("tap ContestStageThemeWindow.OpenRecommend");
        Play.Do("tap ContestStageThemeWindow.ExecuteRecommend");
        Play.Do("tap ContestStageManager.ClickDecision");
        Play.Do("tap ContestStageManager.ClickCapture");
        Play.Do("tap ContestStageManager.ClickResult");
        r = Play.Get<ContestStageResultWindow>();
        // With a stranger as helper, the result offers a friend request.
        Assert.Contains("friendRequestNameText=", Play.Do("show ContestStageResultWindow"));
        var url = EngineHost.ServerUrl;
        // Pointing the server address at port 1 on loopback makes the request fail, so the loading
        // window shows its error; the address is set back before the retry.
        EngineHost.ServerUrl = "http://127.0.0.1:1";
        Play.Do("tap ContestStageResultWindow.ClickRequest");
        Play.Do("wait 1");
        EngineHost.ServerUrl = url;
        Assert.Contains("errorWindow=open", Play.Do("show LoadingWindow"));
        Play.Do("tap ContestStageResultWindow.ClickRequest");
        Play.Do("wait 1");
        // The retry reaches the server, stores a request from this player to the helper's user_id,
        // and closes the request window.
        Assert.Contains(Play.Server.Requests, p => p.A == Me && p.B == ContestStageManager.profile.user_id);
        Assert.False(Open(r, "friendRequestWindow"));
    }
}
