using System;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;


namespace ImportService.Builder.Field
{
    /// <summary>
    /// Resolves a currency reference from an imported row, mapping the input name to a currency
    /// code before lookup.
    /// </summary>
    class FieldCurrencyBuilder : FieldEntityRefBuilder
    {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCurrencyBuilder));
       /// <summary>
       /// Returns null when the name is empty, multicurrency is off, or the code is rejected; a
       /// warning is added whenever a non-empty input ends without a ListID.
       /// </summary>
       internal static FieldRefEntity GetField(ImportJob job,ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity currencyEntity = null;
            // Keeps the name as typed so the warning shows the user's input rather than the mapped
            // code.
            string inputcode = string.Empty;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                inputcode = builderContext.Name;
                // Overwrites the context name, so later lookups and the cache insert use the
                // mapped code.
                builderContext.Name =  Dalteren.Common.CurrencyMapService.GetCurrencyCode(builderContext.Name);
            }
            if (!string.IsNullOrEmpty(builderContext.Name) && BuilderUtils.IsMultiCurrencyOn(job))
            {
                try
                {
                    currencyEntity = FetchCurrencyEntity(job, builderContext);
                    // Creates the currency only when the session's qbXML version supports adding
                    // it; otherwise the entity stays without a ListID and a warning follows.
                    if ((currencyEntity == null || string.IsNullOrEmpty(currencyEntity.ListID)) && QbXmlSupport.IsAddSupported(Dalteren.PRIVERIO.EntityType.Currency,
                        QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))//MULTICURRENCY ENTITY ADD
                    {
                        currencyEntity = new FieldRefEntity();
                        string currencyID = CreateEntity(job,builderContext, Dalteren.PRIVERIO.EntityType.Currency);
                        currencyEntity.ListID = currencyID;
                    }
                 }
                catch (FieldException)
                {
                    // if we reach here, it means the currency code is invalid. so skip this field    
               }
            }

            //show warning only if the name contains something but the above function returns null / empty
            //empty string is returned  when there is no match in both DB cache and qb data
            // and also when MULTICURRENCY is off
            if (!string.IsNullOrEmpty(inputcode)) 
            {
               if(( currencyEntity == null || string.IsNullOrEmpty(currencyEntity.ListID)))
                {
                    string msg = string.Format(ErrorConstants.errors[ErrorList.CURRENCY_NOT_FOUND], inputcode);
                    builderContext.CreateAndAddWarning(ErrorList.CURRENCY_NOT_FOUND, msg, Dalteren.Constants.Fields.CURRENCY_REF);
                }
                    
            }
            return currencyEntity;
        }

        /// <summary>
        /// Looks in the DB cache first and queries the company file only on a miss, caching any hit
        /// so the next row skips the query.
        /// </summary>
        public static FieldRefEntity FetchCurrencyEntity(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            // Never returns null; a miss comes back as an entity with an empty ListID.
            FieldRefEntity currencyEntity = new FieldRefEntity();
            builderContext.EntityType = Dalteren.PRIVERIO.EntityType.Currency.ToString();
            // fetch it from db cache first
            GenericEntityDetail currency = DBHelper.FetchEntity(builderContext, LookUpStrategy.FULL_NAME);
            if (currency != null && !string.IsNullOrEmpty(currency.ListID))
            {
                currencyEntity.ListID = currency.ListID;
                // The exchange rate may be null; callers get it as stored.
                currencyEntity.ExgRate = currency.ExchangeRate != null ? currency.ExchangeRate : null;
                return currencyEntity;
            }
            XmlDocument docQB = new XmlDocument();
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(docQB, QBSessionManager.MaxVersion);
            string queryTag = Dalteren.PRIVERIO.EntityType.Currency + Strings.QUERY_RQ;
            XmlElement invoiceQuery = docQB.CreateElement(queryTag);
            invoiceQuery.AppendChild(XmlHelper.CreateXmlElement(docQB, Dalteren.Constants.Fields.FULL_NAME, builderContext.Name));
            inner.AppendChild(invoiceQuery);

            string response = null;
            try
            {
                // A failed query is logged and not rethrown, so the response stays null and the
                // method falls through as not found.
                response = QBReadService.ProcessQuery(docQB.OuterXml);
            }
            catch (Exception e)
            {
                LOG.Error(Messages.COULD_NOT_FETCH, e, builderContext.Name);
            }

            string listId = QbXmlUtils.ProcessResponseForTag(response, Dalteren.Constants.Fields.LIST_ID);
            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Currency));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, Strings.CURRENCY_RET);
                Currency fetchedCurrency = reader!=null ? (Currency)serializer.Deserialize(reader.ReadSubtree()) : null;

                currencyEntity.ListID = listId;
                currencyEntity.ExgRate = fetchedCurrency.ExchangeRate;

                // save to db. if we reach here, it means the DB Cache didnt have the insert
                DBHelper.Insert(new GenericEntityDetail(listId, Dalteren.PRIVERIO.EntityType.Currency.ToString(), builderContext.Name
                    , builderContext.Name,null));
            }
            return currencyEntity;
        }
    }
}
