using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Helper;
using Microsoft.Phone.Shell;
using Xunit;

namespace Tests
{
    /// <summary>The data library's jobs, through its own classes against the stand-in store.</summary>
    public class HelperTests
    {
        readonly IsolatedStorageSettings settings;

        public HelperTests()
        {
            TestStore.Clean();
            settings = IsolatedStorageSettings.ApplicationSettings;
            settings.Add("citystring", "上海");
            settings.Add("citystringE", "shanghai");
            using (var db = new ToDoDataContext(ToDoDataContext.DBConnectionString)) db.CreateDatabase();
        }

        /// <summary>
        /// One entry in the standard feed shape. The times are one and two days in seconds and are
        /// read back as 01月02日 and 01月03日. Extra elements go inside data, after display.
        /// </summary>
        static XElement Deal(string site, string city, string title, params XElement[] extra)
        {
            return new XElement("url", new XElement("loc", "http://deal.example/" + title),
                new XElement("data", new XElement("display",
                    new XElement("website", site), new XElement("city", city), new XElement("title", title),
                    new XElement("image", "http://deal.example/a.jpg"), new XElement("startTime", "86400"),
                    new XElement("endTime", "172800"), new XElement("value", "100"), new XElement("price", "50"),
                    new XElement("bought", "7"), new XElement("detail", "详情" + title)), extra));
        }

        static string Feed(params XElement[] urls) { return new XElement("urlset", urls).ToString(); }

        /// <summary>
        /// A feed in the other shape: a response root with a source element and deals/data/deal
        /// entries with snake_case field names. Its deals are stored under the site named in
        /// source.
        /// </summary>
        static string Meituan(params (string city, string title)[] deals)
        {
            return new XElement("response", new XElement("source", "meituan.com 美团网"), new XElement("deals",
                deals.Select(d => new XElement("data", new XElement("deal",
                    new XElement("deal_url", "http://www.meituan.com/" + d.title), new XElement("city_name", d.city),
                    new XElement("deal_title", d.title), new XElement("deal_img", "http://www.meituan.com/a.jpg"),
                    new XElement("start_time", "0"), new XElement("end_time", "86400"), new XElement("value", "80"),
                    new XElement("price", "40"), new XElement("sales_num", "3")))))).ToString();
        }

        /// <summary>
        /// The empty arguments read the whole site list. SiteCount is a bracketed number such as
        /// "[2]", or null for a site with no count.
        /// </summary>
        static string Count(string site)
        {
            return new Download().ReadSiteListfromDB("", "").First(s => s.LineOne == site).SiteCount;
        }

        [Fact]
        public void StandardFeedStoresTheCityAndNationwideDealsCountsThemAndRefreshesTheTile()
        {
            new MainViewModel().LoadData();
            var download = new Download();
            // Of three deals, the other city's is dropped and the nationwide one kept.
            download.DownloadedCompleted(Feed(Deal("糯米网", "上海", "上海烤鸭"), Deal("糯米网", "北京", "北京烤鸭"), Deal("糯米网", "全国", "全国包邮")));
            // Runs the dispatcher work still pending before the count and tile checks.
            Dispatcher.UI.RunPending();

            var deals = download.ReadItemListfromDB("糯米网", "上海");
            Assert.Equal(new[] { "上海烤鸭", "全国包邮" }, deals.Select(d => d.title));
            Assert.Equal("01月02日", deals[0].startTime);
            Assert.Equal("01月03日", deals[0].endTime);
            Assert.Equal("[2]", Count("糯米网"));
            // The all-sites row gets the same total as the only site that was downloaded.
            Assert.Equal("[2]", Count("全部"));
            var tile = ShellTile.ActiveTiles.First().Data;
            Assert.Equal("i团购-上海", tile.Title);
            Assert.Equal(2, tile.Count);
            Assert.Equal("2条团购", tile.BackContent);
        }

