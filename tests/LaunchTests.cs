// Launch, title, settings, takeover, rating and feedback, local and cloud save, paying.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using JALNEDOR;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// Each fact builds a Device and runs one static body on it. A second Device given the first one's
/// Home starts from the data the first run left behind, which is how the restart cases are played.
/// The bodies talk to the app only through Play.Do commands and the shared static state (SaveData,
/// MainManager, Play.Server).
/// </summary>
public class LaunchTests
{
    /// <summary>
    /// Reads an instance field by name, public or not. A missing name makes GetField return null,
    /// so the call throws NullReferenceException; a wrong T throws InvalidCastException.
    /// </summary>
    static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Looked up again on each use, so it reflects the server record for whatever GenerateId the
    /// app holds at that moment, including after a takeover or a re-registration.
    /// </summary>
    static Server.UserRec Me => Play.Server.Users.Find(u => u.GenerateId == MainManager.User.GenerateId);
    /// <summary>
    /// Boots and leaves the title for the House scene, the starting point of every body that works
    /// with settings, shops or dialogs.
    /// </summary>
    static void House() { Play.Boot(); Play.Do("tap TitleManager.NextScene"); }
    /// <summary>
    /// Bodies call this where the pause-time work (notification scheduling, cloud save, stored
    /// settings) must have run before the next assertions or the next Device.
    /// </summary>
    static string Quit() { Play.Do("quit"); return null; }
    /// <summary>Runs a body with one server setting row changed, then puts it back.</summary>
    static void WithGeneral(int id, Action<Server.GeneralRow> change, Action body)
    {
        // The seed list is server state shared by the whole run, so every change must be undone,
        // which the finally block does even when the body throws.
        var list = Play.Server.Seed.General;
        // The id must exist. FindIndex returns -1 otherwise, and list[-1] throws
        // ArgumentOutOfRangeException before anything is changed.
        int i = list.FindIndex(g => g.id == id);
        var keep = list[i];
        // A shallow copy by reflection, so the change edits the copy and the kept original can be
        // put back unchanged.
        var row = (Server.GeneralRow)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(keep, null);
        change(row);
        // Setting the copy's id to 0 removes the row for the body's duration, which stands for a
        // setting the server does not send at all (see AskForRatingNoSetting).
        if (row.id == 0) list.RemoveAt(i); else list[i] = row;
        try { body(); }
        finally { if (row.id == 0) list.Insert(i, keep); else list[i] = keep; }
    }
    /// <summary>Writes this phone's PlayerPrefs before the app starts (a save made earlier).</summary>
    static void Prefs(params (string key, object value)[] kv)
    {
        // For a repeated key, the JObject indexer keeps the later value.
        var o = new Newtonsoft.Json.Linq.JObject();
        foreach (var (k, v) in kv) o[k] = Newtonsoft.Json.Linq.JToken.FromObject(v);
        Directory.CreateDirectory(Play.Home);
        // Replaces any PlayerPrefs.json already in Play.Home, so call it before Play.Boot so the
        // app reads it at start.
        File.WriteAllText(Path.Combine(Play.Home, "PlayerPrefs.json"), o.ToString());
    }

    // The first start registers an account, a later start logs in with the stored id
    [Fact] public void FirstStartRegistersLaterStartsLogIn()
    {
        using var d = new Device();
        // The account id from the first start is handed to the second device so it can check that
        // the same account logged in.
        var id = (string)d.Run(FirstStart);
        using var again = new Device(d.Home);
        again.Run(LaterStart, id);
    }
    static string FirstStart()
    {
        Play.Boot();
        var u = Me;
        Assert.Equal(u.PublicId, SaveData.PublicId);
        Assert.Equal(u.FriendId, SaveData.FriendId);
        // The server's int_data must equal the local encoded string, which shows the first save
        // already reached the server during boot.
        Assert.Equal(SaveData.Instance.GetAllIntDataString(), u.Save["int_data"]);   // SetUserData → Save(true)
        Quit();
        return u.GenerateId;
    }
    static void LaterStart(string id)
    {
        // Counted before boot so the change can be measured: an unchanged user count means no new
        // account was made, and exactly one new referrer record is expected for this start.
        int users = Play.Server.Users.Count, referrers = Play.Server.Referrers.Count;
        Play.Boot();
        Assert.Equal(id, MainManager.User.GenerateId);
        Assert.Equal(users, Play.Server.Users.Count);
        Assert.Equal(referrers + 1, Play.Server.Referrers.Count);
        Assert.Equal(Me.PublicId, SaveData.PublicId);
    }

