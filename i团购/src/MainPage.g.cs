#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    
    
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Microsoft.Phone.Controls.Pivot MainPivot;
        internal System.Windows.Controls.ListBox siteListPivot;
        internal Microsoft.Phone.Controls.PivotItem SecondItem;
        internal System.Windows.Controls.StackPanel EmptyTextStack;
        internal System.Windows.Controls.TextBlock EmptyTitleBlock;
        internal System.Windows.Controls.TextBlock EmptyTextBlock;
        internal System.Windows.Controls.ListBox itemsList;
        internal Microsoft.Phone.Controls.PivotItem favItem;
        internal System.Windows.Controls.StackPanel EmptyFavStack;
        internal System.Windows.Controls.TextBlock EmptyFavTitleBlock;
        internal System.Windows.Controls.TextBlock EmptyFavTextBlock;
        internal System.Windows.Controls.ListBox favitemsList;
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/MainPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.MainPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("MainPivot")));
            this.siteListPivot = ((System.Windows.Controls.ListBox)(this.FindName("siteListPivot")));
            this.SecondItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("SecondItem")));
            this.EmptyTextStack = ((System.Windows.Controls.StackPanel)(this.FindName("EmptyTextStack")));
            this.EmptyTitleBlock = ((System.Windows.Controls.TextBlock)(this.FindName("EmptyTitleBlock")));
            this.EmptyTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("EmptyTextBlock")));
            this.itemsList = ((System.Windows.Controls.ListBox)(this.FindName("itemsList")));
            this.favItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("favItem")));
            this.EmptyFavStack = ((System.Windows.Controls.StackPanel)(this.FindName("EmptyFavStack")));
            this.EmptyFavTitleBlock = ((System.Windows.Controls.TextBlock)(this.FindName("EmptyFavTitleBlock")));
            this.EmptyFavTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("EmptyFavTextBlock")));
            this.favitemsList = ((System.Windows.Controls.ListBox)(this.FindName("favitemsList")));
        }
    }
}

#pragma warning restore 1591