        [Fact]
        public void SiteVariantsTakeTheirNamesFromTheirOwnElements()
        {
            var shop = new XElement("shops", new XElement("shop", new XElement("name", "小店"), new XElement("tel", "123"), new XElement("addr", "南京路")));
            var dianping = Deal("大众点评团", "上海", "点评标题");
            // For this site the description becomes the title and the feed's title becomes name.
            dianping.Element("data").Element("display").Add(new XElement("description", "点评描述"));
            new Download().DownloadedCompleted(Feed(dianping));
            // For this site the extra shop element fills name, tel and addr.
            new Download().DownloadedCompleted(Feed(Deal("手拉手团购网", "上海", "手拉手", shop)));

            var d = new Download().ReadItemListfromDB("大众点评团", "上海").Single();
            Assert.Equal(("点评标题", "点评描述"), (d.name, d.title));
            var s = new Download().ReadItemListfromDB("手拉手团购网", "上海").Single();
            Assert.Equal(("小店", "123", "南京路"), (s.name, s.tel, s.addr));
        }

        [Fact]
        public void MeituanFeedKeepsOnlyTheUsersOwnCity()
        {
            new Download().DownloadedCompleted(Meituan(("上海", "美团上海"), ("全国", "美团全国"), ("北京", "美团北京")));
            var deals = new Download().ReadItemListfromDB("美团网", "上海");
            // This feed keeps only the user's city; unlike the standard feed, even its nationwide
            // deal is dropped.
            Assert.Equal("美团上海", deals.Single().title);
            Assert.Equal("01月02日", deals.Single().endTime);
        }

        [Fact]
        public void MalformedFeedStoresNothing()
        {
            new MainViewModel().LoadData();
            var download = new Download();
            // One entry lacks its data element, and the whole feed stores nothing, not even the
            // complete entry; the cut-off XML that follows stores nothing either.
            download.DownloadedCompleted(Feed(Deal("糯米网", "上海", "完整"), new XElement("url", new XElement("loc", "x"))));
            download.DownloadedCompleted("<urlset><url>");
            Assert.Empty(download.ReadItemListfromDB("全部", "上海"));
            // The site count stays unset, so Count returns null.
            Assert.Null(Count("糯米网"));
        }

        [Fact]
        public void ReadItemListFiltersBySiteAndCityAndAllSites()
        {
            var download = new Download();
            download.DownloadedCompleted(Feed(Deal("糯米网", "上海", "甲"), Deal("糯米网", "全国", "乙")));
            download.DownloadedCompleted(Feed(Deal("窝窝团", "上海", "丙")));
            Assert.Equal(new[] { "丙" }, download.ReadItemListfromDB("窝窝团", "上海").Select(d => d.title));
            // For the user's city the all-sites query returns every site's city deals plus
            // nationwide ones, in the order they were stored.
            Assert.Equal(new[] { "甲", "乙", "丙" }, download.ReadItemListfromDB("全部", "上海").Select(d => d.title));
            // For another city only the nationwide deal matches.
            Assert.Equal(new[] { "乙" }, download.ReadItemListfromDB("全部", "北京").Select(d => d.title));
        }

        [Fact]
        public void FavouritesAreAddedOnceFoundAndDeleted()
        {
            var download = new Download();
            var deal = new tuanItem { title = "双人套餐A", detail = "两人份", name = "店名", website = "糯米网" };
            download.addtofavDB(deal);
            download.addtofavDB(deal);
            // After these three adds the list holds one favourite, so neither the repeat nor the
            // second title added a row.
            download.addtofavDB(new tuanItem { title = "双人套餐" });

            // A fragment of the title finds the stored favourite with all its fields.
            var fav = download.findFaviteminDB("双人");
            Assert.Equal(("双人套餐A", "两人份", "店名"), (fav.title, fav.detail, fav.name));
            Assert.Single(download.showfavItemList());
            download.delfromfavDB(fav);
            Assert.Empty(download.showfavItemList());
            Assert.Null(download.findFaviteminDB("双人"));
        }