    // The local save is read at start; offline time refills life and hearts up to their caps; live timers tick
    [Fact] public void LoadLocalSaveAndTimers()
    {
        // Disposed in its own block, so the fresh device is gone before the second one is created.
        using (var fresh = new Device()) fresh.Run(FreshSave);
        using var d = new Device();
        d.Run(SavedAndTimers);
    }
    static void FreshSave()
    {
        // With the system language set to English before boot, the new save starts with japanese =
        // false, as the tuple below expects.
        EngineHost.Language = SystemLanguage.English;
        Play.Boot();
        var sd = SaveData.Instance;
        // Default values of a save that has never been written.
        Assert.Equal((20, 10, 100, 1, 5, false), (sd.life, sd.heart, sd.padPoint, sd.catCapacityHouse, sd.furnitureCapacityHouse, sd.japanese));
    }
    static void SavedAndTimers()
    {
        // One slot per IntDataEnum entry below Max, all empty except those set next, joined with
        // "_" as the save's separator.
        var ints = Enumerable.Repeat("", (int)SaveData.IntDataEnum.Max).ToArray();
        ints[(int)SaveData.IntDataEnum.Coin] = "123";
        ints[(int)SaveData.IntDataEnum.Life] = "15";
        ints[(int)SaveData.IntDataEnum.AddLifeTimer] = "100";
        ints[(int)SaveData.IntDataEnum.Heart] = "9";
        ints[(int)SaveData.IntDataEnum.AddHeartTimer] = "30";
        ints[(int)SaveData.IntDataEnum.MainTutorial] = "1";   // a player past the tutorial
        // The string data splits on "_" into comment and user name, and the logout time ten
        // minutes back gives 600 s offline.
        Prefs(("SaveData.IntDataKey", string.Join("_", ints)), ("SaveData.StringDataKey", "hello_Tama"),
            ("SaveData.LogOutTimeKey", DateTime.Now.AddMinutes(-10).ToString()));
        Play.Boot();
        var sd = SaveData.Instance;
        // 600 s offline: life 15 + 2 (timer 100 → 400 → 100), heart 9 + 1 and capped at 10
        Assert.Equal((123, 17, 10, "hello", "Tama"), (sd.coin, sd.life, sd.heart, sd.comment, sd.userName));
        // The timer ends near 100 because 600 s = 100 (first life) + 300 (second life) + 200,
        // which leaves 300 − 200 = 100. The range allows for the seconds boot takes.
        Assert.InRange(sd.addLifeTimer, 95, 100);
        // With 1 s left, the 1.1 s wait lets the live timer expire once: life goes 17 → 18 and the
        // timer restarts at about 300.
        sd.addLifeTimer = 1;
        Play.Do("wait 1.1");
        Assert.Equal(18, sd.life);
        Assert.InRange(sd.addLifeTimer, 290, 300);
    }

    // The server's settings reach the title; a newer version opens the update prompt, forced → no close
    [Fact] public void ServerSettingsAndUpdatePrompt()
    {
        using var d = new Device();
        d.Run(ServerSettingsBody);
    }
    /// <summary>
    /// Row 1 gets a version newer than the app's "1.0" and int4 = 1. With those, the prompt below
    /// opens with its close button hidden.
    /// </summary>
    static void ServerSettingsBody() => WithGeneral(1, g => { g.string1 = "1.0.1"; g.int4 = 1; }, () =>
    {
        Play.Boot();
        var screen = Play.Do("show MarketInduction");
        Assert.Contains("window=open closeButton=hidden titleText=\"アップデート\"", screen);
        // These values come from the server seed, which shows the settings were applied during
        // boot.
        Assert.Equal(5, GeneralController.RateDialogShowCount);
        Assert.Equal("Rate us", RateDialog.titleStringUS);
        // The title stores the server's link in PlayerPrefs under TitleManager's key.
        Assert.Equal("https://twitter.com/sample_app", PlayerPrefs.GetString(TitleManager.TwitterURLEnKey));
        Assert.Contains("OpenURL: market://", Play.Do("tap MarketInduction.YesButton"));
    });

