using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameTextBox : TextBox
    {
        /// <summary>
        /// Makes the control use the default style keyed by FrameTextBox instead of the plain
        /// TextBox style.
        /// </summary>
        static FrameTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameTextBox), new FrameworkPropertyMetadata(typeof(FrameTextBox)));
        }
    }
}
