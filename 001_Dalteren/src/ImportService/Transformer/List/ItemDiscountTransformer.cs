/*
 * Builds the add or modify XML request for a discount item from an ItemDiscount entity. A null
 * ListID selects the Add element names, the request carries the entity's RequestId, and fields are
 * appended in a fixed order through the inherited helpers. The request element is returned without
 * being attached to the document.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService;

namespace ImportService.Transformer.List
{
    class ItemDiscountTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemDiscountTransformer));

        /// <summary>
        /// Casts qbEntity to ItemDiscount, so any other entity type throws InvalidCastException.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            
            ItemDiscount entity = (ItemDiscount)qbEntity;
            bool isAdd = (entity.ListID == null);
            LOG.Debug("BuildXML {0}, RequestID {1}, isAdd {2}", entity.Name, entity.RequestId, isAdd);
            XmlElement ItemDiscountAddRq = xmlDoc.CreateElement(isAdd ? "ItemDiscountAddRq" : "ItemDiscountModRq");
            ItemDiscountAddRq.SetAttribute("requestID", entity.RequestId);

            XmlElement ItemDiscountAdd = xmlDoc.CreateElement(isAdd ? "ItemDiscountAdd" : "ItemDiscountMod");
            ItemDiscountAddRq.AppendChild(ItemDiscountAdd);


            AppendStringWoCheck(xmlDoc, ItemDiscountAdd, "ListID", entity.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, ItemDiscountAdd, "EditSequence", entity.EditSequence, 1, job);
            AppendString(xmlDoc, ItemDiscountAdd, "Name", entity.Name, 31, 1, job);
            // The BarCode group is added only when a BarCode is present and IsQualified with 12f
            // accepts its value.
            if (entity.BarCode != null && IsQualified(entity.BarCode.BarCodeValue, 12f, job))
            {
                XmlElement BarCode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, BarCode, "BarCodeValue", entity.BarCode.BarCodeValue, 50, 1, job);
                AppendString(xmlDoc, BarCode, "AssignEvenIfUsed", entity.BarCode.AssignEvenIfUsed, 50, 1, job);
                AppendString(xmlDoc, BarCode, "AllowOverride", entity.BarCode.AllowOverride, 50, 1, job);
                ItemDiscountAdd.AppendChild(BarCode);
            }
            AppendString(xmlDoc, ItemDiscountAdd, "IsActive", entity.IsActive, 5, 1, job);
            AppendRef(xmlDoc, ItemDiscountAdd, "ClassRef", entity.Class, 12, job);
            AppendRef(xmlDoc, ItemDiscountAdd, "ParentRef", entity.Parent, 1, job);
            AppendString(xmlDoc, ItemDiscountAdd, "ItemDesc", entity.ItemDesc, 4095, 1, job);
            AppendRef(xmlDoc, ItemDiscountAdd, "SalesTaxCodeRef", entity.SalesTaxCode, 1, job);
            AppendAmount(xmlDoc, ItemDiscountAdd, "DiscountRate", entity.DiscountRate, 1, job);
            // DiscountRate is handed to AppendAmount in every case, but DiscountRatePercent is
            // added only when DiscountRate is null or empty. For example, a rate of "5.00"
            // produces no percent call, while an empty rate with a percent of "10" passes the
            // percent to AppendNumber.
            if (string.IsNullOrEmpty(entity.DiscountRate))
            {
                AppendNumber(xmlDoc, ItemDiscountAdd, "DiscountRatePercent", entity.DiscountRatePercent, 1, job);
            }
            // AccountRef follows the rate elements, so it is the last child of the Add or Mod
            // element.
            AppendRef(xmlDoc, ItemDiscountAdd, "AccountRef", entity.Account, 1, job);

            LOG.Debug("BuildXML exit {0}", entity.Name);

            return ItemDiscountAddRq;
        }
    }
}
