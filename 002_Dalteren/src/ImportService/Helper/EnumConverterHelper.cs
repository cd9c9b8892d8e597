/*
 * Maps free-text import values, such as yes/no flags, billable status and tax-calculation modes,
 * to fixed strings or GlobalTaxCalculation values. IsTrue and IsTrueForTaxIncluded compare a
 * lowercased string against a fixed set of true-like words. The wrappers return null for null or
 * empty input, so an absent value stays distinct from a false one.
 */
using Dalteren.PRIVERIO;
using System;
using System.Runtime.CompilerServices;

namespace ImportService.Helper
{
    internal class EnumConverterHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BillableStatus(string status)
        {
            if (!string.IsNullOrEmpty(status))
            {
                // Billable status is case-sensitive for "Billable" and "B". Any text that is not
                // true-like, including unknown values, becomes "NotBillable".
                if (IsTrue(status) || status == "Billable" || status == "B")
                    status = "Billable";
                else if (status == "No" || status == "Not-Billable")
                    status = "NotBillable";
                else
                    status = "NotBillable";
                return status;
            }
            // An empty status gives null rather than "NotBillable".
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTrue(string str)
        {
            // The string must not be null. Surrounding spaces are not removed here, so callers
            // that need them gone must trim first.
            str = str.ToLower();
            if (str == "y" || str == "yes" || str == "true" || str == "t"
                || str == "1")
                return true;
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BooleanString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // The input is trimmed first, so " Yes " gives "true". Any other non-empty text
                // gives "false".
                if (IsTrue(str.Trim()))
                    return "true";
                return "false";
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTrueForTaxIncluded(string str)
        {
            str = str.ToLower();
            // Same as IsTrue, but also accepts "taxinclusive". A value written "Tax Inclusive"
            // fails here because of its inner space.
            if (str == "taxinclusive" || str == "y" || str == "yes" || str == "true" || str == "t"
                || str == "1")
                return true;

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BooleanStringForTaxIncluded(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                if (IsTrueForTaxIncluded(str.Trim()))
                    return "true";
                return "false";
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string YesNoString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // The input is not trimmed, so " yes" gives "No".
                if (IsTrue(str))
                    return "Yes";
                return "No";
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static GlobalTaxCalculation GetGlobalTaxCalculation(string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                // All spaces are removed, so "Tax Inclusive" and "Not Applicable" are matched. Any
                // other non-blank text becomes TaxExcluded, and blank input gives None.
                str = str.Replace(" ", string.Empty).ToLower();
                if (str == "taxinclusive" || str == "y" || str == "yes" || str == "true" || str == "t" || str == "1")
                    return GlobalTaxCalculation.TaxInclusive;
                else if (str == "nap" || str == "notapplicable")
                    return GlobalTaxCalculation.NotApplicable;
                else
                    return GlobalTaxCalculation.TaxExcluded;

            }
            return GlobalTaxCalculation.None;
        }

    }
}
