/*
 * Scrolls a ListViewItem into view each time it is selected, once the attached
 * IsVisibleWhenSelected property is set to true on it. The change callback adds or removes one
 * shared static Selected handler, so setting the value back to false detaches that handler again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public static class ListViewItemBehavior
    {
        /// <summary>
        /// The default of false means no handler is attached until the property is explicitly set
        /// to true.
        /// </summary>
        public static readonly DependencyProperty IsVisibleWhenSelectedProperty =
            DependencyProperty.RegisterAttached("IsVisibleWhenSelected", typeof (bool),
                                                typeof (ListViewItemBehavior),
                                                new PropertyMetadata(false, IsVisibleWhenSelectedChanged));

        public static bool GetIsVisibleWhenSelected(ListViewItem target)
        {
            return (bool) target.GetValue(IsVisibleWhenSelectedProperty);
        }

        public static void SetIsVisibleWhenSelected(ListViewItem target, bool value)
        {
            target.SetValue(IsVisibleWhenSelectedProperty, value);
        }

        private static void IsVisibleWhenSelectedChanged(DependencyObject target,
                                                        DependencyPropertyChangedEventArgs eventArgs)
        {
            var lvItem = target as ListViewItem;

            // On any element other than a ListViewItem, the value is stored but has no effect.
            if (lvItem == null)
                return;

            // The callback runs only when the value actually changes, so setting true twice does
            // not subscribe twice.
            if ((bool) eventArgs.NewValue)
                lvItem.Selected += ListViewItemOnSelected;
            else
                lvItem.Selected -= ListViewItemOnSelected;
        }

        private static void ListViewItemOnSelected(object sender, RoutedEventArgs routedEventArgs)
        {
            var lvItem = sender as ListViewItem;

            if (lvItem == null)
                return;

            lvItem.BringIntoView();
        }
    }
}
