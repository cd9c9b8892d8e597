/*
 * Builds qbXML query requests for host, company, preferences, custom-field definitions and
 * unit-of-measure sets, sends each one's OuterXml through QBReadService.ProcessQuery, and
 * deserializes part of the reply with XmlSerializer. Every method follows the same path: make an
 * envelope at QBSessionManager.MaxVersion (or a caller's version for the host query), append one
 * query element, send it, compare the named response's status code with QBXML_ERR_STATUS_CODE_OK,
 * then deserialize what GetXMLReader points at. A non-OK status or a null reader yields null
 * rather than an exception. The custom-field and unit-of-measure fetches also catch and log any
 * exception and return null, while the first three let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace QBService
{
    public class QBCompanyService
    {
        /// <summary>
        /// Shared by all methods, but only the custom-field and unit-of-measure fetches write to
        /// it, each time inside a catch block.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(QBCompanyService));

        /// <summary>
        /// Pass a version to build the envelope at an older qbXML version; null falls back to
        /// QBSessionManager.MaxVersion, which the other methods always use.
        /// </summary>
        public static HostInfo FetchHostDetails(string version = null)
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, version ?? QBSessionManager.MaxVersion);

            // The query element is sent with no child elements, so no filter is applied.
            XmlElement companyQuery = requestDoc.CreateElement("HostQueryRq");
            request.AppendChild(companyQuery);

            string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
            HostInfo host = null;

            // Status is read from the HostQueryRs element; any code other than the OK code leaves
            // host null and skips deserialization entirely.
            bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "HostQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

            if(isQueryOk)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(HostInfo));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "HostRet");

                // ReadSubtree gives the serializer only the element the reader stands on and its
                // descendants, so the rest of the response is not read into HostInfo.
                host = xmlReader != null ? (HostInfo)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
            }

            return host;
        }

        /// <summary>
        /// Same request and parse cycle as FetchHostDetails, fixed at MaxVersion; returns null when
        /// CompanyQueryRs reports a non-OK status or GetXMLReader returns null for CompanyRet.
        /// </summary>
        public static QBCompany FetchCompanyDetails()
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, QBSessionManager.MaxVersion);

            XmlElement companyQuery = requestDoc.CreateElement("CompanyQueryRq");
            request.AppendChild(companyQuery);

            string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
            QBCompany company = null;

            bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "CompanyQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

            if(isQueryOk)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(QBCompany));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "CompanyRet");

                company = xmlReader != null ? (QBCompany)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
            }

            return company;
        }

        /// <summary>
        /// Same cycle for PreferencesQueryRs and PreferencesRet; nothing is caught here, so an
        /// exception from ProcessQuery or from deserialization reaches the caller.
        /// </summary>
        public static QBCompanyPreferences FetchCompanyPreference()
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, QBSessionManager.MaxVersion);

            XmlElement companyQuery = requestDoc.CreateElement("PreferencesQueryRq");
            request.AppendChild(companyQuery);

            string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
            QBCompanyPreferences preferences = null;

            bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "PreferencesQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

            if(isQueryOk)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(QBCompanyPreferences));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "PreferencesRet");

                preferences = xmlReader != null ? (QBCompanyPreferences)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
            }

            return preferences;
        }

        /// <summary>
        /// Returns the definitions in response order, unsorted, unlike the by-object variant; null
        /// comes back on a non-OK status, a null reader, a caught exception, or a response whose
        /// Entities is null.
        /// </summary>
        public static List<CustomField> FetchCompanyCustomFields()
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, QBSessionManager.MaxVersion);

            XmlElement customFieldQuery = requestDoc.CreateElement("DataExtDefQueryRq");
            // OwnerID is sent as the literal 0; FetchCompanyCustomFieldsByObject sends no OwnerID
            // and filters by AssignToObject instead.
            customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "OwnerID", "0"));
            request.AppendChild(customFieldQuery);
            CustomFieldsResponse customFieldsResponse = null;

            try
            {
                string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
                bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "DataExtDefQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

                if(isQueryOk)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CustomFieldsResponse));
                    // The reader targets the whole DataExtDefQueryRs element rather than a single
                    // Ret element, because CustomFieldsResponse is read from the response element
                    // and carries the list in Entities.
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "DataExtDefQueryRs");
                    customFieldsResponse = xmlReader != null ? (CustomFieldsResponse)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                }
            }
            catch(Exception ex)
            {
                // Logged and swallowed, so callers see the same null result as for a non-OK
                // status.
                LOG.Error("Error occured while fetching the custom fields from Quickbooks", ex);
            }

            return customFieldsResponse?.Entities;
        }

        /// <summary>
        /// Builds one request holding several AssignToObject elements, so the definitions assigned
        /// to any listed object come back in one reply.
        /// </summary>
        public static List<CustomField> FetchCompanyCustomFieldsByObject(EntityType entity)
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, QBSessionManager.MaxVersion);

            XmlElement customFieldQuery = requestDoc.CreateElement("DataExtDefQueryRq");
            // The three transaction groups send the same objects, Item, Vendor and the entity
            // itself; for example a Bill query carries AssignToObject Item, Vendor and Bill. The item
            // types listed after them send only Item, and any other entity sends just its own
            // name.
            switch(entity)
            {
                case EntityType.Bill:
                case EntityType.CreditCardCharge:
                    // Object names come from the enum names, so renaming an EntityType member
                    // changes what is sent.
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Item.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Vendor.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", entity.ToString()));
                    break;
                case EntityType.Check:
                case EntityType.Charge:
                case EntityType.BillPayment:
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Item.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Vendor.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", entity.ToString()));
                    break;
                case EntityType.ReceivePayment:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.CreditCardCredit:
                case EntityType.PurchaseOrder:
                case EntityType.VendorCredit:
                case EntityType.TimeTracking:
                case EntityType.InventoryAdjustment:
                case EntityType.TransferInventory:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Item.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Vendor.ToString()));
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", entity.ToString()));
                    break;

                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemPayment:
                case EntityType.ItemGroup:
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", EntityType.Item.ToString()));
                    break;

                default:
                    customFieldQuery.AppendChild(QbXmlUtils.CreateXmlElement(requestDoc, "AssignToObject", entity.ToString()));
                    break;
            }

            request.AppendChild(customFieldQuery);
            CustomFieldsResponse customFieldsResponse = null;

            try
            {
                string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
                bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "DataExtDefQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

                if(isQueryOk)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CustomFieldsResponse));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "DataExtDefQueryRs");
                    customFieldsResponse = xmlReader != null ? (CustomFieldsResponse)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                }
            }
            catch(Exception ex)
            {
                LOG.Error("Error occured while fetching the custom fields from Quickbooks", ex);
            }

            // Leave early when the query failed or threw, so the sort below never runs on a null
            // response.
            if(customFieldsResponse == null)
                return null;

            // Sorts the deserialized list in place by Name with string.CompareTo, a
            // culture-sensitive comparison; for example Region, Color, Job come back as Color,
            // Job, Region. This runs outside the try block, so its exceptions are not logged here.
            customFieldsResponse.Entities?.Sort((p, q) => p.Name.CompareTo(q.Name));
            return customFieldsResponse?.Entities;
        }

        /// <summary>
        /// Sends an unfiltered query, deserializes the whole UnitOfMeasureSetQueryRs element into
        /// UnitOfMeasureSetResponse, and returns its Entities sorted by Name the same way as the
        /// custom fields, or null on any failure.
        /// </summary>
        public static List<FieldUnitOfMeasureSet> FetchAllUnitOfMeasureSets()
        {
            XmlDocument requestDoc = new XmlDocument();
            XmlElement request = QbXmlUtils.PrepareXmlEnvelope(requestDoc, QBSessionManager.MaxVersion);

            XmlElement unitOfMeasureFieldQuery = requestDoc.CreateElement("UnitOfMeasureSetQueryRq");
            request.AppendChild(unitOfMeasureFieldQuery);
            UnitOfMeasureSetResponse unitOfMeasureSetResponse = null;

            try
            {
                string response = QBReadService.ProcessQuery(requestDoc.OuterXml);
                bool isQueryOk = QbXmlUtils.FetchStatusCode(response, "UnitOfMeasureSetQueryRs") == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK;

                if(isQueryOk)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(UnitOfMeasureSetResponse));
                    XmlReader xmlReader = QbXmlUtils.GetXMLReader(response, "UnitOfMeasureSetQueryRs");
                    unitOfMeasureSetResponse = xmlReader != null ? (UnitOfMeasureSetResponse)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                }
            }
            catch(Exception ex)
            {
                // Logged and swallowed like the custom-field errors, so a failure reads as a null
                // list.
                LOG.Error("Error occured while fetching the Unit of Measure from Quickbooks", ex);
            }

            if(unitOfMeasureSetResponse == null)
                return null;

            unitOfMeasureSetResponse.Entities?.Sort((p, q) => p.Name.CompareTo(q.Name));
            return unitOfMeasureSetResponse?.Entities;
        }

        /// <summary>
        /// Flattens the definitions into their names, keeping the Name order from
        /// FetchCompanyCustomFieldsByObject; the result is never null and is empty when nothing was
        /// found.
        /// </summary>
        public static List<string> FetchCompanyCustomFieldsList(EntityType entity)
        {
            List<string> customFieldNames = new List<string>();
            List<CustomField> customFields = FetchCompanyCustomFieldsByObject(entity);

            customFields?.ForEach(customField =>
            {
                customFieldNames.Add(customField.Name);
            });

            // The Item fallback runs only when the first query returned null (failed, threw, or
            // had no Entities), not when it succeeded with an empty list, and only for entities
            // EntityMetaData classes as sales or expense. Because the first pass then added
            // nothing, names cannot repeat.
            if(customFields == null && (EntityMetaData.IsSales(entity) || EntityMetaData.IsExpenseEntity(entity)))
            {
                customFields = FetchCompanyCustomFieldsByObject(EntityType.Item);

                customFields?.ForEach(customField =>
                {
                    customFieldNames.Add(customField.Name);
                });
            }

            return customFieldNames;
        }
    }
}