    // The cross-promotion dialog shows the server's texts until it is accepted once
    [Fact] public void CrossPromotion()
    {
        using var d = new Device();
        d.Run(CrossPromotionBody);
        using var again = new Device(d.Home);
        again.Run(CrossPromotionAgain);
    }
    static void CrossPromotionBody()
    {
        Play.Boot();
        // Title and message are the server's texts.
        Assert.Contains("incentiveDialog=shown titleText=\"おすすめ\" messageText=\"新しいアプリを遊んでみませんか？\"", Play.Do("show IncentiveManager2"));
        Play.Do("tap IncentiveManager2.No");
        // After No, the dialog is hidden.
        Assert.Contains("incentiveDialog=hidden", Play.Do("show IncentiveManager2"));
        // Yes still opens the promoted app's URL.
        Assert.Contains("OpenURL: https://apps.example/new", Play.Do("tap IncentiveManager2.Yes"));
        Quit();
    }
    static void CrossPromotionAgain()
    {
        Play.Boot();
        // At the next start the dialog stays hidden, since the acceptance was stored before Quit.
        Assert.Contains("incentiveDialog=hidden", Play.Do("show IncentiveManager2"));
    }

    // Title: no update prompt on the same version, back key → exit dialog, Twitter link by language, start → House
    [Fact] public void TitleScreen()
    {
        using var d = new Device();
        d.Run(TitleScreenBody);
    }
    /// <summary>
    /// Row 5 gets the English link in string2; the other link comes from the rest of the seed row.
    /// </summary>
    static void TitleScreenBody() => WithGeneral(5, g => g.string2 = "https://twitter.com/sample_app_en", () =>
    {
        Play.Boot();
        // Row 1 is left untouched here, so the versions match and the prompt stays closed.
        Assert.Contains("MarketInduction: window=closed", Play.Do("show MarketInduction"));
        // The back key opens the exit dialog, whose server button text also comes from the seed.
        Play.Do("key Escape");
        Assert.Contains("ExitDialog: window=open serverButtonText=\"おすすめアプリ\"", Play.Do("show"));
        Assert.Contains("OpenURL: https://apps.example/more", Play.Do("tap ExitDialog.ClickServerButton"));
        Play.Do("tap ExitDialog.ClickNo");
        Assert.DoesNotContain("ExitDialog", Play.Do("show"));
        // EndsWith because the opened URL is the last part of the command output. With the
        // language flag as boot left it, the other link opens.
        Assert.EndsWith("OpenURL: https://twitter.com/sample_app", Play.Do("tap TitleManager.ClickTwitterIcon"));
        SaveData.Instance.japanese = false;
        // Clearing the japanese flag at run time is enough to switch to string2's link; no restart
        // is needed.
        Assert.EndsWith("OpenURL: https://twitter.com/sample_app_en", Play.Do("tap TitleManager.ClickTwitterIcon"));
        Play.Do("tap TitleManager.NextScene");
        Assert.StartsWith("[House]", Play.Do("show"));
    });

    // Delete all data: the save is gone, the app quits, the next start registers a new account
    [Fact] public void DeleteAllData()
    {
        using var d = new Device();
        var id = (string)d.Run(DeleteAllDataBody);
        using var again = new Device(d.Home);
        // With no stored id left, the next start must register a new account, so its GenerateId
        // differs.
        Assert.NotEqual(id, (string)again.Run(DeleteAllDataAgain));
    }
    static string DeleteAllDataBody()
    {
        Play.Boot();
        var id = MainManager.User.GenerateId;
        // Delete requests an app quit and empties the prefs file to "{}", as the two assertions
        // check.
        Play.Do("tap TitleManager.ClickDelete");
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("{}", File.ReadAllText(EngineHost.PlayerPrefsPath));
        return id;
    }
    static string DeleteAllDataAgain()
    {
        Play.Boot();
        // The new account is found on the server, and its public id is the one now held locally.
        Assert.Equal(Me.PublicId, SaveData.PublicId);
        return MainManager.User.GenerateId;
    }

