// Coin and diamond shops, lack and recovery windows, limited cat, roulette.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Every test body calls this first so it starts from the same place: the game is booted, the
    /// title scene is left and tutorial step 1 is set, so later taps reach the House screen.
    /// </summary>
    static void House()
    {
        Play.Boot();
        Play.Do("tap TitleManager.NextScene");
        Play.Do("tap MainTutorial.SetData 1 false");
    }

    /// <summary>
    /// Tests write balances straight into these fields to set up each case, and read them back to
    /// check what a purchase took or gave.
    /// </summary>
    static SaveData SD => SaveData.Instance;
    /// <summary>
    /// This is a plain substring match on the show output, so several fields in one part must
    /// appear next to each other and in the printed order. For example, "confirmWindow=closed
    /// resultWindow=open" only matches if the two fields are adjacent.
    /// </summary>
    static bool Has(string type, string part) => Play.Do("show " + type).Contains(part);

    /// <summary>This user's history rows of one category, as the server stand-in stored them.</summary>
    static List<Dictionary<string, string>> Hst(int category) => Play.Server.History.Select(r => r.Fields)
        .Where(f => f["generate_id"] == MainManager.User.GenerateId && f["item_category"] == category.ToString()).ToList();

    /// <summary>
    /// Each fact creates its own Device and runs its static body inside it. The using statement
    /// disposes the device when the test ends, even if an assertion fails.
    /// </summary>
    [Fact] public void BuyCoinsWithDiamonds() { using var d = new Device(); d.Run(BuyCoinsWithDiamondsBody); }
    static void BuyCoinsWithDiamondsBody()
    {
        House();
        // With 30 diamonds the 25-diamond pack is affordable and leaves 5. That is below the
        // 50-diamond price tried at the end.
        SD.diamond = 30;
        int coin = SD.coin;
        Play.Do("tap CoinShop.Open");
        Assert.Contains("volumeText=\"x135000\" priceText=\"1000\"", Play.Do("show CoinShopNode"));
        Play.Do("tap CoinShopNode[2].Click");                       // 2500 coins for 25 diamonds
        Assert.True(Has("CoinShop", "confirmWindow=open"));
        Play.Do("tap CoinShop.Buy");
        // The tuple compares both balances at once: coins rise by exactly 2500 and diamonds fall
        // from 30 to 5.
        Assert.Equal((coin + 2500, 5), (SD.coin, SD.diamond));
        Assert.True(Has("CoinShop", "confirmWindow=closed resultWindow=open"));
        // Single also asserts that this user has exactly one coin history row. before_use records
        // the diamond balance held before paying, 30.
        var h = Hst((int)BuyManager.Category.Coin).Single();
        Assert.Equal(("2500", "25", "30"), (h["volume"], h["price"], h["before_use"]));
        Play.Do("tap CoinShopNode[3].Click");                       // 50 diamonds: too dear, the diamond shop opens
        Assert.True(Has("DiamondShop", "listWindow=open"));
        // The refused purchase only opens the diamond shop; the balance stays at 5.
        Assert.Equal(5, SD.diamond);
    }

    [Fact] public void LoadAndOpenDiamondShop() { using var d = new Device(); d.Run(LoadAndOpenDiamondShopBody); }
    static void LoadAndOpenDiamondShopBody()
    {
        var products = Play.Server.Seed.Products;
        // The seed is shared server data. It is saved first and restored in the finally block, so
        // later tests see the products even when an assertion here throws.
        Play.Server.Seed.Products = new();                          // the store knows no product: loading fails
        try
        {
            House();
            Play.Do("tap DiamondShop.Open");                        // not loaded: a new load, which fails
            Assert.True(Has("LoadingWindow", "loadingWindow=closed errorWindow=open"));
            Assert.True(Has("DiamondShop", "listWindow=closed"));
            // Restoring the products before the second tap lets that Open start a fresh load that
            // succeeds.
            Play.Server.Seed.Products = products;
            Play.Do("tap DiamondShop.Open");
            Assert.True(Has("DiamondShop", "listWindow=open"));
            var nodes = Play.Do("show DiamondShopNode");
            // Store prices are shown with the yen sign and a thousands separator, as in "¥1,200".
            Assert.Contains("volumeText=\"x10\" priceText=\"¥120\"", nodes);
            Assert.Contains("volumeText=\"x120\" priceText=\"¥1,200\"", nodes);
        }
        finally { Play.Server.Seed.Products = products; }
    }

    [Fact] public void BuyDiamonds() { using var d = new Device(); d.Run(BuyDiamondsBody); }
    static void BuyDiamondsBody()
    {
        House();
        int diamond = SD.diamond;
        // TestPaid is not set yet, so the store fails the payment. The balance stays the same and
        // the server gets no purchase row for this user.
        Play.Do("tap DiamondShopNode[1].Click");                    // unpaid: the error window
        Assert.True(Has("LoadingWindow", "errorWindow=open"));
        Assert.Equal(diamond, SD.diamond);
        Assert.DoesNotContain(Play.Server.Purchases, r => r.Fields["generate_id"] == MainManager.User.GenerateId);

        // This is a static flag. Once set, later store purchases in this run are paid.
        UnityEngine.Purchasing.StandardPurchasingModule.TestPaid = true;
        Play.Do("tap DiamondShopNode[1].Click");                    // 10 diamonds for 120 yen
        Assert.Equal(diamond + 10, SD.diamond);
        Assert.True(Has("DiamondShop", "resultWindow=open"));
        Assert.Contains("trackRichEvent af_purchase af_currency=JPY,af_revenue=120,af_quantity=1", AppsFlyer.Events);   // Reported in yen
        // The test picks the node whose product gives 55 diamonds. The ?. skips nodes without a
        // product, and Click is then called twice without waiting.
        var node = UnityEngine.Object.FindObjectsOfType<DiamondShopNode>().First(x => x.productDto?.volume == 55);   // a second tap while one purchase runs is refused
        node.Click();
        node.Click();
        // Sixty frames give the running purchase time to finish before the balance is read.
        Play.Do("frames 60");
        // The paid taps add 10 and then 55. The second of the double clicks added nothing.
        Assert.Equal(diamond + 10 + 55, SD.diamond);
        // Exactly two purchase rows exist: the unpaid tap made none, and the double click made
        // one.
        Assert.Equal(2, Play.Server.Purchases.Count(r => r.Fields["generate_id"] == MainManager.User.GenerateId));
    }

    [Fact] public void LackWindow() { using var d = new Device(); d.Run(LackWindowBody); }
    static void LackWindowBody()
    {
        House();
        SD.coin = 5; SD.diamond = 5; SD.padPoint = 5;
        var lack = Play.Get<LackWindow>();
        // Balances equal to the needs are enough: nothing is short, the call returns false and the
        // window stays closed.
        Assert.False(lack.CheckCurrency(5, 5, 5, 0));
        Assert.True(Has("LackWindow", "lackWindow=closed"));
        // Coin 6 against 5 and pad point 6 against 5 are short, diamond 5 against 5 is not. The
        // result shows that a hidden cover marks a short currency.
        Assert.True(lack.CheckCurrency(6, 5, 6));                   // coin and pad point short
        Assert.True(Has("LackWindow", "lackWindow=open coinCover=hidden diamondCover=shown padPointCover=hidden stageStarCover=shown"));
        // Passing a currency type marks only that currency as short, so only its cover is hidden.
        Assert.True(lack.CheckCurrency(BuyManager.CurrencyType.Diamond));
        Assert.True(Has("LackWindow", "coinCover=shown diamondCover=hidden padPointCover=shown"));
        // The lack window's buttons lead on to the matching shop's list.
        Play.Do("tap LackWindow.OpenCoinShop");
        Assert.True(Has("CoinShop", "listWindow=open"));
        Play.Do("tap LackWindow.OpenDiamondShop");
        Assert.True(Has("DiamondShop", "listWindow=open"));
    }

    [Fact] public void BuyLifeOrHearts() { using var d = new Device(); d.Run(BuyLifeOrHeartsBody); }
    static void BuyLifeOrHeartsBody()
    {
        House();
        SD.diamond = 30;
        int life = SD.life;
        Play.Do("tap LifeRecoveryWindow.Open");
        // Node 1 sells 40 life for 18 diamonds, so 30 leaves 12.
        Play.Do("tap StrokeLifeNode[1].Click");                     // 40 life for 18 diamonds
        Play.Do("tap LifeRecoveryWindow.BuyDiamond");
        Assert.Equal((life + 40, 12), (SD.life, SD.diamond));
        // The result window shows the life count before and after the purchase.
        Assert.True(Has("LifeRecoveryWindow", $"confirmWindow=closed saleVolumeText=\"x40\" diamondPriceText=\"18\" resultWindow=open beforeText=\"{life}\" afterText=\"{life + 40}\""));
        // The life purchase is logged under the StorokeLife category with its volume.
        Assert.Equal("40", Hst((int)BuyManager.Category.StorokeLife).Single()["volume"]);
        Play.Do("tap StrokeLifeNode[1].Click");                     // 18 > 12: the lack window, nothing bought
        Play.Do("tap LifeRecoveryWindow.BuyDiamond");
        // The lack window opens with only the diamond cover hidden, and neither life nor diamonds
        // change.
        Assert.True(Has("LackWindow", "lackWindow=open coinCover=shown diamondCover=hidden"));
        Assert.Equal((life + 40, 12), (SD.life, SD.diamond));

        // On the puzzle select screen the same window sells hearts instead of life, read from
        // SD.heart.
        Play.Do("tap HouseFooter.ClickPuzzleStageSelect");          // the heart window of the puzzle select
        SD.diamond = 20;
        int heart = SD.heart;
        Play.Do("tap LifeRecoveryWindow.Open");
        Assert.True(Has("LifeRecoveryWindow", $"currentText=\"{heart}\" diamondText=\"20\""));
        Play.Do("tap StrokeLifeNode[0].Click");                     // 10 hearts for 20 diamonds
        Play.Do("tap LifeRecoveryWindow.BuyDiamond");
        // Node 0 costs 20 diamonds, so the balance reaches exactly 0.
        Assert.Equal((heart + 10, 0), (SD.heart, SD.diamond));
    }

    [Fact] public void HeartsFromShards() { using var d = new Device(); d.Run(HeartsFromShardsBody); }
    static void HeartsFromShardsBody()
    {
        House();
        SD.heartShard = 25;
        int heart = SD.heart;
        Play.Do("tap LifeRecoveryWindow.OpenHeartShard");
        // Taking one off at zero keeps the chosen count at 0, so the recovery does nothing and the
        // result window stays closed.
        Play.Do("tap LifeRecoveryWindow.ClickAdd -1");              // none chosen: nothing to take off, nothing to recover
        Play.Do("tap LifeRecoveryWindow.RecoveryHeart");
        Assert.Equal((heart, 25), (SD.heart, SD.heartShard));
        Assert.True(Has("LifeRecoveryWindow", "heartShardUseText=\"0/25\" heartShardResultWindow=closed"));
        // 2 hearts use 20 of the 25 shards, leaving 5, so 10 shards make one heart. The third tap
        // finds no third heart's worth and adds nothing.
        for (int i = 0; i < 3; i++) Play.Do("tap LifeRecoveryWindow.ClickAdd 1");   // 25 shards make 2 hearts at most
        Play.Do("tap LifeRecoveryWindow.RecoveryHeart");
        Assert.Equal((heart + 2, 5), (SD.heart, SD.heartShard));
        // After recovering, the use text resets its count to 0 and shows the new total of 5
        // shards.
        Assert.True(Has("LifeRecoveryWindow", $"heartShardUseText=\"0/5\" heartShardResultWindow=open heartShardResultBeforeText=\"{heart}\" heartShardResultAfterText=\"{heart + 2}\""));
    }

    [Fact] public void LimitedCatOffer() { using var d = new Device(); d.Run(LimitedCatOfferBody); }
    static void LimitedCatOfferBody()
    {
        // The offer object lives in the shared seed, so its cat number is put back in the finally
        // block.
        var offer = Play.Server.Seed.LimitedCats[0];
        int catNo = offer.cat_no;
        offer.cat_no = 9999;                                        // a cat this version does not know: the update window
        try
        {
            House();
            Play.Do("tap LimitedCatWindow.Open");
            Assert.True(Has("LimitedCatWindow", "headerNotice=shown shopWindow=closed"));
            Assert.True(Has("LimitedCatWindow", "updateWindow=open"));
            // While the update window is shown, no offer counts as seen, so newestLimitedCat stays
            // 0.
            Assert.Equal(0, SD.newestLimitedCat);
        }
        finally { offer.cat_no = catNo; }
        // Leaving for puzzle select and pressing Escape returns to the House, which reads the
        // restored offer.
        Play.Do("tap HouseFooter.ClickPuzzleStageSelect");          // back in the House the offer is read again
        Play.Do("key Escape");
        Assert.True(Has("LimitedCatWindow", "headerNotice=shown"));
        Play.Do("tap LimitedCatWindow.Open");
        // Opening the shop records this offer's id as the newest seen, which hides the header
        // notice.
        Assert.Equal(offer.id, SD.newestLimitedCat);
        var s = Play.Do("show LimitedCatWindow");
        Assert.Contains("headerNotice=hidden shopWindow=open", s);
        Assert.Contains($"priceTexts[0]=\"30\" priceTexts[1]=\"30\" priceTexts[2]=\"30\" padPointTexts[0]=\"{SD.padPoint}\"", s);
        Assert.Contains("leftTimeText=\"t39329t394\"", s);       // 29 days and some hours left (text keys, no localization data)
    }

    [Fact] public void BuyLimitedCat() { using var d = new Device(); d.Run(BuyLimitedCatBody); }
    static void BuyLimitedCatBody()
    {
        var offer = Play.Server.Seed.LimitedCats[0];
        // The lambda queries the server again on each call, so each assertion sees that user's
        // current record.
        var user = () => Play.Server.Users.Single(u => u.GenerateId == MainManager.User.GenerateId);
        House();
        Play.Do("tap LimitedCatWindow.Open");
        // 29 pad points fall one short of the 30 price, so only the pad point cover is hidden.
        SD.padPoint = 29;                                           // short of pad points: the lack window
        Play.Do("tap LimitedCatWindow.ClickBuy");
        Assert.True(Has("LackWindow", "lackWindow=open coinCover=shown diamondCover=shown padPointCover=hidden"));
        // The server records no limited purchase for the refused attempt.
        Assert.Empty(user().LimitedBought);

        SD.padPoint = 100;
        string finish = offer.finish_datetime;
        // The finish time is set to one day before now. The server refuses, and the pad points
        // stay at 100.
        offer.finish_datetime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
        try { Play.Do("tap LimitedCatWindow.ClickBuy"); }           // the offer ended meanwhile: the server refuses
        finally { offer.finish_datetime = finish; }
        Assert.True(Has("LoadingWindow", "errorWindow=open"));
        Assert.Equal(100, SD.padPoint);

        var window = Play.Get<LimitedCatWindow>();
        // The window's method is called directly twice. The second call arrives while the first is
        // still busy.
        window.ClickBuy();
        window.ClickBuy();                                          // busy: the second tap sends nothing
        Play.Do("frames 60");
        // One sale at 30 takes 100 to 70, and the user owns one of the offered cat.
        Assert.Equal(70, SD.padPoint);
        Assert.Equal(1, SD.GetCatPossesionNum(offer.cat_no));
        // LimitedBought holds this offer's id exactly once.
        Assert.Equal(new[] { offer.id }, user().LimitedBought);
        Assert.True(Has("LimitedCatWindow", "shopWindow=closed"));
        Assert.True(Has("LimitedCatWindow", "resultWindow=open"));
    }

    /// <summary>Runs frames until the condition holds (at most a minute of play).</summary>
    static void Until(Func<bool> done) { for (int i = 0; i < 3600 && !done(); i++) Play.Do("frames 1"); Assert.True(done()); }

    [Fact] public void RouletteVideo() { using var d = new Device(); d.Run(RouletteVideoBody); }
    static void RouletteVideoBody()
    {
        var gacha = Play.Server.Seed.Gacha;
        // With an empty gacha table, starting the roulette opens the error window, and the video
        // offer stays closed.
        Play.Server.Seed.Gacha = new();                             // no roulette table: the error window
        try
        {
            House();
            Play.Do("tap RouletteManager.TouchStart");
            Assert.True(Has("LoadingWindow", "errorWindow=open"));
            Assert.True(Has("RouletteManager", "loginWindow=closed"));
        }
        finally { Play.Server.Seed.Gacha = gacha; }
        Play.Do("tap HouseFooter.ClickPuzzleStageSelect");          // back in the House the table is loaded again
        Play.Do("key Escape");
        var rm = Play.Get<RouletteManager>();
        // 3725.5 seconds is 1 hour, 2 minutes and 5.5 seconds. The label shows "01:02:05",
        // dropping the fraction.
        SD.rouletteVideoTimer = 3725.5f;
        Play.Do("frames 1");
        Assert.True(Has("RouletteManager", "timeLabels[0]=\"01:02:05\""));
        Assert.True(Has("RouletteManager", "readyObject=hidden"));
        // At zero all three time parts hide and the ready object shows.
        SD.rouletteVideoTimer = 0;
        Play.Do("frames 1");
        Assert.True(Has("RouletteManager", "timeObjects[0]=hidden timeObjects[1]=hidden timeObjects[2]=hidden"));
        Assert.True(Has("RouletteManager", "readyObject=shown"));
        Play.Do("tap RouletteManager.TouchStart");                  // the video is ready: it is offered
        Assert.True(Has("RouletteManager", "rouletteWindow=closed"));
        Assert.True(Has("RouletteManager", "loginWindow=open"));
        Play.Do("tap RouletteManager.StartVideo");
        // Until waits up to 3600 frames for the rewarded video to open the wheel.
        Until(() => rm.rouletteWindow.openFlag);                    // rewarded: the wheel opens with a slot per piece
        Assert.True(Has("RouletteManager", "loginWindow=closed"));
        // The wheel holds one target per distinct piece_id in the table.
        Assert.Equal(gacha.Select(g => g.piece_id).Distinct().Count(), rm.targetList.Count);
        // AnimationNow is static and is still true while the wheel is being set up.
        Assert.True(RouletteManager.AnimationNow);
    }

    [Fact] public void SpinAndWin() { using var d = new Device(); d.Run(SpinAndWinBody); }
    static void SpinAndWinBody()
    {
        House();
        var rm = Play.Get<RouletteManager>();
        Play.Do("tap RouletteManager.StartVideo");
        Until(() => rm.rouletteWindow.openFlag);
        // The start button stays off until the falling pieces settle, and Until waits for that.
        Assert.False(rm.startButton.interactable);                  // the pieces are still falling
        Until(() => rm.startButton.interactable);
        // The holdings for every slot are recorded before the spin, so only the won slot's change
        // can be checked.
        var before = rm.categoryList.Select(c => BuyManager.GetPossesionNum((BuyManager.Category)c.item_category, c.item_id)).ToArray();
        Play.Do("tap RouletteManager.CatStart");
        Until(() => rm.getItemWindow.openFlag);
        Play.Do("frames 30");
        // the slot under the pointer at the board's resting angle
        double per = 1 - (rm.board.transform.localEulerAngles.z == 0 ? 360 : RouletteManager.ToRoundDown(rm.board.transform.localEulerAngles.z, 1)) / 360;
        // Last picks the higher slot on a boundary. With n = 4 and per = 0.5, both slot 1 (0.25 to
        // 0.5) and slot 2 (0.5 to 0.75) match, and slot 2 is taken.
        int n = rm.categoryList.Count, slot = Enumerable.Range(0, n).Last(i => per >= (double)i / n && per <= (i == n - 1 ? 1 : (double)(i + 1) / n));
        var won = rm.categoryList[slot];
        var after = rm.categoryList.Select(c => BuyManager.GetPossesionNum((BuyManager.Category)c.item_category, c.item_id)).ToArray();
        // Holdings of the won item grow by exactly its volume.
        Assert.Equal(before[slot] + won.item_volume, after[slot]);
        Assert.True(Has("RouletteManager", $"getItemWindow=open getItemNumLabel=\"x{won.item_volume}\""));
        // 28800 seconds is 8 hours. The range allows for the frames already run since the win.
        Assert.InRange(SD.rouletteVideoTimer, 28790, 28800);     // 8 hours to the next video
        Assert.False(RouletteManager.AnimationNow);
        // The spin is logged under category 1000 with the gacha row's id in item_id.
        var h = Hst(1000).Single();
        var row = Play.Server.Seed.Gacha.Single(g => g.id.ToString() == h["item_id"]);
        Assert.Equal((won.item_category, won.item_id, won.item_volume), (row.item_category, row.item_id, row.item_volume));
        // The volume, currency and price fields carry that row's weight, piece_id and
        // piece_weight.
        Assert.Equal(new[] { row.weight, row.piece_id, row.piece_weight }.Select(x => x.ToString()), new[] { h["volume"], h["currency"], h["price"] });
        // Ending the animation closes both the prize window and the wheel.
        Play.Do("tap RouletteManager.EndAnime");
        Assert.True(Has("RouletteManager", "getItemWindow=closed"));
        Assert.True(Has("RouletteManager", "rouletteWindow=closed"));
    }

    [Fact] public void SkipRouletteWait() { using var d = new Device(); d.Run(SkipRouletteWaitBody); }
    static void SkipRouletteWaitBody()
    {
        House();
        // 3700 seconds is one full hour plus 100 seconds of wait.
        SD.rouletteVideoTimer = 3700;
        SD.diamond = 5;
        Play.Do("frames 1");
        Assert.True(Has("RouletteManager", "shorterButtonObject=shown shorterPayNumLabel=\"10\""));     // 5 x (1 hour + 1)
        Play.Do("tap RouletteManager.ClickOk");                     // short: the lack window, the wait stays
        Assert.True(Has("LackWindow", "lackWindow=open coinCover=shown diamondCover=hidden"));
        Assert.Equal(5, SD.diamond);
        // The wait is still more than an hour, so the refused tap did not clear it.
        Assert.InRange(SD.rouletteVideoTimer, 3600, 3700);
        SD.diamond = 30;
        Play.Do("tap RouletteManager.ClickOk");
        // Paying 10 of 30 leaves 20, clears the wait and counts this skip in rouletteVideoShorter.
        Assert.Equal((20, 0f, 2), (SD.diamond, SD.rouletteVideoTimer, SD.rouletteVideoShorter));
        // The saved int string starts with the coin count followed by 20 diamonds, so the purchase
        // was written to PlayerPrefs.
        Assert.StartsWith(SD.coin + "_20_", PlayerPrefs.GetString("SaveData.IntDataKey"));
        var h = Hst(1001).Single();
        // The skip row records currency 1, price 10 and the 30 diamonds held before paying.
        Assert.Equal(("1", "10", "30"), (h["currency"], h["price"], h["before_use"]));
        SD.rouletteVideoTimer = 100;                                // no skip offered for the next two spins
        Play.Do("frames 1");
        Assert.True(Has("RouletteManager", "shorterButtonObject=hidden"));
    }
}
