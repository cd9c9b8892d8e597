/*
 * Turns one imported inventory transfer into a qbXML transfer request element. The add and modify
 * forms are built the same way except for element names, when RefNumber is sent and how line IDs
 * are filled. BuildXML writes the header fields through the inherited Append helpers, then one
 * line element per transfer line, and returns the element unattached.
 */
using System;
using System.Xml;

using log4net.Core;
using log4net;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using Environment = System.Environment;


namespace ImportService.Transformer.Transaction {
    /// <summary>
    /// Builds a TransferInventoryAddRq or TransferInventoryModRq element from one imported
    /// transfer; a null TxnID selects an add.
    /// </summary>
    internal class InventoryTransferTransformer : XMLTransformer {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventoryTransferTransformer));

        /// <summary>
        /// Expects an InventoryTransfer; any other entity type fails the cast with
        /// InvalidCastException.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
            var inventoryTransfer = (InventoryTransfer)qbEntity;
            // An empty TxnID still counts as a modify; only null gives an add.
            var addRq = inventoryTransfer.TxnID == null;
            LOG.Debug("E[RefNo:{0} RequestID:{1} AddTxn:{2}] Transforming to qbXML request", inventoryTransfer.RefNumber, inventoryTransfer.RequestId, addRq);
            // start build qbxml request
            var inventoryTransferRq = xmlDoc.CreateElement(addRq ? "TransferInventoryAddRq" : "TransferInventoryModRq");
            inventoryTransferRq.SetAttribute("requestID", inventoryTransfer.RequestId);
            var InventoryTransferAdd = xmlDoc.CreateElement(addRq ? "TransferInventoryAdd" : "TransferInventoryMod");
            inventoryTransferRq.AppendChild(InventoryTransferAdd);
            AppendStringWoCheck(xmlDoc, InventoryTransferAdd, "TxnID", inventoryTransfer.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, InventoryTransferAdd, "EditSequence", inventoryTransfer.EditSequence, 1, job);
            AppendDate(xmlDoc, InventoryTransferAdd, "TxnDate", inventoryTransfer.TxnDate, 1, job);
            // RefNumber is sent on every modify, and on an add only when ApplyTxnNoFromFile is
            // set.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, InventoryTransferAdd, "RefNumber", inventoryTransfer.RefNumber, 11, 1, job);
            AppendRef(xmlDoc, InventoryTransferAdd, "FromInventorySiteRef", inventoryTransfer.FromInventorySite, 1, job);
            AppendRef(xmlDoc, InventoryTransferAdd, "ToInventorySiteRef", inventoryTransfer.ToInventorySite, 1, job);
            AppendString(xmlDoc, InventoryTransferAdd, "Memo", inventoryTransfer.Memo, 4095, 1, job);

            // A null line list yields a request with no line elements.
            inventoryTransfer.InventoryTransferLine?.ForEach(invTransferLine => {
                var InventoryTransferLineAdd = xmlDoc.CreateElement(addRq ? "TransferInventoryLineAdd" : "TransferInventoryLineMod");
                // On a modify, a line with no TxnLineID is sent as "-1" so the host adds it as a new line.
                AppendStringWoCheck(xmlDoc, InventoryTransferLineAdd, "TxnLineID", addRq || !string.IsNullOrEmpty(invTransferLine.TxnLineID) ? invTransferLine.TxnLineID : "-1", 1, job);
                AppendRef(xmlDoc, InventoryTransferLineAdd, "ItemRef", invTransferLine.Item, 1, job);
                AppendNameRef(xmlDoc, InventoryTransferLineAdd, "FromInventorySiteLocationRef", invTransferLine.FromInventorySiteLocation, 12, job);
                AppendNameRef(xmlDoc, InventoryTransferLineAdd, "ToInventorySiteLocationRef", invTransferLine.ToInventorySiteLocation, 12, job);
                AppendNumber(xmlDoc, InventoryTransferLineAdd, "QuantityTransferred", invTransferLine.QuantityTransferred, 1, job);
                AppendString(xmlDoc, InventoryTransferLineAdd, "SerialNumber", invTransferLine.SerialNumber, 4095, 1, job);
                AppendString(xmlDoc, InventoryTransferLineAdd, "LotNumber", invTransferLine.LotNumber, 40, 1, job);

                // Lines are appended after Memo, so they follow all header fields in the output.
                InventoryTransferAdd.AppendChild(InventoryTransferLineAdd);
            });

            LOG.Debug("X[RefNo:{0}] Transformed to qbXML request", inventoryTransfer.RefNumber);
            // The element is not attached to xmlDoc; the caller must insert it.
            return inventoryTransferRq;
        }
    }
}
