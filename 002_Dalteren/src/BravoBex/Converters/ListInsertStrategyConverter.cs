using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// The console's ConvertBack of the desktop's ListInsertStrategyConverter, with no WPF types.
    /// </summary>
    public class ListInsertStrategyConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "Show Warning") return ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            return ListInsertStrategy.UPDATE_IF_DUPLICATE;
        }
    }
}
