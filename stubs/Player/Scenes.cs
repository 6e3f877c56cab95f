// Stand-in for the Unity player: the build's scene list. The scenes and prefabs are missing; each scene here holds
// its root objects (the managers and windows the scene's code runs), and the engine fills their null references
// with placeholders. Index 0 is the boot scene.
using System;
using UnityEngine;
using O = UnityEngine.SceneObject;

static class Scenes
{
    static O[] Common => new[] { new O(typeof(LoadingWindow)), new O(typeof(GetPadPointWindow)), new O(typeof(ShareResultWindow)), new O(typeof(UINoticeSupporter)) };
    static O[] With(params O[] own) { var all = new O[own.Length + 4]; own.CopyTo(all, 0); Common.CopyTo(all, own.Length); return all; }
    // 画面全体の当たり判定（何もない所へのタッチ）、猫と家具より奥
    static O Empty => new O("EmptyCollision", true, typeof(EmptyCollision), typeof(BoxCollider)) { Fields = { ["size"] = new Vector3(720, 1280, 1), ["position"] = new Vector3(0, 0, 50) } };
    // インスペクターで登録されていたイベント
    static UnityEngine.Events.UnityEvent On(Action call) { var e = new UnityEngine.Events.UnityEvent(); e.AddListener(() => call()); return e; }
    // 部屋の家具のひな形（タッチを受ける当たり判定付き、置いた位置を保存する）
    static O Building(bool house) => new O("Building", false, typeof(FurnitureManager), typeof(StationaryMove), typeof(BoxCollider)) { Parent = "Room", Fields = { ["isHouse"] = house, ["posUpdateFlag"] = true, ["size"] = new Vector3(100, 100, 1) } };
    static O Escape(string scene) => new O(typeof(EscapeManager)) { Fields = { ["sceneName"] = scene } };
    // 広告の部品: 同じオブジェクトの AdLauncher がサーバーの広告枠 (1 バナー, 2 インタースティシャル, 3 動画) を読む
    static O Ad(Type t, int spot) => new O(t.Name, true, t, typeof(JALNEDOR.Ad.AdLauncher)) { Fields = { ["_spot"] = spot } };
    // 通知バッジ (ボタンの上の新着マーク): All はほかのバッジの合計
    static O Notice(UINoticeType t) => new O("Notice" + t, true, typeof(UINotice)) { Fields = { ["_uiNoticeType"] = t, ["_allCount"] = t != UINoticeType.All } };

