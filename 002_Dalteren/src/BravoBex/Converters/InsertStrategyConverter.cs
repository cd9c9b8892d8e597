using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// The console's ConvertBack of the desktop's InsertStrategyConverter, with its labels and no WPF types.
    /// </summary>
    public class InsertStrategyConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "Unique(Append)") return InsertStrategy.APPEND;
            if (value.ToString() == "Allow Duplicates") return InsertStrategy.DUPLICATE;
            if (value.ToString() == "Show Warning if Dup") return InsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            if (value.ToString() == "Override Existing") return InsertStrategy.OVERRIDE;
            return InsertStrategy.NONE;
        }
    }
}
