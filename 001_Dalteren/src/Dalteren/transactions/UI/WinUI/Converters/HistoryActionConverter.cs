/*
 * Turns a history action status into a single display character, one for Completed and another for
 * Ignored; any other status gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class HistoryActionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws here; matching is exact and case-sensitive.
            if (value.ToString() == "Completed")
            {
                // Returns a char whose code is parsed from hex text, so the result type differs
                // from the string returned otherwise.
                return (char)int.Parse("f058", System.Globalization.NumberStyles.HexNumber);
            }
            else if (value.ToString() == "Ignored")
            {
                return (char)int.Parse("f1dd", System.Globalization.NumberStyles.HexNumber);
            }

            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
