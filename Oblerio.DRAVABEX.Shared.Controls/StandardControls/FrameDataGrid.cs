using System.Windows;
using System.Windows.Controls;

namespace Oblerio.DRAVABEX.Shared.Controls.StandardControls
{
    public class FrameDataGrid : DataGrid
    {
        /// <summary>
        /// Makes the control use the default style keyed by FrameDataGrid instead of the plain
        /// DataGrid style.
        /// </summary>
        static FrameDataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FrameDataGrid), new FrameworkPropertyMetadata(typeof(FrameDataGrid)));
        }
    }
}
