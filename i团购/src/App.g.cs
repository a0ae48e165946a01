#pragma warning disable 1591

namespace i团购 {
    using System;
    using System.Windows;
    
    
    public partial class App : System.Windows.Application {
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/i%E5%9B%A2%E8%B4%AD;component/App.xaml", System.UriKind.Relative));
        }
    }
}

#pragma warning restore 1591