    // The sound settings are stored, and the stored mute and volume are applied at the next start
    [Fact] public void SoundSettingsKeptAfterRestart()
    {
        using var d = new Device();
        d.Run(SoundSettingsBody);
        using var again = new Device(d.Home);
        again.Run(SoundSettingsAgain);
    }
    static void SoundSettingsBody()
    {
        House();
        Play.Do("tap SettingWindow.Open");
        // SE is muted and its volume set to 0.25. BGM is left alone, so it stays on at the next
        // start.
        Play.Do("tap SettingWindow.ToggleSE false");
        Play.Do("tap SettingWindow.SliderSE 0.25");
        Quit();
    }
    static void SoundSettingsAgain()
    {
        House();
        // Every SE source gets both stored values at start, not only the first one.
        Assert.All(SoundManager.SeSources, s => Assert.True(s.mute && s.volume == 0.25f));
        SoundManager.PlaySe("BuyShop");
        // A muted SE source records no play.
        Assert.Empty(EngineHost.Played);
        Play.Do("tap SettingWindow.Open");
        Assert.Contains("bgmToggle=on seToggle=off", Play.Do("show SettingWindow"));
        // Unmuting in the window takes effect at once: the next PlaySe is recorded.
        Play.Do("tap SettingWindow.ToggleSE true");
        SoundManager.PlaySe("BuyShop");
        Assert.Equal(new[] { "BuyShop" }, EngineHost.Played);
    }

