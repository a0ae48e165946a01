// WeiboSdk's sign-in control: OAuth 1.0 in a WebBrowser, through the library's Hammock client. Shown
// (Loaded), it takes a request token for SdkData.callBackUrl and opens the authorize page; the callback
// address is caught in Navigating and its verifier taken to the access token; OAuthBack then gets the
// account, which DataMgr keeps (saved when ifSave). The back key while it shows raises OAuthBrowserCancelled.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Hammock;
using Hammock.Authentication.OAuth;
using Hammock.Web;
using Microsoft.Phone.Controls;
using NetDefine;
using TalbeVo;

namespace WeiboSdk
{
    public class SdkAuthRes
    {
        public string userId;
        public string acessToken;
        public string acessTokenSecret;
    }

    public class SdkAuthError
    {
        /// <summary>An EErrCode: NET_UNUSUAL without an answer, else XAUTH_VERIFY.</summary>
        public string errCode;
        public string errMessage;
    }

    public class OAuthControl : UserControl
    {
        public delegate void OAuthCallBack(bool isSuccess, SdkAuthError authError, SdkAuthRes authResponse);
        public bool ifSave;
        public OAuthCallBack OAuthBack;
        public EventHandler OAuthBrowserNavigating;
        public EventHandler OAuthBrowserNavigated;
        public EventHandler OAuthBrowserCancelled;
        readonly WebBrowser browser = new WebBrowser();
        string requestToken, requestTokenSecret;

        public OAuthControl()
        {
            Content = browser;
            browser.Navigating += Browser_Navigating;
            browser.Navigated += delegate(object sender, NavigationEventArgs e) { if (null != OAuthBrowserNavigated) OAuthBrowserNavigated(this, e); };
            Loaded += delegate
            {
                FrameworkElement page = this;
                while (!(page is PhoneApplicationPage)) page = page.Parent;
                ((PhoneApplicationPage)page).BackKeyPress -= Page_BackKeyPress;
                ((PhoneApplicationPage)page).BackKeyPress += Page_BackKeyPress;
                Send("/oauth/request_token", new OAuthCredentials { Type = OAuthType.RequestToken, CallbackUrl = SdkData.callBackUrl }, delegate(string content)
                {
                    requestToken = NetEngine.GetQueryParameter(content, "oauth_token");
                    requestTokenSecret = NetEngine.GetQueryParameter(content, "oauth_token_secret");
                    browser.Navigate(new Uri(NetEngine.publicApiUrl + "/oauth/authorize?oauth_token=" + requestToken));
                });
            };
        }

        void Page_BackKeyPress(object sender, CancelEventArgs e)
        {
            if (Visibility != Visibility.Visible) return;
            e.Cancel = true;
            if (null != OAuthBrowserCancelled) OAuthBrowserCancelled(this, e);
        }

        void Browser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (null != OAuthBrowserNavigating) OAuthBrowserNavigating(this, e);
            if (!e.Uri.AbsoluteUri.StartsWith(SdkData.callBackUrl)) return;
            e.Cancel = true;
            string verifier = NetEngine.GetQueryParameter(e.Uri.Query.TrimStart('?'), "oauth_verifier");
            Send("/oauth/access_token", new OAuthCredentials { Type = OAuthType.AccessToken, Token = requestToken, TokenSecret = requestTokenSecret, Verifier = verifier }, delegate(string content)
            {
                // The web sign-in knows no login name, so the account is kept under its user id.
                User user = new User { Id = NetEngine.GetQueryParameter(content, "user_id"), AutoSave = ifSave };
                user.LID = user.Id;
                user.accessToken = NetEngine.GetQueryParameter(content, "oauth_token");
                user.accessTokenSecrect = NetEngine.GetQueryParameter(content, "oauth_token_secret");
                if (null != OAuthBack) OAuthBack(true, null, new SdkAuthRes { userId = user.Id, acessToken = user.accessToken, acessTokenSecret = user.accessTokenSecrect });
                // As XAuthLogin does, the caller hears of the sign-in before the account is saved, and a
                // failing save is logged, as the engine logs a failing callback. DataMgr encrypts the tokens
                // with ServiceData.AesKey and AesIV, which AES takes only as 16, 24 or 32 bytes (the IV 16):
                // with other values (the app's "YOUR_AES_KEY") nothing is saved and the account is kept in
                // memory for this run only.
                try
                {
                    DataMgr.getInstance().SaveLoginUser(user, ifSave);
                }
                catch (Exception ex)
                {
                    SinaBase.Logger.Fatal("OAuthControl save account err:" + ex.Message);
                }
            });
        }

        /// <summary>A token request to the public API; its answer (form-encoded) comes back on the UI thread.</summary>
        void Send(string path, OAuthCredentials credentials, Action<string> done)
        {
            credentials.SignatureMethod = OAuthSignatureMethod.HmacSha1;
            credentials.ParameterHandling = OAuthParameterHandling.HttpAuthorizationHeader;
            credentials.ConsumerKey = ServiceData.AppKey;
            credentials.ConsumerSecret = ServiceData.AppSecret;
            credentials.Version = "1.0";
            RestClient client = new RestClient { Authority = NetEngine.publicApiUrl, Credentials = credentials, HasElevatedPermissions = true };
            client.BeginRequest(new RestRequest { Path = path, Method = WebMethod.Post }, delegate(RestRequest request, RestResponse response, object state)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    if (null == response.UnKnowException && null == response.InnerException)
                    {
                        done(response.Content);
                    }
                    else if (null != OAuthBack)
                    {
                        OAuthBack(false, new SdkAuthError { errCode = null != response.UnKnowException ? EErrCode.NET_UNUSUAL : EErrCode.XAUTH_VERIFY, errMessage = response.Content }, null);
                    }
                });
            });
        }
    }
}
