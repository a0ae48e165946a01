// Stand-in for the Weibo hosts the code names: the public API (api.t.sina.com.cn: OAuth 1.0 request
// token, authorize page, access token and xAuth; account, statuses, friendships, direct messages),
// the inner API (api.weibo.cn: login, user edit) and weibo.com (the app's callback address, pictures).
// It answers from a small in-memory state: one account (UserName/Password), follows, posted statuses.
// The oauth_token of the Authorization header says which account calls; an unknown one is refused.
// Answers are the XML NetDefine's classes read; errors the <hash> error_code/error form (xAuth:
// a form-encoded error), the inner API's <rss> errno/errmsg. A password (xAuth, inner login) is taken over
// https only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

namespace StubWeb
{
    public static class Weibo
    {
        public class Post
        {
            public long Id;
            public string UserId, Text, CreatedAt;
            public byte[] Picture;
        }

        class Token
        {
            public string Secret, UserId, Verifier, Callback;
            public bool Access;
        }

        // Options: the one account that signs in, and the users the API knows.
        public static string UserName = "tuan@weibo.test";
        public static string Password = "tuan123";
        public static string UserId = "1000001";
        public static readonly Dictionary<string, string> Users = new Dictionary<string, string>
        {
            { "1000001", "团购小编" }, { "1660108975", "ExampleUser" }
        };
        /// <summary>How long each API answer waits (a client that gives up meanwhile gets none).</summary>
        public static TimeSpan Delay = TimeSpan.Zero;

        // State, open to tests.
        public static readonly List<Post> Statuses = new List<Post>();
        public static readonly HashSet<string> Follows = new HashSet<string>();
        public static readonly List<string[]> DeletedMessageBatches = new List<string[]>();
        static readonly Dictionary<string, Token> tokens = new Dictionary<string, Token>();
        static readonly Dictionary<string, string> gsids = new Dictionary<string, string>();
        static readonly object gate = new object();
        static long nextId = 3000000001;

        /// <summary>Forgets all state (posts, follows, tokens, batches) but the options.</summary>
        public static void Reset()
        {
            lock (gate)
            {
                Statuses.Clear(); Follows.Clear(); DeletedMessageBatches.Clear(); tokens.Clear(); gsids.Clear();
            }
        }

        class Call
        {
            public HttpContext Context;
            public string Path;
            public Dictionary<string, string> Args = new Dictionary<string, string>();
            public IFormFileCollection Files;
            public string Caller;
            public string this[string name] { get { string v; return Args.TryGetValue(name, out v) ? v : ""; } }
        }

