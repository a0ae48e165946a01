/*
 * Signs the user in to Weibo through the SDK's oauthControl and stores the resulting account data
 * in application settings. loginBack receives the tokens, keeps them in fields and sends a
 * FRIENDSHIP_SHOW request. UserNameCompleted then reads the screen name from the XML reply and
 * saves it along with the three token fields as loginBack left them. Because of this, loginBack
 * must fill those fields before the reply arrives.
 */
#pragma warning disable 1591
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using WeiboSdk;
using TalbeVo;
using System.Xml.Linq;

namespace i团购
{
    public partial class SinaSetting : PhoneApplicationPage
    {
        /// <summary>
        /// The same ApplicationSettings store that App reads its city from; saved entries outlive
        /// this page.
        /// </summary>
        IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Assigns the SDK's static credentials and callback before InitializeComponent creates the
        /// page's controls, including oauthControl, then makes the system tray transparent with
        /// gray text.
        /// </summary>
        public SinaSetting()
        {
            //设置应用的APPKey，APPSecret，AESKey和AESIV
            ServiceData.AppKey = "YOUR_APP_KEY";
            ServiceData.AppSecret = "YOUR_APP_SECRET";
            ServiceData.AesKey = "YOUR_AES_KEY";
            ServiceData.AesIV = "YOUR_AES_IV";
            SdkData.callBackUrl = "http://weibo.com";  

            // Required to initialize variables
            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0.0);
            SystemTray.SetForegroundColor(this, Colors.Gray);

        }
        bool sended = false;

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            oauthControl.ifSave = true;
            //如果通过WebBrowser进行验证，需要向oauthControl提供LoginBack委托，用于上层处理用户登录授权后的回调
            //如果使用OAuth的xAuth验证，不向oauthControl提供该委托
            oauthControl.OAuthBack = this.loginBack;                        
       
            //以下设置对oauthControl.Browser进行相关设置时使用，通过WebBrowser进行登录授权时，用于相关UI的控制，可根据需要自由设置
            oauthControl.OAuthBrowserNavigating = this.oauthBrowserNavigating;
            // Only the cancel callback does anything; the navigating and navigated callbacks are
            // empty.
            oauthControl.OAuthBrowserNavigated = this.oauthBrowserNavigated;
            oauthControl.OAuthBrowserCancelled = this.oauthBrowserCancelled;

            if (this.NavigationService.CanGoBack && sended)
            {
                this.NavigationService.GoBack();
            }
        }


        private void homeButton_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
        string userId;
        string acessToken;
        string acessTokenSecret;
        string userName;
        /// <summary>
        /// On failure nothing happens, and the login control stays on screen. On success the tokens
        /// are kept in fields for UserNameCompleted, and the success text is shown at once, before
        /// the name request answers, so that text can still change when the reply arrives.
        /// </summary>
        private void loginBack(bool isSuccess, SdkAuthError authError, SdkAuthRes authResponse)
        { 
            if (isSuccess)
            {
                userId = authResponse.userId;
                acessToken = authResponse.acessToken;
                acessTokenSecret = authResponse.acessTokenSecret;
                SdkNetEngine engine = new SdkNetEngine();
                cmdFriendShip  cmd = new cmdFriendShip
                {
                    userId = authResponse.userId,
                    acessToken = authResponse.acessToken,
                    acessTokenSecret = authResponse.acessTokenSecret
                };
                // The reply comes back as XML text in SdkResponse.content and is passed to
                // UserNameCompleted.
                engine.RequestCmd(SdkRequestType.FRIENDSHIP_SHOW, cmd, this.UserNameCompleted, NetDefine.DataType.XML);


                sucesstext.Text = "授权完成，请按返回键返回!";
                sucesstext.Visibility = System.Windows.Visibility.Visible;
                oauthControl.Visibility = System.Windows.Visibility.Collapsed;
            }


        }
        private void UserNameCompleted(SdkRequestType sender, SdkResponse e)
        {
            // A response without a screen_name element saves nothing, so the tokens from this
            // sign-in are dropped and the success text gives way to a failure.
            if (e.content.Contains("screen_name"))
            {
                // The screen name is taken from the screen_name child of the root's source
                // element.
                XElement root = XElement.Parse(e.content);
                userName = root.Element("source").Element("screen_name").Value;
                    // IsolatedStorageSettings.Add throws when the key already exists, so each old
                    // entry is removed before the new value is added. This replaces values saved
                    // by an earlier sign-in.
                    if (userSettings.Contains("userName"))
                    {
                        userSettings.Remove("userName");
                    }
                    userSettings.Add("userName", userName);

                    if (userSettings.Contains("userId"))
                    {
                        userSettings.Remove("userId");
                    }
                    userSettings.Add("userId", userId);

                    if (userSettings.Contains("acessToken"))
                    {
                        userSettings.Remove("acessToken");
                    }
                    userSettings.Add("acessToken", acessToken);

                    if (userSettings.Contains("acessTokenSecret"))
                    {
                        userSettings.Remove("acessTokenSecret");
                    }

                    userSettings.Add("acessTokenSecret", acessTokenSecret);
            }
            else
            {
                sucesstext.Text = "授权失败，请按返回键返回!";
            }
        }
        void oauthBrowserCancelled(Object sender, EventArgs e)
        {
            // Cancelling the browser login leaves the page only when the back stack has an entry;
            // otherwise the page stays.
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        void oauthBrowserNavigating(Object sender, EventArgs e)
        {
        }

        void oauthBrowserNavigated(Object sender, EventArgs e)
        {
        }
    }
}
