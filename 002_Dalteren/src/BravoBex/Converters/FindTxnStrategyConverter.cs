using System;
using System.Globalization;
using Dalteren.PRIVERIO;

namespace BravoBex.Converters
{
    /// <summary>
    /// The console's ConvertBack of the desktop's FindTxnStrategyConverter, with no WPF types.
    /// </summary>
    public class FindTxnStrategyConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "Ref.No/Order No") return FindTxnStrategy.BY_REF_NO;
            if (value.ToString() == "Txn.Id") return FindTxnStrategy.TXN_ID;
            return FindTxnStrategy.NONE;
        }
    }
}
