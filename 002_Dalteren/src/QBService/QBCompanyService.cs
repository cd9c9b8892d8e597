/*
 * Builds qbXML query requests for company-level data and turns the replies into typed objects.
 * Each fetch creates a fresh XmlDocument and asks QbXmlUtils for the request envelope at
 * QBSessionManager.MaxVersion; only the host query can take an explicit version. It then appends
 * one query element and sends the serialized text through QBReadService.ProcessQuery. A reply is
 * deserialized only when the status code of the matching response element is "0" and a reader for
 * that element is returned; otherwise the result is null. The custom-field and unit-of-measure
 * fetches also catch and log any exception and return null, while the other fetches let exceptions
 * reach the caller.
 */
using Dalteren.Common;
using PRIVERIO.QuickBooks.Field;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace QBService
{
    using PRIVERIO = Dalteren.PRIVERIO;

    public class QBCompanyService
    {
        /// <summary>
        /// Only the fetches that catch exceptions use this logger, so a failure there leaves a
        /// logged error and a null result.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(QBCompanyService));

        /// <summary>
        /// A non-null version replaces MaxVersion in the envelope, for example when the supported
        /// version is not yet known. There is no try/catch here, so transport or deserialization
        /// errors propagate to the caller.
        /// </summary>
        public static PRIVERIO.HostInfo FetchHostDetails(string version = null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, version == null ? QBSessionManager.MaxVersion : version);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_HOST_QUERY_RQ);
            xmlQuery.AppendChild(xmlElement);
            string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
            PRIVERIO.HostInfo ret = null;
            if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_HOST_QUERY_RS) == "0")
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.HostInfo));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_HOST_QUERY_RS);
                // ReadSubtree limits the serializer to the response element so the rest of the
                // reply is not read; when GetXMLReader returns null, the result stays null.
                ret = xmlReader == null ? null : (PRIVERIO.HostInfo)serializer.Deserialize(xmlReader.ReadSubtree());
            }
            return ret;
        }

        /// <summary>
        /// Follows the same request and reply cycle as FetchHostDetails, always at MaxVersion, and
        /// returns null on a non-zero status.
        /// </summary>
        public static PRIVERIO.QBCompany FetchCompanyDetails()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_COMPANY_QUERY_RQ);
            xmlQuery.AppendChild(xmlElement);
            string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
            PRIVERIO.QBCompany ret = null;
            if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_COMPANY_QUERY_RS) == "0")
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.QBCompany));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_COMPANY_QUERY_RS);
                ret = xmlReader == null ? null : (PRIVERIO.QBCompany)serializer.Deserialize(xmlReader.ReadSubtree());
            }
            return ret;
        }

        /// <summary>
        /// Follows the same cycle for the preferences query; a non-zero status or a missing
        /// response element yields null.
        /// </summary>
        public static PRIVERIO.QBCompanyPreferences FetchCompanyPreference()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_COMPANY_PREFERENCES_QUERY_RQ);
            xmlQuery.AppendChild(xmlElement);
            string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
            PRIVERIO.QBCompanyPreferences ret = null;
            if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_COMPANY_PREFERENCES_QUERY_RS) == "0")
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.QBCompanyPreferences));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_COMPANY_PREFERENCES_QUERY_RS);
                ret = xmlReader == null ? null : (PRIVERIO.QBCompanyPreferences)serializer.Deserialize(xmlReader.ReadSubtree());
            }
            return ret;
        }

        /// <summary>
        /// Asks for custom field definitions with the owner option set to "0" and names no object
        /// types, so the list comes back in the order of the reply, unsorted.
        /// </summary>
        public static List<PRIVERIO.CustomField> FetchCompanyCustomFields()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RQ);
            XmlElement ownerOptionElement = QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OWNER_OPTION, "0");
            xmlElement.AppendChild(ownerOptionElement);
            xmlQuery.AppendChild(xmlElement);
            PRIVERIO.CustomFieldsResponse ret = null;
            try
            {
                string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RS) == "0")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.CustomFieldsResponse));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RS);
                    ret = xmlReader == null ? null : (PRIVERIO.CustomFieldsResponse)serializer.Deserialize(xmlReader.ReadSubtree());
                }

            }
            catch (Exception e)
            {
                // Swallowing the exception means a transport or parsing failure looks the same to
                // callers as a non-zero status: a null list.
                LOG.Error("Error while fetching CustomField. ", e);
            }
            return ret?.Entities;
        }

        /// <summary>
        /// Filters the custom-field query by object names derived from the entity, then sorts the
        /// returned definitions by Name.
        /// </summary>
        public static List<PRIVERIO.CustomField> FetchCompanyCustomFieldsByObject(PRIVERIO.EntityType entity)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RQ);

            // Each object name becomes its own FIELD_OBJECT_NAME_LIST child. For example, Bill
            // yields three children (Item, Vendor and Bill), ItemGroup yields only Item, and an
            // entity not listed here yields just its own name.
            switch (entity)
            {
                case PRIVERIO.EntityType.Bill:
                case PRIVERIO.EntityType.CreditCardCharge:
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Item.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Vendor.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, entity.ToString()));
                    break;
                case PRIVERIO.EntityType.Check:
                case PRIVERIO.EntityType.Charge:
                case PRIVERIO.EntityType.BillPayment:
                case PRIVERIO.EntityType.BillPaymentCheck:
                case PRIVERIO.EntityType.BillPaymentCreditCard:
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Item.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Vendor.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, entity.ToString()));
                    break;
                // These transaction types also ask for Item and Vendor fields alongside their own,
                // giving the same three children as the two groups above.
                case PRIVERIO.EntityType.ReceivePayment:
                case PRIVERIO.EntityType.Deposit:
                case PRIVERIO.EntityType.JournalEntry:
                case PRIVERIO.EntityType.CreditCardCredit:
                case PRIVERIO.EntityType.PurchaseOrder:
                case PRIVERIO.EntityType.VendorCredit:
                case PRIVERIO.EntityType.TimeTracking:
                case PRIVERIO.EntityType.InventoryAdjustment:
                case PRIVERIO.EntityType.TransferInventory:
                case PRIVERIO.EntityType.ItemReceipt:
                case PRIVERIO.EntityType.Transfer:
                case PRIVERIO.EntityType.VehicleMileage:
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Item.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Vendor.ToString()));
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, entity.ToString()));
                    break;
                // These item subtypes are queried under the generic Item object name only; their
                // own names are not sent.
                case PRIVERIO.EntityType.ItemInventoryAssembly:
                case PRIVERIO.EntityType.ItemDiscount:
                case PRIVERIO.EntityType.ItemFixedAsset:
                case PRIVERIO.EntityType.ItemPayment:
                case PRIVERIO.EntityType.ItemGroup:
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, PRIVERIO.EntityType.Item.ToString()));
                    break;
                // The enum name from ToString is sent unchanged as the object name, so it must
                // match a name the query accepts.
                default:
                    xmlElement.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, QBConstants.FIELD_OBJECT_NAME_LIST, entity.ToString()));
                    break;
            }
            xmlQuery.AppendChild(xmlElement);
            PRIVERIO.CustomFieldsResponse ret = null;
            try
            {
                string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RS) == "0")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.CustomFieldsResponse));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_CUSTOM_FIELD_QUERY_RS);
                    ret = xmlReader == null ? null : (PRIVERIO.CustomFieldsResponse)serializer.Deserialize(xmlReader.ReadSubtree());
                }
            }
            catch (Exception e)
            {
                LOG.Error("Error while fetching CustomField. ", e);
            }
            // The Entities list is sorted in place with culture-sensitive string comparison of
            // Name; the sort is skipped when either the response or its list is null.
            ret?.Entities?.Sort((PRIVERIO.CustomField p, PRIVERIO.CustomField q) => p.Name.CompareTo(q.Name));
            return ret?.Entities;
        }

        /// <summary>
        /// Queries every unit of measure set without a filter and returns them sorted by Name, or
        /// null on failure.
        /// </summary>
        public static List<FieldUnitOfMeasureSet> FetchAllUnitOfMeasureSets()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlQuery = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement xmlElement = xmlDoc.CreateElement(QBConstants.ENTITY_UNIT_OF_MEASURE_SET_QUERY_RQ);
            xmlQuery.AppendChild(xmlElement);
            PRIVERIO.UnitOfMeasureSetResponse ret = null;
            try
            {
                string response = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                if (QbXmlUtils.FetchStatusCode(response, QBConstants.ENTITY_UNIT_OF_MEASURE_SET_QUERY_RS) == "0")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PRIVERIO.UnitOfMeasureSetResponse));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, QBConstants.ENTITY_UNIT_OF_MEASURE_SET_QUERY_RS);
                    ret = xmlReader == null ? null : (PRIVERIO.UnitOfMeasureSetResponse)serializer.Deserialize(xmlReader.ReadSubtree());
                }
            }
            catch (Exception e)
            {
                LOG.Error("Error while fetching Unit Of Measure Sets. ", e);
            }
            ret?.Entities?.Sort((FieldUnitOfMeasureSet p, FieldUnitOfMeasureSet q) => p.Name.CompareTo(q.Name));
            return ret?.Entities;
        }

        /// <summary>
        /// Flattens the custom fields for an entity into their names; the method never returns null
        /// and gives an empty list when nothing was found.
        /// </summary>
        public static List<string> FetchCompanyCustomFieldsList(PRIVERIO.EntityType entity)
        {
            List<string> customFieldNames = new List<string>();
            List<PRIVERIO.CustomField> customFields = FetchCompanyCustomFieldsByObject(entity);
            customFields?.ForEach(customField => customFieldNames.Add(customField.Name));

            //For ItemLine in Global CustomFields it's not return true, so Fetching of ItemCustomFieldss 
            if (customFields == null && (PRIVERIO.EntityMetaData.IsSales(entity) || PRIVERIO.EntityMetaData.IsExpenseEntity(entity)))
            {
                // The fallback runs only when the first query produced null, after a failure or a
                // non-zero status; an empty list does not trigger it. For a sales or expense
                // entity, the names then come from the Item custom fields.
                customFields = FetchCompanyCustomFieldsByObject(PRIVERIO.EntityType.Item);
                customFields?.ForEach(customField => customFieldNames.Add(customField.Name));
            }

            return customFieldNames;
        }
    }
}
