// Furniture jobs: shop, storage, placement in the room, walls and floors, sale, capacity, polish, catalogue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FurnitureTests
{
    /// <summary>
    /// The live save of this phone's load.
    /// </summary>
    static SaveData Sd => SaveData.Instance;
    /// <summary>
    /// The i-th building record in save order. House adds them in the order given, so Rec(i) is the
    /// i-th spec.
    /// </summary>
    static UserBuildingData Rec(int i) => Sd.UserBuilding.data[i];

    /// <summary>A player past the tutorial with these buildings ("id:useFlag", in this order), in the House.</summary>
    static void House(params string[] builds)
    {
        Play.Boot();
        // Tutorial value 1 counts as finished. Tests set 2 to act as if inside a tutorial step.
        Sd.mainTutorial = 1;
        foreach (var b in builds)
        {
            // "1:-1" gives p = [1, -1]: building 1 is added and its newest record gets useFlag -1.
            // In these tests 0 is in the room, -1 is in storage, 1 is the studio and -2 is sold or
            // used up.
            var p = b.Split(':').Select(int.Parse).ToArray();
            Sd.AddNewBuilding(p[0]);
            Sd.UserBuilding.data.Last().useFlag = p[1];
        }
        Play.Do("tap TitleManager.NextScene");
    }

    static object F(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    static string Show(string type) => Play.Do("show " + type);
    /// <summary>
    /// One line per shown node: the header line of the show output and hidden entries are dropped.
    /// </summary>
    static string[] Lines(string type) => Show(type).Split('\n').Skip(1).Where(l => !l.Contains("(hidden)")).ToArray();
    /// <summary>
    /// Furniture in the room: active FurnitureManager components over all scene objects.
    /// </summary>
    static FurnitureManager[] Pieces() => EngineHost.SceneObjects().SelectMany(g => g.GetComponents<FurnitureManager>()).Where(f => f.gameObject.activeSelf).ToArray();

    /// <summary>Taps the handler of the live component picked, by its index as the Player counts them.</summary>
    static void TapOn<T>(Func<T, bool> which, string method) where T : Component
    {
        // Active components are sorted first, and a stable OrderBy keeps scene order within each
        // group. The tapped index is that of the first active match; with no match it is -1.
        var all = EngineHost.SceneObjects().SelectMany(g => g.GetComponents<T>()).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToList();
        Play.Do($"tap {typeof(T).Name}[{all.FindIndex(c => c.gameObject.activeInHierarchy && which(c))}].{method}");
    }

    [Fact] public void BuyFurniture() { using var d = new Device(); d.Run(BuyFurnitureBody); }
    static void BuyFurnitureBody()
    {
        House();
        // 100 coins is well below the total.
        Sd.coin = 100;
        Play.Do("tap InventoryWindow.Open");
        Play.Do("tap InventoryNode.ClickPlus 2");
        Play.Do("tap InventoryNode[3].ClickPlus 1");
        Play.Do("tap InventoryWindow.OpenConfirm");
        // Two of building 1 at 4000 each plus one of building 4 at 4000: 2×4000+4000 = 12000.
        Assert.Contains("buyConfirmMoneyTexts[0]=\"12000\"", Show("InventoryWindow"));
        Play.Do("tap InventoryWindow.ClickBuy");
        Assert.Contains("LackWindow: lackWindow=open", Play.Do("show"));
        // Coins are short, and this lack window shows the diamond cover. Nothing is bought.
        Assert.Contains("coinCover=hidden diamondCover=shown", Show("LackWindow"));
        Assert.Empty(Sd.UserBuilding.data);

        Sd.coin = 20000;
        Play.Do("tap InventoryWindow.ClickBuy");
        Assert.Equal(2, Sd.GetBuildingPossesionNum(1));
        Assert.Equal(1, Sd.GetBuildingPossesionNum(4));
        // 20000 − 12000 = 8000 left.
        Assert.Equal(8000, Sd.coin);
        Assert.Contains("buyConfirmWindow=closed", Show("InventoryWindow"));
        // Two owned against a limit of 10 for building 1.
        Assert.Contains("possesionShopText=\"2/10\"", Lines("InventoryNode")[0]);
        // Category 3 purchase rows of this user. GetValueOrDefault is used because not every row
        // has these fields.
        var hst = Play.Server.History.Where(r => r.Fields.GetValueOrDefault("generate_id") == MainManager.User.GenerateId && r.Fields.GetValueOrDefault("item_category") == "3").ToList();
        // Building 1: volume 2 at a total of 8000.
        Assert.Contains(hst, r => r.Fields["item_id"] == "1" && r.Fields["volume"] == "2" && r.Fields["price"] == "8000");
        Assert.Contains(hst, r => r.Fields["item_id"] == "4" && r.Fields["volume"] == "1");
    }

    // 10 owned → locked (t419); contest rank not reached → locked with its rank; an owned interior is sold out,
    // one below its puzzle rank is locked; the count stops at the limit.
    [Fact] public void ShopLockLines() { using var d = new Device(); d.Run(ShopLockLinesBody); }
    static void ShopLockLinesBody()
    {
        // Ten of building 1, its limit, plus interior 241, all in storage.
        House(Enumerable.Repeat("1:-1", 10).Append("241:-1").ToArray());
        Play.Do("tap InventoryWindow.Open");
        var toys = Lines("InventoryNode");
        Assert.Contains("lockText=\"t419\"", toys[0]);
        // At the limit the node shows the t419 lock and hides its price.
        Assert.Contains("priceObject=hidden", toys[0]);
        // Toy node 1 is locked with its rank shown.
        Assert.Contains("lockText=\"t4218\\nt418\"", toys[1]);
        Assert.Contains("lockObject=hidden", toys[3]);
        Play.Do("tap InventoryNode.ClickPlus 1");
        // Plus on a locked node leaves the count at 0.
        Assert.Contains("selectText=\"0\"", Lines("InventoryNode")[0]);

        Play.Do("tap InventoryWindow.ClickCategory 2");
        var walls = EngineHost.SceneObjects().SelectMany(g => g.GetComponents<InventoryNode>()).Where(n => n.gameObject.activeInHierarchy).ToList();
        // Walls and floors are interiors: owning 241 marks its node sold out.
        Assert.True(((GameObject)F(walls[0], "soldOutObject")).activeSelf);
        Assert.Contains("lockText=\"t42110\\nt418\"", Lines("InventoryNode")[1]);
        Play.Do("tap InventoryNode[2].ClickInfo");
        Play.Do("tap InventoryWindow.ClickPlus 5");
        // Asking for 5 of an interior gives 1.
        Assert.Contains("selectText=\"1\"", Show("InventoryWindow"));
    }

    [Fact] public void RoomFurniture() { using var d = new Device(); d.Run(RoomFurnitureBody); }
    static void RoomFurnitureBody()
    {
        Play.Boot();
        Sd.mainTutorial = 1;
        Sd.AddNewBuilding(1);
        // A piece at room (100, -200) with r = 1.
        Rec(0).useFlag = 0; Rec(0).x = 100; Rec(0).y = -200; Rec(0).r = 1;
        Play.Do("tap TitleManager.NextScene");
        var piece = Assert.Single(Pieces());
        Assert.Equal(new Vector3(100, -200, 0), piece.transform.localPosition);
        // r = 1 shows as a mirrored sprite, with negative x scale.
        Assert.True(piece.animationParent.transform.localScale.x < 0);

        // 画面 (460, 440) = 部屋の (100, -200)。2回タップで反転して保存
        foreach (var l in new[] { "touch 460 440", "release", "touch 460 440", "release", "frames 2" }) Play.Do(l);
        Assert.True(piece.animationParent.transform.localScale.x > 0);
        // The flip is saved as r 0.
        Assert.Contains("\"r\":0", PlayerPrefs.GetString("SaveData.Building"));

        // 長押しでつかみ、指を離した所に置いて保存
        foreach (var l in new[] { "touch 460 440", "frames 40", "touch 500 500", "frames 2", "release", "frames 2" }) Play.Do(l);
        // The screen point (460,440) is room (100,-200). Dragging to (500,500) moves by +40,+60,
        // so the record lands at (140,-140) and stays placed.
        Assert.Equal((140, -140, 0), (Rec(0).x, Rec(0).y, Rec(0).useFlag));
        Assert.Contains("\"x\":140,\"y\":-140", PlayerPrefs.GetString("SaveData.Building"));
    }

    [Fact] public void PlaceOrTakeOut() { using var d = new Device(); d.Run(PlaceOrTakeOutBody); }
    static void PlaceOrTakeOutBody()
    {
        // Four placed and two stored; the room holds 5.
        House("1:0", "1:0", "1:0", "1:0", "1:-1", "1:-1");
        Assert.Equal(4, Pieces().Length);
        Play.Do("tap StorageWindow.Open");
        Play.Do("tap StorageNode[4].ClickNode");
        foreach (var l in new[] { "touch 300 300", "release", "frames 2" }) Play.Do(l);
        // With the same mapping as above, screen (300,300) is room (300−360, 300−640) =
        // (-60,-340).
        Assert.Equal((0, -60, -340), (Rec(4).useFlag, Rec(4).x, Rec(4).y));
        Assert.Equal(5, Pieces().Length);

        // 部屋がいっぱい
        Play.Do("tap StorageWindow.Open");
        // Five of five places used, so the next placement is refused with t304.
        Assert.Contains("putNumText=\"5/5\"", Show("StorageWindow"));
        Play.Do("tap StorageNode[5].ClickNode");
        Assert.Contains("informationWindow=open informationText=\"t304\"", Show("StorageWindow"));
        Assert.Equal(-1, Rec(5).useFlag);

        // チュートリアル中はしまえない、終われば しまえる
        Sd.mainTutorial = 2;
        Play.Do("tap StorageNode[0].ClickNode");
        // Inside the tutorial, stored pieces cannot be taken out of the room, so record 0 stays
        // placed.
        Assert.Equal(0, Rec(0).useFlag);
        Sd.mainTutorial = 1;
        Play.Do("tap StorageNode[0].ClickNode");
        Assert.Equal(-1, Rec(0).useFlag);
        Assert.Equal(4, Pieces().Length);

        // 持ち物(InventoryWindow)から: 置いてある物をしまう、しまってある物を出す
        Play.Do("tap InventoryWindow.Open");
        Play.Do("tap InventoryWindow.OpenBox");
        Play.Do("tap InventoryNode.ClickNode");
        // Tapping a placed record in box mode stores it.
        TapOn<BuildingIdentityNode>(n => F(n, "userBuilding") == Rec(1), "Click");
        Assert.Equal(-1, Rec(1).useFlag);
        TapOn<BuildingIdentityNode>(n => F(n, "userBuilding") == Rec(5), "Click");
        // Choosing stored record 5 closes the list and places it: one out and one in leaves 4
        // pieces.
        Assert.Contains("listWindow=closed", Show("InventoryWindow"));
        Assert.Equal(4, Pieces().Length);
    }

    [Fact] public void WallAndFloor() { using var d = new Device(); d.Run(WallAndFloorBody); }
    static void WallAndFloorBody()
    {
        // Wall 241 stored, wall 242 placed, floor 243 stored.
        House("241:-1", "242:0", "243:-1");
        var create = Play.Get<CreateFurniture>();
        var wall = (SpriteRenderer)F(create, "wallSpriteRenderer");
        var floor = (SpriteRenderer)F(create, "floorSpriteRenderer");
        Assert.Equal("building_242", wall.sprite.name);
        Play.Do("tap StorageWindow.Open");
        Play.Do("tap StorageWindow.ClickCategory 2");
        Play.Do("tap StorageNode[0].ClickNode");
        // Picking a stored wall previews it at once; ChangingType 1 is the wall.
        Assert.Equal(1, CreateFurniture.ChangingType);
        Assert.Equal("building_241", wall.sprite.name);
        Assert.Contains("background=shown", Show("SelectBack"));
        Assert.True(((UnityEngine.UI.Button)F(Play.Get<SelectBack>(), "cancelButton")).interactable);
        // Finishing swaps the two walls: 241 goes in and 242 goes to storage.
        Play.Do("tap SelectBack.ClickFinish");
        Assert.Equal((0, -1), (Rec(0).useFlag, Rec(1).useFlag));
        Assert.Contains("listWindow=open", Show("StorageWindow"));

        // Kept to check that cancel restores the same sprite object.
        var floorBefore = floor.sprite;
        // Type 2 in the storage window shows floors; node 0 is floor 243.
        TapOn<InventoryTypeNode>(n => n.type == 2 && n.clickAction?.Target is StorageWindow, "Click");
        Play.Do("tap StorageNode[0].ClickNode");
        Assert.Equal("building_243", floor.sprite.name);
        Sd.mainTutorial = 2;
        // Two frames let the cancel button pick up the tutorial state.
        Play.Do("frames 2");
        Assert.False(((UnityEngine.UI.Button)F(Play.Get<SelectBack>(), "cancelButton")).interactable);
        Sd.mainTutorial = 1;
        Play.Do("tap SelectBack.ClickCancel");
        Assert.Same(floorBefore, floor.sprite);
        // Cancel ends the change, and floor 243 stays in storage.
        Assert.Equal((0, -1), (CreateFurniture.ChangingType, Rec(2).useFlag));
    }

    [Fact] public void SellFurniture() { using var d = new Device(); d.Run(SellFurnitureBody); }
    static void SellFurnitureBody()
    {
        House("1:0", "1:-1", "4:-1", "241:-1");
        // Favourite records cannot be sold.
        Rec(1).favorite = 1;
        Sd.coin = 0;
        Play.Do("tap StorageWindow.Open");
        Play.Do("tap StorageWindow.ClickSale");
        Play.Do("tap StorageNode[1].ClickNode");
        Assert.Contains("informationWindow=open informationText=\"t409\"", Show("StorageWindow"));
        Play.Do("tap StorageNode[0].ClickNode");
        Assert.Contains("saleConfirmWindow=open", Show("StorageWindow"));
        Play.Do("tap StorageWindow.ClickConfirmSale");
        // Selling the placed record pays 400 coins and marks it -2.
        Assert.Equal(400, Sd.coin);
        Assert.Equal(-2, Sd.UserBuilding.data.Single(r => r.itemNo == 1 && r.identity == 0).useFlag);
        Assert.Empty(Pieces());
        Play.Do("tap StorageWindow.ClickCategory 2");
        Play.Do("tap StorageNode[0].ClickNode");
        // Interiors are refused with t408.
        Assert.Contains("informationText=\"t408\"", Show("StorageWindow"));

        // 持ち物(InventoryWindow)の売却: コインの物だけ並ぶ
        Play.Do("tap InventoryWindow.Open");
        Play.Do("tap InventoryWindow.ClickResetSale");
        // Picks the sale node holding building 4.
        TapOn<InventorySaleNode>(n => F(n, "userBuilding") is UserBuildingData u && u.itemNo == 4, "Click");
        Assert.Contains("saleCoinTexts[0]=\"400\"", Show("InventoryWindow"));
        Play.Do("tap InventoryWindow.ClickSale");
        Play.Do("tap InventoryWindow.ClickConfirmSale");
        // Another 400: 400 + 400 = 800.
        Assert.Equal(800, Sd.coin);
        Assert.Equal(-2, Sd.UserBuilding.data.Single(r => r.itemNo == 4).useFlag);
    }

    [Fact] public void RemoveAll() { using var d = new Device(); d.Run(RemoveAllBody); }
    static void RemoveAllBody()
    {
        House("1:0", "1:0", "4:1", "241:0");
        Sd.mainTutorial = 2;
        Play.Do("tap StorageWindow.ClickRemove");
        // In the tutorial, remove opens no confirmation.
        Assert.DoesNotContain("removeConfirmWindow=open", Show("StorageWindow"));
        Sd.mainTutorial = 1;
        Play.Do("tap StorageWindow.ClickRemove");
        Assert.Contains("removeConfirmWindow=open", Show("StorageWindow"));
        Play.Do("tap StorageWindow.ClickExecuteRemove");
        // Sorted by building, then identity. Only the studio record (building 4, flag 1) is left
        // in place.
        Assert.Equal(new[] { -1, -1, 1, -1 }, Sd.UserBuilding.data.OrderBy(r => r.itemNo).ThenBy(r => r.identity).Select(r => r.useFlag));
        Assert.Empty(Pieces());
        // The studio flag is still in the saved building data.
        Assert.Contains("\"useFlag\":1", PlayerPrefs.GetString("SaveData.Building"));

        // 持ち物から: 部屋を選ばなければ何もしない、スタジオを選べばスタジオの物を片付ける
        Play.Do("tap InventoryWindow.Open");
        Play.Do("tap InventoryWindow.ClickRemove");
        // With the house toggle switched off, nothing is removed.
        Play.Do("toggle InventoryWindow.houseToggle");
        Play.Do("tap InventoryWindow.ClickExecuteRemove");
        Assert.Equal(1, Sd.UserBuilding.data.Single(r => r.itemNo == 4).useFlag);
        Play.Do("toggle InventoryWindow.studioToggle");
        Play.Do("tap InventoryWindow.ClickExecuteRemove");
        // Choosing the studio stores the studio piece.
        Assert.Equal(-1, Sd.UserBuilding.data.Single(r => r.itemNo == 4).useFlag);
    }

    [Fact] public void FilterAndFavourites() { using var d = new Device(); d.Run(FilterAndFavouritesBody); }
    static void FilterAndFavouritesBody()
    {
        House("1:-1", "1:-1", "4:-1", "91:-1");
        // Raises the charm of record 1 for the max-charm filter.
        Rec(1).charm = 50;
        Play.Do("tap StorageWindow.Open");
        // Three of the four records are listed in the opening view.
        Assert.Equal(3, Lines("StorageNode").Length);
        Sd.mainTutorial = 2;
        Play.Do("tap StorageWindow.OpenFilter");
        // In the tutorial the filter does not open.
        Assert.Contains("filterWindow=closed", Show("StorageWindow"));
        Sd.mainTutorial = 1;
        Play.Do("tap StorageWindow.OpenFilter");
        Play.Do("tap StorageWindow.ClickElement 2");
        Play.Do("tap StorageWindow.CloseFilter");
        // Switching off element 2 leaves two lines.
        Assert.Equal(2, Lines("StorageNode").Length);
        Play.Do("tap StorageWindow.ClickMaxCharm");
        Play.Do("tap StorageWindow.CloseFilter");
        // Max charm leaves a single line, with charm 140.
        Assert.Contains("charmText=\"140\"", Assert.Single(Lines("StorageNode")));

        // 長押しでお気に入り、お気に入りだけ表示
        Play.Do("tap StorageWindow.ClickMaxCharm");
        Play.Do("tap StorageWindow.CloseFilter");
        // A long press toggles the favourite flag on and off.
        Play.Do("tap StorageNode[0].PressNode");
        Assert.Equal(1, Rec(0).favorite);
        Play.Do("tap StorageWindow.ClickFavorite");
        Play.Do("tap StorageWindow.CloseFilter");
        Assert.Contains("favoriteObject=shown", Assert.Single(Lines("StorageNode")));
        Play.Do("tap StorageNode[0].PressNode");
        Assert.Equal(0, Rec(0).favorite);

        // 家具の種類7で、種類7に無い属性(3)だけを残すと、種類1に切り替わってその家具(b91)が並ぶ。属性を全部外すと何も並ばない
        Play.Do("tap StorageWindow.ClickFavorite");
        Play.Do("tap StorageWindow.ClickCategory 1");
        TapOn<InventoryTypeNode>(n => n.type == 7 && n.clickAction?.Target is StorageWindow, "Click");
        Play.Do("tap StorageWindow.ClickElement 1");
        Play.Do("tap StorageWindow.ClickElement 4");
        Play.Do("tap StorageWindow.CloseFilter");
        Assert.Single(Lines("StorageNode"));
        Play.Do("tap StorageWindow.ClickElement 3");
        // Leaving no element that the chosen type has must show the empty notice without an error.
        Assert.DoesNotContain("error", Play.Do("tap StorageWindow.CloseFilter"));
        Assert.Contains("noItemObject=shown", Show("StorageWindow"));
    }

    [Fact] public void BuyCapacity() { using var d = new Device(); d.Run(BuyCapacityBody); }
    static void BuyCapacityBody()
    {
        House();
        // Four diamonds, against a price of 5.
        Sd.diamond = 4;
        Sd.mainTutorial = 2;
        Play.Do("tap StorageWindow.OpenCapacity");
        // In the tutorial the capacity window does not open.
        Assert.Contains("capacityWindow=closed", Show("StorageWindow"));
        Sd.mainTutorial = 1;
        Play.Do("tap StorageWindow.OpenCapacity");
        Assert.Contains("capacityPriceTexts[0]=\"5\"", Show("StorageWindow"));
        Play.Do("tap StorageWindow.OpenCapacityConfirm");
        Play.Do("tap StorageWindow.ClickBuyCapacity");
        // Diamonds are short, and this lack window shows the coin cover. Capacity stays 5.
        Assert.Contains("coinCover=shown diamondCover=hidden", Show("LackWindow"));
        Assert.Equal(5, Sd.furnitureCapacityHouse);

        Sd.diamond = 100;
        Play.Do("tap StorageWindow.ClickBuyCapacity");
        // 100 − 5 = 95, and capacity goes from 5 to 6.
        Assert.Equal((6, 95), (Sd.furnitureCapacityHouse, Sd.diamond));
        var s = Show("StorageWindow");
        Assert.Contains("capacityResultWindow=open capacityResultText=\"5→6\"", s);
        // The next step costs 10.
        Assert.Contains("capacityPriceTexts[0]=\"10\"", s);
        // A category 18 history row records the price of 5.
        Assert.Contains(Play.Server.History, r => r.Fields.GetValueOrDefault("item_category") == "18" && r.Fields["price"] == "5");

        Sd.furnitureCapacityHouse = 20;
        Play.Do("tap StorageWindow.OpenCapacity");
        // At 20 the price is hidden, the max mark is shown and the button is off.
        Assert.Contains("capacityPriceObject=hidden capacityMaxObject=shown", Show("StorageWindow"));
        Assert.False(((UnityEngine.UI.Button)F(Play.Get<StorageWindow>(), "capacityButton")).interactable);
    }

    [Fact] public void PolishToy() { using var d = new Device(); d.Run(PolishToyBody); }
    static void PolishToyBody()
    {
        // Nine of building 1 in storage: one base and up to eight materials.
        House(Enumerable.Repeat("1:-1", 9).ToArray());
        Play.Do("tap HouseMenuWindow.ClickToyPolishWindow");
        // With the studio and contest tutorials not done, polishing shows an error.
        Assert.Contains("errorWindow=open", Show("ToyPolishWindow"));
        Sd.studioTutorial = Sd.contestTutorial = 1;
        Play.Do("tap HouseMenuWindow.ClickToyPolishWindow");
        Play.Do("tap ToyPolishWindow.ClickSelectBase");
        TapOn<ToyPolishNode>(n => n.userBuilding == Rec(0), "ClickSelectBase");
        Play.Do("tap ToyPolishWindow.ClickSelectMaterial");
        // Six materials are tapped, but the count stops at 5. The baseMstBuilding check picks the
        // node set up with a base.
        for (int i = 1; i <= 6; i++) TapOn<ToyPolishNode>(n => n.userBuilding == Rec(i) && F(n, "baseMstBuilding") != null, "ClickSelectMaterial");
        var s = Show("ToyPolishWindow");
        Assert.Contains("selectNumText=\"5/5\"", s);
        // Five materials at 2 each gives +10.
        Assert.Contains("grownText=\"+10\"", s);
        Play.Do("tap ToyPolishWindow.OpenConfirm");
        Play.Do("tap ToyPolishWindow.ClickExecutePolish");
        var base0 = Sd.UserBuilding.data.Single(r => r.identity == 0);
        Assert.Equal(10, base0.charm);
        // All five materials are used up (-2), and polish count 5 is recorded for building 1.
        Assert.Equal(5, Sd.UserBuilding.data.Count(r => r.useFlag == -2));
        Assert.Equal(5, Sd.GetPolishCount(1));
        // The result shows charm going from 90 to 100.
        Assert.Contains("resultToyBeforeText=\"90\" resultToyAfterText=\"100\"", Show("ToyPolishWindow"));

        // 上限50: 45 + 2×3 は 50 で止まる
        base0.charm = 45;
        Play.Do("tap ToyPolishWindow.ClickSelectMaterial");
        // The three records still in storage, other than the base, are all tapped as materials.
        foreach (var r in Sd.UserBuilding.data.Where(r => r.useFlag == -1 && r != base0).ToList())
            TapOn<ToyPolishNode>(n => n.userBuilding == r && F(n, "baseMstBuilding") != null, "ClickSelectMaterial");
        // 45 + 2×3 = 51, capped at 50, so +5.
        Assert.Contains("grownText=\"+5\"", Show("ToyPolishWindow"));
        Play.Do("tap ToyPolishWindow.OpenConfirm");
        Play.Do("tap ToyPolishWindow.ClickExecutePolish");
        Assert.Equal(50, base0.charm);
    }

    [Fact] public void Catalogue() { using var d = new Device(); d.Run(CatalogueBody); }
    static void CatalogueBody()
    {
        House("4:-1");
        // The record is given up, but building 4 stays known.
        Sd.RelinquishBuilding(Rec(0));
        Play.Do("tap CollectionWindow.Open");
        var toys = Lines("CollectionNode");
        Assert.Equal(12, toys.Length);
        // Of 12 toy nodes, only index 3 (building 4) is unlocked.
        Assert.Equal(new[] { 3 }, toys.Select((l, i) => (l, i)).Where(x => x.l.Contains("lockObject=hidden")).Select(x => x.i));
        Play.Do("tap CollectionNode[3].Click");
        var s = Show("CollectionWindow");
        Assert.Contains("detailWindow=open detailNameText=\"b4\"", s);
        // The detail shows building 4 with charm 90 and price 4000.
        Assert.Contains("detailCharmText=\"90\" priceText=\"4000\"", s);

        Play.Do("tap CollectionWindow.ClickCategory 2");
        TapOn<InventoryTypeNode>(n => n.type == 2 && n.clickAction?.Target is CollectionWindow, "Click");
        Play.Do("tap CollectionNode.Click");
        // Floor type in the catalogue: its first node is 243.
        Assert.Contains("detailNameText=\"b243\"", Show("CollectionWindow"));
    }

    // コンテストの持ち物: 選んだ壁・床に印が付く（壁も床もカテゴリ3、種類1/2）
    [Fact] public void ContestBoxMarksChosenWallAndFloor() { using var d = new Device(); d.Run(ContestBoxBody); }
    static void ContestBoxBody()
    {
        House("241:-1", "243:-1");
        var theme = Play.Get<InventoryWindow>().contestThemeWindow;
        // The contest theme's chosen wall and floor.
        theme.selectWall = MstData.GetMstBuilding(241);
        theme.selectFloor = MstData.GetMstBuilding(243);
        foreach (var id in new[] { 241, 243 })
        {
            var node = Play.Get<InventoryNode>();
            // Each node is set up in box mode for the chosen interior; it must show the put mark.
            node.InitializeBox(MstData.GetMstBuilding(id), 1, MstData.BuildingCategory.Interior, true);
            Assert.True(((UnityEngine.UI.Image)F(node, "putObject")).gameObject.activeSelf, "mark for " + id);
        }
    }
}
