/*
 * Picks the WPF brush for the update-check status text: the new-version message gives
 * MediumVioletRed, the up-to-date message gives Green, and any other text gives Purple. Conversion
 * works one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    /// <summary>
    /// Returns the colour for the update check status message.
    /// </summary>
    public class CheckForUpdateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value becomes null, which matches neither text and falls through to Purple.
            var message = value == null ? null : value.ToString();

            if (message == "A new version available for download")
                return Brushes.MediumVioletRed;
            else if (message == "Up-to-date")
                return Brushes.Green;
            return Brushes.Purple;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
