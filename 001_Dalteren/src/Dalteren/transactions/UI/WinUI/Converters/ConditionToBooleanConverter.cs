/*
 * Turns a bound value into true or false using a test named in the parameter, written as
 * "operand|condition"; anything that is not matched returns false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class ConditionToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                string val = value.ToString();
                // The parameter must contain a '|', or reading data[1] throws; a null value or
                // null parameter skips this and gives false.
                string[] data = parameter.ToString().Split(new char[] { '|' });
                string condition = data[1];
                if (condition == "equals")
                {
                    return (val == data[0]) ? true : false;
                }
                if (condition == "notNull")
                {
                    return !string.IsNullOrEmpty(val);
                }
                if (condition == "notIn")
                {
                    // The operand must be a comma list that starts and ends with a comma: with
                    // ",Open,Closed,|notIn", the value Open finds ",Open," and gives false.
                    return !data[0].Contains("," + val + ",");
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
