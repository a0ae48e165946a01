// Stand-in for the Windows Phone 7.1 SDK: the page base class. The frame calls its navigation methods.
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        /// <summary>
        /// This property is typed as the ApplicationBar class, whereas in the SDK it is of the
        /// interface IApplicationBar.
        /// </summary>
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
        public event System.EventHandler<CancelEventArgs> BackKeyPress;
        internal void PressBackKey(CancelEventArgs e) { OnBackKeyPress(e); BackKeyPress?.Invoke(this, e); }
    }
}
