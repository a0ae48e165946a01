/*
 * Starts the app: restores the stored city from isolated settings, creates the local database when
 * it is absent, and builds a TransitionFrame as the root frame. A Navigating hook keeps the main
 * page behind a city choice and sends the user to City.xaml while the city is "nocity". The static
 * siteList is the download queue shared with BackDownload, and it is parked in
 * PhoneApplicationService state on deactivation. Unhandled exceptions go to ErrorPage until that
 * page sets the "exit" state flag.
 */
#pragma warning disable 1591
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Helper;
using System.Collections.Generic;

namespace i团购
{
    public partial class App : Application
    {
        /// <summary>
        /// The sentinel "nocity" means no city has been chosen; RootFrame_Navigating compares
        /// against it to choose between MainPage and City.xaml.
        /// </summary>
        public static string citystring = "nocity";
        public static string citystringE = "";
        /// <summary>
        /// Download queue that BackDownload takes from the front and replaces or restores on
        /// navigation.
        /// </summary>
        public static List<SiteList> siteList = new List<SiteList>() { new SiteList() };
        /// <summary>
        /// 提供对电话应用程序的根框架的轻松访问。
        /// </summary>
        /// <returns>电话应用程序的根框架。</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// 构造函数
        /// </summary>
        public App()
        {
            // 全局处理未捕获的异常。
            UnhandledException += Application_UnhandledException;

            // 标准 Silverlight 初始化
            InitializeComponent();
            // The indexer throws for a key that was never saved, and the empty catch then keeps
            // the defaults, so a first run starts at "nocity".
            try
            {
                citystring = userSettings["citystring"] as string;
                citystringE = userSettings["citystringE"] as string;

            }
            catch
            {
            }
            // 特定于电话的初始化
            InitializePhoneApplication();

            // 显示当前帧速率计数器。
            if (System.Diagnostics.Debugger.IsAttached)
            {
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Enabled;
                Application.Current.Host.Settings.EnableFrameRateCounter = true;


            }
            // Runs on every start, but the DatabaseExists check means the database is created only
            // when none exists yet.
            using (ToDoDataContext db = new ToDoDataContext(ToDoDataContext.DBConnectionString))
            {
                    // Create the database if it does not exist.
                    if (db.DatabaseExists() == false)
                    {
                        // Create the database.
                        db.CreateDatabase();
                    }

              
            }
        }
        // 启动/激活
        bool islogin = false;
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }


        private void Application_Activated(object sender, ActivatedEventArgs e)
        {

        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Only a non-empty queue is stored. An empty one leaves no key, so BackDownload's
            // OnNavigatedTo then builds a fresh list from Helper instead of restoring one.
            if (PhoneApplicationService.Current.State.ContainsKey("siteList"))
            {
                PhoneApplicationService.Current.State.Remove("siteList");
            }
            if (siteList.Count() > 0)
            {
                PhoneApplicationService.Current.State["siteList"] = i团购.App.siteList;
            }

        }

        // 代码在应用程序终止前执行(例如，当用户点击“返回”按钮时)

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
      
        }

        // 导航到失败时的代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 导航已失败；强制进入调试器
                System.Diagnostics.Debugger.Break();
            }
        }


        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {

            // Until ErrorPage sets "exit", exceptions are marked handled and shown there.
            // ErrorPage.Exception is set before navigating because that page reads it in
            // OnNavigatedTo. After the flag is set, exceptions stay unhandled.
            if (!PhoneApplicationService.Current.State.ContainsKey("exit"))
            {
                e.Handled = true;
                ErrorPage.Exception = e.ExceptionObject;
                (this.RootVisual as PhoneApplicationFrame).Source = new Uri("/ErrorPage.xaml", UriKind.Relative);

            }
            // 导航已失败；强制进入调试器
            else if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }

        }


        #region 特定于电话应用程序的初始化

        // 避免双重初始化
        private bool phoneApplicationInitialized = false;

        // 请不要添加其他代码到此方法中
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // 如果使用 TransitionFrame 进行转换，请用其替换 PhoneApplicationFrame。
            RootFrame = new TransitionFrame();
            // RootVisual is assigned only after the first navigation completes, in
            // CompleteInitializePhoneApplication, which then unhooks itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.Navigating += RootFrame_Navigating;
            // 处理导航故障
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保我们不会再次初始化
            phoneApplicationInitialized = true;
        }

        void RootFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // The first MainPage navigation is cancelled and replayed on the dispatcher. With a
            // stored city, islogin lets the replay through. With "nocity" the user goes to
            // City.xaml instead, and every later MainPage navigation is redirected the same way
            // until citystring changes.
            if (e.Uri.ToString().Contains("/MainPage.xaml") && !islogin)
            {
                e.Cancel = true;
                RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    if (citystring != "nocity")
                    {
                        islogin = true;
                        RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                    }
                    else
                    {
                        RootFrame.Navigate(new Uri("/City.xaml", UriKind.Relative));

                    }
                });
            }

        }
        // 请不要添加其他代码到此方法中
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置根可视元素以允许应用程序呈现图像
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            // 删除此处理程序，因为不再需要它
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
