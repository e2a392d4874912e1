/*
 * Extends the non-generic IComparer with a settable sort direction and a column name.
 */
using System.Collections;
using System.ComponentModel;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Behavior
{
    public interface ICustomComparer : IComparer
    {
        ListSortDirection SortDirection { get; set; }

        string ColumnName { get; set; }
    }
}
