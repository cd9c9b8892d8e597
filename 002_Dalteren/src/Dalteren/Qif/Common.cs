/*
 * Converts raw text fields into typed values (boolean, decimal, date) and throws
 * InvalidCastException when a non-empty value cannot be parsed; date parsing also depends on the
 * caller's request format.
 */
namespace DalteRen.Qif
{
    using System;
    using Dalteren.PRIVERIO;
    using System.Globalization;

    internal static class Common
    {
        internal static bool GetBoolean(string value)
        {
            bool result;
            // An empty string is accepted and yields false, while any other unparseable text
            // throws.
            if (!bool.TryParse(value, out result) && value.Length > 0) throw new InvalidCastException("Unable to convert to Boolean: " + value);
            return result;
        }

        private static string GetRealDateString(string value)
        {
            int separatorIndex = value.IndexOf("/", StringComparison.Ordinal);
            // Only the first slash becomes a dash, and a doubled dash is then replaced, so "3/-5"
            // becomes "3--5" and then "3-1995".
            if (separatorIndex != -1) return (value.Substring(0, separatorIndex) + "-" + value.Substring(separatorIndex + 1)).Replace("--", "-199");
            return value;
        }
        internal static decimal GetDecimal(string value)
        {
            decimal result;
            if (!decimal.TryParse(value, out result)) throw new InvalidCastException("Unable to convert to Decimal: " + value);
            return result;
        }
        internal static DateTime GetDateTime(string value, FileParserRequest reqeust)
        {
            DateTime returnValue;
            
            // All slashes and colons become dashes before parsing, so "01/02/03" is matched as
            // "01-02-03", and DateFormat must use dashes.
            if (!DateTime.TryParseExact(GetRealDateString(value.Trim()).Replace('/', '-').Replace(':', '-'), reqeust.DateFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out returnValue)) throw new InvalidCastException("Unable to convert to DateTime: " + value);
            return returnValue;
        }
    }
}
