#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class City : Microsoft.Phone.Controls.PhoneApplicationPage {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Microsoft.Phone.Controls.LongListSelector LongList;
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/City.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.LongList = ((Microsoft.Phone.Controls.LongListSelector)(this.FindName("LongList")));
        }
    }
}

#pragma warning restore 1591
