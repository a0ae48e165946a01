// Stand-in for the Windows Phone 7.1 SDK's Pivot and the toolkit's LongListSelector: the host shows the
// selected pivot item, and the long list's groups (header, then items) through their templates.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
        public Pivot() { SelectedIndex = 0; }
        public object Title { get; set; }
    }

    public class PivotItem : ContentControl { public object Header { get; set; } }

    public class LongListSelector : Control
    {
        object selectedItem;
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate GroupHeaderTemplate { get; set; }
        public bool IsFlatList { get; set; }
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(value, selectedItem)) return;
                var old = selectedItem;
                selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old == null ? new object[0] : new[] { old }, value == null ? new object[0] : new[] { value }));
            }
        }
        public event SelectionChangedEventHandler SelectionChanged;
    }
}
