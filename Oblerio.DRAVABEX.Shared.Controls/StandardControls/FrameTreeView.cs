using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameTreeView : TreeView
    {
        /// <summary>
        /// Makes the control use the default style keyed by FrameTreeView instead of the plain
        /// TreeView style.
        /// </summary>
        static FrameTreeView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameTreeView), new FrameworkPropertyMetadata(typeof(FrameTreeView)));
        }
    }
}
