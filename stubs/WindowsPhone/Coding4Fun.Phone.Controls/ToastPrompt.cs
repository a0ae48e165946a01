// Stand-in for Coding4Fun's ToastPrompt: Show hands the toast to the host.
using System.Windows;

namespace Coding4Fun.Phone.Controls
{
    public class ToastPrompt
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public void Show() { PhoneScreen.Show("toast: " + Title + Message); }
    }
}
