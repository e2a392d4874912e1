// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon):
// only the types and members this project uses.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>
    /// A ribbon: the quick access items and the captions of the active contextual tab groups in a
    /// row on top, and below them a tab control with the tabs and the tabs of the contextual groups
    /// (those of inactive groups are hidden).
    /// </summary>
    [ContentProperty(nameof(Tabs))]
    public class Ribbon : ContentControl
    {
        private readonly ItemsControl _quickAccessToolBar = new ItemsControl();
        private readonly StackPanel _contextualCaptions = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private readonly TabControl _tabControl = new TabControl();

        public Ribbon()
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            _quickAccessToolBar.ItemsPanel = new ItemsPanelTemplate(row);

            DockPanel captionRow = new DockPanel();
            DockPanel.SetDock(_quickAccessToolBar, Dock.Left);
            captionRow.Children.Add(_quickAccessToolBar);
            captionRow.Children.Add(_contextualCaptions);
            DockPanel root = new DockPanel();
            DockPanel.SetDock(captionRow, Dock.Top);
            root.Children.Add(captionRow);
            root.Children.Add(_tabControl);
            Content = root;

            Tabs.CollectionChanged += (s, e) => UpdateTabs();
            ContextualTabGroups.CollectionChanged += (s, e) => UpdateContextualTabGroups();
        }

        /// <summary>The tabs. A tab removed from here leaves the ribbon and may be put into another one.</summary>
        public ObservableCollection<Tab> Tabs { get; } = new ObservableCollection<Tab>();

        public ItemCollection QuickAccessToolBarItems
        {
            get { return _quickAccessToolBar.Items; }
        }

        public ObservableCollection<ContextualTabGroup> ContextualTabGroups { get; } = new ObservableCollection<ContextualTabGroup>();

        private void UpdateContextualTabGroups()
        {
            foreach (ContextualTabGroup group in _contextualCaptions.Children)
            {
                group.Changed -= ContextualTabGroup_Changed;
            }
            _contextualCaptions.Children.Clear();
            foreach (ContextualTabGroup group in ContextualTabGroups)
            {
                group.Changed += ContextualTabGroup_Changed;
                _contextualCaptions.Children.Add(group);
            }
            UpdateTabs();
        }

        private void ContextualTabGroup_Changed(object sender, EventArgs e)
        {
            UpdateTabs();
        }

        /// <summary>
        /// Puts the tabs and the contextual groups' tabs into the tab control, keeping the selected
        /// tab while it is still shown, else selecting the first one shown.
        /// </summary>
        private void UpdateTabs()
        {
            object selected = _tabControl.SelectedItem;
            _tabControl.Items.Clear();
            foreach (Tab tab in Tabs.Concat(ContextualTabGroups.SelectMany(group => group.Tabs)))
            {
                _tabControl.Items.Add(tab);
            }

            Tab[] shown = _tabControl.Items.Cast<Tab>().Where(tab => tab.Visibility == Visibility.Visible).ToArray();
            _tabControl.SelectedItem = shown.Contains(selected) ? selected : shown.FirstOrDefault();
        }
    }
}
