// Stand-in for the Windows Phone 7.1 SDK's PhoneApplicationFrame and the toolkit's TransitionFrame:
// navigation runs on the UI dispatcher; the page is the x:Class of the XAML the address names in the
// app's assembly; pages left forward stay on the back stack.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> back = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();
        readonly NavigationService service;
        public PhoneApplicationFrame() { service = new NavigationService(this); }

        public event EventHandler<NavigatingCancelEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;
        public Uri CurrentSource { get; private set; }
        public Uri Source { get { return CurrentSource; } set { Navigate(value); } }
        public bool CanGoBack { get { return back.Count > 0; } }

        public bool Navigate(Uri source)
        {
            if (!source.IsAbsoluteUri && !source.OriginalString.StartsWith("/")) throw new ArgumentException("Navigation is only to addresses that begin with '/'.", "uri");
            Dispatcher.BeginInvoke(() => Go(source, NavigationMode.New));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("Cannot go back when CanGoBack is false.");
            Dispatcher.BeginInvoke(() => Go(back.Peek().Key, NavigationMode.Back));
        }

        void Go(Uri uri, NavigationMode mode)
        {
            var navigating = new NavigatingCancelEventArgs(uri, mode);
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel) return;
            var parts = uri.OriginalString.Split('?');
            PhoneApplicationPage page = null;
            if (mode == NavigationMode.Back) page = back.Pop().Value;
            else
            {
                Exception error = null;
                var asm = Application.Current.GetType().Assembly;
                var xaml = System.Windows.Xaml.Read(asm, parts[0].TrimStart('/'));
                if (xaml == null) error = new InvalidOperationException("No XAML was found at the location '" + parts[0] + "'.");
                else
                    try { page = (PhoneApplicationPage)Activator.CreateInstance(asm.GetType((string)xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")), true)); }
                    catch (Exception t) { error = t is TargetInvocationException ? t.InnerException : t; }
                if (error != null)
                {
                    var failed = new NavigationFailedEventArgs(uri, error);
                    NavigationFailed?.Invoke(this, failed);
                    if (!failed.Handled) ExceptionDispatchInfo.Capture(error).Throw();
                    return;
                }
            }
            var e = new NavigationEventArgs(uri, mode, page);
            var old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.NavigatedFrom(e);
                if (mode == NavigationMode.New) back.Push(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, old));
            }
            CurrentSource = uri;
            Content = page;
            page.NavigationService = service;
            page.NavigationContext = new NavigationContext((parts.Length > 1 ? parts[1].Split('&') : new string[0])
                .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : ""));
            Navigated?.Invoke(this, e);
            page.NavigatedTo(e);
            Shown(page);
        }

        /// <summary>The page is shown again: Loaded on it and below it.</summary>
        void Shown(PhoneApplicationPage page)
        {
            Dispatcher.BeginInvoke(() => { page.RaiseLoaded(); foreach (var d in page.Descendants()) d.RaiseLoaded(); });
        }

        /// <summary>For the host: the back key. False when the app is left (nothing to go back to).</summary>
        public bool PressBack()
        {
            var e = new CancelEventArgs();
            (Content as PhoneApplicationPage)?.PressBackKey(e);
            if (e.Cancel) return true;
            if (!CanGoBack) return false;
            GoBack();
            return true;
        }

        /// <summary>For the host: the user leaves the app for another (Deactivated) or comes back to it (Activated).</summary>
        public void Deactivate()
        {
            (Content as PhoneApplicationPage)?.NavigatedFrom(new NavigationEventArgs(new Uri("app://external/"), NavigationMode.New, null));
            PhoneApplicationService.Current.Raise("Deactivated", new DeactivatedEventArgs());
        }
        public void Activate()
        {
            // Activated always reports IsApplicationInstancePreserved as true here. The phone
            // reports false when it resumes an app that was tombstoned, and this stub never does.
            PhoneApplicationService.Current.Raise("Activated", new ActivatedEventArgs { IsApplicationInstancePreserved = true });
            var page = Content as PhoneApplicationPage;
            if (page == null) return;
            page.NavigatedTo(new NavigationEventArgs(CurrentSource, NavigationMode.Back, Content));
            Shown(page);
        }
    }

    /// <summary>
    /// This TransitionFrame adds nothing to the frame above. The toolkit's TransitionFrame plays
    /// the pages' enter and leave transitions during navigation, but no transition runs here.
    /// </summary>
    public class TransitionFrame : PhoneApplicationFrame { }
}
