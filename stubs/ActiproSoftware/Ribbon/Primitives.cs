// Stand-in for the Actipro WPF ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Primitives):
// only the types and members this project uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Ribbon.Primitives
{
    /// <summary>
    /// What a ribbon button shows: its large image above its label, or else its small image beside
    /// it, with an arrow for buttons that open a popup. It follows the owner's Label,
    /// ImageSourceLarge and ImageSourceSmall.
    /// </summary>
    public class ButtonContent : StackPanel
    {
        public ButtonContent(DependencyObject owner, bool showArrow)
        {
            Binding large = new Binding("ImageSourceLarge") { Source = owner };

            Style panelStyle = new Style(typeof(StackPanel));
            Style imageStyle = new Style(typeof(Image));
            imageStyle.Setters.Add(new Setter(Image.SourceProperty, large));
            imageStyle.Setters.Add(new Setter(MaxHeightProperty, 32.0));
            DataTrigger smallPanel = new DataTrigger { Binding = large, Value = null };
            smallPanel.Setters.Add(new Setter(OrientationProperty, Orientation.Horizontal));
            panelStyle.Triggers.Add(smallPanel);
            DataTrigger smallImage = new DataTrigger { Binding = large, Value = null };
            smallImage.Setters.Add(new Setter(Image.SourceProperty, new Binding("ImageSourceSmall") { Source = owner }));
            smallImage.Setters.Add(new Setter(MaxHeightProperty, 16.0));
            imageStyle.Triggers.Add(smallImage);
            Style = panelStyle;

            Children.Add(new Image { Style = imageStyle, Stretch = Stretch.Uniform, Margin = new Thickness(2) });
            TextBlock label = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            label.SetBinding(TextBlock.TextProperty, new Binding("Label") { Source = owner });
            Children.Add(label);
            if (showArrow)
            {
                Children.Add(new TextBlock { Text = "\u25BE", HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(3, 0, 0, 0) });
            }
        }
    }
}
