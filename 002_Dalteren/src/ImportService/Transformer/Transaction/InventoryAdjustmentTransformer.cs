/*
 * Turns an InventoryAdjustment entity into a detached request element. It builds
 * InventoryAdjustmentAddRq when the entity has no TxnID and InventoryAdjustmentModRq otherwise.
 * BuildXML writes the header fields first, then one line element per adjustment line. Add lines
 * are grouped under one quantity, value or serial wrapper element, and modify lines are written
 * flat. The element is created through xmlDoc but not inserted, so the caller has to attach it.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.Transaction
{
    class InventoryAdjustmentTransformer : XMLTransformer
    {
        private static readonly JobLogger LOG = JobLogger.getLogger(typeof(InventoryAdjustmentTransformer));

        /// <summary>
        /// qbEntity must be an InventoryAdjustment, or the cast below throws InvalidCastException.
        /// A null qbEntity passes the cast and then fails on the TxnID read.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            var invAdjustment = (InventoryAdjustment)qbEntity;

            // Only a null TxnID selects the add form. An empty-string TxnID is not null, so it
            // still produces a modify request.
            var addRq = invAdjustment.TxnID == null;
            LOG.Debug("Generate xml for inventory adjustment, Refnumber : [{0}], RequestId : [{1}], isAddRq : [{2}]", invAdjustment.RefNumber, invAdjustment.RequestId, addRq);

            /////////////////////////
            // <<InventoryAdjustmentAddRq> or <InventoryAdjustmentModRq>
            ////////////////////////
            var xmlInventoryAdjustmentRs = xmlDoc.CreateElement(addRq? "InventoryAdjustmentAddRq" : "InventoryAdjustmentModRq");
            xmlInventoryAdjustmentRs.SetAttribute("requestID", invAdjustment.RequestId);

            /////////////////////////
            // <<InventoryAdjustmentAdd/Mod>
            ////////////////////////
            var xmlInvAdjustment = xmlDoc.CreateElement(addRq ? "InventoryAdjustmentAdd" : "InventoryAdjustmentMod");
            xmlInventoryAdjustmentRs.AppendChild(xmlInvAdjustment);

            // TxnID and EditSequence are passed for both request kinds. On an add request TxnID is
            // always null here, since that is what made addRq true.
            AppendStringWoCheck(xmlDoc, xmlInvAdjustment, "TxnID", invAdjustment.TxnID, 1, job);
            AppendStringWoCheck(xmlDoc, xmlInvAdjustment, "EditSequence", invAdjustment.EditSequence, 1, job);
            AppendRef(xmlDoc, xmlInvAdjustment, "AccountRef", invAdjustment.Account, 1, job);
            // The add-only InventorySiteRef call sits after RefNumber, and its condition is the
            // opposite of this one, so exactly one of the two runs. Their positions set the child
            // order: a modify request puts the site before TxnDate, an add request after
            // RefNumber.
            if (!addRq) { AppendRef(xmlDoc, xmlInvAdjustment, "InventorySiteRef", invAdjustment.InventorySite, 10, job); }
            AppendDate(xmlDoc, xmlInvAdjustment, "TxnDate", invAdjustment.TxnDate, 1, job);
            // RefNumber is always sent on a modify request. On an add request it is sent only when
            // the ApplyTxnNoFromFile import setting is on.
            if (job.JobContext.ImportSetting.ApplyTxnNoFromFile || !addRq)
            { AppendString(xmlDoc, xmlInvAdjustment, "RefNumber", invAdjustment.RefNumber, 11, 1, job); }
            if (addRq) { AppendRef(xmlDoc, xmlInvAdjustment, "InventorySiteRef", invAdjustment.InventorySite, 10, job); }
            AppendRef(xmlDoc, xmlInvAdjustment, "CustomerRef", invAdjustment.Customer, 1, job);
            AppendRef(xmlDoc, xmlInvAdjustment, "ClassRef", invAdjustment.Class, 1, job);
            AppendString(xmlDoc, xmlInvAdjustment, "Memo", invAdjustment.Memo, 4095, 1, job);

            // A null line list skips the loop through the null-conditional call, leaving a
            // header-only request. Otherwise lines are emitted in list order.
            invAdjustment.InventoryAdjustmentLine?.ForEach((inventoryAdjLine) =>
            {
                var xmlInventoryAdjLine = xmlDoc.CreateElement(addRq ? "InventoryAdjustmentLineAdd" : "InventoryAdjustmentLineMod");
                // This writes back into the entity. A modify line whose TxnLineID is null or empty
                // gets "-1" stored on the line object itself, while add lines keep their value.
                // For example, a modify line with TxnLineID "" leaves with "-1".
                inventoryAdjLine.TxnLineID = addRq || !string.IsNullOrEmpty(inventoryAdjLine.TxnLineID) ? inventoryAdjLine.TxnLineID : "-1";
                AppendString(xmlDoc, xmlInventoryAdjLine, "TxnLineID", inventoryAdjLine.TxnLineID, 10, 1, job);
                AppendRef(xmlDoc, xmlInventoryAdjLine, "ItemRef", inventoryAdjLine.Item, 1, job);
                // The first matching branch below picks the wrapper group. If none matches, the
                // add line carries only TxnLineID and ItemRef.
                if (addRq)
                {
                    var isNewQuantity = !string.IsNullOrEmpty(inventoryAdjLine.NewQuantity);
                    var isQuantityDifference = !string.IsNullOrEmpty(inventoryAdjLine.QuantityDifference);
                    var isValueDifference = !string.IsNullOrEmpty(inventoryAdjLine.ValueDifference);
                    // A ValueDifference alone counts as a value change. So a line with
                    // QuantityDifference "3" and ValueDifference "10.00" but no NewValue takes the
                    // quantity-and-value branch.
                    var isNewValue = !string.IsNullOrEmpty(inventoryAdjLine.NewValue) || isValueDifference;
                    // Both LotNumber and CountAdjustment must be non-empty to pick the lot group.
                    // A LotNumber without CountAdjustment falls through to the normal quantity
                    // group, which also passes LotNumber.
                    if (!string.IsNullOrEmpty(inventoryAdjLine.LotNumber) && !string.IsNullOrEmpty(inventoryAdjLine.CountAdjustment))
                    {
                        var xmlQtyTypeLotNumber = xmlDoc.CreateElement("QuantityTypeLotNumber");
                        AppendString(xmlDoc, xmlQtyTypeLotNumber, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                        AppendNumber(xmlDoc, xmlQtyTypeLotNumber, "CountAdjustment", inventoryAdjLine.CountAdjustment, 1, job);
                        AppendDate(xmlDoc, xmlQtyTypeLotNumber, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, xmlQtyTypeLotNumber, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        xmlInventoryAdjLine.AppendChild(xmlQtyTypeLotNumber);
                    }
                    else if ((isNewQuantity || isQuantityDifference) && !isNewValue)
                    {
                        var xmlQtyTypeNormal = xmlDoc.CreateElement("QuantityTypeNormal");
                        AppendNumber(xmlDoc, xmlQtyTypeNormal, "NewQuantity", inventoryAdjLine.NewQuantity, 1, job);
                        // NewQuantity takes precedence. With NewQuantity "5" and
                        // QuantityDifference "-2", the QuantityDifference call is skipped.
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewQuantity))
                        { AppendNumber(xmlDoc, xmlQtyTypeNormal, "QuantityDifference", inventoryAdjLine.QuantityDifference, 1, job); }
                        AppendString(xmlDoc, xmlQtyTypeNormal, "SerialNumber", inventoryAdjLine.SerialNumber, 4095, 1, job);
                        AppendString(xmlDoc, xmlQtyTypeNormal, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                        AppendDate(xmlDoc, xmlQtyTypeNormal, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, xmlQtyTypeNormal, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        xmlInventoryAdjLine.AppendChild(xmlQtyTypeNormal);
                    }
                    else if ((isNewQuantity || isQuantityDifference) && isNewValue)
                    {
                        var xmlQtyValueTypeNormal = xmlDoc.CreateElement("QuantityValueTypeNormal");
                        AppendNumber(xmlDoc, xmlQtyValueTypeNormal, "NewQuantity", inventoryAdjLine.NewQuantity, 1, job);
                        // This uses the same precedence as the quantity-only group, applied to
                        // both pairs: NewQuantity over QuantityDifference, and NewValue over
                        // ValueDifference.
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewQuantity))
                        { AppendNumber(xmlDoc, xmlQtyValueTypeNormal, "QuantityDifference", inventoryAdjLine.QuantityDifference, 10, job); }
                        AppendAmount(xmlDoc, xmlQtyValueTypeNormal, "NewValue", inventoryAdjLine.NewValue, 1, job);
                        if (string.IsNullOrEmpty(inventoryAdjLine.NewValue))
                        { AppendAmount(xmlDoc, xmlQtyValueTypeNormal, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job); }
                        xmlInventoryAdjLine.AppendChild(xmlQtyValueTypeNormal);
                    }
                    else if (isQuantityDifference && isValueDifference)
                    {
                        var xmlQtyValueTypeNormal = xmlDoc.CreateElement("QuantityValueTypeNormal");
                        AppendNumber(xmlDoc, xmlQtyValueTypeNormal, "QuantityDifference", inventoryAdjLine.QuantityDifference, 1, job);
                        AppendAmount(xmlDoc, xmlQtyValueTypeNormal, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job);
                        xmlInventoryAdjLine.AppendChild(xmlQtyValueTypeNormal);
                    }
                    else if (!string.IsNullOrEmpty(inventoryAdjLine.AddSerialNumber) || !string.IsNullOrEmpty(inventoryAdjLine.RemoveSerialNumber))
                    {
                        // This group is reached only when no quantity or value field chose an
                        // earlier branch. AddSerialNumber wins over RemoveSerialNumber when both
                        // are set.
                        var xmlQtyTypeSerialNumber = xmlDoc.CreateElement("QuantityTypeSerialNumber");
                        AppendString(xmlDoc, xmlQtyTypeSerialNumber, "AddSerialNumber", inventoryAdjLine.AddSerialNumber, 4095, 1, job);
                        if (string.IsNullOrEmpty(inventoryAdjLine.AddSerialNumber))
                        { AppendString(xmlDoc, xmlQtyTypeSerialNumber, "RemoveSerialNumber", inventoryAdjLine.RemoveSerialNumber, 4095, 1, job); }
                        AppendDate(xmlDoc, xmlQtyTypeSerialNumber, "ExpirationDateForSerialLotNumber", inventoryAdjLine.ExpirationDateForSerialLotNumber, 16, job);
                        AppendRef(xmlDoc, xmlQtyTypeSerialNumber, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                        xmlInventoryAdjLine.AppendChild(xmlQtyTypeSerialNumber);
                    }
                }
                else
                {
                    // Modify lines get no wrapper group; each of these fields goes directly under
                    // the line element.
                    AppendString(xmlDoc, xmlInventoryAdjLine, "SerialNumber", inventoryAdjLine.SerialNumber, 4095, 1, job);
                    AppendString(xmlDoc, xmlInventoryAdjLine, "LotNumber", inventoryAdjLine.LotNumber, 40, 1, job);
                    AppendNumber(xmlDoc, xmlInventoryAdjLine, "CountAdjustment", inventoryAdjLine.CountAdjustment, 1, job);
                    AppendRef(xmlDoc, xmlInventoryAdjLine, "InventorySiteLocationRef", inventoryAdjLine.InventorySiteLocation, 12, job);
                    AppendNumber(xmlDoc, xmlInventoryAdjLine, "QuantityDifference", inventoryAdjLine.QuantityDifference, 10, job);
                    AppendAmount(xmlDoc, xmlInventoryAdjLine, "ValueDifference", inventoryAdjLine.ValueDifference, 10, job);
                }
                // The line is attached only after its children are filled.
                xmlInvAdjustment.AppendChild(xmlInventoryAdjLine);
            });

            LOG.Debug("Building XML element for inventory adjustment successful, Refnumber : [{0}]", invAdjustment.RefNumber);
            // The request element belongs to xmlDoc but is not yet in its tree.
            return xmlInventoryAdjustmentRs;
        }
    }
}
