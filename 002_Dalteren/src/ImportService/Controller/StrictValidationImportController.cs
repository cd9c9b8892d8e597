/*
 * Imports a job's records into QuickBooks in two phases, where the import runs only if every
 * record first builds without error. Phase one runs the batches in parallel, turning each group of
 * rows into a QBEntity and filing the batch's entities and row numbers under a new batch id, in
 * batchDictEntries and job.MessageDictionary. Phase two runs only if no record threw: it writes
 * each batch into one XML request, sends it, then processes the response and runs post-import
 * actions. If any record failed, the job is forced complete and nothing is sent. When the
 * processed count reaches the total, the routine stops and job metadata is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;

using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

using ImportService.Helper;
using ImportService.Builder;
using ImportService.Transformer;
using QBService;

namespace ImportService.Controller
{
    class StrictValidationImportController
    {
        #region Logger
        static JobLogger LOG = JobLogger.getLogger(typeof(StrictValidationImportController));
        #endregion

        #region OrchestrateImport
        public static void OrchestrateImport(ImportJob job, Dictionary<string, List<PRIVERIOEntity>>[] batchRecordsDictArray)
        {
            Dictionary<string, List<QBEntity>> batchDictEntries = new Dictionary<string, List<QBEntity>>();
            LOG.Info("In StrictOrchestrateImport!", null);
            bool strictValidationSuccess = true;
            #region Strict Validation & Entity build up
            JobContext jobContext = job.JobContext;

            // Phase one handles up to ThreadCount batches at once. Each batch is one dictionary of
            // record groups, and every value in it is the list of rows that makes up one entity.
            Parallel.ForEach(batchRecordsDictArray, new ParallelOptions { MaxDegreeOfParallelism = jobContext.ThreadCount }, batchRecordsDict =>
            {
                // The batch id is the first 23 characters of a new GUID string. It keys both
                // MessageDictionary and batchDictEntries, which is how phase two finds the rows of
                // each batch.
                string batchId = Guid.NewGuid().ToString().Substring(0, 23);
                job.MessageDictionary.Add(batchId, new List<string>());
                List<QBEntity> batchEntries = new List<QBEntity>();
                foreach (var recordKeyValuePair in batchRecordsDict)
                {
                    string keyStr = recordKeyValuePair.Key;
                    List<PRIVERIOEntity> recordEntries = recordKeyValuePair.Value;
                    ResponseStatus rs = null;
                    try
                    {
                        if (!job.IsStopped)
                        {
                            // Row numbers are recorded before the entity is built, so a row that
                            // throws during building is still listed under this batch.
                            job.MessageDictionary[batchId].AddRange(recordEntries.Select(x => x.RowNumber).ToList());
                            QBEntity batchEntry = PRIVERIOBuilder.GetEntity(job, batchId, recordEntries);
                            batchEntries.Add(batchEntry);
                            // Each row that builds is given this provisional error result at once.
                            // If another record then fails validation, phase two never runs and
                            // these rows keep that result.
                            rs = new ResponseStatus(JobStatus.ERROR, "Skipped this record during strict validation.");
                            foreach (PRIVERIOEntity priverioEntry in recordEntries)
                            {
                                job.AddToJobResult(priverioEntry.RowNumber, rs);
                            }
                        }
                        else
                        {
                            rs = new ResponseStatus(JobStatus.INTERRUPTED, "Job was interrupted.");
                            // Rows reached after a stop are marked interrupted and are not built.
                            // This does not clear strictValidationSuccess, so the import can still
                            // run for the batches that were built.
                            ResponseController.UpdateJobWithError(job, null, recordEntries, rs);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A single failing record in any batch is enough to cancel the import for
                        // the whole job.
                        strictValidationSuccess = false;
                        string exceptionName = ex.GetType().Name;
                        // The exception is matched by its type name as a string, so only these
                        // exact type names take the special branches.
                        if (exceptionName == "ImportException")
                        {
                            ImportException importException = (ImportException)ex;
                            rs = new ResponseStatus(JobStatus.ERROR, importException.ExecutionErrors);
                        }
                        else if (exceptionName == "CustomerException" || exceptionName == "EntityIDNotFoundException" || exceptionName == "LoginNotAvaliableException")
                        {
                            // For these three exception types, the message is looked up in
                            // ErrorConstants.errors using the type name as the key.
                            ExecutionError ee = new ExecutionError(null, ErrorConstants.errors[exceptionName], null);
                            rs = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError>() { ee });
                        }
                        else
                        {
                            ExecutionError ee = new ExecutionError(null, ex.Message, null);
                            rs = new ResponseStatus(JobStatus.ERROR, new List<ExecutionError>() { ee });
                        }
                        LOG.Error("Error in Stage 1!", ex, null);
                        ResponseController.UpdateJobWithError(job, null, recordEntries, rs);
                    }
                }
                // Batches finish on different threads, so adding to the shared dictionary is
                // locked. The batch is added even if some of its records threw.
                lock (batchDictEntries)
                {
                    batchDictEntries.Add(batchId, batchEntries);
                }
            });

            if (strictValidationSuccess)
            {
                #region Import in QuickBooks
                Parallel.ForEach(batchDictEntries, new ParallelOptions { MaxDegreeOfParallelism = jobContext.ThreadCount }, batchDict =>
                {
                    string batchId = batchDict.Key;
                    List<QBEntity> batchRecord = batchDict.Value;
                    // These are the row numbers recorded in phase one. Their count is passed with
                    // the entity count whenever the whole batch is counted as failed.
                    List<string> batchRowIds = job.MessageDictionary[batchId];
                    bool counted = false;
                    try
                    {
                        if (!job.IsStopped)
                        {
                            #region Prepare XML
                            XmlDocument doc = new XmlDocument();
                            // One XML document is built per batch, and each entity's XML is
                            // appended under the head element.
                            XmlElement elem = XmlHelper.ContructXMLHead(doc, batchId);
                            foreach (QBEntity batchEntry in batchRecord)
                            {
                                LOG.Debug("Constructing XML for batch {0}.", new object[] { batchId });
                                var batchXml = XMLTransformer.GetXML(job, doc, batchEntry);
                                elem.AppendChild(batchXml);
                            }
                            #endregion

                            string importResponse = "";
                            LOG.Info("Getting ready to import {0}!", new object[] { batchId });
                            try
                            {
                                // The request is sent only when more than two nodes match the
                                // descendant XPath. Otherwise importResponse stays empty and the
                                // batch is only logged as having an empty response.
                                if (doc.SelectNodes(ConstantDefinitions.QBXMLMSGSRQXPathDescendant).Count > 2)
                                {
                                    LOG.Info("Calling QB importing API for batch {0}.", new object[] { batchId });
                                    importResponse = QBUpsertService.UpsertRecords(batchId, doc);
                                    LOG.Info("Successfully imported {0}!", new object[] { batchId });
                                }
                            }
                            catch (Exception ex)
                            {
                                // The inner exception's message is used by default. It is null
                                // when there is no inner exception.
                                string exMsg = ex.InnerException?.Message;
                                if (ex.Message.Contains("An error occurred while sending import request to Intuit"))
                                {
                                    // Stopping the job sends every batch that has not started yet
                                    // into the interrupted branch below.
                                    job.StopImport();
                                    job.QuickBooksConnectionTerminated = true;
                                    exMsg = "Import stopped due to error while sending request to QuickBooks!";
                                }
                                else if (ex.Message.Contains("QBFC Exception: "))
                                {
                                    exMsg = "Import failed for this batch. Check ExecutionErrors.";
                                }
                                ResponseStatus rs = new ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, exMsg);
                                foreach (string msgKey in job.MessageDictionary[batchId])
                                {
                                    job.AddToJobResult(msgKey, rs);
                                }
                                // A failed send marks every row of the batch with the error and
                                // counts the whole batch as errors.
                                job.IncrementErrorCount(batchDict.Value.Count, batchRowIds.Count);
                                LOG.Error("Exception during Import!", ex, new object[] { batchId });
                            }

                            if (!string.IsNullOrEmpty(importResponse))
                            {
                                ResponseController.ProcessResponse(job, importResponse, batchId);
                                // The flag is set right after the response is processed. If the
                                // post-import actions then throw, the outer catch skips re-marking
                                // and re-counting rows whose results the response already set.
                                counted = true;
                                LOG.Info("Processed Import response for {0}!", new object[] { batchId });
                                PostImportActionController.OrchestratePostImportActions(job, batchRecord);
                                LOG.Info("Post Import Action called for {0}!", new object[] { batchId });
                            }
                            else
                            {
                                LOG.Info("Response is Empty for {0}!", new object[] { batchId });
                            }
                            // The pause comes after each processed batch, on that batch's thread,
                            // so it spaces out requests per thread and not across the whole job.
                            Thread.Sleep(job.JobContext.Delay);
                        }
                        else
                        {
                            ResponseStatus interruptedStatus = new ResponseStatus(JobStatus.INTERRUPTED, "Job was interrupted.");
                            foreach (string msgKey in job.MessageDictionary[batchId])
                            {
                                job.AddToJobResult(msgKey, interruptedStatus);
                            }
                            // Interrupted batches are counted as errors, the same way as failed
                            // sends.
                            job.IncrementErrorCount(batchDict.Value.Count, batchRowIds.Count);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches any error that escapes the batch processing, so one batch cannot
                        // fault the parallel loop. Rows not yet counted by the response processing
                        // are marked with the error and counted.
                        if (!counted)
                        {
                            // Only the exception message is recorded here. The full exception is
                            // still logged below.
                            ResponseStatus rs = new ResponseStatus(JobStatus.ERROR, ex.Message);
                            foreach (string msgKey in job.MessageDictionary[batchId])
                            {
                                job.AddToJobResult(msgKey, rs);
                            }
                            job.IncrementErrorCount(batchDict.Value.Count, batchRowIds.Count);
                        }
                        LOG.Error("Unknown error while processing batch {0}!", ex, null);
                    }
                });
                #endregion
            }
            else
            {
                // This forces the job complete without importing, so rows that were built keep the
                // provisional error from phase one.
                job.ForceComplete();
                LOG.Info("Job has Strict Validation Errors! Hence aborting!! TotalCount: {0}, ProcessedCount: {1}, SuccessCount: {2}, ErrorCount: {3}", new object[] { job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount });
            }
            #endregion

            // Final steps run only when every row has been processed. If the counts differ, the
            // routine is not stopped and no metadata is written here.
            if(job.ProcessedCount == job.TotalCount)
            {
                LOG.Info("Completed ! TotalCount: {0}, ProcessedCount: {1}, SuccessCount: {2}, ErrorCount: {3}", new object[] { job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount });
                ImportJob.StopRoutine();              
                JobMetaData.WriteMetaData(job);
            }
        }
        #endregion
    }
}
