// Stand-in for the Actipro WPF editors (ActiproSoftware.Windows.Controls.Editors):
// only the types and members this project uses.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// A text box that offers in a popup the items of ItemsSource whose text (the TextMemberPath
    /// property) DataFilter lets through for the typed text. Picking an item, by a click or by the
    /// arrow keys and Return, sets SelectedItem and puts the item's text into Text; typing selects
    /// the item with exactly the typed text, or none.
    /// </summary>
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(AutoCompleteBox), new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).UpdateList()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(AutoCompleteBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((AutoCompleteBox)d).ShowText()));

        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            nameof(IsPopupOpen), typeof(bool), typeof(AutoCompleteBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register(
            nameof(PlaceholderText), typeof(string), typeof(AutoCompleteBox));

        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register(
            nameof(DisplayMemberPath), typeof(string), typeof(AutoCompleteBox), new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).UpdateItemDisplay()));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(AutoCompleteBox), new PropertyMetadata(null, (d, e) => ((AutoCompleteBox)d).UpdateItemDisplay()));

        private static readonly ControlTemplate BoxTemplate = CreateTemplate();

        private TextBox _textBox;
        private TextBlock _placeholder;
        private ListBox _list;

        /// <summary>The typed text the list is filtered by; null while the whole list is offered.</summary>
        private string _filterText;

        /// <summary>Set while Text and the text box are brought in line, so neither change is taken as typing.</summary>
        private bool _syncing;

        public AutoCompleteBox()
        {
            Template = BoxTemplate;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        /// <summary>Shown greyed while the text is empty.</summary>
        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        /// <summary>The item property shown in the list when there is no ItemTemplate.</summary>
        public string DisplayMemberPath
        {
            get { return (string)GetValue(DisplayMemberPathProperty); }
            set { SetValue(DisplayMemberPathProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>The item property that gives an item's text; without it the item's ToString.</summary>
        public string TextMemberPath { get; set; }

        /// <summary>Chooses the items offered for the typed text; without it all items are offered.</summary>
        public AutoCompleteBoxStringFilter DataFilter { get; set; }

        /// <summary>Whether the popup opens with all items when the box gets the focus.</summary>
        public bool IsPopupOpenedOnFocus { get; set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _textBox = (TextBox)GetTemplateChild("PART_TextBox");
            _placeholder = (TextBlock)GetTemplateChild("PART_Placeholder");
            _list = (ListBox)GetTemplateChild("PART_List");

            _textBox.TextChanged += TextBox_TextChanged;
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _textBox.GotKeyboardFocus += (s, e) =>
            {
                if (IsPopupOpenedOnFocus)
                {
                    _filterText = null;
                    UpdateList();
                    IsPopupOpen = _list.HasItems;
                }
            };
            _textBox.LostKeyboardFocus += (s, e) => IsPopupOpen = false;
            // The list never takes the focus, so that the box keeps it while an item is picked.
            _list.PreviewMouseLeftButtonDown += List_PreviewMouseLeftButtonDown;

            ShowText();
            UpdateItemDisplay();
            UpdateList();
        }

        private string GetItemText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(TextMemberPath))
            {
                return item.ToString();
            }
            return item.GetType().GetProperty(TextMemberPath)?.GetValue(item, null)?.ToString() ?? string.Empty;
        }

        private void Pick(object item)
        {
            SelectedItem = item;
            Text = GetItemText(item);
            IsPopupOpen = false;
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AutoCompleteBox box = (AutoCompleteBox)d;
            if (!box._syncing && e.NewValue != null)
            {
                box.Text = box.GetItemText(e.NewValue);
            }
        }

        /// <summary>Puts Text into the text box, when it was not typed there.</summary>
        private void ShowText()
        {
            if (_textBox == null)
            {
                return;
            }
            _placeholder.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Visible : Visibility.Collapsed;
            if (!_syncing)
            {
                _syncing = true;
                _textBox.Text = Text ?? string.Empty;
                _textBox.CaretIndex = _textBox.Text.Length;
                _syncing = false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_syncing)
            {
                return;
            }
            _syncing = true;
            Text = _textBox.Text;
            SelectedItem = ItemsSource?.Cast<object>().FirstOrDefault(item => GetItemText(item) == _textBox.Text);
            _syncing = false;

            _filterText = _textBox.Text;
            UpdateList();
            IsPopupOpen = _list.HasItems;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up)
            {
                if (IsPopupOpen)
                {
                    int index = _list.SelectedIndex + (e.Key == Key.Down ? 1 : -1);
                    _list.SelectedIndex = Math.Max(0, Math.Min(_list.Items.Count - 1, index));
                    if (_list.SelectedItem != null)
                    {
                        _list.ScrollIntoView(_list.SelectedItem);
                    }
                }
                else
                {
                    IsPopupOpen = _list.HasItems;
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Return && IsPopupOpen && _list.SelectedItem != null)
            {
                Pick(_list.SelectedItem);
            }
            else if (e.Key == Key.Escape)
            {
                IsPopupOpen = false;
            }
        }

        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DependencyObject container = ItemsControl.ContainerFromElement(_list, e.OriginalSource as DependencyObject);
            if (container != null)
            {
                Pick(_list.ItemContainerGenerator.ItemFromContainer(container));
                e.Handled = true;
            }
        }

        /// <summary>Offers the items that pass the filter for the typed text.</summary>
        private void UpdateList()
        {
            if (_list == null)
            {
                return;
            }
            var items = ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>();
            if (!string.IsNullOrEmpty(_filterText) && DataFilter != null)
            {
                items = items.Where(item => DataFilter.IsMatch(GetItemText(item), _filterText));
            }
            _list.ItemsSource = items.ToList();
        }

        /// <summary>The list shows the items through ItemTemplate, else through DisplayMemberPath.</summary>
        private void UpdateItemDisplay()
        {
            if (_list == null)
            {
                return;
            }
            _list.ClearValue(ItemsControl.DisplayMemberPathProperty);
            _list.ItemTemplate = ItemTemplate;
            if (ItemTemplate == null && DisplayMemberPath != null)
            {
                _list.DisplayMemberPath = DisplayMemberPath;
            }
        }

        /// <summary>A text box with the placeholder over it and the popup list below it.</summary>
        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory textBox = new FrameworkElementFactory(typeof(TextBox), "PART_TextBox");
            FrameworkElementFactory placeholder = new FrameworkElementFactory(typeof(TextBlock), "PART_Placeholder");
            placeholder.SetValue(TextBlock.TextProperty, new TemplateBindingExtension(PlaceholderTextProperty));
            placeholder.SetValue(IsHitTestVisibleProperty, false);
            placeholder.SetValue(OpacityProperty, 0.5);
            placeholder.SetValue(MarginProperty, new Thickness(4, 2, 4, 2));
            placeholder.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory list = new FrameworkElementFactory(typeof(ListBox), "PART_List");
            list.SetValue(FocusableProperty, false);
            list.SetValue(MaxHeightProperty, 200.0);
            list.SetBinding(MinWidthProperty, new Binding(nameof(ActualWidth)) { RelativeSource = RelativeSource.TemplatedParent });
            FrameworkElementFactory popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsPopupOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.AppendChild(list);

            FrameworkElementFactory root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(textBox);
            root.AppendChild(placeholder);
            root.AppendChild(popup);
            return new ControlTemplate(typeof(AutoCompleteBox)) { VisualTree = root };
        }
    }

    /// <summary>Lets through the items whose text contains the typed text, whatever the case.</summary>
    public class AutoCompleteBoxStringFilter
    {
        public bool IsMatch(string itemText, string typedText)
        {
            return itemText != null && itemText.IndexOf(typedText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }
    }
}
