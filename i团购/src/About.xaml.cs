/*
 * Drives an about page that reflects Weibo sign-in state kept in isolated application settings.
 * The constructor sets SDK credentials and a hidden, indeterminate progress indicator in the
 * system tray. OnNavigatedTo reads the "userName" and "userGuanzhu" keys to choose which of four
 * buttons and links to show. Cancelling authorization deletes the stored credential keys, while
 * the follow button sends a follow request built from those same keys and records success under
 * "userGuanzhu" on the UI thread. The remaining handlers clear a database, prune cached tile
 * images or navigate to the main page.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Net.NetworkInformation;
using System.IO;
using System.IO.IsolatedStorage;
using Helper;
using NetDefine;
using WeiboSdk;
using Microsoft.Phone.Shell;

namespace i团购
{
    public partial class About : PhoneApplicationPage
    {
        /// <summary>
        /// Shared by the constructor and the follow flow, whose steps change its text to report
        /// progress and outcome.
        /// </summary>
        private ProgressIndicator prog = null;
        /// <summary>
        /// Application-wide settings that persist across launches; every Weibo key read or removed
        /// on this page lives here.
        /// </summary>
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        public About()
        {
            // The SDK credentials are assigned before InitializeComponent, so they are in place
            // before any request this page can send.
            TalbeVo.ServiceData.AppKey = "YOUR_SINA_APP_KEY";
            TalbeVo.ServiceData.AppSecret = "YOUR_SINA_APP_SECRET";
            TalbeVo.ServiceData.AesKey = "YOUR_AES_KEY";
            TalbeVo.ServiceData.AesIV = "YOUR_AES_IV";
            WeiboSdk.SdkData.callBackUrl = "http://weibo.com";

            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            // Opacity 0 makes the tray transparent over the page while the progress indicator set
            // below can still appear in it.
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
            prog = new ProgressIndicator() { IsVisible = false, IsIndeterminate = true, Text = "加载中..." };
            SystemTray.SetProgressIndicator(this, prog);
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Three states: with no stored user only the authorize button and account link show; a
            // signed-in user who follows sees cancel plus the link; a signed-in user who does not
            // follow sees cancel plus the follow button.
            if (userSettings.Contains("userName"))
            {
                if (userSettings.Contains("userGuanzhu"))
                {
                    weibocancel.Content = "取消微博授权["+userSettings["userName"]+"]";
                    this.weibocancel.Visibility = Visibility.Visible;
                    this.weibosetting.Visibility = Visibility.Collapsed;
                    this.guanzhubutton.Visibility = Visibility.Collapsed;
                    this.hyperlinkButtonWeibo.Content = "新浪微博 @ExampleUser";
                    this.hyperlinkButtonWeibo.Visibility = Visibility.Visible;
                }
                else
                {
                    weibocancel.Content = "取消微博授权[" + userSettings["userName"] + "]";
                    this.weibocancel.Visibility = Visibility.Visible;
                    this.weibosetting.Visibility = Visibility.Collapsed;
                    this.guanzhubutton.Visibility = Visibility.Visible;
                    this.hyperlinkButtonWeibo.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.weibocancel.Visibility = Visibility.Collapsed;
                this.weibosetting.Visibility = Visibility.Visible;
                this.guanzhubutton.Visibility = Visibility.Collapsed;
                this.hyperlinkButtonWeibo.Visibility = Visibility.Visible;
            }

            base.OnNavigatedTo(e);
        }

        private void weibosetting_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SinaSetting.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Each key is checked before removal, so a partly stored login is also cleared; the
        /// visibility set afterwards matches the signed-out branch of OnNavigatedTo and hides the
        /// follow button that needs these keys.
        /// </summary>
        private void weibocancel_Click(object sender, RoutedEventArgs e)
        {
            if (userSettings.Contains("userName"))
            {
                userSettings.Remove("userName");
            }
            if (userSettings.Contains("userId"))
            {
                userSettings.Remove("userId");
            }
            if (userSettings.Contains("acessToken"))
            {
                userSettings.Remove("acessToken");
            }
            if (userSettings.Contains("acessTokenSecret"))
            {
                userSettings.Remove("acessTokenSecret");
            }
            this.weibocancel.Visibility = Visibility.Collapsed;
            this.weibosetting.Visibility = Visibility.Visible;
            this.guanzhubutton.Visibility = Visibility.Collapsed;
            this.hyperlinkButtonWeibo.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Requires "userId", "acessToken" and "acessTokenSecret" in settings, since the settings
        /// indexer throws for a missing key; the button is shown only when "userName" is stored.
        /// </summary>
        private void guanzhu_Click(object sender, RoutedEventArgs e)
        {
            prog.Text = "请求关注中...";
            prog.IsVisible = true;
            SdkNetEngine netEngine = new SdkNetEngine();
            cmdFriendShip cmdObject = new cmdFriendShip()
            {
                sourceId = userSettings["userId"].ToString(),
                userId = "1660108975",
                acessToken = userSettings["acessToken"].ToString(),
                acessTokenSecret = userSettings["acessTokenSecret"].ToString(),
                requestId = userSettings["userId"].ToString(),

                TargetData =
                {
                    requestId = "1660108975"
                }
            };
            // The result comes back through UserGuanzhuCompleted, with the response requested as
            // XML.
            netEngine.RequestCmd(SdkRequestType.userFollow, cmdObject, UserGuanzhuCompleted, DataType.XML);
        }

        /// <summary>
        /// Any response without "error" counts as success, and an "already followed" error is
        /// treated the same way, so both record the follow. Settings and the indicator are touched
        /// only through Dispatcher.BeginInvoke because the callback may arrive off the UI thread.
        /// </summary>
        void UserGuanzhuCompleted(SdkRequestType sender, SdkResponse e)
        {
            if (!e.content.Contains("error"))
            {
                Dispatcher.BeginInvoke(() =>
                           {
                               prog.Text = "您已关注ExampleUser";
                               // The key is removed before Add because Add throws on an existing
                               // key, so a repeated follow still succeeds.
                               if (userSettings.Contains("userGuanzhu"))
                               {
                                   userSettings.Remove("userGuanzhu");
                               }
                               userSettings.Add("userGuanzhu", "已关注");
                           });
            }
            else
            {
                if (e.content.Contains("already followed"))
                {
                    Dispatcher.BeginInvoke(() =>
                           {
                               prog.Text = "您已关注ExampleUser";
                               if (userSettings.Contains("userGuanzhu"))
                               {
                                   userSettings.Remove("userGuanzhu");
                               }
                               userSettings.Add("userGuanzhu", "已关注");
                           });
                }
                else
                {
                    Dispatcher.BeginInvoke(() =>
                           {
                               prog.Text = "关注ExampleUser失败";
                           });
                }
            }
        }

        /// <summary>
        /// Database clearing is delegated entirely to Download.cleareDB.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Download download = new Download();
            download.cleareDB();
        }

        #region  清除缓存
        /// <summary>
        /// Deletes image files in the tiles folder unless a pinned tile still refers to them, then
        /// reports completion.
        /// </summary>
        private void ButtonClearCache_Click(object sender, RoutedEventArgs e)
        {
            using (IsolatedStorageFile m_storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {

                string tuanImgPath = "Shared/ShellContent/Tiles";
                if (m_storageFile.DirectoryExists(tuanImgPath))
                {

                    string searchPattern = System.IO.Path.Combine(tuanImgPath, "*.*");
                    string[] files = m_storageFile.GetFileNames(searchPattern);

                    foreach (string file in files)
                    {

                        // A file is kept when the tile URI with ".jpg" or "small.jpg" appended
                        // contains "tuanItemTitle=" plus the file name; for a URI ending
                        // "tuanItemTitle=abc", both "abc.jpg" and "abcsmall.jpg" match and
                        // survive.
                        var tile = ShellTile.ActiveTiles.FirstOrDefault(x =>
                            (x.NavigationUri.ToString() + ".jpg").Contains("tuanItemTitle=" + file) ||
                            (x.NavigationUri.ToString() + "small.jpg").Contains("tuanItemTitle=" + file)
                        );
                        if (tile == null)
                        {
                            // GetFileNames returns bare names, so the folder path is prefixed
                            // before deleting.
                            m_storageFile.DeleteFile(tuanImgPath + "/" + file);

                        }
                    }
                }

                m_storageFile.Dispose();
                MessageBox.Show("清除完成！");
            }
        }
        #endregion

        /// <summary>
        /// Navigate pushes MainPage onto the back stack rather than returning to an earlier entry.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }

}
