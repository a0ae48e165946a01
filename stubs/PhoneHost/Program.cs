// Stand-in for the phone: points the phone's network at a proxy (stubs/Web), makes this thread the UI
// thread, starts the app (Launching, then /MainPage.xaml) and reads one command a line from stdin. After
// each command it runs the UI thread until the app is idle and prints the screen, ended by a line "---".
// Commands: tap TEXT (button, list item, app bar button or menu item), select LIST N, pivot HEADER,
// type TEXTBOX TEXT, back, tile N (open the Nth pinned tile, 0 = the app's own), deactivate, activate,
// wait [SECONDS], quit. A message box with OK and Cancel is printed as a screen and answered by the next
// line: ok, or anything else for Cancel; an OK-only message box is shown and answered OK at once.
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

static class PhoneHost
{
    static i团购.App app;

    static void Main(string[] args)
    {
        var proxy = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHONE_PROXY");
        if (!string.IsNullOrEmpty(proxy)) HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(proxy);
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
            Run(() => Do(cmd[0], arg));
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

    static void Do(string cmd, string arg)
    {
        var frame = app.RootFrame;
        switch (cmd)
        {
            case "tap": Tap(arg); break;
            case "select":
                var a = arg.Split(' ');
                Visible(Page()).OfType<Selector>().First(l => l.Name == a[0]).SelectedIndex = int.Parse(a[1]);
                break;
            case "pivot":
                var pivot = Visible(Page()).OfType<Pivot>().First();
                pivot.SelectedIndex = pivot.Items.IndexOf(pivot.Items.Cast<PivotItem>().First(i => Equals(i.Header, arg)));
                break;
            case "type": var t = arg.Split(new[] { ' ' }, 2); ((TextBox)Page().FindName(t[0])).Text = t.Length > 1 ? t[1] : ""; break;
            case "back": if (!frame.PressBack()) { Pump(); Close(); } break;
            case "tile":
                var tile = ShellTile.ActiveTiles.ElementAt(int.Parse(arg));
                Pump();
                Start(tile.NavigationUri.OriginalString == "/" ? new Uri("/MainPage.xaml", UriKind.Relative) : tile.NavigationUri);
                return;
            case "deactivate": frame.Deactivate(); break;
            case "activate": frame.Activate(); break;
            case "wait":
                var end = DateTime.UtcNow.AddSeconds(arg == "" ? 0 : double.Parse(arg));
                do { Pump(); Thread.Sleep(50); } while (DateTime.UtcNow < end);
                break;
            case "quit": Close(); break;
            default: Console.WriteLine("unknown command: " + cmd); break;
        }
    }

    static void Close()
    {
        Run(() => PhoneApplicationService.Current.Raise("Closing", new ClosingEventArgs()));
        End("app closed");
    }

    static void Tap(string text)
    {
        foreach (var e in Visible(Page()))
        {
            if (e is ButtonBase b && Equals(b.Content, text)) { b.RaiseClick(); return; }
            if (e is Selector l && !(l is Pivot))
            {
                var i = l.Items.Select(x => ItemText(l.ItemTemplate, x)).ToList().IndexOf(text);
                if (i >= 0) { l.SelectedIndex = i; return; }
            }
            if (e is LongListSelector ll)
            {
                var item = ll.ItemsSource.Cast<IEnumerable<object>>().SelectMany(g => g).FirstOrDefault(x => ItemText(ll.ItemTemplate, x) == text);
                if (item != null) { ll.SelectedItem = item; return; }
            }
        }
        var bar = Page()?.ApplicationBar;
        var m = bar == null ? null : bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).FirstOrDefault(x => x.Text == text);
        if (m == null) Console.WriteLine("nothing to tap: " + text); else m.RaiseClick();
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

    static string ItemText(DataTemplate template, object item)
    {
        if (template == null) return item.ToString();
        var e = (FrameworkElement)template.LoadContent();
        e.DataContext = item;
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
