using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// This class is used to process and build Vendor field element.
    /// </summary>
    class FieldVendorBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldVendorBuilder));
        internal const string VENDOR = "Vendor";
        private const string BILL_ADDRESS = "BillAddress", ADDR1 = "Addr1", ADDR2 = "Addr2", ADDR3 = "Addr3", ADDR4 = "Addr4", CITY = "City", STATE = "State", POSTAL_CODE = "PostalCode", COUNTRY = "Country";
        private const string MOD_RQ = "ModRq", MOD_RS = "ModRs", RQUEST_STATUS = "statusCode", RQUEST_STATUS_VALUE_SUCCESS = "0";

        /// <summary>
        /// This method returns FieldRefEntity for Vendor by querying into database with the given name. If not available in database or import setting allows to create Vendor, QBWC will be contacted to create new Vendor if it is available.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying and creating Vendor</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>FieldRefEntity - contains Vendor instance</returns>
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            var field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // The lookup strategy comes from the import settings rather than being fixed to
                // full name.
                string listId = FetchEntity(job, builderContext, EntityType.Vendor, job.JobContext.ImportSetting.VendorLookUpStrategy);
                // Auto-creation needs the setting enabled and a name-based strategy (full, trimmed
                // full or exact name); other strategies never create a vendor.
                if (string.IsNullOrEmpty(listId) && job.JobContext.ImportSetting.AutoCreateVendor)
                {
                    if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME
                        || job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.TRIMMED_FULLNAME
                        || job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_NAME)
                        listId = CreateEntity(job, builderContext, EntityType.Vendor);
                }
                field.ListID = listId;
            }

            // A vendor is mandatory: an empty name and an unresolved name both raise errors, not
            // warnings, with different error codes.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(field.ListID))
            {
                var errorCode = string.IsNullOrEmpty(builderContext.Name) ? IMPORT_CONSTANTS.ERROR_UNKOWN_VENDOR : IMPORT_CONSTANTS.ERROR_UNKOWN_VENDOR_FOR_EDIT;
                builderContext.CreateAndAddError(errorCode, ErrorConstants.errors[errorCode], builderContext.FieldName, false);
            }

            return field;
        }

        /// <summary>
        /// This method build XmlElement for BillAddress.
        /// It parses BillAddress from FieldAddr object which is used for other Address objects too.
        /// </summary>
        /// <param name="xmlDoc">XmlDocument - xml document instance to create xml element</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>XmlElement - contains constructed XmlElement for BillAddress</returns>
        public static XmlElement ConstructVendorAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement billAddressElement = null;
            // An address is built only when the context's entity is a FieldAddr, matched by type
            // name; otherwise null is returned.
            if (builderContext.QBEntity != null && builderContext.QBEntity.GetType().Name.Equals(nameof(FieldAddr)))
            {
                FieldAddr entity = (FieldAddr)builderContext.QBEntity;
                billAddressElement = xmlDoc.CreateElement(BILL_ADDRESS);
                // Each part is cut to a fixed length: 41 for address lines, 31 for city and
                // country, 21 for state and 13 for postal code.
                billAddressElement.AppendChild(xmlDoc.CreateElement(ADDR1)).InnerText = BuilderUtils.ParseString(entity.AddrLine1, 41);
                billAddressElement.AppendChild(xmlDoc.CreateElement(ADDR2)).InnerText = BuilderUtils.ParseString(entity.AddrLine2, 41);
                billAddressElement.AppendChild(xmlDoc.CreateElement(ADDR3)).InnerText = BuilderUtils.ParseString(entity.AddrLine3, 41);
                billAddressElement.AppendChild(xmlDoc.CreateElement(ADDR4)).InnerText = BuilderUtils.ParseString(entity.AddrLine4, 41);
                billAddressElement.AppendChild(xmlDoc.CreateElement(CITY)).InnerText = BuilderUtils.ParseString(entity.AddrCity, 31);
                billAddressElement.AppendChild(xmlDoc.CreateElement(STATE)).InnerText = BuilderUtils.ParseString(entity.AddrState, 21);
                billAddressElement.AppendChild(xmlDoc.CreateElement(POSTAL_CODE)).InnerText = BuilderUtils.ParseString(entity.AddrPostalCode, 13);
                billAddressElement.AppendChild(xmlDoc.CreateElement(COUNTRY)).InnerText = BuilderUtils.ParseString(entity.AddrCountry, 31);
            }
            return billAddressElement;
        }

        /// <summary>
        /// This method sends a Vendor modify request carrying the Bill address.
        /// </summary>
        /// <param name="job">ImportJob - Reference of current ImportJob for querying and creating Vendor</param>
        /// <param name="builderContext">BuilderContext - BuilderContext for parsing existing values to field</param>
        /// <returns>bool - considering success while adding or update vendor</returns>
        private static bool UpdateEntity(ImportJob job, BuilderContext builderContext)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement qbXML = QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
            var modRq = doc.CreateElement(EntityType.Vendor.ToString() + MOD_RQ);
            var vendor = doc.CreateElement("Vendor");
            XmlElement billAddressElement = ConstructVendorAddress(doc, builderContext);
            string status = null;
            // Without an address nothing is sent and the result is false.
            if (billAddressElement != null)
            {
                vendor.AppendChild(billAddressElement);
                modRq.AppendChild(vendor);
                qbXML.AppendChild(modRq);

                try
                {
                    status = QbXmlUtils.ProcessResponseForTagAttribute(QBUpsertService.UpsertRecords(null, doc), EntityType.Vendor.ToString() + MOD_RS, RQUEST_STATUS);
                }
                catch (QBException e)
                {
                    LOG.Error("Erorr while updating vendor [{0}] for {1}", e, builderContext.Name, builderContext.TxnNumber);
                }
            }

            // Only a plain success status counts; an exception or any other status gives false.
            return status == RQUEST_STATUS_VALUE_SUCCESS;
        }
    }
}
