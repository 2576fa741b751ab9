// Stand-in for gong-wpf-dragdrop's GongSolutions.Wpf.DragDrop.Utilities (the package is not served
// here): the ItemsControl and visual tree look-ups that DragDrop uses.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class ItemsControlExtensions
    {
        /// <summary>
        /// The collection the control shows: its ItemsSource, or its Items when it has none.
        /// </summary>
        public static IEnumerable GetCollection(this ItemsControl itemsControl)
        {
            return itemsControl.ItemsSource ?? itemsControl.Items;
        }

        /// <summary>
        /// The item container (ListBoxItem, DataGridRow, ...) of this control that holds element, or
        /// null when element is not inside one of its items.
        /// </summary>
        public static UIElement GetItemContainer(this ItemsControl itemsControl, DependencyObject element)
        {
            return itemsControl.ContainerFromElement(element) as UIElement;
        }

        /// <summary>
        /// Whether element lies in a button or text box between itself and ancestor (presses there
        /// belong to that control, not to a drag).
        /// </summary>
        public static bool IsInButtonOrTextBox(DependencyObject element, DependencyObject ancestor)
        {
            for (DependencyObject current = element; current != null && current != ancestor; current = GetParent(current))
            {
                if (current is ButtonBase || current is TextBoxBase)
                {
                    return true;
                }
            }
            return false;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual || element is Visual3D
                ? VisualTreeHelper.GetParent(element)
                : LogicalTreeHelper.GetParent(element);
        }
    }
}
