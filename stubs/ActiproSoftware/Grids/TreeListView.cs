// Stand-in for the Actipro WPF grid controls (ActiproSoftware.Windows.Controls.Grids):
// only the types and members this project uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/grids", "ActiproSoftware.Windows.Controls.Grids")]

namespace ActiproSoftware.Windows.Controls.Grids
{
    /// <summary>A column of a TreeListView: its header, its width and the template of its cells.</summary>
    public class TreeListViewColumn : DependencyObject
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(object), typeof(TreeListViewColumn));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            nameof(Width), typeof(double), typeof(TreeListViewColumn), new PropertyMetadata(100.0));

        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register(
            nameof(CellTemplate), typeof(DataTemplate), typeof(TreeListViewColumn));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>Shows the row's item in the cell; without it the cell shows the item's text.</summary>
        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }
    }

    /// <summary>
    /// A tree whose rows show one cell per column under a row of column headers. As in a TreeView,
    /// the children of an item come from the ItemsSource of the HierarchicalDataTemplate given as
    /// ItemTemplate; the cells show the item through the columns' CellTemplate, the first one
    /// indented by the item's level, with the expander.
    /// </summary>
    public class TreeListView : TreeView
    {
        private const double Indent = 16;

        private static readonly ControlTemplate ListTemplate = CreateListTemplate();

        /// <summary>Row templates by level, made from the columns when first needed.</summary>
        private readonly List<ControlTemplate> _rowTemplates = new List<ControlTemplate>();

        public TreeListView()
        {
            Columns.CollectionChanged += (s, e) => _rowTemplates.Clear();
            Template = ListTemplate;
        }

        public ObservableCollection<TreeListViewColumn> Columns { get; } = new ObservableCollection<TreeListViewColumn>();

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            (element as TreeListViewItem)?.SetRow(this, 0);
        }

        internal ControlTemplate GetRowTemplate(int level)
        {
            while (_rowTemplates.Count <= level)
            {
                _rowTemplates.Add(CreateRowTemplate(_rowTemplates.Count));
            }
            return _rowTemplates[level];
        }

        /// <summary>The column headers above a scrolling list of the rows.</summary>
        private static ControlTemplate CreateListTemplate()
        {
            FrameworkElementFactory headerText = new FrameworkElementFactory(typeof(ContentPresenter));
            headerText.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(TreeListViewColumn.Header)));
            FrameworkElementFactory headerCell = new FrameworkElementFactory(typeof(Border));
            headerCell.SetBinding(FrameworkElement.WidthProperty, new Binding(nameof(TreeListViewColumn.Width)));
            headerCell.SetValue(Border.BorderBrushProperty, SystemColors.ControlDarkBrush);
            headerCell.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
            headerCell.SetValue(Border.PaddingProperty, new Thickness(4, 2, 4, 2));
            headerCell.AppendChild(headerText);

            FrameworkElementFactory headerPanel = new FrameworkElementFactory(typeof(StackPanel));
            headerPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ItemsControl));
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(headerPanel));
            header.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = headerCell });
            header.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Columns)) { RelativeSource = RelativeSource.TemplatedParent });

            // Named as the TreeView looks for its scroller.
            FrameworkElementFactory rows = new FrameworkElementFactory(typeof(ScrollViewer), "_tv_scrollviewer_");
            rows.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));

            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(header);
            dock.AppendChild(rows);
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(dock);
            return new ControlTemplate(typeof(TreeListView)) { VisualTree = border };
        }

        /// <summary>
        /// A row of the given level: the cells of the item, then the rows of its children while it
        /// is expanded. The first cell holds the indent and the expander inside the column's width,
        /// so the cells of all levels line up under their headers.
        /// </summary>
        private ControlTemplate CreateRowTemplate(int level)
        {
            FrameworkElementFactory cells = new FrameworkElementFactory(typeof(StackPanel));
            cells.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            for (int i = 0; i < Columns.Count; i++)
            {
                TreeListViewColumn column = Columns[i];
                FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
                content.SetBinding(ContentPresenter.ContentProperty, new Binding());
                content.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding(nameof(TreeListViewColumn.CellTemplate)) { Source = column });
                content.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 1, 4, 1));

                FrameworkElementFactory cell = new FrameworkElementFactory(typeof(DockPanel));
                cell.SetBinding(FrameworkElement.WidthProperty, new Binding(nameof(TreeListViewColumn.Width)) { Source = column });
                if (i == 0)
                {
                    FrameworkElementFactory expander = new FrameworkElementFactory(typeof(ToggleButton), "Expander");
                    expander.SetValue(FrameworkElement.WidthProperty, Indent);
                    expander.SetValue(FrameworkElement.MarginProperty, new Thickness(level * Indent, 0, 0, 0));
                    expander.SetValue(UIElement.FocusableProperty, false);
                    expander.SetValue(ContentControl.ContentProperty, "\u25B8");
                    expander.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(TreeViewItem.IsExpanded)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
                    cell.AppendChild(expander);
                }
                cell.AppendChild(content);
                cells.AppendChild(cell);
            }

            // Named as the TreeViewItem looks for its header.
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(Border), "PART_Header");
            row.SetValue(Border.BackgroundProperty, System.Windows.Media.Brushes.Transparent);
            row.AppendChild(cells);
            FrameworkElementFactory children = new FrameworkElementFactory(typeof(ItemsPresenter), "Children");
            FrameworkElementFactory root = new FrameworkElementFactory(typeof(StackPanel));
            root.AppendChild(row);
            root.AppendChild(children);

            ControlTemplate template = new ControlTemplate(typeof(TreeListViewItem)) { VisualTree = root };
            Trigger selected = new Trigger { Property = TreeViewItem.IsSelectedProperty, Value = true };
            selected.Setters.Add(new Setter(Border.BackgroundProperty, SystemColors.HighlightBrush, "PART_Header"));
            selected.Setters.Add(new Setter(TextElement.ForegroundProperty, SystemColors.HighlightTextBrush, "PART_Header"));
            template.Triggers.Add(selected);
            Trigger collapsed = new Trigger { Property = TreeViewItem.IsExpandedProperty, Value = false };
            collapsed.Setters.Add(new Setter(VisibilityProperty, Visibility.Collapsed, "Children"));
            template.Triggers.Add(collapsed);
            if (Columns.Count > 0)
            {
                Trigger leaf = new Trigger { Property = HasItemsProperty, Value = false };
                leaf.Setters.Add(new Setter(VisibilityProperty, Visibility.Hidden, "Expander"));
                template.Triggers.Add(leaf);
            }
            return template;
        }
    }

    /// <summary>A row of a TreeListView; its children are rows of the next level.</summary>
    public class TreeListViewItem : TreeViewItem
    {
        private TreeListView _owner;
        private int _level;

        internal void SetRow(TreeListView owner, int level)
        {
            _owner = owner;
            _level = level;
            Template = owner.GetRowTemplate(level);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (_owner != null)
            {
                (element as TreeListViewItem)?.SetRow(_owner, _level + 1);
            }
        }
    }
}
