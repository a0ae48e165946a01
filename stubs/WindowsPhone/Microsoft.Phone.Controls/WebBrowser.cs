// Stand-in for the Windows Phone 7.1 SDK's WebBrowser control: navigates for real over HTTP (through the
// phone's proxy, HttpClient.DefaultProxy), raising Navigating (cancellable) for each address, redirects
// included, and Navigated once a page has loaded. Nothing is drawn: Source and SaveToString are the page.
using System;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class WebBrowser : Control
    {
        string html = "";
        public Uri Source { get; private set; }
        public event EventHandler<NavigatingCancelEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public string SaveToString() { return html; }

        /// <summary>Redirects are followed here, one hop at a time, so each address is offered to Navigating.</summary>
        public async void Navigate(Uri uri)
        {
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                while (true)
                {
                    var e = new NavigatingCancelEventArgs(uri, NavigationMode.New);
                    Navigating?.Invoke(this, e);
                    if (e.Cancel) return;
                    using (var r = await http.GetAsync(uri))
                    {
                        if ((int)r.StatusCode / 100 == 3 && r.Headers.Location != null) { uri = new Uri(uri, r.Headers.Location); continue; }
                        html = await r.Content.ReadAsStringAsync();
                    }
                    Source = uri;
                    Navigated?.Invoke(this, new NavigationEventArgs(uri, NavigationMode.New, null));
                    return;
                }
        }
    }
}
