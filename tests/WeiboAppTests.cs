/*
 * Drives the app through a Phone host with text commands such as tap, back, pivot and quit, and
 * checks the screen text it returns, settings and files in the app's store, and what the stub
 * Weibo service recorded. The constructor resets the stub, starts the phone and picks the city 上海,
 * and Dispose shuts the phone down. Weibo is reached through static members, so its state carries
 * across tests and each test starts from a reset stub.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using StubWeb;
using Xunit;

namespace Tests
{
    /// <summary>About's buttons and sharing to Weibo (sign-in, cancel, follow, share), through the phone host.</summary>
    public class WeiboAppTests : IDisposable
    {
        const string Tiles = "Shared/ShellContent/Tiles/拉手网：仅售";
        readonly Phone phone = new Phone();

        public WeiboAppTests()
        {
            // The reset comes before the phone starts, so tokens, follows and statuses left by an
            // earlier test cannot leak in.
            Weibo.Reset();
            phone.Start();
            // The chosen city shows up later, for example as the "[上海]" prefix of shared text and
            // in the app bar.
            phone.Do("tap 上海");
        }

        public void Dispose() { phone.Dispose(); }

        /// <summary>
        /// Returns null when no setting has that key, which the tests use to check that a key was
        /// never saved or was removed.
        /// </summary>
        XElement Setting(string key)
        {
            return XElement.Load(phone.StoreFile("__ApplicationSettings")).Elements().FirstOrDefault(s => (string)s.Attribute("Key") == key);
        }

        void SignIn()
        {
            phone.Do("tap 设置&关于&帮助");
            Assert.Contains("text sucesstext: 授权完成，请按返回键返回!", phone.Do("tap 微博授权"));
            // Going back returns to the About page, so phone.Screen then shows its account
            // buttons.
            phone.Do("back");
        }

        [Fact]
        public void AboutClearsUnpinnedTileImagesAndDealsAndGoesHome()
        {
            phone.Do("tap 拉手网");
            phone.Do("tap 拉手网：仅售39.9元");
            phone.Do("tap 固定到开始屏幕");
            phone.Do("back");
            phone.Do("tap 拉手网：仅售68元");
            phone.Do("tap 固定到开始屏幕");
            phone.Do("tap 固定到开始屏幕");
            phone.Do("tap 关于");
            Assert.Contains("shown: message box: 清除完成！", phone.Do("tap 清除缓存"));
            // Pinning the 68元 item was tapped twice and its image is expected to be gone, so
            // clearing the cache keeps only images of tiles still pinned.
            Assert.True(File.Exists(phone.StoreFile(Tiles + "39.9元！价值120元的静small.jpg")));
            Assert.False(File.Exists(phone.StoreFile(Tiles + "68元！价值198元的外滩老.jpg")));
            phone.Do("tap 清除数据");
            Assert.StartsWith("page: /MainPage.xaml", phone.Do("tap 返回首页"));
            // After a restart the deal list is empty but the favourite and the chosen city
            // survive.
            phone.Restart();
            Assert.DoesNotContain("item itemsList", phone.Do("pivot 全部"));
            Assert.Contains("item favitemsList: 拉手网：仅售39.9元", phone.Do("pivot 收藏"));
            Assert.Contains("appbar: 上海 |", phone.Screen);
        }

        [Fact]
        public void SignInSavesTheAccountAndAboutShowsIt()
        {
            SignIn();
            Assert.Contains("button: 取消微博授权[团购小编]\nbutton: 关注作者\n", phone.Screen);
            Assert.Equal("1000001", Setting("userId").Value);
            Assert.Equal(32, Setting("acessTokenSecret").Value.Length);
        }

        [Fact]
        public void SignInWhoseScreenNameFailsSavesNothingAndSaysSo()
        {
            // With this user id the stub's screen-name lookup fails, and finally restores the
            // default because Reset is not relied on to do so.
            Weibo.UserId = "1000009";
            try
            {
                phone.Do("tap 设置&关于&帮助");
                Assert.Contains("text sucesstext: 授权失败，请按返回键返回!", phone.Do("tap 微博授权"));
                Assert.Null(Setting("acessTokenSecret"));
            }
            finally { Weibo.UserId = "1000001"; }
        }

        [Fact]
        public void CancelRemovesTheAccount()
        {
            SignIn();
            var s = phone.Do("tap 取消微博授权[团购小编]");
            Assert.Contains("button: 微博授权\n", s);
            Assert.DoesNotContain("关注作者", s);
            Assert.Null(Setting("userName"));
            Assert.Null(Setting("acessToken"));
        }

        [Fact]
        public void FollowFailsWithAnUnknownTokenCountsARepeatAndThenShowsTheLink()
        {
            SignIn();
            // Resetting the stub forgets the token it issued, so the saved token is unknown and
            // the follow fails until sign-in runs again.
            Weibo.Reset();
            Assert.Contains("tray: 关注ExampleUser失败\n", phone.Do("tap 关注作者"));
            phone.Do("tap 取消微博授权[团购小编]");
            Assert.Contains("text sucesstext", phone.Do("tap 微博授权"));
            phone.Do("back");
            Assert.Contains("tray: 您已关注ExampleUser\n", phone.Do("tap 关注作者"));
            Assert.Contains("tray: 您已关注ExampleUser\n", phone.Do("tap 关注作者"));
            // The repeated follow only reports the existing follow; the stub records a single one.
            Assert.Equal(new[] { "1000001>1660108975" }, Weibo.Follows);
            phone.Do("back");
            var s = phone.Do("tap 设置&关于&帮助");
            Assert.Contains("button: 新浪微博 @ExampleUser\n", s);
            Assert.DoesNotContain("关注作者", s);
        }

        [Fact]
        public void ShareCutsTheTextPostsItWithThePictureAndToastsTheResult()
        {
            phone.Do("tap 拉手网");
            phone.Do("quit");
            // The title is edited while the app is quit so that it reloads a 150-character title
            // that must be cut.
            phone.Edit("ToDo.sdf", x => x.Elements("Table").Single(t => (string)t.Attribute("Name") == "tuanItem").Element("Row").Element("title").Value = "拉手网：" + new string('好', 150));
            phone.Start();
            phone.Do("tap 全部");
            phone.Do("tap 拉手网：好好");
            Assert.StartsWith("page: /SinaSetting.xaml?item=itemtuan", phone.Do("tap 分享到新浪微博"));
            phone.Do("back");
            var s = phone.Do("tap 分享到新浪微博");
            var text = s.Split('\n').Single(l => l.StartsWith("textbox weibotextbox: ")).Substring(22);
            // The text fills the 140-character limit exactly: the title is cut and ends with "..."
            // before the link and tag, leaving 0 characters.
            Assert.Equal(140, text.Length);
            Assert.StartsWith("[上海]拉手网：好好", text);
            Assert.EndsWith("好...http://open.client.lashou.com/deal/101来自#拉手网#", text);
            Assert.Contains("text texttitle: 还可输入0个字\n", s);
            s = phone.Do("tap 发送");
            Assert.StartsWith("page: /detail.xaml", s);
            Assert.Contains("shown: toast: 已分享到新浪微博！", s);
            Assert.Equal(text, Weibo.Statuses.Single().Text);
            Assert.Equal(File.ReadAllBytes(phone.StoreFile("TempJPEG.jpg")), Weibo.Statuses.Single().Picture);
            // After the reset the saved token is unknown again, so sending fails and shows the
            // failure toast.
            Weibo.Reset();
            phone.Do("tap 分享到新浪微博");
            Assert.Contains("shown: toast: 分享到新浪微博失败！", phone.Do("tap 发送"));
        }
    }
}
