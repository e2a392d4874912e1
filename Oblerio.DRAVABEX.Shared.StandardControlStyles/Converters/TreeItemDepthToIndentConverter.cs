/*
 * Turns a tree depth into a left-only Thickness of depth times the indent size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Converters
{
    [ValueConversion(typeof(Int32), typeof(Thickness))]
    public class TreeItemDepthToIndentConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Indent per level used when no converter parameter is given.
        /// </summary>
        private const int DEFAULT_MARGIN = 19;

        public int Margin { get; set; }

        public TreeItemDepthToIndentConverter()
        {
            this.Margin = DEFAULT_MARGIN;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var margin = Margin;

            // A non-null parameter replaces Margin and must be a boxed int for the cast to
            // succeed.
            if (parameter != null)
            {
                margin = (int)parameter;
            }

            var depth = (int)value;

            // For example, depth 3 with the default 19 gives a left margin of 57.
            return new System.Windows.Thickness(margin * depth, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
