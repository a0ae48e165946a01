/*
 * Checks what a user sees from the first start onward: the city picker, the saved city key, the
 * main page pivots and app bar, per-site downloads, a failing site, the daily reset and the leave
 * prompt. Unlike the other app tests, the constructor does not start the phone, so each test
 * starts it itself and can assert on the first screen. The daily reset is forced by editing the
 * stored "today" setting before a restart.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The app's start, city, site deals, main page load and leaving, through the phone host.</summary>
    public class AppStartTests : IDisposable
    {
        readonly Phone phone = new Phone();
        public void Dispose() { phone.Dispose(); }

        [Fact]
        public void FirstStartOpensTheCityPicker()
        {
            // With no city stored, the first screen is the picker, where each province header
            // prints as a "group" line followed by its cities as "item" lines.
            var s = phone.Start();
            Assert.StartsWith("page: /City.xaml", s);
            Assert.Contains("group LongList: 直辖市\nitem LongList: 北京\nitem LongList: 上海\n", s);
            Assert.Contains("group LongList: 湖北省\nitem LongList: 武汉\n", s);
        }

        [Fact]
        public void CityPickerShownAgainListsEachCityOnceAndSavesItsKey()
        {
            phone.Start();
            phone.Do("deactivate");
            // Deactivating and activating shows the picker again. Comparing the count with the
            // distinct count catches any city listed more than once on that second display.
            var cities = phone.Do("activate").Split('\n').Where(l => l.StartsWith("item LongList: ")).ToList();
            Assert.Equal(cities.Count, cities.Distinct().Count());
            Assert.Contains("item LongList: 牡丹江", cities);
            Assert.StartsWith("page: /MainPage.xaml", phone.Do("tap 天津"));
            // Reads the raw settings file, where the chosen city's key is stored under
            // citystringE.
            Assert.Equal("tianjin", XElement.Load(phone.StoreFile("__ApplicationSettings")).Elements().Single(e => (string)e.Attribute("Key") == "citystringE").Value);
            Assert.Contains("shown: message box: 退出", phone.Do("back"));
        }

        [Fact]
        public void PickedCityOpensTheMainPageAndLaterStarts()
        {
            phone.Start();
            var s = phone.Do("tap 上海");
            Assert.StartsWith("page: /MainPage.xaml", s);
            // The selected pivot is the one printed in brackets.
            Assert.Contains("pivot: [网站] | 全部 | 收藏\nitem siteListPivot: 拉手网\n", s);
            Assert.Contains("appbar: 上海 | 后台下载 || 设置&关于&帮助", s);
            // A restart with a stored city skips the picker.
            s = phone.Restart();
            Assert.StartsWith("page: /MainPage.xaml", s);
            Assert.Contains("appbar: 上海 |", s);
        }

        [Fact]
        public void SiteDealsAreDownloadedForTheCityAndListed()
        {
            phone.Start();
            phone.Do("tap 上海");
            var s = phone.Do("tap 拉手网");
            Assert.Contains("pivot: 网站 | [拉手网] | 收藏", s);
            // Only the picked city's deals are listed; the deal checked as absent belongs to
            // another city.
            Assert.Contains("item itemsList: 拉手网：仅售68元！价值198元的外滩老码头", s);
            Assert.Contains("全国通用照片冲印", s);
            Assert.DoesNotContain("烤鸭", s);
            phone.Do("pivot 网站");
            phone.Do("tap 团宝网");
            phone.Do("pivot 网站");
            s = phone.Do("tap 全部");
            Assert.Contains("pivot: 网站 | [全部] | 收藏", s);
            // After a second site is opened, the all-sites pivot lists the same restaurant deal
            // once for each site, so two lines match.
            Assert.Equal(2, s.Split('\n').Count(l => l.Contains("外滩老码头")));
        }

        [Fact]
        public void SiteAnsweringAnErrorShowsServerError()
        {
            phone.Start();
            phone.Do("tap 上海");
            var s = phone.Do("tap 鞋团");
            // A site that answers with an error shows the server-error text in place of the deal
            // list.
            Assert.Contains("pivot: 网站 | [鞋团] | 收藏\ntext EmptyTitleBlock: 服务器返回错误\n", s);
        }

        [Fact]
        public void FirstStartOfADayClearsDealsAndKeepsTheCity()
        {
            phone.Start();
            phone.Do("tap 上海");
            phone.Do("tap 拉手网");
            var s = phone.Restart();
            // On a restart the same day the tile shows the city and the count of downloaded deals.
            Assert.Contains("tile /: i团购-上海 | 5 | i团购-上海 | 5条团购", s);
            Assert.Contains("text EmptyFavTitleBlock: 暂无收藏", phone.Do("pivot 收藏"));
            // Replaces the stored day so that the next start counts as the first run of a day.
            phone.Edit("__ApplicationSettings", x => x.Elements("Setting").Single(e => (string)e.Attribute("Key") == "today").Value = "yesterday");
            s = phone.Restart();
            Assert.Contains("appbar: 上海 |", s);
            // The first run of a day resets the tile to 0 and clears the deals, while the city
            // stays.
            Assert.Contains("tile /: i团购-上海 | 0 | i团购-上海 | 查看团购", s);
            Assert.Contains("text EmptyTitleBlock: 暂无团购", phone.Do("pivot 全部"));
        }

        [Fact]
        public void BackOnTheMainPageAsksBeforeLeaving()
        {
            phone.Start();
            phone.Do("tap 上海");
            // Back on the main page asks for confirmation: cancel stays on the page, ok ends the
            // app.
            Assert.Contains("shown: message box: 退出: 是否要退出？ [ok/cancel]", phone.Do("back"));
            Assert.StartsWith("page: /MainPage.xaml", phone.Do("cancel"));
            phone.Do("back");
            Assert.Contains("app ended", phone.Do("ok"));
        }
    }
}
