/*
 * Runs one batch cycle of an import job. Each batch is built into an entity and turned into an XML
 * request, and all requests go into one shared document that is sent in a single upsert. A failure
 * while building a batch is recorded against that batch only, but a failed upsert marks every
 * batch in the cycle as failed. A non-empty upsert response is processed and then drives the
 * post-import actions for the entities built here. The call then checks whether the job is
 * complete and sleeps for the job's delay.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using ImportService.Builder;
using ImportService.Transformer;
using QBService;
using ImportService.Helper;

namespace ImportService.Controller
{
    class BatchImportController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BatchImportController));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BatchOrchestrator GetBatchOrchestrator()
        {
            return OrchestrateImport;
        }


        /// <summary>
        /// Each dictionary key is logged as the batch's label, and each value is one batch of
        /// records; error statuses are always applied to a whole batch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrchestrateImport(ImportJob job, Dictionary<string, List<PRIVERIOEntity>> batchRecordsDict)
        {

            // A stopped job builds and sends nothing: every batch is marked INTERRUPTED with the
            // connection message, and the method returns before the completion check and the
            // sleep.
            if (job.IsStopped)
            {
                foreach (var pair in batchRecordsDict)
                {
                    var batch = pair.Value;
                    var responseStatus = new ResponseStatus(JobStatus.INTERRUPTED, ErrorConstants.errors[EntityConstants.INTERRUPTED_BY_CONNECTION]);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }
                return;
            }

            var xmlDoc = new XmlDocument();
            // A GUID in the default 36-character format keeps its first four groups, for example
            // "a1b2c3d4-e5f6-4a7b-8c9d". This becomes the message id used in the logs, the request
            // head and MessageDictionary.
            string messageId = Guid.NewGuid().ToString().Substring(0, 23);
            var qbXMLMsgsRq = XmlHelper.ContructXMLHead(xmlDoc, messageId);

            List<QBEntity> qbEntities = new List<QBEntity>();
            string upsertResponse = "";


            // Add throws if this id is already present. The list gathers the row numbers of every
            // batch attempted here, including batches that later fail to build.
            job.MessageDictionary.Add(messageId, new List<string>());
            LOG.Info("Thread {0} is processing batch {1}", messageId, string.Join(",", batchRecordsDict.Keys.ToArray()));

            LOG.Info("Thread {0} starts", messageId);
            foreach (var pair in batchRecordsDict)
            {
                var rowNumber = pair.Key;
                var batch = pair.Value;
                try
                {

                    job.MessageDictionary[messageId].AddRange(batch.Select(x => x.RowNumber).ToList());
                    LOG.Debug("Thread {0} is processing {1}", messageId, rowNumber);
                    var qbEntity = PRIVERIOBuilder.GetEntity(job, messageId, batch);
                    // The entity is kept before XML conversion, so if GetXML throws, it stays in
                    // qbEntities and still reaches the post-import actions even though its element
                    // is never appended.
                    qbEntities.Add(qbEntity);

                    LOG.Debug("Thread {0} notify Transformer. {1}", messageId, rowNumber);

                    var xmlElement = XMLTransformer.GetXML(job, xmlDoc, qbEntity);
                    qbXMLMsgsRq.AppendChild(xmlElement);
                }
                catch (ImportException e)
                {
                    // Each catch maps one failure to a status for this batch alone; its element is
                    // not appended, and the loop goes on with the remaining batches.
                    var responseStatus = new ResponseStatus(JobStatus.ERROR, e.ExecutionErrors);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }
                catch (DuplicateEntityException)
                {
                    string errorMessage = job.JobContext.Entity + ErrorConstants.errors[EntityConstants.DUPLICATE_MESSAGE];
                    var responseStatus = new ResponseStatus(JobStatus.DUPLICATE, errorMessage);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }
                catch (ImportInterruptedException)
                {
                    var responseStatus = new ResponseStatus(JobStatus.INTERRUPTED, ErrorConstants.errors[EntityConstants.INTERRUPTED_BY_CONNECTION]);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }
                catch (UnSupportedOperationException e)
                {
                    string errorMessage = e.Operation + ErrorConstants.errors[EntityConstants.UNSUPPORTED_OPERATION];

                    var responseStatus = new ResponseStatus(JobStatus.ERROR, errorMessage);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }
                catch (QBService.QBException e)
                {
                    string errorMessage = e.QBErrorMessage;

                    // A duplicate-currency message stops the whole job and replaces the QuickBooks
                    // text with the foreign-currency error; any other QuickBooks message is passed
                    // through unchanged, with a null status.
                    if (e.QBErrorMessage.Contains(EntityConstants.DUPLICATE_CURRENCY_ERROR))
                    {
                        job.StopImport();
                        errorMessage = ErrorConstants.errors[EntityConstants.QB_FOREIGN_CURRENCY_ERROR];
                    }

                    ResponseController.UpdateJobWithError(job, errorMessage, batch, null);
                }
                catch (Exception e)
                {
                    LOG.Error("Thread {0} caught Exception {1}", e, messageId, rowNumber);
                    ResponseStatus responseStatus = new ResponseStatus(JobStatus.ERROR, e.Message);
                    ResponseController.UpdateJobWithError(job, null, batch, responseStatus);
                }

            }
            LOG.Info("Thread {0} executes transaction", messageId);

            try
            {
                var qbXMLMsgsRqChildNodes = xmlDoc.SelectNodes(ConstantDefinitions.QBXMLMSGSRQXPathDescendant);
                // The upsert runs only when the XPath finds more than two nodes; otherwise
                // upsertResponse stays empty and the response handling below is skipped.
                if (qbXMLMsgsRqChildNodes.Count > 2)
                {
                    LOG.Info("Thread {0} wants to lock for upserting", messageId);
                    upsertResponse = QBUpsertService.UpsertRecords(messageId, xmlDoc);
                    LOG.Info("Thread {0} released the lock for upserting", messageId);
                }
            }
            catch (Exception e)
            {
                // Starts from the inner exception's message, which is null when there is none. It
                // is replaced only when the outer message contains a known marker, checked in the
                // order proxy, connection, duplicate currency.
                string errorMessage = e.InnerException?.Message;
                string exceptionMessage = e.Message;
                if (!string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Contains(EntityConstants.PROXY_DLL_ERROR))
                {
                    job.StopImport();
                    job.QuickBooksConnectionTerminated = true;
                    errorMessage = ErrorConstants.errors[EntityConstants.QB_PROXY_DLL_ERROR];
                }
                else if (!string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Contains(EntityConstants.QB_CONNECTION_ERROR))
                {
                    errorMessage = ErrorConstants.errors[EntityConstants.QB_CONNECTION_ERROR];
                }
                else if (!string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Contains(EntityConstants.DUPLICATE_CURRENCY_ERROR))
                {
                    job.StopImport();
                    errorMessage = ErrorConstants.errors[EntityConstants.QB_FOREIGN_CURRENCY_ERROR];
                }

                // Records of every batch, including those that already failed while building, are
                // marked failed together, with the batch count.
                var allEntities = batchRecordsDict.Values?.SelectMany(x => x)?.ToList();
                ResponseController.UpdateCompleteJobWithError(job, errorMessage, allEntities, null, batchRecordsDict.Keys.Count);
                LOG.Error("Thread {0} is caught QBException", e, messageId);
            }

            if (!string.IsNullOrEmpty(upsertResponse))
            {
                ResponseController.ProcessResponse(job, upsertResponse, messageId);
                LOG.Info("Thread {0}, processed the Response.", messageId);
                PostImportActionController.OrchestratePostImportActions(job, qbEntities);
                LOG.Info("Thread {0}, performed Post Import action.", messageId);
            }


            // Completion needs exact equality of the processed and total counts, so only the call
            // that reaches it stops the routine and writes the metadata.
            if (job.ProcessedCount == job.TotalCount)
            {
                LOG.Info("Import Completed for Job with, Total : {0} , Processed : {1} , Success : {2} , Failed : {3}", job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount);
                ImportJob.StopRoutine();
                JobMetaData.WriteMetaData(job);
            }
            Thread.Sleep(job.JobContext.Delay);

        }

    }
}
