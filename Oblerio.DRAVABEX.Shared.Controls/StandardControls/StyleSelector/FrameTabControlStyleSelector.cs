/*
 * Chooses a tab item style from a list filled in XAML, where the ContentProperty attribute lets
 * child Style elements land directly in Styles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls.StyleSelector
{
    [ContentProperty("Styles")]
    public class FrameTabControlStyleSelector : System.Windows.Controls.StyleSelector
    {
        public List<Style> Styles { get; private set; }

        public FrameTabControlStyleSelector()
        {
            Styles = new List<Style>();
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Picks the first style that targets the item's exact runtime type, else the first
            // that targets TabItem, else the base selector; derived types do not count as matches.
            Style realStyle = Styles.FirstOrDefault(style => style.TargetType == item.GetType());

            if (realStyle != null) return realStyle;

            Style defaultStyle = Styles.FirstOrDefault(style => style.TargetType == typeof(TabItem));

            if (defaultStyle != null) return defaultStyle;

            return base.SelectStyle(item, container);
        }
    }
}
