/*
 * Button subclass whose static constructor points the default style key at its own type, so WPF
 * looks up a FrameButton theme style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameButton : Button
    {
        static FrameButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameButton), new FrameworkPropertyMetadata(typeof(FrameButton)));
        }
    }
}
