/*
 * Joins a list of strings into one comma-separated string for display; nothing converts back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class CSVConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not a List<string> gives an empty string; a list of a and
            // b shows as "a,b" with no spaces.
            List<string> list = value as List<string>;
            return list == null ? string.Empty : string.Join(",", list);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
