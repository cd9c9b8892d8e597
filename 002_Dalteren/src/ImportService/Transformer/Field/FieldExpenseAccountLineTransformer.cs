/*
 * Builds one expense account line as a new element named by the caller. It holds the line ID,
 * account, amount, memo, customer, class, sales-tax code, billable status and sales rep, followed
 * by custom fields when adding. The caller attaches the returned element.
 */
using Dalteren.Common;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldExpenseAccountLineTransformer : XMLTransformer
    {
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldExpenseAccountLine fieldExpenseAccountLine, bool isAdd)
        {
            var transactionLineAdd = xmlDoc.CreateElement(elementName);
            // Either isAdd or a non-empty ID keeps the stored ID; only a modify with an empty ID
            // gets "-1". For example, isAdd false with TxnLineID null yields "-1".
            var txnLineId = isAdd || !string.IsNullOrEmpty(fieldExpenseAccountLine.TxnLineID) ? fieldExpenseAccountLine.TxnLineID : "-1";
            AppendStringWoCheck(xmlDoc, transactionLineAdd, "TxnLineID", txnLineId, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, transactionLineAdd, "AccountRef", fieldExpenseAccountLine.ExpenseAccount, 1, job, VALUE_CANNOT_NULL);
            AppendAmount(xmlDoc, transactionLineAdd, "Amount", fieldExpenseAccountLine.Amount, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, transactionLineAdd, "Memo", fieldExpenseAccountLine.Memo, 4095, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, transactionLineAdd, "CustomerRef", fieldExpenseAccountLine.Customer, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, transactionLineAdd, "ClassRef", fieldExpenseAccountLine.Class, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, transactionLineAdd, "SalesTaxCodeRef", fieldExpenseAccountLine.SalesTaxCode, 6, job, VALUE_CANNOT_NULL_WO_ERROR);
            AppendString(xmlDoc, transactionLineAdd, "BillableStatus", fieldExpenseAccountLine.BillableStatus, 15, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, transactionLineAdd, "SalesRepRef", fieldExpenseAccountLine.SalesRep, 1, job, VALUE_CANNOT_NULL);
            // Custom fields are appended after every other child and are skipped entirely for
            // modifies.
            if (isAdd)
                FieldCFTransformer.AppendCF(job, xmlDoc, transactionLineAdd, fieldExpenseAccountLine.CustomFields);

            return transactionLineAdd;
        }
    }
}
