/*
 * Builds the vendor reference for an import row and the XML address block used to update a vendor.
 * GetField looks the name up with the job's configured vendor lookup strategy and, when allowed,
 * creates the vendor. ConstructVendorAddress turns an address field held in the builder context
 * into an address element. UpdateEntity wraps that element in a request envelope and sends it
 * through the upsert service. The builder context is the shared input for all three methods.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Xml;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field
{
    class FieldVendorBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldVendorBuilder));

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <returns>The field.</returns>
        /// <param name="builderContext">Builder context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldRefEntity vendorRef = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listId = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.Vendor, job.JobContext.ImportSetting.VendorLookUpStrategy);
                // Creation happens only when three things hold: the lookup found nothing, the
                // import setting allows auto-creation, and the strategy is one of the three
                // name-based ones. Under any other strategy a miss stays unresolved.
                if (string.IsNullOrEmpty(listId) && job.JobContext.ImportSetting.AutoCreateVendor)
                {
                    if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME
                        || job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.TRIMMED_FULLNAME
                        || job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.EXACT_NAME)
                    {
                        listId = FieldEntityRefBuilder.CreateEntity(job, builderContext, EntityType.Vendor);
                    }
                }
                vendorRef.ListID = listId;
            }
            // A missing vendor is an error, not a warning as for job or vendor types. An empty
            // name and an unresolved name each get their own error code, so the row is reported
            // either way.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(vendorRef.ListID))
            {
                string errorCode = string.IsNullOrEmpty(builderContext.Name) ? StringTable.Get(128058) : StringTable.Get(128132);
                builderContext.CreateAndAddError(errorCode, ErrorConstants.errors[errorCode], builderContext.FieldName, false);
            }
            return vendorRef;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement ConstructVendorAddress(XmlDocument xmlDoc, BuilderContext builderContext)
        {
            XmlElement addressElement = null;
            // Only an entity whose runtime type name matches the looked-up name is treated as an
            // address. Anything else, including a null entity, yields a null element that callers
            // must check for.
            if (builderContext.QBEntity != null && builderContext.QBEntity.GetType().Name.Equals(StringTable.Get(152782)))
            {
                FieldAddr address = (FieldAddr)builderContext.QBEntity;
                addressElement = xmlDoc.CreateElement(StringTable.Get(109872));
                // Each part goes through ParseString with its own length argument: 41 for the four
                // address lines, 31 for city and country, 21 for state and 13 for the postal code.
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119874))).InnerText = BuilderUtils.ParseString(address.AddrLine1, 41);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119888))).InnerText = BuilderUtils.ParseString(address.AddrLine2, 41);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119902))).InnerText = BuilderUtils.ParseString(address.AddrLine3, 41);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119916))).InnerText = BuilderUtils.ParseString(address.AddrLine4, 41);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119944))).InnerText = BuilderUtils.ParseString(address.AddrCity, 31);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119956))).InnerText = BuilderUtils.ParseString(address.AddrState, 21);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119970))).InnerText = BuilderUtils.ParseString(address.AddrPostalCode, 13);
                addressElement.AppendChild(xmlDoc.CreateElement(StringTable.Get(119994))).InnerText = BuilderUtils.ParseString(address.AddrCountry, 31);
            }
            return addressElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateEntity(ImportJob job, BuilderContext builderContext)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement envelope = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            XmlElement requestElement = xmlDoc.CreateElement(StringTable.Get(119570));
            XmlElement entityElement = xmlDoc.CreateElement(StringTable.Get(119622));
            XmlElement addressElement = ConstructVendorAddress(xmlDoc, builderContext);
            string statusCode = null;
            // With no address there is nothing to send, so no request is made and statusCode stays
            // null.
            if (addressElement != null)
            {
                entityElement.AppendChild(addressElement);
                requestElement.AppendChild(entityElement);
                envelope.AppendChild(requestElement);
                try
                {
                    statusCode = QbXmlUtils.ProcessResponseForTagAttribute(QBUpsertService.UpsertRecords(null, xmlDoc), StringTable.Get(157618), StringTable.Get(66302));
                }
                catch (QBException ex)
                {
                    // A failed upsert is logged with the vendor name and transaction number rather
                    // than rethrown. statusCode then stays null, so the method does not report
                    // success.
                    LOG.Error(StringTable.Get(157644), ex, new object[] { builderContext.Name, builderContext.TxnNumber });
                }
            }
            // Success means the status attribute read from the response equals the expected
            // looked-up value.
            return statusCode == StringTable.Get(67674);
        }
    }
}
