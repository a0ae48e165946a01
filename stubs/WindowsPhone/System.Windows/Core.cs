// Stand-in for the Windows Phone 7.1 SDK (Silverlight): the element base classes and the one UI
// thread's dispatcher. Nothing is drawn; elements only hold what the app sets on them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Rect
    {
        public double X, Y, Width, Height;
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
    }

    public class RoutedEventArgs : EventArgs { public object OriginalSource { get; set; } }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.UI; } }
        public bool CheckAccess() { return Dispatcher.CheckAccess(); }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public void Arrange(Rect finalRect) { }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public FrameworkElement Parent { get; internal set; }
        object dataContext;
        /// <summary>Inherited down the tree, as in Silverlight, until an element sets its own.</summary>
        public object DataContext
        {
            get { return dataContext ?? (Parent == null ? null : Parent.DataContext); }
            set
            {
                dataContext = value; OnDataContextChanged();
                foreach (var f in new[] { this }.Concat(Descendants())) f.ApplyBindings();
            }
        }
        readonly List<KeyValuePair<PropertyInfo, string>> bindings = new List<KeyValuePair<PropertyInfo, string>>();
        /// <summary>{Binding path} from XAML: the property takes the DataContext's value at path (the DataContext itself for none).</summary>
        internal void Bind(PropertyInfo property, string path) { bindings.Add(new KeyValuePair<PropertyInfo, string>(property, path)); }
        void ApplyBindings()
        {
            foreach (var b in bindings)
                try
                {
                    var dc = DataContext;
                    var v = dc == null || b.Value == "" ? dc : dc.GetType().GetProperty(b.Value)?.GetValue(dc);
                    if (b.Key.PropertyType == typeof(string)) v = v?.ToString();
                    else if (v is string s && b.Key.PropertyType == typeof(Media.ImageSource)) v = new Media.Imaging.BitmapImage(new Uri(s, UriKind.RelativeOrAbsolute));
                    b.Key.SetValue(this, v);
                }
                catch { }
        }
        protected virtual void OnDataContextChanged() { }
        public event RoutedEventHandler Loaded;
        public void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
        /// <summary>The element itself and every element below it, in tree order.</summary>
        public virtual IEnumerable<FrameworkElement> LogicalChildren() { yield break; }
        public IEnumerable<FrameworkElement> Descendants()
        {
            foreach (var child in LogicalChildren())
            {
                if (child == null) continue;
                yield return child;
                foreach (var d in child.Descendants()) yield return d;
            }
        }
        public object FindName(string name)
        {
            foreach (var d in Descendants())
                if (d.Name == name) return d;
            return null;
        }
    }

    /// <summary>Application.Current's UI thread, as Deployment hands it to code off that thread.</summary>
    public class Deployment
    {
        static readonly Deployment current = new Deployment();
        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return Dispatcher.UI; } }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The one UI thread: work is queued with BeginInvoke and run by whoever pumps the queue (the
    /// host). A SynchronizationContext posts to the same queue, so WebClient, BackgroundWorker and
    /// other async callbacks come back here.
    /// </summary>
    public class Dispatcher
    {
        public static readonly Dispatcher UI = new Dispatcher();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly object gate = new object();
        int pending;
        public Thread Thread { get; private set; }

        /// <summary>Makes the calling thread the UI thread.</summary>
        public void Attach()
        {
            Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
        }

        public bool CheckAccess() { return Thread == null || Thread == Thread.CurrentThread; }

        public void BeginInvoke(Action a) { Enqueue(a); }
        public void BeginInvoke(Delegate d, params object[] args) { Enqueue(() => d.DynamicInvoke(args)); }

        void Enqueue(Action a)
        {
            lock (gate) { queue.Enqueue(a); Monitor.PulseAll(gate); }
        }

        /// <summary>Work started off the UI thread that will post back (a download, a worker).</summary>
        public void BeginWork() { Interlocked.Increment(ref pending); }
        public void EndWork() { lock (gate) { pending--; Monitor.PulseAll(gate); } }

        /// <summary>Runs every queued item; returns false when there was nothing to run.</summary>
        public bool RunPending()
        {
            bool ran = false;
            while (true)
            {
                Action a;
                lock (gate)
                {
                    if (queue.Count == 0) return ran;
                    a = queue.Dequeue();
                }
                ran = true;
                a();
            }
        }

        /// <summary>
        /// Pumps until the queue is empty and no outside work is pending (or the timeout passes).
        /// Exceptions from queued items go to the caller.
        /// </summary>
        public bool PumpUntilIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                lock (gate)
                {
                    if (queue.Count > 0) continue;
                    if (pending <= 0) return true;
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(gate, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
                }
            }
        }
    }

    class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher dispatcher;
        public DispatcherSynchronizationContext(Dispatcher d) { dispatcher = d; }
        public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(() => d(state)); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (dispatcher.CheckAccess()) d(state);
            else { var done = new ManualResetEventSlim(); dispatcher.BeginInvoke(() => { try { d(state); } finally { done.Set(); } }); done.Wait(); }
        }
        public override void OperationStarted() { dispatcher.BeginWork(); }
        public override void OperationCompleted() { dispatcher.EndWork(); }
        public override SynchronizationContext CreateCopy() { return this; }
    }
}
