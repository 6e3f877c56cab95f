// Ads, attribution, asset bundles, scene changes, windows, popups, notices and UI helpers, run as the Player runs them.
using System.Collections.Generic;
using System.Linq;
using JALNEDOR.Ad;
using UnityEngine;
using Xunit;

public class PlatformTests
{
    static string AdId(int spot) => AdManager.Judge(spot)?.adId?.Id;
    static Server.AdRow Row(int spot, float percent, string id, bool active = true, string lang = "") =>
        new() { active = active, spot = spot, percent = percent, language = lang, adId = new() { android = id, iOS = id } };
    /// <summary>Boots with the server's ad list replaced by rows (the list is put back after the boot).</summary>
    static void BootWithAds(params Server.AdRow[] rows)
    {
        var seed = Play.Server.Seed; var keep = seed.Ads;
        seed.Ads = rows.ToList();
        try { Play.Boot(); } finally { seed.Ads = keep; }
    }
    /// <summary>Changes scene as the game does and lets the change run to its end.</summary>
    static void Go(string scene) { SceneChange.FadeInOut(scene); while (SceneLoader.IsActive) Play.Do("frames 60"); }
    /// <summary>A field as the inspector shows it (read) or sets it (written).</summary>
    static System.Reflection.FieldInfo F(object o, string name) => o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
    static T Field<T>(object o, string name) => (T)F(o, name).GetValue(o);
    /// <summary>The steps the ad test screen logged, newest first (each line: the ad view's type, then the step).</summary>
    static string[] Logged() => Field<UnityEngine.UI.Text>(Play.Get<AdMainSample>(), "_log").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(l => l.Split(" : ")[1]).ToArray();

    /// <summary>Hears the ad events of the AdLauncher it sits beside, as the game's ad components do.</summary>
    public class Probe : AdEventBase
    {
        public readonly List<string> Heard = new();
        public override void OnAdLoaded(params object[] args) => Heard.Add("Loaded");
        public override void OnAdFailedToLoad(params object[] args) => Heard.Add("Failed");
        public override void OnAdOpening(params object[] args) => Heard.Add("Opening");
        public override void OnAdClosed(params object[] args) => Heard.Add("Closed");
        public override void OnAdLeavingApplication(params object[] args) => Heard.Add("Leaving");
        public override void OnAdRewarded(params object[] args) => Heard.Add("Rewarded");
    }

