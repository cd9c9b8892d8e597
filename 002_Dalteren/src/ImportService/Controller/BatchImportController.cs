/*
 * Turns one batch of source records, grouped by request id, into a single QuickBooks request
 * envelope, sends it, and passes the reply on for status updates and follow-up requests.
 * OrchestrateImport builds one entity and one XML element per group. When a group fails, it
 * records the error against that group's rows and moves on. The envelope is sent only if enough
 * request nodes were added. A non-empty reply goes to ResponseController and then to
 * PostImportActionController, together with the entities built here. Once every record is
 * processed, the method stops the scheduled routine and writes job metadata, and it pauses for the
 * configured delay before returning.
 */
using System;
using Dalteren.Common;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using QBService;
using ImportService.Builder;
using ImportService.Transformer;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

namespace ImportService.Controller
{
    /// <summary>
    /// Controller class for batch handling
    /// </summary>
    internal class BatchImportController
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(BatchImportController));

        /// <summary>
        /// To get BatchOrchestrator function
        /// </summary>
        /// <returns></returns>
        public static BatchOrchestrator GetBatchOrchestrator() => OrchestrateImport;

        /// <summary>
        /// To orchestrate import process
        /// </summary>
        /// <param name="job"></param>
        /// <param name="batchRecordsDict"></param>
        internal static void OrchestrateImport(ImportJob job, Dictionary<string, List<PRIVERIOEntity>> batchRecordsDict)
        {
            // A stopped job sends no request at all. Every group is reported as interrupted, and
            // the method returns before the send, the completion check and the delay.
            if (job.IsStopped)
            {
                foreach (var kv in batchRecordsDict)
                {
                    var priverioRecords = kv.Value;
                    ResponseStatus status = new ResponseStatus(JobStatus.INTERRUPTED, new List<ExecutionError> { new ExecutionError(null, Constants.ImportInterruptedException, null) });
                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }

                return;
            }

            //Create a Request xml
            XmlDocument xmlDoc = new XmlDocument();
            // The id keeps the first 23 characters of the GUID text, which are its first four hex
            // groups and their three hyphens, e.g. 1a2b3c4d-5e6f-7a8b-9c0d.
            string batchMessageId = Guid.NewGuid().ToString().Substring(0, 23);
            XmlElement envelope = XmlHelper.ContructXMLHead(xmlDoc, batchMessageId);
            List<QBEntity> qbEntities = new List<QBEntity>();

            string responseXML = "";

            // Registers the batch id with an empty row list that the loop fills per group;
            // PostImportActionController.ProcessResponse looks up such a list by message id to
            // mark every row when a reply can't be parsed.
            job.MessageDictionary.Add(batchMessageId, new List<string>());

            var recordCount = batchRecordsDict.Values.Sum(x => x.Count);

            LOG.Info("OrchestrateImport BatchMessageId - {0} entities - {1}", batchMessageId, string.Join(",", batchRecordsDict.Keys.ToArray()));

            LOG.Info("OrchestrateImport BatchMessageId - " + batchMessageId);

            foreach (var kv in batchRecordsDict)
            {
                string requestId = kv.Key;
                var priverioRecords = kv.Value;

                try
                {
                    // Row numbers are recorded before the entity is built, so the rows of a group
                    // that fails below are still listed under this batch.
                    job.MessageDictionary[batchMessageId].AddRange(priverioRecords.Select(x => x.RowNumber).ToList());

                    LOG.Debug("OrchestrateImport - BuildEntity BatchMessageId - {0} , MessageId - {1}", batchMessageId, requestId);
                    // Each group yields one entity and one element appended to the shared
                    // envelope. The entity is kept for the post-import actions even if the XML
                    // step after it throws.
                    QBEntity qbEntity = PRIVERIOBuilder.GetEntity(job, batchMessageId, priverioRecords);
                    qbEntities.Add(qbEntity);

                    LOG.Debug("OrchestrateImport - ConstructXML BatchMessageId - {0} , MessageId - {1}", batchMessageId, requestId);
                    XmlElement element = XMLTransformer.GetXML(job, xmlDoc, qbEntity);
                    envelope.AppendChild(element);
                }
                catch (ImportService.Helper.ImportException e)
                {
                    // Build failures are handled per group: that group's rows get an error status
                    // and the loop continues, so one bad group doesn't stop the others from being
                    // sent.
                    ResponseStatus status = new ResponseStatus(JobStatus.ERROR, e.ExecutionErrors);

                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }
                catch (ImportService.Helper.DuplicateEntityException)
                {
                    // The message is the job's entity name followed directly by the duplicate
                    // text, with nothing inserted between them.
                    string message = string.Concat(job.JobContext.Entity, ErrorConstants.errors[Constants.DUPLICATE_ENTITY_MSG]);

                    ResponseStatus status = new ResponseStatus(JobStatus.DUPLICATE, new List<ExecutionError> { new ExecutionError(null, message, null) });

                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }
                catch (ImportService.Helper.ImportInterruptedException)
                {
                    ResponseStatus status = new ResponseStatus(JobStatus.INTERRUPTED, new List<ExecutionError> { new ExecutionError(null, Constants.ImportInterruptedException, null) });

                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }
                catch (ImportService.Helper.UnSupportedOperationException e)
                {
                    string message = e.Operation + ErrorConstants.errors[Constants.NOT_SUPPORTED];

                    ResponseStatus status = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError> { new ExecutionError(null, message, null) });

                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }
                catch (QBException e)
                {
                    // QuickBooks errors are reported as a message with a null status. A terminated
                    // connection stops the job and replaces the text with the generic QuickBooks
                    // error, but the loop still builds the remaining groups of this batch.
                    string errorMesasge = e.QBErrorMessage;

                    //if the quickbooks connection is terminated, abort the import
                    if (e.QBErrorMessage.Contains(Constants.QUICKBOOKS_CONNECTION_TERMINATED_MESSAGE))
                    {
                        job.StopImport();
                        errorMesasge = ErrorConstants.errors[Constants.QB_ERROR];
                    }

                    ResponseController.UpdateJobWithError(job, errorMesasge, priverioRecords, null);
                }
                catch (Exception e)
                {
                    LOG.Error("Exception in batch creation", e, batchMessageId, requestId);
                    ResponseStatus status = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError> { new ExecutionError(null, e.Message, null) });

                    ResponseController.UpdateJobWithError(job, null, priverioRecords, status);
                }

            }

            LOG.Info("OrchestrateImport - sending batch to QBUpsertService BatchMessageId - " + batchMessageId);
            try
            {
                // The batch is sent only when the descendant XPath matches more than two nodes;
                // otherwise responseXML stays empty and the response processing below is skipped.
                if (xmlDoc.SelectNodes(ConstantDefinitions.QBXMLMSGSRQXPathDescendant).Count > 2)
                {
                    LOG.Info("OrchestrateImport - sent batch to QBUpsertService BatchMessageId - " + batchMessageId);

                    responseXML = QBUpsertService.UpsertRecords(batchMessageId, xmlDoc);//Sending XMl to qbRequetProcessor

                    LOG.Info("OrchestrateImport - received response from QBUpsertService BatchMessageId - " + batchMessageId);
                }
            }
            catch (Exception e)
            {
                // A send failure affects the whole batch. The outer message is checked in order
                // and the first match wins. A terminated-connection error stops the job and flags
                // it for reconnection, a not-responding error only changes the text, and the
                // connection-terminated message stops the job with the generic text. With no
                // match, the inner exception's message is used, which is null when there is no
                // inner exception.
                string qbErrorMessage = e.InnerException?.Message;
                string message = e.Message;

                if (!string.IsNullOrEmpty(message) && message.Contains(Constants.QUICKBOOKS_CONNECTION_TERMINATED_ERROR))
                {
                    job.StopImport(); //if the quickbooks connection is terminated, abort the import
                    job.QuickBooksConnectionTerminated = true;  //recording this flag to reconnect at post import actions
                    qbErrorMessage = Constants.QUICKBOOKS_CONNECTION_TERMINATED_ERRORMESSAGE;
                }
                else if (!string.IsNullOrEmpty(message) && message.Contains(Constants.QUICKBOOKS_NOT_RESPONDING_ERROR))
                    qbErrorMessage = Constants.QUICKBOOKS_NOT_RESPONDING_ERRORMESSAGE;

                else if (!string.IsNullOrEmpty(message) && message.Contains(Constants.QUICKBOOKS_CONNECTION_TERMINATED_MESSAGE))
                {
                    job.StopImport();
                    qbErrorMessage = ErrorConstants.errors[Constants.QB_ERROR];
                }

                // Flattens all groups into one list so every record of the batch gets the error,
                // which is passed along with the number of groups.
                var jobPRIVERIOEntries = batchRecordsDict.Values?.SelectMany(x => x)?.ToList();

                ResponseController.UpdateCompleteJobWithError(job, qbErrorMessage, jobPRIVERIOEntries, null, batchRecordsDict.Keys.Count);

                LOG.Error("QuickBooks Import Exception..!!", e, batchMessageId);
            }

            // Response processing and post-import actions run only when a reply came back, and
            // they receive every entity built in the loop.
            if (!string.IsNullOrEmpty(responseXML))
            {
                ResponseController.ProcessResponse(job, responseXML, batchMessageId);
                LOG.Info("OrchestrateImport - after response processor completed. Sending for post import actions BatchMessageId - " + batchMessageId);
                PostImportActionController.OrchestratePostImportActions(job, qbEntities);
                LOG.Info("OrchestrateImport - post import actions completed BatchMessageId - " + batchMessageId);
            }


            // The completion check runs after every batch that wasn't stopped, whether or not
            // anything was sent.
            if (job.ProcessedCount == job.TotalCount)
            {
                LOG.Info("Import Completed - {0}, {1}, {2}, {3} ",job.TotalCount,job.ProcessedCount,job.SuccessCount,job.ErrorCount);

                //stop the job scheduler
                ImportJob.StopRoutine();

                //to write the metadata (Logo and ChartOfAccounts)
                JobMetaData.WriteMetaData(job);
            }

            // Spaces out successive batches; a stopped job skips this because it returned early.
            System.Threading.Thread.Sleep(job.JobContext.Delay);

        }
    }
}
