// Stand-in for the Windows Phone 7.1 SDK (Silverlight): the Application, its XAML loader, MessageBox,
// and PhoneScreen, through which the stand-ins hand what the phone shows to the host.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Interop;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public Application() { Current = this; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>For the host: offers an exception to the app; false when the app leaves it unhandled.</summary>
        public bool RaiseUnhandledException(Exception e)
        {
            var a = new ApplicationUnhandledExceptionEventArgs(e, false);
            UnhandledException?.Invoke(this, a);
            return a.Handled;
        }

        /// <summary>Builds the component from its XAML, embedded in the component's assembly under the file name.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = Uri.UnescapeDataString(resourceLocator.OriginalString);
            Xaml.Fill(component, Xaml.Read(component.GetType().Assembly, name.Substring(name.IndexOf("component/") + 10)), component);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>An item template: the XAML of its content, built anew for each item.</summary>
    public class DataTemplate
    {
        readonly XElement content; readonly object root;
        internal DataTemplate(XElement content, object root) { this.content = content; this.root = root; }
        public DependencyObject LoadContent() { return (DependencyObject)Xaml.Create(content, root); }
    }

    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) { return Show(messageBoxText, "", MessageBoxButton.OK); }
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return PhoneScreen.Ask(messageBoxText, caption, button);
        }
    }

    /// <summary>For the host: what the phone showed outside the pages (toasts, message boxes, tasks), and who answers message boxes.</summary>
    public static class PhoneScreen
    {
        public static readonly List<string> Shown = new List<string>();
        public static void Show(string what) { Shown.Add(what); }
        public static Func<string, string, MessageBoxButton, MessageBoxResult> Ask = (text, caption, button) =>
        {
            Show("message box: " + text);
            return MessageBoxResult.OK;
        };
    }

    /// <summary>
    /// The XAML loader: elements become stand-in objects, x:Name and plain attributes set properties, event
    /// attributes are wired to the root's methods, property elements set or fill properties, {Binding X} is
    /// applied from the DataContext, and other markup extensions (StaticResource) are ignored. An element
    /// the stand-in lacks is looked up in the assembly its clr-namespace names (WeiboSdk's OAuthControl).
    /// </summary>
    static class Xaml
    {
        const string X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Assembly assembly, string name)
        {
            using (var s = assembly.GetManifestResourceStream(name))
                return s == null ? null : XElement.Load(s);
        }

        internal static object Create(XElement e, object root)
        {
            if (e.Name.LocalName == "DataTemplate") return new DataTemplate(e.Elements().FirstOrDefault(), root);
            var ns = e.Name.NamespaceName;
            var names = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : new[] { "System.Windows.Controls", "System.Windows" };
            var asm = ns.Contains(";assembly=") ? ", " + ns.Substring(ns.IndexOf(";assembly=") + 10) : null;
            var type = names.Select(n => typeof(Xaml).Assembly.GetType(n + "." + e.Name.LocalName) ?? (asm == null ? null : Type.GetType(n + "." + e.Name.LocalName + asm))).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("XAML: unknown element " + e.Name);
            var o = Activator.CreateInstance(type);
            Fill(o, e, root);
            return o;
        }

        internal static void Fill(object o, XElement e, object root)
        {
            var t = o.GetType();
            foreach (var a in e.Attributes())
            {
                var name = a.Name.LocalName;
                if (a.IsNamespaceDeclaration || name.Contains('.') || a.Name.NamespaceName == X && name != "Name") continue;
                var ev = t.GetEvent(name);
                if (ev != null) { ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, root, a.Value)); continue; }
                var p = t.GetProperty(name);
                if (p == null || !p.CanWrite) continue;
                if (a.Value.StartsWith("{Binding")) (o as FrameworkElement)?.Bind(p, a.Value.Substring(8).TrimEnd('}').Trim());
                else if (!a.Value.StartsWith("{")) { var v = Convert(a.Value, p.PropertyType); if (v != null) p.SetValue(o, v); }
            }
            foreach (var c in e.Elements())
            {
                var name = c.Name.LocalName;
                if (name.Contains('.'))
                {
                    var p = t.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    if (p == null) continue;
                    var list = p.GetValue(o) as IList;
                    foreach (var k in c.Elements())
                        if (list != null) list.Add(Create(k, root)); else p.SetValue(o, Create(k, root));
                }
                else
                {
                    var child = Create(c, root);
                    var list = (t.GetProperty("Children") ?? t.GetProperty("Items") ?? t.GetProperty("Buttons"))?.GetValue(o) as IList;
                    if (list != null) list.Add(child); else t.GetProperty("Content").SetValue(o, child);
                }
            }
        }

        static object Convert(string v, Type t)
        {
            if (t == typeof(string) || t == typeof(object)) return v;
            if (t.IsEnum) return Enum.Parse(t, v);
            if (t == typeof(Uri)) return new Uri(v, UriKind.RelativeOrAbsolute);
            try { return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture); } catch { return null; }
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost { public Settings Settings { get; } = new Settings(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }
}
