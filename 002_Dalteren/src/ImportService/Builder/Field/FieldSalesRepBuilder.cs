/*
 * Resolves a sales rep reference from the context's name. It tries a full-name match first, then a
 * match on initials. A miss is only a warning and yields null. The class also holds a private
 * helper that sends a SalesRepAdd request through the upsert service. On success, that helper
 * records the new ListID in the job's execution dictionary and in the local entity table.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using System;
using System.Xml;
using ImportService.Helper;

namespace ImportService.Builder.Field
{
    class FieldSalesRepBuilder: FieldEntityRefBuilder
    {

        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(FieldSalesRepBuilder));

        internal static FieldRefEntity GetField(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            FieldRefEntity fieldSalesRep = null;

            if(!String.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FetchEntity(job, builderContext, EntityType.SalesRep, LookUpStrategy.FULL_NAME);
                if(String.IsNullOrEmpty(listID))
                {
                    // The second lookup retries the same name as initials. For example, a name
                    // that fails as a full name can still match a rep whose initials equal it.
                    listID = FetchEntity(job, builderContext, EntityType.SalesRep, LookUpStrategy.INITIAL);
                }
                if(!String.IsNullOrEmpty(listID))
                {
                    fieldSalesRep = new FieldRefEntity();
                    fieldSalesRep.ListID = listID;
                }
                else
                {
                    string errorMessage = String.Format(ImportService.Helper.ErrorConstants.errors[ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE]
                                                    , "SalesRep", builderContext.Name);
                    builderContext.CreateAndAddWarning(ImportService.Helper.ErrorConstants.WARN_COULD_NT_FIND_OR_CREATE, errorMessage, "SalesRep");                
                }
            }
            return fieldSalesRep;
        }

        /// <summary>
        /// Builds a qbXML envelope at the session's maximum version, containing one SalesRepAdd
        /// element with only the Name. It sends the request and reads the statusCode attribute of
        /// SalesRepAddRs.
        /// </summary>
        private static string CreateEntity(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement parent = Dalteren.Common.QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
            XmlElement qbXmlMsgsRq = doc.CreateElement("SalesRepAddRq");
            XmlElement salesRepAdd = doc.CreateElement("SalesRepAdd");
            salesRepAdd.AppendChild(XmlHelper.CreateXmlElement(doc, "Name", builderContext.Name));
            
            qbXmlMsgsRq.AppendChild(salesRepAdd);
            parent.AppendChild(qbXmlMsgsRq);

            string xmlResponse = null;
            string statusCode = null;
            // A QBException is logged and swallowed. statusCode stays null, so neither branch
            // below matches and null is returned.
            try
            {
                xmlResponse = QBUpsertService.UpsertRecords(null, doc);
                statusCode = QbXmlUtils.ProcessResponseForTagAttribute(xmlResponse, "SalesRepAddRs", "statusCode");
            }
            catch (QBException me)
            {
                LOG.Error("Exception occured while creating Sales Rep", me, builderContext.Name, builderContext.TxnNumber);
            }

            string listID = null;
            // Status "500" is logged together with the raw response and turned into a
            // HAS_NO_ACCOUNT error on the context, and null is returned.
            if (statusCode == "500")
            {
                LOG.Error("Tag ListID with accttype NonPosting is not supported.", new Exception(xmlResponse), builderContext.Name, builderContext.TxnNumber);
                string errorMessge = string.Format("No account was mapped for an entry");
                builderContext.CreateAndAddError(ImportService.Helper.ErrorConstants.HAS_NO_ACCOUNT, errorMessge, builderContext.FieldName, true);
                return listID;
            }
            else if (("0" == statusCode || "2000" == statusCode) && statusCode != "2000")
            {
                listID = QbXmlUtils.ProcessResponseForTag(xmlResponse, "ListID");
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(Dalteren.PRIVERIO.EntityType.Class, listID));

                // The name is stored as both names of the local entity record.
                ImportService.Helper.DBHelper.Insert(new GenericEntityDetail(listID, EntityType.SalesRep.ToString(), builderContext.Name, builderContext.Name));
            }
            return listID;
        }

    }
}