    // The list comes from the server and is cached; a phone that cannot reach the server uses the cache, else the defaults.
    [Fact]
    public void AdList_FetchCacheDefaults()
    {
        string home;
        using (var a = new Device()) { a.Run(AdListFetch); home = a.Home; }
        using (var b = new Device(home)) b.Run(AdListOffline, "http://127.0.0.1:9", "banner-android");
        using (var c = new Device()) c.Run(AdListOffline, "http://127.0.0.1:9", "default-banner");
        // an answer that is not JSON (an error page): the defaults, and the page is not cached
        using var page = ErrorPage();
        using (var e = new Device()) e.Run(AdListOffline, page.Prefixes.First(), "default-banner");
    }
    /// <summary>A web server on this machine that answers every request with an error page (HTTP 200, HTML).</summary>
    static System.Net.HttpListener ErrorPage()
    {
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var page = new System.Net.HttpListener();
        page.Prefixes.Add($"http://127.0.0.1:{port}/");
        page.Start();
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (page.IsListening)
            {
                var c = await page.GetContextAsync();
                c.Response.ContentType = "text/html";
                c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("<html><body>Service Unavailable</body></html>"));
                c.Response.Close();
            }
        });
        return page;
    }
    static void AdListFetch()
    {
        Play.Boot();
        Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);
        Assert.Equal("banner-android", AdId(1));
        Assert.Equal("video-android", AdId(3));
        Assert.Contains("interstitial-android", PlayerPrefs.GetString("AdManager.LastData"));
        Assert.Equal(1, PlayerPrefs.GetInt("JALNEDOR.User.InsertAdvertisingId"));
        Assert.Contains(Play.Server.AdvertisingIds, r => r.Fields["advertisingId"] == AdManager.AdvertisingId);
        Play.Do("quit");
    }
    static void AdListOffline(string url, string banner)
    {
        EngineHost.ServerUrl = url;
        Play.Boot();
        Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);
        Assert.Equal(banner, AdId(1));
        Assert.DoesNotContain("<html>", PlayerPrefs.GetString("AdManager.LastData"));
    }

    // Per spot, inactive rows and rows of another language are skipped; each row wins its percent of what is left.
    [Fact]
    public void Judge_WeightedPerSpot()
    {
        using var d = new Device();
        d.Run(JudgeBody);
    }
    static void JudgeBody()
    {
        // 30 of 100, then 70 of the 70 left: always one of the two, never the skipped rows, never none
        BootWithAds(Row(1, 100, "off", active: false), Row(1, 100, "en", lang: "English"), Row(1, 30, "a", lang: "Japanese"), Row(1, 70, "b"), Row(2, 100, "i"));
        Assert.Equal(new[] { "a", "b" }, Enumerable.Range(0, 200).Select(_ => AdId(1) ?? "none").Distinct().OrderBy(k => k));
        Assert.Equal("i", AdId(2));
        Assert.Null(AdId(3));
    }

    // The banner loads 3 s after it is asked and shows once loaded; the test screen logs every callback, newest first.
    [Fact]
    public void Banner_And_AdTestScreen()
    {
        using var d = new Device();
        d.Run(BannerBody);
    }
    static void BannerBody()
    {
        Play.Boot();
        Play.Do("tap SceneChangeButton.LoadScene AdSample");
        Assert.StartsWith("[AdSample]", Play.Do("show"));
        var probe = Play.Get<AdBanner>().gameObject.AddComponent<Probe>();
        Play.Do("tap AdBanner.ShowAd");
        Assert.Empty(probe.Heard);
        Play.Do("wait 2.2");
        Assert.Equal(new[] { "Loaded", "Opening" }, probe.Heard);
        Play.Do("tap AdBanner.CloseAd");
        Play.Do("wait 3");
        Assert.Equal(new[] { "Loaded", "Opening", "Closed" }, probe.Heard);

        Play.Do("tap AdMainSample.Load");
        Play.Do("tap AdMainSample.Show");
        Play.Do("wait 2");
        Assert.Equal(new[] { "OnAdClosed", "OnAdRewarded", "OnAdOpening", "ShowAd", "OnAdLoaded", "LoadAd" }, Logged());
    }

    // The result interstitial is preloaded, shown behind the loading window, which closes when the ad closes.
    [Fact]
    public void ResultInterstitial()
    {
        using var d = new Device();
        d.Run(ResultInterstitialBody);
    }
    static void ResultInterstitialBody()
    {
        Play.Boot();
        Play.Do("tap SceneChangeButton.LoadScene PuzzleStage");
        Play.Do("tap ResultWindow.ShowResultInterstitial");
        Assert.Contains("loadingWindow=closed", Play.Do("show LoadingWindow"));
        Play.Do("tap ResultWindow.LoadResultInterstitial");
        Play.Do("tap ResultWindow.ShowResultInterstitial");
        Assert.Contains("loadingWindow=open", Play.Do("show LoadingWindow"));
        Play.Do("wait 2.5");
        Assert.Contains("loadingWindow=closed", Play.Do("show LoadingWindow"));

        Go("AdSample");
        Play.Do("tap AdLoading.LoadResultInterstitial");
        Play.Do("tap AdLoading.ShowResultInterstitial");
        Assert.Contains("adloadingObject=shown", Play.Do("show AdLoading"));
        Play.Do("wait 3");
        Assert.Contains("adloadingObject=hidden", Play.Do("show AdLoading"));
        Play.Do("tap AdLoading.ShowResultInterstitial");   // the ad was used up: no second overlay
        Assert.Contains("adloadingObject=hidden", Play.Do("show AdLoading"));
    }

    // A spot the list does not serve never fills: the test screen logs the failure, no interstitial shows.
    [Fact]
    public void SpotWithoutAd_NothingShows()
    {
        using var d = new Device();
        d.Run(NoFillBody);
    }
    static void NoFillBody()
    {
        BootWithAds(Row(1, 100, "banner"));
        Play.Do("tap SceneChangeButton.LoadScene AdSample");
        Play.Do("tap AdMainSample.Load");
        Assert.Equal(new[] { "OnAdFailedToLoad", "LoadAd" }, Logged());
        Play.Do("tap AdLoading.LoadResultInterstitial");
        Play.Do("tap AdLoading.ShowResultInterstitial");
        Assert.Contains("adloadingObject=hidden", Play.Do("show AdLoading"));
    }

    // Launch tracking carries the customer id once the phone has one (the purchase event: BuyDiamonds).
    [Fact]
    public void Attribution()
    {
        string home;
        using (var a = new Device()) { a.Run(AttributionFirst); home = a.Home; }
        using (var b = new Device(home)) b.Run(AttributionAgain);
    }
    static void AttributionFirst()
    {
        Play.Boot();
        Assert.Equal("trackAppLaunch", AppsFlyer.Events.Last());
        Play.Do("quit");
    }
    static void AttributionAgain()
    {
        Play.Boot();
        Assert.Contains("setCustomerUserID " + MainManager.User.GenerateId, AppsFlyer.Events);
        Assert.Equal("trackAppLaunch", AppsFlyer.Events.Last());
    }

    // A video is kept loaded; the reward runs only after the ad's reward callback, once; not ready → no show.
    [Fact]
    public void RewardedVideo()
    {
        using var d = new Device();
        d.Run(RewardedVideoBody);
    }
    static void RewardedVideoBody()
    {
        Play.Boot();
        int early = 0, rewarded = 0;
        Assert.False(MainManager.Instance.VideoReadey());
        MainManager.Instance.ShowVideo(() => early++);
        Play.Do("wait 3");
        Assert.True(MainManager.Instance.VideoReadey());
        MainManager.Instance.ShowVideo(() => rewarded++);
        Play.Do("wait 1");
        Assert.Equal(0, rewarded);
        Play.Do("wait 1.5");
        Assert.Equal((0, 1), (early, rewarded));
        Assert.True(MainManager.Instance.VideoReadey());
    }

    // The sample bundles come from the server stand-in (the code names 203.0.113.10); asked names the bundle lacks give no icon.
    [Fact]
    public void BundleSamples()
    {
        using var d = new Device();
        d.Run(BundleSamplesBody);
    }
    static void BundleSamplesBody()
    {
        Play.Boot();
        Play.Do("tap SceneChangeButton.LoadScene AssetBundleSample");
        var screen = Play.Do("show");
        Assert.Contains(@"AssetBundleManagerSample: _success=""Success : 1"" _failure=""Failure : 0"" _current=""Current : 1"" _all=""All : 1"" _progress=""Progress : 1""", screen);
        Assert.Contains(@"AssetBundleSample: _success=""Success : 1"" _failure=""Failure : 0"" _current=""Current : 1"" _all=""All : 1"" _progress=""Progress : 1""", screen);
        string Icons(MonoBehaviour sample)
        {
            var icon = Field<UnityEngine.UI.Image>(sample, "_icon").transform;
            return string.Join(",", Enumerable.Range(0, icon.parent.childCount).Select(icon.parent.GetChild).Where(t => t != icon && t.GetComponents<UnityEngine.UI.Image>().Length > 0).Select(t => t.name));
        }
        Assert.Equal("Wall,hamster_3_16,hamster_5_23,hamster_1_7,Monster1,Monster2", Icons(Play.Get<AssetBundleManagerSample>()));
        Assert.Equal("Wall,hamster_3_16,hamster_5_23,hamster_1_7,Monster1,Monster2", Icons(Play.Get<AssetBundleSample>()));
        var audio = Play.Get<AssetBundleAudioSample>().GetComponent<AudioSource>();
        Assert.Equal("sound", audio.clip.name);
        Assert.True(audio.isPlaying);

        var bundles = Play.Server.Seed.SampleBundles; var keep = bundles["image1"];
        bundles.Remove("image1");
        try { Go("AssetBundleSample"); } finally { bundles["image1"] = keep; }
        screen = Play.Do("show");
        Assert.Contains(@"AssetBundleManagerSample: _success=""Success : 0"" _failure=""Failure : 1""", screen);
        Assert.Contains(@"AssetBundleSample: _success=""Success : 0"" _failure=""Failure : 0""", screen);
        Assert.Equal("", Icons(Play.Get<AssetBundleManagerSample>()));
    }

    // Each placed cat gets its sprite from the chara_<catNo> bundle; a bundle the server lacks gives the empty sprite.
    [Fact]
    public void CatSpriteBundles()
    {
        using var d = new Device();
        d.Run(CatSpriteBundlesBody);
    }
    static void CatSpriteBundlesBody()
    {
        Play.Boot();
        var sd = SaveData.Instance;
        sd.mainTutorial = (int)MainTutorial.Phase.Finish;
        sd.catCapacityHouse = 2;
        sd.AddNewCat(2);
        foreach (var c in sd.UserCat.data) c.useFlag = 0;
        var numbers = Play.Server.Seed.CatNumbers;
        numbers.Remove(2);
        try { Play.Do("tap TitleManager.NextScene"); } finally { numbers.Insert(1, 2); }
        var cats = EngineHost.SceneObjects().SelectMany(g => g.GetComponents<CatManager>()).Where(c => c.gameObject.activeInHierarchy).ToDictionary(c => c.userCat.catNo);
        Assert.StartsWith("chara_1", cats[1].catSprite.sprite.name);
        Assert.Equal("empty", cats[2].catSprite.sprite.name);
    }

    // The effect covers the screen, the save is written when asked, the scene loads and is uncovered; a change asked while one runs is ignored.
    [Fact]
    public void ChangeScene()
    {
        using var d = new Device();
        d.Run(ChangeSceneBody);
    }
    static void ChangeSceneBody()
    {
        Play.Boot();
        SaveData.Instance.coin = 777;
        var button = Play.Get<SceneChangeButton>();
        button.LoadSceneCurtain("AdSample");
        button.LoadScene("PuzzleStage");
        Play.Do("frames 500");
        var curtain = Object.FindObjectOfType<SceneChangeEffect.SceneChangeEffectCurtain>();
        Assert.True(curtain.gameObject.activeSelf);
        Assert.StartsWith("[Title]", Play.Do("show"));
        while (SceneLoader.IsActive) Play.Do("frames 60");
        Assert.StartsWith("[AdSample]", Play.Do("show"));
        Assert.True(curtain == null);
        Assert.StartsWith("777_", PlayerPrefs.GetString("SaveData.IntDataKey"));

        SaveData.Instance.coin = 778;
        SceneChange.FadeInOut("PuzzleSelect", false);
        Play.Do("frames 500");
        Assert.InRange(Object.FindObjectOfType<SceneChangeEffect.FadeInOut>().GetComponentInChildren<CanvasGroup>().alpha, 0.4f, 0.6f);
        while (SceneLoader.IsActive) Play.Do("frames 60");
        Assert.StartsWith("[PuzzleSelect]", Play.Do("show"));
        Assert.StartsWith("777_", PlayerPrefs.GetString("SaveData.IntDataKey"));

        EscapeManager.GameSetting = true;
        Play.Do("key Escape");
        Assert.StartsWith("[GameSetting]", Play.Do("show"));
        Assert.False(EscapeManager.GameSetting);
    }

    // A dialog animates open and closed with its background; a request while it animates is dropped; auto-close after the set time.
    [Fact]
    public void DialogOpenClose()
    {
        using var d = new Device();
        d.Run(DialogOpenCloseBody);
    }
    static void DialogOpenCloseBody()
    {
        Play.Boot();
        var w = Field<Window>(Play.Get<LoadingWindow>(), "errorWindow");
        var dialog = Field<GameObject>(w, "window");
        var back = Field<UnityEngine.UI.Image>(w, "background");
        int opened = 0, closed = 0;
        w.openCompleteEvent.AddListener(() => opened++);
        w.closeCompleteEvent.AddListener(() => closed++);
        w.Open(Window.AnimType.Scale);
        Play.Do("frames 10");
        w.Close();
        Assert.True(dialog.transform.localScale.x < 1f);
        Play.Do("frames 25");
        Assert.Equal((1, 0), (opened, closed));
        Assert.Equal(1f, dialog.transform.localScale.x, 3);
        Assert.Equal(0.7f, back.color.a, 3);
        w.Close(Window.AnimType.Slide_Up);
        Play.Do("frames 10");
        w.OpenOrClose();
        Play.Do("frames 25");
        Assert.Equal((1, 1), (opened, closed));
        Assert.False(dialog.activeSelf || back.gameObject.activeSelf);
        Assert.Contains("errorWindow=closed", Play.Do("show LoadingWindow"));
        dialog.SetActive(true);                           // shown by other code, not through the window: the toggle closes it
        w.OpenOrClose();
        Play.Do("frames 25");
        Assert.False(dialog.activeSelf);
        w.SetAutoCloseTime(2f);
        Play.Do("tap LoadingWindow.OpenError");
        Assert.Contains("errorWindow=open", Play.Do("show LoadingWindow"));
        Play.Do("wait 1.2");
        Assert.Contains("errorWindow=closed", Play.Do("show LoadingWindow"));

        var go = new GameObject("Dialog");
        new GameObject("Frame").transform.SetParent(go.transform);
        new GameObject("Back Filter").transform.SetParent(go.transform);
        go.SetActive(false);
        var dlg = go.AddComponent<DialogOpenClose>();
        dlg.Open();
        Assert.True(go.activeSelf);
        dlg.Close();
        Play.Do("frames 20");
        dlg.Tap();
        Play.Do("frames 15");
        Assert.False(go.activeSelf);
    }

    // Loading, error, received items "xN" and pad points pop up over any scene that has them, silently nowhere else.
    [Fact]
    public void GlobalPopups()
    {
        using var d = new Device();
        d.Run(GlobalPopupsBody);
    }
    static void GlobalPopupsBody()
    {
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        Play.Do("tap LoadingWindow.OpenLoad");
        Assert.Contains("loadingWindow=open", Play.Do("show LoadingWindow"));
        Play.Do("tap LoadingWindow.CloseLoad");
        Assert.Contains("loadingWindow=closed", Play.Do("show LoadingWindow"));
        Play.Do("tap GetPadPointWindow.Open 3");
        Assert.Contains(@"GetPadPointWindow: window=open text=""3t63""", Play.Do("show"));

        var get = Play.Get<GetWindow>();
        get.Open(new BuyManager.Item(BuyManager.Category.Coin, 0, 100), new BuyManager.Item(BuyManager.Category.Diamond, 0, 3));
        Assert.Equal(new[] { "x100", "x3" }, Nodes());
        get.Open(new BuyManager.Item(BuyManager.Category.Heart, 0, 1));
        Assert.Equal(new[] { "x1" }, Nodes());
        Assert.Contains("window=open", Play.Do("show GetWindow"));
        Play.Do("tap GetWindow.Close");
        Assert.Contains("window=closed", Play.Do("show GetWindow"));

        var node = Object.Instantiate(Resources.Load<ItemNode>("ItemNode"));
        F(node, "itemId").SetValue(node, 1);
        Play.Do("frames 1");
        Assert.True(Field<GameObject>(node, "priceObject").activeSelf);
        Assert.Equal(BuyManager.GetPrice(BuyManager.Category.Building, 1).ToString(), Field<UnityEngine.UI.Text>(node, "priceText").text);
        SaveData.Instance.AddNewBuilding(1);
        Play.Do("frames 1");
        Assert.False(Field<GameObject>(node, "priceObject").activeSelf);
        Assert.Equal("1", Field<UnityEngine.UI.Text>(node, "possesionText").text);

        Go("AdSample");
        LoadingWindow.OpenLoad();
        LoadingWindow.OpenError();
        GetPadPointWindow.Open(1);
    }
    static string[] Nodes() => EngineHost.SceneObjects().SelectMany(g => g.GetComponents<GetNode>()).Where(n => n.gameObject.activeSelf)
        .Select(n => Field<UnityEngine.UI.Text>(n, "volumeText").text).ToArray();

    // A badge count is kept in PlayerPrefs and shown (flag and number); the All badge shows the sum; a badge shown again shows the kept count.
    [Fact]
    public void NoticeBadges()
    {
        using var d = new Device();
        d.Run(NoticeBadgesBody);
    }
    static void NoticeBadgesBody()
    {
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        UINotice Badge(UINoticeType t) => EngineHost.SceneObjects().SelectMany(g => g.GetComponents<UINotice>()).First(n => n.name == "Notice" + t);
        bool Flag(UINoticeType t) => Field<UnityEngine.UI.Image>(Badge(t), "_flag").gameObject.activeSelf;
        string Count(UINoticeType t) => Field<UnityEngine.UI.Text>(Badge(t), "_count").text;
        var second = Object.Instantiate(Badge(UINoticeType.GrowthBaby));   // a second badge of one kind (a window's), not in the total
        F(second, "_allCount").SetValue(second, false);
        UINotice.SetNotice(UINoticeType.GrowthBaby, true);
        UINotice.SetNotice(UINoticeType.FinishCoupling, 3);
        Assert.Equal(("1", true), (Field<UnityEngine.UI.Text>(second, "_count").text, Field<UnityEngine.UI.Image>(second, "_flag").gameObject.activeSelf));
        Assert.Equal(3, PlayerPrefs.GetInt("UINotice.NoticeStatus.Key.FinishCoupling"));
        Assert.Equal(("1", true, "3", true), (Count(UINoticeType.GrowthBaby), Flag(UINoticeType.GrowthBaby), Count(UINoticeType.FinishCoupling), Flag(UINoticeType.FinishCoupling)));
        Assert.Equal("4", Count(UINoticeType.All));
        Assert.False(Flag(UINoticeType.Achieve));

        UINotice.SetNoticeMinusOne(UINoticeType.GrowthBaby);
        UINotice.SetNoticeMinusOne(UINoticeType.GrowthBaby);
        Assert.Equal((0, "0", false), (UINotice.GetNotice(UINoticeType.GrowthBaby), Count(UINoticeType.GrowthBaby), Flag(UINoticeType.GrowthBaby)));
        Assert.Equal("3", Count(UINoticeType.All));

        PlayerPrefs.SetInt("UINotice.NoticeStatus.Key.UnreadNews", 2);
        Badge(UINoticeType.UnreadNews).gameObject.SetActive(false);
        Badge(UINoticeType.UnreadNews).gameObject.SetActive(true);
        Assert.Equal(("2", true, "5"), (Count(UINoticeType.UnreadNews), Flag(UINoticeType.UnreadNews), Count(UINoticeType.All)));
    }

    // A button clicks only when the finger moved less than 40 px; input blockers (the follower: the stroke gauge); animation hooks.
    [Fact]
    public void UiHelpers()
    {
        using var d = new Device();
        d.Run(UiHelpersBody);
    }
    static void UiHelpersBody()
    {
        Play.Boot();
        var button = Object.Instantiate(Resources.Load<ButtonRectSet>("Button"));
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        void Press(int x2)
        {
            Play.Do("touch 100 100");
            button.OnPointerDown(new UnityEngine.EventSystems.PointerEventData());
            Play.Do("touch " + x2 + " 100");
            Play.Do("release");
        }
        Press(130);
        Assert.Equal(1, clicks);
        Press(150);
        Assert.Equal(1, clicks);

        var changer = Object.Instantiate(Resources.Load<RaycastTargetChanger>("Blocker"));
        var graphics = new UnityEngine.UI.Graphic[] { Object.Instantiate(Resources.Load<UnityEngine.UI.Image>("Image"), changer.transform), Object.Instantiate(Resources.Load<UnityEngine.UI.Text>("Text"), changer.transform) };
        F(changer, "graphics").SetValue(changer, graphics);
        changer.Disable();
        Assert.All(graphics, g => Assert.False(g.raycastTarget));
        changer.Enable();
        Assert.All(graphics, g => Assert.True(g.raycastTarget));

        var hook = Object.Instantiate(Resources.Load<AnimationEvent>("Anim"));
        int fired = 0;
        hook.animationEvent.AddListener(() => fired++);
        hook.Action();
        Assert.Equal(1, fired);
    }
}
