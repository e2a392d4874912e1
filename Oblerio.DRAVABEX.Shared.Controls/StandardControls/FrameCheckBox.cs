/*
 * CheckBox subclass whose static constructor points the default style key at its own type, so WPF
 * looks up a FrameCheckBox theme style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameCheckBox : CheckBox
    {
        static FrameCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameCheckBox), new FrameworkPropertyMetadata(typeof(FrameCheckBox)));
        }
    }
}
