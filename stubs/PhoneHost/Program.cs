// Stand-in for the phone: points the phone's network at a proxy (stubs/Web), makes this thread the UI
// thread, starts the app (Launching, then /MainPage.xaml) and reads one command a line from stdin. After
// each command it runs the UI thread until the app is idle and prints the screen, ended by a line "---".
// Commands: tap TEXT (button, list item by its start, a button in a list row, app bar button or menu item),
// select LIST N, pivot HEADER, type TEXTBOX TEXT, back, tile N (open the Nth pinned tile, 0 = the app's
// own), deactivate, activate, wait [SECONDS] (time passes: queued background transfers run, one each
// turn), quit. A message box with OK and Cancel is printed as a screen and answered by the next line: ok,
// or anything else for Cancel; an OK-only message box is shown and answered OK at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

/// <summary>The phone's HTTP reads whole responses before handing them on, so a WebClient's result stream has a Length.</summary>
class BufferedHttp : IWebRequestCreate
{
    public WebRequest Create(Uri uri) { var r = WebRequest.CreateHttp(uri); r.AllowReadStreamBuffering = true; return r; }
}

static class PhoneHost
{
    static i团购.App app;

    static void Main(string[] args)
    {
        var proxy = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHONE_PROXY");
        if (!string.IsNullOrEmpty(proxy)) HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(proxy);
        WebRequest.RegisterPrefix("http://", new BufferedHttp());
        Console.OutputEncoding = Console.InputEncoding = new UTF8Encoding(false);
        Dispatcher.UI.Attach();
        PhoneScreen.Ask = Ask;
        Start(new Uri("/MainPage.xaml", UriKind.Relative));
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var cmd = line.Trim().Split(new[] { ' ' }, 2);
            var arg = cmd.Length > 1 ? cmd[1].Trim() : "";
            var action = Command(cmd[0], arg);
            if (action == null) Console.WriteLine("nothing to do: " + line); else Run(action);
            Print();
        }
    }

    static void Start(Uri uri)
    {
        Run(() =>
        {
            app = new i团购.App();
            PhoneApplicationService.Current.Raise("Launching", new LaunchingEventArgs());
            app.RootFrame.Navigate(uri);
        });
    }

    /// <summary>What the command does in the app, or null when it names nothing on the screen.</summary>
    static Action Command(string cmd, string arg)
    {
        var frame = app.RootFrame;
        switch (cmd)
        {
            case "tap": return Tap(arg);
            case "select":
                var a = arg.Split(' ');
                var list = Visible(Page()).OfType<Selector>().FirstOrDefault(l => l.Name == a[0]);
                return list == null ? null : () => list.SelectedIndex = int.Parse(a[1]);
            case "pivot":
                var pivot = Visible(Page()).OfType<Pivot>().FirstOrDefault();
                var item = pivot?.Items.Cast<PivotItem>().FirstOrDefault(i => Equals(i.Header, arg));
                return item == null ? null : () => pivot.SelectedIndex = pivot.Items.IndexOf(item);
            case "type":
                var t = arg.Split(new[] { ' ' }, 2);
                var box = Page()?.FindName(t[0]) as TextBox;
                return box == null ? null : () => box.Text = t.Length > 1 ? t[1] : "";
            case "back": return () => { if (!frame.PressBack()) { Pump(); Close(); } };
            case "tile":
                int n;
                var tile = int.TryParse(arg, out n) ? ShellTile.ActiveTiles.ElementAtOrDefault(n) : null;
                return tile == null ? null : () => Start(tile.NavigationUri.OriginalString == "/" ? new Uri("/MainPage.xaml", UriKind.Relative) : tile.NavigationUri);
            case "deactivate": return frame.Deactivate;
            case "activate": return frame.Activate;
            case "wait":
                return () =>
                {
                    var end = DateTime.UtcNow.AddSeconds(arg == "" ? 0 : double.Parse(arg));
                    do { Microsoft.Phone.BackgroundTransfer.BackgroundTransferService.RunNext(); Pump(); Thread.Sleep(50); } while (DateTime.UtcNow < end);
                };
            case "quit": return Close;
            default: return null;
        }
    }

    static void Close()
    {
        Run(() => PhoneApplicationService.Current.Raise("Closing", new ClosingEventArgs()));
        End("app closed");
    }

    static Action Tap(string text)
    {
        foreach (var e in Visible(Page()))
        {
            if (e is ButtonBase b && Equals(b.Content, text)) return b.RaiseClick;
            if (e is Selector l && !(l is Pivot))
            {
                var i = l.Items.Select(x => ItemText(l.ItemTemplate, x)).ToList().FindIndex(x => x.StartsWith(text));
                if (i >= 0) return () => l.SelectedIndex = i;
                var inRow = l.ItemTemplate == null ? null : l.Items.SelectMany(x => Row(l.ItemTemplate, x).Descendants()).OfType<ButtonBase>().FirstOrDefault(x => Equals(x.Content, text));
                if (inRow != null) return inRow.RaiseClick;
            }
            if (e is LongListSelector ll)
            {
                var item = ll.ItemsSource.Cast<IEnumerable<object>>().SelectMany(g => g).FirstOrDefault(x => ItemText(ll.ItemTemplate, x) == text);
                if (item != null) return () => ll.SelectedItem = item;
            }
        }
        var bar = Page()?.ApplicationBar;
        var m = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(x => x.Text == text);
        return m == null ? null : m.RaiseClick;
    }

    static PhoneApplicationPage Page() { return app.RootFrame.Content as PhoneApplicationPage; }

    /// <summary>The visible elements in tree order; of a pivot only the selected item.</summary>
    static IEnumerable<FrameworkElement> Visible(FrameworkElement e)
    {
        if (e == null || e.Visibility == Visibility.Collapsed) yield break;
        yield return e;
        var children = e is Pivot p ? new[] { p.SelectedItem as FrameworkElement } : e.LogicalChildren();
        foreach (var c in children)
            foreach (var d in Visible(c)) yield return d;
    }

    static FrameworkElement Row(DataTemplate template, object item)
    {
        var e = (FrameworkElement)template.LoadContent();
        e.DataContext = item;
        return e;
    }

    static string ItemText(DataTemplate template, object item)
    {
        if (template == null) return item.ToString();
        var e = Row(template, item);
        return string.Join(" ", new[] { e }.Concat(e.Descendants()).OfType<TextBlock>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t)));
    }

    static void Print()
    {
        Pump();
        var page = Page();
        Console.WriteLine("page: " + app.RootFrame.CurrentSource);
        var prog = page == null ? null : SystemTray.GetProgressIndicator(page);
        if (prog != null && prog.IsVisible) Console.WriteLine("tray: " + prog.Text);
        foreach (var e in Visible(page))
        {
            if (e is TextBlock t && !string.IsNullOrEmpty(t.Text)) Console.WriteLine("text" + (t.Name == null ? "" : " " + t.Name) + ": " + t.Text);
            else if (e is TextBox tb) Console.WriteLine("textbox " + tb.Name + ": " + tb.Text);
            else if (e is ButtonBase b) Console.WriteLine("button: " + b.Content);
            else if (e is WebBrowser w) Console.WriteLine("browser: " + w.Source + " " + System.Text.RegularExpressions.Regex.Replace(w.SaveToString(), "<[^>]*>", ""));
            else if (e is Pivot p) Console.WriteLine("pivot: " + string.Join(" | ", p.Items.Cast<PivotItem>().Select(i => i == p.SelectedItem ? "[" + i.Header + "]" : i.Header)));
            else if (e is Selector l)
                foreach (var x in l.Items) Console.WriteLine("item " + l.Name + ": " + ItemText(l.ItemTemplate, x));
            else if (e is LongListSelector ll && ll.ItemsSource != null)
                foreach (var g in ll.ItemsSource.Cast<IEnumerable<object>>())
                {
                    Console.WriteLine("group " + ll.Name + ": " + ItemText(ll.GroupHeaderTemplate, g));
                    foreach (var x in g) Console.WriteLine("item " + ll.Name + ": " + ItemText(ll.ItemTemplate, x));
                }
        }
        var bar = page?.ApplicationBar;
        if (bar != null && bar.IsVisible)
            Console.WriteLine("appbar: " + string.Join(" | ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(x => x.Text)) + " || " + string.Join(" | ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(x => x.Text)));
        foreach (var s in PhoneScreen.Shown) Console.WriteLine("shown: " + s);
        PhoneScreen.Shown.Clear();
        foreach (var tile in ShellTile.ActiveTiles)
            Console.WriteLine("tile " + tile.NavigationUri + ": " + tile.Data.Title + " | " + tile.Data.Count + " | " + tile.Data.BackTitle + " | " + tile.Data.BackContent + " | " + tile.Data.BackgroundImage + " | " + tile.Data.BackBackgroundImage);
        Console.WriteLine("---");
    }

    static MessageBoxResult Ask(string text, string caption, MessageBoxButton button)
    {
        if (button == MessageBoxButton.OK) { PhoneScreen.Show("message box: " + text); return MessageBoxResult.OK; }
        PhoneScreen.Show("message box: " + caption + ": " + text + " [ok/cancel]");
        Print();
        return Console.ReadLine()?.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
    }

    static void Run(Action a)
    {
        try { a(); } catch (Exception e) { Crash(e); }
    }

    static void Pump()
    {
        while (true)
            try { Dispatcher.UI.PumpUntilIdle(TimeSpan.FromSeconds(30)); return; }
            catch (Exception e) { Crash(e); }
    }

    /// <summary>An exception the app's code let out goes to Application.UnhandledException; left unhandled, the app ends.</summary>
    static void Crash(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        bool handled = false;
        try { handled = Application.Current.RaiseUnhandledException(e); } catch (Exception again) { e = again; }
        if (!handled) End("app ended: " + e.GetType().FullName + ": " + e.Message);
    }

    static void End(string why)
    {
        foreach (var s in PhoneScreen.Shown) Console.WriteLine("shown: " + s);
        Console.WriteLine(why);
        Console.WriteLine("---");
        Environment.Exit(0);
    }
}
