/*
 * Builds one transaction item line in one of two shapes. When the line's item is a group, it
 * writes only the line ID, ItemGroupRef and a quantity. Otherwise it writes the full item detail:
 * site, serial or lot, description, quantity, rate, an optional amount and the reference fields.
 * The isAdd flag decides how a blank line ID is handled and whether custom fields are appended.
 */
using Dalteren.Common;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldExpItemLineTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldExpItemLineTransformer));
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldExpenseItemLine expenseItemLine, bool isAdd)
        {
            var purchaseOrderLine = xmlDoc.CreateElement(elementName);
            // A null Item falls to the non-group branch, where AppendRef then receives null for
            // ItemRef.
            if (expenseItemLine.Item != null && expenseItemLine.Item.isGroup)
            {
                // On an add the stored ID passes through unchanged, even if empty; on a modify an
                // empty ID becomes "-1". For example, isAdd false with TxnLineID "" gives "-1",
                // while "17-A" stays "17-A".
                var txnLineId = isAdd || !string.IsNullOrEmpty(expenseItemLine.TxnLineID) ? expenseItemLine.TxnLineID : "-1";
                AppendStringWoCheck(xmlDoc, purchaseOrderLine, "TxnLineID", txnLineId, 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "ItemGroupRef", expenseItemLine.Item, 1, job, VALUE_CANNOT_NULL);
                // A group line always writes a quantity, using "1" when none is set.
                AppendNumber(xmlDoc, purchaseOrderLine, "Quantity", expenseItemLine.Quantity != null ? expenseItemLine.Quantity.ToString() : "1", 1, job, VALUE_CANNOT_NULL);

                // Custom fields go only on adds, so a modified group line carries none.
                if (isAdd)
                    FieldCFTransformer.AppendCF(job, xmlDoc, purchaseOrderLine, expenseItemLine.CustomFields);
            }
            else
            {
                var txnLineId = isAdd || !string.IsNullOrEmpty(expenseItemLine.TxnLineID) ? expenseItemLine.TxnLineID : "-1";
                AppendStringWoCheck(xmlDoc, purchaseOrderLine, "TxnLineID", txnLineId, 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "ItemRef", expenseItemLine.Item, 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "InventorySiteRef", expenseItemLine.InventorySite, 1, job, VALUE_CANNOT_NULL);
                AppendNameRef(xmlDoc, purchaseOrderLine, "InventorySiteLocationRef", expenseItemLine.InventorySiteLocation, 1, job, VALUE_CANNOT_NULL);

                // Only one of the two is written: a non-empty SerialNo wins, and otherwise LotNo
                // is passed on even when it is empty too.
                if (!string.IsNullOrEmpty(expenseItemLine.SerialNo))
                    AppendString(xmlDoc, purchaseOrderLine, "SerialNumber", expenseItemLine.SerialNo, 4095, 1, job, VALUE_CANNOT_NULL);
                else
                    AppendString(xmlDoc, purchaseOrderLine, "LotNumber", expenseItemLine.LotNo, 40, 1, job, VALUE_CANNOT_NULL);

                AppendString(xmlDoc, purchaseOrderLine, "Desc", expenseItemLine.Description, 4095, 1, job, VALUE_CANNOT_NULL);
                AppendNumber(xmlDoc, purchaseOrderLine, "Quantity", expenseItemLine.Quantity?.ToString(), 1, job, VALUE_CANNOT_NULL);
                AppendString(xmlDoc, purchaseOrderLine, "UnitOfMeasure", expenseItemLine.UnitOfMeasure, 31, 7, job, VALUE_CANNOT_NULL);
                AppendNumber(xmlDoc, purchaseOrderLine, "Rate", expenseItemLine.Rate?.ToString(), 1, job, VALUE_CANNOT_NULL);
                // Amount is sent only when quantity or rate is missing. For example, Quantity "2"
                // with Rate "5" sends no Amount, while Quantity "" sends the line's Amount.
                if (string.IsNullOrEmpty(expenseItemLine.Quantity) || string.IsNullOrEmpty(expenseItemLine.Rate))
                    AppendAmount(xmlDoc, purchaseOrderLine, "Amount", expenseItemLine.Amount?.ToString(), 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "CustomerRef", expenseItemLine.Customer, 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "ClassRef", expenseItemLine.FieldClass, 1, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "SalesTaxCodeRef", expenseItemLine.SalesTaxCode, 6, job, VALUE_CANNOT_NULL_WO_ERROR);
                AppendStringWoCheck(xmlDoc, purchaseOrderLine, "BillableStatus", expenseItemLine.BillableStatus, 2, job, VALUE_CANNOT_NULL);
                AppendRef(xmlDoc, purchaseOrderLine, "SalesRepRef", expenseItemLine.SalesRep, 13, job, VALUE_CANNOT_NULL);
                // As in the group branch, custom fields come last and only on adds.
                if (isAdd)
                    FieldCFTransformer.AppendCF(job, xmlDoc, purchaseOrderLine, expenseItemLine.CustomFields);
            }

            return purchaseOrderLine;
        }
    }
}
