/*
 * Turns an InventoryTransfer entity into a detached TransferInventoryAddRq or
 * TransferInventoryModRq element, taking the add form when TxnID is null. BuildXML writes the
 * header fields and then appends one line element per transfer line. Add and modify lines carry
 * the same children and differ only in element names. The returned element is created through
 * xmlDoc but left for the caller to insert.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class InventoryTransferTransformer : XMLTransformer
    {
        private static readonly JobLogger LOG = JobLogger.getLogger(typeof(InventoryTransferTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            var invTransfer = (InventoryTransfer)qbEntity;

            // Only a null TxnID makes this an add; an empty TxnID still yields a modify request.
            var addRq = invTransfer.TxnID == null;
            LOG.Debug("Generate xml for inventory transfer, Refnumber : [{0}], RequestId : [{1}], isAddRq : [{2}]", invTransfer.RefNumber, invTransfer.RequestId, addRq);

            /////////////////////////
            // <<TransferInventoryAddRq> or <TransferInventoryModRq>
            ////////////////////////
            var xmlInventoryTransferRs = xmlDoc.CreateElement(addRq ? "TransferInventoryAddRq" : "TransferInventoryModRq");
            xmlInventoryTransferRs.SetAttribute("requestID", invTransfer.RequestId);

            /////////////////////////
            // <<TransferInventoryAdd/Mod>
            ////////////////////////
            var xmlInventoryTransfer = xmlDoc.CreateElement(addRq ? "TransferInventoryAdd" : "TransferInventoryMod");
            xmlInventoryTransferRs.AppendChild(xmlInventoryTransfer);

            AppendStringWoCheck(xmlDoc, xmlInventoryTransfer, "TxnID", invTransfer.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, xmlInventoryTransfer, "EditSequence", invTransfer.EditSequence, 1, job);
            AppendDate(xmlDoc, xmlInventoryTransfer, "TxnDate", invTransfer.TxnDate, 1, job);
            // RefNumber goes into every modify request, but into an add request only when
            // ApplyTxnNoFromFile is set in the job's import settings.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq) { AppendString(xmlDoc, xmlInventoryTransfer, "RefNumber", invTransfer.RefNumber, 11, 1, job); }
            AppendRef(xmlDoc, xmlInventoryTransfer, "FromInventorySiteRef", invTransfer.FromInventorySite, 1, job);
            AppendRef(xmlDoc, xmlInventoryTransfer, "ToInventorySiteRef", invTransfer.ToInventorySite, 1, job);
            AppendString(xmlDoc, xmlInventoryTransfer, "Memo", invTransfer.Memo, 4095, 1, job);

            // A null line list produces no line elements; otherwise lines are appended in list
            // order.
            invTransfer.InventoryTransferLine?.ForEach((invTransferLine) =>
            {
                // Unlike the adjustment transformer, the "-1" substitution for a missing TxnLineID
                // is only passed to the call and never written back. The entity's line keeps its
                // original TxnLineID.
                var xmlinvTransferLine = xmlDoc.CreateElement(addRq ? "TransferInventoryLineAdd" : "TransferInventoryLineMod");
                // As for adjustment lines, a modify line that has no TxnLineID is sent as "-1", a
                // new line.
                AppendStringWoCheck(xmlDoc, xmlinvTransferLine, "TxnLineID", addRq || !string.IsNullOrEmpty(invTransferLine.TxnLineID) ? invTransferLine.TxnLineID : "-1", 1, job);
                AppendRef(xmlDoc, xmlinvTransferLine, "ItemRef", invTransferLine.Item, 1, job);
                AppendNameRef(xmlDoc, xmlinvTransferLine, "FromInventorySiteLocationRef", invTransferLine.FromInventorySiteLocation, 12, job);
                AppendNameRef(xmlDoc, xmlinvTransferLine, "ToInventorySiteLocationRef", invTransferLine.ToInventorySiteLocation, 12, job);
                AppendNumber(xmlDoc, xmlinvTransferLine, "QuantityTransferred", invTransferLine.QuantityTransferred, 1, job);
                AppendString(xmlDoc, xmlinvTransferLine, "SerialNumber", invTransferLine.SerialNumber, 4095, 1, job);
                AppendString(xmlDoc, xmlinvTransferLine, "LotNumber", invTransferLine.LotNumber, 40, 1, job);
                xmlInventoryTransfer.AppendChild(xmlinvTransferLine);
            });

            LOG.Debug("Building XML element for inventory transfer successful, Refnumber : [{0}]", invTransfer.RefNumber);
            // The caller receives the outer request element and has to attach it within xmlDoc
            // itself.
            return (xmlInventoryTransferRs);
        }
    }
}
