/*
 * Builds the request element that adds or modifies an other-charge item. A missing ListID selects
 * the add form; otherwise the modify form is built. Fields are appended in the order written, with
 * the bar code only when present and qualified, followed by exactly one sales block.
 */
using ImportService;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using ImportService.Controller;
using ImportService.Transformer;
using ImportService.Transformer.List;

namespace ImportOtherCharge.Transformer.List
{
    class ItemOtherChargeTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemOtherChargeTransformer));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Throws InvalidCastException if the entity passed in is not an ItemOtherCharge.
            var itemOtherCharge = (ItemOtherCharge)qbEntity;

            // A null ListID gives ItemOtherChargeAddRq wrapping ItemOtherChargeAdd; any other
            // value gives the Mod pair. The same flag picks the sales block names further down.
            var isAdd = (itemOtherCharge.ListID == null);

            LOG.Debug("Building {0} XML, Request Id {1}, IsAdd {2}", itemOtherCharge.Name, itemOtherCharge.RequestId, isAdd);

            XmlElement qbXML = xmlDoc.CreateElement(isAdd ? "ItemOtherChargeAddRq" : "ItemOtherChargeModRq");
            qbXML.SetAttribute(QBConstants.REQUESTID, itemOtherCharge.RequestId);

            var itemSaleDetails = xmlDoc.CreateElement(isAdd ? "ItemOtherChargeAdd" : "ItemOtherChargeMod");
            qbXML.AppendChild(itemSaleDetails);
            AppendStringWoCheck(xmlDoc, itemSaleDetails, "ListID", itemOtherCharge.ListID, 1, job, SKIP_WARN);
            AppendStringWoCheck(xmlDoc, itemSaleDetails, "EditSequence", itemOtherCharge.EditSequence, 1, job, SKIP_WARN);
            AppendString(xmlDoc, itemSaleDetails, "Name", itemOtherCharge.Name, 31, 1, job, SKIP_WARN);

            // If BarCode is null or its value fails IsQualified, no BarCode element is written at
            // all.
            if (itemOtherCharge.BarCode != null && IsQualified(itemOtherCharge.BarCode.BarCodeValue, 12, job, SKIP_WARN))
            {
                var barCode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, barCode, "BarCodeValue", itemOtherCharge.BarCode.BarCodeValue, 50, 1, job, SKIP_WARN);
                AppendString(xmlDoc, barCode, "AssignEvenIfUsed", itemOtherCharge.BarCode.AssignEvenIfUsed, 50, 1, job, SKIP_WARN);
                AppendString(xmlDoc, barCode, "AllowOverride", itemOtherCharge.BarCode.AllowOverride, 50, 1, job, SKIP_WARN);
                itemSaleDetails.AppendChild(barCode);
            }


            AppendString(xmlDoc, itemSaleDetails, "IsActive", itemOtherCharge.IsActive, 5, 1, job, SKIP_WARN);
            AppendRef(xmlDoc, itemSaleDetails, "ClassRef", itemOtherCharge.Class, 12, job, SKIP_WARN);
            AppendRef(xmlDoc, itemSaleDetails, "ParentRef", itemOtherCharge.Parent, 1, job, SKIP_WARN);
            AppendRef(xmlDoc, itemSaleDetails, "SalesTaxCodeRef", itemOtherCharge.SalesTaxCode, 1, job, SKIP_WARN);


            // SalesAndPurchase wins when set, and SalesOrPurchase is used otherwise, so only one
            // block appears; in modify mode both names take the Mod suffix.
            if (itemOtherCharge.SalesAndPurchase != null)
            {
                itemSaleDetails.AppendChild(ItemTransformer.BuildSalesAndPurchaseElement(
                    job, xmlDoc, isAdd ? "SalesAndPurchase" : "SalesAndPurchaseMod",
                    itemOtherCharge.SalesAndPurchase, false));

            }
            else
            {
                itemSaleDetails.AppendChild(ItemTransformer.BuildSalesOrPurchaseElement(
                    job, xmlDoc, isAdd ? "SalesOrPurchase" : "SalesOrPurchaseMod",
                    itemOtherCharge.SalesOrPurchase));

            }


            LOG.Debug("Build {0} XML successfully", itemOtherCharge.Name);

            // The returned element is created by xmlDoc but not attached to it; the caller must
            // insert it.
            return qbXML;

        }
    }
}
