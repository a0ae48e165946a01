/*
 * Drives the app through the Phone harness as a user would, asserting on the screen text the host
 * prints after each command. The constructor starts a fresh phone, picks a city and opens one site
 * so its deals are already listed; Dispose kills the host. Several tests quit, rewrite a row of
 * the app's XML database with Phone.Edit and start again, so the next run reads the changed data.
 * Screen lines have the form "kind name: value", so assertions match on prefixes such as "text
 * price: ".
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Deal detail, favourites, sending, pinned tiles and the error page, through the phone host.</summary>
    public class AppDealTests : IDisposable
    {
        /// <summary>
        /// Full title of a deal in the listed site's download; tapping it opens that deal's detail
        /// page.
        /// </summary>
        const string Deal = "拉手网：仅售68元！价值198元的外滩老码头双人本帮菜套餐，含红烧肉、油爆虾等六道招牌菜";
        /// <summary>
        /// Tile line the host prints on pinning. The title in the query is a cut prefix of the
        /// deal's title, and the trailing ": " also pins down where the URI ends.
        /// </summary>
        const string Tile = "tile /favdetail.xaml?tuanItemTitle=拉手网：仅售39.9元！价值120元的静: ";
        readonly Phone phone = new Phone();

        public AppDealTests()
        {
            // Start must come before any Do, since Do writes to the started host's input. The city
            // tap leads to the main page, where the site tap then downloads and lists that site's
            // deals.
            phone.Start();
            phone.Do("tap 上海");
            phone.Do("tap 拉手网");
        }

        public void Dispose() { phone.Dispose(); }

        [Fact]
        public void DetailShowsTheDealAndDownloadsItsImage()
        {
            var s = phone.Do("tap " + Deal);
            Assert.StartsWith("page: /detail.xaml", s);
            // The title block joins the deal title with its package text. Prices are printed as
            // bare numbers.
            Assert.Contains("text titlename: " + Deal + "本单包含：红烧肉1份油爆虾1份;每桌限用1张\ntext price: 68\ntext Oprice: 198\n", s);
            Assert.Contains("text numbers: 1523\ntext websitename: 来自:拉手网\n", s);
            // Bytes 1 to 3 of a PNG file are the ASCII letters of its signature, so this checks
            // that the downloaded image was stored under this name whatever its extension says.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(phone.StoreFile("TempJPEG.jpg")), 1, 3));
            phone.Do("back");
            // The second deal's detail has no numbers line, so a detail page shows only its own
            // deal's fields and keeps none from the previous one.
            Assert.DoesNotContain("text numbers", phone.Do("tap 拉手网：仅售39.9元"));
        }

        [Fact]
        public void FavouriteIsAddedListedOpenedAndDeleted()
        {
            phone.Do("tap " + Deal);
            Assert.Contains("shown: toast: 已保存到收藏夹!", phone.Do("tap 收藏"));
            phone.Do("back");
            // After going back, the favourites pivot lists the saved deal in favitemsList.
            Assert.Contains("item favitemsList: " + Deal, phone.Do("pivot 收藏"));
            var s = phone.Do("tap " + Deal);
            Assert.StartsWith("page: /favdetail.xaml", s);
            Assert.Contains("text price: 68\ntext Oprice: 198\n", s);
            // Deleting the only favourite returns to the main page, whose favourites pivot then
            // shows its empty text.
            s = phone.Do("tap 删除");
            Assert.StartsWith("page: /MainPage.xaml", s);
            Assert.Contains("text EmptyFavTitleBlock: 暂无收藏", s);
        }

        [Fact]
        public void DealIsSentByMailSmsAndBrowser()
        {
            phone.Do("tap " + Deal);
            // Substring(11) drops the 11-character "text time: " prefix, so the expected body uses
            // whatever time the detail page printed. Fields are joined by "||".
            var summary = Deal + "||68||" + phone.Screen.Split('\n').First(l => l.StartsWith("text time: ")).Substring(11) + "||来自:拉手网||链接http://open.client.lashou.com/deal/101";
            // The subject carries only a cut prefix of the title, while the body carries the whole
            // summary plus a closing suffix.
            Assert.Contains("shown: e-mail to:  subject: [i团购]拉手网：仅售68元！价值198元的外滩老 body: " + summary + "发送自[i团购]\n", phone.Do("tap 邮件"));
            Assert.Contains("shown: sms to:  body: " + summary + "\n", phone.Do("tap 短信"));
            phone.Do("tap 收藏");
            // The app is quit before Edit so the next start reads the changed database; here the
            // saved favourite's link is replaced by text that is not a link.
            phone.Do("quit");
            phone.Edit("ToDo.sdf", x => x.Elements("Table").Single(t => (string)t.Attribute("Name") == "favItem").Element("Row").Element("loc").Value = "no link");
            phone.Start();
            phone.Do("pivot 收藏");
            phone.Do("tap " + Deal);
            // With no usable link the SMS body still starts with title and price.
            Assert.Contains("shown: sms to:  body: " + Deal + "||68||", phone.Do("tap 短信"));
            // The browser opens a fixed fallback address instead of the deal link.
            Assert.Contains("shown: browser: http://www.deals.example/\n", phone.Do("tap 浏览器"));
        }

        [Fact]
        public void PinnedTileTogglesOpensItsFavouriteAndGoesWhenItIsDeleted()
        {
            phone.Do("tap 拉手网：仅售39.9元");
            // Pin output fields are separated by " | ": tile count 0, back content with both
            // prices, site name, and a background image under Shared/ShellContent/Tiles named
            // after the cut title.
            Assert.Contains(Tile + " | 0 | 仅39元 原价120 | 拉手网 | isostore:/Shared/ShellContent/Tiles/拉手网：仅售39.9元！价值120元的静.jpg", phone.Do("tap 固定到开始屏幕"));
            // A second, small image is written next to it with "small" appended to the name.
            Assert.True(File.Exists(phone.StoreFile("Shared/ShellContent/Tiles/拉手网：仅售39.9元！价值120元的静small.jpg")));
            phone.Restart();
            // "tile 1" opens the first pinned tile in the new process, which leads to the
            // favourite detail page for the cut title.
            var s = phone.Do("tile 1");
            Assert.StartsWith("page: /favdetail.xaml?tuanItemTitle=拉手网：仅售39.9元！价值120元的静\n", s);
            Assert.Contains("text price: 39.9\n", s);
            // The pin button toggles: the first tap after the restart unpins, so no tile line; the
            // next tap pins again.
            Assert.DoesNotContain(Tile, phone.Do("tap 固定到开始屏幕"));
            Assert.Contains(Tile, phone.Do("tap 固定到开始屏幕"));
            phone.Do("tap 删除");
            s = phone.Do("tile 1");
            Assert.StartsWith("page: /MainPage.xaml", s);
            // Once the favourite is deleted, opening its tile lands on the main page with a
            // deleted-deal toast, and the tile is not printed again.
            Assert.Contains("shown: toast: 此团购信息已删除", s);
            Assert.DoesNotContain(Tile, s);
        }

        [Fact]
        public void ADealIsPinnedAgainAfterUnpinningAndAShortTitleIsPinnedWhole()
        {
            phone.Do("tap 拉手网：仅售39.9元");
            // Pin, unpin, then pin again on the third tap.
            phone.Do("tap 固定到开始屏幕");
            phone.Do("tap 固定到开始屏幕");
            Assert.Contains(Tile, phone.Do("tap 固定到开始屏幕"));
            phone.Do("quit");
            // Renames the first deal row to a short title so that the pinned title is not cut.
            phone.Edit("ToDo.sdf", x => x.Elements("Table").Single(t => (string)t.Attribute("Name") == "tuanItem").Element("Row").Element("title").Value = "外滩老码头双人套餐");
            phone.Start();
            phone.Do("tap 全部");
            phone.Do("tap 外滩老码头双人套餐");
            const string Short = "tile /favdetail.xaml?tuanItemTitle=外滩老码头双人套餐: ";
            Assert.Contains(Short, phone.Do("tap 固定到开始屏幕"));
            phone.Restart();
            // "tile 2", because the tile pinned earlier in this test is still the first one.
            Assert.StartsWith("page: /favdetail.xaml?tuanItemTitle=外滩老码头双人套餐\n", phone.Do("tile 2"));
            Assert.DoesNotContain(Short, phone.Do("tap 固定到开始屏幕"));
            Assert.Contains(Short, phone.Do("tap 固定到开始屏幕"));
        }

        [Fact]
        public void ExceptionInAHandlerShowsTheErrorPage()
        {
            // A deal whose price is not a number, which the pin reads as one.
            phone.Do("quit");
            // Single on the title, so exactly one row must carry that title. The price becomes
            // non-numeric text.
            phone.Edit("ToDo.sdf", x => x.Elements("Table").Single(t => (string)t.Attribute("Name") == "tuanItem").Elements("Row").Single(r => (string)r.Element("title") == Deal).Element("price").Value = "面议");
            phone.Start();
            phone.Do("tap 全部");
            phone.Do("tap " + Deal);
            var s = phone.Do("tap 固定到开始屏幕");
            // The error page names the exception type.
            Assert.StartsWith("page: /ErrorPage.xaml", s);
            Assert.Contains("text ErrorText: System.FormatException", s);
            // The feedback button mails the exception text; the exit button ends the app.
            Assert.Contains("shown: e-mail to: feedback@mail.example subject: [i团购]错误反馈 body: System.FormatException", phone.Do("tap 反馈"));
            Assert.Contains("app ended", phone.Do("tap 退出"));
        }
    }
}
