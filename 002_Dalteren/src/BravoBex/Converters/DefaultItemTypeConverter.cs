using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// The console's ConvertBack of the desktop's DefaultItemTypeConverter, with no WPF types.
    /// </summary>
    public class DefaultItemTypeConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value?.ToString() == "NonInventory") return ItemType.NonInventory;
            if (value?.ToString() == "Inventory") return ItemType.Inventory;
            if (value?.ToString() == "Service") return ItemType.Service;
            return ItemType.NONE;
        }
    }
}
