/*
 * Turns a history action's ToString() text into a single character for display. Actions that are
 * unknown or "Ignored" show nothing.
 */
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class HistoryActionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The two inserted actions return a char, not a string. Int64.Parse with HexNumber
            // reads the four hex digits as a code point, and the cast narrows it to a UTF-16 char.
            if (value.ToString() == "InsertedExisting")
                return (Char)Int64.Parse("21B5", System.Globalization.NumberStyles.HexNumber);
            else if (value.ToString() == "Inserted")
                return (Char)Int64.Parse("21AA", System.Globalization.NumberStyles.HexNumber);
            else if (value.ToString() == "Ignored")
                return "";

            return "";
        }
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
