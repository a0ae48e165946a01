#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class favdetail : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.TextBlock price;
        
        internal System.Windows.Controls.TextBlock Oprice;
        
        internal System.Windows.Controls.TextBlock titlename;
        
        internal System.Windows.Controls.Image img;
        
        internal System.Windows.Controls.TextBlock time;
        
        internal System.Windows.Controls.TextBlock endtime;
        
        internal System.Windows.Controls.TextBlock numbers;
        
        internal System.Windows.Controls.TextBlock websitename;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/favdetail.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.price = ((System.Windows.Controls.TextBlock)(this.FindName("price")));
            this.Oprice = ((System.Windows.Controls.TextBlock)(this.FindName("Oprice")));
            this.titlename = ((System.Windows.Controls.TextBlock)(this.FindName("titlename")));
            this.img = ((System.Windows.Controls.Image)(this.FindName("img")));
            this.time = ((System.Windows.Controls.TextBlock)(this.FindName("time")));
            this.endtime = ((System.Windows.Controls.TextBlock)(this.FindName("endtime")));
            this.numbers = ((System.Windows.Controls.TextBlock)(this.FindName("numbers")));
            this.websitename = ((System.Windows.Controls.TextBlock)(this.FindName("websitename")));
        }
    }
}

#pragma warning restore 1591
