/*
 * Offsets a bound numeric size by the integer given in ConverterParameter. Both go through
 * Convert.ToInt32, so for example value 12 with parameter "2" gives int 14.
 */
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FontConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToInt32(value) + System.Convert.ToInt32(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
