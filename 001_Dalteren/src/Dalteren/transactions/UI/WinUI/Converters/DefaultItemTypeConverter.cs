/*
 * Maps PRIVERIO.ItemType values to the text NonInventory, Inventory or Service and back, so a
 * binding can show and edit an item type as text. Both directions fall back to a default. Convert
 * gives an empty string for null or any other member, and ConvertBack gives ItemType.NONE for null
 * or any other text.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class DefaultItemTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // A non-null value that is not a PRIVERIO.ItemType throws on this cast.
                if ((PRIVERIO.ItemType)value == PRIVERIO.ItemType.NonInventory)
                {
                    return "NonInventory";
                }
                else if ((PRIVERIO.ItemType)value == PRIVERIO.ItemType.Inventory)
                {
                    return "Inventory";
                }
                else if ((PRIVERIO.ItemType)value == PRIVERIO.ItemType.Service)
                {
                    return "Service";
                }
                else
                {
                    // Other members, such as NONE, show as empty text.
                    return string.Empty;
                }


            }
            return string.Empty;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {

                // Matching is exact and case-sensitive, so "inventory" or " Inventory" both become
                // NONE; these strings must stay equal to the ones Convert returns for a round trip
                // to work.
                if (value.ToString() == "NonInventory")
                {
                    return PRIVERIO.ItemType.NonInventory;
                }
                else if (value.ToString() == "Inventory")
                {
                    return PRIVERIO.ItemType.Inventory;
                }
                else if (value.ToString() == "Service")
                {
                    return PRIVERIO.ItemType.Service;
                }
                else
                {
                    return PRIVERIO.ItemType.NONE;
                }
            }
            return PRIVERIO.ItemType.NONE;
        }
    }
}
