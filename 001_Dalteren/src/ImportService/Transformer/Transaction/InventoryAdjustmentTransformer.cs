/*
 * Turns one imported inventory adjustment into a qbXML InventoryAdjustmentAddRq or
 * InventoryAdjustmentModRq element, built in the caller's XmlDocument. BuildXML casts the entity
 * and chooses add or modify from its TxnID. It writes the header fields through the inherited
 * XMLTransformer Append helpers, then adds one line element per adjustment line. On an add, the
 * fields filled in on each line choose one child group: lot count, quantity, quantity-and-value,
 * or serial numbers. On a modify, the line fields are written flat. The returned element is not
 * attached to the document, and building the request can rewrite line TxnLineIDs on the entity.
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
    /// Holds no state apart from the shared logger; its single entry point is the static BuildXML.
    /// </summary>
    internal class InventoryAdjustmentTransformer : XMLTransformer {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventoryAdjustmentTransformer));

        /// <summary>
        /// Expects qbEntity to be an InventoryAdjustment; any other type fails the cast with
        /// InvalidCastException. The job carries the import settings and is passed to every Append
        /// helper.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
            var inventoryAdj = (InventoryAdjustment)qbEntity;
            // Only a null TxnID means add; an empty string still builds a modify request.
            var addRq = inventoryAdj.TxnID == null;
            LOG.Debug("E[RefNo:{0} RequestID:{1} AddTxn:{2}] Transforming to qbXML request", inventoryAdj.RefNumber, inventoryAdj.RequestId, addRq);
            // start build qbxml request
            var inventoryAdjRq = xmlDoc.CreateElement(addRq ? "InventoryAdjustmentAddRq" : "InventoryAdjustmentModRq");
            inventoryAdjRq.SetAttribute("requestID", inventoryAdj.RequestId);
            var InventoryAdjustmentAdd = xmlDoc.CreateElement(addRq ? "InventoryAdjustmentAdd" : "InventoryAdjustmentMod");
            inventoryAdjRq.AppendChild(InventoryAdjustmentAdd);
            // On an add, TxnID is null here by the definition of addRq.
            AppendStringWoCheck(xmlDoc, InventoryAdjustmentAdd, "TxnID", inventoryAdj.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, InventoryAdjustmentAdd, "EditSequence", inventoryAdj.EditSequence, 1, job);
            AppendRef(xmlDoc, InventoryAdjustmentAdd, "AccountRef", inventoryAdj.Account, 1, job);
            // InventorySiteRef comes before TxnDate on a modify but after RefNumber on an add (see
            // the later block). The element order differs between the two forms, so keep each call
            // where it is.
            if (!addRq)
                AppendRef(xmlDoc, InventoryAdjustmentAdd, "InventorySiteRef", inventoryAdj.InventorySite, 10, job);
            AppendDate(xmlDoc, InventoryAdjustmentAdd, "TxnDate", inventoryAdj.TxnDate, 1, job);
            // On an add, RefNumber is sent only when the import setting applies numbers from the
            // file; a modify always sends it.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
                AppendString(xmlDoc, InventoryAdjustmentAdd, "RefNumber", inventoryAdj.RefNumber, 11, 1, job);
            if (addRq)
                AppendRef(xmlDoc, InventoryAdjustmentAdd, "InventorySiteRef", inventoryAdj.InventorySite, 10, job);
            AppendRef(xmlDoc, InventoryAdjustmentAdd, "CustomerRef", inventoryAdj.Customer, 1, job);
            AppendRef(xmlDoc, InventoryAdjustmentAdd, "ClassRef", inventoryAdj.Class, 1, job);
            AppendString(xmlDoc, InventoryAdjustmentAdd, "Memo", inventoryAdj.Memo, 4095, 1, job);

            // A null line list leaves a request with header fields only.
            inventoryAdj.InventoryAdjustmentLine?.ForEach(inventoryAdjLine => {
                var InventoryAdjustmentLineAdd = xmlDoc.CreateElement(addRq ? "InventoryAdjustmentLineAdd" : "InventoryAdjustmentLineMod");
                // This writes "-1" back into the line entity, so building the request changes the
                // entity itself. On an add, the existing value passes through unchanged, null
                // included.
                inventoryAdjLine.TxnLineID = (addRq || !string.IsNullOrEmpty(inventoryAdjLine.TxnLineID)) ? inventoryAdjLine.TxnLineID : "-1";
                AppendString(xmlDoc, InventoryAdjustmentLineAdd, "TxnLineID", inventoryAdjLine.TxnLineID, 10, 1, job);
                AppendRef(xmlDoc, InventoryAdjustmentLineAdd, "ItemRef", inventoryAdjLine.Item, 1, job);
                if (addRq) {
                    bool hasNewQuantity = !string.IsNullOrEmpty(inventoryAdjLine.NewQuantity);
                    bool hasQuantityDifference = !string.IsNullOrEmpty(inventoryAdjLine.QuantityDifference);
                    bool hasValueDifference = !string.IsNullOrEmpty(inventoryAdjLine.ValueDifference);
                    // NewValue counts as present when either NewValue or ValueDifference is filled
                    // in; it decides whether a quantity line also carries a value.
                    bool hasNewValue = (string.IsNullOrEmpty(inventoryAdjLine.NewValue) ? !string.IsNullOrEmpty(inventoryAdjLine.ValueDifference) : true);
                    // The branches are tried in order and at most one group is added per line. A
                    // lot number with a count adjustment wins over any quantity fields. If no
                    // branch matches, the line carries only TxnLineID and ItemRef.
                    if (!string.IsNullOrEmpty(inventoryAdjLine.LotNumber) && !string.IsNullOrEmpty(inventoryAdjLine.CountAdjustment)) {
                        XmlElement InventoryAdjustmentLineAddLotNumber = xmlDoc.CreateElement("InventoryAdjustmentLineAddLotNumber");
                        AppendString(xmlDoc, InventoryAdjustmentLineAddLotNumber, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                        AppendNumber(xmlDoc, InventoryAdjustmentLineAddLotNumber, "CountAdjustment", inventoryAdjLine.CountAdjustment, 1, job);
                        AppendDate(xmlDoc, InventoryAdjustmentLineAddLotNumber, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, InventoryAdjustmentLineAddLotNumber, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        InventoryAdjustmentLineAdd.AppendChild(InventoryAdjustmentLineAddLotNumber);
                    }
                    else if ((hasNewQuantity || hasQuantityDifference) && !hasNewValue) {
                        XmlElement InventoryAdjustmentLineAddQuantityDifference = xmlDoc.CreateElement("InventoryAdjustmentLineAddQuantityDifference");
                        AppendNumber(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "NewQuantity", inventoryAdjLine.NewQuantity, 1, job);
                        // NewQuantity takes precedence: QuantityDifference is written only when
                        // NewQuantity is empty, so a line with both sends just NewQuantity.
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewQuantity))
                            AppendNumber(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "QuantityDifference", inventoryAdjLine.QuantityDifference, 1, job);
                        AppendString(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "SerialNumber", inventoryAdjLine.SerialNumber, 4095, 1, job);
                        AppendString(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                        AppendDate(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, InventoryAdjustmentLineAddQuantityDifference, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        InventoryAdjustmentLineAdd.AppendChild(InventoryAdjustmentLineAddQuantityDifference);
                    }
                    else if ((hasNewQuantity || hasQuantityDifference) && hasNewValue) {
                        XmlElement InventoryAdjustmentLineAddQVDifference = xmlDoc.CreateElement("InventoryAdjustmentLineAddQVDifference");
                        AppendNumber(xmlDoc, InventoryAdjustmentLineAddQVDifference, "NewQuantity", inventoryAdjLine.NewQuantity, 1, job);
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewQuantity))
                            AppendNumber(xmlDoc, InventoryAdjustmentLineAddQVDifference, "QuantityDifference", inventoryAdjLine.QuantityDifference, 10, job);
                        AppendAmount(xmlDoc, InventoryAdjustmentLineAddQVDifference, "NewValue", inventoryAdjLine.NewValue, 1, job);
                        // Value follows the same precedence: ValueDifference is written only when
                        // NewValue is empty.
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewValue))
                            AppendAmount(xmlDoc, InventoryAdjustmentLineAddQVDifference, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job);
                        InventoryAdjustmentLineAdd.AppendChild(InventoryAdjustmentLineAddQVDifference);
                    }
                    else if (hasQuantityDifference && hasValueDifference) {
                        XmlElement InventoryAdjustmentLineAddQVDifferenceA = xmlDoc.CreateElement("InventoryAdjustmentLineAddQVDifference");
                        AppendNumber(xmlDoc, InventoryAdjustmentLineAddQVDifferenceA, "QuantityDifference", inventoryAdjLine.QuantityDifference, 1, job);
                        AppendAmount(xmlDoc, InventoryAdjustmentLineAddQVDifferenceA, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job);
                        InventoryAdjustmentLineAdd.AppendChild(InventoryAdjustmentLineAddQVDifferenceA);
                    }
                    else if (!string.IsNullOrEmpty(inventoryAdjLine.AddSerialNumber) || !string.IsNullOrEmpty(inventoryAdjLine.RemoveSerialNumber)) {
                        XmlElement InventoryAdjustmentLineAddSerialNumbers = xmlDoc.CreateElement("InventoryAdjustmentLineAddSerialNumbers");
                        AppendString(xmlDoc, InventoryAdjustmentLineAddSerialNumbers, "AddSerialNumber", inventoryAdjLine.AddSerialNumber, 4095, 1, job);
                        if (string.IsNullOrEmpty(inventoryAdjLine.AddSerialNumber))
                            AppendString(xmlDoc, InventoryAdjustmentLineAddSerialNumbers, "RemoveSerialNumber", inventoryAdjLine.RemoveSerialNumber, 4095, 1, job);
                        AppendDate(xmlDoc, InventoryAdjustmentLineAddSerialNumbers, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, InventoryAdjustmentLineAddSerialNumbers, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        InventoryAdjustmentLineAdd.AppendChild(InventoryAdjustmentLineAddSerialNumbers);
                    }
                }
                else {
                    // A modify line gets no group element; every field is passed flat, and what
                    // ends up in the XML is left to the Append helpers.
                    AppendString(xmlDoc, InventoryAdjustmentLineAdd, "SerialNumber", inventoryAdjLine.SerialNumber, 4095, 1, job);
                    AppendString(xmlDoc, InventoryAdjustmentLineAdd, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                    AppendNumber(xmlDoc, InventoryAdjustmentLineAdd, "CountAdjustment", inventoryAdjLine.CountAdjustment, 1, job);
                    AppendRef(xmlDoc, InventoryAdjustmentLineAdd, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                    AppendNumber(xmlDoc, InventoryAdjustmentLineAdd, "QuantityDifference", inventoryAdjLine.QuantityDifference, 10, job);
                    AppendAmount(xmlDoc, InventoryAdjustmentLineAdd, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job);
                }

                // Each line is appended after all header fields, so lines follow Memo in the
                // output.
                InventoryAdjustmentAdd.AppendChild(InventoryAdjustmentLineAdd);
            });

            LOG.Debug("X[RefNo:{0}] Transformed to qbXML request", inventoryAdj.RefNumber);
            // The request element is created by xmlDoc but not attached to it; the caller must
            // insert it.
            return inventoryAdjRq;
        }
    }
}
