#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class SinaSetting : Microsoft.Phone.Controls.PhoneApplicationPage {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.TextBlock sucesstext;
        internal System.Windows.Controls.Button homeButton;
        internal WeiboSdk.OAuthControl oauthControl;
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/SinaSetting.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.sucesstext = ((System.Windows.Controls.TextBlock)(this.FindName("sucesstext")));
            this.homeButton = ((System.Windows.Controls.Button)(this.FindName("homeButton")));
            this.oauthControl = ((WeiboSdk.OAuthControl)(this.FindName("oauthControl")));
        }
    }
}

#pragma warning restore 1591
