using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    class ItemSalesTaxGroupTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxGroupTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException for any other entity type, so only
            // ItemSalesTaxGroup entities may be passed.
            ItemSalesTaxGroup Entity = (ItemSalesTaxGroup)qbEntity;
            
            bool isAdd = (Entity.ListID == null);
            
            LOG.Debug("Building XML element for {0} {1} {2}", Entity.Name, Entity.RequestId, isAdd);
            XmlElement requestElement = xmlDoc.CreateElement(isAdd ? "ItemSalesTaxGroupAddRq" : "ItemSalesTaxGroupModRq");
            requestElement.SetAttribute("requestID", Entity.RequestId);
            XmlElement elemEntity;

            elemEntity = elemEntity = xmlDoc.CreateElement(isAdd ? "ItemSalesTaxGroupAdd" : "ItemSalesTaxGroupMod");
            requestElement.AppendChild(elemEntity);

            AppendStringWoCheck(xmlDoc, elemEntity, "ListID", Entity.ListID, 1, job, Constants.STR_NA);
            AppendStringWoCheck(xmlDoc, elemEntity, "EditSequence", Entity.EditSequence, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "Name", Entity.Name, 31, 1, job, Constants.STR_NA);

            // The BarCode block appears only when a barcode exists and IsQualified accepts its
            // value. Otherwise the element is omitted entirely.
            if (Entity.BarCode != null && IsQualified(Entity.BarCode.BarCodeValue, 12, job, Constants.STR_NA))
            {
                XmlElement elemBarcode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, elemBarcode, "BarCodeValue", Entity.BarCode.BarCodeValue, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AssignEvenIfUsed", Entity.BarCode.AssignEvenIfUsed, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AllowOverride", Entity.BarCode.AllowOverride, 50, 1, job, Constants.STR_NA);

                elemEntity.AppendChild(elemBarcode);
            }

            AppendString(xmlDoc, elemEntity, "IsActive", Entity.IsActive, 5, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "ItemDesc", Entity.ItemDescription, 4095, 1, job, Constants.STR_NA);
            // A null member list emits no ItemSalesTaxRef, and an empty list does the same. For a
            // list of three taxes, three ItemSalesTaxRef children follow ItemDesc in list order.
            if (Entity.ItemSalesTax != null)
            {
                Entity.ItemSalesTax.ForEach(salesTax =>
                {
                    XmlElement salesTaxRef = xmlDoc.CreateElement("ItemSalesTaxRef");
                    // Only the member's ListID is written. Its other fields are not read here.
                    AppendStringWoCheck(xmlDoc, salesTaxRef, "ListID", salesTax.ListID, 1, job, Constants.STR_NA);
                    elemEntity.AppendChild(salesTaxRef);
                }
                );
            }         
            LOG.Debug("Done with {0}", Entity.Name);

            return requestElement;
        }
    }
}
