/*
 * Runs the background download of every site from the download page and reads the transfer list
 * through Rows. The queue holds at most five sites, and when one finishes the next pending site is
 * appended; each "wait" lets one transfer complete. The tests check queue order, that the queue
 * persists across deactivation and leaving, cancel, cancel-all with resume, and a failing site
 * that gets no replacement.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Background download of every site (BackDownload), through the phone host; each wait runs one transfer.</summary>
    public class BackDownloadTests : IDisposable
    {
        readonly Phone phone = new Phone();

        public BackDownloadTests()
        {
            phone.Start();
            phone.Do("tap 上海");
        }

        public void Dispose() { phone.Dispose(); }

        /// <summary>The sites in the transfer list, in queue order.</summary>
        static string[] Rows(string screen)
        {
            // Substring(22) drops the 22-character "item TransferListBox: " prefix, and the first
            // space-separated word is the site name, without any status text after it.
            return screen.Split('\n').Where(l => l.StartsWith("item TransferListBox: ")).Select(l => l.Substring(22).Split(' ')[0]).ToArray();
        }

        [Fact]
        public void EverySiteIsFetchedAndTheQueueOutlivesDeactivationAndLeaving()
        {
            Assert.Contains("text EmptyTextBlock: 确保您已连接到网络，点开始按钮进行下载. 全部下载约30M流量。", phone.Do("tap 后台下载"));
            // Starting queues the first five sites in list order.
            Assert.Equal(new[] { "拉手网", "团宝网", "嘀嗒团", "糯米网", "米奇网" }, Rows(phone.Do("tap 开始")));
            phone.Do("deactivate");
            phone.Do("wait");
            // One wait while deactivated finished the first site, and the sixth was appended.
            Assert.Equal(new[] { "团宝网", "嘀嗒团", "糯米网", "米奇网", "爱帮团" }, Rows(phone.Do("activate")));
            // Leaving the page while transfers run shows a tray notice.
            Assert.Contains("tray: 后台下载中,点后台下载查看进度", phone.Do("back"));
            Assert.Equal(new[] { "团宝网", "嘀嗒团", "糯米网", "米奇网", "爱帮团" }, Rows(phone.Do("tap 后台下载")));
            phone.Do("back");
            // 36 more waits drain the rest. The site name is the part of each deal title before
            // the full-width colon, and 33 distinct sites are expected, without the site that
            // answers an error.
            for (int i = 0; i < 36; i++) phone.Do("wait");
            var s = phone.Do("tap 全部");
            Assert.DoesNotContain("tray:", s);
            var sites = s.Split('\n').Where(l => l.StartsWith("item itemsList: ")).Select(l => l.Substring(16).Split('：')[0]).Distinct().ToList();
            Assert.Equal(33, sites.Count);
            Assert.Contains("票网-团票", sites);
            Assert.DoesNotContain("鞋团", sites);
        }

        [Fact]
        public void AtMostFiveAreQueuedAndCancelledSitesAreNotPutBack()
        {
            phone.Do("tap 后台下载");
            phone.Do("tap 开始");
            // Tapping start again adds nothing beyond the five.
            Assert.Equal(new[] { "拉手网", "团宝网", "嘀嗒团", "糯米网", "米奇网" }, Rows(phone.Do("tap 开始")));
            // Cancel removes the head of the queue and nothing is added in its place.
            Assert.Equal(new[] { "团宝网", "嘀嗒团", "糯米网", "米奇网" }, Rows(phone.Do("tap 取消")));
            // After one more finish the queue is filled back to five with new sites; the cancelled
            // site is not put back.
            Assert.Equal(new[] { "嘀嗒团", "糯米网", "米奇网", "爱帮团", "好特会" }, Rows(phone.Do("wait")));
            var s = phone.Do("tap 全部取消");
            Assert.Contains("text EmptyTextBlock: 下载已停止.点开始接着下载未完成任务。", s);
            Assert.Empty(Rows(s));
            // Start after cancel-all resumes with the next unfinished sites, not with the
            // cancelled ones.
            Assert.Equal(new[] { "窝窝团", "G团网", "四月天", "现在团", "聚齐网" }, Rows(phone.Do("tap 开始")));
            phone.Do("back");
            Assert.Equal(new[] { "窝窝团", "G团网", "四月天", "现在团", "聚齐网" }, Rows(phone.Do("tap 后台下载")));
        }

        [Fact]
        public void SiteAnsweringAnErrorLeavesTheQueueWithoutRefill()
        {
            phone.Do("tap 后台下载");
            phone.Do("tap 开始");
            string s = null;
            for (int i = 0; i < 25; i++) s = phone.Do("wait");
            // After 25 finishes the site that answers an error is at the head of the queue.
            Assert.Equal(new[] { "鞋团", "58团购", "24券", "F团", "珍惜团购" }, Rows(s));
            // Its failed transfer removes it and no site is appended, leaving four.
            Assert.Equal(new[] { "58团购", "24券", "F团", "珍惜团购" }, Rows(phone.Do("wait")));
            for (int i = 0; i < 9; i++) s = phone.Do("wait");
            Assert.Contains("text EmptyTextBlock: 全部下载已完成", s);
        }
    }
}
