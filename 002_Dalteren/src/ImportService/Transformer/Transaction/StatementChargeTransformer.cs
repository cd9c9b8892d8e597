/*
 * Turns an imported StatementCharge entity into an add request when TxnID is null and a modify
 * request otherwise. BuildXML creates the outer request element carrying the RequestId, nests the
 * add or mod body, and appends the customer, date, reference number and a single item charge:
 * item, site, quantity, unit, rate, amount, account, class and dates. Unlike the check and receipt
 * transformers, it has no line lists. The returned element is created through xmlDoc but left
 * unattached for the caller.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    /// <summary>
    /// Inherits the Append helpers from XMLTransformer and adds only the static BuildXML.
    /// </summary>
    class StatementChargeTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(StatementChargeTransformer));

        /// <summary>
        /// Build XML for StatementCharge
        /// </summary>
        public static System.Xml.XmlElement BuildXML(ImportJob job, System.Xml.XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Throws InvalidCastException for a non-StatementCharge entity; a null entity fails at
            // the TxnID read below.
            StatementCharge stmCharge = (StatementCharge)qbEntity;

            // For example, TxnID null selects the add request and add body names; any set TxnID
            // selects the modify names.
            bool addRq = (stmCharge.TxnID == null);
            LOG.Debug("Transforming StatementCharge {0} RequestId={1} to {2}", stmCharge.RefNumber, stmCharge.RequestId, addRq);

            //Build XML
            System.Xml.XmlElement QBXMLMsgsRqElement = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameQBXMLMsgsRqStatementChargeAddRq : LingoMapTransaction.elementNameQBXMLMsgsRqStatementChargeModRq);
            QBXMLMsgsRqElement.SetAttribute(LingoMapTransaction.attrRequestId, stmCharge.RequestId);
            XmlElement StatementChargeAddOrMod = xmlDoc.CreateElement(addRq ? LingoMapTransaction.elementNameStatementChargeAdd : LingoMapTransaction.elementNameStatementChargeMod);
            QBXMLMsgsRqElement.AppendChild(StatementChargeAddOrMod);

            // Elements appear in the output in call order, so reordering these calls reorders the
            // XML.
            AppendStringWoCheck(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameTxnID, stmCharge.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameEditSequence, stmCharge.EditSequence, 1, job);
            AppendRef(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameCustomer, stmCharge.Customer, 1, job);

            // TxnDate comes before RefNumber, and RefNumber always gets a value: the entity's own
            // when the file setting is on or on a modify, otherwise Const.DefaultRefNumber for a
            // new charge.
            AppendDate(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameTxnDate, stmCharge.TxnDate, 1, job);
            //Optional
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || (!addRq))
                AppendString(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameRefNumber, stmCharge.RefNumber, 11, 1, job);
            else
                AppendString(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameRefNumber, Const.DefaultRefNumber, 11, 1, job);

            AppendRef(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameItem, stmCharge.Item, 1, job);
            // InventorySite uses AppendRef, while its location just below uses AppendNameRef.
            AppendRef(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameInventorySite, stmCharge.InventorySite, 10, job);
            AppendNameRef(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameInventorySiteLocation, stmCharge.InventorySiteLocation, 12, job);
            // Quantity and Rate go through AppendNumber, whereas Amount below uses AppendAmount.
            AppendNumber(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameQuantity, stmCharge.Quantity, 1, job);
            // UnitOfMeasure is a name, so it is written as text rather than as a number.
            AppendStringWoCheck(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameUnitOfMeasure, stmCharge.UnitOfMeasure, 1, job);
            AppendNumber(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameRate, stmCharge.Rate, 1, job);
            AppendString(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameOptionForPriceRuleConflict, stmCharge.OptionForPriceRuleConflict, 40, 13, job);
            AppendAmount(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameAmount, stmCharge.Amount, 1, job);
            AppendString(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameDescription, stmCharge.Description, 4095, 1, job);
            // ARAccount and Class follow the description, ahead of the billed and due dates.
            AppendRef(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameARAccount, stmCharge.ARAccount, 1, job);
            AppendRef(xmlDoc, StatementChargeAddOrMod, LingoMapTransaction.elementNameClass, stmCharge.Class, 1, job);
            AppendDate(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameBilledDate, stmCharge.BilledDate, 1, job);
            AppendDate(xmlDoc, StatementChargeAddOrMod, LingoMapStatementCharge.elementNameDueDate, stmCharge.DueDate, 1, job);

            LOG.Debug("This Transaction has been transformed, RefNumber is: {0}", stmCharge.RefNumber);
            // Returns the outer request element, with the add/mod body inside it.
            return QBXMLMsgsRqElement;
        }

    }
}
