/*
 * Runs the app's main pivot page. On load it reads stored deals and favourites through Download,
 * clears stored data on the first run of a day, writes the deal count to the live tile and builds
 * the application bar. Picking a site reads that site's deals for App.citystring from the
 * database. If none are stored and the network is up, it fetches the site's feed with WebClient,
 * passes the text to Download.DownloadedCompleted and reads the database again. A tapped deal or
 * favourite is kept in a field that OnNavigatedFrom copies into PhoneApplicationService state,
 * where ToSina reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Helper;
using Microsoft.Phone.BackgroundTransfer;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Net.NetworkInformation;
using System.Net;
using System.Windows.Media;
using System.IO.IsolatedStorage;

namespace i团购
{
    public partial class MainPage : PhoneApplicationPage
    {
        private IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Created in the constructor and attached to the system tray; every handler changes its
        /// Text and IsVisible, and it shows a background-download message while
        /// BackgroundTransferService holds requests.
        /// </summary>
        ProgressIndicator prog;//进度条
        /// <summary>
        /// Its LoadData result is bound to siteListPivot on every Loaded and again after each
        /// finished download.
        /// </summary>
        MainViewModel siteListViewModel = new MainViewModel();//网站列表ViewModel
        string currentweb;
        ToDoDataContext toDoDB = new ToDoDataContext(ToDoDataContext.DBConnectionString);
        /// <summary>
        /// Starts as an empty tuanItem, so OnNavigatedFrom has an object to store even before any
        /// deal is tapped.
        /// </summary>
        tuanItem selecteditem = new tuanItem();
        /// <summary>
        /// Favourite counterpart of selecteditem, set by favitemsList_SelectionChanged and stored
        /// by OnNavigatedFrom.
        /// </summary>
        favItem selecteditemfav = new favItem();
        List<tuanItem> templist = new List<tuanItem>();

        /// <summary>
        /// Holds the deals of the site picked last; site_DownloadStringCompleted clears it before
        /// loading new data.
        /// </summary>
        ObservableCollection<tuanItem> _toDoItems;

        public ObservableCollection<tuanItem> ToDoItems
        {
            get
            {
                return _toDoItems;
            }
            set
            {
                // Compares by reference, so assigning the collection already held raises no
                // notification.
                if (_toDoItems != value)
                {
                    _toDoItems = value;
                    NotifyPropertyChanged("ToDoItems");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            // The data work waits for Loaded, which also fires again each time the page is shown
            // after returning from another page.
            Loaded += MainPage_Loaded;
            //隐藏状态栏
            SystemTray.SetIsVisible(this, true);
            // The tray stays visible but fully transparent, so the progress indicator attached
            // below can show over the page.
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);

            prog = new ProgressIndicator();
            prog.IsVisible = false;
            prog.IsIndeterminate = true;
            // Picks the first indicator text: with pending background transfers it points the user
            // to the download page, otherwise it shows a plain loading text.
            if(BackgroundTransferService.Requests.Count()>0)
            {
                prog.Text = "后台下载中,点下载全部可查看进度";
            }
            else
            {
               prog.Text = "加载中...";
            }
            
            SystemTray.SetProgressIndicator(this, prog);
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Checked again on every Loaded, because transfers can start or finish while other
            // pages are shown.
            if (BackgroundTransferService.Requests.Count() > 0)
            {
                prog.Text = "后台下载中,点下载全部可查看进度";
            }
            else
            {
                prog.Text = "加载中...";
            }
            prog.IsVisible = true;
            // Sets the first empty-state visibility from what the lists already hold; on a return
            // visit this is the only update itemsList gets.
            EmptyTextStack.Visibility = itemsList.Items.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            EmptyFavStack.Visibility = favitemsList.Items.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            // Feeds the tile text chosen at the end of this method.
            int resultcount = 0;//显示item个数
            Download download = new Download();
            // islunched is set in OnNavigatedFrom, so the database read, the daily cleanup and the
            // favourites load run only on the first Loaded of this page instance. Returning from
            // another page skips this block, keeps the lists already bound and only counts the
            // stored deals again for the tile.
            if (!PhoneApplicationService.Current.State.ContainsKey("islunched"))
            {
                //页面自动跳转回来不加载方法
                if (download.isfirstruntoday())//当天第一次启动程序
                {
                    // On the first run of a day, stored data is cleared and itemsList is not
                    // bound, so the empty message shows and the tile count stays 0.
                    prog.Text = "清除过期数据中...";
                    prog.IsVisible = true;
                    download.cleareDB();//清空数据库
                    resultcount = 0;
                }
                else
                {
                    // The all-sites key reads every stored deal for the current city.
                    itemsList.ItemsSource = download.ReadItemListfromDB("全部", App.citystring);
                    // This count drives the live tile text further down.
                    resultcount = itemsList.Items.Count;
                }
                if (itemsList.Items.Count > 0)
                {
                    EmptyTextStack.Visibility = Visibility.Collapsed;
                }
                else
                {
                    EmptyTextStack.Visibility = Visibility.Visible;
                    EmptyTextBlock.Visibility = Visibility.Visible;
                }
                // Favourites are loaded on the first Loaded, whether or not deals were cleared.
                favitemsList.ItemsSource = download.showfavItemList();
                if (favitemsList.Items.Count > 0)
                {
                    EmptyFavStack.Visibility = Visibility.Collapsed;
                }
                else
                {
                    EmptyFavStack.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // On a return visit, deals are read only to count them; itemsList keeps its
                // earlier binding.
                resultcount = download.ReadItemListfromDB("全部", App.citystring).Count;
            }

            // The site list is rebound on every Loaded, so it reflects data written while other
            // pages were shown.
            siteListPivot.ItemsSource = siteListViewModel.LoadData();
            //如果更新收藏数据,重新读取数据显示收藏列表 ，favupdate是标记，detail.xaml中删除收藏则做相应标记
            if (PhoneApplicationService.Current.State.ContainsKey("favupdate"))
            {
                favitemsList.ItemsSource = download.showfavItemList();
                if (favitemsList.Items.Count > 0)
                {
                    EmptyFavStack.Visibility = Visibility.Collapsed;
                }
                else
                {
                    EmptyFavStack.Visibility = Visibility.Visible;
                }
                // Removing the flag keeps the next Loaded from reloading favourites again.
                PhoneApplicationService.Current.State.Remove("favupdate");
            }
            // Leaves the indicator visible only while background transfers are pending.
            if (BackgroundTransferService.Requests.Count() > 0)
            {
                prog.Text = "后台下载中,点后台下载查看进度";
            }
            else
            {
                prog.IsVisible = false;
            }
            //更新瓷片
            string tilestr;
            string tilecountstr;
            // Only counts above one are written to the tile. For example, 5 deals give a title
            // starting with 5 and a count of "5"; 1 or 0 deals give the generic title and an empty
            // count.
            if (resultcount > 1)
            {
              tilestr = resultcount+"条团购";
               tilecountstr =resultcount.ToString();
            }
            else
            {
                tilestr = "查看团购";
                tilecountstr = "";
            }
            
            download.freshTile(tilestr,tilecountstr);
            // The bar is rebuilt on each Loaded, so the city button shows the value of
            // App.citystring after a return from the city page.
            LoadAppBar();
        }
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // OK marks the exit in application state and navigates to /NotEizst.xaml; Cancel sets
            // e.Cancel so the page stays.
            MessageBoxResult dr= MessageBox.Show("是否要退出？", "退出", MessageBoxButton.OKCancel);
           
            if(dr==MessageBoxResult.OK)
            {
                if (!PhoneApplicationService.Current.State.ContainsKey("exit"))
                {
                    PhoneApplicationService.Current.State["exit"] = true;
                }
                NavigationService.Navigate(new Uri("/NotEizst.xaml", UriKind.Relative));
            }
            else
            {
                e.Cancel = true;
            }
            
        }

        //网站列表选择事件
        private void FirstListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EmptyTextStack.Visibility = Visibility.Collapsed;//隐藏加载
            // Switches to the pivot item that holds the deal list.
            MainPivot.SelectedIndex = 1;
            prog.Text = "加载中...";
            prog.IsVisible = true;
            Download download = new Download();
            // The handler resets SelectedIndex to -1 at its end, which raises SelectionChanged
            // again; this guard ignores that second call.
            if (siteListPivot.SelectedIndex != -1)
            {
              
                ItemViewModel currentsite = new ItemViewModel();
                currentsite = (ItemViewModel)siteListPivot.SelectedItem;
                // LineThree goes to currentweb, LineOne is the site name used as header and
                // database filter, and LineTwo is the feed URL used for downloading.
                currentweb = currentsite.LineThree;
                SecondItem.Header = currentsite.LineOne;
                ToDoItems = download.ReadItemListfromDB(currentsite.LineOne,App.citystring);
                    if (ToDoItems.Count() < 1)
                    {
                        // For the entry whose name contains the all-sites label, an empty result
                        // starts no download; only the indicator is updated.
                        if (currentsite.LineOne.Contains("全部"))
                        {
                           
                            Dispatcher.BeginInvoke(() =>
                            {
                                  //下载任务完成状态提示
                                if (BackgroundTransferService.Requests.Count() > 0)
                                {
                                    prog.Text = "后台下载中,点后台下载查看进度";
                                }
                                else
                                {
                                    prog.IsVisible = false;
                                }
                            });
                        }
                        else
                        {
                            //没有下载数据,实现下载
                            if (NetworkInterface.GetIsNetworkAvailable()) //有网络
                            {
                                // The list is cleared and the site's feed URL is fetched; the
                                // results appear through site_DownloadStringCompleted.
                                Dispatcher.BeginInvoke(() =>
                                {
                                    ToDoItems.Clear();
                                    //下载任务状态提示
                                    prog.Text = "正在下载...";
                                    prog.IsVisible = true;
                                    
                                });
                                //下载数据
                                Downloaddata(currentsite.LineTwo);

                            }
                            else//没有网络
                            {
                                // Without a network the list is unbound and cleared, and the empty
                                // panel shows the no-network title.
                                Dispatcher.BeginInvoke(() =>
                                {

                                    prog.Text = "没有网络连接";
                                    prog.IsVisible = false;
                                    itemsList.ItemsSource = null;
                                    ToDoItems.Clear();
                                    EmptyTitleBlock.Text = "没有网络连接";
                                    EmptyTextBlock.Visibility = Visibility.Collapsed;
                                    EmptyTextStack.Visibility = Visibility.Visible;
                                    siteListPivot.SelectedIndex = -1;
                                });
                            }
                        }
                    }
                    else
                    {
                        Dispatcher.BeginInvoke(() =>
                        {
                            if (BackgroundTransferService.Requests.Count() > 0)
                            {
                                prog.Text = "后台下载中,点后台下载查看进度";
                            }
                            else
                            {
                                prog.IsVisible = false;
                            }
                        });
                    }
                    //显示（更新显示）
                    itemsList.ItemsSource = ToDoItems;
                    siteListPivot.SelectedIndex = -1;


            }
        }

        //下载团购数据
        public void Downloaddata(string url)
        {
            prog.Text = "正在下载...";
            prog.IsVisible = true;
            // A new WebClient is made for each download.
            WebClient siteclient = new WebClient();
            Uri siteuri = new Uri(url);
            if (siteclient.IsBusy)
            {
                siteclient.CancelAsync();
            }
            siteclient.DownloadStringAsync(siteuri);
            // site_DownloadStringCompleted receives the whole response as one string.
            siteclient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(site_DownloadStringCompleted);
        }

        //下载数据完成方法
        void site_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            prog.Text = "下载完成,处理中...";
            prog.IsVisible = true;
            // Clearing comes before the error check, so a failed download leaves the list empty.
            ToDoItems.Clear();//清除原有表数据
            Download download = new Download();
            // On error nothing is handed to Download; the empty panel shows a server-error title
            // and the method stops.
            if (e.Error != null)//服务器返回错误
            {
                EmptyTitleBlock.Text = "服务器返回错误";
                EmptyTextBlock.Visibility = Visibility.Collapsed;
                EmptyTextStack.Visibility = Visibility.Visible;
                if (BackgroundTransferService.Requests.Count() > 0)
                {
                    prog.Text = "后台下载中,点后台下载查看进度";
                }
                else
                {
                    prog.IsVisible = false;
                }
                return;
            }
            // The raw text goes to Download, and the list is then read back from the database
            // under the site name in SecondItem.Header, so the shown items come from storage and
            // not from the response.
            download.DownloadedCompleted(e.Result);
            itemsList.ItemsSource = download.ReadItemListfromDB(SecondItem.Header.ToString(),App.citystring);
            siteListPivot.ItemsSource = siteListViewModel.LoadData();
            if (BackgroundTransferService.Requests.Count() > 0)
            {
                prog.Text = "后台下载中,点后台下载可查看进度";
            }
            else
            {
                prog.IsVisible = false;
            }
        }

        //团购ListBox选择事件
        private void itemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same -1 guard as the site list; the reset at the end lets the same deal be tapped
            // again.
            if (itemsList.SelectedIndex != -1)
            {
                prog.Text = "跳转中...";
                prog.IsVisible = true;
                // Kept in a field until OnNavigatedFrom puts it into application state for the
                // next page.
                selecteditem = (tuanItem)itemsList.SelectedItem;
                NavigationService.Navigate(new Uri("/detail.xaml", UriKind.Relative));
            }

            itemsList.SelectedIndex = -1;

        }


        /// <summary>
        /// Runs on every navigation away from the page, including to the app-bar pages. It stores
        /// both selections and sets islunched, so later Loaded calls skip the first-load block.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            prog.Text = "加载中...";
            prog.IsVisible = true;
            // Stored even when nothing was tapped; the initial empty objects are written then.
            PhoneApplicationService.Current.State["selecteditem"] = selecteditem;
            PhoneApplicationService.Current.State["selecteditemfav"] = selecteditemfav;
            PhoneApplicationService.Current.State["islunched"] = true;
            base.OnNavigatedFrom(e);
            if (BackgroundTransferService.Requests.Count() > 0)
            {
                prog.Text = "后台下载中,点后台下载查看进度";
            }
            else
            {
                prog.IsVisible = false;
            }
        }

        //收藏ListBox选择事件
        private void favitemsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (favitemsList.SelectedIndex != -1)
            {
                prog.Text = "跳转中...";
                prog.IsVisible = true;
                selecteditemfav = (favItem)favitemsList.SelectedItem;
                NavigationService.Navigate(new Uri("/favdetail.xaml", UriKind.Relative));
            }

            favitemsList.SelectedIndex = -1;

        }

        private void cityButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/City.xaml", UriKind.Relative));
        }


        /// <summary>
        /// Replaces the whole ApplicationBar on each call, so buttons and handlers from earlier
        /// calls do not pile up.
        /// </summary>
        private void LoadAppBar()
        {

            // 创建 ApplicationBar 的新实例并 
            // 将其设置为页的 ApplicationBar。

            this.ApplicationBar = new ApplicationBar();

            // 创建新按钮并设置文本值和 
            // “Click”事件的处理程序。
            this.ApplicationBar.BackgroundColor = Color.FromArgb(255, 255, 69, 0);
            this.ApplicationBar.ForegroundColor = Colors.White;

            ApplicationBarIconButton cityButton = new ApplicationBarIconButton(new Uri("icons/appbar.location.png", UriKind.Relative));
            // Shows the current city as the button label, which is why the bar is rebuilt on
            // Loaded.
            cityButton.Text = App.citystring;//有个小地标选择城市，底部显示当前选择城市
            cityButton.Click += new EventHandler(cityButton_Click);
            this.ApplicationBar.Buttons.Add(cityButton);

            ApplicationBarIconButton downloadButton = new ApplicationBarIconButton(new Uri("icons/appbar.download.rest.png", UriKind.Relative));
            downloadButton.Text = "后台下载";
            downloadButton.Click += new EventHandler(downloadButton_Click);
            this.ApplicationBar.Buttons.Add(downloadButton);

            ApplicationBarMenuItem aboutMenu = new ApplicationBarMenuItem("设置&关于&帮助");
            aboutMenu.Click += new EventHandler(aboutMenu_Click);
            this.ApplicationBar.MenuItems.Add(aboutMenu);

        }

        private void aboutMenu_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/About.xaml", UriKind.Relative));
        }

        private void downloadButton_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/BackDownload.xaml", UriKind.Relative));
        }


    }
}