    // A button tap plays "TouchSound" (left button or submit only); an unknown name plays nothing
    [Fact] public void PlaySounds()
    {
        using var d = new Device();
        d.Run(PlaySoundsBody);
    }
    static void PlaySoundsBody()
    {
        House();
        // A bare Button with TapButtonSound added to its game object, so the sound component is
        // used outside any window.
        var button = new GameObject("button").AddComponent<UnityEngine.UI.Button>().gameObject.AddComponent<TapButtonSound>();
        // A right click plays nothing; unknown SE and BGM names play nothing either, so Played
        // stays empty.
        button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Right });
        SoundManager.PlaySe("NoSuchSound");
        SoundManager.PlayBgm("NoSuchBgm");
        Assert.Empty(EngineHost.Played);
        button.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
        // A left click and a submit each record one "TouchSound", two entries in all.
        button.OnSubmit(new BaseEventData());
        Assert.Equal(new[] { "TouchSound", "TouchSound" }, EngineHost.Played);
        // A shop buy in the inventory plays its own "BuyShop" sound.
        Assert.Contains("sound: BuyShop", Play.Do("tap InventoryWindow.ClickBuy"));
    }

    // Notification flags; on pause: life and hearts full (if on), breeding done, the 2- and 7-day reminders
    [Fact] public void Notifications()
    {
        using var d = new Device();
        d.Run(NotificationsBody);
    }
    static void NotificationsBody()
    {
        House();
        // Hearts and breeding notices are switched off, so only the other reminders should be
        // scheduled on pause.
        Play.Do("tap SettingWindow.ToggleHeartNotice false");
        Play.Do("tap SettingWindow.ToggleCouplingNotice false");
        var sd = SaveData.Instance;
        (sd.life, sd.addLifeTimer, sd.heart) = (18, 100, 5);
        Quit();
        Assert.False(sd.heartNotice || sd.couplingNotice);
        // Scheduled in id order, and ids 2 and 3 are absent because their flags were cleared.
        Assert.Equal(new[] { 1, 4, 5 }, LocalNotification.Scheduled.Select(n => n.id));
        // Life 18 → 19 after the remaining 100 s and 19 → 20 one interval later. The range allows
        // for elapsed time.
        Assert.InRange((LocalNotification.Scheduled[0].fireTime - DateTime.Now).TotalSeconds, 390, 400);   // 100 + 1 × 300
        // The third entry is the reminder about seven days out.
        Assert.InRange((LocalNotification.Scheduled[2].fireTime - DateTime.Now).TotalDays, 6.99, 7);
    }

    // The language switch is stored and kept; the same language again does nothing
    [Fact] public void Language()
    {
        using var d = new Device();
        d.Run(LanguageBody);
        using var again = new Device(d.Home);
        again.Run(LanguageAgain);
    }
    static void LanguageBody()
    {
        House();
        Play.Do("tap SettingWindow.Open");
        // Switching to English swaps which language object the open window shows.
        Play.Do("tap SettingWindow.ChangeLanguage false");
        Assert.Contains("jpObject=hidden usObject=shown", Play.Do("show SettingWindow"));
        Quit();
    }
    static void LanguageAgain()
    {
        House();
        Assert.False(SaveData.Instance.japanese);
        // The language is already English, so nothing changes. The window was never opened in this
        // run, so both objects are still hidden.
        Play.Do("tap SettingWindow.ChangeLanguage false");
        Assert.Contains("jpObject=hidden usObject=hidden", Play.Do("show SettingWindow"));   // not opened yet: untouched
    }

    // The Twitter link: linking stores the access token (check shown), a second tap unlinks
    [Fact] public void TwitterLink()
    {
        using var d = new Device();
        d.Run(TwitterLinkBody);
    }
    static void TwitterLinkBody()
    {
        House();
        Play.Do("tap SettingWindow.Open");
        // The first tap links and shows the check; the second tap unlinks and clears both.
        Play.Do("tap SettingWindow.ClickTwitter");
        Assert.Contains("twitterCheck=shown", Play.Do("show SettingWindow"));
        Assert.True(MainManager.Instance.twitterController.IsInitialize);
        Play.Do("tap SettingWindow.ClickTwitter");
        Assert.Contains("twitterCheck=hidden", Play.Do("show SettingWindow"));
        Assert.False(MainManager.Instance.twitterController.IsInitialize);
    }

    // Takeover password: 4..15 characters (t443), both fields equal (t444), a change must differ (t445)
    [Fact] public void RegisterTakeoverPassword()
    {
        using var d = new Device();
        d.Run(TakeoverPasswordBody);
    }
    /// <summary>
    /// Types the password and its confirmation (the same text when confirm is null) and returns
    /// only the infoText part. If the window shows no infoText, IndexOf gives -1 and Substring
    /// throws.
    /// </summary>
    static string Register(string password, string confirm = null)
    {
        Play.Do("type TakeoverRegisterWindow.passwordInputField " + password);
        Play.Do("type TakeoverRegisterWindow.confirmInputField " + (confirm ?? password));
        Play.Do("tap TakeoverRegisterWindow.ClickRegister");
        var screen = Play.Do("show TakeoverRegisterWindow");
        return screen.Substring(screen.IndexOf("infoText="));
    }
    static void TakeoverPasswordBody()
    {
        House();
        Play.Do("tap TakeoverRegisterWindow.Open");
        // The serial shown to the player is the account's public id.
        Assert.Contains("serialText=\"" + SaveData.PublicId + "\"", Play.Do("show TakeoverRegisterWindow"));
        // 3 and 16 characters are both refused; 15 (below) and 4 ("pass") are accepted, which pins
        // both bounds.
        Assert.Equal("infoText=\"t443\"", Register("abc"));
        Assert.Equal("infoText=\"t443\"", Register("abcdefghijklmnop"));
        Assert.Equal("infoText=\"t444\"", Register("abcd", "abce"));
        // Refused attempts create no server record.
        Assert.Empty(Play.Server.Takeovers.Where(t => t.PublicId == SaveData.PublicId));
        Assert.Equal("infoText=\"t382\"", Register("abcdefghijklmno"));
        var rec = Play.Server.Takeovers.Single(t => t.PublicId == SaveData.PublicId);
        // The local save keeps the password and the uid the server issued.
        Assert.Equal(("abcdefghijklmno", rec.Uid), (SaveData.Instance.takeoverPassword, SaveData.Instance.takeoverUid));
        // Registering the same password again is refused.
        Assert.Equal("infoText=\"t445\"", Register("abcdefghijklmno"));
        Assert.Equal("infoText=\"t384\"", Register("pass"));
        // rec is the same server object, so the accepted change shows up in it directly.
        Assert.Equal("pass", rec.Password);
    }

    // A second phone takes the account over; the old account's save comes back from the server
    [Fact] public void TakeoverOnSecondDevice()
    {
        using var a = new Device();
        var serial = (string)a.Run(TakeoverOldDevice);
        using var b = new Device();
        b.Run(TakeoverNewDevice, serial);
    }
    static string TakeoverOldDevice()
    {
        House();
        SaveData.Instance.coin = 777;
        SaveData.Instance.AddNewCat(7);
        var cat = SaveData.Instance.GetUserCatData(7, 0);
        (cat.name, cat.stroke) = ("Mi_ke", 40);           // a name with the save's separator in it
        Play.Do("tap TakeoverRegisterWindow.Open");
        // The password the new device must give below.
        Register("secret");
        Quit();
        return SaveData.PublicId;
    }
    static string Transfer(string serial, string password)
    {
        Play.Do("type TakeoverTransferWindow.serialInputField " + serial);
        Play.Do("type TakeoverTransferWindow.passwordInputField " + password);
        Play.Do("tap TakeoverTransferWindow.ClickOK");
        return Play.Do("show TakeoverTransferWindow");
    }
    static void TakeoverNewDevice(string serial)
    {
        Play.Boot();
        Play.Do("tap TakeoverTransferWindow.Open");
        // Empty serial, empty password, this device's own public id and a wrong password are each
        // refused with their own text before the correct pair succeeds.
        Assert.Contains("failedText=\"t375\"", Transfer("", "secret"));
        Assert.Contains("failedText=\"t376\"", Transfer(serial, ""));
        Assert.Contains("failedText=\"t446\"", Transfer(SaveData.PublicId, "secret"));
        Assert.Contains("failedText=\"t383\"", Transfer(serial, "wrong"));
        Assert.Contains("successWindow=open", Transfer(serial, "secret"));
        var old = Play.Server.Users.Single(u => u.PublicId == serial);
        // The new device takes over the old account's ids and its save, with coin 777.
        Assert.Equal((old.GenerateId, serial, 777), (MainManager.User.GenerateId, SaveData.PublicId, SaveData.Instance.coin));
        var cat = SaveData.Instance.GetUserCatData(7, 0);
        // The name's "_" comes back as a full-width "＿", so it no longer splits the save string.
        // The stroke value is kept.
        Assert.Equal(("Mi＿ke", 40), (cat.name, cat.stroke));
        Assert.Equal("secret", SaveData.Instance.takeoverPassword);
        // The restore flag on the old record is cleared once the save is taken.
        Assert.False(old.RestorePending);
        Play.Do("tap TitleManager.NextScene");
        // The House header shows the taken-over coins, so the data reached the scene and not only
        // SaveData.
        Assert.Contains("coinText=\"777\"", Play.Do("show HouseHeader"));
    }

    // The rating prompt after the server's count of checks, once; Rate → store, Later → counted again
    [Fact] public void AskForRating()
    {
        using (var d = new Device()) d.Run(AskForRatingBody);
        using var never = new Device();
        never.Run(AskForRatingNoSetting);
    }
    static void AskForRatingBody()
    {
        House();
        // The scene's RateDialog instance.
        var rate = Play.Get<RateDialog>();
        SaveData.Instance.appRateCount = 3;
        Assert.False(rate.RateCheck(true));
        Assert.False(rate.RateCheck(true));   // once per dialog
        // The first check raised the count 3 → 4 and was still short. The second call on the same
        // dialog changed nothing.
        Assert.Equal(4, SaveData.Instance.appRateCount);
        // A copy starts without the once-per-dialog guard, so it can check again.
        rate = UnityEngine.Object.Instantiate(rate);
        Assert.False(rate.RateCheck(false));   // after a loss only when the server says so (int2 = 0)
        rate = UnityEngine.Object.Instantiate(rate);
        // Starting from 4, a check after a win opens the dialog.
        Assert.True(rate.RateCheck(true));
        Assert.Contains("topWindow=open", Play.Do("show RateDialog"));
        rate.DialogPositive1();
        Assert.Contains("topWindow=closed inputWindow=closed finishWindow=closed rateWindow=open", Play.Do("show RateDialog"));
        // The title text is read by reflection from the dialog's private field.
        Assert.Equal("ご評価のお願い", F<UnityEngine.UI.Text>(rate, "titleText").text);
        // Later resets both counters to 0, so the asking starts over.
        rate.RateNeutral();
        Assert.Equal((0, 0), (SaveData.Instance.appRateCount, SaveData.Instance.secondAppRateFlg));
        rate = UnityEngine.Object.Instantiate(rate);
        SaveData.Instance.appRateCount = 4;
        // A count of 4 opens it again, as above.
        Assert.True(rate.RateCheck(true));
        rate.DialogPositive1();
        // Rate opens the store, and afterwards even a fresh copy never asks again.
        rate.RatePositive();
        Assert.StartsWith("market://", EngineHost.OpenedUrls.Last());
        Assert.False(UnityEngine.Object.Instantiate(rate).RateCheck(true));   // asked once
    }
    /// <summary>
    /// Row 2 is removed. Without it, a count of 10 neither opens the dialog nor is counted up.
    /// </summary>
    static void AskForRatingNoSetting() => WithGeneral(2, g => g.id = 0, () =>
    {
        House();
        SaveData.Instance.appRateCount = 10;
        Assert.False(Play.Get<RateDialog>().RateCheck(true));
        Assert.Equal(10, SaveData.Instance.appRateCount);
    });

    // In-app feedback: an empty text is refused; a text is sent to the server
    [Fact] public void InAppFeedback()
    {
        using var d = new Device();
        d.Run(InAppFeedbackBody);
    }
    static void InAppFeedbackBody()
    {
        House();
        Play.Do("tap RateDialog.Dialognegative1");
        // Sending with an empty field keeps the input window open and sends nothing.
        Play.Do("tap RateDialog.DialogPositive2");
        Assert.Contains("inputWindow=open finishWindow=closed", Play.Do("show RateDialog"));
        Assert.DoesNotContain(Play.Server.Feedback, f => f.Fields["generate_id"] == MainManager.User.GenerateId);
        Play.Do("type RateDialog.inputField More cats please");
        // With text, the input window closes, the finish window opens and one feedback record is
        // stored.
        Play.Do("tap RateDialog.DialogPositive2");
        Assert.Contains("inputWindow=closed finishWindow=open", Play.Do("show RateDialog"));
        var f = Play.Server.Feedback.Single(f => f.Fields["generate_id"] == MainManager.User.GenerateId).Fields;
        // The type "0", the text and the app version "1.0" are sent as strings.
        Assert.Equal(("0", "More cats please", "1.0"), (f["type"], f["comment"], f["app_ver"]));
    }

    // Contact by mail: an empty, placeholder or "@…" address shows the error for 2 s; a name becomes a Gmail address
    [Fact] public void ContactByMail()
    {
        using var d = new Device();
        d.Run(ContactByMailBody);
    }
    static void ContactByMailBody()
    {
        House();
        Play.Do("tap FeedBackManager.Open");
        // The error label's game object, read by reflection, is used to watch whether the error is
        // shown.
        var error = F<UnityEngine.UI.Text>(Play.Get<FeedBackManager>(), "errorLabel").gameObject;
        // Empty, the placeholder text "t121", and an address with nothing before "@" are each
        // refused without opening the mailer.
        foreach (var address in new[] { "", "t121", "@example.com" })
        {
            Play.Do("type FeedBackManager.gmailInputField " + address);
            Assert.DoesNotContain("OpenURL", Play.Do("tap FeedBackManager.OpenMailer"));
            Assert.True(error.activeSelf);
        }
        // The error label hides again within this wait after the last refusal.
        Play.Do("wait 1.5");
        Assert.False(error.activeSelf);
        Play.Do("type FeedBackManager.gmailInputField cat.lover@example.com");
        // Unescaped so the mail text can be compared as plain text.
        var url = Uri.UnescapeDataString(Play.Do("tap FeedBackManager.OpenMailer"));
        Assert.StartsWith("OpenURL: mailto:feedback@studio.example?subject=Game 【t122】&body=t366", url);
        Assert.Contains("Gmail    : cat.lover@gmail.com\nID       : " + SaveData.PublicId + "\nVer      : 1.0\n", url);
    }

    // The local save keeps everything over a restart, plusContinue too
    [Fact] public void SaveLocallyRestartResumes()
    {
        using var d = new Device();
        d.Run(SaveLocallyBody);
        using var again = new Device(d.Home);
        again.Run(SaveLocallyAgain);
    }
    static void SaveLocallyBody()
    {
        House();
        var sd = SaveData.Instance;
        (sd.coin, sd.heartShard, sd.userName, sd.comment) = (4321, 2, "Mike", "hello_cats");
        sd.SetPlusContinue(3);
        sd.AddNewBuilding(139);
        Quit();
    }
    static void SaveLocallyAgain()
    {
        Play.Boot();
        var sd = SaveData.Instance;
        // Every value, plusContinue included, survives the restart.
        Assert.Equal((4321, 2, "Mike", "hello_cats", 3), (sd.coin, sd.heartShard, sd.userName, sd.comment, sd.GetPlusContinue()));
        Assert.Equal(1, sd.GetBuildingPossesionNum(139));
        Play.Do("tap TitleManager.NextScene");
        // The restored coins reach the House header.
        Assert.Contains("coinText=\"4321\"", Play.Do("show HouseHeader"));
    }

    // On pause the server stores the save
    [Fact] public void CloudBackup()
    {
        using var d = new Device();
        d.Run(CloudBackupBody);
    }
    static void CloudBackupBody()
    {
        House();
        var sd = SaveData.Instance;
        (sd.coin, sd.diamond, sd.comment) = (55, 6, "hi");
        sd.AddNewBuilding(139);
        Quit();
        // After Quit the server record holds the save: plain values as strings, and the encoded
        // int, furniture and cat strings equal the local ones.
        var s = Me.Save;
        Assert.Equal(("55", "6", "hi"), (s["coin"], s["diamond"], s["comment"]));
        Assert.Equal((sd.GetAllIntDataString(), sd.GetUserBuildingString(BuildingCategory.Furniture), sd.GetUserCatString()), (s["int_data"], s["furniture"], s["cat"]));
    }

    // A save answered with restore = 1 replaces the local data, is acknowledged, and sends the player to the title
    [Fact] public void RestoreFromServer()
    {
        using var d = new Device();
        d.Run(RestoreFromServerBody);
    }
    static void RestoreFromServerBody()
    {
        House();
        var sd = SaveData.Instance;
        sd.coin = 999;
        // Stores coin 999 on the server before the local data is changed; the 30 frames run before
        // the server record is touched.
        MainManager.Instance.Save(false);
        Play.Do("frames 30");
        // Marks the server record so that the next save is answered with a restore.
        Me.RestorePending = true;
        sd.coin = 1;
        sd.AddNewCat(9);
        // Save(false) leaves the local data as it is even with a restore pending.
        Play.Do("tap MainManager.Save false");   // restore only when asked
        Assert.Equal(1, sd.coin);
        // Save(true) replaces the local data with the server's: coin 999 comes back and cat 9,
        // never saved, is gone.
        Play.Do("tap MainManager.Save true");
        Assert.Equal(999, sd.coin);
        Assert.Null(sd.GetUserCatData(9, 0));
        // The pending flag is cleared, and the player is sent back to the title.
        Assert.False(Me.RestorePending);
        Assert.StartsWith("[Title]", Play.Do("show"));
    }

    // Paying with diamonds for coins (history sent); short of diamonds → the diamond shop, nothing paid; the rules below
    [Fact] public void PayAndGrantItems()
    {
        using var d = new Device();
        d.Run(PayAndGrantItemsBody);
    }
    static void PayAndGrantItemsBody()
    {
        House();
        var sd = SaveData.Instance;
        sd.diamond = 60;
        sd.coin = 0;
        Play.Do("tap CoinShop.Open");
        // With 60 diamonds this pack costs 50, leaving 10, and coins go 0 → 5250.
        Play.Do("tap CoinShopNode[3].Click");   // 5250 coins for 50
        Play.Do("tap CoinShop.Buy");
        Assert.Equal((5250, 10), (sd.coin, sd.diamond));
        var h = Play.Server.History.Last(r => r.Fields["generate_id"] == MainManager.User.GenerateId).Fields;
        // The history row records the pack, its price, the 60 diamonds held before paying, and the
        // coin amounts.
        Assert.Equal(("14", "5250", "1", "50", "60", "0", "5250"), (h["item_category"], h["volume"], h["currency"], h["price"], h["before_use"], h["state01"], h["state02"]));
        // With 10 diamonds the same pack no longer opens the confirm window, and no diamonds are
        // taken.
        Play.Do("tap CoinShopNode[3].Click");
        Assert.Contains("confirmWindow=closed", Play.Do("show CoinShop"));
        Assert.Equal(10, sd.diamond);

        // the rules: no price → false; short → false, nothing paid; a sold cat's record is reused
        Assert.False(BuyManager.BuyItem(BuyManager.Category.Cat, 1, 1));
        // 5251 coins against 5250 held fails. A None currency with price 0 also fails, and coins
        // and hearts stay unchanged.
        Assert.False(BuyManager.BuyItem(BuyManager.Category.Heart, 0, 1, BuyManager.CurrencyType.Coin, 5251));
        Assert.False(BuyManager.BuyItem(BuyManager.Category.Heart, 0, 1, BuyManager.CurrencyType.None, 0));
        Assert.Equal((5250, 10), (sd.coin, sd.heart));
        // Paying exactly the coins held succeeds: coins go to 0 and hearts go 10 → 12, past the
        // cap that offline refill keeps.
        Assert.True(BuyManager.BuyItem(BuyManager.Category.Heart, 0, 2, BuyManager.CurrencyType.Coin, 5250));
        Assert.Equal((0, 12), (sd.coin, sd.heart));
        sd.AddNewCat(5);
        var cat = sd.GetUserCatData(5, 0);
        // The relinquished cat keeps its record in UserCat.data.
        sd.RelinquishCat(cat);
        int count = sd.UserCat.data.Count;
        // Granting the same cat reuses that record, so the list count stays the same and the
        // record's flag is no longer Relinquish.
        BuyManager.AddItem(BuyManager.Category.Cat, 5, 1);
        Assert.Equal(count, sd.UserCat.data.Count);
        Assert.NotEqual((int)UseFlag.Relinquish, cat.useFlag);
    }
}
