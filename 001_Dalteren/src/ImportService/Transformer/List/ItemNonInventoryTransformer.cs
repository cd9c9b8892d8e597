/*
 * Turns one non-inventory item entity into a request element: an add request when the entity has
 * no ListID, a modify request otherwise. The request wraps one entity element, and the inherited
 * XMLTransformer helpers append its children in call order. It can also hold an optional BarCode
 * block and one pricing block built by ItemTransformer. The element is created by xmlDoc but is
 * not inserted into it, so the caller must attach the returned request.
 */
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    class ItemNonInventoryTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemNonInventoryTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if a different entity type is passed, so only
            // ItemNonInventory entities may be routed here.
            ItemNonInventory Entity = (ItemNonInventory)qbEntity;
            
            // A null ListID marks a new record. For example, a null ListID gives
            // ItemNonInventoryAddRq wrapping ItemNonInventoryAdd, and any non-null ListID gives
            // the ItemNonInventoryModRq and ItemNonInventoryMod pair.
            bool isAdd = (Entity.ListID == null);
            
            LOG.Debug("Building XML element for {0} {1} {2}", Entity.Name, Entity.RequestId, isAdd);
            XmlElement requestElement = xmlDoc.CreateElement(isAdd ? "ItemNonInventoryAddRq" : "ItemNonInventoryModRq");
            requestElement.SetAttribute("requestID", Entity.RequestId);
            XmlElement elemEntity = xmlDoc.CreateElement(isAdd ? "ItemNonInventoryAdd" : "ItemNonInventoryMod");
            requestElement.AppendChild(elemEntity);

            AppendStringWoCheck(xmlDoc, elemEntity, "ListID", Entity.ListID, 1, job, Constants.STR_NA);
            AppendStringWoCheck(xmlDoc, elemEntity, "EditSequence", Entity.EditSequence, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "Name", Entity.Name, 31, 1, job, Constants.STR_NA);

            // The BarCode block is built only when the entity has a barcode and IsQualified
            // accepts its value for this job. Otherwise no BarCode element appears at all.
            if (Entity.BarCode != null && IsQualified(Entity.BarCode.BarCodeValue, 12, job, Constants.STR_NA))
            {
                XmlElement elemBarcode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, elemBarcode, "BarCodeValue", Entity.BarCode.BarCodeValue, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AssignEvenIfUsed", Entity.BarCode.AssignEvenIfUsed, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AllowOverride", Entity.BarCode.AllowOverride, 50, 1, job, Constants.STR_NA);

                elemEntity.AppendChild(elemBarcode);
            }

            AppendString(xmlDoc, elemEntity, "IsActive", Entity.IsActive, 5, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "ParentRef", Entity.Parent, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "ClassRef", Entity.Class, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "ManufacturerPartNumber", Entity.ManufacturerPartNumber, 31, 7, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "UnitOfMeasureSetRef", Entity.UnitOfMeasureSet, 7, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "SalesTaxCodeRef", Entity.SalesTaxCode, 1, job, Constants.STR_NA);

            if (Entity.PurchaseTaxCode != null && Entity.SalesAndPurchase != null)
            {
                // Copies the item-level purchase tax code into the SalesAndPurchase object so that
                // the shared builder below emits it. This changes the entity itself, happens only
                // when both values are present, and must stay before the build call.
                Entity.SalesAndPurchase.PurchaseTaxCode = Entity.PurchaseTaxCode;
            } 

            // Exactly one pricing block is appended. SalesAndPurchase is used when set, otherwise
            // SalesOrPurchase is passed as it is. Either element name switches to its Mod form on
            // updates.
            if (Entity.SalesAndPurchase != null)
            {
                elemEntity.AppendChild(ItemTransformer.BuildSalesAndPurchaseElement(job, xmlDoc, isAdd ? "SalesAndPurchase" : "SalesAndPurchaseMod",  Entity.SalesAndPurchase, false));
            } else
            {
                elemEntity.AppendChild(ItemTransformer.BuildSalesOrPurchaseElement(job, xmlDoc, isAdd ? "SalesOrPurchase" : "SalesOrPurchaseMod", Entity.SalesOrPurchase));
            }
              

            LOG.Debug("Done with {0}", Entity.Name);

            return requestElement;
        }
    }
}
