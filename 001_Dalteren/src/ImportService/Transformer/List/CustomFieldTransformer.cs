/*
 * Builds one modify request for a custom field value from a CustomField entity and returns it
 * without attaching it to xmlDoc. The request element carries the entity's RequestId and holds a
 * single child that receives the owner ID, the field name, a reference to the target record and
 * the field value, in that order. How the target is referenced depends on whether the job's entity
 * is identified by TxnID. Transaction entities get a type plus the TxnID. List entities get a type
 * plus either a ListObjRef or an element carrying an ownerID attribute.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using System.Xml;

namespace ImportService.Transformer.List
{
    public class CustomFieldTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CustomFieldTransformer));

        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            CustomField customField = (CustomField)qbEntity;
            // Because this is fixed to false, both ternaries below always take the ModRequest and
            // DataExtDefMod branch, and the begin log line always reports false.
            bool is_add_model = false; // we support update only

            LOG.Debug(MESSAGES.BEGIN_PROCESS, customField.Name, customField.RequestId, is_add_model);

            /* Build XML */

            System.Xml.XmlElement transaction = xmlDoc.CreateElement(is_add_model ? Constant.STR.InsertRequest : Constant.STR.ModRequest);
            transaction.SetAttribute(Constant.STR.requestID, customField.RequestId);

            XmlElement CustomFieldMod = xmlDoc.CreateElement(is_add_model ? Constant.STR.DataExtDefAdd : Constant.STR.DataExtDefMod);
            transaction.AppendChild(CustomFieldMod);

            AppendStringWoCheck(xmlDoc, CustomFieldMod, Constant.STR.DataExtOwnerID, Constant.STR.DataExtOwnerIDValue, 1, job);
            AppendString(xmlDoc, CustomFieldMod, Constant.STR.DataExtName, customField.Name, 31, 1, job);

            // List entities identify the target by list type and ListObjRef; transactions use the
            // transaction type plus the TxnID instead.
            if (EntityMetaData.EntityUniqueIdentifier(job.JobContext.Entity) != "TxnID")
            {
                // This first ListDataExtType child holds the entity's custom field type as text
                // and is appended in both sub-branches below.
                AppendStringWoCheck(xmlDoc, CustomFieldMod, Constant.STR.ListDataExtType, EntityMetaData.CustomFieldType(job.JobContext.Entity), 1, job);
                if (string.IsNullOrEmpty(customField.LinkedEntityID))
                {
                    // The key is ZeroGUIDPrefix with DefMacroID appended as text. For example, a
                    // DefMacroID of "5" yields ZeroGUIDPrefix followed by "5".
                    string key = Constant.STR.ZeroGUIDPrefix + customField.DefMacroID;
                    // This adds a second ListDataExtType child, created with a null value and
                    // tagged with the ownerID key. It is used only when there is no linked entity
                    // ID.
                    XmlElement ListDataExtType = ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constant.STR.ListDataExtType, null);
                    ListDataExtType.SetAttribute(Constant.STR.ownerID, key);
                    CustomFieldMod.AppendChild(ListDataExtType);
                }
                else
                {
                    // With a linked entity, its ID is sent as the ListID inside a ListObjRef
                    // element instead of an ownerID-tagged element.
                    CustomFieldMod.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElementAndAppend(xmlDoc, "ListObjRef", Constant.STR.ListID, customField.LinkedEntityID));
                }

            }
            else
            {
                string name = EntityMetaData.CustomFieldType(job.JobContext.Entity);
                AppendStringWoCheck(xmlDoc, CustomFieldMod, Constant.STR.TxnDataExtType, name, 1, job);
                // In the transaction branch, LinkedEntityID goes in as the TxnID with no
                // null-or-empty test, unlike the list branch above.
                AppendStringWoCheck(xmlDoc, CustomFieldMod, "TxnID", customField.LinkedEntityID, 1, job);
            }

            // The value is appended after the target reference, so it follows it in the child
            // order.
            AppendString(xmlDoc, CustomFieldMod, Constant.STR.DataExtValue, customField.FieldValue, 100, 1, job);

            LOG.Debug(MESSAGES.END_PROCESS, customField.Name);

            return transaction;
        }
    }
}
