/*
 * Builds an add or modify request for a price level, with the choice made by whether ListID is
 * null. It writes the scalar fields first, then one PriceLevelPerItem child per list entry in list
 * order, then CurrencyRef last. Each per-item child carries either a custom price or an adjustment
 * pair, never both.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;
using System.Xml;
using ImportService.Transformer.Field;
using Dalteren.Common;

namespace ImportService.Transformer.List {
  internal class PriceLevelTransformer : XMLTransformer {
    private static new JobLogger LOG = JobLogger.getLogger(typeof(PriceLevelTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc,
        QBEntity qbEntity) {
      PriceLevel thisPriceLevel = (PriceLevel)qbEntity;
      bool isAdd = (thisPriceLevel.ListID == null);

      LOG.Debug("build AddressInfo for {0}, id: {1}, isAdd: {2}", thisPriceLevel.Name, thisPriceLevel.RequestId, isAdd);

      XmlElement retValue = xmlDoc.CreateElement(isAdd ? "PriceLevelAddRq" : "PriceLevelModRq");
      retValue.SetAttribute("requestID", thisPriceLevel.RequestId);
      // Despite its name, this variable holds the PriceLevelMod element when modifying.
      XmlElement PriceLevelAdd = xmlDoc.CreateElement(isAdd ? "PriceLevelAdd" : "PriceLevelMod");
      retValue.AppendChild(PriceLevelAdd);

      AppendStringWoCheck(xmlDoc, PriceLevelAdd, "ListID", thisPriceLevel.ListID, 1, job, "");
      AppendStringWoCheck(xmlDoc, PriceLevelAdd, "EditSequence", thisPriceLevel.EditSequence, 1, job, "");
      AppendString(xmlDoc, PriceLevelAdd, "Name", thisPriceLevel.Name, 31, 1, job, "");
      AppendString(xmlDoc, PriceLevelAdd, "IsActive", thisPriceLevel.IsActive, 5, 1, job, "");
      AppendNumber(xmlDoc, PriceLevelAdd, "PriceLevelFixedPercentage", thisPriceLevel.PriceLevelFixedPercentage, 1, job, "");

      // The null-conditional operator makes a null list write no entries, the same as an empty
      // list. The delegate captures PriceLevelAdd and appends to it directly.
      thisPriceLevel.PriceLevelPerItem?.ForEach(delegate (PriceLevelPerItem priceLevelPerItem) {
        XmlElement element = xmlDoc.CreateElement("PriceLevelPerItem");
        AppendRef(xmlDoc, element, "ItemRef", priceLevelPerItem.Item, 1, job, "");
        // A non-empty CustomPrice wins. For example, CustomPrice "12.50" yields ItemRef and
        // CustomPrice. An empty CustomPrice with AdjustPercentage "10" yields ItemRef,
        // AdjustPercentage and AdjustRelativeTo.
        if (!string.IsNullOrEmpty(priceLevelPerItem.CustomPrice)) {
          AppendAmount(xmlDoc, element, "CustomPrice", priceLevelPerItem.CustomPrice, 1, job, "");
        } else {
          AppendNumber(xmlDoc, element, "AdjustPercentage", priceLevelPerItem.AdjustPercentage, 1, job, "");
          AppendString(xmlDoc, element, "AdjustRelativeTo", priceLevelPerItem.AdjustRelativeTo, 25, 1, job, "");
        }
        PriceLevelAdd.AppendChild(element);
      });

      // CurrencyRef is appended after the loop, so it follows every PriceLevelPerItem child.
      AppendRef(xmlDoc, PriceLevelAdd, "CurrencyRef", thisPriceLevel.Currency, 1, job, "");

      LOG.Debug("create AddressInfo element for {0} done", thisPriceLevel.Name);
      return retValue;
    }
  }
}
