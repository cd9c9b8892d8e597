/*
 * Runs a second upsert round after a batch's response has been handled. Custom fields are linked
 * to the QuickBooks ids recorded for their requests, and linked payment requests for the same
 * entities are added after them, all in one document that is sent only when it has content.
 * ProcessResponse reads the reply. A successful payment records its TxnID as linked-transaction
 * execution data, a successful custom field is only logged, and an error is translated and stored
 * against every row of the failing request.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Transformer;
using ImportService.Helper;
using QBService;
using System.Runtime.CompilerServices;

namespace ImportService.Controller
{
    class PostImportActionController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ResponseProcessor));
        /// <summary>
        /// Created once when the type initializes and reused for every custom field.
        /// </summary>
        private static ImportService.Transformer.Transformer customFieldTransformer = XMLTransformer.GetCustomFieldTransformer();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrchestratePostImportActions(ImportJob job, List<QBEntity> qbEntities)
        {
            LOG.Info("Started processing of post import process.");

            var xmlDoc = new XmlDocument();
            string messageId = Guid.NewGuid().ToString().Substring(0, 23);
            XmlElement qbXMLMsgsRq = XmlHelper.ContructXMLHead(xmlDoc, messageId);

            // Custom fields are appended before linked transactions, so they come first in the
            // request document.
            qbEntities?.ForEach(qbEntity =>
            {
                qbEntity.CustomFields?.ForEach(customField =>
                {
                    ResponseStatus responseStatus;
                    // Fields whose request has no result or an empty QbId are skipped, because
                    // there is no entity id to link them to.
                    job.JobResult.TryGetValue(customField.RequestId, out responseStatus);
                    if (responseStatus != null && !string.IsNullOrEmpty(responseStatus.QbId))
                    {
                        customField.LinkedEntityID = responseStatus.QbId;
                        XmlElement xmlElement = customFieldTransformer(job, xmlDoc, customField);
                        qbXMLMsgsRq.AppendChild(xmlElement);
                    }

                });
            });


            qbEntities?.ForEach(qbEntity =>
            {
                LinkedTxnController.ConstructLinkedTxn(job, xmlDoc, qbEntity)?.ForEach(xmlElement =>
                {
                    qbXMLMsgsRq.AppendChild(xmlElement);
                });
            });


            var qbXMLMsgsRqChildNodes = xmlDoc.SelectNodes(ConstantDefinitions.QBXMLMSGSRQXPathDescendant);
            // As in the batch upsert, nothing is sent and no response is processed unless the
            // selection holds more than two nodes.
            if (qbXMLMsgsRqChildNodes.Count > 2)
            {
                string upsertResponse = QBUpsertService.UpsertRecords(messageId, xmlDoc);
                ProcessResponse(job, upsertResponse, messageId);
            }
            LOG.Info("Post Import Completed.");

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessResponse(ImportJob job, string responseXML, string messageId)
        {
            LOG.Info("Started parsing response for thread {0}", messageId);

            try
            {
                var auxiliaryDoc = XDocument.Parse(responseXML);

                // Each child of a response node is the reply to one request; its statusCode and
                // element name choose the branch below.
                foreach (XElement element in auxiliaryDoc.Descendants(Constant.RESPONSE_NODE_NAME).Nodes())
                {
                    var status = element.Attribute(XName.Get("statusCode")).Value;
                    var requestId = element.Attribute(XName.Get("requestID")).Value;

                    var noOfRecord = job.RequestMap[requestId].RowNumbers.Length;

                    var currentEntityType = element.Name.ToString();
                    ResponseStatus responseStatus;
                    // An existing status for this request is reused, so new errors are added to
                    // earlier ones instead of replacing them.
                    job.JobResult.TryGetValue(requestId, out responseStatus);
                    if (responseStatus == null)
                    {
                        responseStatus = new ResponseStatus();
                    }
                    // Replies named DataExtAddRs or DataExtModRs belong to custom fields.
                    bool isCustomElement = currentEntityType == "DataExtAddRs" || currentEntityType == "DataExtModRs";

                    // A successful payment response carries the payment's TxnID, which is recorded
                    // as linked-transaction execution data; a custom-field response has none.
                    if (status == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK && !isCustomElement)
                    {
                        LOG.Debug("Thread {0} got success for {1}", messageId, requestId);

                        var txnId = element.Descendants().Where(p => p.Name.LocalName == "TxnID").FirstOrDefault().Value;

                        job.AddToExecutionDictionary(requestId, new ExecutionData(EntityType.LinkedTxn, txnId));

                    }
                    else if (status == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK & isCustomElement)
                    {
                        LOG.Debug("Thread {0} got success for {1}", messageId, requestId);
                    }
                    else
                    {
                        var responseErrorMessage = element.Attribute(XName.Get("statusMessage")).Value;
                        var executionErrors = ErrorTranslatorHelper.TranslateError(job, responseErrorMessage);
                        LOG.Debug("Thread {0} got Error for {1}", messageId, requestId);
                        if (responseStatus.ExecutionErrors != null)
                        {
                            responseStatus.ExecutionErrors.AddRange(executionErrors);
                        }
                        else
                        {
                            responseStatus.ExecutionErrors = executionErrors;
                        }


                        // The same status object is stored for every row of the request, so all
                        // its rows share one error list.
                        foreach (var rowNumber in job.RequestMap[requestId].RowNumbers)
                        {
                            job.AddToJobResult(rowNumber, responseStatus);
                        }

                    }
                }
            }
            catch (XmlException e)
            {
                LOG.Error("Thread {0}, caught exception for Parsing Response", e, messageId);


                // When the response cannot be parsed, the whole response text is translated as the
                // error and applied to every row registered under this message id.
                List<ExecutionError> executionErrors = ErrorTranslatorHelper.TranslateError(job, responseXML);
                ResponseStatus status = new ResponseStatus(JobStatus.ERROR, executionErrors);

                foreach (var rowNumber in job.MessageDictionary[messageId])
                {
                    job.AddToJobResult(rowNumber, status);
                }
            }

            LOG.Info("Completed parsing response for thread {0}", messageId);
        }
    }

}
