/*
 * Converts one expense item line into an XML element, choosing between a short group-line shape
 * and a full item-line shape. Both shapes share the same transaction line ID rule, and both append
 * custom fields through FieldCFTransformer only when the line is being added rather than modified.
 */
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldExpItemLineTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpItemLineTransformer));
        
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldExpenseItemLine expenseItemLine, bool isAdd)
        {
            var expenseItemLineElem = xmlDoc.CreateElement(elementName);
            // A line counts as a group only when its Item exists and is flagged isGroup; a null
            // Item falls to the regular item branch.
            if (expenseItemLine.Item != null && expenseItemLine.Item.isGroup)
            {
                // When modifying, a null or empty TxnLineID is replaced by TXN_LINE_ID_ZERO; when
                // adding, the stored value passes through as is, e.g. isAdd=false with "" gives
                // TXN_LINE_ID_ZERO, while isAdd=true with "" keeps "".
                string txnLineId = (!isAdd && string.IsNullOrEmpty(expenseItemLine.TxnLineID) ? StringProvider.TXN_LINE_ID_ZERO : expenseItemLine.TxnLineID);
                AppendStringWoCheck(xmlDoc, expenseItemLineElem, "txnLineID", txnLineId, 1, job);
                AppendRef(xmlDoc, expenseItemLineElem, "itemGroupRef", expenseItemLine.Item, 1, job);
                // Only a null Quantity falls back to STRING_ONE; an empty string is passed on
                // unchanged.
                AppendNumber(xmlDoc, expenseItemLineElem, "quantity", expenseItemLine.Quantity != null ? expenseItemLine.Quantity.ToString() : StringProvider.STRING_ONE, 1, job);
                if (isAdd) FieldCFTransformer.AppendCF(job, xmlDoc, expenseItemLineElem, expenseItemLine.CustomFields);

            }
            else
            {
                string txnLineId = (!isAdd && string.IsNullOrEmpty(expenseItemLine.TxnLineID) ? StringProvider.TXN_LINE_ID_ZERO : expenseItemLine.TxnLineID);
                AppendStringWoCheck(xmlDoc, expenseItemLineElem, "txnLineID", txnLineId, 1, job);
                AppendRef(xmlDoc, expenseItemLineElem, "itemRef", expenseItemLine.Item, 1, job);
                AppendRef(xmlDoc, expenseItemLineElem, "inventorySiteRef", expenseItemLine.InventorySite, 1, job);
                AppendNameRef(xmlDoc, expenseItemLineElem, "inventorySiteLocationRef", expenseItemLine.InventorySiteLocation, 1, job);
                // Serial number takes precedence: lotNumber is written only when SerialNo is null
                // or empty.
                if (!string.IsNullOrEmpty(expenseItemLine.SerialNo))
				{
					AppendString(xmlDoc, expenseItemLineElem, "serialNumber", expenseItemLine.SerialNo, 4095, 1, job);
                }
				else
				{
					AppendString(xmlDoc, expenseItemLineElem, "lotNumber", expenseItemLine.LotNo, 40, 1, job);
				}
                AppendString(xmlDoc, expenseItemLineElem, "desc", expenseItemLine.Description, 4095, 1, job);
                AppendNumber(xmlDoc, expenseItemLineElem, "quantity", expenseItemLine.Quantity?.ToString(), 1, job);
                AppendString(xmlDoc, expenseItemLineElem, "unitOfMeasure", expenseItemLine.UnitOfMeasure, 31, 7, job);
                AppendNumber(xmlDoc, expenseItemLineElem, "rate", expenseItemLine.Rate?.ToString(), 1, job);

                // Amount is sent only when quantity or rate is missing, e.g. Quantity "2" and Rate
                // "5" produce no amount element, while Quantity "2" with an empty Rate does.
                if(string.IsNullOrEmpty(expenseItemLine.Quantity) || string.IsNullOrEmpty(expenseItemLine.Rate))
                {
                    AppendAmount(xmlDoc, expenseItemLineElem, "amount", expenseItemLine.Amount?.ToString(), 1, job);
                }
                AppendRef(xmlDoc, expenseItemLineElem, "customerRef", expenseItemLine.Customer, 1, job);
                AppendRef(xmlDoc, expenseItemLineElem, "classRef", expenseItemLine.FieldClass, 1, job);
                AppendRef(xmlDoc, expenseItemLineElem, "salesTaxCodeRef", expenseItemLine.SalesTaxCode, 6, job, "SalesTaxCode");
                AppendStringWoCheck(xmlDoc, expenseItemLineElem, "billableStatus", expenseItemLine.BillableStatus, 2, job);
                AppendRef(xmlDoc, expenseItemLineElem, "salesRepRef", expenseItemLine.SalesRep, 13, job);
                if (isAdd) FieldCFTransformer.AppendCF(job, xmlDoc, expenseItemLineElem, expenseItemLine.CustomFields);
            }
            return expenseItemLineElem;
        }

    }
}
