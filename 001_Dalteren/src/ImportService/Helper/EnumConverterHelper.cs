/*
 * Maps free-text import values onto fixed vocabularies: billable status, "true"/"false",
 * "Yes"/"No" and GlobalTaxCalculation. Each string mapper returns null for null or empty input and
 * sends any unrecognised non-empty value to a default bucket, relying on IsTrue or
 * IsTrueForTaxIncluded for the accepted spellings of true.
 */
using System;
using System.Runtime.CompilerServices;

namespace ImportService.Helper
{
	class EnumConverterHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BillableStatus(string status)
		{
			// The status is not trimmed, so " yes" does not match. Any non-empty value that is
			// neither billable nor non-billable becomes "HasBeenBilled".
			if (!string.IsNullOrEmpty(status))
			{
				if (IsTrue(status) || string.Equals(status, "yes policy", StringComparison.OrdinalIgnoreCase) || string.Equals(status, "billable", StringComparison.OrdinalIgnoreCase))
				{
					status = "Billable";
				}
				else if (string.Equals(status, "nonbillable", StringComparison.OrdinalIgnoreCase) || string.Equals(status, "not billable", StringComparison.OrdinalIgnoreCase))
				{
					status = "NonBillable";
				}
				else
				{
					status = "HasBeenBilled";
				}
				return status;
			}
			return null;
		}

		/// <summary>
		/// Throws on null because of ToLower, so callers check for empty input first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTrue(string str)
		{
			str = str.ToLower();
			return (str == "true" || str == "1" || str == "yes" || str == "y" || str == "t");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BooleanString(string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				if (IsTrue(str.Trim()))
				{
					return "true";
				}
				else
				{
					return "false";
				}
			}
			return null;
		}

		/// <summary>
		/// Accepts the same spellings as IsTrue plus "taxincluded".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsTrueForTaxIncluded(string str)
		{
			str = str.ToLower();
			return (str == "taxincluded" || str == "true" || str == "1" || str == "yes" || str == "y" || str == "t");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BooleanStringForTaxIncluded(string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				if (IsTrueForTaxIncluded(str.Trim()))
				{
					return "true";
				}
				else
				{
					return "false";
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string YesNoString(string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				if (IsTrue(str))
				{
					return "Yes";
				}
				else
				{
					return "No";
				}
			}
			return null;
		}

		/// <summary>
		/// Inner spaces are removed, so "Tax Inclusive" matches. Whitespace-only input gives None,
		/// and any unrecognised text gives TaxExcluded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static GlobalTaxCalculation GetGlobalTaxCalculation(string str)
		{
			if (!string.IsNullOrWhiteSpace(str))
			{
				str = str.Replace(" ", string.Empty).ToLower();

				if (str == "taxinclusive" || str == "true" || str == "1" || str == "yes" || str == "y" || str == "t")
				{
					return GlobalTaxCalculation.TaxInclusive;
				}
				else if (str == "nottaxable" || str == "notapplicable")
				{
					return GlobalTaxCalculation.NotApplicable;
				}
				else
				{
					return GlobalTaxCalculation.TaxExcluded;
				}
			}
			return GlobalTaxCalculation.None;
		}
	}

}
