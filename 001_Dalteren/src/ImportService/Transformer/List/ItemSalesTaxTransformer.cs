using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    class ItemSalesTaxTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException for any other entity type, so only ItemSalesTax
            // entities may be passed.
            ItemSalesTax Entity = (ItemSalesTax)qbEntity;
            
            // A null ListID gives ItemSalesTaxAddRq with ItemSalesTaxAdd, and any non-null ListID
            // gives the ItemSalesTaxModRq and ItemSalesTaxMod pair.
            bool isAdd = (Entity.ListID == null);
            
            LOG.Debug("Building XML element for {0} {1} {2}", Entity.Name, Entity.RequestId, isAdd);
            XmlElement requestElement = xmlDoc.CreateElement(isAdd ? "ItemSalesTaxAddRq" : "ItemSalesTaxModRq");
            requestElement.SetAttribute("requestID", Entity.RequestId);
            XmlElement elemEntity = xmlDoc.CreateElement(isAdd ? "ItemSalesTaxAdd" : "ItemSalesTaxMod");
            requestElement.AppendChild(elemEntity);

            AppendStringWoCheck(xmlDoc, elemEntity, "ListID", Entity.ListID, 1, job, Constants.STR_NA);
            AppendStringWoCheck(xmlDoc, elemEntity, "EditSequence", Entity.EditSequence, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "Name", Entity.Name, 31, 1, job, Constants.STR_NA);

            // The BarCode element is built only when a barcode exists and IsQualified accepts its
            // value for this job.
            if (Entity.BarCode != null && IsQualified(Entity.BarCode.BarCodeValue, 12, job, Constants.STR_NA))
            {
                XmlElement elemBarcode = xmlDoc.CreateElement("BarCode");
                AppendString(xmlDoc, elemBarcode, "BarCodeValue", Entity.BarCode.BarCodeValue, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AssignEvenIfUsed", Entity.BarCode.AssignEvenIfUsed, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AllowOverride", Entity.BarCode.AllowOverride, 50, 1, job, Constants.STR_NA);

                elemEntity.AppendChild(elemBarcode);
            }

            AppendString(xmlDoc, elemEntity, "IsActive", Entity.IsActive, 5, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "ClassRef", Entity.Class, 12, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "ItemDesc", Entity.ItemDescription, 4095, 1, job, Constants.STR_NA);
            // TaxRate goes through the numeric helper rather than the string one. It is the only
            // numeric field in this request.
            AppendNumber(xmlDoc, elemEntity, "TaxRate", Entity.TaxRate, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "TaxVendorRef", Entity.TaxVendor, 1, job, Constants.STR_NA);

            LOG.Debug("Done with {0}", Entity.Name);

            return requestElement;
        }
    }
}
