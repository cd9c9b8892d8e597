/*
 * Routes a generic item to a type-specific builder by its ItemType string. The class also holds
 * two shared builders for price and account blocks, which item builders such as
 * ItemServiceTransformer call. The dispatcher returns whatever the chosen builder returns. Each
 * block builder creates a detached element under a name the caller chooses, so one method serves
 * both the Add and Mod element names, and the caller appends the result.
 */
using Dalteren.PRIVERIO;
using System.Collections.Generic;
using System.Xml;

namespace ImportService.Transformer.List {
  using ImportService.Transformer.Field;
  using ImportOtherCharge.Transformer.List;
  using Dalteren.Common;

  internal class ItemTransformer : XMLTransformer {
    private static new JobLogger LOG = JobLogger.getLogger(typeof(ItemTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
      Item item = (Item)qbEntity;
      XmlElement retValue = null;

      // These are exact, case-sensitive string comparisons. Any other value, including null or
      // "service" in lower case, falls through to the other-charge builder.
      if (item.ItemType == "Inventory") {
        retValue = ItemInventoryTransformer.BuildXML(job, xmlDoc, item);
      } else if (item.ItemType == "NonInventory") {
        retValue = ItemNonInventoryTransformer.BuildXML(job, xmlDoc, item);
      } else if (item.ItemType == "Service") {
        retValue = ItemServiceTransformer.BuildXML(job, xmlDoc, item);
      } else {
        retValue = ItemOtherChargeTransformer.BuildXML(job, xmlDoc, item);
      }

      return retValue;
    }

    /// <summary>
    /// Writes Desc, Price, PricePercent and AccountRef in that order. Price and PricePercent are
    /// both handed to the helpers. Whether either one appears depends on what those helpers do with
    /// the field values.
    /// </summary>
    public static XmlElement BuildSalesOrPurchaseElement(ImportJob job,
      XmlDocument xmlDoc,
      string elementName,
      FieldSalesOrPurchase fieldSalesOrPurchase) {
      XmlElement element = xmlDoc.CreateElement(elementName);

      AppendString(xmlDoc, element, "Desc", fieldSalesOrPurchase.Description, 4095, 1, job, "");
      AppendAmount(xmlDoc, element, "Price", fieldSalesOrPurchase.Price, 1, job, "");
      AppendNumber(xmlDoc, element, "PricePercent", fieldSalesOrPurchase.PricePercent, 1, job, "");
      AppendRef(xmlDoc, element, "AccountRef", fieldSalesOrPurchase.Account, 1, job, "");
      return element;
    }

    /// <summary>
    /// Writes the sales fields, then the purchase fields, then PrefVendorRef, in a fixed order.
    /// </summary>
    public static XmlElement BuildSalesAndPurchaseElement(ImportJob job,
      XmlDocument xmlDoc,
      string elementName,
      FieldSalesAndPurchase fieldSalesAndPurchase,
      bool isAdd = false) {
      XmlElement element = xmlDoc.CreateElement(elementName);

      AppendString(xmlDoc, element, "SalesDesc", fieldSalesAndPurchase.SalesDescription, 4095, 1, job, "");
      AppendAmount(xmlDoc, element, "SalesPrice", fieldSalesAndPurchase.SalesPrice, 1, job, "");
      AppendRef(xmlDoc, element, "IncomeAccountRef", fieldSalesAndPurchase.IncomeAccount, 1, job, "");
      AppendString(xmlDoc, element, "PurchaseDesc", fieldSalesAndPurchase.PurchaseDescription, 4095, 1, job, "");
      AppendAmount(xmlDoc, element, "PurchaseCost", fieldSalesAndPurchase.PurchaseCost, 1, job, "");
      // ItemServiceTransformer may have filled this value from the item's own PurchaseTaxCode just
      // before this call.
      AppendRef(xmlDoc, element, "PurchaseTaxCodeRef", fieldSalesAndPurchase.PurchaseTaxCode, 1, job, "");
      AppendRef(xmlDoc, element, "ExpenseAccountRef", fieldSalesAndPurchase.ExpenseAccount, 1, job, "");
      AppendRef(xmlDoc, element, "PrefVendorRef", fieldSalesAndPurchase.PrefVendor, 1, job, "");
      return element;
    }
  }
}
