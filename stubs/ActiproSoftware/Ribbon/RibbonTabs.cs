// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Controls):
// only the types and members this project uses.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>A ribbon tab: its label as the tab header, its groups side by side as the content.</summary>
    [ContentProperty(nameof(Items))]
    public class Tab : TabItem
    {
        public static readonly DependencyProperty LabelProperty = Button.LabelProperty.AddOwner(typeof(Tab));

        private readonly ItemsControl _groups = Group.CreateRow();

        public Tab()
        {
            Header = Group.CreateCaption(this);
            Content = _groups;
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>The groups of the tab.</summary>
        public ItemCollection Items
        {
            get { return _groups.Items; }
        }
    }

    /// <summary>A group of a ribbon tab: its items side by side in a box captioned with its label.</summary>
    [ContentProperty(nameof(Items))]
    public class Group : GroupBox
    {
        public static readonly DependencyProperty LabelProperty = Button.LabelProperty.AddOwner(typeof(Group));

        private readonly ItemsControl _items = CreateRow();

        public Group()
        {
            Header = CreateCaption(this);
            Content = _items;
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>The buttons and other controls of the group.</summary>
        public ItemCollection Items
        {
            get { return _items.Items; }
        }

        /// <summary>A text that shows the owner's Label.</summary>
        internal static TextBlock CreateCaption(DependencyObject owner)
        {
            TextBlock caption = new TextBlock();
            caption.SetBinding(TextBlock.TextProperty, new Binding(nameof(Label)) { Source = owner });
            return caption;
        }

        /// <summary>An items control that lays its items out in a row.</summary>
        internal static ItemsControl CreateRow()
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsControl { ItemsPanel = new ItemsPanelTemplate(row) };
        }
    }

    /// <summary>
    /// Tabs that the ribbon shows only while the group is active, with the group's label as a
    /// caption above the tabs.
    /// </summary>
    [ContentProperty(nameof(Tabs))]
    public class ContextualTabGroup : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = Button.LabelProperty.AddOwner(typeof(ContextualTabGroup));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(ContextualTabGroup), new PropertyMetadata(false, (d, e) => ((ContextualTabGroup)d).Update()));

        public ContextualTabGroup()
        {
            TextBlock caption = Group.CreateCaption(this);
            caption.Margin = new Thickness(8, 0, 8, 0);
            caption.FontWeight = FontWeights.Bold;
            Content = caption;
            Tabs.CollectionChanged += (s, e) => Update();
            Update();
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public ObservableCollection<Tab> Tabs { get; } = new ObservableCollection<Tab>();

        /// <summary>Raised when the tabs or IsActive change, for the ribbon to show the right tabs.</summary>
        internal event EventHandler Changed;

        private void Update()
        {
            Visibility = IsActive ? Visibility.Visible : Visibility.Collapsed;
            foreach (Tab tab in Tabs)
            {
                tab.Visibility = Visibility;
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
