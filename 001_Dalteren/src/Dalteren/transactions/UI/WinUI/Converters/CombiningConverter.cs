/*
 * Chains two converters. The value goes through Converter1, and that result goes through
 * Converter2, with the same target type, parameter and culture passed to both. Only the forward
 * direction works.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class CombiningConverter : IValueConverter
    {
        private IValueConverter converter1;

        public IValueConverter Converter1
        {
            get { return converter1; }
            set { converter1 = value; }
        }
        private IValueConverter converter2;

        public IValueConverter Converter2
        {
            get { return converter2; }
            set { converter2 = value; }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both converters must be set before the first conversion, because a null Converter1
            // or Converter2 throws here.
            object result = Converter1.Convert(value, targetType, parameter, culture);
            return Converter2.Convert(result, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
