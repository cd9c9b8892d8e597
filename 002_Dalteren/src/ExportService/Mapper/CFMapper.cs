/*
 * Builds a CustomFieldsEntity by pairing an ordered list of field definitions with one
 * transaction's custom field values. A definition's position picks the slot: the definition at
 * index i fills FieldValue(i+1) when the transaction has a field with the same name. The result is
 * null unless both lists are non-null and non-empty, so callers must handle a null result.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;

namespace ExportService.Mapper
{
    public class CFMapper
    {
        /// <summary>
        /// Example: definitions [Color, Size, Region] and transaction fields [Region=North,
        /// Color=Red] give FieldValue1=Red and FieldValue3=North. FieldValue2 stays unset because
        /// no Size value exists. Definitions at index 30 and beyond match no branch, so their
        /// values are dropped.
        /// </summary>
        public static CustomFieldsEntity GetCustomFields(List<CustomField> customFields, List<CustomField> txnCustomFields)
        {
            // Stays null when either list is null or empty.
            CustomFieldsEntity cust = null;

            if (customFields != null && customFields.Count > 0 &&
                txnCustomFields != null && txnCustomFields.Count > 0)
            {
                cust = new CustomFieldsEntity();

                for (int i = 0; i < customFields.Count; i++)
                {
                    // string.Equals here is ordinal and case-sensitive. Find returns the first
                    // matching transaction field, so later entries with the same name are ignored.
                    CustomField txnCf = txnCustomFields.Find(x => x.Name.Equals(customFields[i].Name));

                    if (txnCf != null)
                    {
                        // The slot follows the index in customFields, not the order of
                        // txnCustomFields.
                        if (i == 0) cust.FieldValue1 = txnCf.FieldValue;
                        if (i == 1) cust.FieldValue2 = txnCf.FieldValue;
                        if (i == 2) cust.FieldValue3 = txnCf.FieldValue;
                        if (i == 3) cust.FieldValue4 = txnCf.FieldValue;
                        if (i == 4) cust.FieldValue5 = txnCf.FieldValue;
                        if (i == 5) cust.FieldValue6 = txnCf.FieldValue;
                        if (i == 6) cust.FieldValue7 = txnCf.FieldValue;
                        if (i == 7) cust.FieldValue8 = txnCf.FieldValue;
                        if (i == 8) cust.FieldValue9 = txnCf.FieldValue;
                        if (i == 9) cust.FieldValue10 = txnCf.FieldValue;
                        if (i == 10) cust.FieldValue11 = txnCf.FieldValue;
                        if (i == 11) cust.FieldValue12 = txnCf.FieldValue;
                        if (i == 12) cust.FieldValue13 = txnCf.FieldValue;
                        if (i == 13) cust.FieldValue14 = txnCf.FieldValue;
                        if (i == 14) cust.FieldValue15 = txnCf.FieldValue;
                        if (i == 15) cust.FieldValue16 = txnCf.FieldValue;
                        if (i == 16) cust.FieldValue17 = txnCf.FieldValue;
                        if (i == 17) cust.FieldValue18 = txnCf.FieldValue;
                        if (i == 18) cust.FieldValue19 = txnCf.FieldValue;
                        if (i == 19) cust.FieldValue20 = txnCf.FieldValue;
                        if (i == 20) cust.FieldValue21 = txnCf.FieldValue;
                        if (i == 21) cust.FieldValue22 = txnCf.FieldValue;
                        if (i == 22) cust.FieldValue23 = txnCf.FieldValue;
                        if (i == 23) cust.FieldValue24 = txnCf.FieldValue;
                        if (i == 24) cust.FieldValue25 = txnCf.FieldValue;
                        if (i == 25) cust.FieldValue26 = txnCf.FieldValue;
                        if (i == 26) cust.FieldValue27 = txnCf.FieldValue;
                        if (i == 27) cust.FieldValue28 = txnCf.FieldValue;
                        if (i == 28) cust.FieldValue29 = txnCf.FieldValue;
                        if (i == 29) cust.FieldValue30 = txnCf.FieldValue;
                    }
                }
            }

            // A non-null result can still have every slot empty when no names matched.
            return cust;
        }
    }
}
