/*
 * Maps the four InsertStrategy values APPEND, DUPLICATE, SHOW_WARNING_IF_DUPLICATE and OVERRIDE to
 * the labels a selector shows, and maps them back.
 */
using Dalteren.PRIVERIO;
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class InsertStrategyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((InsertStrategy)value == InsertStrategy.APPEND) return "Append";
            if ((InsertStrategy)value == InsertStrategy.DUPLICATE) return "Duplicate";
            if ((InsertStrategy)value == InsertStrategy.SHOW_WARNING_IF_DUPLICATE) return "Show Warning";
            if ((InsertStrategy)value == InsertStrategy.OVERRIDE) return "Override";
            // Any other strategy, such as NONE, shows as empty text.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Matching is exact and case-sensitive, so "Show Warning" maps to
            // SHOW_WARNING_IF_DUPLICATE, while "show warning" or empty text falls through to NONE.
            if (value.ToString() == "Append") return InsertStrategy.APPEND;
            if (value.ToString() == "Duplicate") return InsertStrategy.DUPLICATE;
            if (value.ToString() == "Show Warning") return InsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            if (value.ToString() == "Override") return InsertStrategy.OVERRIDE;

            return InsertStrategy.NONE;
        }
    }
}
