/*
 * Turns a label string back into an EntityType value, one case per label; a label it does not list
 * yields Select.
 */
using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// The console's ConvertBack of the desktop's EntityTypeConverter, with its labels and no WPF types.
    /// </summary>
    public class EntityTypeConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes a null string and falls to the default. Matching is exact and
            // case-sensitive, so "customer" also gives Select.
            switch (value?.ToString())
            {
                case "Customer": return EntityType.Customer;
                case "Employee": return EntityType.Employee;
                case "Vendor": return EntityType.Vendor;
                // This label has a space that the enum name lacks.
                case "Other Name": return EntityType.OtherName;
                case "Account": return EntityType.Account;
                case "Class": return EntityType.Class;
                case "Item": return EntityType.Item;
                default: return EntityType.Select;
            }
        }
    }
}
