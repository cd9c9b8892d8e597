using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// Maps a look-up strategy named in a settings file back to the enum; only ConvertBack is used.
    /// </summary>
    public class LookUpStrategyConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LookUpStrategy strategy;
            // An unknown name gives FULL_NAME, the first strategy.
            if (value != null && Enum.TryParse(value.ToString(), out strategy))
            {
                return strategy;
            }
            return LookUpStrategy.FULL_NAME;
        }
    }
}
