// Stand-in for the Windows Phone 7.1 SDK (Silverlight): panels and the image element.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children of a panel; adding one sets its Parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement owner;
        public UIElementCollection(FrameworkElement owner) { this.owner = owner; }
        protected override void InsertItem(int index, UIElement item)
        {
            if (item is FrameworkElement f) f.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
        public override IEnumerable<FrameworkElement> LogicalChildren()
        {
            foreach (var c in Children) if (c is FrameworkElement f) yield return f;
        }
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }
    public class UserControl : Control
    {
        FrameworkElement content;
        /// <summary>
        /// Content takes only a FrameworkElement in this stub, while Silverlight's
        /// UserControl.Content takes any UIElement.
        /// </summary>
        public FrameworkElement Content { get { return content; } set { content = value; if (value != null) value.Parent = this; } }
        public override IEnumerable<FrameworkElement> LogicalChildren() { if (content != null) yield return content; }
    }
}
