/*
 * Turns an ItemInventory entity into an add or a modify request element, chosen by whether the
 * item has a ListID. After the header fields and an optional bar code, it writes the description,
 * pricing, account and reorder fields into the inner element through the inherited helpers. The
 * opening stock values (quantity on hand, total value and inventory date) are written only for a
 * new item. The outer element, which carries the RequestId, is returned for the caller to insert.
 */
using System.Collections.Generic;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.List
{
    class ItemInventoryTransformer : XMLTransformer
    {
        readonly static JobLogger LOG = JobLogger.getLogger(typeof(ItemInventoryTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException for any entity that is not an ItemInventory.
            ItemInventory itemInventory = (ItemInventory)qbEntity;

            // A null ListID picks the Add names below. Any set ListID picks the Mod names and also
            // suppresses the opening stock block at the end.
            bool isCreate = itemInventory.ListID == null;
            LOG.Debug("Build item inventory({0}, reqid={1}, create={2})", itemInventory.Name, itemInventory.RequestId, isCreate);

            XmlElement itemInventoryRet = xmlDoc.CreateElement(isCreate ? QBConst.ItemInventoryAddRq : QBConst.ItemInventoryModRq);
            itemInventoryRet.SetAttribute(QBConst.RequestID, itemInventory.RequestId);

            XmlElement itemInventoryAdd = xmlDoc.CreateElement(isCreate ? QBConst.ItemInventoryAdd : QBConst.ItemInventoryMod);
            itemInventoryRet.AppendChild(itemInventoryAdd);
            AppendStringWoCheck(xmlDoc, itemInventoryAdd, QBConst.ListID, itemInventory.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, itemInventoryAdd, QBConst.EditSequence, itemInventory.EditSequence, 1, job);
            AppendString(xmlDoc, itemInventoryAdd, QBConst.Name, itemInventory.Name, 31, 1, job);

            // The bar code group appears only when BarCode is non-null and IsQualified accepts its
            // value; && keeps a null BarCode from being dereferenced.
            if (itemInventory.BarCode != null && IsQualified(itemInventory.BarCode.BarCodeValue, 12, job))
            {
                var tag = xmlDoc.CreateElement(QBConst.BarCode);
                AppendString(xmlDoc, tag, QBConst.BarCodeValue, itemInventory.BarCode.BarCodeValue, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AssignEvenIfUsed, itemInventory.BarCode.AssignEvenIfUsed, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AllowOverride, itemInventory.BarCode.AllowOverride, 50, 1, job);
                itemInventoryAdd.AppendChild(tag);
            }

            AppendString(xmlDoc, itemInventoryAdd, QBConst.IsActive, itemInventory.IsActive, 5, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.ClassRef, itemInventory.Class, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.ParentRef, itemInventory.Parent, 1, job);
            AppendString(xmlDoc, itemInventoryAdd, QBConst.ManufacturerPartNumber, itemInventory.ManufacturerPartNumber, 31, 7, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.UnitOfMeasureSetRef, itemInventory.UnitOfMeasureSet, 7, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.SalesTaxCodeRef, itemInventory.SalesTaxCode, 1, job);
            AppendString(xmlDoc, itemInventoryAdd, QBConst.SalesDesc, itemInventory.SalesDescription, 4095, 1, job);
            AppendAmount(xmlDoc, itemInventoryAdd, QBConst.SalesPrice, itemInventory.SalesPrice, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.IncomeAccountRef, itemInventory.IncomeAccount, 1, job);
            AppendString(xmlDoc, itemInventoryAdd, QBConst.PurchaseDesc, itemInventory.PurchaseDescription, 4095, 1, job);
            AppendAmount(xmlDoc, itemInventoryAdd, QBConst.PurchaseCost, itemInventory.PurchaseCost, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.PurchaseTaxCodeRef, itemInventory.PurchaseTaxCode, 1, job, QBConst.ItemGroupRef);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.COGSAccountRef, itemInventory.COGSAccount, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.PrefVendorRef, itemInventory.PrefVendor, 1, job);
            AppendRef(xmlDoc, itemInventoryAdd, QBConst.AssetAccountRef, itemInventory.AssetAccount, 1, job);
            AppendNumber(xmlDoc, itemInventoryAdd, QBConst.ReorderPoint, itemInventory.ReorderPoint, 1, job);
            AppendNumber(xmlDoc, itemInventoryAdd, QBConst.Max, itemInventory.Max, 1, job);

            // Quantity on hand, total value and inventory date are sent only on a create; a modify
            // request never contains them, whatever values the entity holds.
            if (isCreate)
            {
                AppendNumber(xmlDoc, itemInventoryAdd, QBConst.QuantityOnHand, itemInventory.QuantityOnHand, 1, job);
                AppendAmount(xmlDoc, itemInventoryAdd, QBConst.TotalValue, itemInventory.TotalValue, 1, job);
                AppendDate(xmlDoc, itemInventoryAdd, QBConst.InventoryDate, itemInventory.InventoryDate, 1, job);
            }

            LOG.Debug("Built item inventory({0})", itemInventory.Name);

            // The inner element, with every field appended above, travels inside the returned
            // outer element.
            return itemInventoryRet;
        }
    }
}
