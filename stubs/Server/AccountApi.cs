// Stands in for the game's server: account takeover (serial + password) and the Twitter OAuth, media and status calls.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static Server.StandInServer;

namespace Server
{
    static class AccountApi
    {
        static object Dto(TakeoverRec t) => t == null ? null : new { uid = t.Uid, public_id = t.PublicId };

        /// <summary>The oauth_token of the Authorization header, or of the form.</summary>
        static string OAuthToken(Req r)
        {
            var m = Regex.Match(r.C.Request.Headers.Authorization.ToString(), "oauth_token=\"([^\"]*)\"");
            return m.Success ? Uri.UnescapeDataString(m.Groups[1].Value) : r["oauth_token"];
        }

        /// <summary>The access token the call is signed with (401 without one).</summary>
        static TwToken Access(Req r) =>
            r.C.Request.Headers.Authorization.ToString().StartsWith("OAuth ") ? r.D.TwitterTokens.Find(t => t.Access && t.Token == OAuthToken(r)) ?? throw new Fail(401) : throw new Fail(401);

        static IResult Text(string s) => Results.Text(s, "text/plain");
        static IResult Json(object o) => Results.Text(Store.ToJson(o), "application/json");

        public static void Map(WebApplication app, Store s)
        {
            Post(app, s, "/Takeover/GetTakeover", r => { var u = r.User; return J(new { takeover = Dto(r.D.Takeovers.Find(t => t.UserId == u.Id)) }); });
            Post(app, s, "/Takeover/InsertData", r =>
            {
                var u = r.User;
                if (r["public_id"] != u.PublicId || r["password"] == "") throw new Fail(400);
                if (r.D.Takeovers.Any(t => t.PublicId == u.PublicId)) return J(new { takeover = (object)null, result = 1 });
                var rec = new TakeoverRec { Uid = Store.Token(), UserId = u.Id, PublicId = u.PublicId, Password = r["password"] };
                r.D.Takeovers.Add(rec);
                s.Commit();
                return J(new { takeover = Dto(rec), result = 0 });
            });
            Post(app, s, "/Takeover/UpdatePassword", r =>
            {
                var rec = r.D.Takeovers.Find(t => t.Uid == r["uid"] && t.Password == r["old_password"]);
                if (rec == null || r["password"] == "") throw new Fail(400);
                rec.Password = r["password"];
                s.Commit();
                return J(new { takeover = Dto(rec) });
            });
            // 引き継ぎ: 旧アカウントを復旧待ちにし, その番号を返す (次の Save/Save が restore = 1 で答える)
            Post(app, s, "/Takeover/TransferData", r =>
            {
                var u = r.User;
                var rec = r.D.Takeovers.Find(t => t.PublicId == r["public_id"] && t.Password == r["password"]);
                if (rec == null || rec.UserId == u.Id) throw new Fail(400);
                var old = s.Find(rec.UserId) ?? throw new Fail(400);
                old.RestorePending = true;
                s.Commit();
                return J(new { takeover = Dto(rec), user = Ids(old) });
            });

            Post(app, s, "/oauth/request_token", r =>
            {
                var t = new TwToken { Token = Store.Token(), Secret = Store.Token() };
                r.D.TwitterTokens.Add(t);
                s.Commit();
                return Text($"oauth_token={t.Token}&oauth_token_secret={t.Secret}&oauth_callback_confirmed=true");
            });
            Post(app, s, "/oauth/access_token", r =>
            {
                // Any oauth_verifier is ignored, so a request token is exchanged without an
                // authorisation step; Twitter requires the verifier before it issues an access
                // token.
                var req = r.D.TwitterTokens.Find(t => !t.Access && t.Token == OAuthToken(r)) ?? throw new Fail(401);
                r.D.TwitterTokens.Remove(req);
                var id = r.D.NextTwitterId++;
                var t = new TwToken { Token = id + "-" + Store.Token(), Secret = Store.Token(), Access = true, TwUserId = id, ScreenName = "user" + id };
                r.D.TwitterTokens.Add(t);
                s.Commit();
                return Text($"oauth_token={t.Token}&oauth_token_secret={t.Secret}&user_id={t.TwUserId}&screen_name={t.ScreenName}");
            });
            Post(app, s, "/1.1/media/upload.json", r =>
            {
                // Only the token is matched; the oauth_signature and consumer key are never
                // checked, whereas Twitter answers 401 to a badly signed call.
                var t = Access(r);
                // Only a multipart file named media is taken; Twitter's upload endpoint also
                // accepts base64 data in media_data.
                var f = r.Form?.Files["media"] ?? throw new Fail(400);
                var ms = new MemoryStream();
                f.CopyTo(ms);
                var m = new TwMedia { Id = (r.D.NextTwitterId++).ToString(), Token = t.Token, Png = Convert.ToBase64String(ms.ToArray()) };
                r.D.Media.Add(m);
                s.Commit();
                return Json(new { media_id_string = m.Id });
            });
            Post(app, s, "/1.1/statuses/update.json", r =>
            {
                var t = Access(r);
                var ids = r["media_ids"].Split(',', StringSplitOptions.RemoveEmptyEntries);
                // No length limit and no duplicate check are applied to the text, while Twitter
                // rejects overlong and repeated statuses.
                if (r["status"] == "" && ids.Length == 0 || ids.Any(id => !r.D.Media.Any(m => m.Id == id && m.Token == t.Token))) throw new Fail(400);
                var tw = new Tweet { Id = (r.D.NextTwitterId++).ToString(), Token = t.Token, Text = r["status"], MediaIds = string.Join(",", ids), Time = Store.Now };
                r.D.Tweets.Add(tw);
                s.Commit();
                return Json(new { id_str = tw.Id, text = tw.Text });
            });
        }
    }
}
