/*
 * Shows one saved favourite deal, reached either from a Start tile whose query string carries
 * tuanItemTitle or from app state under "selecteditemfav". OnNavigatedTo finds the item and passes
 * it to Loaditem, which fills the text blocks and builds detailall and detaillink for the share
 * and browser buttons. The Loaded handler then downloads the image into a temporary isolated
 * storage file, or leaves the page when no item was found. The application bar removes the
 * favourite, shares it, opens its link or toggles its Start tile, and the page handles the back
 * key itself.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Coding4Fun.Phone.Controls;
using Helper;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace i团购
{
    public partial class favdetail : PhoneApplicationPage
    {
        string detailall;
        string detaillink;
        /// <summary>
        /// The favourite on screen. If it is still null when the page loads, the page leaves.
        /// </summary>
        private favItem currenttuan;
        private IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Sets a transparent, gray system tray. This page shows no progress indicator.
        /// </summary>
        public favdetail()
        {
            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            favItem selecteditem;
            Download Dhelper;
            // Any query string counts as entry from a secondary tile. If tuanItemTitle is missing,
            // nothing is loaded and the Loaded handler leaves the page.
            if (NavigationContext.QueryString.Count() > 0)//判断是否通过二级磁贴进入
            {
                string tuanItemTitle;
                NavigationContext.QueryString.TryGetValue("tuanItemTitle", out tuanItemTitle);
                if (tuanItemTitle != null)
                {
                    Dhelper = new Download();
                    // Looks the favourite up by the title prefix stored in the tile URI, which is
                    // the same prefix PinToStart_Click builds.
                    currenttuan = Dhelper.findFaviteminDB(tuanItemTitle);
                    if (currenttuan == null)
                    {
                        // With no stored match, the tile leading here is deleted and a toast
                        // explains. currenttuan stays null, so the Loaded handler then leaves the
                        // page.
                        Microsoft.Phone.Shell.ShellTile secondaryTile =
                        Microsoft.Phone.Shell.ShellTile.ActiveTiles.FirstOrDefault(
                        x => (x.NavigationUri.ToString().Contains("tuanItemTitle=" + tuanItemTitle)));
                        secondaryTile.Delete();//删除次级磁贴
                        new ToastPrompt
                        {

                            Message = "此团购信息已删除",
                        }.Show();
                    }
                    else
                    {
                        Loaditem(currenttuan);
                    }
                }

            }
            else
            {
                // Without a query string, the item comes from app state under "selecteditemfav".
                if (PhoneApplicationService.Current.State.ContainsKey("selecteditemfav"))
                {
                    selecteditem = PhoneApplicationService.Current.State["selecteditemfav"] as favItem;
                    Loaditem(selecteditem);
                    currenttuan = selecteditem;
                }
            }
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Recovers from a failed navigation by going to MainPage.
        /// </summary>
        private void NavigationService_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Uses the same rules as the detail page: the title alone when detail repeats it, markup
        /// stripped by TrimDetail, exceptions swallowed with titlename left as it was, and the
        /// bought count hidden when it is "0".
        /// </summary>
        private void Loaditem(favItem selecteditem)
        {
            if (selecteditem.title.Equals(selecteditem.detail))
            {
                titlename.Text = selecteditem.title;
            }
            else
            {
                try
                {
                    if (selecteditem.detail.Contains("<") && selecteditem.detail.Contains(">"))
                    {
                        titlename.Text = selecteditem.title + TrimDetail(selecteditem.detail);
                    }
                    else
                    {
                        titlename.Text = selecteditem.title + selecteditem.detail;
                    }
                }
                catch { }
            }
            price.Text = selecteditem.price;
            Oprice.Text = selecteditem.value;
            time.Text = selecteditem.startTime;
            endtime.Text = selecteditem.endTime;
            img.DataContext = selecteditem.image;
            if (selecteditem.bought != "0")
            {
                numbers.Text = selecteditem.bought;
                numbers.Visibility = Visibility.Visible;
            }
            else
            {
                numbers.Visibility = Visibility.Collapsed;
            }
            String fromsite = ("来自:" + selecteditem.website);
            websitename.Text = fromsite;
            detaillink = selecteditem.loc;
            // For example, title T, price 19.9, start S, site W and link L give
            // "T||19.9||S||来自:W||链接L".
            detailall = selecteditem.title + "||" + price.Text + "||" + time.Text + "||" + fromsite + "||链接" + selecteditem.loc;
        }

        /// <summary>
        /// Keeps the text before the '&lt;' in each piece split on '&gt;'. For example,
        /// "&lt;b&gt;Hi&lt;/b&gt; x" gives "&lt;b", "Hi&lt;/b" and " x", so only "Hi" survives and
        /// the trailing " x" is lost.
        /// </summary>
        private String TrimDetail(String detail)
        {
            String tmp = string.Empty;
            char[] delimiterChars = { '>' };
            string[] words = detail.Split(delimiterChars);
            foreach (var word in words)
            {
                if (word.Contains("<"))
                {
                    int i = word.IndexOf('<');
                    tmp += word.Remove(i);
                }
            }
            // Then removes the literal backslash-n sequence, the text "&nbsp" and newline
            // characters.
            tmp = tmp.Replace("\\n", "");
            tmp = tmp.Replace("&nbsp", "");
            tmp = tmp.Replace("\n", "");
            return tmp;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Without an item, for example after a tile for a deleted favourite, the page goes
            // back, or goes to MainPage when there is no history.
            if (currenttuan != null)
            {
                WebClient client = new WebClient();
                client.OpenReadAsync(new Uri(currenttuan.image));
                client.OpenReadCompleted += new OpenReadCompletedEventHandler(client_OpenReadCompleted);
            }
            else
            {
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                }
            }

        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Writes the downloaded bytes to TempJPEG.jpg, replacing any previous file of that name,
        /// then reads the file back into a BitmapImage. On error nothing changes.
        /// </summary>
        void client_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                IsolatedStorageFile isoStore;
                isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                string tempJPEG = "TempJPEG.jpg";
                if (isoStore.FileExists(tempJPEG)) isoStore.DeleteFile(tempJPEG);
                using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(tempJPEG, FileMode.Create))
                {
                    var size = e.Result.Length;
                    var bytes = new byte[size];
                    // One Read call sized to the stream's full Length fills the buffer before it
                    // is written out.
                    e.Result.Read(bytes, 0, bytes.Length);
                    fileStream.Write(bytes, 0, bytes.Length);
                    e.Result.Dispose();
                }
                using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(tempJPEG, FileMode.Open))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.SetSource(fileStream);
                    img.Source = bitmapImage;
                }
                isoStore.Dispose();
            }
        }

        /// <summary>
        /// Deletes the favourite and flags "favupdate" in app state if the flag is absent. The page
        /// then leaves because its item is no longer stored.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            Download DownloadHelper = new Download();
            DownloadHelper.delfromfavDB(currenttuan);
            if (!PhoneApplicationService.Current.State.ContainsKey("favupdate"))//标记收藏夹更新
            {
                PhoneApplicationService.Current.State["favupdate"] = true;
            }
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Body = detailall;
            smsComposeTask.Show();
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Body = detailall + "发送自[i团购]";
            // The subject is "[i团购]" plus the first 20 characters of detailall.
            emailComposeTask.Subject = "[i团购]" + detailall.Substring(0, 20);
            emailComposeTask.Show();
        }

        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            try
            {
                // A null or malformed link makes the Uri constructor throw, and the fixed fallback
                // address opens instead.
                webBrowserTask.Uri = new Uri(detaillink);
            }
            catch
            {
                webBrowserTask.Uri = new Uri("http://www.deals.example");
            }
            webBrowserTask.Show();
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            // A saved "acessTokenSecret" picks direct Sina sharing over the settings page. The
            // current item is written to "selecteditemfav" only when that key is absent, so an
            // item already stored there is kept.
            if (userSettings.Contains("acessTokenSecret"))
            {
                if (!PhoneApplicationService.Current.State.ContainsKey("selecteditemfav"))
                {
                    PhoneApplicationService.Current.State["selecteditemfav"] = currenttuan;
                }
                NavigationService.Navigate(new Uri("/ToSina.xaml?item=" + "itemfav", UriKind.Relative));
            }
            else
            {
                NavigationService.Navigate(new Uri("/SinaSetting.xaml?item=" + "itemfav", UriKind.Relative));
            }
        }

        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Goes back when there is history, otherwise to MainPage, so a page opened from a tile
        /// leads to MainPage. Cancelling stops the default back navigation from also running.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Toggles the tile keyed by the first 20 characters of the title, as the detail page does,
        /// but without adding the item to the favourites store.
        /// </summary>
        private void PinToStart_Click(object sender, EventArgs e)
        {

            String tuantitle = currenttuan.title.Substring(0, Math.Min(20, currenttuan.title.Length));
            ShellTile secondaryTile =
                ShellTile.ActiveTiles.FirstOrDefault(
                x => (x.NavigationUri.ToString().Contains("tuanItemTitle=" + tuantitle)));
            if (secondaryTile == null)
            {
                Download DownloadHelper = new Download();
                string bg = DownloadHelper.CreateBackground(tuantitle);
                // Prices are parsed and truncated to whole yuan. For example, price "19.9" and
                // value "49.5" give BackTitle "仅19元 原价49".
                StandardTileData secondaryTileData = new StandardTileData()
                {
                    BackgroundImage = new Uri(bg),
                    Count = 0,
                    BackTitle = ("仅" + ((int)(Single.Parse(currenttuan.price))).ToString() + "元 原价" + ((int)(Single.Parse(currenttuan.value))).ToString()),
                    BackContent = currenttuan.website,
                    BackBackgroundImage = new Uri(DownloadHelper.CreateBackgroundsmall(tuantitle)),
                };
                ShellTile.Create(new Uri("/favdetail.xaml?tuanItemTitle=" + tuantitle, UriKind.Relative), secondaryTileData);
            }
            else
            {
                // An existing tile with this key is removed, so a second tap unpins the deal.
                secondaryTile.Delete();
            }
        }
    }
}
