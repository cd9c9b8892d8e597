using System;
using System.Text.RegularExpressions;

namespace ExportService.Mapper
{
    class MapHelper
    {        
        internal static string FormatDate(string date, string format)
        {            
            DateTime dateTime;
            // Requires two-digit month and day; "3/5/2024" fails and comes back unchanged.
            if (DateTime.TryParseExact(date, "MM/dd/yyyy", null, System.Globalization.DateTimeStyles.None, out dateTime))
                return dateTime.ToString(format);
            else
                return date;
            
        }

        internal static string FormatDateTime(string dateTime, string format)
        {
            DateTime _dateTime;
            // Accepts any layout the current culture can read, unlike FormatDate.
            if (DateTime.TryParse(dateTime, out _dateTime))
                return _dateTime.ToString(format);
            else
                return dateTime;
        }

        /// <summary>
        /// amount(in string) ==> number(float)
        /// </summary>
        internal static float ConvertToNumber(string amount)
        {
            float amountNum = 0;
            if (!string.IsNullOrEmpty(amount)) {                
                // Strips currency symbols, commas and spaces, so "$1,234.50" becomes "1234.50"; a
                // minus sign is kept, and an amount in parentheses such as "(12)" becomes -12.
                bool negative = amount.Contains("(") && amount.Contains(")");
                amount = Regex.Replace(amount, @"[^0-9.-]+", "");
                if (negative && !amount.StartsWith("-"))
                    amount = "-" + amount;
                try
                {
                    // Parsing uses the invariant culture, and only FormatException is caught, so an
                    // overflowing value still throws.
                    amountNum = float.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
            }
            return amountNum;
        }
    }
}
