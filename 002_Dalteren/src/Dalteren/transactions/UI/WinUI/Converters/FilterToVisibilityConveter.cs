/*
 * Decides whether a filter panel is shown, based on the currently selected filter option. The
 * converter parameter names which panel is asking. Each named panel is Visible only when the
 * value's text equals its one matching option. Any other parameter tests the value against a fixed
 * list of entity and search option names. Conversion is one-way, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FilterToVisibilityConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return Visibility.Collapsed;
            // Every binding must supply a ConverterParameter, because it is read through
            // ToString() for each non-null value.
            string parameterString = parameter.ToString();
            string valueString = value.ToString();

            // Comparisons are exact and case-sensitive on the ToString() text, so an enum value
            // matches by its member name. For example, parameter "SecondaryFilters" with value
            // "SecondaryChecked" gives Visible, and with "TertiaryChecked" gives Collapsed.
            if (parameterString == "AccountAndEntityFilters")
            {
                if (valueString == "AccountNumberChecked")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            else if (parameterString == "DescriptionAndVendorFilters")
            {
                if (valueString == "DescriptionChecked")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            else if (parameterString == "DescriptionAndCategoryFilters")
            {
                // "DescriptionOrMemo" is also in the shared list at the end. That option therefore
                // shows this panel and any panel whose parameter matches none of the named ones.
                if (valueString == "DescriptionOrMemo")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            else if (parameterString == "SecondaryFilters")
            {
                if (valueString == "SecondaryChecked")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            else if (parameterString == "TertiaryFilters")
            {
                // A parameter that is none of the five names above falls to the shared list. For
                // example, value "Vendor" or "FindTransaction" gives Visible there, and "Select"
                // gives Collapsed.
                if (valueString == "TertiaryChecked")
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            else if (valueString == "Account" || valueString == "Class" || valueString == "Customer" || valueString == "Employee" ||
                valueString == "DescriptionOrMemo" || valueString == "Vendor" || valueString == "Item" || valueString == "FindTransaction")
                return System.Windows.Visibility.Visible;
            else
                return System.Windows.Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
