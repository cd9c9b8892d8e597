/*
 * Maps FindTxnStrategy values to the labels "Ref #" and "Txn Id" and back.
 */
using Dalteren.PRIVERIO;
using System;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class FindTxnStrategyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((FindTxnStrategy)value == FindTxnStrategy.BY_REF_NO) return "Ref #";
            if ((FindTxnStrategy)value == FindTxnStrategy.TXN_ID) return "Txn Id";
            // Any strategy besides the two labelled ones shows as empty text.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.ToString() == "Ref #") return FindTxnStrategy.BY_REF_NO;
            if (value.ToString() == "Txn Id") return FindTxnStrategy.TXN_ID;
            // Any other text maps to NONE. An unlabelled strategy therefore comes back as NONE
            // after a round trip.
            return FindTxnStrategy.NONE;
        }
    }
}
