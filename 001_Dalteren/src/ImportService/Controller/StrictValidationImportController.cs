/*
 * Imports batches of records in two passes that share the job's row registry and result counters.
 * The first pass builds QB entities for each batch in parallel. It files each batch's row numbers
 * under a new transaction id in job.MessageDictionary and keeps the built entities under the same
 * id. The second pass runs only if no batch threw while building. It sends each batch's entities
 * as one XML request, processes the response and runs post-import actions. If any batch failed,
 * the job is force-completed instead, and in either case finishing checks the processed count
 * against the total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ImportService.Builder;
using ImportService.Helper;
using ImportService.Transformer;
using QBService;
using System.Threading.Tasks;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.Common;
using System.Threading;

namespace ImportService.Controller
{
    class StrictValidationImportController
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(StrictValidationImportController));

        /// <summary>
        /// Stops the JIT from inlining this method, so it keeps its own stack frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static void OrchestrateImport(ImportJob job, Dictionary<string, List<PRIVERIOEntity>>[] batchRecordsDictArray)

        {
            LOG.Info(StringConstantsUtil.STRICT_VALIDATION_MODE_STARTED_MESSAGE, null);

            // Shared by all parallel workers and only ever set to false, so one exception while
            // building any single batch cancels the upsert pass for every batch.
            bool strictValidationSuccess = true;
            JobContext jc = job.JobContext;
            // Maps each transaction id to the entities built for its batch. Workers fill it under
            // a lock, and the second pass reads it.
            Dictionary<string, List<QBEntity>> batchDictEntries = new Dictionary<string, List<QBEntity>>();

            // Each array element is one batch: a dictionary from entity name to its records.
            // JobContext.ThreadCount caps how many batches are built at once.
            Parallel.ForEach(batchRecordsDictArray, new ParallelOptions { MaxDegreeOfParallelism = jc.ThreadCount }, (batchRecordsDict) =>

            {
                // A GUID string in its default form has five hyphenated groups (8-4-4-4-12), so
                // the first 23 characters keep the first four groups and drop the last
                // 12-character group.
                string transactionId = Guid.NewGuid().ToString().Substring(0, 23);
                // This list gathers the row numbers of every record in the batch. The second pass
                // uses it to report per-row results for the whole transaction.
                job.MessageDictionary.Add(transactionId, new List<string>());

                List<QBEntity> entities = new List<QBEntity>();

                foreach (KeyValuePair<string, List<PRIVERIOEntity>> kvp in batchRecordsDict)

                {
                    string entityName = kvp.Key;
                    List<PRIVERIOEntity> records = kvp.Value;
                    ResponseStatus status = null;

                    try

                    {
                        if (!job.IsStopped)

                        {
                            // Row numbers are filed before the entity is built, so they stay
                            // registered under the transaction even if GetEntity throws.
                            job.MessageDictionary[transactionId].AddRange(records.Select(x => x.RowNumber).ToList());
                            QBEntity entity = PRIVERIOBuilder.GetEntity(job, transactionId, records);
                            entities.Add(entity);

                            // Rows get a provisional error status with the continuation message.
                            // It stands for any row whose batch never reaches the upsert pass, for
                            // example when a different batch fails validation.
                            status = new ResponseStatus(JobStatus.ERROR, StringConstantsUtil.STRICT_VALIDATION_CONTINUATION_ERROR);

                            foreach (PRIVERIOEntity record in records)

                            {
                                job.AddToJobResult(record.RowNumber, status);
                            }
                        }

                        else

                        {
                            // When the job is stopped, these records are reported as interrupted
                            // and never built. The success flag stays true.
                            status = new ResponseStatus(JobStatus.INTERRUPTED, StringConstantsUtil.IMPORT_INTERRUPTED_MESSAGE);
                            ResponseController.UpdateJobWithError(job, null, records, status);
                        }

                    }

                    catch (Exception e)

                    {
                        // Exceptions are sorted by comparing their runtime type name with
                        // constants, not by type checks. A subclass with a different name
                        // therefore falls through to the generic branch.
                        strictValidationSuccess = false;
                        string exceptionType = e.GetType().Name;

                        if (exceptionType == StringConstantsUtil.IMPORT_EXCEPTION)

                        {
                            // An ImportException carries its own list of execution errors, and
                            // that list is passed straight into the status.
                            ImportException importException = (ImportException)e;
                            status = new ResponseStatus(JobStatus.ERROR, importException.ExecutionErrors);
                        }

                        else if (exceptionType == StringConstantsUtil.QB_ACCOUNT_NOT_FOUND_EXCEPTION ||
                                 exceptionType == StringConstantsUtil.INVALID_ACCOUNT_TYPE_EXCEPTION ||
                                 exceptionType == StringConstantsUtil.INVALID_ACCOUNT_SUBTYPE_EXCEPTION)

                        {
                            // Account-related exceptions are mapped to a fixed error text, looked
                            // up in ErrorConstants.errors by the exception's type name.
                            ExecutionError executionError = new ExecutionError(null, ErrorConstants.errors[exceptionType], null);
                            status = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError> { executionError });
                        }

                        else

                        {
                            // Any other exception is reported with its own message.
                            ExecutionError executionError = new ExecutionError(null, e.Message, null);
                            status = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError> { executionError });
                        }

                        LOG.Error(StringConstantsUtil.STRICT_VALIDATION_ERROR_MESSAGE, e, null);
                        ResponseController.UpdateJobWithError(job, null, records, status);
                    }
                }

                // Workers run concurrently, so the shared dictionary is written under a lock. A
                // batch is stored even if some of its entity groups failed or it has no entities.
                lock (batchDictEntries)
                {
                    batchDictEntries.Add(transactionId, entities);
                }
            });

            // Reached only when every batch was built without an exception.
            if (strictValidationSuccess)
            {
                Parallel.ForEach(batchDictEntries, new ParallelOptions { MaxDegreeOfParallelism = jc.ThreadCount }, (batchDict) =>
                {

                    string transactionId = batchDict.Key;
                    List<QBEntity> entities = batchDict.Value;
                    List<string> transactionDetails = job.MessageDictionary[transactionId];
                    // Set only after ProcessResponse has handled this transaction's response.
                    bool counted = false;

                    try
                    {
                        if (job.IsStopped)
                        {
                            // If the job stops before this batch is sent, every registered row is
                            // marked interrupted. The error counters are then raised by the entity
                            // count and the row count.
                            ResponseStatus status = new ResponseStatus(JobStatus.INTERRUPTED, StringConstantsUtil.IMPORT_INTERRUPTED_MESSAGE);

                            foreach (string rowNumber in job.MessageDictionary[transactionId])
                            {
                                job.AddToJobResult(rowNumber, status);
                            }

                            job.IncrementErrorCount(batchDict.Value.Count, transactionDetails.Count);
                        }
                        else
                        {
                            XmlDocument xmldoc = new XmlDocument();

                            // Builds the request root for this transaction. Each entity's XML is
                            // then appended under it as a child.
                            XmlElement qbEntityList = XmlHelper.ContructXMLHead(xmldoc, transactionId);

                            String response = "";

                            foreach (QBEntity qbEntity in entities)
                            {
                                LOG.Debug(StringConstantsUtil.GETTING_QB_REQUEST_MESSAGE, new object[] { transactionId });

                                XmlElement qbEntityXML = XMLTransformer.GetXML(job, xmldoc, qbEntity);
                                qbEntityList.AppendChild(qbEntityXML);
                            }

                            LOG.Info(StringConstantsUtil.UPSERT_CREATE_REQUEST_MESSAGE, new object[] { transactionId });

                            // The request is sent only when StringConstantsUtil.XML_XPATH matches
                            // more than two nodes. Otherwise response stays empty and the batch
                            // takes the empty-response branch, with no results recorded for its
                            // rows here.
                            try
                            {
                                // Ignore empty records
                                if (xmldoc.SelectNodes(StringConstantsUtil.XML_XPATH).Count > 2)
                                {
                                    LOG.Info(StringConstantsUtil.UPSERT_REQUEST_MESSAGE, new object[] { transactionId });
                                    response = QBUpsertService.UpsertRecords(transactionId, xmldoc);
                                    LOG.Info(StringConstantsUtil.UPSERT_RESPONSE_MESSAGE, new object[] { transactionId });
                                }
                            }

                            catch (Exception e)
                            {
                                // The default message is the inner exception's message, which is
                                // null when there is no inner exception.
                                string errorMessage = e.InnerException?.Message;

                                if (e.Message.Contains(StringConstantsUtil.QB_NAME_IN_USE_ERROR))
                                {
                                    // A name-in-use error stops the whole job and flags the
                                    // connection as terminated. Batches that check IsStopped after
                                    // this take the interrupted path.
                                    job.StopImport();
                                    job.QuickBooksConnectionTerminated = true;
                                    errorMessage = StringConstantsUtil.QB_NAME_IN_USE_MESSAGE;
                                }
                                else if (e.Message.Contains(StringConstantsUtil.QB_CONNECT_ERROR))
                                {
                                    // A connection error is reported with the reinitiate message
                                    // instead of the inner exception text.
                                    errorMessage = StringConstantsUtil.QB_CONNECTION_REINITIATE_ERROR;
                                }

                                ResponseStatus status = new ResponseStatus(JobStatus.ERROR, errorMessage);

                                // This handler does not rethrow and leaves response empty. As a
                                // result, the rows recorded here are not processed again by the
                                // response branch below.
                                foreach (String rowNumber in job.MessageDictionary[transactionId])
                                {
                                    job.AddToJobResult(rowNumber, status);
                                }

                                job.IncrementErrorCount(batchDict.Value.Count, transactionDetails.Count);

                                LOG.Error(StringConstantsUtil.UPSERT_ERROR_MESSAGE, e, new object[] { transactionId });
                            }

                            // An empty response means either the send was skipped or the upsert
                            // failed in the handler above.
                            if (!string.IsNullOrEmpty(response))
                            {
                                ResponseController.ProcessResponse(job, response, transactionId);
                                // Set right after ProcessResponse, so an exception thrown by
                                // post-import actions does not make the outer handler overwrite
                                // and recount rows the response already handled.
                                counted = true;
                                LOG.Info(StringConstantsUtil.UPSERT_RESPONSE_PROCESSED_MESSAGE, new object[] { transactionId });
                                PostImportActionController.OrchestratePostImportActions(job, entities);
                                LOG.Info(StringConstantsUtil.POST_ACTION_MESSAGE, new object[] { transactionId });
                            }
                            else
                            {
                                LOG.Info(StringConstantsUtil.EMPTY_RESPONSE_RECEIVED_MESSAGE, new object[] { transactionId });
                            }

                            // Pauses this worker for JobContext.Delay after every batch, including
                            // those with an empty response, before it takes the next one.
                            Thread.Sleep(job.JobContext.Delay);
                        }
                    }

                    catch (Exception e)
                    {
                        // Errors before the response was processed mark every row in this batch
                        // with the error and count them; rows the response processing counted keep
                        // their results.
                        if (!counted)
                        {
                            ResponseStatus status = new ResponseStatus(JobStatus.ERROR, e.Message);

                            foreach (String rowNumber in job.MessageDictionary[transactionId])
                            {
                                job.AddToJobResult(rowNumber, status);
                            }

                            job.IncrementErrorCount(batchDict.Value.Count, transactionDetails.Count);
                        }

                        LOG.Error(StringConstantsUtil.STRICT_VALIDATION_ERROR_MESSAGE, e, null);
                    }
                });
            }
            else
            {
                // At least one batch failed validation, so no request is sent for any batch. The
                // job is force-completed with the results recorded so far.
                job.ForceComplete();
                LOG.Info(StringConstantsUtil.STRICT_VALIDATION_ERROR_MESSAGE, new object[] { job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount });
            }

            // StopRoutine and metadata writing run only when the processed count has reached the
            // total. If the counts differ, neither happens here.
            if (job.ProcessedCount == job.TotalCount)
            {
                LOG.Info(StringConstantsUtil.IMPORT_COMPLETED_MESSAGE, new object[] { job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount });
                ImportJob.StopRoutine();
                JobMetaData.WriteMetaData(job);
            }
        }
    }
}
