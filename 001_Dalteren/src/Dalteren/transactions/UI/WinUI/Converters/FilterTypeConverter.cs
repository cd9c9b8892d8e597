/*
 * Drives a radio-style choice: a control is checked when the bound value equals its parameter, and
 * checking it writes that parameter back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FilterTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {


            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.Equals(true))
            {
                // Unchecking leaves the source unchanged, so only the newly checked control
                // writes.
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
