using System.Windows;

namespace Oblerio.DRAVABEX.Shared.Controls
{
    /// <summary>
    /// Priority of an item in a PriorityItemsControl: items with the highest value are hidden
    /// first and shown last.
    /// </summary>
    public static class AttachedPropPriority
    {
        public static readonly DependencyProperty PriorityProperty =
            DependencyProperty.RegisterAttached("Priority", typeof(int), typeof(AttachedPropPriority), new PropertyMetadata(0));

        public static int GetPriority(DependencyObject element)
        {
            return (int)element.GetValue(PriorityProperty);
        }

        public static void SetPriority(DependencyObject element, int value)
        {
            element.SetValue(PriorityProperty, value);
        }
    }
}
