using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameComboBox : ComboBox
    {
        /// <summary>
        /// Makes the control use the default style keyed by FrameComboBox instead of the plain
        /// ComboBox style.
        /// </summary>
        static FrameComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameComboBox), new FrameworkPropertyMetadata(typeof(FrameComboBox)));
        }
    }
}
