/*
 * Event data carrying one DataGridColumn, fixed at construction because its setter is private.
 */
namespace Oblerio.DRAVABEX.Shared.Controls
{
    using System;
    using System.Windows.Controls;

    public class DataGridSortedEventArgs : EventArgs
    {
        public DataGridColumn Column { get; private set; }

        public DataGridSortedEventArgs(DataGridColumn column)
        {
            Column = column;
        }
    }
}
