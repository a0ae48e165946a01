// Stand-in for the Windows Phone 7.1 SDK's system tray, progress indicator and application bar: they
// hold what the app sets; the host prints them and taps the bar's buttons and menu items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace Microsoft.Phone.Shell
{
    public class ProgressIndicator
    {
        public bool IsVisible { get; set; }
        public bool IsIndeterminate { get; set; }
        public string Text { get; set; }
        public double Value { get; set; }
    }

    public static class SystemTray
    {
        static readonly ConditionalWeakTable<DependencyObject, ProgressIndicator> indicators = new ConditionalWeakTable<DependencyObject, ProgressIndicator>();
        /// <summary>
        /// These three setters discard their arguments. In the SDK they set attached properties
        /// that the matching getters read back. Here only the progress indicator is kept.
        /// </summary>
        public static void SetIsVisible(DependencyObject element, bool isVisible) { }
        public static void SetOpacity(DependencyObject element, double opacity) { }
        public static void SetForegroundColor(DependencyObject element, Color color) { }
        public static void SetProgressIndicator(DependencyObject element, ProgressIndicator progressIndicator) { indicators.AddOrUpdate(element, progressIndicator); }
        public static ProgressIndicator GetProgressIndicator(DependencyObject element) { ProgressIndicator p; indicators.TryGetValue(element, out p); return p; }
    }

    public class ApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public Color ForegroundColor { get; set; }
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { }
        public ApplicationBarMenuItem(string text) { Text = text; }
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;
        /// <summary>For the host: the user taps it.</summary>
        public void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton() { }
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
    }
}
