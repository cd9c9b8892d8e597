/*
 * Builds the request element for one service item, as an add request when the entity has no ListID
 * and as a modify request otherwise. The outer request element wraps one inner element, which the
 * field helpers inherited from XMLTransformer fill in a fixed child order. A bar code block
 * appears only when its value passes IsQualified. A purchase tax code is copied into the
 * sales-and-purchase data before ItemTransformer builds that block. The returned element is not
 * yet attached to xmlDoc, so the caller must place it.
 */
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using System.Xml;

namespace ImportService.Transformer.List {
internal class ItemServiceTransformer : XMLTransformer {
    /// <summary>
    /// The `new` modifier hides the inherited logger field, so messages from this class go through
    /// a logger obtained for this type.
    /// </summary>
    private static new JobLogger LOG = JobLogger.getLogger(typeof(ItemServiceTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc,
        QBEntity qbEntity) {
      ItemService thisItem = (ItemService)qbEntity;
      // Only a null ListID selects the Add names. Any non-null value selects the Mod names, even
      // an empty string.
      bool isAdd = (thisItem.ListID == null);

      LOG.Debug("build AddressInfo for {0}, id: {1}, isAdd: {2}", thisItem.Name, thisItem.RequestId, isAdd);

      XmlElement retValue = xmlDoc.CreateElement(isAdd ? "ItemServiceAddRq" : "ItemServiceModRq");
      retValue.SetAttribute("requestID", thisItem.RequestId);

      XmlElement element = xmlDoc.CreateElement(isAdd ? "ItemServiceAdd" : "ItemServiceMod");
      retValue.AppendChild(element);

      // On an add, ListID is null here. ListID and EditSequence go first and use the variant
      // without checks.
      AppendStringWoCheck(xmlDoc, element, "ListID", thisItem.ListID, 1, job, "");
      AppendStringWoCheck(xmlDoc, element, "EditSequence", thisItem.EditSequence, 1, job, "");
      AppendString(xmlDoc, element, "Name", thisItem.Name, 31, 1, job, "");

      // The null test short-circuits, so BarCodeValue is never read from a missing BarCode.
      if (thisItem.BarCode != null
          && IsQualified(thisItem.BarCode.BarCodeValue, 12f, job, "")
      ) {
        XmlElement subElement = xmlDoc.CreateElement("BarCode");
        AppendString(xmlDoc, subElement, "BarCodeValue", thisItem.BarCode.BarCodeValue, 50, 1, job, "");
        AppendString(xmlDoc, subElement, "AssignEvenIfUsed", thisItem.BarCode.AssignEvenIfUsed, 50, 1, job, "");
        AppendString(xmlDoc, subElement, "AllowOverride", thisItem.BarCode.AllowOverride, 50, 1, job, "");
        element.AppendChild(subElement);
      }
      AppendString(xmlDoc, element, "IsActive", thisItem.IsActive, 5, 1, job, "");
      AppendRef(xmlDoc, element, "ClassRef", thisItem.Class, 1, job, "");
      AppendRef(xmlDoc, element, "ParentRef", thisItem.Parent, 1, job, "");
      AppendRef(xmlDoc, element, "UnitOfMeasureSetRef", thisItem.UnitOfMeasureSet, 7, job, "");
      AppendRef(xmlDoc, element, "SalesTaxCodeRef", thisItem.SalesTaxCode, 1, job, "");

      // The copy changes the caller's entity. It happens only when both values exist, so with only
      // SalesOrPurchase set, PurchaseTaxCode is not emitted.
      if (thisItem.PurchaseTaxCode != null
          && thisItem.SalesAndPurchase != null
      ) {
        thisItem.SalesAndPurchase.PurchaseTaxCode = thisItem.PurchaseTaxCode;
      }

      // SalesAndPurchase takes precedence over SalesOrPurchase. If both are null, neither block is
      // written. For example, a modify with both set emits only SalesAndPurchaseMod.
      if (thisItem.SalesAndPurchase != null) {
        element.AppendChild(ItemTransformer.BuildSalesAndPurchaseElement(job, xmlDoc, isAdd ? "SalesAndPurchase" : "SalesAndPurchaseMod", thisItem.SalesAndPurchase));
      } else if (thisItem.SalesOrPurchase != null) {
        element.AppendChild(ItemTransformer.BuildSalesOrPurchaseElement(job, xmlDoc, isAdd ? "SalesOrPurchase" : "SalesOrPurchaseMod", thisItem.SalesOrPurchase));
      }

      LOG.Debug("create AddressInfo element for {0} done", thisItem.Name);
      return retValue;
    }
  }
}
