/*
 * Builds the add or modify request element for one statement charge, picking the form by whether
 * TxnID is null. Unlike the check and item receipt builders, it has no line lists: every value is
 * a single field appended directly to the inner element. These fields run from customer and item
 * references through quantity, rate, amount and accounts to the dates. The returned node is
 * created by xmlDoc but not attached to it.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;

namespace ImportService.Transformer.Transaction {
    class StatementChargeTransformer : XMLTransformer {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(StatementChargeTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity) {
            StatementCharge charge = (StatementCharge)qbEntity;

            bool addRequest = (charge.TxnID == null);
            LOG.Debug("row.id: {0}, requestId: {1}, addRequest: {2}", charge.RefNumber, charge.RequestId, addRequest);

            XmlElement RqNode = xmlDoc.CreateElement(addRequest ? QB.R.StatementChargeAddRq : QB.R.StatementChargeModRq);
            RqNode.SetAttribute(QB.R.requestID, charge.RequestId);

            XmlElement StatementChargeAdd = xmlDoc.CreateElement(addRequest ? QB.R.StatementChargeAdd : QB.R.StatementChargeMod);
            RqNode.AppendChild(StatementChargeAdd);

            AppendStringWoCheck(xmlDoc, StatementChargeAdd, QB.F.TxnID, charge.TxnID);
            AppendStringWoCheck(xmlDoc, StatementChargeAdd, QB.F.EditSequence, charge.EditSequence);

            AppendRef(xmlDoc, StatementChargeAdd, QB.F.CustomerRef, charge.Customer);
            AppendDate(xmlDoc, StatementChargeAdd, QB.F.TxnDate, charge.TxnDate);
            // Modify requests, and imports that take numbers from the file, send the charge's own
            // RefNumber; a new charge otherwise gets the literal AUTOAPPLY. For example,
            // addRequest true with ApplyTxnNoFromFile false writes AUTOAPPLY, while addRequest
            // false writes charge.RefNumber whatever the setting.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRequest) {
                AppendString(xmlDoc, StatementChargeAdd, QB.F.RefNumber, charge.RefNumber, QBL.StatementChargeNumber);
            } else {
                AppendString(xmlDoc, StatementChargeAdd, QB.F.RefNumber, "AUTOAPPLY", QBL.StatementChargeNumber);
            }
            AppendRef(xmlDoc, StatementChargeAdd, QB.F.ItemRef, charge.Item);
            AppendRef(xmlDoc, StatementChargeAdd, QB.F.InventorySiteRef, charge.InventorySite);
            // The site location goes through AppendNameRef, while the other references use
            // AppendRef.
            AppendNameRef(xmlDoc, StatementChargeAdd, QB.F.InventorySiteLocationRef, charge.InventorySiteLocation);

            // Quantity and Rate use AppendNumber while Amount uses AppendAmount, and the string
            // fields pass a QBL limit to AppendString.
            AppendNumber(xmlDoc, StatementChargeAdd, QB.F.Quantity, charge.Quantity);
            // UnitOfMeasure is a name, so it goes through the string appender.
            AppendStringWoCheck(xmlDoc, StatementChargeAdd, QB.F.UnitOfMeasure, charge.UnitOfMeasure);
            AppendNumber(xmlDoc, StatementChargeAdd, QB.F.Rate, charge.Rate);
            AppendString(xmlDoc, StatementChargeAdd, QB.F.OptionForPriceRuleConflict, charge.OptionForPriceRuleConflict, QBL.OptionForPriceRuleConflict);
                
            AppendAmount(xmlDoc, StatementChargeAdd, QB.F.Amount, charge.Amount);

            AppendString(xmlDoc, StatementChargeAdd, QB.F.Description, charge.Description, QBL.Description);

            AppendRef(xmlDoc, StatementChargeAdd, QB.F.ARAccountRef, charge.ARAccount);
            AppendRef(xmlDoc, StatementChargeAdd, QB.F.ClassRef, charge.Class);

            // The two dates are the last children, after the account and class references.
            AppendDate(xmlDoc, StatementChargeAdd, QB.F.BilledDate, charge.BilledDate);
            AppendDate(xmlDoc, StatementChargeAdd, QB.F.DueDate, charge.DueDate);

            LOG.Debug("Completed row.id: {0}", charge.RefNumber);

            return RqNode;
        }
    }
}
