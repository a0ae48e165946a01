/*
 * Extension methods that walk up the visual tree and yield each FrameworkElement ancestor, from
 * the nearest parent outward.
 */
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace i团购
{
    internal static class TreeHelpers
    {
        /// <summary>
        /// Evaluated lazily, it stops at the first parent that is absent or not a FrameworkElement,
        /// so higher ancestors are never reached.
        /// </summary>
        public static IEnumerable<FrameworkElement> GetVisualAncestors(
            this FrameworkElement node)
        {
            var parent = node.GetVisualParent();
            while (parent != null)
            {
                yield return parent;
                parent = parent.GetVisualParent();
            }
        }
        public static FrameworkElement GetVisualParent(this FrameworkElement node)
        {
            return VisualTreeHelper.GetParent(node) as FrameworkElement;
        }
    }
}
