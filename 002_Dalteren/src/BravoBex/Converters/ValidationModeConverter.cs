using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// Maps a validation mode named in a settings file back to the enum; only ConvertBack is used.
    /// </summary>
    public class ValidationModeConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ValidationMode mode;
            if (value != null && Enum.TryParse(value.ToString(), out mode))
            {
                return mode;
            }
            return ValidationMode.NONE;
        }
    }
}
