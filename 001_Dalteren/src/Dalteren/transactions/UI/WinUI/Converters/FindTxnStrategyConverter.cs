/*
 * Converts PRIVERIO.FindTxnStrategy to the labels Ref.No/Order No and Txn.Id and back, for
 * choosing how a transaction is looked up. Other members show as empty text, and unknown text,
 * including empty text, converts back to NONE.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FindTxnStrategyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value throws on this cast, and it also throws on ConvertBack's ToString call.
            if ((PRIVERIO.FindTxnStrategy)value == PRIVERIO.FindTxnStrategy.BY_REF_NO)
            {
                return "Ref.No/Order No";
            }
            else if ((PRIVERIO.FindTxnStrategy)value == PRIVERIO.FindTxnStrategy.TXN_ID)
            {
                return "Txn.Id";
            }
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "Ref.No/Order No")
            {
                return PRIVERIO.FindTxnStrategy.BY_REF_NO;
            }
            else if (value.ToString() == "Txn.Id")
            {
                return PRIVERIO.FindTxnStrategy.TXN_ID;
            }
            return PRIVERIO.FindTxnStrategy.NONE;
        }
    }
}
