/*
 * Builds the XML element for one expense account line: line ID, account, amount, memo, customer,
 * class, tax code, billable status and sales rep, then custom fields when adding.
 */
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldExpenseAccountLineTransformer : XMLTransformer
    {
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldExpenseAccountLine fieldExpenseAccountLine, bool isAdd)
        {
            var expenseAcountLineElem = xmlDoc.CreateElement(elementName);
			// On a modify, a null or empty TxnLineID becomes TXN_LINE_ID_ZERO; on an add the value
			// is left as given, possibly null or empty.
			string txnLineId = (!isAdd && string.IsNullOrEmpty(fieldExpenseAccountLine.TxnLineID) ? StringProvider.TXN_LINE_ID_ZERO : fieldExpenseAccountLine.TxnLineID);
			AppendStringWoCheck(xmlDoc, expenseAcountLineElem, "txnLineID", txnLineId, 1, job);
			AppendRef(xmlDoc, expenseAcountLineElem, "accountRef", fieldExpenseAccountLine.ExpenseAccount, 1, job);
            AppendAmount(xmlDoc, expenseAcountLineElem, "amount", fieldExpenseAccountLine.Amount, 1, job);
            AppendString(xmlDoc, expenseAcountLineElem, "memo", fieldExpenseAccountLine.Memo, 4095, 1, job);
            AppendRef(xmlDoc, expenseAcountLineElem, "customerRef", fieldExpenseAccountLine.Customer, 1, job);
            AppendRef(xmlDoc, expenseAcountLineElem, "classRef",fieldExpenseAccountLine.Class, 1, job);
            AppendRef(xmlDoc, expenseAcountLineElem, "salesTaxCodeRef", fieldExpenseAccountLine.SalesTaxCode, 6, job, "SalesTaxCode");
            AppendString(xmlDoc, expenseAcountLineElem, "billableStatus", fieldExpenseAccountLine.BillableStatus, 15, 1, job);
            AppendRef(xmlDoc, expenseAcountLineElem, "salesRepRef", fieldExpenseAccountLine.SalesRep, 1, job);
            // Custom fields are appended only for new lines, so a modify request carries none of
            // them even when the line has some.
            if(isAdd) FieldCFTransformer.AppendCF(job, xmlDoc, expenseAcountLineElem, fieldExpenseAccountLine.CustomFields);
            return expenseAcountLineElem;
        }

    }
}
