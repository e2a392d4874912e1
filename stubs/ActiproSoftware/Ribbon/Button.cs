// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Controls):
// only the types and members this project uses.
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>A ribbon button: shows its image and label, and runs its Command when clicked.</summary>
    public class Button : System.Windows.Controls.Button
    {
        /// <summary>
        /// The caption. It is empty rather than null by default, so that a language lookup that
        /// looks for a string property named Label finds it on buttons that XAML gives no label.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(string), typeof(Button), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ImageSourceLargeProperty = DependencyProperty.Register(
            nameof(ImageSourceLarge), typeof(ImageSource), typeof(Button));

        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register(
            nameof(ImageSourceSmall), typeof(ImageSource), typeof(Button));

        public Button()
        {
            Content = new ButtonContent(this, false);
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
    }
}
