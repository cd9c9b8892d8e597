/*
 * Turns the response to one delete batch into a result per record id in the job's JobResult and
 * keeps the job's counters in step. OrchestrateImport runs ProcessResponse on a background task
 * after sending the request, and runs UpdateJobWithError instead when the job was stopped or the
 * send failed. Each recorded id raises ProcessedCount once through IncrementSuccessCount or
 * IncrementErrorCount, and OrchestrateImport stops the job when that count reaches TotalCount.
 * JobResult is a plain Dictionary, so every access here locks on it.
 */
using CsvHelper;
using GalaSoft.MvvmLight.Threading;
using DeleteService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls.Navigation;
using System.Xml.Linq;

namespace DeleteService.Controller
{
    /// <summary>
    /// Controlller responsible for create entites from Client's response
    /// </summary>
    public class ResponseController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ResponseController));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessResponse(DeleteJob job, string response, string messageId, string[] listIds)
        {
            LOG.Info("Batch Import - Response receives from Qbxml (MessageSetID:{0})", messageId);
            // Remove DOCTYPE declaration as it prevents Linq to XML from parsing XML.
            response = response.Replace("<!DOCTYPE QBXML>", "");
            //Assign Response Codes for each ListId
            try
            {
                // XDocument.Parse throws on malformed text, and the catch below then records every
                // id in the batch as an error.
                var xDoc = XDocument.Parse(response);
                // Every response item is read, whichever delete request it answers (ListDelRs,
                // TxnDelRs or a terms delete), as one record's result.
                var qbResponses = xDoc.Descendants("QBXMLMsgsRs").Elements();
                // Descendants never returns null, so the real test is Count. A response with no
                // result elements marks the whole batch as failed with one shared status.
                if (qbResponses != null && qbResponses.Count() > 0)
                {
                    foreach (XElement xe in qbResponses)
                    {
                        var statusCode = xe.Attribute(XName.Get("statusCode")).Value;
                        // OrchestrateImport sets requestID to the record id, so results are keyed
                        // by that id.
                        var name = xe.Attribute(XName.Get("requestID")).Value;
                        
                        if(statusCode==QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                        {
                            
                            ResponseStatus responseStatus = new ResponseStatus(JobStatus.SUCCESS, "");
                            job.IncrementSuccessCount(1);
                            // Dictionary.Add throws on a repeated id; the catch then records only
                            // the ids not yet recorded.
                            lock (job.JobResult) job.JobResult.Add(name, responseStatus);
                            LOG.Info("Batch Import - Batch Import - Assigned DeleteSTatus Code  (MessageSetID:{0})", messageId);
                        }
                        else
                        {
                            // The message comes from GetStatusMessage, which uses the job's entity
                            // type name, not a per-record type.
                            List<ExecutionError> executionErrors = new List<ExecutionError> { new ExecutionError(null, GetStatusMessage(statusCode, job.EntityType.ToString(), xe), null) };
                            ResponseStatus responseStatus = new ResponseStatus(JobStatus.ERROR, executionErrors);
                            job.IncrementErrorCount(1);
                            lock (job.JobResult) job.JobResult.Add(name, responseStatus);
                            LOG.Info("Batch Import - Assigned Batch DeleteStatus Code (MessageSetID:{0})", messageId);
                        }
                    }
                }
                else
                {
                    ResponseStatus responseStatus = new ResponseStatus(JobStatus.ERROR, "Delete was failed");
                    // Counts all ids in one call, e.g. a batch of 5 raises ErrorCount and
                    // ProcessedCount by 5.
                    job.IncrementErrorCount(listIds.Length);
                    LOG.Info("Batch Import - Assigned DeleteStatus Code  Failed(MessageSetID:{0})", messageId);
                    foreach (string l in listIds)
                    {
                        lock (job.JobResult) job.JobResult.Add(l, responseStatus);
                    }
                }

            }
            catch (Exception ex)
            {
                LOG.Error("Batch Import - Bad Request Exception Occured (MessageSetID:{0})", ex, messageId);
                List<ExecutionError> executionErrors = new List<ExecutionError> { new ExecutionError(null, ex.Message, null) };
                ResponseStatus responseStatus = new ResponseStatus(JobStatus.ERROR, executionErrors);
                // Only ids not already recorded above are counted as errors.
                int unrecorded;
                // Counted before the loop adds entries. Example: with 5 ids where 2 were recorded
                // before a throw, unrecorded is 3, so only 3 errors are added and the counters are
                // not raised twice.
                lock (job.JobResult) unrecorded = listIds.Count(l => !job.JobResult.ContainsKey(l));

                foreach (string l in listIds)
                {
                    lock (job.JobResult)
                        if (!job.JobResult.ContainsKey(l))
                        {
                            job.JobResult.Add(l, responseStatus);
                        }
                }
                job.IncrementErrorCount(unrecorded);
            }
            LOG.Debug("Demo CSV Import - Job Summary (ProcessedCount :{0}, Succeed :{1},Error :{2}) ", job.ProcessedCount, job.SuccessCount, job.ErrorCount);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStatusMessage(string statusCode, string entityName, XElement xe)
        {
            // Read for every code, but only the 3270 branch uses it.
            var xAttribute = xe.Attribute(XName.Get("statusMessage")).Value;
            string statusMessage;
            // Codes 3120, 3100 (for Class only) and 3270 get fixed messages built from the entity
            // name. Any other code passes the response's own statusMessage through.
            if (statusCode == "3120")
            {
                statusMessage = string.Format("{0} cannot be deleted because it has existing ledger entries", entityName);
            }
            else
            if (statusCode == "3100" && entityName == "Class")
            {
                statusMessage = "Error when executing: ListDelRq is not supported for versions below 7.0";
            }
            else if (statusCode == "3270")
            {
                // For 3270, the text chosen depends on whether the response's statusMessage
                // mentions DuplicateName.
                if (xAttribute.Contains("DuplicateName"))
                {
                    statusMessage = string.Format("{0} not found", entityName);
                }
                else
                {
                    statusMessage = string.Format("{0} is in use. It cannot be deleted", entityName);
                }
            }
            else
            {
                statusMessage = xe?.Attribute(XName.Get("statusMessage")).Value;
            }
            return statusMessage;
        }

        /// <summary>
        /// Records one shared status for every id and raises ErrorCount and ProcessedCount by the
        /// batch size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateJobWithError(DeleteJob job, string[] listIds, ResponseStatus responseStatus)
        {
            foreach (string l in listIds)
            {
                lock (job.JobResult) job.JobResult.Add(l, responseStatus);
            }
            job.IncrementErrorCount(listIds.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ExecutionError> TranslateError(string errorMessage)
        {
            // Null becomes an empty string, so the result always holds exactly one ExecutionError.
            errorMessage = errorMessage ?? "";
            List<ExecutionError> executionErrors = new List<ExecutionError>();
            // Text that matches the pattern is removed before wrapping.
            errorMessage = System.Text.RegularExpressions.Regex.Replace(errorMessage, @"\com\.r_cubed\..+@.+\.\r\n\s*at", "");
            executionErrors.Add(new ExecutionError(null, errorMessage, null));
            return executionErrors;
        }

    }
}
