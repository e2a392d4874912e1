using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Oblerio.DRAVABEX.Shared.Controls
{
    /// <summary>
    /// Hides the elements with the highest priority if there is not enough space in the ItemsControl.
    /// </summary>
    public class PriorityItemsControl : ItemsControl
    {
        public static readonly DependencyProperty HiddenItemVisibilityProperty = DependencyProperty.Register(
            "HiddenItemVisibility", typeof(Visibility), typeof(PriorityItemsControl),
            new PropertyMetadata(Visibility.Collapsed));
        
        /// <summary>
        /// Defines the visibility of an item which is hidden. This is typically Hidden or Collapsed.
        /// Default value is Collapsed.
        /// </summary>
        public Visibility HiddenItemVisibility
        {
            get { return (Visibility)GetValue(HiddenItemVisibilityProperty); }
            set { SetValue(HiddenItemVisibilityProperty, value); }
        }
        
        /// <summary>
        /// The panel where the items of this ItemsControl are placed in.
        /// </summary>
        protected Panel ItemsHost
        {
            get
            {
                // Reads the panel through the framework's non-public ItemsHost property by
                // reflection, and repeats the lookup on every access.
                return (Panel)typeof(MultiSelector).InvokeMember(
                    "ItemsHost",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                    null, this, null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityItemsControl"/> class.
        /// </summary>
        public PriorityItemsControl()
        {
            SizeChanged += FrameworkElement_OnSizeChanged;
        }

        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Positive when the control got narrower and negative when it got wider; a change in
            // height alone does nothing.
            double difference = e.PreviousSize.Width - e.NewSize.Width;
            // The host's margins are not room for items, and the result is clamped at zero.
            double effectiveWidth = Math.Max(0, e.NewSize.Width - ItemsHost.Margin.Left - ItemsHost.Margin.Right);
            double effectiveHeight = Math.Max(0, e.NewSize.Height - ItemsHost.Margin.Top - ItemsHost.Margin.Bottom);
           
            var availableSize = new Size(effectiveWidth, effectiveHeight);

            if (difference > 0)
            {
                HideChildControls(availableSize);
            }
            if (difference < 0)
            {
                UnhideChildControls(availableSize);
            }
        }
        
        /// <summary>
        /// Hides the item with the largest priority value first, one at a time, until the visible
        /// widths fit. Example: widths 50, 40 and 30 with priorities 1, 2 and 3 in a width of 100
        /// sum to 120, so only the priority-3 item is hidden, which leaves 90.
        /// </summary>
        private void HideChildControls(Size newSize)
        {
            double width = newSize.Width;
            // An unbounded measure gives each child its natural width.
            ItemsHost.Measure(new Size(double.MaxValue, double.MaxValue));

            while (ItemsHost.Children.OfType<FrameworkElement>()
                       .Where(elem => (elem.Visibility == Visibility.Visible))
                       .Sum(elem => elem.DesiredSize.Width) > width)
            {
                FrameworkElement lastVisible = ItemsHost.Children.OfType<FrameworkElement>()
                    .OrderBy(AttachedPropPriority.GetPriority)
                    .Reverse()
                    .SkipWhile(fe => (fe.Visibility == HiddenItemVisibility))
                    .FirstOrDefault();
                
                if (lastVisible == null)
                {
                    // we need this because the removal of items is async and we may still catch some remaining events
                    return;
                }
                lastVisible.Visibility = HiddenItemVisibility;
                ItemsHost.Measure(new Size(double.MaxValue, double.MaxValue));
            }
        }

        /// <summary>
        /// Shows the hidden item with the smallest priority value first, for as long as the visible
        /// widths stay below the width.
        /// </summary>
        private void UnhideChildControls(Size newSize)
        {
            double width = newSize.Width;
            ItemsHost.Measure(new Size(double.MaxValue, double.MaxValue));

            while (ItemsHost.Children.OfType<FrameworkElement>()
                       .Where(elem => (elem.Visibility == Visibility.Visible))
                       .Sum(elem => elem.DesiredSize.Width) < width)
            {
                FrameworkElement lastHidden = ItemsHost.Children.OfType<FrameworkElement>()
                    .OrderBy(AttachedPropPriority.GetPriority)
                    .SkipWhile(fe => ( fe.Visibility == Visibility.Visible ))
                    .FirstOrDefault();
                if (lastHidden == null)
                {
                    // we need this because the removal of items is async and we may still catch some remaining events
                    return;
                }
                lastHidden.Visibility = Visibility.Visible;
                // A collapsed item has no desired width until it is measured again, so the loop
                // condition depends on this measure.
                ItemsHost.Measure(new Size(double.MaxValue, double.MaxValue));
            }
            // The last item shown can overshoot the width, so hiding runs again.
            if (ItemsHost.DesiredSize.Width > width)
            {
                HideChildControls(newSize);
            }
        }
    }
}
