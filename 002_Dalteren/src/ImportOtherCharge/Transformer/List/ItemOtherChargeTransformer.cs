using System.Collections.Generic;
using Dalteren.PRIVERIO;
using ImportService;
using ImportService.Transformer.List;
using System.Xml;
using Newtonsoft.Json;
using Dalteren.Common;

namespace ImportOtherCharge.Transformer.List
{
    /// <summary>
    /// Builds one add or modify request element for an other-charge item and returns it unattached,
    /// so the caller decides where it goes.
    /// </summary>
    class ItemOtherChargeTransformer : ImportService.Transformer.XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemOtherChargeTransformer));
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            ItemOtherCharge obj = (ItemOtherCharge)qbEntity;
            // A record with no ListID is treated as new and gets an add request; any ListID, even
            // an empty string, turns it into a modify request.
            bool boolIsAdd = obj.ListID == null ? true : false;
            LOG.Debug(Labels.LOG_XML_CREATING, obj.Name, obj.RequestId, boolIsAdd);
            XmlElement parentNode = xmlDoc.CreateElement(boolIsAdd ? "ItemOtherChargeAddRq" : "ItemOtherChargeModRq");
            parentNode.SetAttribute("requestID", obj.RequestId);

            XmlElement qbXMLObject = xmlDoc.CreateElement(boolIsAdd ? "ItemOtherChargeAdd" : "ItemOtherChargeMod");
            parentNode.AppendChild(qbXMLObject);

            // ListID and EditSequence are appended without the qualification check used for Name,
            // so only a modify request carries them.
            AppendStringWoCheck(xmlDoc, qbXMLObject, "ListID", obj.ListID, 1, job, " ");
            AppendStringWoCheck(xmlDoc, qbXMLObject, "EditSequence", obj.EditSequence, 1, job, " ");
            AppendString(xmlDoc, qbXMLObject, "Name", obj.Name, 31, 1, job, " ");

            // The bar code block is written only when a bar code object exists and its value
            // passes the qualification check, otherwise the whole element is left out.
            if (obj.BarCode != null && IsQualified(obj.BarCode.BarCodeValue, 12, job, " "))
            {
                XmlElement barCode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, barCode, "BarCodeValue", obj.BarCode.BarCodeValue, 50, 1, job, " ");
                AppendString(xmlDoc, barCode, "AssignEvenIfUsed", obj.BarCode.AssignEvenIfUsed, 50, 1, job, " ");
                AppendString(xmlDoc, barCode, "AllowOverride", obj.BarCode.AllowOverride, 50, 1, job, " ");
                qbXMLObject.AppendChild(barCode);
            }

            AppendString(xmlDoc, qbXMLObject, "IsActive", obj.IsActive, 5, 1, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "ClassRef", obj.Class, 12, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "ParentRef", obj.Parent, 1, job, " ");
            AppendRef(xmlDoc, qbXMLObject, "SalesTaxCodeRef", obj.SalesTaxCode, 1, job, " ");

            // Sales-and-purchase details take priority; without them the sales-or-purchase element
            // is always appended, whatever SalesOrPurchase holds.
            if (obj.SalesAndPurchase != null)
                qbXMLObject.AppendChild(ItemTransformer.BuildSalesAndPurchaseElement(job, xmlDoc, boolIsAdd ? "SalesAndPurchase" : "SalesAndPurchaseMod", obj.SalesAndPurchase, false));
            else
                qbXMLObject.AppendChild(ItemTransformer.BuildSalesOrPurchaseElement(job, xmlDoc, boolIsAdd ? "SalesOrPurchase" : "SalesOrPurchaseMod", obj.SalesOrPurchase));


            LOG.Debug(Labels.LOG_XML_CREATED, obj.Name);
            return parentNode;
        }
    }
}
