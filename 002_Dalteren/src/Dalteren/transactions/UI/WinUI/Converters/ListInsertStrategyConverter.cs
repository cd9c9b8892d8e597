/*
 * Maps ListInsertStrategy to one of two labels and back.
 */
using Dalteren.PRIVERIO;
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class ListInsertStrategyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Every value other than SHOW_WARNING_IF_DUPLICATE shows as "Update".
            if ((ListInsertStrategy)value == ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE) return "Show Warning";
            return "Update";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any text other than exactly "Show Warning" maps back to UPDATE_IF_DUPLICATE.
            if (value.ToString() == "Show Warning") return ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            return ListInsertStrategy.UPDATE_IF_DUPLICATE;
        }
    }
}
