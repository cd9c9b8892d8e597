/*
 * Sends a second QuickBooks request after a batch has been answered, carrying custom fields of
 * created entities and the payments from LinkedTxnController, and folds the reply back into the
 * job. OrchestratePostImportActions builds a fresh envelope and adds custom-field elements before
 * any payment elements. ProcessResponse reads each answer in the reply. It records the TxnID of
 * successful custom-field answers, only logs successful payments, and attaches translated errors
 * to every row of a failed request.
 */
using ImportService.Helper;
using ImportService.Transformer;
using Quartz.Job;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using QBService;
using System.Xml.Linq;

namespace ImportService.Controller
{
    #region Post Import actions
    /// <summary>
    /// This class performs post import actions
    ///  (1) adds the custom fields of the created entities
    ///  (2) applies payments to the created invoices and bills
    /// </summary>
    internal class PostImportActionController
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(Helper.ResponseProcessor));
        /// <summary>
        /// The custom-field transformer is fetched once for the class and shared by all jobs.
        /// </summary>
        private static Transformer.Transformer customFieldTransformer = XMLTransformer.GetCustomFieldTransformer();

        internal static void OrchestratePostImportActions(ImportJob job, List<Dalteren.PRIVERIO.QBEntity> qbEntities)
        {
            LOG.Info("OrchestratePostImportActions");

            //Create a Request xml
            XmlDocument xmlDoc = new XmlDocument();
            // This request gets its own message id, separate from the batch id of the import it
            // follows.
            string batchMessageId = Guid.NewGuid().ToString().Substring(0, 23);
            XmlElement qbXMLMsgsRq = Helper.XmlHelper.ContructXMLHead(xmlDoc, batchMessageId);

            //iterate over custom fields of all qb entities created
            qbEntities?.ForEach(qbEntity =>
            {
                qbEntity.CustomFields?.ForEach(customField =>
                {
                    //check whether the request is created in quickbooks
                    Dalteren.PRIVERIO.ResponseStatus status;
                    // A field is skipped when its request has no status or an empty QbId;
                    // otherwise that QbId becomes the entity the field is linked to.
                    job.JobResult.TryGetValue(customField.RequestId, out status);

                    if (status != null && !string.IsNullOrEmpty(status.QbId))
                    {
                        customField.LinkedEntityID = status.QbId;

                        XmlElement linkedTxnXMLElement = customFieldTransformer(job, xmlDoc, customField);
                        qbXMLMsgsRq.AppendChild(linkedTxnXMLElement);
                    }
                });
            });

            //iterate over linked transactions (for RR)
            qbEntities?.ForEach(qbEntity =>
            {
                // Payments are appended after all custom fields, so custom-field requests come
                // first in the envelope.
                LinkedTxnController.ConstructLinkedTxn(job, xmlDoc, qbEntity)?.ForEach(xmlElement => qbXMLMsgsRq.AppendChild(xmlElement));
            });

            //upsert to quickbooks if there are requests created in the xml another time
            if (xmlDoc.SelectNodes(Constants.QBXMLMSGSRQ).Count > 2)
            {
                // Reached only when more than two nodes match the message-request name; if no
                // custom fields or payments were added, no request goes out and no reply is
                // processed.
                string responseCustomFieldXML = QBUpsertService.UpsertRecords(batchMessageId, xmlDoc);

                //Process response
                ProcessResponse(job, responseCustomFieldXML, batchMessageId);
            }

            LOG.Info("OrchestratePostImportActions:exit");
        }

        /// <summary>
        /// Extracts data from response xml and updates query result xml response
        /// </summary>
        /// <param name="job"></param>
        /// <param name="responseXML"></param>
        public static void ProcessResponse(ImportJob job, string responseXML, string messageId)
        {
            LOG.Info("ProcessResponse messageId - " + messageId);
            
            //Extract relavant data from response xml
            responseXML = responseXML.Replace(Constants.QB_SSP, "");

            try
            {
                // The QB_SSP text was stripped before parsing. Each child of the response message
                // element is one answer, identified by its statusCode and requestID attributes.
                var response = XDocument.Parse(responseXML).Descendants(Constants.QBXMLMSGSRS);
                foreach (XElement item in response.Nodes())
                {
                    string statusCode = item.Attribute(XName.Get(Constants.STATUS_CODE)).Value;
                    string RequestID = item.Attribute(XName.Get(Constants.REQUEST_ID)).Value;
                    var recordCount = job.RequestMap[RequestID].RowNumbers.Length;
                    XName nodeName = item.Name.ToString();

                    //Custom Field Success and failure
                    Dalteren.PRIVERIO.ResponseStatus status;
                    job.JobResult.TryGetValue(RequestID, out status);
                    // A request with no status gets a new one, so failures below still have an
                    // object to collect errors in.
                    if (status == null)
                        status = new Dalteren.PRIVERIO.ResponseStatus();

                    bool isCreatePaymentResponse = nodeName == Constants.RECEIVEPAYMENTADDRS || nodeName == Constants.BILLPAYMENTCHECKADDRS;
                    // A successful custom-field answer records its first TxnID as LinkedTxn
                    // execution data; a successful payment answer is only logged.
                    if (statusCode == Constants.STATUSOK && !isCreatePaymentResponse)
                    {
                        LOG.Debug("messageId - " + messageId + ", requestId - " + RequestID);
                        string addedTxnID = item.Descendants().Where(p => p.Name.LocalName == Constants.TXN_ID).FirstOrDefault().Value;
                        job.AddToExecutionDictionary(RequestID, new Dalteren.PRIVERIO.ExecutionData(Dalteren.PRIVERIO.EntityType.LinkedTxn, addedTxnID));
                    }
                    else if (statusCode == Constants.STATUSOK && isCreatePaymentResponse)
                        LOG.Debug("messageId - " + messageId + ", requestId - " + RequestID);
                    else
                    {
                        //Failure Action
                        string qbDescription = item.Attribute(XName.Get(Constants.STATUS_MESSAGE)).Value;

                        var executionErrors = ErrorTranslatorHelper.TranslateError(job, qbDescription, null);

                        LOG.Debug("messageId - " + messageId + ", requestId - " + RequestID);

                        // Errors accumulate on the request's existing status, and that same object
                        // is assigned to every row of the request, e.g. a request covering rows 4
                        // and 5 gives both rows the one status.
                        if (status.ExecutionErrors != null)
                            status.ExecutionErrors.AddRange(executionErrors);
                        else
                            status.ExecutionErrors = executionErrors;

                        for (int j = 0; j < job.RequestMap[RequestID].RowNumbers.Length; j++)
                            job.AddToJobResult(job.RequestMap[RequestID].RowNumbers[j], status);
                    }

                }
            }
            catch (XmlException e)
            {
                LOG.Error("Error in ProcessResponse", e, messageId);

                // An unparseable reply is translated as a whole, and every row id listed under
                // this message id in MessageDictionary gets the same ERROR status.
                List<Dalteren.PRIVERIO.ExecutionError> executionErrors = ErrorTranslatorHelper.TranslateError(job, responseXML, null);

                Dalteren.PRIVERIO.ResponseStatus respStatus = new Dalteren.PRIVERIO.ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, executionErrors);

                foreach (string messageid in job.MessageDictionary[messageId])
                    job.AddToJobResult(messageid, respStatus);
            }

            LOG.Info("ProcessResponse messageId - " + messageId + ":exit");
        }
    }
    #endregion
}
