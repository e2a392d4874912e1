// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Controls):
// only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>
    /// A ribbon button that opens its PopupContent (for example a Menu) below itself. A click on a
    /// button in the popup closes it.
    /// </summary>
    [ContentProperty(nameof(PopupContent))]
    public class PopupButton : ContentControl
    {
        public static readonly DependencyProperty LabelProperty = Button.LabelProperty.AddOwner(typeof(PopupButton));

        public static readonly DependencyProperty ImageSourceLargeProperty = Button.ImageSourceLargeProperty.AddOwner(typeof(PopupButton));

        public static readonly DependencyProperty ImageSourceSmallProperty = Button.ImageSourceSmallProperty.AddOwner(typeof(PopupButton));

        public static readonly DependencyProperty PopupContentProperty = DependencyProperty.Register(
            nameof(PopupContent), typeof(object), typeof(PopupButton),
            new PropertyMetadata(null, (d, e) => ((PopupButton)d)._popupHost.Content = e.NewValue));

        private readonly ContentControl _popupHost = new ContentControl();
        private readonly ToggleButton _dropDown = new ToggleButton();

        public PopupButton() : this(null)
        {
        }

        /// <summary>
        /// Builds the button; a split button passes the button that runs its command, which shows the
        /// label beside a drop-down arrow.
        /// </summary>
        protected PopupButton(ButtonBase mainButton)
        {
            StackPanel parts = new StackPanel { Orientation = Orientation.Horizontal };
            if (mainButton == null)
            {
                _dropDown.Content = new ButtonContent(this, true);
            }
            else
            {
                mainButton.Content = new ButtonContent(this, false);
                _dropDown.Content = "\u25BE";
                parts.Children.Add(mainButton);
            }
            parts.Children.Add(_dropDown);

            Popup popup = new Popup
            {
                Placement = PlacementMode.Bottom,
                PlacementTarget = this,
                StaysOpen = false,
                Child = new Border { Background = SystemColors.MenuBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1), Child = _popupHost }
            };
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(ToggleButton.IsChecked)) { Source = _dropDown, Mode = BindingMode.TwoWay });
            // While the popup is open, the click outside that closes it must not reach the toggle
            // and open it again.
            popup.Opened += (s, e) => _dropDown.IsHitTestVisible = false;
            popup.Closed += (s, e) => _dropDown.IsHitTestVisible = true;
            parts.Children.Add(popup);
            Content = parts;

            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if (e.OriginalSource != _dropDown)
                {
                    _dropDown.IsChecked = false;
                }
            }));
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public ImageSource ImageSourceLarge
        {
            get { return (ImageSource)GetValue(ImageSourceLargeProperty); }
            set { SetValue(ImageSourceLargeProperty, value); }
        }

        public ImageSource ImageSourceSmall
        {
            get { return (ImageSource)GetValue(ImageSourceSmallProperty); }
            set { SetValue(ImageSourceSmallProperty, value); }
        }

        public object PopupContent
        {
            get { return GetValue(PopupContentProperty); }
            set { SetValue(PopupContentProperty, value); }
        }
    }

    /// <summary>
    /// A ribbon button in two parts: the main part runs Command with CommandParameter, the arrow
    /// opens the PopupContent.
    /// </summary>
    public class SplitButton : PopupButton
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(SplitButton));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(SplitButton));

        public SplitButton() : this(new System.Windows.Controls.Button())
        {
        }

        private SplitButton(System.Windows.Controls.Button mainButton) : base(mainButton)
        {
            mainButton.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(Command)) { Source = this });
            mainButton.SetBinding(ButtonBase.CommandParameterProperty, new Binding(nameof(CommandParameter)) { Source = this });
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }

    /// <summary>A list of ribbon buttons one below the other, as the content of a popup.</summary>
    public class Menu : ItemsControl
    {
    }
}
