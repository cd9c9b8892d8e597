/*
 * Maps EntityType values to the display strings a selector shows, and maps the selected text back
 * to an EntityType. Convert checks the value against each listed member in turn. ConvertBack
 * matches the text exactly and case-sensitively, and falls back to EntityType.Select when nothing
 * matches.
 */
using Dalteren.PRIVERIO;
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class EntityTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source shows empty text instead of "Select". Any enum member not listed
            // below, Select included, falls through to the "Select" text at the end.
            if (value == null) return string.Empty;
            if ((EntityType)value == EntityType.Customer) return "Customer";
            if ((EntityType)value == EntityType.Employee) return "Employee";
            if ((EntityType)value == EntityType.Vendor) return "Vendor";
            if ((EntityType)value == EntityType.OtherName) return "OtherName";
            if ((EntityType)value == EntityType.Account) return "Account";
            if ((EntityType)value == EntityType.Class) return "Class";
            if ((EntityType)value == EntityType.Item) return "Item";
            return "Select";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and any unmatched text, "Select" included, map to EntityType.Select, so Select
            // and "Select" round-trip.
            if (value == null) return EntityType.Select;
            if (value.ToString() == "Customer") return EntityType.Customer;
            if (value.ToString() == "Employee") return EntityType.Employee;
            if (value.ToString() == "Vendor") return EntityType.Vendor;
            if (value.ToString() == "OtherName") return EntityType.OtherName;
            if (value.ToString() == "Account") return EntityType.Account;
            if (value.ToString() == "Class") return EntityType.Class;
            if (value.ToString() == "Item") return EntityType.Item;
            return EntityType.Select;
        }
    }
}
