// Stands in for the game's server: the Friend endpoints (lists, requests, search, recommend, visits, greetings, support rewards).
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using static Server.SaveFormat;
using static Server.StandInServer;

namespace Server
{
    static class FriendApi
    {
        static bool IsFriend(Data d, int a, int b) => d.Friends.Any(p => (p.A == a && p.B == b) || (p.A == b && p.B == a));
        static bool Requested(Data d, int from, int to) => d.Requests.Any(p => p.A == from && p.B == to);
        static List<int> FriendsOf(Data d, int a) => d.Friends.Where(p => p.A == a || p.B == a).Select(p => p.A == a ? p.B : p.A).ToList();
        static List<int> Ids(string s) => s.Split(',').Select(x => int.TryParse(x, out var v) ? v : 0).ToList();

        static object Profile(UserRec u) => new
        {
            user_id = u.Id, name = Get(u, "name"), cat_no = GetInt(u, "cat_no", 1), cat_size = GetInt(u, "cat_size"), cat_exp = GetInt(u, "cat_exp"),
            badge_all = Get(u, "badge_all"), badge_select = GetInt(u, "badge_select"), comment = Get(u, "comment"), update_datetime = u.Updated,
        };
        static List<object> Profiles(Req r, IEnumerable<int> ids) => ids.Select(r.S.Find).Where(u => u != null).Select(Profile).ToList();

        /// <summary>FriendInfoJson: friends, requests sent (requestList), requests received (unapprovedList).</summary>
        static Microsoft.AspNetCore.Http.IResult Info(Req r, UserRec u, int value1 = 0, List<object> friendList = null) => J(new
        {
            friendList = friendList ?? Profiles(r, FriendsOf(r.D, u.Id)),
            requestList = Profiles(r, r.D.Requests.Where(p => p.A == u.Id).Select(p => p.B)),
            unapprovedList = Profiles(r, r.D.Requests.Where(p => p.B == u.Id).Select(p => p.A)),
            max_friend = r.D.Seed.MaxFriend,
            value_1 = value1,
        });

        /// <summary>Why u cannot ask t: 1 no such user, 2 oneself, 3 already friends, 4 a request is pending; 0 none.</summary>
        static int Check(Req r, UserRec u, UserRec t) =>
            t == null ? 1 : t.Id == u.Id ? 2 : IsFriend(r.D, u.Id, t.Id) ? 3 : Requested(r.D, u.Id, t.Id) || Requested(r.D, t.Id, u.Id) ? 4 : 0;

        static bool Greeted(Data d, UserRec u, UserRec t) => d.Greetings.Any(g => g.A == u.Id && g.B == t.Id && g.Date == Store.Today);

        static object Support(Req r, UserRec u)
        {
            int n = u.Supporters.Count;
            var last = n > 0 ? r.S.Find(u.Supporters[n - 1]) : null;
            return new { isReward = n > 0, userName = last == null ? "" : Get(last, "name"), userNum = n, coin = n * r.D.Seed.SupportCoin, heart = n * r.D.Seed.SupportHeart };
        }

        public static void Map(WebApplication app, Store s)
        {
            Post(app, s, "/Friend/GetFriendList", r => Info(r, r.User));
            Post(app, s, "/Friend/ProcessCancel", r =>
            {
                var u = r.User; var ids = Ids(r["user_id"]);
                r.D.Requests.RemoveAll(p => p.A == u.Id && ids.Contains(p.B));
                s.Commit();
                return Info(r, u);
            });
            Post(app, s, "/Friend/ProcessRejection", r =>
            {
                var u = r.User; var ids = Ids(r["user_id"]);
                r.D.Requests.RemoveAll(p => p.B == u.Id && ids.Contains(p.A));
                s.Commit();
                return Info(r, u);
            });
            // value_1: 1 自分の友達が上限, 2 相手の友達が上限, 3 申請がもう無い, 0 承認した
            Post(app, s, "/Friend/ProcessApproval", r =>
            {
                var u = r.User; var t = s.Find(r.Int("user_id"));
                if (t == null || !Requested(r.D, t.Id, u.Id)) return Info(r, u, 3);
                if (FriendsOf(r.D, u.Id).Count >= r.D.Seed.MaxFriend) return Info(r, u, 1);
                if (FriendsOf(r.D, t.Id).Count >= r.D.Seed.MaxFriend) return Info(r, u, 2);
                r.D.Requests.RemoveAll(p => (p.A == t.Id && p.B == u.Id) || (p.A == u.Id && p.B == t.Id));
                r.D.Friends.Add(new Pair { A = t.Id, B = u.Id, Date = Store.Now });
                s.Commit();
                return Info(r, u);
            });
            Post(app, s, "/Friend/ReleaseFriend", r =>
            {
                var u = r.User; int t = r.Int("user_id");
                r.D.Friends.RemoveAll(p => (p.A == u.Id && p.B == t) || (p.A == t && p.B == u.Id));
                s.Commit();
                return Info(r, u);
            });
            Post(app, s, "/Friend/SearchFriend", r =>
            {
                var u = r.User; var code = r["search_code"].ToUpperInvariant();
                var t = r.D.Users.Find(x => x.FriendId == code);
                int c = Check(r, u, t);
                return c != 0 ? Info(r, u, c) : Info(r, u, 0, new List<object> { Profile(t) });
            });
            Post(app, s, "/Friend/SendRequest", r =>
            {
                var u = r.User; var t = s.Find(r.Int("user_id"));
                int c = Check(r, u, t);
                if (c == 0) { r.D.Requests.Add(new Pair { A = u.Id, B = t.Id, Date = Store.Now }); s.Commit(); }
                return Info(r, u, c);
            });
            // おすすめ: まだ関わりの無いユーザーを, 最近セーブした順に
            Post(app, s, "/Friend/GetRecommend", r =>
            {
                var u = r.User;
                var list = r.D.Users.Where(t => Check(r, u, t) == 0).OrderByDescending(t => t.Updated).Take(r.D.Seed.RecommendCount).Select(Profile).ToList();
                return Info(r, u, 0, list);
            });
            Post(app, s, "/Friend/GetHouseData", r =>
            {
                var u = r.User; var t = s.Find(r.Int("user_id")) ?? throw new Fail(404);
                var o = Lists(t);
                o["name"] = Get(t, "name");
                o["comment"] = Get(t, "comment");
                o["greeting"] = t.Id != u.Id && !Greeted(r.D, u, t) ? 1 : 0;
                return J(o);
            });
            // あいさつは1日1回: 訪問先に応援が1つ貯まる
            Post(app, s, "/Friend/SetGreeting", r =>
            {
                var u = r.User; var t = s.Find(r.Int("user_id")) ?? throw new Fail(404);
                if (t.Id == u.Id || Greeted(r.D, u, t)) throw new Fail(400);
                r.D.Greetings.Add(new Pair { A = u.Id, B = t.Id, Date = Store.Today });
                t.Supporters.Add(u.Id);
                s.Commit();
                return J(null);
            });
            Post(app, s, "/Friend/CheckSupportReward", r => J(Support(r, r.User)));
            Post(app, s, "/Friend/ResetSupport", r =>
            {
                var u = r.User; var o = Support(r, u);
                u.Supporters.Clear();
                s.Commit();
                return J(o);
            });
        }
    }
}
