/*
 * Links a vendor credit, found in the local database by its reference number, to an applied
 * amount, and sums the applied amounts of a list of such credit applications.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using System.Collections.Generic;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    internal class FieldSetCreditBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldSetCreditBuilder));

        internal static FieldSetCredit GetField(string vendorCreditRefNo, string appliedAmount)
        {
            FieldSetCredit fieldSetCredit = null;
            // Both the reference number and the amount must be non-empty. The amount is kept as
            // text and is not parsed here.
            if (!string.IsNullOrEmpty(vendorCreditRefNo) && !string.IsNullOrEmpty(appliedAmount))
            {
                GenericEntityDetail genericEntityDetail = DBHelper.FetchEntityByRefNo(vendorCreditRefNo, EntityType.VendorCredit);
                // Returns null when no stored vendor credit has that reference number or its TxnID
                // is empty.
                if (genericEntityDetail != null && !string.IsNullOrEmpty(genericEntityDetail.TxnID))
                {
                    fieldSetCredit = new FieldSetCredit();
                    fieldSetCredit.CreditTxnID = genericEntityDetail.TxnID;
                    fieldSetCredit.AppliedAmount = appliedAmount;
                }
            }
            return fieldSetCredit;
        }

        internal static float GetSumAmount(List<FieldSetCredit> setCredits)
        {
            // A null or empty list gives 0.
            float totalAmount = 0.0f;
            if (setCredits != null && setCredits.Count > 0)
            {
                foreach (FieldSetCredit setCredit in setCredits)
                {
                    float amountFromSetCredits;
                    // Amounts that do not parse as float are skipped, so "10.5", "abc", "2" sum to
                    // 12.5. TryParse here uses the current culture.
                    if (float.TryParse(setCredit.AppliedAmount, out amountFromSetCredits))
                    {
                        totalAmount = totalAmount + amountFromSetCredits;
                    }
                }
            }
            return totalAmount;
        }


    }
}
