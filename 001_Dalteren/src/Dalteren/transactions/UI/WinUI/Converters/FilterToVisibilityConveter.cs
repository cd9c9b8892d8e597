/*
 * Shows or hides an element depending on whether a bound filter value suits the element named in
 * the parameter. For the parameters Customer, Employee, Account, Vendor and Item, only one exact
 * value shows the element. Any other parameter falls back to a shared list of accepted values. A
 * null value always collapses the element, and nothing converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FilterToVisibilityConveter : IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // Once the value is non-null, a null parameter throws here.
            string param = parameter.ToString();
            string val = value.ToString();

            if (param == "Customer")
            {
                // The value must be exactly CUSTOMER; a value of "Customer" with this parameter
                // collapses the element.
                if (val == "CUSTOMER")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else if (param == "Employee")
            {
                if (val == "EMPLOYEE")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else if (param == "Account")
            {
                // The Account parameter matches the value GLAccount, not Account.
                if (val == "GLAccount")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else if (param == "Vendor")
            {
                if (val == "VENDOR")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else if (param == "Item")
            {
                if (val == "ITEM")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                // The fallback accepts both "Class" and "CLASS" but not "CUSTOMER" or "VENDOR", so
                // with parameter Class a value of CUSTOMER collapses the element.
                if (val == "Account" || val == "Class" ||
                    val == "Customer" || val == "Employee" ||
                    val == "GLAccount" || val == "Vendor" ||
                    val == "Item" || val == "CLASS")
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }



        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
