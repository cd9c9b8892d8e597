/*
 * Maps each PRIVERIO.InsertStrategy member to a user-facing label and back: APPEND to
 * Unique(Append), DUPLICATE to Allow Duplicates, SHOW_WARNING_IF_DUPLICATE to Show Warning if Dup,
 * and OVERRIDE to Override Existing. Other members show as empty text, and unmatched text converts
 * back to NONE.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class InsertStrategyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a non-null InsertStrategy, or this cast throws.
            if ((PRIVERIO.InsertStrategy)value == PRIVERIO.InsertStrategy.APPEND)
            {
                return "Unique(Append)";
            }
            else if ((PRIVERIO.InsertStrategy)value == PRIVERIO.InsertStrategy.DUPLICATE)
            {
                return "Allow Duplicates";
            }
            else if ((PRIVERIO.InsertStrategy)value == PRIVERIO.InsertStrategy.SHOW_WARNING_IF_DUPLICATE)
            {
                return "Show Warning if Dup";
            }
            else if ((PRIVERIO.InsertStrategy)value == PRIVERIO.InsertStrategy.OVERRIDE)
            {
                return "Override Existing";
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Labels must match Convert's output exactly, including case and spacing; changing one
            // side without the other makes that strategy convert back to NONE. A null value throws
            // on ToString.
            if (value.ToString() == "Unique(Append)")
            {
                return PRIVERIO.InsertStrategy.APPEND;
            }
            else if (value.ToString() == "Allow Duplicates")
            {
                return PRIVERIO.InsertStrategy.DUPLICATE;
            }
            else if (value.ToString() == "Show Warning if Dup")
            {
                return PRIVERIO.InsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            }
            else if (value.ToString() == "Override Existing")
            {
                return PRIVERIO.InsertStrategy.OVERRIDE;
            }


            return PRIVERIO.InsertStrategy.NONE;
        }
    }
}
