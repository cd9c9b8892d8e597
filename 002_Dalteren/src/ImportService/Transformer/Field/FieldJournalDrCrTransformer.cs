/*
 * Builds a single journal line element, debit or credit, for an add or a modify. The caller names
 * the element and passes isAdd and isDebit. The line ID rule and the debit/credit marker both
 * depend on isAdd, and isDebit has no effect on adds.
 */
using Dalteren.Common;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldJournalDrCrTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldJournalDrCrTransformer));
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, JournalLine journalLine, bool isAdd, bool isDebit = true)
        {
            var tranLineElement = xmlDoc.CreateElement(elementName);
            // A modify with an empty TxnLineID sends "-1"; an add sends the stored value as is.
            var txnLineId = isAdd || !string.IsNullOrEmpty(journalLine.TxnLineID) ? journalLine.TxnLineID : "-1";
            AppendStringWoCheck(xmlDoc, tranLineElement, "TxnLineID", txnLineId, 1, job, VALUE_CANNOT_NULL);
            // Only modifies get the marker. With isDebit false it reads
            // "JournalCreditAddOrModify", and leaving isDebit out defaults to the debit form.
            if (!isAdd)
                AppendStringWoCheck(xmlDoc, tranLineElement, "JournalDebitOrCreditTypeAdd", isDebit ? "JournalDebitAddOrModify" : "JournalCreditAddOrModify", 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, tranLineElement, "AccountRef", journalLine.Account, 2, job, VALUE_CANNOT_NULL);
            AppendAmount(xmlDoc, tranLineElement, "Amount", journalLine.Amount, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, tranLineElement, "Memo", journalLine.Memo, 4095, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, tranLineElement, "EntityRef", journalLine.Entity, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, tranLineElement, "ClassRef", journalLine.Class, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, tranLineElement, "ItemSalesTaxRef", journalLine.ItemSalesTax, 1, job, VALUE_CANNOT_NULL_WO_ERROR);
            AppendStringWoCheck(xmlDoc, tranLineElement, "BillableStatus", journalLine.BillableStatus, 3, job, VALUE_CANNOT_NULL);
            return tranLineElement;
        }
    }
}