        public static async Task Handle(HttpContext context)
        {
            Call c = new Call { Context = context, Path = context.Request.Path.Value ?? "/" };
            foreach (var q in context.Request.Query) c.Args[q.Key] = q.Value;
            if (context.Request.HasFormContentType)
            {
                IFormCollection form = await context.Request.ReadFormAsync();
                foreach (var f in form) c.Args[f.Key] = f.Value;
                c.Files = form.Files;
            }
            string auth = context.Request.Headers["Authorization"];
            if (auth != null && auth.StartsWith("OAuth "))
                foreach (Match m in Regex.Matches(auth, "(\\w+)=\"([^\"]*)\""))
                    c.Args[m.Groups[1].Value] = Uri.UnescapeDataString(m.Groups[2].Value);
            if (Delay > TimeSpan.Zero)
                await Task.Delay(Delay, context.RequestAborted);

            string host = context.Request.Host.Host.ToLowerInvariant();
            object answer;
            lock (gate)
            {
                if (host == "weibo.com")
                    answer = Site(c);
                else if (host == "api.weibo.cn")
                    answer = Inner(c);
                else if (c.Path.StartsWith("/oauth/"))
                    answer = OAuth(c);
                else
                    answer = Api(c);
            }
            if (context.Response.ContentType == null)
                context.Response.ContentType = "text/xml; charset=utf-8";
            byte[] bytes = answer as byte[] ?? Encoding.UTF8.GetBytes((string)answer);
            await context.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        static string NewKey() { return Guid.NewGuid().ToString("N"); }

        static string Now() { return DateTime.Now.ToString("ddd MMM dd HH:mm:ss +0800 yyyy", System.Globalization.CultureInfo.InvariantCulture); }

        static string Error(Call c, int status, string error)
        {
            c.Context.Response.StatusCode = status;
            return new XElement("hash", new XElement("request", c.Path), new XElement("error_code", status), new XElement("error", error)).ToString();
        }

        static string FormError(Call c, int status, string error)
        {
            c.Context.Response.StatusCode = status;
            c.Context.Response.ContentType = "text/plain; charset=utf-8";
            return "error_code=" + status + "&error=" + Uri.EscapeDataString(error);
        }

        // OAuth 1.0: request token, authorize (approves the one account), access token, xAuth.
        static string OAuth(Call c)
        {
            c.Context.Response.ContentType = "text/plain; charset=utf-8";
            Token t;
            switch (c.Path)
            {
                case "/oauth/request_token":
                    string key = NewKey();
                    tokens[key] = new Token { Secret = NewKey(), Callback = c["oauth_callback"] };
                    return "oauth_token=" + key + "&oauth_token_secret=" + tokens[key].Secret + "&oauth_callback_confirmed=true";
                case "/oauth/authorize":
                    if (!tokens.TryGetValue(c["oauth_token"], out t) || t.Access)
                        return FormError(c, 401, "40111:Error: request token not known");
                    t.UserId = UserId;
                    t.Verifier = new Random().Next(100000, 999999).ToString();
                    if (t.Callback == "" || t.Callback == "oob")
                    {
                        c.Context.Response.ContentType = "text/html; charset=utf-8";
                        return "<html><body>授权码: " + t.Verifier + "</body></html>";
                    }
                    c.Context.Response.Redirect(t.Callback + (t.Callback.Contains("?") ? "&" : "?") + "oauth_token=" + c["oauth_token"] + "&oauth_verifier=" + t.Verifier);
                    return "";
                case "/oauth/access_token":
                    string userId;
                    if (c["x_auth_mode"] == "client_auth")
                    {
                        if (!c.Context.Request.IsHttps)
                            return FormError(c, 403, "40310:Error: password only over https");
                        if (c["x_auth_username"] != UserName || c["x_auth_password"] != Password)
                            return FormError(c, 403, "40309:Error: password error");
                        userId = UserId;
                    }
                    else
                    {
                        if (!tokens.TryGetValue(c["oauth_token"], out t) || t.Access || t.Verifier == null || t.Verifier != c["oauth_verifier"])
                            return FormError(c, 401, "40112:Error: verifier not valid");
                        tokens.Remove(c["oauth_token"]);
                        userId = t.UserId;
                    }
                    string access = NewKey();
                    tokens[access] = new Token { Secret = NewKey(), UserId = userId, Access = true };
                    return "oauth_token=" + access + "&oauth_token_secret=" + tokens[access].Secret + "&user_id=" + userId;
            }
            return FormError(c, 404, "40400:Error: no such api");
        }

        static XElement UserXml(string id)
        {
            string name;
            Users.TryGetValue(id, out name);
            return new XElement("user", new XElement("id", id), new XElement("screen_name", name), new XElement("name", name),
                new XElement("followers_count", Follows.Count(f => f.EndsWith(">" + id))),
                new XElement("friends_count", Follows.Count(f => f.StartsWith(id + ">"))),
                new XElement("statuses_count", Statuses.Count(p => p.UserId == id)));
        }

        static XElement StatusXml(Post p)
        {
            XElement x = new XElement("status", new XElement("created_at", p.CreatedAt), new XElement("id", p.Id), new XElement("text", p.Text),
                new XElement("source", new XElement("a", new XAttribute("href", "http://weibo.com"), "stubs")),
                new XElement("favorited", "false"), new XElement("truncated", "false"));
            if (p.Picture != null)
                x.Add(new XElement("original_pic", "http://weibo.com/pic/" + p.Id + ".jpg"));
            x.Add(UserXml(p.UserId));
            return x;
        }

        static XElement Side(string name, string id, string other)
        {
            return new XElement(name, new XElement("id", id), new XElement("screen_name", Users.ContainsKey(id) ? Users[id] : ""),
                new XElement("following", Follows.Contains(id + ">" + other) ? "true" : "false"),
                new XElement("followed_by", Follows.Contains(other + ">" + id) ? "true" : "false"),
                new XElement("notifications_enabled", "false"));
        }

        /// <summary>The target user of a call: user_id (or target_id), else screen_name.</summary>
        static string Target(Call c, string idName, string nameName)
        {
            if (c[idName] != "")
                return Users.ContainsKey(c[idName]) ? c[idName] : null;
            return Users.FirstOrDefault(u => u.Value == c[nameName]).Key;
        }

        static string Api(Call c)
        {
            Token t;
            // Only the oauth_token is looked at, here and in OAuth. No oauth_signature, timestamp,
            // nonce or consumer key is checked, and the token secrets handed out are never used.
            // So any request that carries a known access token passes, while an OAuth 1.0 provider
            // refuses a request whose signature does not verify.
            if (!tokens.TryGetValue(c["oauth_token"], out t) || !t.Access)
                return Error(c, 401, "40109:Error: token not known");
            string me = t.UserId;
            string path = Regex.Replace(c.Path, "\\.(xml|json)$", "");
            switch (path)
            {
                case "/account/verify_credentials":
                    return UserXml(me).ToString();
                case "/statuses/update":
                case "/statuses/upload":
                    if (c["status"] == "")
                        return Error(c, 400, "40025:Error: text is empty");
                    Post p = new Post { Id = nextId++, UserId = me, Text = c["status"], CreatedAt = Now() };
                    IFormFile pic = c.Files == null ? null : c.Files["pic"];
                    if (path == "/statuses/upload")
                    {
                        if (pic == null)
                            return Error(c, 400, "40070:Error: pic is missing");
                        MemoryStream m = new MemoryStream();
                        pic.CopyTo(m);
                        p.Picture = m.ToArray();
                    }
                    Statuses.Add(p);
                    return StatusXml(p).ToString();
                case "/statuses/friends_timeline":
                    long since = c["since_id"] == "" ? 0 : long.Parse(c["since_id"]);
                    long max = c["max_id"] == "" ? long.MaxValue : long.Parse(c["max_id"]);
                    int count = c["count"] == "" ? 20 : int.Parse(c["count"]);
                    int page = c["page"] == "" ? 1 : int.Parse(c["page"]);
                    var list = Statuses.Where(s => (s.UserId == me || Follows.Contains(me + ">" + s.UserId)) && s.Id > since && s.Id <= max)
                        .OrderByDescending(s => s.Id).Skip((page - 1) * count).Take(count);
                    return new XElement("statuses", list.Select(StatusXml)).ToString();
                case "/friendships/create":
                    string target = Target(c, "user_id", "screen_name");
                    if (target == null)
                        return Error(c, 400, "40017:Error: user does not exists");
                    if (!Follows.Add(me + ">" + target))
                        return Error(c, 403, "40303:Error: already followed");
                    return UserXml(target).ToString();
                case "/friendships/show":
                    string source = c["source_id"] != "" || c["source_screen_name"] != "" ? Target(c, "source_id", "source_screen_name") : me;
                    string other = Target(c, "target_id", "target_screen_name");
                    if (source == null || other == null)
                        return Error(c, 400, "40017:Error: user does not exists");
                    return new XElement("relationship", Side("source", source, other), Side("target", other, source)).ToString();
                case "/direct_messages/destroy_batch":
                    string[] ids = c["ids"].Split(',');
                    DeletedMessageBatches.Add(ids);
                    return new XElement("direct_messages", ids.Select(id => new XElement("direct_message", new XElement("id", id)))).ToString();
            }
            return Error(c, 404, "40400:Error: no such api");
        }

        static string InnerError(string errno, string errmsg)
        {
            return new XElement("rss", new XElement("errno", errno), new XElement("errmsg", errmsg)).ToString();
        }

        static string Inner(Call c)
        {
            switch (c.Path)
            {
                case "/interface/f/ttt/v3/login.php":
                    if (!c.Context.Request.IsHttps)
                        return InnerError("-101", "密码只能经https发送");
                    if (c["u"] != UserName || c["p"] != Password)
                        return InnerError("-100", "用户名或密码错误");
                    string gsid = NewKey();
                    gsids[gsid] = UserId;
                    return new XElement("rss", new XElement("gsid", gsid), new XElement("uid", UserId), new XElement("nick", Users[UserId]), new XElement("status", "1")).ToString();
                case "/interface/f/ttt/v3/edituserinfo.php":
                    string uid;
                    if (!gsids.TryGetValue(c["gsid"], out uid))
                        return InnerError("-200", "gsid不存在");
                    if (c["nick"] != "")
                        Users[uid] = c["nick"];
                    return new XElement("rss", new XElement("result", "1"), new XElement("nick", Users[uid])).ToString();
            }
            c.Context.Response.StatusCode = 404;
            return InnerError("-404", "no such interface");
        }

        static object Site(Call c)
        {
            Match m = Regex.Match(c.Path, "^/pic/(\\d+)\\.jpg$");
            if (m.Success)
            {
                Post p = Statuses.FirstOrDefault(s => s.Id.ToString() == m.Groups[1].Value && s.Picture != null);
                if (p == null)
                {
                    c.Context.Response.StatusCode = 404;
                    return "";
                }
                c.Context.Response.ContentType = "image/jpeg";
                return p.Picture;
            }
            c.Context.Response.ContentType = "text/html; charset=utf-8";
            return "<html><body>微博</body></html>";
        }
    }
}
