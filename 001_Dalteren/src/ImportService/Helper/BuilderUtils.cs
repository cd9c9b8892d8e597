/*
 * Static helpers that turn raw import text into normalised values: numbers with currency symbols
 * and brackets stripped, keys, dates, ISO 8601 durations, unit rates and preference flags read
 * from an ImportJob. They are independent pure functions, except that DeriveRate builds on
 * NumberTrim and PositiveNumberTrim and NumberTrim calls CheckAndRemoveBrackets first. Failure is
 * reported by value, not by exception: a sentinel number, 0, null or the input unchanged,
 * depending on the method. The file also declares an empty DuplicateEntityException.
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
        /// Negated character class: every character other than a digit, '.', '-' or '?' is deleted,
        /// so "$1,234.5" becomes "1234.5".
        /// </summary>
        private static Regex doubleRegex = new Regex("[^-?\\d.]");

		/// <summary>
		/// Returns -1000 as a sentinel both for null or empty input and for text that still fails
		/// to parse after stripping, so callers cannot tell those cases apart.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ParseDouble(string value)
		{
			
			double val = -1000;
			if (string.IsNullOrEmpty(value)) {
				return val;
			}

			value = doubleRegex.Replace(value, string.Empty);

			
			if (!double.TryParse(value, out val))
			{
				
				return -1000;
			}
			return val;
		}

		/// <summary>
		/// Same stripping as ParseDouble, but 0 is returned for empty or unparsable input instead
		/// of -1000.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ParseDoubleExact(string value)
		{
			double val = 0;
			if (string.IsNullOrEmpty(value))
			{
				return val;
			}

			value = doubleRegex.Replace(value, string.Empty);


			if (!double.TryParse(value, out val))
			{

				return 0;
			}
			return val;
		}

		/// <summary>
		/// Cuts the value to its first maxLength characters; null or empty becomes "" rather than
		/// null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ParseString(string value, int maxLength)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "";
			}

			value = value.Length > maxLength ? value.Substring(0, maxLength) : value;
			return value;
		}


		/// <summary>
		/// Only Item keys take the name; every other entity type yields an empty key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildKey(EntityType entityType, string  name)
        {
            String key = "";
			name = name ?? "";
            if (entityType == EntityType.Item)
            {
                // Names of 32 or more characters are cut to their first 30, while a 31-character
                // name is kept whole; spaces are then removed from the result.
                key = name.Length > 31 ? name.Substring(0, 30) : name;
            }
            key = key.Replace(" ", "");
            return key;
        }

        /// <summary>
        /// Returns the cleaned string itself, not a reformatted number, or null when it is empty or
        /// does not parse. Example: "($1,200.50)" becomes "-$1,200.50" via CheckAndRemoveBrackets,
        /// then "-1200.50" after the regex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String NumberTrim(String amount)
        {
            String trimmedAmount = null;
            if (!string.IsNullOrEmpty(amount))
            {
                // Must run before the regex, which would otherwise delete the brackets and lose
                // the negative sign.
                amount = CheckAndRemoveBrackets(amount);
                amount = Regex.Replace(amount, @"[(){}\[\],#$]", "");
                try
                {
                    // Parsed only as a validity check; the parsed value is discarded.
                    float.Parse(amount, CultureInfo.InvariantCulture);
                    trimmedAmount = amount.ToString(CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
            }
            return trimmedAmount;
        }
        /// <summary>
        /// The EMPTY marker is matched after trimming and lowercasing and passed through as the
        /// constant; null skips the check via ?. and reaches NumberTrim, which returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String NumberTrimExceptEMPTY(String amount)
        {
            if (amount?.Trim().ToLower() == Constants.EMPTY)
            {
                return Constants.EMPTY;
            }

            return NumberTrim(amount);
        }

        /// <summary>
        /// Unlike NumberTrim, '#' is kept, brackets do not mark a negative value and the result is
        /// never validated as a number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String DiscountNumberTrim(String amount)
        {
            if (!string.IsNullOrEmpty(amount))
            {
                amount = Regex.Replace(amount, @"[(){}\[\],$]", "");
            }
            return amount;
        }
        /// <summary>
        /// The '-' is stripped too, so "-5" and "(5)" both become "5"; null is returned when the
        /// remainder does not parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String PositiveNumberTrim(String amount)
        {
            String trimmedAmount = null;
            if (!String.IsNullOrEmpty(amount))
            {
                amount = Regex.Replace(amount, @"[-(){}\[\],$]", "");
                try
                {
                    float.Parse(amount);
                    trimmedAmount = amount.ToString();
                }
                catch (FormatException)
                {
                }
            }
            return trimmedAmount;
        }

        /// <summary>
        /// Same stripping as PositiveNumberTrim, so the result is never negative; 0 is returned for
        /// empty or unparsable input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ConvertToNumber(String amount)
        {
            Single trimmedAmount = 0;
            if (!String.IsNullOrEmpty(amount))
            {
                amount = Regex.Replace(amount, @"[-(){}\[\],$]", "");
                try
                {
                    trimmedAmount = float.Parse(amount);
                }
                catch (FormatException)
                {
                }
            }
            return trimmedAmount;
        }

        /// <summary>
        /// Double-precision counterpart of ConvertToNumber with the same stripping and 0 fallback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ConvertToDoubleNumber(String amount)
        {
            double trimmedAmount = 0;
            if (!String.IsNullOrEmpty(amount))
            {
                amount = Regex.Replace(amount, @"[-(){}\[\],$]", "");
                try
                {
                    trimmedAmount = double.Parse(amount);
                }
                catch (FormatException)
                {
                }
            }
            return trimmedAmount;
        }

		/// <summary>
		/// Accounting-style negatives: "(5)" becomes "-5", and "(-5)" stays "-5" because an
		/// existing minus is not doubled.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string CheckAndRemoveBrackets(string str)
		{
			if (str.StartsWith("(") && str.EndsWith(")"))
			{
				str = str.Replace("(", "").Replace(")", "");
				str = str.StartsWith("-") ? str : "-" + str;
			}

			return str;
		}

		/// <summary>
		/// Returns the date in YMD_NUMERIC_FORMAT, or null when the format is not in a known family
		/// or no format in that family matches.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static String ParseDate(String dateString, string dateFormat)
        {
            String parseddate = null;
            // Slashes become dashes, and only the text before the first space is parsed, which
            // drops any time part; empty input leaves "" and yields null.
            dateString = String.IsNullOrEmpty(dateString) ? "" : dateString.Replace('/', '-');
            string[] sdate = dateString.Split(' ');
            dateFormat = dateFormat ?? DateUtil.US_DATE_FORMAT;
            string[] dateFormats = null;
            // The given format only selects a family; every format in that family is tried, so a
            // file declared in one US variant still parses in another.
            if (dateFormat == DateUtil.US_DATE_FORMAT ||
                dateFormat == DateUtil.US_DATE_FORMAT_414 ||
                dateFormat == DateUtil.US_DATE_FORMAT_4141 ||
                dateFormat == DateUtil.US_DATE_FORMAT_4142 ||
                dateFormat == DateUtil.US_DATE_FORMAT_4143 ||
                dateFormat == DateUtil.US_DATE_FORMAT_4144 ||
                dateFormat == DateUtil.US_DATE_FORMAT_4142_Huntress ||
                dateFormat == DateUtil.US_DATE_FORMAT_4145)
            {
                dateFormats = new string[]
                {
                    DateUtil.US_DATE_FORMAT,
                    DateUtil.US_DATE_FORMAT_414,
                    DateUtil.US_DATE_FORMAT_4141,
                    DateUtil.US_DATE_FORMAT_4142,
                    DateUtil.US_DATE_FORMAT_4143,
                    DateUtil.US_DATE_FORMAT_4144,
                    DateUtil.US_DATE_FORMAT_4142_Huntress,
                    DateUtil.US_DATE_FORMAT_4145
                };
            }
            else if (dateFormat == DateUtil.UK_DATE_FORMAT_11 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_412 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_431 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_433 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_432 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_434 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_435 ||
                    dateFormat == DateUtil.UK_DATE_FORMAT_432_HUNTRESS)
            {
                dateFormats = new string[]
                {
                    DateUtil.UK_DATE_FORMAT_11,
                    DateUtil.UK_DATE_FORMAT_412,
                    DateUtil.UK_DATE_FORMAT_431,
                    DateUtil.UK_DATE_FORMAT_433,
                    DateUtil.UK_DATE_FORMAT_432,
                    DateUtil.UK_DATE_FORMAT_434,
                    DateUtil.UK_DATE_FORMAT_435,
                    DateUtil.UK_DATE_FORMAT_432_HUNTRESS
                };
            }
            else if (dateFormat == DateUtil.YMD_NUMERIC_FORMAT ||
                    dateFormat == DateUtil.YMD_NUMERIC_FORMAT_962 ||
                    dateFormat == DateUtil.YMD_FORMAT ||
                    dateFormat == DateUtil.YMD_REVRESE_FORMAT )
            {
                dateFormats = new string[]
               {
                    DateUtil.YMD_NUMERIC_FORMAT,
                    DateUtil.YMD_NUMERIC_FORMAT_962,
                    DateUtil.YMD_FORMAT,
                    DateUtil.YMD_REVRESE_FORMAT
               };
            }
           
            DateTime convertedDate;

            if (dateFormats != null && DateTime.TryParseExact(sdate[0], dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedDate) == true)
            {
                parseddate = convertedDate.ToString(DateUtil.YMD_NUMERIC_FORMAT);
            }

            return parseddate;
        }

        /// <summary>
        /// Builds an ISO 8601 duration from "h:m[:s]" text. Null becomes "0:00", which gives
        /// "PT0H00M".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ComputeDuration(String duration)
        {
            duration = duration ?? "0:00";
            // Checked before commas become dots, so only an original '.' selects the
            // fractional-minutes path.
            bool hasFraction = false;
            if (duration.IndexOf('.') > -1) {
                hasFraction = true;
            }
            duration = duration.Replace(',', '.');

            string[] timeComponents = duration.Split(':');
            StringBuilder finalString = new StringBuilder();
            finalString.Append("PT").Append(timeComponents[0]).Append("H");
            if (timeComponents.Length > 1 && !string.IsNullOrEmpty(timeComponents[1]))
            {
                // In this path the minutes field is read as hundredths of an hour, using at most
                // two digits. Example: "1:33.3" gives field "33", so 60*33/100 = 19.8, which
                // yields "19M", and 0.8*60 = 48 yields "48S", for a result of "PT1H19M48S".
                if (hasFraction)
                {
                    if (timeComponents[1].Length > 2) {
                        timeComponents[1] = timeComponents[1].Substring(0, 2);
                    }
                    int minutesInDigits = 0;
                    int.TryParse(timeComponents[1], out minutesInDigits);
                    // A single digit is a tenth, so "5" counts as 50 hundredths, or 30 minutes.
                    if (timeComponents[1].Length == 1)
                        minutesInDigits = minutesInDigits * 10;
                    finalString.Append((60 * minutesInDigits) / 100).Append("M");
                    int remainingSeconds = (int)((((decimal)(60 * minutesInDigits) / 100 - ((60 * minutesInDigits) / 100)) * 60));
                    if (remainingSeconds > 0)
                    {
                        finalString.Append(remainingSeconds).Append("S");
                    }
                }
                else {
                    // Without a fraction the minutes text is copied verbatim, so "1:30:15" gives
                    // "PT1H30M15S".
                    finalString.Append(timeComponents[1]).Append("M");
                }
            }
            if (timeComponents.Length > 2 && !string.IsNullOrEmpty(timeComponents[2]))
            {
                finalString.Append(timeComponents[2]).Append("S");
            }
            return finalString.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String GenerateMacroId(string reqId)
        {
            return "Transaction" + reqId;
        }

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ComputeMacroId(string macroId)
        {
            return macroId;
        }



        /// <summary>
        /// Lowercases and removes every space, including inner ones, not only the ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TrimString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str = str.ToLower().Replace(" ", "");
            }
            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String TrimActual(String str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                str = str.Trim();
            }
            return str;
        }

        /// <summary>
        /// A given rate is only cleaned. Otherwise the rate is amount divided by quantity,
        /// formatted with four decimals. Example: amount "100", quantity "8" gives "12.5000".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DeriveRate(string rate, string quantity, string amount)
		{
			if (!string.IsNullOrEmpty(rate))
			{
				rate = NumberTrim(rate);
			}
			else if (!string.IsNullOrEmpty(amount))
			{
				rate = NumberTrim(amount);
				if (!string.IsNullOrEmpty(quantity))
				{
                    quantity = PositiveNumberTrim(quantity);
                    // If either trimmed value is null or unparsable, the exception is swallowed
                    // and the rate falls back to "1.0000".
                    double calculatedRate = 1;
						try
						{
							calculatedRate = (double.Parse(rate) / double.Parse(quantity));
						}
						catch (Exception) {}

					rate = String.Format("{0:0.0000}", calculatedRate);
				}
			}
			return rate;
		}


        /// <summary>
        /// Always returns a new list, with list1 items before list2 items; null lists are skipped
        /// and duplicates are kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> AppendList(List<string> list1, List<string> list2)
		{
            List<string> mergedList = new List<string>();
            if (list1 != null && list1.Count > 0) {
                mergedList.AddRange(list1);
            }
			if (list2 != null && list2.Count > 0) {
                mergedList.AddRange(list2);
            }
			return mergedList;
        }

        /// <summary>
        /// Missing prefs or sub-preferences count as off; a null job itself is not guarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMultiCurrencyOn(ImportJob job)
        {
            if (job.prefs != null && job.prefs.MultiCurrencyPreferences != null && job.prefs.MultiCurrencyPreferences.IsMultiCurrencyOn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the same flag as IsUsingAmountsIncludeTax.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTaxInclusiveOn(ImportJob job)
        {
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.IsUsingAmountsIncludeTax)
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsUsingVendorTaxCode(ImportJob job)
        {
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.IsUsingVendorTaxCode)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true regardless of the job's preferences.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsUsingCustomerTaxCode(ImportJob job)
        {
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsUsingAmountsIncludeTax(ImportJob job)
        {
            if (job.prefs != null && job.prefs.SalesTaxPreferences != null && job.prefs.SalesTaxPreferences.IsUsingAmountsIncludeTax)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Each element is cast to PurchaseLineEntity, so an element of another type throws
        /// InvalidCastException, while null elements are skipped. Account is added before Item for
        /// each line, and duplicates are not removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> FetchAccountNItemNames(List<PRIVERIOEntity> list)
        {
            List<String> names = new List<String>();

            list?.ForEach(priverioEntity =>
            {
                var evalLine = (PurchaseLineEntity)priverioEntity;
                if (evalLine != null && !String.IsNullOrEmpty(evalLine.Account))
                {
                    names.Add(evalLine.Account);
                }
                if (evalLine != null && !String.IsNullOrEmpty(evalLine.Item))
                {
                    names.Add(evalLine.Item);
                }
            });

            return names;
        }

        /// <summary>
        /// Sales-line counterpart: the cast to SalesLineEntity throws for other types, and only
        /// Item names are collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> FetchItemNames(List<PRIVERIOEntity> list)
        {
            List<String> names = new List<String>();

            list?.ForEach(priverioEntity =>
            {
                var evalLine = (SalesLineEntity)priverioEntity;
                if (evalLine != null && !String.IsNullOrEmpty(evalLine.Item))
                {
                    names.Add(evalLine.Item);
                }
            });

            return names;
        }
    }

    /// <summary>
    /// Declares no members of its own, so it carries no extra data beyond Exception.
    /// </summary>
    public class DuplicateEntityException : Exception
    {

    }
}