        [Fact]
        public void SiteListIsSeededOnceAndDownloadListLeavesOutAllAndCountedSites()
        {
            var first = new MainViewModel().LoadData();
            // Site URLs are built with the stored city, by name or by its key depending on the
            // site.
            Assert.Equal("http://open.client.lashou.com/api/detail/city/上海", first.First(s => s.LineOne == "拉手网").LineTwo);
            Assert.Equal("http://www.nuomi.com/api/dailydeal?city=shanghai", first.First(s => s.LineOne == "糯米网").LineTwo);
            settings["citystring"] = "北京";
            var again = new MainViewModel().LoadData();
            // A second load after the city changes adds no rows, and the URLs keep the old city,
            // so the list is seeded only once.
            Assert.Equal(first.Count, again.Count);
            Assert.Contains(again, s => s.LineTwo.EndsWith("/city/上海"));

            new Download().updateSiteCount("拉手网", "3");
            var toDownload = new Helper.Helper().LoadSiteListtoDownload();
            // The download list drops the all-sites row and any site that already has a count.
            Assert.Equal(first.Count - 2, toDownload.Count);
            Assert.DoesNotContain(toDownload, s => s.website == "拉手网" || s.website == "全部");
        }

        [Fact]
        public void DailyResetRunsOnceADayAndKeepsFavouritesAndSixSettings()
        {
            var download = new Download();
            Assert.True(download.isfirstruntoday());
            // A second call on the same day returns false, and a changed stored day makes it true
            // again.
            Assert.False(download.isfirstruntoday());
            settings["today"] = "yesterday";
            Assert.True(download.isfirstruntoday());

            foreach (var key in new[] { "userName", "userId", "acessToken", "acessTokenSecret" }) settings.Add(key, key + "-value");
            settings.Add("拉手网", 3);
            download.DownloadedCompleted(Feed(Deal("糯米网", "上海", "过期")));
            download.addtofavDB(new tuanItem { title = "收藏的" });
            // The reset drops stored deals and the site-count setting but keeps favourites.
            download.cleareDB();

            // Reload reads the settings back from the store, so the check sees what the reset
            // saved and not the in-memory copy.
            IsolatedStorageSettings.Reload();
            var kept = IsolatedStorageSettings.ApplicationSettings;
            Assert.Equal(new[] { "acessToken", "acessTokenSecret", "citystring", "citystringE", "today", "userId", "userName" }, kept.Keys.OrderBy(k => k));
            Assert.Equal("上海", kept["citystring"]);
            Assert.Empty(download.ReadItemListfromDB("全部", "上海"));
            Assert.Equal("收藏的", download.showfavItemList().Single().title);
            // The stored day survives the reset, so the same day is not treated as a first run
            // again.
            Assert.False(download.isfirstruntoday());
        }

        [Fact]
        public void TileImagesAreWrittenUnderTheShellContentFolder()
        {
            var download = new Download();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var f = store.OpenFile("TempJPEG.jpg", FileMode.Create)) f.Write(new byte[] { 1, 2, 3 });
                // The background image is TempJPEG.jpg copied byte for byte to Tiles/<name>.jpg,
                // and the method returns its isostore: URI.
                Assert.Equal("isostore:/Shared/ShellContent/Tiles/abc.jpg", download.CreateBackground("abc"));
                using (var f = store.OpenFile("Shared/ShellContent/Tiles/abc.jpg", FileMode.Open)) Assert.Equal(3, f.Length);

                Assert.Equal("isostore:/Shared/ShellContent/Tiles/abcsmall.jpg", download.CreateBackgroundsmall("abc"));
                using (var f = store.OpenFile("Shared/ShellContent/Tiles/abcsmall.jpg", FileMode.Open))
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { (byte)f.ReadByte(), (byte)f.ReadByte() });
            }
            // An empty count argument sets the tile count to 0.
            download.freshTile("查看团购", "");
            Assert.Equal((0, "查看团购"), (ShellTile.ActiveTiles.First().Data.Count, ShellTile.ActiveTiles.First().Data.BackContent));
        }
    }
}
