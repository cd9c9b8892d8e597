/*
 * Builds vendor-credit applications and totals them. GetField turns a vendor credit reference
 * number and an applied amount into a FieldSetCredit, reading the credit's TxnID from the local
 * entity store. GetSumAmount adds up the applied amounts of a list of such credits. Neither method
 * records errors on a context.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;

namespace ImportService.Builder.Field
{
    class FieldSetCreditBuilder
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldSetCreditBuilder));

        internal static FieldSetCredit GetField(string vendorCreditRefNo, string appliedAmount)
        {
            FieldSetCredit field = null;
            if (!string.IsNullOrEmpty(vendorCreditRefNo) && !string.IsNullOrEmpty(appliedAmount))
            {
                GenericEntityDetail genericEntityDetailVendorCredit = ImportService.Helper.DBHelper.FetchEntityByRefNo(vendorCreditRefNo, EntityType.VendorCredit);
                // Returns null when either input is empty, the reference number is not in the
                // store, or the stored record has no TxnID.
                if (genericEntityDetailVendorCredit != null && !string.IsNullOrEmpty(genericEntityDetailVendorCredit.TxnID))
                    field = new FieldSetCredit() { CreditTxnID = genericEntityDetailVendorCredit.TxnID, AppliedAmount = appliedAmount };
            }
            return field;
        }

        /// <summary>
        /// This Method return sum of all applied_amount for a vendor credit id 
        /// </summary>
        internal static float GetSumAmount(List<FieldSetCredit>setCredits)
        {
            // Returns 0 for a null or empty list.
            float sum = 0;
            if (setCredits != null && setCredits.Count > 0)
            {
                foreach (FieldSetCredit setCredit in setCredits)
                {
                    float appliedNumeric;
                    // Amounts that do not parse as floats are skipped without notice. For example,
                    // "10.5", "abc" and "4" sum to 14.5.
                    if (float.TryParse(setCredit.AppliedAmount, out appliedNumeric))
                        sum += appliedNumeric;
                }
            }
            return sum;
        }
    }
}
