using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.List
{
    class ItemPaymentTransformer : XMLTransformer
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemPaymentTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Throws InvalidCastException if a different entity type arrives, so callers must
            // route only ItemPayment entities here.
            ItemPayment Entity = (ItemPayment)qbEntity;
            
            // A null ListID means a new record and gives ItemPaymentAddRq with ItemPaymentAdd. A
            // non-null ListID gives ItemPaymentModRq with ItemPaymentMod.
            bool isAdd = (Entity.ListID == null);
            
            LOG.Debug("Building XML element for {0} {1} {2}", Entity.Name, Entity.RequestId, isAdd);
            XmlElement requestElement = xmlDoc.CreateElement(isAdd ? "ItemPaymentAddRq" : "ItemPaymentModRq");
            requestElement.SetAttribute("requestID", Entity.RequestId);
            XmlElement elemEntity = xmlDoc.CreateElement(isAdd ? "ItemPaymentAdd" : "ItemPaymentMod");
            requestElement.AppendChild(elemEntity);

            AppendStringWoCheck(xmlDoc, elemEntity, "ListID", Entity.ListID, 1, job, Constants.STR_NA);
            AppendStringWoCheck(xmlDoc, elemEntity, "EditSequence", Entity.EditSequence, 1, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "Name", Entity.Name, 31, 1, job, Constants.STR_NA);

            // The BarCode element is added only when a barcode exists and IsQualified accepts its
            // value. A null BarCode skips the block without reading its fields.
            if (Entity.BarCode != null && IsQualified(Entity.BarCode.BarCodeValue, 12, job, Constants.STR_NA))
            {
                XmlElement elemBarcode = xmlDoc.CreateElement("BarCode");

                AppendString(xmlDoc, elemBarcode, "BarCodeValue", Entity.BarCode.BarCodeValue, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AssignEvenIfUsed", Entity.BarCode.AssignEvenIfUsed, 50, 1, job, Constants.STR_NA);
                AppendString(xmlDoc, elemBarcode, "AllowOverride", Entity.BarCode.AllowOverride, 50, 1, job, Constants.STR_NA);

                elemEntity.AppendChild(elemBarcode);
            }

            // The remaining fields follow the barcode in this fixed order, so reordering these
            // calls changes the child order of the output.
            AppendString(xmlDoc, elemEntity, "IsActive", Entity.IsActive, 5, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "ClassRef", Entity.Class, 12, job, Constants.STR_NA);
            AppendString(xmlDoc, elemEntity, "ItemDesc", Entity.ItemDesc, 4095, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "DepositToAccountRef", Entity.DepositToAccount, 1, job, Constants.STR_NA);
            AppendRef(xmlDoc, elemEntity, "PaymentMethodRef", Entity.PaymentMethod, 1, job, Constants.STR_NA);

            LOG.Debug("Done with {0}", Entity.Name);

            return requestElement;
        }
    }
}
