/*
 * Builds the XML request element for one journal entry. It builds an add request when the entry
 * has no transaction id and a modify request when it has one. BuildXML casts the generic entity
 * and creates the request root carrying the entry's request id. It then fills a single inner
 * add/mod element with header fields in a fixed order, then appends all debit lines and after them
 * all credit lines through FieldJournalDrCrTransformer. The returned root is created by the given
 * document but not inserted into it, so the caller decides where it goes.
 */
namespace ImportService.Transformer.Transaction
{
    using System.Xml;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using ImportService.Helper;
    using ImportService.Transformer.Field;

    /// <summary>
    /// Holds no state of its own beyond the logger; BuildXML relies on the Append helpers inherited
    /// from XMLTransformer.
    /// </summary>
    class JournalEntryTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(JournalEntryTransformer));

        /// <summary>
        /// The entity must be a JournalEntry, or the cast below throws; each field helper records
        /// its problems in job.messages.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            JournalEntry journalEntry = (JournalEntry)qbEntity;
            // A null TxnID marks a new entry and selects the Add element names; any other value,
            // even an empty string, selects the Mod names.
            bool addRq = journalEntry.TxnID == null;
            LOG.Debug("BuildXML: TxnNo={0}, RequestId={1}, Add={2}", journalEntry.RefNumber, journalEntry.RequestId, addRq);
            // For a modify, the root name is the Mod element name with the RQ suffix appended,
            // because + binds tighter than the conditional.
            XmlElement root = xmlDoc.CreateElement(addRq ? XMLConstants.ELEMENT_JournalEntryAddRq : XMLConstants.ELEMENT_JournalEntryMod + XMLConstants.RQ);
            root.SetAttribute(XMLConstants.ELEMENT_ATTRIBUTE_requestID, journalEntry.RequestId);
            // JournalEntryAdd/Mod
            XmlElement JournalEntryAdd = xmlDoc.CreateElement(addRq ? XMLConstants.ELEMENT_JournalEntryAdd : XMLConstants.ELEMENT_JournalEntryMod);
            // Header fields follow in output order; RefNumber from the file is written only when
            // ApplyTxnNoFromFile is set or when modifying, and ExchangeRate only when
            // multi-currency is on.
            root.AppendChild(JournalEntryAdd);

            // TxnID
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_TxnID, journalEntry.TxnID, 1, job, job.messages);
            // EditSequence
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_EditSequence, journalEntry.EditSequence, 1, job, job.messages);
            // TxnDate
            AppendDate(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_TxnDate, journalEntry.TxnDate, 1, job, job.messages);
            // RefNumber
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) AppendString(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_RefNumber, journalEntry.RefNumber, 11, 1, job, job.messages);
            // IsAdjustment
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_IsAdjustment, journalEntry.IsAdjustment, 3, job, job.messages);

            // IsHomeCurrencyAdjustment
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_IsHomeCurrencyAdjustment, journalEntry.IsHomeCurrencyAdjustment, 8, job, job.messages);
            // IsAmountsEnteredInHomeCurrency
            AppendStringWoCheck(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_IsAmountsEnteredInHomeCurrency, journalEntry.IsAmountsEnteredInHomeCurrency, 8, job, job.messages);
            // CurrencyRef
            AppendRef(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_CurrencyRef, journalEntry.Currency, 8, job, job.messages);
            // ExchangeRate
            if (BuilderUtils.IsMultiCurrencyOn(job)) AppendString(xmlDoc, JournalEntryAdd, XMLConstants.ELEMENT_ExchangeRate, journalEntry.ExchangeRate, 15, 8, job, job.messages);

            // Debit Lines
            journalEntry.DebitLines?
                .ForEach(debitLine => 
                {
                    // The final true marks a debit line; addRq picks the Add or Mod line name and
                    // is also passed on so the line builder can follow the same mode.
                    XmlElement journalDebitLine = FieldJournalDrCrTransformer.BuildElement(
                        job, xmlDoc, (addRq ? XMLConstants.ELEMENT_JournalDebitLineAdd : XMLConstants.ELEMENT_JournalDebitLineMod), debitLine, addRq, true);
                    JournalEntryAdd.AppendChild(journalDebitLine);
                });

            // Credit Lines
            journalEntry.CreditLines?
                .ForEach(creditLine =>
                {
                    // The final false marks a credit line; a null line list skips its loop through
                    // the ?. operator.
                    XmlElement journalCreditLine = FieldJournalDrCrTransformer.BuildElement(
                        job, xmlDoc, (addRq ? XMLConstants.ELEMENT_JournalCreditLineAdd : XMLConstants.ELEMENT_JournalCreditLineMod), creditLine, addRq, false);
                    JournalEntryAdd.AppendChild(journalCreditLine);
                });

            LOG.Debug("BuildXML: TxnNo={0}. Done", journalEntry.RefNumber);
            // The root is still detached from xmlDoc here.
            return root;
        }
    }
}
