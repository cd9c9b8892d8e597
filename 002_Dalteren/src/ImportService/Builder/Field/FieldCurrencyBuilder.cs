/*
 * Resolves a currency for a transaction when multicurrency is on. GetField first maps the raw text
 * to a currency code through CurrencyMapService and writes that code back into
 * builderContext.Name. It then looks the code up, and creates the currency if no ListID comes back
 * and the session's maximum version supports adding currencies. FetchCurrencyEntity checks the
 * local store first, then queries the service by full name and caches any hit, so a later call for
 * the same code is served locally. Any non-empty input that ends without a ListID gets a warning
 * that names the original text.
 */
using System;

using System.Xml;
using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field {
    class FieldCurrencyBuilder : FieldEntityRefBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCurrencyBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = null;
            // The original text is kept because Name is replaced by the mapped code below, and the
            // warning must quote what was imported.
            string actualCurrency = string.Empty;
            if (!string.IsNullOrEmpty(builderContext.Name)) {
                actualCurrency = builderContext.Name;
                builderContext.Name = CurrencyMapService.GetCurrencyCode(builderContext.Name);
            }
            // With multicurrency off, or when mapping yields no code, field stays null, so any
            // non-empty input still ends in the warning below.
            if (!string.IsNullOrEmpty(builderContext.Name) && BuilderUtils.IsMultiCurrencyOn(job)) {
                try {
                    field = FetchCurrencyEntity(job, builderContext);
                    if ((field == null || string.IsNullOrEmpty(field.ListID)) && QbXmlSupport.IsAddSupported(EntityType.Currency, QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion))) {
                        field = new FieldRefEntity();
                        string listID = CreateEntity(job, builderContext, EntityType.Currency);
                        field.ListID = listID;
                    }
                } catch (FieldException) { }
            }
            if (!string.IsNullOrEmpty(actualCurrency)) {
                if (field == null || string.IsNullOrEmpty(field.ListID)) {
                    string errMsg = string.Format(ErrorConstants.errors["37b6934b4a3d99d31933dcbbc2c427f4"], actualCurrency);
                    builderContext.CreateAndAddWarning("37b6934b4a3d99d31933dcbbc2c427f4", errMsg, "1b30ce5191239c92dc281758e59be12e");
                }
            }
            return field;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FieldRefEntity FetchCurrencyEntity(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = new FieldRefEntity();

            builderContext.EntityType = EntityType.Currency.ToString();
            GenericEntityDetail entityDetail = DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID)) {
                field.ListID = entityDetail.ListID;
                // A store hit returns at once with its cached exchange rate, and the service is
                // not queried.
                field.ExgRate = entityDetail.ExchangeRate != null ? entityDetail.ExchangeRate : null;
                return field;
            }

            XmlDocument doc = new XmlDocument();
            XmlElement elem = QbXmlUtils.PrepareXmlEnvelope(doc, QBService.QBSessionManager.MaxVersion);

            string entity = EntityType.Currency.ToString() + "QueryRq";
            XmlElement queryElem = doc.CreateElement(entity);
            queryElem.AppendChild(XmlHelper.CreateXmlElement(doc, "FullName", builderContext.Name));
            elem.AppendChild(queryElem);

            string queryRs = null;
            // A failed query is logged with the currency name and is not rethrown.
            try {
                queryRs = QBService.QBReadService.ProcessQuery(doc.OuterXml);
            } catch (Exception e) {
                LOG.Error("Error in QBService.QBReadService.ProcessQuery", e, new string[] { builderContext.Name });
            }

            string listId = QbXmlUtils.ProcessResponseForTag(queryRs, "ListID");
            if (!string.IsNullOrEmpty(listId)) {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Currency));
                XmlReader xmlReader = QbXmlUtils.GetXMLReader(queryRs, "CurrencyRet");
                Currency currency = xmlReader != null ? (Currency)xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
                field.ListID = listId;
                field.ExgRate = currency.ExchangeRate;
                // Caching the found currency lets the store lookup at the start of this method
                // answer later calls for the same code.
                DBHelper.Insert(new GenericEntityDetail(listId, EntityType.Currency.ToString(), builderContext.Name, builderContext.Name, null));
            }
            // When nothing is found, a non-null reference with an empty ListID comes back, and
            // GetField treats it the same as null.
            return field;
        }
    }
}
