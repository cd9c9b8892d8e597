/*
 * Builds one journal debit or credit line element, using the same line ID rule as the other line
 * transformers and, unlike the expense lines, no custom fields.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Field
{
    class FieldJournalDrCrTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldJournalDrCrTransformer));

        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, JournalLine journalLine, bool isAdd, bool isDebit = true)
        {
            var journalDrCrElem = xmlDoc.CreateElement(elementName);
            string txnLineId = (!isAdd && string.IsNullOrEmpty(journalLine.TxnLineID) ? StringProvider.TXN_LINE_ID_ZERO : journalLine.TxnLineID);
            AppendStringWoCheck(xmlDoc, journalDrCrElem, "txnLineID", txnLineId, 1, job);
			// The debit/credit marker is written only on a modify; isDebit defaults to true, so a
			// modify call that omits it emits JOURNAL_DEBIT, and isDebit=false emits
			// JOURNAL_CREDIT. On an add the marker is left out and isDebit has no effect.
			if (!isAdd)
			{
				AppendStringWoCheck(xmlDoc, journalDrCrElem, "debitCreditCand", isDebit ? StringProvider.JOURNAL_DEBIT : StringProvider.JOURNAL_CREDIT, 1, job);
			}
            AppendRef(xmlDoc, journalDrCrElem, "accountRef", journalLine.Account, 2, job);
            AppendAmount(xmlDoc, journalDrCrElem, "amount", journalLine.Amount, 1, job);
            AppendString(xmlDoc, journalDrCrElem, "memo", journalLine.Memo, 4095, 1, job);
            AppendRef(xmlDoc, journalDrCrElem, "entityRef", journalLine.Entity, 1, job);
            AppendRef(xmlDoc, journalDrCrElem, "classRef", journalLine.Class, 1, job);
            AppendRef(xmlDoc, journalDrCrElem, "salesTaxCodeRef", journalLine.ItemSalesTax, 1, job, "SalesTaxCode");
            AppendStringWoCheck(xmlDoc, journalDrCrElem, "billableStatus", journalLine.BillableStatus, 3, job);
            return journalDrCrElem;
        }

    }
}
