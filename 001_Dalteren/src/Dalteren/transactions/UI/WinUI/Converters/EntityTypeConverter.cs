/*
 * Translates PRIVERIO.EntityType values to display labels and back, so a binding can show an
 * entity type as text and write a chosen label back as the enum. Convert and ConvertBack share
 * matching strings for Customer, Employee, Vendor, Other Name, Account, Class and Item; the
 * OtherName label has a space. Values outside those pairs do not round-trip: Convert labels them
 * Curr.Company, while ConvertBack turns any unknown text, Curr.Company included, into Select.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class EntityTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A non-null value that is not an EntityType throws on this cast.
            if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Customer)
            {
                return "Customer";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Employee)
            {
                return "Employee";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Vendor)
            {
                return "Vendor";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.OtherName)
            {
                return "Other Name";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Account)
            {
                return "Account";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Class)
            {
                return "Class";
            }
            else if ((PRIVERIO.EntityType)value == PRIVERIO.EntityType.Item)
            {
                return "Item";
            }
            else
            {
                // Every member not tested above, Select included, ends up here.
                return "Curr.Company";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // Null and unmatched text both give Select, so clearing the text resets the
                // choice.
                return PRIVERIO.EntityType.Select;
            }
            // Comparison is ordinal and case-sensitive, so "customer" becomes Select.
            if (value.ToString() == "Customer")
            {
                return PRIVERIO.EntityType.Customer;
            }
            else if (value.ToString() == "Employee")
            {
                return PRIVERIO.EntityType.Employee;
            }
            else if (value.ToString() == "Vendor")
            {
                return PRIVERIO.EntityType.Vendor;
            }
            else if (value.ToString() == "Other Name")
            {
                return PRIVERIO.EntityType.OtherName;
            }
            else if (value.ToString() == "Account")
            {
                return PRIVERIO.EntityType.Account;
            }
            else if (value.ToString() == "Class")
            {
                return PRIVERIO.EntityType.Class;
            }
            else if (value.ToString() == "Item")
            {
                return PRIVERIO.EntityType.Item;
            }
            else
            {
                return PRIVERIO.EntityType.Select;
            }
        }
    }
}
