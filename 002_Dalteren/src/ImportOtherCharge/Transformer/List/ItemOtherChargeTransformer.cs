/*
 * Builds the XML request element that adds or modifies an other-charge item. The request is an add
 * when the item has no ListID and a modify otherwise, and the element names change to match. The
 * shared XMLTransformer helpers append the fields. Sales and purchase details come from
 * ItemTransformer.
 */
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using ImportService;
using ImportService.Transformer.List;
using System.Xml;
using Newtonsoft.Json;
using Dalteren.Common;

namespace ImportOtherCharge.Transformer.List
{
    class ItemOtherChargeTransformer : ImportService.Transformer.XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemOtherChargeTransformer));
        /// <summary>
        /// Returns the outer request element, which carries the requestID, with the item element
        /// nested inside it.
        /// </summary>
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            ItemOtherCharge itemOtherCharge = (ItemOtherCharge)qbEntity;
            bool isAdd = itemOtherCharge.ListID == null;
            LOG.Debug(Labels.LOG_XML_CREATING, itemOtherCharge.Name, itemOtherCharge.RequestId, isAdd);
            XmlElement parentNode = xmlDoc.CreateElement(isAdd ? "ItemOtherChargeAddRq" : "ItemOtherChargeModRq");
            parentNode.SetAttribute("requestID", itemOtherCharge.RequestId);

            XmlElement qbXMLObject = xmlDoc.CreateElement(isAdd ? "ItemOtherChargeAdd" : "ItemOtherChargeMod");
            parentNode.AppendChild(qbXMLObject);

            // ListID and EditSequence use the helper without the check, unlike the other fields,
            // and come first in the item element.
            AppendStringWoCheck(xmlDoc, qbXMLObject, "ListID", itemOtherCharge.ListID, 1, job, " ");
            AppendStringWoCheck(xmlDoc, qbXMLObject, "EditSequence", itemOtherCharge.EditSequence, 1, job, " ");
            AppendString(xmlDoc, qbXMLObject, "Name", itemOtherCharge.Name, 31, 1, job, " ");

            // The BarCode element is written only when a barcode exists and its value passes
            // IsQualified, so an empty BarCode element is never appended.
            if (itemOtherCharge.BarCode != null && IsQualified(itemOtherCharge.BarCode.BarCodeValue, 12, job, " "))
            {
                XmlElement barCode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, barCode, "BarCodeValue", itemOtherCharge.BarCode.BarCodeValue, 50, 1, job, " ");
                AppendString(xmlDoc, barCode, "AssignEvenIfUsed", itemOtherCharge.BarCode.AssignEvenIfUsed, 50, 1, job, " ");
                AppendString(xmlDoc, barCode, "AllowOverride", itemOtherCharge.BarCode.AllowOverride, 50, 1, job, " ");
                qbXMLObject.AppendChild(barCode);
            }

            AppendString(xmlDoc, qbXMLObject, "IsActive", itemOtherCharge.IsActive, 5, 1, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "ClassRef", itemOtherCharge.Class, 12, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "ParentRef", itemOtherCharge.Parent, 1, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "SalesTaxCodeRef", itemOtherCharge.SalesTaxCode, 1, job, " ");

            // SalesAndPurchase takes precedence over SalesOrPurchase when both are set. On a
            // modify, the element names take the Mod suffix.
            if (itemOtherCharge.SalesAndPurchase != null)
                qbXMLObject.AppendChild(ItemTransformer.BuildSalesAndPurchaseElement(job, xmlDoc, isAdd ? "SalesAndPurchase" : "SalesAndPurchaseMod", itemOtherCharge.SalesAndPurchase, false));
            else
                qbXMLObject.AppendChild(ItemTransformer.BuildSalesOrPurchaseElement(job, xmlDoc, isAdd ? "SalesOrPurchase" : "SalesOrPurchaseMod", itemOtherCharge.SalesOrPurchase));


            LOG.Debug(Labels.LOG_XML_CREATED, itemOtherCharge.Name);
            return parentNode;
        }
    }
}
