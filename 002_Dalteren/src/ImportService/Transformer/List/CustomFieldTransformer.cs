using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace ImportService.Transformer.List
{
    public class CustomFieldTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CustomFieldTransformer));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // Builds a request that sets one custom field value; the cast fails for any entity
            // that is not a CustomField.
            CustomField customField = (CustomField)qbEntity;
            // isAdd is fixed at false, so this method always builds a DataExtMod request.
            Boolean isAdd = false;
            // The log text says "Customers", but it records a custom field.
            LOG.Debug("----- Customers found: [{0}] RequestId: {1} IsAdd: {2}", customField.Name, customField.RequestId, isAdd);
            XmlElement dataExtRoot = xmlDoc.CreateElement(isAdd ? QBEntity.TAG_DATA_EXT_ADD_RQ : QBEntity.TAG_DATA_EXT_MOD_RQ);
            dataExtRoot.SetAttribute(QBEntity.TAG_REQUEST_ID, customField.RequestId);
            XmlElement DataExt = xmlDoc.CreateElement(isAdd ? QBEntity.TAG_DATA_EXT_ADD : QBEntity.TAG_DATA_EXT_MOD);
            dataExtRoot.AppendChild(DataExt);
            //--------------------------------------------------------------------------------------------------
            // <DataExt>
            // OwnerID
            AppendStringWoCheck(xmlDoc, DataExt, QBEntity.TAG_OWNER_ID, QBEntity.OWNER_GUID, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // DataExtName
            AppendString(xmlDoc, DataExt, QBEntity.TAG_DATA_EXT_NAME, customField.Name, 31, 1, job, QBEntity.TAG_CUSTOMER_MOD);

            /* 
             *The following AssignToObject values are 
             * supported: Bill, PO, TimeTrackingAssignee, BillingRate, Estimate, SalesOrder, SalesReceipt,
             * TimeTrackingCustomer, PayStub, EmployeeEarnings, JobType, Item, ItemGroup, or WorkCompensation.
            */
            if (EntityMetaData.GetEntityType(job.JobContext.Entity) == EntityMetaData.ENTITY_TYPE_TRANSACTION)
            {
                // For transaction entities, the entity name itself is written as the assign-to
                // object.
                AppendStringWoCheck(xmlDoc, DataExt, QBEntity.TAG_DATA_EXT_ASSIGN_TO_OBJ, job.JobContext.Entity.ToString(), 1, job, QBEntity.TAG_CUSTOMER_MOD);
                /*
                 * A string representation of an identifier. This format is
                 * xxxxxxxx–xxxx–xxxx–xxxx–xxxxxxxxxxxx where each x would normally be a hexadecimal
                 * character from 0-9, A, B, C, D, E, or F
                 */
                if (String.IsNullOrEmpty(customField.LinkedEntityID))
                {
                    // With no linked transaction id, the value is passed as a DefMacro attribute
                    // instead of TxnID text; the brace is added before DefMacroID.
                    string value = "{" + customField.DefMacroID;
                    XmlElement linkedTxnID = ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, QBEntity.TAG_TXN_LINK_ID, null);
                    linkedTxnID.SetAttribute(QBEntity.TAG_DATA_EXT_DEFMACRO, value);
                    DataExt.AppendChild(linkedTxnID);
                }
                else
                {
                    // With a known id, the linked transaction id is written directly as element
                    // text.
                    AppendStringWoCheck(xmlDoc, DataExt, QBEntity.TAG_TXN_LINK_ID, customField.LinkedEntityID, 1, job, QBEntity.TAG_CUSTOMER_MOD);
                }

            }
            else {
                // The object type is List objects - so the value should be binded to LISTDATAEXTTYPE
                string dataExtType = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                // List entities are given a list type and a ListObjRef wrapping the ListID, rather
                // than a transaction link.
                AppendStringWoCheck(xmlDoc, DataExt, QBEntity.TAG_DATA_EXT_LIST_OBJ, dataExtType, 1, job, QBEntity.TAG_CUSTOMER_MOD);
                // ID of the list specified in DataExtListType
                DataExt.AppendChild(
                    ImportService.Helper.XmlHelper.CreateXmlElementAndAppend(xmlDoc, QBEntity.TAG_LIST_OBJ_REF, "ListID", customField.LinkedEntityID ));
            }
            // <DataExtValue>
            AppendString(xmlDoc, DataExt, QBEntity.TAG_DATA_EXT_VALUE, customField.FieldValue, 100, 1, job, QBEntity.TAG_CUSTOMER_MOD);
            // The field value is written last, limited to 100 characters, to follow the schema
            // order.
            LOG.Debug("*** Customer transaction formed for name: [{0}]", customField.Name);
            return dataExtRoot;
        }
    }
}
