/*
 * Builds one add or modify XML request for an assembly item from an ItemAssembly entity, choosing
 * the form by whether the entity already has a ListID. BuildXML creates the request wrapper tagged
 * with the entity's RequestId, then appends child elements in a fixed sequence through the
 * inherited Append helpers, passing the job to each one. The returned element is created from the
 * caller's XmlDocument but is not attached to it, so the caller must append it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService;

namespace ImportService.Transformer.List
{
    class ItemAssemblyTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemAssemblyTransformer));

        /// <summary>
        /// Casts qbEntity to ItemAssembly, so any other entity type throws InvalidCastException.
        /// Returns the outer Rq wrapper, not the inner Add or Mod element.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {

            ItemAssembly entity = (ItemAssembly)qbEntity;
            // A null ListID means the item has no identifier yet, so the request is an add. Any
            // non-null value, even an empty string, selects the Mod element names.
            bool isAdd = (entity.ListID == null);
            LOG.Debug("BuildXML {0}, RequestID {1}, isAdd {2}", entity.Name, entity.RequestId, isAdd);
            XmlElement ItemAssemblyAddRq = xmlDoc.CreateElement(isAdd ? "ItemInventoryAssemblyAddRq" : "ItemInventoryAssemblyModRq");
            ItemAssemblyAddRq.SetAttribute("requestID", entity.RequestId);

            XmlElement ItemAssemblyAdd = xmlDoc.CreateElement(isAdd ? "ItemInventoryAssemblyAdd" : "ItemInventoryAssemblyMod");
            ItemAssemblyAddRq.AppendChild(ItemAssemblyAdd);


            // Children are appended in call order, so moving any Append call below changes the
            // element order in the request.
            AppendStringWoCheck(xmlDoc, ItemAssemblyAdd, "ListID", entity.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, ItemAssemblyAdd, "EditSequence", entity.EditSequence, 1, job);
            AppendString(xmlDoc, ItemAssemblyAdd, "Name", entity.Name, 31, 1, job);
            // The BarCode group is built only when the entity has a BarCode and its value passes
            // IsQualified with 12f. Otherwise no BarCode element appears at all.
            if (entity.BarCode != null && IsQualified(entity.BarCode.BarCodeValue, 12f, job))
            {
                XmlElement BarCode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, BarCode, "BarCodeValue", entity.BarCode.BarCodeValue, 50, 1, job);
                AppendString(xmlDoc, BarCode, "AssignEvenIfUsed", entity.BarCode.AssignEvenIfUsed, 50, 1, job);
                AppendString(xmlDoc, BarCode, "AllowOverride", entity.BarCode.AllowOverride, 50, 1, job);
                ItemAssemblyAdd.AppendChild(BarCode);
            }
            AppendString(xmlDoc, ItemAssemblyAdd, "IsActive", entity.IsActive, 5, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "ClassRef", entity.Class, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "ParentRef", entity.Parent, 1, job);
            AppendString(xmlDoc, ItemAssemblyAdd, "ManufacturerPartNumber", entity.ManufacturerPartNumber, 31, 12, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "UnitOfMeasureSetRef", entity.UnitOfMeasureSet, 7, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "SalesTaxCodeRef", entity.SalesTaxCode, 1, job);
            AppendString(xmlDoc, ItemAssemblyAdd, "SalesDesc", entity.SalesDescription, 4095, 1, job);
            AppendAmount(xmlDoc, ItemAssemblyAdd, "SalesPrice", entity.SalesPrice, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "IncomeAccountRef", entity.IncomeAccount, 1, job);
            AppendString(xmlDoc, ItemAssemblyAdd, "PurchaseDesc", entity.PurchaseDescription, 4095, 1, job);
            AppendAmount(xmlDoc, ItemAssemblyAdd, "PurchaseCost", entity.PurchaseCost, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "COGSAccountRef", entity.COGSAccount, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "PrefVendorRef", entity.PrefVendor, 1, job);
            AppendRef(xmlDoc, ItemAssemblyAdd, "AssetAccountRef", entity.AssetAccount, 1, job);
            AppendNumber(xmlDoc, ItemAssemblyAdd, "BuildPoint", entity.BuildPoint, 1, job);
            AppendNumber(xmlDoc, ItemAssemblyAdd, "Max", entity.Max, 1, job);
            // Quantity and cost figures are sent only on add. A modify request never carries them,
            // even when the entity has values.
            if (isAdd)
            {
                AppendNumber(xmlDoc, ItemAssemblyAdd, "QuantityOnHand", entity.QuantityOnHand, 1, job);
                AppendNumber(xmlDoc, ItemAssemblyAdd, "AverageCost", entity.AverageCost, 1, job);
                AppendNumber(xmlDoc, ItemAssemblyAdd, "QuantityOnOrder", entity.QuantityOnOrder, 1, job);
                AppendNumber(xmlDoc, ItemAssemblyAdd, "QuantityOnSalesOrder", entity.QuantityOnSalesOrder, 1, job);
            }

            // Adds one ItemInventoryAssemblyLine per list entry, after all scalar fields. A null
            // list skips this step, and an empty list adds nothing.
            if (entity.ItemInventoryAssemblyLine != null)
                entity.ItemInventoryAssemblyLine.ForEach(ItemInventory =>
                {
                    XmlElement ItemInventoryAssemblyLine = xmlDoc.CreateElement("ItemInventoryAssemblyLine");
                    AppendRef(xmlDoc, ItemInventoryAssemblyLine, "ItemInventoryRef", ItemInventory.ItemInventory, 1, job);
                    AppendNumber(xmlDoc, ItemInventoryAssemblyLine, "Quantity", ItemInventory.Quantity, 1, job);
                    ItemAssemblyAdd.AppendChild(ItemInventoryAssemblyLine);
                });

            LOG.Debug("BuildXML exit {0}", entity.Name);

            return ItemAssemblyAddRq;
        }

    }
}
