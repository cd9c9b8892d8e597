/*
 * Binds a radio-button group to one option value: a button is checked when the bound value equals
 * its ConverterParameter.
 */
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FilterTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecking returns Binding.DoNothing, so the cleared button doesn't overwrite the
            // value just written by the checked one.
            if (!value.Equals(true))
                return System.Windows.Data.Binding.DoNothing;
            return parameter;
        }
    }
}
