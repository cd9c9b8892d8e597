/*
 * Resolves account names into list references for import lines, and finds a default bank account.
 * GetField looks the name up in the local store and can create the account when the import setting
 * allows it. On an empty or unresolved name it records an error and returns null.
 * FetchDefaultBankAccount sends a one-result account query to the accounting service and returns a
 * reference only when the response status is "0".
 */
using System.Xml;
using System.Xml.Serialization;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using ImportService.Helper;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Field {
    class FieldAccountBuilder : FieldEntityRefBuilder {

        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldAccountBuilder));
        // AccountBuilder.AccountType names of the accounts whose lines name a customer or a vendor.
        internal const string CUSTOMER = "AccountsReceivable", VENDOR = "AccountsPayable";

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext) {
            FieldRefEntity field = new FieldRefEntity();
            if (!string.IsNullOrEmpty(builderContext.Name)) {
                // EntityType is overwritten on the shared context here, so a caller that reuses
                // the context sees Account afterwards.
                builderContext.EntityType = EntityType.Account.ToString();
                GenericEntityDetail entityDetail = DBHelper.FetchAccount(builderContext);
                string listID = entityDetail != null ? entityDetail.ListID : null;
                // Creation runs only when the lookup found no ListID and AutoCreateAccount is on;
                // it can still yield no ListID, which the check below catches.
                if (string.IsNullOrEmpty(listID) && job.JobContext.ImportSetting.AutoCreateAccount) listID = CreateFqnEntity(job, builderContext, EntityType.Account);
                field.ListID = listID;
            }
            // Unlike the class and employee builders, a failure here returns null, so callers must
            // test for null before reading ListID. The key tells an empty name apart from a name
            // that could not be resolved.
            if (string.IsNullOrEmpty(builderContext.Name) || string.IsNullOrEmpty(field.ListID)) {
                field = null;
                string errKey = string.IsNullOrEmpty(builderContext.Name) ? "83e5866e3bd8ff74e9783d6471bbf4fe" : "83270a29ee79848e8b02a0b80cc1ce41";
                builderContext.CreateAndAddError(errKey, ErrorTranslatorHelper.CreateErrorMsg(builderContext, errKey), builderContext.FieldName, false);
            }
            return field;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FieldRefEntity FetchDefaultBankAccount() {
            FieldRefEntity account = null;
            XmlDocument doc = new XmlDocument();
            XmlElement elem = QbXmlUtils.PrepareXmlEnvelope(doc, QBService.QBSessionManager.MaxVersion);

            XmlElement queryElem = doc.CreateElement("AccountQueryRq");
            // Queries the first account of the bank type, which a check bill payment draws on.
            queryElem.AppendChild(XmlHelper.CreateXmlElement(doc, "MaxReturned", "1"));
            queryElem.AppendChild(XmlHelper.CreateXmlElement(doc, "AccountType", "Bank"));
            elem.AppendChild(queryElem);
            string queryRs = QBService.QBReadService.ProcessQuery(doc.OuterXml);
            string returnCode = QbXmlUtils.FetchStatusCode(queryRs, "AccountQueryRs");
            // Any non-zero status leaves the result null.
            if (returnCode == "0") {
                account = new FieldRefEntity();
                string listId = QbXmlUtils.ProcessResponseForTag(queryRs, "ListID");
                account.ListID = listId;
            }
            return account;
        }
    }
}
