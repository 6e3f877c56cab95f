// Stands in for the game's server: its data (users, saves, friends, records, seed tables), kept in memory and in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Server
{
    public class UserRec
    {
        public int Id;
        public string GenerateId, PublicId, FriendId, Uuid, Created, Updated;
        public bool RestorePending;
        public Dictionary<string, string> Save = new();
        public List<int> Supporters = new(), LimitedBought = new();
    }

    public class Pair { public int A, B; public string Date; }
    public class Row { public int UserId; public string Time; public Dictionary<string, string> Fields; }
    public class TakeoverRec { public string Uid, PublicId, Password; public int UserId; }
    public class TwToken { public string Token, Secret, ScreenName; public bool Access; public long TwUserId; }
    public class TwMedia { public string Id, Token, Png; }
    public class Tweet { public string Id, Token, Text, MediaIds, Time; }

    public class GeneralRow { public int id; public bool active; public string string1, string2, string3, string4, string5; public int int1, int2, int3, int4; }
    public class Product { public string productId; public int volume, price; }
    public class GachaRow { public int id, gacha_id, weight, piece_id, piece_weight; public string name; public int item_category, item_id, item_volume, need_ver; }
    public class LimitedCat { public int id, android, ios, cat_no, price; public string finish_datetime; }
    public class AdIdRow { public string android, iOS; }
    public class AdRow { public bool active; public int spot; public float percent; public string language; public AdIdRow adId; }
    public class Incentive { public int id; public string title, message, textOk, textNg, url; }

    public class SeedData
    {
        public int MaxFriend = 50, RecommendCount = 10, SupportCoin = 10, SupportHeart = 1;
        public List<GeneralRow> General;
        public List<Product> Products;
        public List<GachaRow> Gacha;
        public List<LimitedCat> LimitedCats;
        public List<AdRow> Ads;
        public Incentive Incentive;
        public List<int> CatNumbers;
        public Dictionary<string, List<string>> SampleBundles;
    }

    public class Data
    {
        public int NextUserId = 1;
        public long NextTwitterId = 1000;
        public List<UserRec> Users = new();
        public List<Pair> Friends = new(), Requests = new(), Greetings = new();
        public List<TakeoverRec> Takeovers = new();
        public List<Row> History = new(), Stages = new(), Feedback = new(), Referrers = new(), AdvertisingIds = new(), Purchases = new();
        public List<TwToken> TwitterTokens = new();
        public List<TwMedia> Media = new();
        public List<Tweet> Tweets = new();
        public SeedData Seed;
    }

    public class Store
    {
        static readonly JsonSerializerOptions Opts = new() { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        public static readonly JsonSerializerOptions Wire = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly string file;
        public readonly Data D;

        public Store(string file)
        {
            this.file = string.IsNullOrEmpty(file) ? null : file;
            D = this.file != null && File.Exists(this.file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(this.file), Opts) : new Data();
            if (D.Seed == null) { D.Seed = Defaults(); Commit(); }
        }

        public static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public static string Today => DateTime.Now.ToString("yyyy-MM-dd");
        public static string Token() => Guid.NewGuid().ToString("N");
        public static string ToJson(object o) => JsonSerializer.Serialize(o, Wire);

        public void Commit()
        {
            if (file == null) return;
            File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(D, Opts));
            File.Move(file + ".tmp", file, true);
        }

        public UserRec Find(string generateId) => string.IsNullOrEmpty(generateId) ? null : D.Users.Find(u => u.GenerateId == generateId);
        public UserRec Find(int id) => D.Users.Find(u => u.Id == id);

        static readonly Random Rnd = new();
        // 新しい番号: publicId は10桁の数字, friendId は8文字の検索コード
        public string NewCode(string chars, int len, Func<UserRec, string> of)
        {
            while (true)
            {
                var s = new string(Enumerable.Range(0, len).Select(_ => chars[Rnd.Next(chars.Length)]).ToArray());
                if (s[0] != '0' && !D.Users.Any(u => of(u) == s)) return s;
            }
        }

        static SeedData Defaults()
        {
            GachaRow G(int id, int piece, int weight, int pieceWeight, string name, int cat, int item, int vol) =>
                new() { id = id, gacha_id = 1, weight = weight, piece_id = piece, piece_weight = pieceWeight, name = name, item_category = cat, item_id = item, item_volume = vol, need_ver = 1 };
            return new SeedData
            {
                General = new()
                {
                    new() { id = 1, active = true, string1 = "1.0", string2 = "新しいバージョンがあります。", string3 = "A new version is available.", string4 = "アップデート", string5 = "Update", int1 = 1, int3 = 0, int4 = 0 },
                    new() { id = 2, active = true, string1 = "ご評価のお願い", string2 = "いつも遊んでいただきありがとうございます。よろしければ評価をお願いします。", string3 = "評価する", string4 = "あとで", string5 = "評価しない", int1 = 5, int2 = 3 },
                    new() { id = 3, active = true, string1 = "Rate us", string2 = "Thank you for playing. Would you rate the app?", string3 = "Rate", string4 = "Later", string5 = "No thanks", int1 = 5, int2 = 3 },
                    new() { id = 4, active = true, string1 = "おすすめアプリ", string2 = "https://apps.example/more", string3 = "More apps", int1 = 1 },
                    new() { id = 5, active = true, string1 = "https://twitter.com/sample_app", string2 = "https://twitter.com/sample_app" },
                },
                // 商品 id の末尾の数字がストアの価格 (円), volume がダイヤの数
                Products = new()
                {
                    new() { productId = "diamond_120", volume = 10, price = 120 },
                    new() { productId = "diamond_600", volume = 55, price = 600 },
                    new() { productId = "diamond_1200", volume = 120, price = 1200 },
                },
                // ルーレット (gacha_id 1): piece_id が盤の一区画, weight が区画の割合
                Gacha = new()
                {
                    G(1, 1, 30, 70, "coin 100", 14, 0, 100), G(2, 1, 30, 30, "coin 300", 14, 0, 300),
                    G(3, 2, 20, 100, "heart 1", 5, 0, 1),
                    G(4, 3, 20, 80, "heart shard 1", 20, 0, 1), G(5, 3, 20, 20, "heart shard 3", 20, 0, 3),
                    G(6, 4, 15, 100, "bomb 1", 10, 0, 1),
                    G(7, 5, 10, 100, "pad point 1", 15, 0, 1),
                    G(8, 6, 5, 100, "diamond 1", 2, 0, 1),
                },
                LimitedCats = new() { new() { id = 1, android = 1, ios = 1, cat_no = 50, price = 30, finish_datetime = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss") } },
                Ads = new()
                {
                    new() { active = true, spot = 1, percent = 100, language = "", adId = new() { android = "banner-android", iOS = "banner-ios" } },
                    new() { active = true, spot = 2, percent = 100, language = "", adId = new() { android = "interstitial-android", iOS = "interstitial-ios" } },
                    new() { active = true, spot = 3, percent = 100, language = "", adId = new() { android = "video-android", iOS = "video-ios" } },
                },
                Incentive = new() { id = 1, title = "おすすめ", message = "新しいアプリを遊んでみませんか？", textOk = "見てみる", textNg = "閉じる", url = "https://apps.example/new" },
                CatNumbers = Enumerable.Range(1, 50).ToList(),
                SampleBundles = new()
                {
                    ["image1"] = new() { "Wall", "hamster_3_16", "hamster_5_23", "hamster_1_7", "Monster1", "Monster2" },
                    ["sound"] = new() { "sound" },
                },
            };
        }
    }
}
