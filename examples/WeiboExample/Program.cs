// The Weibo library (NetDefine) as a caller uses it: sign in with XAuthLogin, then with NetRequest
// read the friends timeline, post a status and read what is newer, printing what the callbacks deliver.
// Run against stubs/Web: dotnet run --project examples/WeiboExample -- http://127.0.0.1:8080 [user password]
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using NetDefine;
using TalbeVo;

static class Program
{
    /// <summary>
    /// Each insideCallBack and the sign-in callback set it, and Main waits once per step, so the
    /// steps run one after another.
    /// </summary>
    static readonly AutoResetEvent done = new AutoResetEvent(false);

    static void Main(string[] args)
    {
        // Both HttpClient and WebRequest go through the proxy from the first argument, the local
        // stub by default.
        HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(args.Length > 0 ? args[0] : "http://127.0.0.1:8080");
        // User and password are read only when both follow the address; otherwise the defaults
        // apply.
        string user = args.Length > 2 ? args[1] : "tuan@weibo.test", password = args.Length > 2 ? args[2] : "tuan123";
        ServiceData.AppKey = "example-key";
        ServiceData.AppSecret = "example-secret";
        // Key and IV are 16 characters each, lengths AES accepts, so the signed-in account can be
        // saved.
        ServiceData.AesKey = "0123456789abcdef";
        ServiceData.AesIV = "fedcba9876543210";

        NetEngine engine = new NetEngine();
        bool signedIn = false;
        engine.XAuthLogin(user, password, true, (ok, code, message) =>
        {
            Console.WriteLine("XAuthLogin: {0} {1} {2}", ok, code, message);
            signedIn = ok;
            done.Set();
        });
        done.WaitOne();
        // A failed sign-in ends the run before any request.
        if (!signedIn)
            return;

        string newest = "";
        // Raw answers are only printed, by length; this callback does not set done.
        engine.otherCallBack = (type, r) => Console.WriteLine("{0} raw: errCode {1}, {2} chars", type, r._errCode, r._content.Length);
        engine.insideCallBack = (type, requestId, queueId, ok, response, hasMore, isMore) =>
        {
            Status status = response as Status;
            Statuses statuses = response as Statuses;
            ErrorRes error = response as ErrorRes;
            if (status != null)
                Console.WriteLine("{0}: posted #{1} \"{2}\"", type, status.Id, status.Text);
            if (statuses != null)
            {
                Console.WriteLine("{0}: {1} new, {2} in the cached timeline", type, statuses.newCount, statuses.Status == null ? 0 : statuses.Status.Length);
                foreach (Status s in statuses.Status ?? new Status[0])
                    Console.WriteLine("  #{0} {1}: {2}", s.Id, s.User.ScreenName, s.Text);
                // The first status's id becomes the since id of the last read.
                if (statuses.Status != null)
                    newest = statuses.Status[0].Id;
            }
            if (error != null)
                Console.WriteLine("{0} failed: {1} {2}", type, error.ErrCode, error.ErrInfo);
            done.Set();
        };
        // Run after the sign-in, so the cache file name carries the current account's user id.
        DataMgr.getInstance().DeleteCaches(ServiceType.FRIENDS_TIMELINE, "");
        engine.NetRequest(ServiceType.FRIENDS_TIMELINE, new FriendTimeline { _count = "5" });
        done.WaitOne();
        engine.NetRequest(ServiceType.UPLOAD_MESSAGE, new UploadMessage { _status = "Hello from the example at " + DateTime.Now.ToString("HH:mm:ss") });
        done.WaitOne();
        // newest is still "" here when the first read returned no statuses.
        engine.NetRequest(ServiceType.FRIENDS_TIMELINE, new FriendTimeline { _count = "5", _sinceID = newest });
        done.WaitOne();
    }
}
