/*
 * Cleans and converts raw text values from import rows into the numbers, keys, dates, durations
 * and flags used when building PRIVERIO entities. Most numeric helpers first strip unwanted
 * characters with a regular expression and then only check that the result parses. When input is
 * empty or cannot be parsed, each helper falls back in its own way: a sentinel value, zero, null
 * or the input unchanged. The tax and currency checks read preferences from an ImportJob, and the
 * two Fetch methods collect account and item names from lists of line entities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Runtime.CompilerServices;

namespace ImportService.Helper
{
    public class BuilderUtils
    {
        /// <summary>
        /// One shared instance matches every character that is not a digit, dot or minus sign.
        /// ParseDouble and ParseDoubleExact use it to delete those characters, so "$1,234.50"
        /// becomes "1234.50".
        /// </summary>
        private static Regex doubleRegex = new Regex("[^0-9.-]");
        /// <summary>
        /// Parse Double. 
        /// </summary>
        /// <param name="value">Non empty value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(string value)
        {
            if (string.IsNullOrEmpty(value))
                return -1000;

            // Thousands separators and currency signs are deleted before parsing. TryParse then
            // uses the current culture, so the dot must be that culture's decimal separator.
            value = doubleRegex.Replace(value, string.Empty);
            double conv;
            // An empty input and a string left unparseable by the regex both return -1000, so
            // callers can tell them apart from a real zero.
            if (double.TryParse(value, out conv))
                return conv;
            else
                return -1000;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDoubleExact(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;

            value = doubleRegex.Replace(value, string.Empty);
            double conv;
            // Unlike ParseDouble, an empty or unparseable value gives 0 here rather than -1000.
            if (double.TryParse(value, out conv))
                return conv;
            else
                return 0;
        }

        /// <summary>
        /// A public function which parse passed string for maxlength.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ParseString(string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            // maxLength must not be negative once the value is longer than it, or Substring
            // throws. A 10-character value with maxLength 4 keeps its first 4 characters.
            value = (value.Length > maxLength) ? value.Substring(0, maxLength) : value;
            return value;
        }


        /// <summary>
        /// A public function which builds entity key.
        /// </summary>
        /// <param name="entityType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildKey(EntityType entityType, string name)
        {
            string key = "";

            name = name ?? "";

            // Only Item entities get a key; every other type returns "". A name longer than 31
            // characters is cut to its first 30.
            if (entityType == EntityType.Item)
                key = (name.Length > 31) ? name.Substring(0, 30) : name;

            // Spaces are removed after the cut, so a key can end up shorter than 30 characters.
            key = key.Replace(" ", "");
            return key;
        }

        /// <summary>
        /// A public function which trim the amount as required for priverio.
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NumberTrim(string amount)
        {
            string numberVal = null;
            if (!string.IsNullOrEmpty(amount))
            {
                // Bracketed amounts become negative before stripping, so "(1,234.50)" becomes
                // "-1,234.50" and then "-1234.50".
                amount = CheckAndRemoveBrackets(amount);

                amount = Regex.Replace(amount, "[^0-9.-]", "");
                try
                {
                    // The parsed float is discarded and only proves the text is numeric. The
                    // stripped string itself is returned, so no digits are lost to float rounding.
                    // If parsing fails, the result stays null.
                    float test = float.Parse(amount, CultureInfo.InvariantCulture);
                    numberVal = amount.ToString(CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {

                }
            }
            return numberVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NumberTrimExceptEMPTY(string amount)
        {
            // The word "empty", in any case and with surrounding spaces, passes through as
            // lowercase "empty" instead of being stripped to nothing and returning null.
            if (amount?.Trim().ToLower() == "empty") { return "empty"; }
            return NumberTrim(amount);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DiscountNumberTrim(string amount)
        {
            if (!string.IsNullOrEmpty(amount))
                amount = Regex.Replace(amount, "[a-zA-Z,%\\s$*^+]", "");

            return amount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PositiveNumberTrim(string amount)
        {
            string numberVal = null;
            if (!string.IsNullOrEmpty(amount))
            {
                // The minus sign is stripped too, so "-5" gives "5". Parsing uses the current
                // culture, unlike NumberTrim.
                amount = Regex.Replace(amount, "[^0-9.]", "");

                try
                {

                    float test = float.Parse(amount);
                    numberVal = amount.ToString();

                }
                catch (FormatException)
                {


                }

            }
            return numberVal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ConvertToNumber(string amount)
        {
            float numberVal = 0;
            if (!string.IsNullOrEmpty(amount))
            {
                // Only digits and dots are kept, so the result is never negative. Empty or
                // unparseable input gives 0.
                amount = Regex.Replace(amount, "[^0-9.]", "");

                try
                {
                    numberVal = float.Parse(amount);
                }
                catch (FormatException)
                {

                }

            }
            return numberVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ConvertToDoubleNumber(string amount)
        {
            double numberVal = 0;
            if (!string.IsNullOrEmpty(amount))
            {
                // Same rules as ConvertToNumber but returns a double: minus signs are dropped, the
                // current culture is used and failure gives 0.
                amount = Regex.Replace(amount, "[^0-9.]", "");

                try
                {
                    numberVal = double.Parse(amount);
                }
                catch (FormatException)
                {

                }
            }
            return numberVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CheckAndRemoveBrackets(string str)
        {
            //check for arrears conversion format
            //example source format: (-58.71). so NumberTrim will not work
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                str = str.Replace("(", "").Replace(")", "");
                // "(58.71)" becomes "-58.71". A value already written as "(-5)" keeps its single
                // minus and becomes "-5". Callers must pass a non-null string.
                str = str.StartsWith("-") ? str : "-" + str;
            }
            return str;
        }


        /// <summary>
        /// A public function which converts passed date string to priverio date format. 
        /// </summary>
        /// <param name="dateString"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ParseDate(string dateString, string dateFormat)
        {
            string dateVal = null;
            // Slashes become hyphens and anything after the first space, such as a time, is
            // dropped before matching.
            dateString = (string.IsNullOrEmpty(dateString)) ? "" : dateString.Replace('/', '-');
            string[] dateArray = dateString.Split(' ');

            // dateFormat only selects a family: month-first, day-first or year-first. Every
            // pattern in that family is tried, and a null format means day-first. An unrecognised
            // format leaves formats null, so the method returns null.
            dateFormat = dateFormat ?? "dd-MM-yyyy";
            string[] formats = null;
            if (dateFormat == "MM-dd-yyyy" || dateFormat == "MM.dd.yyyy" || dateFormat == "MM/dd/yyyy"
                || dateFormat == "M-d-yyyy" || dateFormat == "M/d/yyyy" || dateFormat == "M.d.yyyy" || dateFormat == "M.dd.yyyy" || dateFormat == "MM.d.yyyy")
                formats = new string[]{"MM-dd-yyyy", "MM/dd/yyyy", "MM.dd.yyyy",
                                    "M-d-yyyy", "M/d/yyyy", "M.d.yyyy", "M.dd.yyyy", "MM.d.yyyy"};


            else if (dateFormat == "dd-MM-yyyy" || dateFormat == "dd.MM.yyyy" || dateFormat == "dd/MM/yyyy"
                     || dateFormat == "d-M-yyyy" || dateFormat == "d/M/yyyy" || dateFormat == "d.M.yyyy" || dateFormat == "d.MM.yyyy" || dateFormat == "dd.M.yyyy")
                formats = new string[]{"dd-MM-yyyy", "dd.MM.yyyy", "dd/MM/yyyy",
                                    "d-M-yyyy", "d/M/yyyy", "d.M.yyyy" , "d.MM.yyyy", "dd.M.yyyy"};

            else if (dateFormat == "yyyy-MM-dd" || dateFormat == "yyyy/MM/dd" || dateFormat == "yyyy.M.d" || dateFormat == "yyyy.M.dd")
                formats = new string[]{"yyyy-MM-dd","yyyy/MM/dd","yyyy.M.d", "yyyy.M.dd"};
            if (formats != null && DateTime.TryParseExact(dateArray[0], formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
                dateVal = dt.ToString("yyyy-MM-dd");
            return dateVal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeDuration(string duration)
        {
            duration = duration ?? "0:0";
            bool isDecimal = false;
            // Decimal mode is chosen before colons are replaced, so any dot in the input makes the
            // part after the first separator a fraction of an hour.
            if (duration.IndexOf('.') > -1)
                isDecimal = true;
            // The result is an ISO 8601 duration. In colon form, parts are copied as written, so
            // "2:30" gives "PT2H30M" and "1:05:09" gives "PT1H05M09S". Null input becomes
            // "PT0H0M".
            duration = duration.Replace(':', '.');
            string[] split = duration.Split('.');
            StringBuilder builder = new StringBuilder();
            builder.Append("PT").Append(split[0]).Append("H");

            if (split.Length > 1 && !string.IsNullOrEmpty(split[1]))
            {
                if (isDecimal)
                {
                    if (split[1].Length > 2)
                        split[1] = split[1].Substring(0, 2);
                    int x;
                    int.TryParse(split[1], out x);

                    // Only the first two fraction digits count, and a single digit is read as
                    // tenths. "1.5" gives x=50, so 30 minutes and "PT1H30M".
                    if (split[1].Length == 1)
                        x = x * 10;
                    builder.Append((x * 60) / 100).Append("M");

                    // The remainder of the minute becomes seconds. "1.33" gives x=33, 1980/100 =
                    // 19 minutes, then 0.8 of a minute is 48 seconds, so the result is
                    // "PT1H19M48S".
                    int seconds = (int)(((x * 60) / 100m - ((x * 60) / 100)) * 60);

                    if (seconds > 0)
                        builder.Append(seconds).Append("S");
                }
                else
                    builder.Append(split[1]).Append("M");
            }

            if (split.Length > 2 && !string.IsNullOrEmpty(split[2]))
                builder.Append(split[2]).Append("S");

            return builder.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GenerateMacroId(string reqId)
        {
            // A null reqId still yields the bare prefix, because string concatenation treats null
            // as empty.
            return "DalteRen-" + reqId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeMacroId(string macroId)
        {
            return macroId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TrimString(string str)
        {
            if (!string.IsNullOrEmpty(str))
                return str.ToLower().Replace(" ", "");
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TrimActual(string str)
        {
            // Only leading and trailing whitespace is removed. Inner spaces and case are kept.
            if (!string.IsNullOrEmpty(str))
                return str.Trim();
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeriveRate(string rate, string quantity, string amount)
        {
            // A supplied rate is only cleaned and may come back null. The amount is used only when
            // no rate is given.
            if (!string.IsNullOrEmpty(rate))
                rate = NumberTrim(rate);
            else if (!string.IsNullOrEmpty(amount))
            {
                rate = NumberTrim(amount);
                if (!string.IsNullOrEmpty(quantity))
                {
                    quantity = PositiveNumberTrim(quantity);
                    double derivedRate = 1;
                    try
                    {
                        // Amount "100" with quantity "4" gives 25. If either string is null or
                        // unparseable, the caught exception leaves derivedRate at 1. A zero
                        // quantity gives infinity or NaN rather than an exception.
                        derivedRate = (double.Parse(rate) / double.Parse(quantity));
                    }
                    catch (Exception ex)
                    {

                    }
                    // The rate is always written with six decimals in the current culture, for
                    // example "25.000000".
                    rate = string.Format("{0:F6}", derivedRate);

                }
            }
            return rate;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> AppendList(List<string> list1, List<string> list2)
        {
            // Always returns a new list: list1's items come first, then list2's. Null lists are
            // skipped and duplicates are kept.
            List<string> mergedList = new List<string>();
            if (list1 != null && list1.Count > 0)
                mergedList.AddRange(list1);
            if (list2 != null && list2.Count > 0)
                mergedList.AddRange(list2);
            return mergedList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //checking multi-currency settings
        public static bool IsMultiCurrencyOn(ImportJob job)
        {
            // job must not be null. Missing preference objects count as off.
            if (job.prefs != null && job.prefs.MultiCurrencyPreferences != null && job.prefs.MultiCurrencyPreferences.IsMultiCurrencyOn)
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //checking tax-inclusive settings
        public static bool IsTaxInclusiveOn(ImportJob job)
        {
            // Reads the same flag as IsUsingAmountsIncludeTax.
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.IsUsingAmountsIncludeTax)
                return true;
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        //checking if user is using vendor tax codes
        public static bool IsUsingVendorTaxCode(ImportJob job)
        {
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null)
                return job.prefs.SalesTaxPreferences.IsUsingVendorTaxCode;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        //customer tax codes are always treated as in use
        public static bool IsUsingCustomerTaxCode(ImportJob job)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsUsingAmountsIncludeTax(ImportJob job)
        {
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null)
                return job.prefs.SalesTaxPreferences.IsUsingAmountsIncludeTax;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> FetchAccountNItemNames(List<PRIVERIOEntity> list)
        {
            List<string> names = new List<string>();
            list?.ForEach(priverioEntity =>
            {
                // Every entry must be a PurchaseLineEntity or the cast throws. Null entries cast
                // to null and are skipped.
                PurchaseLineEntity purchaseLineEntity = (PurchaseLineEntity)priverioEntity;
                if (purchaseLineEntity != null && !string.IsNullOrEmpty(purchaseLineEntity.Account))
                {
                    // For each line the account is added before the item. Duplicates across lines
                    // are kept.
                    names.Add(purchaseLineEntity.Account);
                }
                if (purchaseLineEntity != null && !string.IsNullOrEmpty(purchaseLineEntity.Item))
                {
                    names.Add(purchaseLineEntity.Item);
                }
            });
            return names;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> FetchItemNames(List<PRIVERIOEntity> list)
        {
            List<string> names = new List<string>();
            list?.ForEach(priverioEntity =>
            {
                // Every entry must be a SalesLineEntity or the cast throws. Null entries are
                // skipped.
                SalesLineEntity salesLineEntity = (SalesLineEntity)priverioEntity;
                if (salesLineEntity != null && !string.IsNullOrEmpty(salesLineEntity.Item))
                {
                    names.Add(salesLineEntity.Item);
                }
            });
            return names;
        }
    }

    /// <summary>
    /// Has only a parameterless constructor, so it carries no message or data beyond its type.
    /// </summary>
    public class DuplicateEntityException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DuplicateEntityException()
        { }
    }
}
