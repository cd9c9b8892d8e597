/*
 * Converts text fields into display forms: dates and date-times are re-rendered with a
 * caller-supplied format string, and amount text is turned into a float. The helpers are static,
 * independent and keep no state, and none of them throws on input it cannot parse: such dates come
 * back unchanged and such amounts become zero.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;
using Microsoft.Win32;

namespace ExportService.Mapper
{
    class MapHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatDate(string date, string format)
        {
            DateTime dateVal;
            // Only the host's date form like "2024-01-05" is accepted; with format "dd/MM/yyyy"
            // it becomes "05/01/2024". Anything else is returned unchanged.
            var canParse = DateTime.TryParseExact(date, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out dateVal);
            string returnVal;
            if (canParse)
            {
                returnVal = dateVal.ToString(format);
            }
            else
            {
                returnVal = date;
            }
            return returnVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FormatDateTime(string dateTime, string format)
        {
            DateTime dateVal;
            // Unlike FormatDate, any form the current culture can parse is accepted, so
            // "2024-01-05 14:30" with format "HH:mm" gives "14:30"; failed parses, including null,
            // return the input unchanged.
            var canParse = DateTime.TryParse(dateTime, out dateVal);
            string returnVal;
            if (canParse)
            {
                returnVal = dateVal.ToString(format);
            }
            else
            {
                returnVal = dateTime;
            }
            return returnVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float ConvertToNumber(string amount)
        {
            // Zero is returned for null, empty, or text that fails to parse.
            float amountVal = 0.0f;
            if (!string.IsNullOrEmpty(amount))
            {
                // Everything but digits, '.' and '-' is removed, so negative amounts keep their
                // sign. A value such as "$1,234.50" becomes "1234.50", and "(12)" becomes -12.
                bool negative = amount.Contains("(") && amount.Contains(")");
                amount = Regex.Replace(amount, "[^.0-9-]", "");
                if (negative && !amount.StartsWith("-"))
                    amount = "-" + amount;
                // Text left with no digits, or with several dots such as "1.2.3", makes
                // float.Parse throw a FormatException, and the method then returns 0.
                try
                {
                    amountVal = float.Parse(amount, CultureInfo.InvariantCulture);
                }
                catch (FormatException e)
                {
                    //ignore
                }
            }
            return amountVal;
        }
    }
}
