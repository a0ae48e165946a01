#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class ToSina : Microsoft.Phone.Controls.PhoneApplicationPage {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.StackPanel TitlePanel;
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        internal System.Windows.Controls.Grid ContentPanel;
        internal System.Windows.Controls.TextBlock texttitle;
        internal System.Windows.Controls.TextBox weibotextbox;
        internal System.Windows.Controls.Image weiboimage;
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/ToSina.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.texttitle = ((System.Windows.Controls.TextBlock)(this.FindName("texttitle")));
            this.weibotextbox = ((System.Windows.Controls.TextBox)(this.FindName("weibotextbox")));
            this.weiboimage = ((System.Windows.Controls.Image)(this.FindName("weiboimage")));
        }
    }
}

#pragma warning restore 1591
