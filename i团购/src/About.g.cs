#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class About : Microsoft.Phone.Controls.PhoneApplicationPage {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Microsoft.Phone.Controls.Pivot MainPivot;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.HyperlinkButton hyperlinkButtonwebsite;
        internal System.Windows.Controls.HyperlinkButton hyperlinkButtonemail;
        internal System.Windows.Controls.HyperlinkButton hyperlinkButtonWeibo;
        internal System.Windows.Controls.Button weibosetting;
        internal System.Windows.Controls.Button weibocancel;
        internal System.Windows.Controls.Button guanzhubutton;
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/About.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.MainPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("MainPivot")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.hyperlinkButtonwebsite = ((System.Windows.Controls.HyperlinkButton)(this.FindName("hyperlinkButtonwebsite")));
            this.hyperlinkButtonemail = ((System.Windows.Controls.HyperlinkButton)(this.FindName("hyperlinkButtonemail")));
            this.hyperlinkButtonWeibo = ((System.Windows.Controls.HyperlinkButton)(this.FindName("hyperlinkButtonWeibo")));
            this.weibosetting = ((System.Windows.Controls.Button)(this.FindName("weibosetting")));
            this.weibocancel = ((System.Windows.Controls.Button)(this.FindName("weibocancel")));
            this.guanzhubutton = ((System.Windows.Controls.Button)(this.FindName("guanzhubutton")));
        }
    }
}

#pragma warning restore 1591
