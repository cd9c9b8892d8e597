/*
 * Copies custom field values from a transaction into a fixed-slot entity, matching them by name
 * against an ordered list of field definitions. GetCustomFields walks the definitions in order,
 * and each definition's position picks its slot: position 0 fills FieldValue1 and position 29
 * fills FieldValue30. Values are looked up in the transaction's fields by name, so the order of
 * the definition list decides where each value lands, not the order of the transaction list. Null
 * is returned unless both lists hold at least one field.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ExportService.Mapper
{
    public class CFMapper
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it always runs as its own call
        /// frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CustomFieldsEntity GetCustomFields(List<CustomField> customFields, List<CustomField> txnCustomFields)
        {
            // Stays null when either list is null or empty, so callers must handle a null result
            // as well as an entity with no slots filled.
            CustomFieldsEntity custFields = null;
            if ((customFields != null) && (customFields.Count > 0) && (txnCustomFields != null) && (txnCustomFields.Count > 0))
            {
                // Created as soon as both lists are non-empty, so the result is non-null even when
                // no name matches; every unmatched slot keeps its default value.
                custFields = new CustomFieldsEntity();

                // The index i is the slot number minus one. Definitions past the thirtieth are
                // still searched, but no test below matches them, so their values are dropped.
                for (int i = 0; i < customFields.Count; i++)
                {
                    // String.Equals on the names is ordinal and case-sensitive. If several
                    // transaction fields share a name, Find returns the first one in list order.
                    var field = txnCustomFields.Find(x => x.Name.Equals(customFields[i].Name));
                    // A definition with no matching transaction field leaves its slot untouched,
                    // so later values do not shift down. Example: definitions [Region, Priority]
                    // with transaction fields [Priority=V] set FieldValue2 to V and leave
                    // FieldValue1 at its default.
                    if (field != null)
                    {
                        if (i == 0)
                        {
                            custFields.FieldValue1 = field.FieldValue;
                        }

                        if (i == 1)
                        {
                            custFields.FieldValue2 = field.FieldValue;
                        }

                        if (i == 2)
                        {
                            custFields.FieldValue3 = field.FieldValue;
                        }

                        if (i == 3)
                        {
                            custFields.FieldValue4 = field.FieldValue;
                        }

                        if (i == 4)
                        {
                            custFields.FieldValue5 = field.FieldValue;
                        }

                        if (i == 5)
                        {
                            custFields.FieldValue6 = field.FieldValue;
                        }

                        if (i == 6)
                        {
                            custFields.FieldValue7 = field.FieldValue;
                        }

                        if (i == 7)
                        {
                            custFields.FieldValue8 = field.FieldValue;
                        }

                        if (i == 8)
                        {
                            custFields.FieldValue9 = field.FieldValue;
                        }

                        if (i == 9)
                        {
                            custFields.FieldValue10 = field.FieldValue;
                        }

                        if (i == 10)
                        {
                            custFields.FieldValue11 = field.FieldValue;
                        }

                        if (i == 11)
                        {
                            custFields.FieldValue12 = field.FieldValue;
                        }

                        if (i == 12)
                        {
                            custFields.FieldValue13 = field.FieldValue;
                        }

                        if (i == 13)
                        {
                            custFields.FieldValue14 = field.FieldValue;
                        }

                        if (i == 14)
                        {
                            custFields.FieldValue15 = field.FieldValue;
                        }

                        if (i == 15)
                        {
                            custFields.FieldValue16 = field.FieldValue;
                        }

                        if (i == 16)
                        {
                            custFields.FieldValue17 = field.FieldValue;
                        }

                        if (i == 17)
                        {
                            custFields.FieldValue18 = field.FieldValue;
                        }

                        if (i == 18)
                        {
                            custFields.FieldValue19 = field.FieldValue;
                        }

                        if (i == 19)
                        {
                            custFields.FieldValue20 = field.FieldValue;
                        }

                        if (i == 20)
                        {
                            custFields.FieldValue21 = field.FieldValue;
                        }

                        if (i == 21)
                        {
                            custFields.FieldValue22 = field.FieldValue;
                        }

                        if (i == 22)
                        {
                            custFields.FieldValue23 = field.FieldValue;
                        }

                        if (i == 23)
                        {
                            custFields.FieldValue24 = field.FieldValue;
                        }

                        if (i == 24)
                        {
                            custFields.FieldValue25 = field.FieldValue;
                        }

                        if (i == 25)
                        {
                            custFields.FieldValue26 = field.FieldValue;
                        }

                        if (i == 26)
                        {
                            custFields.FieldValue27 = field.FieldValue;
                        }

                        if (i == 27)
                        {
                            custFields.FieldValue28 = field.FieldValue;
                        }

                        if (i == 28)
                        {
                            custFields.FieldValue29 = field.FieldValue;
                        }

                        if (i == 29)
                        {
                            // This is the last slot; for i of 30 or more none of these tests is
                            // true.
                            custFields.FieldValue30 = field.FieldValue;
                        }
                    }
                }
            }

            // Either null (an input list was missing or empty) or the entity with whichever slots
            // found a match.
            return custFields;
        }
    }
}