    /// <summary>
    /// Unlike a Unity build, which loads each scene from a saved scene asset with its prefabs and
    /// inspector values, every scene here is rebuilt from these lists on load. Only the values
    /// named in Fields, ArrayLengths and PartFields are set; any other value a scene asset would
    /// hold takes whatever EngineHost gives it.
    /// </summary>
    internal static void Register()
    {
        // 固定の添字で使われる配列の長さ（プレハブにあった数）
        EngineHost.ArrayLengths["PuzzleSelectStageGroup.stageNodes"] = 100;
        foreach (var pair in new[] { "couplingCatImages", "couplingNameTexts", "couplingLevelTexts", "confirmCatImages", "completeCatImages" })
            EngineHost.ArrayLengths["CouplingWindow." + pair] = 2;
        // 交配ウィンドウと猫一覧のプレハブにある自前の一覧テンプレート
        foreach (var node in new[] { "CouplingWindow.typeNodeBase", "CouplingWindow.catIdentityNodeBase", "CatVisualDictionaryWindow.catTypeNodeBase", "CatVisualDictionaryWindow.catIdentityNodeBase" })
            EngineHost.PartFields[node] = new() { ["active"] = false };
        // 家具のアニメーション親（遊ぶ猫が入る）はプレハブで表示されている
        EngineHost.PartFields["FurnitureManager.animationParent"] = new() { ["active"] = true };
        // プレハブで表示されていた部品、開く時にアニメーションするウィンドウ
        foreach (var part in new[] { "PuzzleSelectStageNode.starObject", "PuzzleSelectManager.jumpObject", "PuzzleSelectManager.jumpButton", "ResultWindow.nextButtonObject", "ResultWindow.dropCloseButtonObject", "RouletteManager.rouletteButtonObject", "RouletteManager.board" })
            EngineHost.PartFields[part] = new() { ["active"] = true };
        EngineHost.PartFields["ResultWindow.resultWindow"] = new() { ["openAnimType"] = Window.AnimType.Scale };
        foreach (var w in new[] { "catCharmWindow", "friendCharmWindow", "toyCharmWindow", "backCharmWindow", "totalWindow" })
            EngineHost.PartFields["ContestStageResultWindow." + w] = new() { ["openAnimType"] = Window.AnimType.Scale, ["closeAnimType"] = Window.AnimType.Scale };
        EngineHost.ArrayLengths["InventoryWindow.needMoneyTexts"] = EngineHost.ArrayLengths["InventoryWindow.buyConfirmMoneyTexts"] = 4;
        // おもちゃ磨きの素材枠: 5 枠、魅力・星・属性の表示は無い
        EngineHost.ArrayLengths["ToyPolishWindow.selectToyNodes"] = 5;
        EngineHost.PartFields["ToyPolishWindow.selectToyNodes"] = new() { ["charmText"] = null, ["starObjects"] = null, ["elementImage"] = null };

        // SaveData の初期値 (新しくインストールした時の持ち物): チュートリアルのショップで買う分のコインと星
        EngineHost.AddScene("Main", new O("MainManager", true, typeof(MainManager), typeof(SaveData), typeof(AdVideo), typeof(JALNEDOR.Ad.AdLauncher)) { Fields = { ["_spot"] = 3, ["coin"] = 4000, ["puzzleStar"] = 20 } });
        EngineHost.AddScene("Title", With(new O(typeof(TitleManager)), new O(typeof(ExitDialog)), new O(typeof(GeneralController)), new O(typeof(MarketInduction)),
            new O(typeof(IncentiveManager2)), new O(typeof(AppsFlyerCustom)), new O(typeof(TakeoverTransferWindow)), new O(typeof(SceneChangeButton))));
        EngineHost.AddScene("House", With(new O(typeof(HouseManager)), new O(typeof(HouseHeader)), new O(typeof(HouseFooter)), new O(typeof(HouseMenuWindow)),
            new O(typeof(TouchManager)), Empty, new O(typeof(RouletteManager)), new O(typeof(LimitedCatWindow)), new O(typeof(AchieveManager)),
            new O(typeof(SettingWindow)), new O(typeof(TakeoverRegisterWindow)), new O(typeof(FeedBackManager)), new O(typeof(RateDialog)),
            new O(typeof(LifeRecoveryWindow)), new O(typeof(InventoryWindow)), new O(typeof(StorageWindow)), new O(typeof(CollectionWindow)),
            new O(typeof(CoinShop)), new O(typeof(DiamondShop)), new O(typeof(LackWindow)), new O(typeof(SelectBack)),
            // なでるゲージ: 画面 (Canvas) の上で、なでている猫に追従する
            new O("Canvas", true, typeof(Canvas)), new O("CatStrokeGauge", true, typeof(CatStrokeGauge), typeof(FollowObject)) { Parent = "Canvas" },
            new O(typeof(CatVisualDictionaryWindow)), new O(typeof(CouplingWindow)),
            new O(typeof(CatSaleWindow)) { Fields = { ["finishAction"] = On(() => UnityEngine.Object.FindObjectOfType<CouplingWindow>().SetName()) } },
            new O(typeof(CatPutAwayWindow)) { Fields = { ["finishAction"] = On(() => UnityEngine.Object.FindObjectOfType<CouplingWindow>().Placement()) } },
            new O(typeof(CatLimitWindow)) { Fields = { ["buyCompleteEvent"] = On(() => UnityEngine.Object.FindObjectOfType<CatPutAwayWindow>().UpgradeLimit()) } },
            new O(typeof(CatSizeWindow)), new O(typeof(CatStatusWindow)), new O(typeof(CatNameInputWindow)), new O(typeof(CatCharmUpWindow)), new O(typeof(HelpWindow)),
            // ログインボーナスの日ごとの報酬 (コード上に値の手がかりは無い): コイン, ハート, ハートの欠片, ダイヤ
            new O(typeof(LoginBonusWindow)) { Fields = { ["bonusItems"] = new[] { "14_0_100", "5_0_1", "14_0_200", "20_0_1", "14_0_300", "5_0_2", "2_0_1" } } },
            new O(typeof(SupportRewardWindow)), new O(typeof(NewsManager)), new O(typeof(ProfileWindow)), new O(typeof(FriendWindow)), new O(typeof(UserNameInputWindow)),
            new O(typeof(BadgeChangeWindow)) { Fields = { ["changeAction"] = On(() => UnityEngine.Object.FindObjectOfType<ProfileWindow>().UpdateSelectBadge()) } }, new O(typeof(MainTutorial)), new O(typeof(GetWindow)),
            Notice(UINoticeType.GrowthBaby), Notice(UINoticeType.FinishCoupling), Notice(UINoticeType.Achieve), Notice(UINoticeType.UnreadNews), Notice(UINoticeType.UnapprovedFriend), Notice(UINoticeType.All),
            new O("Room", true, typeof(CreateFurniture)), Building(true), new O(typeof(ToyPolishWindow)),
            // 猫のひな形: 家具と同じ部屋に置かれ、なでるための当たり判定を持つ
            new O("catBase", false, typeof(HouseCatManager)) { Parent = "Room", Fields = { ["size"] = new Vector3(100, 100, 1) } },
            // 猫と家具の触れ合い判定（猫が近くのおもちゃで遊ぶ）
            new O("catTrigger", true, typeof(CollisionCheck), typeof(BoxCollider2D)) { Parent = "catBase", Fields = { ["furniture"] = null, ["size"] = new Vector2(100, 100), ["isTrigger"] = true } },
            new O("buildingTrigger", true, typeof(CollisionCheck), typeof(BoxCollider2D)) { Parent = "Building", Fields = { ["cat"] = null, ["size"] = new Vector2(100, 100), ["isTrigger"] = true } }));
        EngineHost.AddScene("Studio", With(new O(typeof(StudioManager)), new O(typeof(StudioFooter)), new O(typeof(StudioScreenShotManager)),
            new O(typeof(TouchManager)), Empty, new O(typeof(InventoryWindow)), new O(typeof(StorageWindow)), new O(typeof(SelectBack)), Escape("House"), new O(typeof(StudioTutorial)),
            new O(typeof(LackWindow)), new O("Room", true, typeof(CreateFurniture)) { Fields = { ["useFlag"] = UseFlag.Studio } }, Building(false),
            new O(typeof(CatVisualDictionaryWindow)), new O(typeof(CatStatusWindow)), new O(typeof(CatSizeWindow)), new O(typeof(CatLimitWindow)), new O(typeof(HelpWindow))));
        EngineHost.AddScene("PuzzleSelect", With(new O(typeof(PuzzleSelectManager)), new O(typeof(PuzzleStageSelectFooter)), Escape("House"), new O(typeof(MainTutorial)),
            new O(typeof(PuzzleSelectReadyWindow)), new O(typeof(LackWindow)), new O(typeof(LifeRecoveryWindow)) { Fields = { ["type"] = LifeRecoveryWindow.Type.Heart } }, new O(typeof(DiamondShop))));
        EngineHost.AddScene("PuzzleStage", With(Ad(typeof(ResultWindow), 2), new O(typeof(SecondRateDialog)), new O(typeof(MainTutorial)), new O(typeof(PuzzleBoard)),
            new O(typeof(RateDialog)), new O(typeof(CatSaleWindow))));
        EngineHost.AddScene("ContestSelect", With(new O(typeof(ContestSelectManager)), Escape("House"), new O(typeof(ContestTutorial))));
        EngineHost.AddScene("ContestStage", With(new O(typeof(ContestStageManager)), new O(typeof(TouchManager)), Empty, new O(typeof(ContestTutorial)),
            new O(typeof(ContestStageThemeWindow)), Ad(typeof(ContestStageResultWindow), 2), new O(typeof(CatVisualDictionaryWindow)), new O(typeof(StorageWindow)),
            new O(typeof(SelectBack)), new O(typeof(HelpWindow)), new O(typeof(CatStatusWindow)), new O(typeof(CatSizeWindow)),
            // おすすめ配置のおもちゃを置く範囲 (部屋の見える所: 猫を置く範囲と同じ)
            new O("Room", true, typeof(CreateFurniture)) { Fields = { ["isContest"] = true, ["leftTopLimit"] = new Vector2(-200, 0), ["rightBottomLimit"] = new Vector2(200, -300) } },
            new O("Building", false, typeof(FurnitureManager), typeof(StationaryMove), typeof(BoxCollider)) { Parent = "Room", Fields = { ["isContest"] = true, ["size"] = new Vector3(100, 100, 1) } }));
        EngineHost.AddScene("GameSetting", With());
        EngineHost.AddScene("StageSelect", With());
        EngineHost.AddScene("AdSample", Ad(typeof(AdMainSample), 3), Ad(typeof(AdBanner), 1), Ad(typeof(AdLoading), 2));
        EngineHost.AddScene("AssetBundleSample", new O(typeof(AssetBundleManagerSample)), new O(typeof(AssetBundleSample)), new O(typeof(AssetBundleAudioSample)));
    }
}
