/*
 * Turns an account name from the builder context into a reference that holds a ListID. It first
 * looks in the database cache and, if the import setting allows it, creates the account when none
 * is found. If it still has no ListID, it records an error on the context and returns null. A
 * second method skips the cache: it sends a qbXML account query for one Bank-type account and
 * takes the ListID from the reply only when the status code reports success.
 */
using System.Xml;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using QBService;
using Dalteren.Common;

namespace ImportService.Builder.Field
{
    class FieldAccountBuilder : FieldEntityRefBuilder
    {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldAccountBuilder));


        internal static FieldRefEntity GetField(ImportJob job,ImportService.PRIVERIO.BuilderContext builderContext)
        {

            FieldRefEntity account = new FieldRefEntity();
            
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // The context is the only argument to FetchAccount, so its EntityType must name
                // Account first; this value stays on the shared context afterwards.
                builderContext.EntityType = Dalteren.PRIVERIO.EntityType.Account.ToString();
                GenericEntityDetail accountDb = DBHelper.FetchAccount(builderContext);
                string listid = accountDb?.ListID;
                
                // Creation is tried only after a cache miss and only with AutoCreateAccount on;
                // otherwise listid stays null or empty.
                if (string.IsNullOrEmpty(listid) && job.JobContext.ImportSetting.AutoCreateAccount)
                {
                    listid = CreateFqnEntity(job,builderContext,  EntityType.Account);
                }
                account.ListID = listid;
            }
            // A blank name gives PRIM_STOP, and a name with no ListID gives REF_NOT_FOUND. In both
            // cases the caller gets null rather than an empty reference.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(account.ListID))
            {
                account = null;
                string error_type = string.IsNullOrEmpty(builderContext.Name) ? ErrorList.PRIM_STOP
                    : ErrorList.REF_NOT_FOUND;
                string error_msg = ErrorTranslatorHelper.CreateErrorMsg(builderContext, error_type);
                builderContext.CreateAndAddError(error_type, error_msg, builderContext.FieldName);
            }
            return account;
        }

        /// <summary>
        /// Queries a single account of the bank type, which a check bill payment draws on; returns
        /// null when the request does not succeed.
        /// </summary>
        public static FieldRefEntity FetchDefaultBankAccount()
        {
            FieldRefEntity account = null;
            XmlDocument docQB = new XmlDocument() ;
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(docQB, QBSessionManager.MaxVersion);
            XmlElement invoiceQuery = docQB.CreateElement(Descriptor.ACCOUNT_QBXML_QUERY_TAG);
            // MaxReturned is one, so the reply carries at most one bank account; the query does
            // not say which one.
            invoiceQuery.AppendChild(XmlHelper.CreateXmlElement(docQB, Fields.MAXRETURNED, Constants.IntegerOne));
            invoiceQuery.AppendChild(XmlHelper.CreateXmlElement(docQB, "AccountType", "Bank"));
            inner.AppendChild(invoiceQuery);
            string response = QBReadService.ProcessQuery(docQB.OuterXml);

            // On any status other than success the method returns null.
            if (QbXmlUtils.FetchStatusCode(response, Strings.ACCOUNT_RET) == Constants.RequestSucceeded)
            {
                account  = new FieldRefEntity();
                string listid = QbXmlUtils.ProcessResponseForTag(response, Fields.LIST_ID);
                account.ListID = listid;
            }
            return account;
        }

    }
}
