/*
 * Turns an ItemFixedAsset entity into the XML element for one request, and picks an add or a
 * modify request from whether the entity already has a ListID. BuildXML casts the incoming
 * QBEntity and builds an outer request element tagged with the entity's RequestId. It then builds
 * an inner element that takes each field through helper methods inherited from XMLTransformer. The
 * optional bar code and sales info groups become nested child elements only when their source
 * objects exist. The caller gets back the outer element and must attach it to the document itself,
 * because CreateElement alone does not insert a node.
 */
using System.Collections.Generic;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;

namespace ImportService.Transformer.List
{
    class ItemFixedAssetTransformer : XMLTransformer
    {
        /// <summary>
        /// One logger is shared by every call of this class; it records the start and the end of
        /// each build at debug level.
        /// </summary>
        readonly static JobLogger LOG = JobLogger.getLogger(typeof(ItemFixedAssetTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException for an entity of any other type, so callers
            // must send only fixed assets here.
            ItemFixedAsset fixedAsset = (ItemFixedAsset)qbEntity;

            // A null ListID marks an asset not yet known and gives an add request; any other
            // value, even an empty string, gives a modify request. For example, a null ListID
            // chooses ItemFixedAssetAddRq and ItemFixedAssetAdd, while a set ListID chooses
            // ItemFixedAssetModRq and ItemFixedAssetMod.
            bool isCreate = fixedAsset.ListID == null;
            LOG.Debug("Build item fixed asset({0}, reqid={1}, create={2})", fixedAsset.Name, fixedAsset.RequestId, isCreate);

            XmlElement itemFixedAssetRet = xmlDoc.CreateElement(isCreate ? QBConst.ItemFixedAssetAddRq : QBConst.ItemFixedAssetModRq);
            itemFixedAssetRet.SetAttribute(QBConst.RequestID, fixedAsset.RequestId);

            // Every field value goes into this inner element, which sits inside the outer request
            // element rather than directly in the document.
            XmlElement itemFixedAssetAdd = xmlDoc.CreateElement(isCreate ? QBConst.ItemFixedAssetAdd : QBConst.ItemFixedAssetMod);
            itemFixedAssetRet.AppendChild(itemFixedAssetAdd);
            // ListID and EditSequence go through the unchecked variant; on a create, ListID is
            // null at this point.
            AppendStringWoCheck(xmlDoc, itemFixedAssetAdd, QBConst.ListID, fixedAsset.ListID, 1, job);
            AppendStringWoCheck(xmlDoc, itemFixedAssetAdd, QBConst.EditSequence, fixedAsset.EditSequence, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.Name, fixedAsset.Name, 31, 1, job);

            // The BarCode element is built only when a bar code object exists and IsQualified
            // accepts its value; otherwise no BarCode element is written. Because &&
            // short-circuits, a null BarCode never reaches the property access on the right.
            if (fixedAsset.BarCode != null && IsQualified(fixedAsset.BarCode.BarCodeValue, 12, job))
            {
                var tag = xmlDoc.CreateElement(QBConst.BarCode);
                AppendString(xmlDoc, tag, QBConst.BarCodeValue, fixedAsset.BarCode.BarCodeValue, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AssignEvenIfUsed, fixedAsset.BarCode.AssignEvenIfUsed, 50, 1, job);
                AppendString(xmlDoc, tag, QBConst.AllowOverride, fixedAsset.BarCode.AllowOverride, 50, 1, job);
                // The bar code element is attached after the ListID, EditSequence and Name calls,
                // so it follows whatever those calls add.
                itemFixedAssetAdd.AppendChild(tag);
            }

            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.IsActive, fixedAsset.IsActive, 5, 2, job);
            AppendRef(xmlDoc, itemFixedAssetAdd, QBConst.ClassRef, fixedAsset.Class, 12, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.AcquiredAs, fixedAsset.AcquiredAs, 10, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.PurchaseDesc, fixedAsset.PurchaseDesc, 50, 1, job);
            AppendDate(xmlDoc, itemFixedAssetAdd, QBConst.PurchaseDate, fixedAsset.PurchaseDate, 1, job);
            AppendAmount(xmlDoc, itemFixedAssetAdd, QBConst.PurchaseCost, fixedAsset.PurchaseCost, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.VendorOrPayeeName, fixedAsset.VendorOrPayeeName, 50, 1, job);
            AppendRef(xmlDoc, itemFixedAssetAdd, QBConst.AssetAccountRef, fixedAsset.AssetAccount, 12, job);

            if (fixedAsset.FixedAssetSalesInfo != null)
            {
                // The sales info element name also follows isCreate, so a modify request gets
                // FixedAssetSalesInfoMod; when FixedAssetSalesInfo is null the whole group is left
                // out.
                var subItemFixedAssetAdd = xmlDoc.CreateElement(isCreate ? QBConst.FixedAssetSalesInfo : QBConst.FixedAssetSalesInfoMod);
                AppendString(xmlDoc, subItemFixedAssetAdd, QBConst.SalesDesc, fixedAsset.FixedAssetSalesInfo.SalesDesc, 50, 1, job);
                AppendDate(xmlDoc, subItemFixedAssetAdd, QBConst.SalesDate, fixedAsset.FixedAssetSalesInfo.SalesDate, 1, job);
                AppendAmount(xmlDoc, subItemFixedAssetAdd, QBConst.SalesPrice, fixedAsset.FixedAssetSalesInfo.SalesPrice, 1, job);
                AppendAmount(xmlDoc, subItemFixedAssetAdd, QBConst.SalesExpense, fixedAsset.FixedAssetSalesInfo.SalesExpense, 1, job);
                itemFixedAssetAdd.AppendChild(subItemFixedAssetAdd);
            }

            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.AssetDescription, fixedAsset.AssetDescription, 50, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.Location, fixedAsset.Location, 50, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.PONumber, fixedAsset.PONumber, 30, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.SerialNumber, fixedAsset.SerialNumber, 30, 1, job);
            AppendDate(xmlDoc, itemFixedAssetAdd, QBConst.WarrantyExpiryDate, fixedAsset.WarrantyExpiryDate, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.Notes, fixedAsset.Notes, 4095, 1, job);
            AppendString(xmlDoc, itemFixedAssetAdd, QBConst.AssetNumber, fixedAsset.AssetNumber, 10, 1, job);
            AppendAmount(xmlDoc, itemFixedAssetAdd, QBConst.CostBasis, fixedAsset.CostBasis, 1, job);
            AppendAmount(xmlDoc, itemFixedAssetAdd, QBConst.YearEndAccumulatedDepreciation, fixedAsset.YearEndAccumulatedDepreciation, 1, job);
            AppendAmount(xmlDoc, itemFixedAssetAdd, QBConst.YearEndBookValue, fixedAsset.YearEndBookValue, 1, job);

            LOG.Debug("Built item fixed asset({0})", fixedAsset.Name);

            // Only the outer element is returned; the inner element and its children travel inside
            // it.
            return itemFixedAssetRet;
        }
    }
}
