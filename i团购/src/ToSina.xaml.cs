/*
 * Builds a Sina Weibo post from the deal or favourite that MainPage stored in
 * PhoneApplicationService state, shows a preview with an image from isolated storage, and uploads
 * the text and image through the WeiboSdk. The query string value item picks the source: itemfav
 * reads selecteditemfav, itemtuan reads selecteditem, and any other value leaves the page empty. A
 * counter shows how many of the 140 allowed characters remain as the user edits. Sending needs an
 * access token secret stored in the application settings.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Coding4Fun.Phone.Controls;
using Helper;
using WeiboSdk;
using TalbeVo;

namespace i团购
{
    public partial class ToSina : PhoneApplicationPage
    {
        private string textweibo;
        private tuanItem currenttuan;
        private favItem currentfav;
        private IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;

        public ToSina()
        {
            InitializeComponent();
            SystemTray.SetIsVisible(this, true);
            SystemTray.SetOpacity(this, 0);
            SystemTray.SetForegroundColor(this, Colors.Gray);
        }

        //根据传入的团购或收藏生成微博内容
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            string source = null;
            // source stays null when the query string has no item, and the later checks then end
            // the method.
            NavigationContext.QueryString.TryGetValue("item", out source);
            var state = PhoneApplicationService.Current.State;
            string head, tail, full;
            // full joins head and the rest with one dot and two spaces, while tail uses three dots
            // and no spaces, so full.Length always equals head.Length + tail.Length.
            if (source == "itemfav" && state.ContainsKey("selecteditemfav"))
            {
                currentfav = state["selecteditemfav"] as favItem;
                head = "[" + currentfav.city + "]" + currentfav.title;
                tail = "..." + currentfav.loc + "来自#" + currentfav.website + "#";
                full = head + "." + currentfav.loc + "  来自#" + currentfav.website + "#";
            }
            else if (source == "itemtuan" && state.ContainsKey("selecteditem"))
            {
                currenttuan = state["selecteditem"] as tuanItem;
                head = "[" + currenttuan.city + "]" + currenttuan.title;
                tail = "..." + currenttuan.loc + "来自#" + currenttuan.website + "#";
                full = head + "." + currenttuan.loc + "  来自#" + currenttuan.website + "#";
            }
            else
            {
                return;
            }

            //超过140字时截断标题
            if (full.Length > 140)
            {
                textweibo = head.Substring(0, 140 - tail.Length) + tail;
            }
            else
            {
                textweibo = full;
            }
            weibotextbox.Text = textweibo;
            // The remaining count goes negative when the text is longer than 140.
            texttitle.Text = "还可输入" + (140 - weibotextbox.Text.Length) + "个字";

            using IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            // Reads the same image file that the upload sends; FileMode.Open throws if the file
            // does not exist.
            using (Stream stream = store.OpenFile("TempJPEG.jpg", FileMode.Open))
            {
                BitmapImage image = new BitmapImage();
                image.SetSource(stream);
                weiboimage.Source = image;
            }
        }

        //发送带图片的微博
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // Without a stored token secret the button does nothing.
            if (userSettings.Contains("acessTokenSecret"))
            {
                // ServiceData is set before the engine is created.
                ServiceData.AppKey = "YOUR_APP_KEY";
                ServiceData.AppSecret = "YOUR_APP_SECRET";
                ServiceData.AesKey = "YOUR_AES_KEY";
                ServiceData.AesIV = "YOUR_AES_IV";
                SdkNetEngine engine = new SdkNetEngine();
                cmdUploadPic cmd = new cmdUploadPic
                {
                    acessToken = userSettings["acessToken"].ToString(),
                    acessTokenSecret = userSettings["acessTokenSecret"].ToString(),
                    messageText = weibotextbox.Text,
                    picPath = "TempJPEG.jpg"
                };
                // Returns to the previous page right after sending the request, without waiting
                // for ShareCompleted.
                engine.RequestCmd(SdkRequestType.UPLOAD_MESSAGE_PIC, cmd, new SdkNetEngine.SdkCallBack(ShareCompleted), NetDefine.DataType.XML);
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        private void work_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

        private void work_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
        }

        private void ShareCompleted(SdkRequestType sender, SdkResponse e)
        {
            // The callback is marshalled to the UI thread before showing a toast; success is
            // recognised by the error code's text containing SUCCESS.
            Dispatcher.BeginInvoke(() =>
            {
                if (e.errCode.ToString().Contains("SUCCESS"))
                {
                    new ToastPrompt { Message = "已分享到新浪微博！" }.Show();
                }
                else
                {
                    new ToastPrompt { Message = "分享到新浪微博失败！" }.Show();
                }
            });
        }

        private void weibotextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Recounts on every edit, using the same 140 limit as the loading code.
            texttitle.Text = "还可输入" + (140 - weibotextbox.Text.Length) + "个字";
        }
    }
}
