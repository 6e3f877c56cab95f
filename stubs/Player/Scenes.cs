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
    static O Empty => new O("EmptyCollision", true, typeof(EmptyCollision), typeof(BoxCollider)) { Fields = { ["size"] = new Vector3(100, 100, 1), ["position"] = new Vector3(0, 0, 50) } };
    static O Escape(string scene) => new O(typeof(EscapeManager)) { Fields = { ["sceneName"] = scene } };

    internal static void Register()
    {
        // 固定の添字で使われる配列の長さ（プレハブにあった数）
        EngineHost.ArrayLengths["PuzzleSelectStageGroup.stageNodes"] = 100;

        EngineHost.AddScene("Main", new O("MainManager", true, typeof(MainManager), typeof(SaveData)));
        EngineHost.AddScene("Title", With(new O(typeof(TitleManager)), new O(typeof(GeneralController)), new O(typeof(MarketInduction)),
            new O(typeof(IncentiveManager2)), new O(typeof(AppsFlyerCustom)), new O(typeof(TakeoverTransferWindow)), new O(typeof(SceneChangeButton))));
        EngineHost.AddScene("House", With(new O(typeof(HouseManager)), new O(typeof(HouseHeader)), new O(typeof(HouseFooter)), new O(typeof(HouseMenuWindow)),
            new O(typeof(TouchManager)), Empty, new O(typeof(RouletteManager)), new O(typeof(LimitedCatWindow)), new O(typeof(AchieveManager)),
            new O(typeof(SettingWindow)), new O(typeof(TakeoverRegisterWindow)), new O(typeof(FeedBackManager)), new O(typeof(RateDialog)),
            new O(typeof(LifeRecoveryWindow)), new O(typeof(InventoryWindow)), new O(typeof(StorageWindow)), new O(typeof(CollectionWindow)),
            new O(typeof(CoinShop)), new O(typeof(DiamondShop)), new O(typeof(SelectBack))));
        EngineHost.AddScene("Studio", With(new O(typeof(StudioManager)), new O(typeof(StudioFooter)), new O(typeof(StudioScreenShotManager)),
            new O(typeof(TouchManager)), Empty, new O(typeof(InventoryWindow)), new O(typeof(StorageWindow)), new O(typeof(SelectBack)), Escape("House")));
        EngineHost.AddScene("PuzzleSelect", With(new O(typeof(PuzzleSelectManager)), new O(typeof(PuzzleStageSelectFooter)), Escape("House")));
        EngineHost.AddScene("PuzzleStage", With(new O(typeof(ResultWindow)), new O(typeof(SecondRateDialog))));
        EngineHost.AddScene("ContestSelect", With(new O(typeof(ContestSelectManager)), Escape("House")));
        EngineHost.AddScene("ContestStage", With(new O(typeof(ContestStageManager)), new O(typeof(TouchManager)), Empty));
        EngineHost.AddScene("GameSetting", With());
        EngineHost.AddScene("StageSelect", With());
        EngineHost.AddScene("AdSample", new O(typeof(AdMainSample)), new O(typeof(AdBanner)));
        EngineHost.AddScene("AssetBundleSample", new O(typeof(AssetBundleManagerSample)), new O(typeof(AssetBundleSample)), new O(typeof(AssetBundleAudioSample)));
    }
}
