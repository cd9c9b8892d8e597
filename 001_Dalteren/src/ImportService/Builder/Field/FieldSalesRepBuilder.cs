/*
 * Resolves a sales rep name to a list ID, first by full name and then by initials, and adds a
 * warning when neither matches. A private CreateEntity builds a qbXML SalesRepAdd request holding
 * the name and sends it through QBUpsertService. It reads the request status from the response. On
 * a complete status it extracts the new ID, records it in the job's execution data and stores an
 * entity detail through DBHelper.
 */
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;

namespace ImportService.Builder.Field
{
    internal class FieldSalesRepBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldSalesRepBuilder));

        internal static FieldRefEntity GetField(ImportJob job, BuilderContext builderContext)
        {
            // Stays null for an empty name or when both lookups miss. A missing sales rep gives
            // only a warning, with no creation attempt.
            FieldRefEntity fieldRefEntity = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                string listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.SalesRep, LookUpStrategy.FULL_NAME);

                if (string.IsNullOrEmpty(listID))
                {
                    // The second try matches the name against sales rep initials, so the import
                    // value may be either the full name or the initials.
                    listID = FieldEntityRefBuilder.FetchEntity(job, builderContext, EntityType.SalesRep, LookUpStrategy.INITIAL);
                }


                if (!string.IsNullOrEmpty(listID))
                {
                    fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = listID;
                }
                else
                {
                    string warningMessage = string.Format(ErrorConstants.errors[ErrorConstants.ERROR_IS_1032], "SalesRep", builderContext.Name);
                    builderContext.CreateAndAddWarning(ErrorConstants.ERROR_IS_1032, warningMessage, "SalesRep");
                }
            }
            return fieldRefEntity;
        }

        /// <summary>
        /// Returns the new ID. Returns null when the request throws, reports the error status, or
        /// reports the warning status.
        /// </summary>
        private static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            #region QbXml
            // Creates XML output by building an XML document
            // in memory. You can print this concatenated string
            // to see all of the QBXMLMsgsRq and QBXML tags
            XmlDocument inputXMLDoc = new XmlDocument();

            // To successfully ADD a Name, you must set the requiredQBXMLVersion 
            // attribute. 
            XmlElement qbXMLMsgsRq = Dalteren.Common.QbXmlUtils.PrepareXmlEnvelope(inputXMLDoc, QBSessionManager.MaxVersion);
            // The request nests as SalesRepAddRq containing SalesRepAdd, which holds only the Name
            // element. It sits inside the envelope from PrepareXmlEnvelope at
            // QBSessionManager.MaxVersion.
            XmlElement salesRepAddRq = inputXMLDoc.CreateElement("SalesRepAddRq");
            XmlElement salesRepAdd = inputXMLDoc.CreateElement("SalesRepAdd");

            salesRepAdd.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(inputXMLDoc, "Name", builderContext.Name));

            salesRepAddRq.AppendChild(salesRepAdd);
            qbXMLMsgsRq.AppendChild(salesRepAddRq);

            string outputXML = null;
            // caseText stays null if the call throws, so neither status branch below matches and
            // null is returned.
            string caseText = null;

            try
            {
                // Do the request
                outputXML = QBService.QBUpsertService.UpsertRecords(null, inputXMLDoc);
                // The requestID attribute of SalesRepAddRs is what gets compared against the
                // status constants below.
                caseText =  Dalteren.Common.QbXmlUtils.ProcessResponseForTagAttribute( outputXML, "SalesRepAddRs", "requestID");
            }
            catch (QBException qbe)
            {
                // A QBException is only logged. It is not rethrown and adds no error to the
                // context.
                LOG.Error("Error creating SalesRepAdd on QB",qbe,builderContext.Name,builderContext.TxnNumber);
            }
            #endregion
            string sRepID = null;
            // The error status logs the raw response and adds a CLS_1000 error whose text is the
            // CLS_1014 message formatted with the name.
            if (caseText == (string)FieldConstants.RET_CODE_ERROR)
            {
                LOG.Error("QbXml processing error", new Exception(outputXML), builderContext.Name, builderContext.TxnNumber);
                string errorMessage = string.Format(ErrorConstants.errors["CLS_1014"], builderContext.Name);
                builderContext.CreateAndAddError("CLS_1000", errorMessage, builderContext.FieldName, true);
            }
            else if (caseText == (string)FieldConstants.STATUS_COMPLETE || caseText == (string)FieldConstants.STATUS_WARN)
            {
                // With the warning status no ID is read, so the method returns null and nothing is
                // stored.
                if (caseText != (string)FieldConstants.STATUS_WARN)
                {
                    sRepID = Dalteren.Common.QbXmlUtils.ProcessResponseForTag(outputXML, "SalesRepRet");

                    // The ID is recorded against the transaction number in the job's execution
                    // data. It is then saved as an entity detail with the sales rep type and the
                    // name passed twice.
                    job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Class, sRepID));

                    // Store entityMetaData
                    DBHelper.Insert(new GenericEntityDetail(sRepID, EntityType.SalesRep.ToString(), builderContext.Name, builderContext.Name,null));
                }
            }
            return sRepID;
        }
    }
}
