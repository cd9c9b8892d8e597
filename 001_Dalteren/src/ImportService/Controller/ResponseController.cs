/*
 * Turns a batch reply into per-row job results. GetResponseProcessor hands ProcessResponse to
 * callers as a ResponseProcessor delegate. ProcessResponse parses the reply XML and, for each
 * response element, finds its rows through job.RequestMap. It then records a success, a
 * pending-approval success or an error on those rows and adds to the request and row counters. The
 * Update* methods do the same recording for entity lists the caller has already judged, without
 * any XML, so results and counts build up in the shared ImportJob across calls.
 */
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ImportService.Controller
{
    public class ResponseController
    {
        /// <summary>
        /// Assigned here and again by the static constructor, which runs after this initializer, so
        /// the constructor's logger is the one kept.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(ResponseController));

        public static ResponseProcessor GetResponseProcessor()
        {
            return new ResponseProcessor(ProcessResponse);
        }

        /// <summary>
        /// The parse-failure path needs messageId to be a key of job.MessageDictionary, and every
        /// response's row-number attribute must be a key of job.RequestMap.
        /// </summary>
        public static void ProcessResponse(ImportJob job, string responseXML, string messageId)
        {
            LOG.Info("Processing {0}", messageId);

            //From XML file remove invalid attribute name
            responseXML = responseXML.Replace(Constant.APPLICATIONERRORDETAILXMLNAME, "");
            try
            {
                // Nodes() below yields the children of every element with the response name, so
                // each child is one per-request reply, and the cast expects only element children.
                var serviceResponses = XDocument.Parse(responseXML).Descendants(Constant.RESPONSE_NODE_NAME);
                foreach (XElement resp in serviceResponses.Nodes())
                {
                    // Both attributes must be present, because a missing one makes .Value throw
                    // and only XmlException is caught below.
                    var respStatus = resp.Attribute(XName.Get(Constant.STATUS_ATTRIBUTE_NAME)).Value;
                    var rowNumber = resp.Attribute(XName.Get(Constant.ROW_NUMBER_ATTRIBUTENAME)).Value;
                    var rows = job.RequestMap[rowNumber].RowNumbers;
                    var nodeName = resp.Name.ToString();
                    // Item receipts and purchase orders skip the plain success branch even when
                    // their status is success. They end as successes only through the
                    // pending-approval check and as errors otherwise.
                    bool isItemReceiptOrPO = nodeName == Constant.ITEMRECEIPT || nodeName == Constant.PURCHASEORDER;

                    ResponseStatus status = null;
                    if (respStatus == Constant.SUCCESS && !isItemReceiptOrPO)
                    {
                        var idName = EntityMetaData.EntityUniqueIdentifier(job.JobContext.Entity) == "TxnID" ? "TxnID" : "ListID";
                        // The id element is TxnID for the types keyed on it (the created transaction's own
                        // comes first) or ListID otherwise; a missing one gives a null key.
                        var key = resp.Descendants().Where(p => p.Name.LocalName == idName).FirstOrDefault()?.Value;
                        status = new ResponseStatus(JobStatus.SUCCESS, key);
                        foreach (var row in rows)
                        {
                            job.AddToJobResult(row, status);
                        }
                        // Adds one request and rows.Length rows, the same request-then-row
                        // argument order used on the parse-failure path.
                        job.IncrementSuccessCount(1, rows.Length);
                        LOG.Info("Success response for Request Id : {0},  messageId : {1}", rowNumber, messageId);
                    }
                    else
                    {
                        var errorMessages = resp.Attribute(XName.Get(Constant.ERROR_ATTTRIBUTE_NAME))?.Value;
                        // A missing or empty error attribute is replaced so the translator always
                        // receives some text.
                        if (string.IsNullOrEmpty(errorMessages))
                        {
                            errorMessages = Constant.EMPTY_ERROR_MESSAGE;
                        }

                        var translatedError = ImportService.Helper.ErrorTranslatorHelper.TranslateError(job, errorMessages, rowNumber);
                        string approvalstatus = string.Empty;
                        // Any exception while reading the attribute leaves approvalstatus empty,
                        // which sends the reply to the error branch.
                        try
                        {
                            approvalstatus = resp.Attribute(XName.Get(Constant.APPROVALSTATUSMESSAGE))?.Value;
                        }
                        catch { }

                        // A reply whose approval status contains the pending-approval marker
                        // counts as a success that also carries the translated error; a
                        // missing id element leaves the key null.
                        if (!string.IsNullOrEmpty(approvalstatus) && approvalstatus.ToLower().Contains(Constant.PENDINGAPP))
                        {
                            var idName = EntityMetaData.EntityUniqueIdentifier(job.JobContext.Entity) == "TxnID" ? "TxnID" : "ListID";
                            var key = resp.Descendants().Where(p => p.Name.LocalName == idName).FirstOrDefault()?.Value;
                            status = new ResponseStatus(JobStatus.SUCCESS, key, translatedError);
                            foreach (var row in rows)
                            {
                                job.AddToJobResult(row, status);
                            }
                            job.IncrementSuccessCount(1, rows.Length);
                            LOG.Info(Constant.PENDINGAPPROVALERROR, errorMessages, rowNumber, messageId);
                        }
                        else
                        {
                            // The error status carries only the translated text, with no key.
                            status = new ResponseStatus(JobStatus.ERROR, translatedError);
                            foreach (var row in rows)
                            {
                                job.AddToJobResult(row, status);
                            }
                            job.IncrementErrorCount(1, rows.Length);
                            LOG.Info("Error response for Error : {0}, Request Id : {1},  messageId: {2}", errorMessages, rowNumber, messageId);
                        }
                    }

                }
                // Logged once after all responses, with the job's running totals rather than this
                // message's alone.
                LOG.Info(Constant.PROCESSED_METRIC, job.ProcessedCount, job.SuccessCount, job.ErrorCount);
            }
            catch (XmlException ex)
            {
                LOG.Error("Exception For messageId {0}", ex, messageId);
                var translatedError = ImportService.Helper.ErrorTranslatorHelper.TranslateError(job, responseXML, null);
                var res = new ResponseStatus(JobStatus.ERROR, translatedError);
                List<string> batchRows = job.MessageDictionary[messageId];
                foreach (var row in batchRows)
                {
                    job.AddToJobResult(row, res);
                }
                // Each request of the batch is keyed in RequestMap by its first row.
                job.IncrementErrorCount(batchRows.Count(job.RequestMap.ContainsKey), batchRows.Count);
            }

            LOG.Info("Processed messageId {0}", messageId);
        }



        /// <summary>
        /// A caller-supplied status takes precedence. Otherwise a non-empty error is translated,
        /// and a null or empty one gives an error status with no text. Every entity row counts
        /// toward a single request.
        /// </summary>
        public static void UpdateJobWithError(ImportJob job, string error, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus)
        {

            var translatedError = !string.IsNullOrEmpty(error) ? ImportService.Helper.ErrorTranslatorHelper.TranslateError(job, error, null) : null;
            responseStatus = responseStatus ?? new ResponseStatus(JobStatus.ERROR, translatedError);

            foreach (var entity in priverioEntities)
            {
                job.AddToJobResult(entity.RowNumber, responseStatus);
            }
            job.IncrementErrorCount(1, priverioEntities.Count);
        }


        /// <summary>
        /// Same as UpdateJobWithError, except the request count comes from txnCount: 3 transactions
        /// over 7 entities add 3 requests and 7 rows.
        /// </summary>
        public static void UpdateCompleteJobWithError(ImportJob job, string error, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus, int txnCount)
        {

            var translatedError = !string.IsNullOrEmpty(error) ? ImportService.Helper.ErrorTranslatorHelper.TranslateError(job, error, null) : null;
            responseStatus = responseStatus ?? new ResponseStatus(JobStatus.ERROR, translatedError);

            foreach (var entity in priverioEntities)
            {
                job.AddToJobResult(entity.RowNumber, responseStatus);
            }
            job.IncrementErrorCount(txnCount, priverioEntities.Count);
        }

        /// <summary>
        /// Records the caller's status unchanged on each entity's row and counts one request.
        /// </summary>
        public static void UpdateJobWithSuccess(ImportJob job, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus)
        {

            foreach (var entity in priverioEntities)
            {
                job.AddToJobResult(entity.RowNumber, responseStatus);

            }
            job.IncrementSuccessCount(1, priverioEntities.Count);
        }

        static ResponseController()
        {
            LOG = Dalteren.Common.JobLogger.getLogger(typeof(ResponseController));
        }
    }
}
