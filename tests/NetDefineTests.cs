/*
 * Exercises NetEngine in process against the stub web server, reached through a proxy set as the
 * default for both HttpClient and WebRequest. The constructor wipes the store, makes DataMgr
 * reload as if in a new process, resets the stub and sets the app and AES values. SignIn logs in
 * and then installs both callbacks: otherCallBack delivers the raw response with its error code,
 * request id and body, while insideCallBack delivers the success flag and the parsed object. Next
 * takes callbacks from blocking collections with a ten-second limit, so a missing one fails the
 * test instead of hanging.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using NetDefine;
using StubWeb;
using TalbeVo;
using Xunit;

namespace Tests
{
    /// <summary>The Weibo library's jobs (17-20), through NetEngine against stubs/Web's Weibo part.</summary>
    public class NetDefineTests
    {
        /// <summary>
        /// Static, so one stub server is shared by every test in the class; state changed on it
        /// must be reset or restored.
        /// </summary>
        static readonly WebServer Web = WebServer.Start();
        readonly NetEngine engine = new NetEngine();
        readonly BlockingCollection<object[]> inside = new BlockingCollection<object[]>();
        readonly BlockingCollection<otherCallbackResponse> other = new BlockingCollection<otherCallbackResponse>();
        readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        public NetDefineTests()
        {
            TestStore.Clean();
            NewProcess();
            // Both defaults are set so that requests through either API reach the stub.
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(Web.ProxyAddress);
            Weibo.Reset();
            Weibo.Delay = TimeSpan.Zero;
            ServiceData.AppKey = "key";
            ServiceData.AppSecret = "secret";
            ServiceData.AesKey = "0123456789abcdef";
            ServiceData.AesIV = "fedcba9876543210";
        }

        /// <summary>DataMgr forgets its loaded accounts, as in a new process.</summary>
        static void NewProcess()
        {
            // Clears the private static field by its name, so the next getInstance loads accounts
            // from the store again.
            typeof(DataMgr).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static T Next<T>(BlockingCollection<T> calls)
        {
            T call;
            Assert.True(calls.TryTake(out call, 10000), "no callback");
            return call;
        }

        /// <summary>Counts the requests in flight started under it, as the phone's UI thread does.</summary>
        class Requests : SynchronizationContext
        {
            int pending;
            /// <summary>
            /// The counter rises when an async operation starts under this context and falls when
            /// it completes; Idle waits up to ten seconds for zero.
            /// </summary>
            public override void OperationStarted() { Interlocked.Increment(ref pending); }
            public override void OperationCompleted() { Interlocked.Decrement(ref pending); }
            public bool Idle() { return SpinWait.SpinUntil(() => pending == 0, 10000); }
        }

        /// <summary>XAuthLogin, waiting until its last request has ended (the account is saved after the callback).</summary>
        string SignIn(string password)
        {
            var done = new BlockingCollection<string>();
            var requests = new Requests();
            // The context is set only while XAuthLogin starts its requests, so their async work
            // registers with the counter, then cleared so later code does not use it.
            SynchronizationContext.SetSynchronizationContext(requests);
            engine.XAuthLogin(Weibo.UserName, password, true, (ok, code, message) => done.Add(ok + " " + code));
            SynchronizationContext.SetSynchronizationContext(null);
            string result = Next(done);
            Assert.True(requests.Idle());
            // The callbacks are installed after sign-in, so the collections receive only requests
            // made afterwards.
            engine.insideCallBack = (type, requestId, queueId, ok, response, more, userMore) => inside.Add(new[] { ok, response });
            engine.otherCallBack = (type, response) => other.Add(response);
            return result;
        }

        object Inside(bool success)
        {
            object[] call = Next(inside);
            Assert.Equal(success, call[0]);
            return call[1];
        }

        [Fact]
        public void NetRequestPostsSignedKeepsTheQueuedPostUntilSentAndMergesTheTimelineWithTheCache()
        {
            SignIn(Weibo.Password);
            // The delay keeps the upload in flight long enough to see its queued file.
            Weibo.Delay = TimeSpan.FromMilliseconds(500);
            Assert.True(engine.NetRequest(ServiceType.UPLOAD_MESSAGE, new UploadMessage { _status = "第一条", _queueId = "q1", requestId = "r1" }));
            // While in flight the post is stored as <queueId>.message under Queue/sending; it is
            // removed after success.
            Assert.Equal(new[] { "q1.message" }, store.GetFileNames("Queue/sending/*"));
            // The raw response comes with error code "0" and the request id that was sent.
            var raw = Next(other);
            Assert.Equal("0", raw._errCode);
            Assert.Equal("r1", raw._requestID);
            Assert.Contains("<text>第一条</text>", raw._content);
            Assert.Equal("第一条", ((Status)Inside(true)).Text);
            Assert.Empty(store.GetFileNames("Queue/sending/*"));
            Weibo.Delay = TimeSpan.Zero;

            engine.NetRequest(ServiceType.FRIENDS_TIMELINE, new FriendTimeline { _count = "5" });
            var first = (Statuses)Inside(true);
            using (var file = store.CreateFile("TempJPEG.jpg")) file.Write(new byte[] { 1, 2, 3 }, 0, 3);
            engine.NetRequest(ServiceType.UPLOAD_MESSAGE_PIC, new UploadPic { _messageText = "第二条", _picPath = "TempJPEG.jpg" });
            Inside(true);
            Assert.Equal(new byte[] { 1, 2, 3 }, Weibo.Statuses.Last().Picture);
            engine.NetRequest(ServiceType.FRIENDS_TIMELINE, new FriendTimeline { _count = "5", _sinceID = first.Status[0].Id });
            var merged = (Statuses)Inside(true);
            // The since-id timeline reports one new status and merges it, newest first, with the
            // cached one.
            Assert.Equal(1, merged.newCount);
            Assert.Equal(new[] { "第二条", "第一条" }, merged.Status.Select(s => s.Text));
            Assert.Equal("团购小编", merged.Status[0].User.ScreenName);
        }

        [Fact]
        public void AServerErrorReachesBothCallbacksMappedAndMovesTheQueuedPostToFailed()
        {
            SignIn(Weibo.Password);
            // A post without text makes the stub answer with an error.
            engine.NetRequest(ServiceType.UPLOAD_MESSAGE, new UploadMessage { _queueId = "q2" });
            var raw = Next(other);
            // The raw code is "006" with the server's specific code beside it, while the parsed
            // error carries the HTTP status and the same inner code, and the queued post moves to
            // Queue/faild.
            Assert.Equal("006", raw._errCode);
            Assert.Equal("40025", raw._specificCode);
            var error = (ErrorRes)Inside(false);
            Assert.Equal("400", error.ErrCode);
            Assert.Equal("40025", error.InnErrcode);
            Assert.Equal(new[] { "q2.message" }, store.GetFileNames("Queue/faild/*"));
        }

        [Fact]
        public void ACommandOfTheWrongTypeAnswers021WithoutARequest()
        {
            SignIn(Weibo.Password);
            // A command of the wrong type is refused without a request, and both callbacks get
            // "021".
            Assert.False(engine.NetRequest(ServiceType.FRIENDS_TIMELINE, new UploadMessage()));
            Assert.Equal("021", Next(other)._errCode);
            Assert.Equal("021", ((ErrorRes)Inside(false)).ErrCode);
        }

        [Fact]
        public void XAuthLoginKeepsTheAccountEncryptedAcrossARestartAndUserActivateSetsTheNick()
        {
            Assert.Equal("True 0", SignIn(Weibo.Password));
            // After the simulated restart the account is read back from Account.xml, whose text
            // does not contain the token.
            NewProcess();
            string token, secret;
            DataMgr.getInstance().GetCurrentTokenInfo(out token, out secret);
            Assert.Equal(Weibo.UserId, DataMgr.getInstance().GetCurrentUserID());
            Assert.NotEqual("", DataMgr.getInstance().GetCurrentGsID());
            using (var reader = new StreamReader(store.OpenFile("Account.xml", FileMode.Open)))
                Assert.DoesNotContain(token, reader.ReadToEnd());
            engine.NetRequest(ServiceType.VERIFY_CREDENTIALS, null);
            Assert.Equal("团购小编", ((User)Inside(true)).ScreenName);

            var done = new BlockingCollection<string>();
            engine.UserActivate(Weibo.UserName, Weibo.Password, "新昵称", "f", (ok, code, message) => done.Add(ok + " " + code));
            try
            {
                Assert.Equal("True 0", Next(done));
                Assert.Equal("新昵称", Weibo.Users[Weibo.UserId]);
            }
            finally
            {
                // Restores the nick on the shared stub so that other tests see the original name.
                Weibo.Users[Weibo.UserId] = "团购小编";
            }
        }

        [Fact]
        public void XAuthLoginMapsAWrongPasswordTo004AndNoNetworkTo005()
        {
            Assert.Equal("False 004", SignIn("wrong"));
            // A wrong password leaves no stored user id.
            Assert.Equal("", DataMgr.getInstance().GetCurrentUserID());
            // Port 1 on loopback is expected not to answer, which gives the no-network code "005".
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
            Assert.Equal("False 005", SignIn(Weibo.Password));
        }

        [Fact]
        public void GeniusRequestDeletesInChunksOfTwentyAndNetStopRequestStopsTheRequestInFlight()
        {
            SignIn(Weibo.Password);
            string[] ids = Enumerable.Range(1, 45).Select(i => "m" + i).ToArray();
            Assert.True(engine.GeniusRequest(ServiceType.BATCH_DELETE_DIRECT_MESSAGE, new BatchCmd { idsArray = ids }));
            for (int i = 0; i < 3; i++)
                Assert.Equal("0", Next(other)._errCode);
            // 45 ids give batches of 20, 20 and 5. Sizes and ids are compared sorted, so the order
            // in which the batches arrive does not matter.
            Assert.Equal(new[] { 5, 20, 20 }, Weibo.DeletedMessageBatches.Select(b => b.Length).OrderBy(n => n));
            Assert.Equal(ids.OrderBy(id => id), Weibo.DeletedMessageBatches.SelectMany(b => b).OrderBy(id => id));

            Weibo.Delay = TimeSpan.FromSeconds(1);
            engine.NetRequest(ServiceType.UPLOAD_MESSAGE, new UploadMessage { _status = "不发了" });
            engine.NetStopRequest();
            // Stopping the request in flight reports "005".
            Assert.Equal("005", Next(other)._errCode);
            // Waiting longer than the stub's one-second delay shows the stopped post never reached
            // the server.
            Thread.Sleep(1500);
            Assert.Empty(Weibo.Statuses);
        }

        [Fact]
        public void RequestsWithAnEmptyCursorOrNoDataAreSent()
        {
            SignIn(Weibo.Password);
            // A friends request without a cursor and a trends request without data are still sent.
            Assert.True(engine.NetRequest(ServiceType.GET_FRIENDS, new GetFriends_Fans { _userId = Weibo.UserId }));
            Assert.Contains("/statuses/friends", Next(other)._content);
            Assert.True(engine.NetRequest(ServiceType.HOURLYHOT_TRENDS_OPEN, null));
            Assert.Contains("/trends/hourly", Next(other)._content);
        }

        [Fact]
        public void ResponsesAreReadUnderTheirElementNamesAndAMissingNickStaysNull()
        {
            var message = (DirectMessage)new XmlSerializer(typeof(DirectMessage)).Deserialize(new StringReader(
                "<direct_message><id>1</id><sender_screen_name>团购小编</sender_screen_name><recipient_screen_name>ExampleUser</recipient_screen_name></direct_message>"));
            Assert.Equal(("团购小编", "ExampleUser"), (message.SenderScreenName, message.RecipientScreenName));
            var post = (Mblog)new XmlSerializer(typeof(Mblog), new XmlRootAttribute("mblog")).Deserialize(new StringReader("<mblog><uid>1000001</uid></mblog>"));
            // The element names come from the serializer mappings, and a missing nick element
            // leaves Nick null.
            Assert.Null(post.Nick);
        }

        [Fact]
        public void ReduceQualityCopiesAPictureOfUnknownSizeAndPendingPostsSurviveSerialization()
        {
            byte[] picture = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            var source = new MemoryStream(picture);
            string newPath;
            DataMgr.getInstance().imageQuality = ImageQuality.MID;
            Assert.True(TalnenexTool.ReduceQuality(source, "Shared/deal.jpg", out newPath));
            Assert.Equal("Temp/tempPost_deal.jpg", newPath);
            using (var copy = new MemoryStream())
            {
                using (var file = store.OpenFile(newPath, FileMode.Open)) file.CopyTo(copy);
                Assert.Equal(picture, copy.ToArray());
            }
            Assert.Equal(0, source.Position);
            // A 5 MB picture is refused, with an empty path.
            Assert.False(TalnenexTool.ReduceQuality(new MemoryStream(new byte[5 * 1024 * 1024]), "Shared/big.jpg", out newPath));
            Assert.Equal("", newPath);
            Assert.EndsWith("Microsoft; PhoneHost)", TalnenexTool.GetUserAgent());

            CmdBase[] posts = { new UploadMessage { _status = "a" }, new UploadPic { _messageText = "b", _picPath = "p.jpg" },
                new Reply_Comment { _commentText = "c", _ifRepost = true }, new RepostMessage { _messageText = "d" }, new SendDirectMessage { _messageText = "e", _userId = "7" } };
            foreach (CmdBase post in posts)
            {
                // Each post type saves to post.<extension>, and a fresh instance loads it back as
                // the same type with every public field equal.
                Assert.True(post.Serialize("post." + post.extension));
                CmdBase back = ((CmdBase)Activator.CreateInstance(post.GetType())).Deserialize("post." + post.extension);
                Assert.IsType(post.GetType(), back);
                foreach (FieldInfo field in post.GetType().GetFields())
                    Assert.Equal(field.GetValue(post), field.GetValue(back));
            }
            Assert.True(new FriendShip { _userId = "7" }.Serialize("friendship.xml"));
            // A friendship command saves, but loading it returns null.
            Assert.Null(new FriendShip().Deserialize("friendship.xml"));
        }
    }
}
