/*
 * Scrolls a TreeViewItem into view when it becomes selected, once the attached
 * IsVisibleWhenSelected property is set to true on it. Turning the property on or off adds or
 * removes one shared static handler on the item's Selected event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public static class TreeViewItemBehavior
    {
        /// <summary>
        /// The default of false leaves items without the handler until the property is set to true.
        /// </summary>
        public static readonly DependencyProperty IsVisibleWhenSelectedProperty =
                DependencyProperty.RegisterAttached("IsVisibleWhenSelected", typeof(bool),
                                                    typeof(TreeViewItemBehavior),
                                                    new PropertyMetadata(false, IsVisibleWhenSelectedChanged));

        public static bool GetIsVisibleWhenSelected(TreeViewItem target)
        {
            return (bool)target.GetValue(IsVisibleWhenSelectedProperty);
        }

        public static void SetIsVisibleWhenSelected(TreeViewItem target, bool value)
        {
            target.SetValue(IsVisibleWhenSelectedProperty, value);
        }

        private static void IsVisibleWhenSelectedChanged(DependencyObject target,
                                                         DependencyPropertyChangedEventArgs eventArgs)
        {
            var treeViewItem = target as TreeViewItem;

            if (treeViewItem == null)
                return;

            // The callback fires only on an actual value change, so repeated true values do not
            // stack handlers.
            if ((bool)eventArgs.NewValue)
                treeViewItem.Selected += TreeViewItemOnSelected;
            else
                treeViewItem.Selected -= TreeViewItemOnSelected;
        }

        private static void TreeViewItemOnSelected(object sender, RoutedEventArgs routedEventArgs)
        {
            var treeViewItem = sender as TreeViewItem;

            if (treeViewItem == null)
                return;

            // Selected is a bubbling routed event, so an ancestor item with this handler also
            // receives a descendant's selection with itself as sender. This check keeps the
            // ancestor from scrolling to itself instead of the child.
            if (treeViewItem.IsSelected)
                treeViewItem.BringIntoView();
        }
    }
}
