/*
 * Shows one group-buying deal taken from app state under "selecteditem". OnNavigatedTo passes the
 * deal to Loaditem, which fills the text blocks and builds detailall and detaillink for the share
 * and browser buttons. When the page loads, the deal image is downloaded, written to a temporary
 * isolated storage file and shown, and the tray progress indicator is hidden. The application bar
 * saves the deal, shares it, opens its link or toggles a Start tile that leads to favdetail.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Helper;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace i团购
{
    public partial class detail : PhoneApplicationPage
    {
        /// <summary>
        /// Shareable summary built by Loaditem. It is the email and SMS body, and its first 20
        /// characters form the email subject.
        /// </summary>
        string detailall;
        /// <summary>
        /// Deal URL set by Loaditem and opened by the browser button.
        /// </summary>
        string detaillink;
        /// <summary>
        /// The deal on screen, read by the image download and every bar handler. OnNavigatedTo must
        /// set it before they run.
        /// </summary>
        private tuanItem currenttuan;
        private IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Indeterminate tray indicator, visible from construction until the image download
        /// completes, whether or not the download succeeded.
        /// </summary>
        ProgressIndicator prog;
        public detail()
        {
            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
            prog = new ProgressIndicator();
            prog.IsVisible = true;
            prog.IsIndeterminate = true;
            prog.Text = "加载中...";
            SystemTray.SetProgressIndicator(this, prog);

        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The deal arrives through app state, not the query string. Without the key, nothing
            // is loaded and currenttuan stays unset.
            if (PhoneApplicationService.Current.State.ContainsKey("selecteditem"))
            {
                currenttuan = PhoneApplicationService.Current.State["selecteditem"] as tuanItem;
                Loaditem(currenttuan);
            }
            base.OnNavigatedTo(e);
        }

        private void Loaditem(tuanItem selecteditem)
        {
            // When detail only repeats the title, the title is shown once instead of twice.
            if (selecteditem.title.Equals(selecteditem.detail))
            {
                titlename.Text = selecteditem.title;
            }
            else
            {
                // Any exception here, such as a null detail, is swallowed and leaves titlename
                // unchanged.
                try
                {
                    // Text holding both angle brackets is treated as markup and stripped by
                    // TrimDetail before being appended.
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
            // The bought count is hidden only for the exact string "0" and is shown for any other
            // value, including an empty one.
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
            // Fields are joined with "||". For example, title T, price 19.9, start S, site W and
            // link L give "T||19.9||S||来自:W||链接L".
            detailall = selecteditem.title + "||" + price.Text + "||" + time.Text + "||" + fromsite + "||链接" + selecteditem.loc;
        }

        /// <summary>
        /// Keeps only the text before the '&lt;' in each piece split on '&gt;'. For example,
        /// "&lt;p&gt;Hi&lt;/p&gt;&lt;b&gt;Yo&lt;/b&gt;" splits into "&lt;p", "Hi&lt;/p", "&lt;b",
        /// "Yo&lt;/b" and "", which yield "HiYo". Text after the last '&gt;' has no '&lt;' and is
        /// dropped, so "&lt;p&gt;Hi" gives "".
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
            // Removes the two-character sequence backslash-n, the text "&nbsp" (a following ';'
            // stays) and real newlines.
            tmp = tmp.Replace("\\n", "");
            tmp = tmp.Replace("&nbsp", "");
            tmp = tmp.Replace("\n", "");
            return tmp;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            WebClient client = new WebClient();
            client.OpenReadAsync(new Uri(currenttuan.image));
            client.OpenReadCompleted += new OpenReadCompletedEventHandler(client_OpenReadCompleted);
        }

        /// <summary>
        /// Copies the whole response into TempJPEG.jpg, replacing any earlier file, then reopens
        /// the file as the image source. On error the image is left as it was, but the indicator is
        /// still hidden.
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
                    // A single Read of Length bytes fills the buffer. favdetail uses the same file
                    // name, so each download overwrites the file.
                    e.Result.Read(bytes, 0, bytes.Length);
                    fileStream.Write(bytes, 0, bytes.Length);
                    fileStream.Dispose();
                    e.Result.Dispose();
                }
                using (IsolatedStorageFileStream fileStream = isoStore.OpenFile(tempJPEG, FileMode.Open))
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.SetSource(fileStream);
                    img.Source = bitmapImage;
                    fileStream.Dispose();
                }
            }
            prog.IsVisible = false;
        }

        /// <summary>
        /// Stores the deal as a favourite and sets "favupdate" in app state, leaving an existing
        /// flag as it is, then confirms with a toast.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            Download DownloadHelper = new Download();
            DownloadHelper.addtofavDB(currenttuan);

            if (!PhoneApplicationService.Current.State.ContainsKey("favupdate"))//标记收藏夹更新
            {
                PhoneApplicationService.Current.State["favupdate"] = true;
            }
            new ToastPrompt
            {

                Message = "已保存到收藏夹!",
            }.Show();
        }

        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Body = detailall + "发送自[i团购]";
            emailComposeTask.Subject = "[i团购]" + detailall.Substring(0, 20);
            emailComposeTask.Show();
        }

        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Body = detailall;
            smsComposeTask.Show();
        }

        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            try
            {
                // A null or malformed link makes the Uri constructor throw, and the fixed fallback
                // address is opened instead.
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
            // A stored "acessTokenSecret" setting picks the Sina sharing page; without it the Sina
            // settings page opens. Both receive item=itemtuan.
            if (userSettings.Contains("acessTokenSecret"))
            {
                NavigationService.Navigate(new Uri("/ToSina.xaml?item=" + "itemtuan", UriKind.Relative));
            }
            else
            {
                NavigationService.Navigate(new Uri("/SinaSetting.xaml?item=" + "itemtuan", UriKind.Relative));
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Pinning acts as a toggle. If a tile whose URI contains the first 20 characters of the
        /// title (the whole title when shorter) already exists, it is removed; otherwise a new tile
        /// is created. The prefix is the tile key, so two deals that share it map to the same tile.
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
                // Prices are parsed as Single and truncated to whole yuan. For example, price
                // "19.9" and value "49.5" give "仅19元 原价49".
                StandardTileData secondaryTileData = new StandardTileData()
                {
                    BackgroundImage = new Uri(bg),
                    Count = 0,
                    BackTitle = ("仅" + ((int)(Single.Parse(currenttuan.price))).ToString() + "元 原价" + ((int)(Single.Parse(currenttuan.value))).ToString()),
                    BackContent = currenttuan.website,
                    BackBackgroundImage = new Uri(DownloadHelper.CreateBackgroundsmall(tuantitle)),
                };
                // The tile opens favdetail, which looks the deal up in the favourites store by
                // tuanItemTitle and deletes the tile when nothing matches. For that reason the
                // deal is saved as a favourite first.
                DownloadHelper.addtofavDB(currenttuan);
                ShellTile.Create(new Uri("/favdetail.xaml?tuanItemTitle=" + tuantitle, UriKind.Relative), secondaryTileData);
            }
            else
            {
                secondaryTile.Delete();
            }
        }
    }
}
