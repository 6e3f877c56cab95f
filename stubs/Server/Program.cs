// Stands in for the game's server: start-up, request helpers and the user, save, shop, history and file endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Server
{
    /// <summary>A failed call: answered with this HTTP status.</summary>
    public class Fail : Exception { public readonly int Status; public Fail(int status) { Status = status; } }

    /// <summary>One call: its form fields (or query), headers and files, with the store.</summary>
    public class Req
    {
        public Store S;
        public HttpContext C;
        public IFormCollection Form;
        public Data D => S.D;
        public string this[string key] => Form != null && Form.ContainsKey(key) ? Form[key].ToString() : C.Request.Query[key].ToString();
        public int Int(string key) => int.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        /// <summary>The caller, by generate_id (404 when unknown).</summary>
        public UserRec User => S.Find(this["generate_id"]) ?? throw new Fail(404);
        public Dictionary<string, string> Fields() => Form == null ? new() : Form.Keys.ToDictionary(k => k, k => Form[k].ToString());
        public Row Log(List<Row> list, int userId) { var r = new Row { UserId = userId, Time = Store.Now, Fields = Fields() }; list.Add(r); S.Commit(); return r; }
    }

    public static class StandInServer
    {
        /// <summary>Builds the app on 127.0.0.1 at the port of url; dataFile (may be null) keeps the data.</summary>
        public static WebApplication Build(string url, string dataFile)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + new Uri(url).Port);
            var store = new Store(dataFile);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            Map(app, store);
            FriendApi.Map(app, store);
            AccountApi.Map(app, store);
            return app;
        }

        public static WebApplication Start(string url, string dataFile)
        {
            var app = Build(url, dataFile);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>Answers a JsonController call: the object's fields plus server_datetime.</summary>
        public static IResult J(object o)
        {
            var n = o == null ? new JsonObject() : o as JsonObject ?? JsonSerializer.SerializeToNode(o, o.GetType(), Store.Wire).AsObject();
            n["server_datetime"] = Store.Now;
            return Results.Text(n.ToJsonString(Store.Wire), "application/json");
        }

        public static void Post(WebApplication app, Store s, string path, Func<Req, IResult> fn) => app.MapPost(path, H(s, fn));
        public static Delegate H(Store s, Func<Req, IResult> fn) => (Func<HttpContext, Task<IResult>>)(c => Run(c, s, fn));

        static async Task<IResult> Run(HttpContext c, Store s, Func<Req, IResult> fn)
        {
            var r = new Req { S = s, C = c, Form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null };
            try { lock (s) return fn(r); }
            catch (Fail f) { return Results.StatusCode(f.Status); }
        }

        public static object Ids(UserRec u) => new { generateId = u.GenerateId, publicId = u.PublicId, friendId = u.FriendId };

        /// <summary>The current offer for this os (1 Android, 0 iOS) the user has not bought yet.</summary>
        static LimitedCat Offer(Req r, UserRec u, int id = 0) => r.D.Seed.LimitedCats.Find(m =>
            (id == 0 || m.id == id) && DateTime.Parse(m.finish_datetime, CultureInfo.InvariantCulture) > DateTime.Now
            && (r["os"] == "" || (r.Int("os") == 1 ? m.android : m.ios) == 1) && !u.LimitedBought.Contains(m.id));

        static void Map(WebApplication app, Store s)
        {
            Post(app, s, "/User/Register", r =>
            {
                var u = new UserRec { Id = r.D.NextUserId++, GenerateId = Store.Token(), Uuid = r["uuid"], Created = Store.Now, Updated = Store.Now };
                u.PublicId = s.NewCode("0123456789", 10, x => x.PublicId);
                u.FriendId = s.NewCode("ABCDEFGHJKLMNPQRSTUVWXYZ23456789", 8, x => x.FriendId);
                r.D.Users.Add(u);
                s.Commit();
                return J(new { user = Ids(u) });
            });
            Post(app, s, "/User/Login", r => J(new { user = Ids(r.User) }));
            Post(app, s, "/User/InsertReferrer", r => { r.Log(r.D.Referrers, r.User.Id); return J(null); });
            Post(app, s, "/User/LoadGachaDataList", r => J(new { gachaDataList = r.D.Seed.Gacha }));
            Post(app, s, "/User/GetLimitedCat", r =>
            {
                var m = Offer(r, r.User);
                return J(new { isNone = m == null, mstLimitedCat = m });
            });
            Post(app, s, "/User/BuyLimitedCat", r =>
            {
                var u = r.User;
                var m = Offer(r, u, r.Int("mst_id")) ?? throw new Fail(400);
                u.LimitedBought.Add(m.id);
                s.Commit();
                return J(null);
            });

            Post(app, s, "/Save/Save", r =>
            {
                var u = r.User;
                // 引き継ぎ直後は送られたデータで上書きせず, 保存済みのデータを復旧用に返す
                if (u.RestorePending) return J(SaveFormat.RestoreJson(u));
                u.Save = r.Fields();
                u.Save.Remove("generate_id");
                u.Updated = Store.Now;
                s.Commit();
                return J(new { saveDto = new { id = u.Id, restore = 0 } });
            });
            Post(app, s, "/Save/Restore", r => { r.User.RestorePending = false; s.Commit(); return J(null); });

            Post(app, s, "/History/InsertHstItem", r => { r.Log(r.D.History, r.User.Id); return J(null); });
            Post(app, s, "/History/InsertHstStage", r => { r.Log(r.D.Stages, r.User.Id); return J(null); });
            Post(app, s, "/FeedBack/Send", r => { r.Log(r.D.Feedback, r.User.Id); return J(new { result = 0 }); });
            Post(app, s, "/General/GetGeneralList", r => J(new { generalList = r.D.Seed.General }));
            Post(app, s, "/Incentive/GetIncentive", r => J(new { incentive = r.D.Seed.Incentive }));
            Post(app, s, "/Purchase/GetProductList", r => J(new { productList = r.D.Seed.Products }));
            Post(app, s, "/Purchase/Verify", r =>
            {
                var u = r.User;
                if (!r.D.Seed.Products.Any(p => p.productId == r["product_id"])) throw new Fail(400);
                // レシートは一度だけ有効: TransactionID が未使用であること
                string tid;
                try { tid = JsonNode.Parse(r["receipt"])?["TransactionID"]?.GetValue<string>(); }
                catch (Exception) { throw new Fail(400); }
                if (string.IsNullOrEmpty(tid) || r.D.Purchases.Any(p => p.Fields.GetValueOrDefault("transaction_id") == tid)) throw new Fail(400);
                r.Log(r.D.Purchases, u.Id).Fields["transaction_id"] = tid;
                s.Commit();
                return J(new { result = 0 });
            });

            app.MapGet("/Ad/GetAdList", H(s, r => Results.Text(Store.ToJson(new { adList = r.D.Seed.Ads }), "application/json")));
            Post(app, s, "/Ad/InsertAdvertisingId", r =>
            {
                if (r["advertisingId"] == "") throw new Fail(400);
                if (!r.D.AdvertisingIds.Any(a => a.Fields.GetValueOrDefault("advertisingId") == r["advertisingId"])) r.Log(r.D.AdvertisingIds, 0);
                return J(new { result = 0 });
            });

            // アセットバンドル: chara_<番号> (データの猫番号) とサンプルのバンドル; 中身は名前の一覧 (JSON)
            app.MapGet("/{**path}", H(s, r =>
            {
                var path = r.C.Request.Path.Value;
                var m = Regex.Match(path, @"/AssetBundles/Android/chara_(\d+)$");
                if (m.Success && r.D.Seed.CatNumbers.Contains(int.Parse(m.Groups[1].Value)))
                    return Results.Text(Store.ToJson(new { bundle = "chara_" + m.Groups[1].Value, assets = new[] { "chara_" + m.Groups[1].Value } }), "application/json");
                var t = Regex.Match(path, @"/Test/Android/([^/]+)$");
                if (t.Success && r.D.Seed.SampleBundles.TryGetValue(t.Groups[1].Value, out var assets))
                    return Results.Text(Store.ToJson(new { bundle = t.Groups[1].Value, assets }), "application/json");
                return Results.NotFound();
            }));
        }
    }

    static class Program
    {
        static void Main()
        {
            var url = Environment.GetEnvironmentVariable("SERVER_URL") ?? Environment.GetEnvironmentVariable("UNITY_SERVER_URL") ?? "http://127.0.0.1:5080";
            var app = StandInServer.Build(url, Environment.GetEnvironmentVariable("SERVER_DATA"));
            Console.WriteLine("server stand-in on " + url);
            app.Run();
        }
    }
}
