/*
 * A converter that is itself a list of converters; Convert passes the value through each in list
 * order. An empty list returns the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Data;
using System.Globalization;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Converters
{
    public class ChainConverter : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every stage receives the same targetType, parameter and culture.
            return this.Aggregate(value,
                (current, conv) => conv.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
