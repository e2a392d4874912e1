/*
 * Sizes a PriorityItemsControl to the width that the tab headers of a TabControl leave free inside
 * this control. Markup content goes into TabControl, and the default style supplies the template.
 * On Loaded the control listens to its own size changes, looks up the header panel of the
 * TabControl template and listens to that panel's size changes too. Each size event recomputes the
 * width. Unloaded detaches both handlers and drops the cached panel, so the next load looks the
 * panel up again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Oblerio.DRAVABEX.Shared.Controls
{
    [ContentProperty("TabControl")]
    public class TabControlWithPriorityItems : Control
    {
        /// <summary>
        /// PriorityItemsControl dependency property
        /// </summary>
        public static readonly DependencyProperty PriorityItemsControlProperty = DependencyProperty.Register("PriorityItemsControl", typeof(PriorityItemsControl), typeof(TabControlWithPriorityItems), new PropertyMetadata(null));

        /// <summary>
        /// TabControl dependency property
        /// </summary>
        public static readonly DependencyProperty TabControlProperty = DependencyProperty.Register("TabControl", typeof(TabControl), typeof(TabControlWithPriorityItems), new PropertyMetadata(null));
        
        public PriorityItemsControl PriorityItemsControl
        {
            get { return (PriorityItemsControl)GetValue(PriorityItemsControlProperty); }
            set { SetValue(PriorityItemsControlProperty, value); }
        }

        public TabControl TabControl
        {
            get { return (TabControl)GetValue(TabControlProperty); }
            set { SetValue(TabControlProperty, value); }
        }
        static TabControlWithPriorityItems()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControlWithPriorityItems), new FrameworkPropertyMetadata(typeof(TabControlWithPriorityItems)));
        }

        public TabControlWithPriorityItems()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private TabPanel _tabPanel;
        const string TAB_CONTROL_HEADER_PART_NAME = "HeaderPanel";

        private void AdjustWidthOfPriorityItemsControl()
        {
            // The panel is looked up lazily because template parts exist only once the template is
            // applied; while it stays null, each call retries.
            if (_tabPanel == null)
            {
                FindTabControlTemplate();
            }

            if (_tabPanel != null)
            {
                // Example: an ActualWidth of 800 and a header panel 500 wide with margins of 10
                // and 10 gives 280. When the headers are wider than the control, the result is
                // clamped to 0.
                PriorityItemsControl.Width = Math.Max(0, ActualWidth - _tabPanel.ActualWidth - _tabPanel.Margin.Left - _tabPanel.Margin.Right);
            }
        }

        private void FindTabControlTemplate()
        {
            var control = TabControl;
            var itemsControl = PriorityItemsControl;
            
            // Without both controls nothing is cached, so a later size change tries again.
            if (control == null || itemsControl == null)
            {
                return;
            }
            _tabPanel = (TabPanel)control.Template.FindName(TAB_CONTROL_HEADER_PART_NAME, control);
            if (_tabPanel != null)
            {
                // Changes in header width, such as a tab being added, resize the priority items as
                // well.
                _tabPanel.SizeChanged += OnSizeChanged;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs eventArgs)
        {
            // The handler is subscribed here and removed in OnUnloaded, so repeated load and
            // unload cycles keep a single handler.
            SizeChanged += OnSizeChanged;

            AdjustWidthOfPriorityItemsControl();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            AdjustWidthOfPriorityItemsControl();
        }

        private void OnUnloaded(object sender, RoutedEventArgs eventArgs)
        {
            var panel = _tabPanel;
            if (panel != null)
            {
                panel.SizeChanged -= OnSizeChanged;
                _tabPanel = null;
            }

            SizeChanged -= OnSizeChanged;
        }
    }
}
