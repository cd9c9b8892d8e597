/*
 * Turns the qbXML reply for one delete batch into per-id results on a DeleteJob. Each response
 * record becomes a SUCCESS or ERROR ResponseStatus keyed by its requestID, and the job's success
 * or error count moves with it. A reply with no records, or one that fails to parse, marks the
 * batch's ids as errors. UpdateJobWithError marks a whole batch with one status for cancellations
 * and failed calls, and GetStatusMessage swaps some status codes for readable texts. Every write
 * to JobResult takes its lock, since batches finish on separate tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using System.Xml.Linq;
using Dalteren.PRIVERIO;
using DeleteService.PRIVERIO;
using System.Runtime.CompilerServices;

namespace DeleteService.Controller
{
    public class ResponseController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ResponseController));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessResponse(DeleteJob job, string response, string messageId, string[] listIds)
        {
            LOG.Info("Going to Process Response for Message: {0}", new object[] { messageId});
            // Literal "&#x20;" character references are deleted from the raw text before parsing,
            // so those encoded spaces vanish from any value that held them.
            response = response.Replace("&#x20;", "");
            try
            {
                // Malformed text makes XDocument.Parse throw, which lands in the catch below and
                // marks the whole batch as errors.
                XDocument responseXDoc = XDocument.Parse(response);
                // Each child of QBXMLMsgsRs (a TxnDelRs or ListDelRs) is read as one record's result.
                var stdRetList = responseXDoc.Descendants("QBXMLMsgsRs").Nodes<XElement>();
                // Handle StatusCode
                if (stdRetList != null && stdRetList.Count() > 0)
                {
                    foreach (XElement xe in stdRetList)
                    {
                        // get type of QBSTD return
                        string statusCode = xe.Attribute(XName.Get("statusCode")).Value;
                        // A record without statusCode or requestID gives a null attribute, and
                        // reading its Value throws. Adding a requestID that is already in
                        // JobResult also throws. In both cases only the ids not yet recorded are
                        // marked by the catch.
                        string refId = xe.Attribute(XName.Get("requestID")).Value;
                        if (statusCode == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                        {
                            ResponseStatus status = new ResponseStatus(JobStatus.SUCCESS, "");
                            job.IncrementSuccessCount(1);
                            // The lock guards the shared dictionary against other batch tasks; the
                            // counters use the job's own lock inside IncrementSuccessCount.
                            lock (job.JobResult) job.JobResult.Add(refId, status);
                            LOG.Info("Job Success", new object[] { messageId });
                        }
                        else
                        {
                            var error = new List<ExecutionError> { new ExecutionError(null, GetStatusMessage(statusCode, job.EntityType.ToString(), xe), null) };
                            ResponseStatus status = new ResponseStatus(JobStatus.ERROR, error);
                            job.IncrementErrorCount(1);
                            lock (job.JobResult) job.JobResult.Add(refId, status);
                            LOG.Info("Job Error: {0}", new object[] { messageId });
                        }
                    }
                }
                else // error other than qbSTD return like success, message being clubbed
                {
                    // With no response records there is nothing per id, so every id in the batch
                    // gets this one status and the error count rises by the batch size at once.
                    ResponseStatus status = new ResponseStatus(JobStatus.ERROR, "Error in the XML, Please contact Support.");
                    
                    job.IncrementErrorCount(listIds.Length);
                    LOG.Info("Job Error", new object[] { messageId });
                    foreach (var id in listIds)
                    {
                        lock (job.JobResult) job.JobResult.Add(id, status);
                    }

                }
            }
            catch (Exception ex)
            {
                // Records already counted above are left as they are; only the rest are counted
                // here, so each id is counted once.
                LOG.Error("Exception: {0}", ex, new object[] { messageId });
                var error = new List<ExecutionError> { new ExecutionError(null, ex.Message, null) };
                var status = new ResponseStatus(JobStatus.ERROR, error);
                int unrecorded;
                // The unrecorded ids are counted before the adds so that earlier results keep
                // their counts. For example, in a batch of 5 where 2 records were stored before
                // the throw, 3 ids are added here, ErrorCount rises by 3, and ProcessedCount ends
                // up 5 higher for the batch.
                lock (job.JobResult) unrecorded = listIds.Count(id => !job.JobResult.ContainsKey(id));
                foreach (var id in listIds)
                {
                    lock (job.JobResult)
                        if (!job.JobResult.ContainsKey(id))
                            job.JobResult.Add(id, status);
                }
                job.IncrementErrorCount(unrecorded);
            }
            LOG.Debug("Job Processed {0}, Success {1}, Failed {2}", new object[] { job.ProcessedCount, job.SuccessCount, job.ErrorCount });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStatusMessage(string statusCode, string entityName, XElement xe)
        {
            // The raw statusMessage is read first because code 3140 chooses its text by whether
            // this message contains "closed".
            string statusMessage = xe.Attribute(XName.Get("statusMessage")).Value;
            if (statusCode == "3110") // As of Coa, we dont have any other code yet
                return String.Format("Please Delete Dependency of {0} In QuickBooks.", entityName);
            // Code 530 is rewritten only for Customer; for other entities it falls through to the
            // 3140 check and then to the raw statusMessage.
            if (statusCode == "530" && entityName == "Customer")
                return @"target_id must refer to an existing Customer.";
            else if (statusCode == "3140")
                if (statusMessage.Contains("closed"))
                    return String.Format("Sorry, {0} does not support deletes.", entityName);
                else
                    return String.Format("Can't delete the {0}, it is being used or marked as default in Payroll Item List.", entityName);
            else
                return xe?.Attribute(XName.Get("statusMessage")).Value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateJobWithError(DeleteJob job, string[] listIds, ResponseStatus responseStatus)
        {
                // Each id must not already be in JobResult, because Dictionary.Add throws on a
                // duplicate key. The error count then rises by the full batch length.
                foreach (var id in listIds)
                {
                    lock (job.JobResult) job.JobResult.Add(id, responseStatus);
                }
                job.IncrementErrorCount(listIds.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ExecutionError> TranslateError(string errorMessage)
        {
            // A null message becomes empty, and the prefix "403", newline, " The remote server
            // returned an error: " is removed wherever it appears. For example, that prefix
            // followed by "Forbidden" yields a single error whose text is "Forbidden".
            errorMessage = errorMessage ?? "";
            List<ExecutionError> result = new List<ExecutionError>();
            errorMessage = Regex.Replace(errorMessage, "403\n The remote server returned an error: ", "");
            result.Add(new ExecutionError(null, errorMessage, null));
            return result;
        }
    }    
}
