/*
 * Code-behind for a search box whose state is kept in dependency properties and linked by change
 * callbacks. Setting IsSearchEnabled either enables and focuses the control, or clears the text
 * and disables it. Setting IsSearchSupported enables or disables the text box, and when search is
 * unsupported it puts SearchNotSupportedText into SearchText. Every change to SearchText
 * recomputes HasSearchText, so the flag follows clearing by the button, by Escape and by the
 * callbacks. The previous and next result commands and the tooltip strings are only stored here;
 * nothing in this class invokes or reads them.
 */
namespace Oblerio.DRAVABEX.Shared.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class SearchTextControl
    {
        public static readonly DependencyProperty MaxTextLengthProperty =
            DependencyProperty.Register("MaxTextLength", typeof(int), typeof(SearchTextControl), new PropertyMetadata(255));

        /// <summary>
        /// Default null, so HasSearchText starts false without the callback running, which matches
        /// its own default.
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(SearchTextControl), new PropertyMetadata(null, SearchTextChanged));

        public static readonly DependencyProperty PreviousResultCommandProperty =
            DependencyProperty.Register("PreviousResultCommand", typeof(ICommand), typeof(SearchTextControl), new PropertyMetadata(null));

        public static readonly DependencyProperty NextResultCommandProperty =
            DependencyProperty.Register("NextResultCommand", typeof(ICommand), typeof(SearchTextControl), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false; WPF runs IsSearchEnabledChanged only when the value changes, so the
        /// callback does not set the starting state.
        /// </summary>
        public static readonly DependencyProperty IsSearchEnabledProperty =
            DependencyProperty.Register("IsSearchEnabled", typeof(bool), typeof(SearchTextControl), new PropertyMetadata(false, IsSearchEnabledChanged));

        /// <summary>
        /// Defaults to true, so IsSearchSupportedChanged first runs only when the value becomes
        /// false, and that is when the not-supported message is placed in SearchText.
        /// </summary>
        public static readonly DependencyProperty IsSearchSupportedProperty =
            DependencyProperty.Register("IsSearchSupported", typeof(bool), typeof(SearchTextControl), new PropertyMetadata(true, IsSearchSupportedChanged));

        public static readonly DependencyProperty HasSearchTextProperty =
            DependencyProperty.Register("HasSearchText", typeof(bool), typeof(SearchTextControl), new PropertyMetadata(false));

        public static readonly DependencyProperty SearchNotSupportedTextProperty =
            DependencyProperty.Register("SearchNotSupportedText", typeof(string), typeof(SearchTextControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SearchForwardTooltipProperty =
            DependencyProperty.Register("SearchForwardTooltip", typeof(string), typeof(SearchTextControl), new PropertyMetadata(null));
 
            public static readonly DependencyProperty SearchBackwardTooltipProperty =
            DependencyProperty.Register("SearchBackwardTooltip", typeof(string), typeof(SearchTextControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DeleteSearchTextTooltipProperty =
            DependencyProperty.Register("DeleteSearchTextTooltip", typeof(string), typeof(SearchTextControl), new PropertyMetadata(null));

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public ICommand PreviousResultCommand
        {
            get => (ICommand)GetValue(PreviousResultCommandProperty);
            set => SetValue(PreviousResultCommandProperty, value);
        }

        public ICommand NextResultCommand
        {
            get => (ICommand)GetValue(NextResultCommandProperty);
            set => SetValue(NextResultCommandProperty, value);
        }

        public bool IsSearchEnabled
        {
            get => (bool)GetValue(IsSearchEnabledProperty);
            set
            {
                SetValue(IsSearchEnabledProperty, value);
            }
        }

        public bool IsSearchSupported
        {
            get => (bool)GetValue(IsSearchSupportedProperty);
            set => SetValue(IsSearchSupportedProperty, value);
        }

        public string SearchNotSupportedText
        {
            get => (string)GetValue(SearchNotSupportedTextProperty);
            set => SetValue(SearchNotSupportedTextProperty, value);
        }

        public bool HasSearchText
        {
            get => (bool)GetValue(HasSearchTextProperty);
            set => SetValue(HasSearchTextProperty, value);
        }

        public int MaxTextLength
        {
            get => (int)GetValue(MaxTextLengthProperty);
            set => SetValue(MaxTextLengthProperty, value);
        }

        public string SearchForwardTooltip
        {
            get => (string)GetValue(SearchForwardTooltipProperty);
            set => SetValue(SearchForwardTooltipProperty, value);
        }

        public string SearchBackwardTooltip
        {
            get => (string)GetValue(SearchBackwardTooltipProperty);
            set => SetValue(SearchBackwardTooltipProperty, value);
        }
        public string DeleteSearchTextTooltip
        {
            get => (string)GetValue(DeleteSearchTextTooltipProperty);
            set => SetValue(DeleteSearchTextTooltipProperty, value);
        }

        public SearchTextControl()
        {
            InitializeComponent();
            // The element named SearchTextUserControl starts disabled, in line with
            // IsSearchEnabled defaulting to false.
            SearchTextUserControl.IsEnabled = false;
        }

        private void ClearSearchTextButtonClick(object sender, RoutedEventArgs eventArgs)
        {
            // While search is unsupported, SearchText holds the not-supported message, and
            // returning here keeps the button from erasing it.
            if (!IsSearchSupported)
            {
                return;
            }

            // Empty rather than null; either one makes HasSearchText false through
            // SearchTextChanged. Focus goes back to the box so typing can continue.
            SearchText = string.Empty;
            SearchTextControlSearchTextBox.Focus();
        }

        private static void IsSearchEnabledChanged(DependencyObject target, DependencyPropertyChangedEventArgs eventArgs)
        {
            var searchTextControl = (SearchTextControl)target;
            if (searchTextControl.IsSearchEnabled)
            {
                // IsEnabled is set before Focus, since focus cannot move into a disabled control.
                searchTextControl.IsEnabled = true;
                searchTextControl.SearchTextControlSearchTextBox.Focus();
            }
            else
            {
                // Clearing to null makes HasSearchText false, so a disabled control does not keep
                // reporting the old text.
                searchTextControl.SearchText = null;
                searchTextControl.IsEnabled = false;
            }
        }

        private static void IsSearchSupportedChanged(DependencyObject target, DependencyPropertyChangedEventArgs eventArgs)
        {
            var searchTextControl = (SearchTextControl)target;
            // The box stays disabled while search is unsupported, so the message cannot be edited.
            // It is enabled before the focus request, which a disabled box would refuse.
            searchTextControl.SearchTextControlSearchTextBox.IsEnabled = searchTextControl.IsSearchSupported;
            if (searchTextControl.IsSearchSupported)
            {
                searchTextControl.SearchTextControlSearchTextBox.Focus();
            }
            else
            {
                // Shows the message through the same SearchText property, so a non-empty message
                // makes HasSearchText true, while a null SearchNotSupportedText leaves the box
                // empty and HasSearchText false. Switching back to supported does not clear the
                // message.
                searchTextControl.SearchText = searchTextControl.SearchNotSupportedText;
            }
        }

        private static void SearchTextChanged(DependencyObject target, DependencyPropertyChangedEventArgs eventArgs)
        {
            var searchTextControl = (SearchTextControl)target;
            // Null and empty both count as no text: "" gives false and "a" gives true. Whitespace
            // such as " " counts as text.
            searchTextControl.HasSearchText = !string.IsNullOrEmpty(searchTextControl.SearchText);
        }

        private void SearchTextControlSearchTextBoxOnKeyDown(object sender, KeyEventArgs e)
        {
            // Only Escape is handled; every other key passes through untouched.
            if (e.Key != Key.Escape)
            {
                return;
            }

            SearchText = string.Empty;
            // Marking the event handled stops ordinary handlers further up the tree from also
            // acting on Escape.
            e.Handled = true;
            SearchTextControlSearchTextBox.Focus();
        }
    }
}
