/*
 * Returns true when the value's runtime type is, derives from or implements the Type given as
 * parameter. A null value or a parameter that is not a Type gives false.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Oblerio.DRAVABEX.Shared.StandardControlStyles.Converters
{
    public class TypeOfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(parameter is Type))
                return false;

            return ((Type)parameter).IsAssignableFrom(value.GetType());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
