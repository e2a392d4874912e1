/*
 * Gives a TreeViewItem's nesting depth by counting the TreeViewItem ancestors above it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using Oblerio.DRAVABEX.Shared.StandardControlStyles.Extensions;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Converters
{
    [ValueConversion(typeof(TreeViewItem), typeof(Int32))]
    public class TreeItemToDepthConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a TreeViewItem becomes null here, and GetDepth then returns 0.
            var item = value as TreeViewItem;
            return GetDepth(item);
        }

        /// <summary>
        /// Recurses up through FindParent: a root item returns 0, a child of a root returns 1, and
        /// so on. With a null item, FindParent finds no parent, so the result is 0.
        /// </summary>
        private int GetDepth(TreeViewItem item)
        {
            var parent = item.FindParent<TreeViewItem>();
            if (parent != null)
            {
                return GetDepth(parent) + 1;
            }
            else
            {
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
