// Stand-in for the Windows Phone 7.1 SDK (Silverlight): text, buttons, content and list controls.
// Nothing is drawn; the host reads what they hold and raises their clicks and selections.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace System.Windows.Controls
{
    /// <summary>
    /// Text starts as null in this stub, unlike Silverlight, where a new TextBlock's Text is an
    /// empty string.
    /// </summary>
    public class TextBlock : FrameworkElement { public string Text { get; set; } }

    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        string text = "";
        public string Text
        {
            get { return text; }
            set { text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this }); }
        }
        public event TextChangedEventHandler TextChanged;
    }

    public class ContentControl : Control
    {
        object content;
        public object Content
        {
            get { return content; }
            set { content = value; if (value is FrameworkElement f) f.Parent = this; }
        }
        public override IEnumerable<FrameworkElement> LogicalChildren() { if (content is FrameworkElement f) yield return f; }
    }

    public class ScrollViewer : ContentControl { }

    public class ButtonBase : ContentControl
    {
        /// <summary>
        /// IsEnabled is only stored: RaiseClick raises Click even when it is false, unlike
        /// Silverlight, where a disabled button takes no taps and so raises no Click.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
        public event RoutedEventHandler Click;
        /// <summary>For the host: the user taps the button.</summary>
        public void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this }); }
    }
    public class Button : ButtonBase { }
    public class HyperlinkButton : ButtonBase { }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    /// <summary>Items added in XAML or code; an element added gets this control as Parent.</summary>
    public class ItemCollection : Collection<object>
    {
        readonly FrameworkElement owner;
        public ItemCollection(FrameworkElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, object item)
        {
            if (item is FrameworkElement f) f.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class ItemsControl : Control
    {
        readonly ItemCollection items;
        public ItemsControl() { items = new ItemCollection(this); }
        IEnumerable itemsSource;
        public IEnumerable ItemsSource { get { return itemsSource; } set { itemsSource = value; OnItemsSourceChanged(); } }
        protected virtual void OnItemsSourceChanged() { }
        /// <summary>With an ItemsSource, the source's items as they are now.</summary>
        public IList<object> Items { get { return ItemsSource == null ? items : ItemsSource.Cast<object>().ToList(); } }
        public DataTemplate ItemTemplate { get; set; }
        public override IEnumerable<FrameworkElement> LogicalChildren() { return items.OfType<FrameworkElement>(); }
    }

    /// <summary>A list with one selected item; every change of selection raises SelectionChanged.</summary>
    public class Selector : ItemsControl
    {
        int selectedIndex = -1;
        protected override void OnItemsSourceChanged() { selectedIndex = -1; }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex) return;
                var old = SelectedItem;
                selectedIndex = value;
                var now = SelectedItem;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old }, now == null ? new object[0] : new[] { now }));
            }
        }
        public object SelectedItem
        {
            get { var i = Items; return selectedIndex >= 0 && selectedIndex < i.Count ? i[selectedIndex] : null; }
            set { SelectedIndex = Items.IndexOf(value); }
        }
        public event SelectionChangedEventHandler SelectionChanged;
    }

    public class ListBox : Selector { }
}
