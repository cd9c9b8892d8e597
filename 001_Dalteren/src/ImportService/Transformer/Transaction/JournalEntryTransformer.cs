/*
 * Turns a journal entry into an add or modify request element in the given XmlDocument. A null
 * TxnID selects add; any other value selects modify. The request element carries the entry's
 * RequestId as an attribute and wraps one body element. Header fields go into the body first. Then
 * FieldJournalDrCrTransformer builds one child element per debit line, followed by one per credit
 * line. The returned element is not attached to xmlDoc; the caller places it.
 */
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class JournalEntryTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(JournalEntryTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException when the caller passes an entity that is not a
            // JournalEntry.
            JournalEntry journalEntry = (JournalEntry)qbEntity;

            // Only null counts as new: an empty-string TxnID is not null, so it still produces a
            // modify request.
            var addRq = journalEntry.TxnID == null;
            LOG.Debug("Obj={0} RequestId={1} Add={2}", journalEntry.RefNumber, journalEntry.RequestId, addRq);

            XmlElement rsXML = xmlDoc.CreateElement(addRq ? QBConst.JournalEntryAddRqXML
                                                          : QBConst.JournalEntryModRqXML);
            rsXML.SetAttribute(QBConst.requestIDXML, journalEntry.RequestId);

            var JournalEntryAdd = xmlDoc.CreateElement(addRq ? QBConst.JournalEntryAddXML
                                                             : QBConst.JournalEntryModXML);
            rsXML.AppendChild(JournalEntryAdd);

            // On an add request TxnID is null here, so whether any element is written for it is
            // left to AppendStringWoCheck.
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, QBConst.TxnIDXML, journalEntry.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, QBConst.EditSequenceXML, journalEntry.EditSequence, 1, job);

            AppendDate(xmlDoc, JournalEntryAdd, QBConst.TxnDateXML, journalEntry.TxnDate, 1, job);
            // RefNumber is always sent on modify, but on add only when the import setting
            // ApplyTxnNoFromFile is set; otherwise the add request carries no RefNumber.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            {
                AppendString(xmlDoc, JournalEntryAdd, QBConst.RefNumberXML, journalEntry.RefNumber, 11, 1, job);
            }

            // IsAdjustment optional
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, QBConst.IsAdjustmentXML, journalEntry.IsAdjustment,
                3, job);
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, QBConst.IsHomeCurrencyAdjustmentXML, journalEntry.IsHomeCurrencyAdjustment,
                8, job);
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, QBConst.IsAmountsEnteredInHomeCurrXML, journalEntry.IsAmountsEnteredInHomeCurrency,
                8, job);

            // CurrencyRef optional
            AppendRef(xmlDoc, JournalEntryAdd, QBConst.CurrencyRefXML, journalEntry.Currency, 8, job);

            // ExchangeRate optional enabled by multicurrency feature on
            if (BuilderUtils.IsMultiCurrencyOn(job))
            {
                AppendString(xmlDoc, JournalEntryAdd, QBConst.ExchangeRateXML, journalEntry.ExchangeRate,
                    15, 8, job);
            }

            // A null line list is skipped and an empty one adds nothing. Debit lines are appended
            // before credit lines, so the body holds all debits and then all credits in list
            // order.
            if (journalEntry.DebitLines != null)
            {
                journalEntry.DebitLines.ForEach(debitLine =>
                {
                    // The last argument is true for debit lines and false for credit lines, and
                    // addRq is passed on so the line builder can tell add from modify.
                    var JournalDrCrLine = FieldJournalDrCrTransformer.BuildElement(job, xmlDoc, addRq
                                ? QBConst.JournalDebitLineAddXML : QBConst.JournalDebitLineModXML,
                                debitLine, addRq, true);
                    JournalEntryAdd.AppendChild(JournalDrCrLine);
                });
            }


            if (journalEntry.CreditLines != null)
            {
                journalEntry.CreditLines.ForEach(creditLine =>
                {
                    var JournalDrCrLine = FieldJournalDrCrTransformer.BuildElement(job, xmlDoc, addRq
                                ? QBConst.JournalCreditLineAddXML : QBConst.JournalDebitLineModXML,
                                creditLine, addRq, false);
                    JournalEntryAdd.AppendChild(JournalDrCrLine);
                });
            }


            LOG.Debug("Completed Obj={0}", journalEntry.RefNumber);
            // The wrapper is returned rather than the body, so the RequestId attribute travels
            // with the request.
            return rsXML;
        }
    }
}
