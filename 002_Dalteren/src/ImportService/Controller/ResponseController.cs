/*
 * Turns an XML reply to an import request into per-row results on an ImportJob, and offers helpers
 * that mark lists of entities as failed or succeeded directly. ProcessResponse strips the SOAP
 * namespace and walks the children of each result element. For each child it finds the rows sent
 * under its content id in job.RequestMap and gives all of them one shared ResponseStatus before
 * updating the job's success or error counts. A parse failure is handled per message id instead of
 * per content id. GetResponseProcessor hands ProcessResponse out as a ResponseProcessor delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Controller
{
    public class ResponseController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ResponseController));
        /// <summary>
        /// Returns the method group ProcessResponse converted to the delegate type, so the
        /// delegate's signature must keep matching ProcessResponse's three parameters.
        /// </summary>
        public static ResponseProcessor GetResponseProcessor()
        {
            return ProcessResponse;
        }
        public static void ProcessResponse(ImportJob job, string responseXML, string messageId)
        {
            LOG.Info("Processing job response for {0}", messageId);
            // Removing the namespace text before parsing lets the later Descendants and Attribute
            // lookups match plain, unqualified names.
            responseXML = responseXML.Replace(Constants.XML_SOAP_NAMESPACE, "");
            try
            {
                foreach (XElement result in XDocument.Parse(responseXML).Descendants(Constants.XML_TAG_RESULT).Nodes())
                {

                    var status = result.Attribute(System.Xml.Linq.XName.Get(Constants.XML_TAG_ATTRIBUTE_STATUS)).Value;

                    var contentId = result.Attribute(System.Xml.Linq.XName.Get(Constants.XML_TAG_ATTRIBUTE_CONTENT_ID)).Value;
                    // contentId must be a key of RequestMap, and its row numbers are the rows this
                    // one result covers; for example, rows 4, 5 and 6 give a count of 3.
                    int numberOfEntitiesRelatedWithContentId = job.RequestMap[contentId].RowNumbers.Length;
                    var resultType = result.Name.ToString();
                    // Results tagged as batch G or batch U never take the success branch, even
                    // with a success status, and fall through to the warning or error handling
                    // below.
                    bool isARecord = (resultType == Constants.XML_TAG_BATCH_G || resultType == Constants.XML_TAG_BATCH_U);
                    ResponseStatus responseStatus = null;
                    if (status == Constants.XML_RESPONSE_STATUS_SUCCESS && !isARecord)
                    {
                        // Transaction imports read their id from the transaction-id tag and all
                        // other entity types from the plain id tag, matched by local name anywhere
                        // under the result.
                        var idName = Dalteren.PRIVERIO.EntityMetaData.GetEntityType(job.JobContext.Entity) == Constants.IMPORT_ENTITY_TRANSACTION ? Constants.XML_TAG_INVTRANSID : Constants.XML_TAG_ID;
                        // Here a missing id element gives a null id, as in the warning branch below.
                        var id = result.Descendants().Where(p => p.Name.LocalName == idName).FirstOrDefault()?.Value;

                        responseStatus = new ResponseStatus(Dalteren.PRIVERIO.JobStatus.SUCCESS, id);
                        foreach (var rowNumber in job.RequestMap[contentId].RowNumbers)
                            job.AddToJobResult( rowNumber, responseStatus);
                        // Passes 1 and the number of rows that share this content id to the
                        // success count.
                        job.IncrementSuccessCount(1, numberOfEntitiesRelatedWithContentId);
                        LOG.Info("Processing success response for ContentId {}:{}", contentId, messageId);
                    }
                    else
                    {
                        // A missing or empty errorDescription attribute is replaced with a generic
                        // text, so the translator always receives a non-empty message.
                        var errorDescription = result.Attribute(System.Xml.Linq.XName.Get("errorDescription"))?.Value;
                        if (string.IsNullOrEmpty(errorDescription))
                            errorDescription = "Other error occurred";

                        List<ExecutionError> executionErrors = Helper.ErrorTranslatorHelper.TranslateError(job, errorDescription, contentId);

                        var customWarning = String.Empty;
                        try
                        {
                            customWarning = result.Attribute(System.Xml.Linq.XName.Get("errorCode"))?.Value;
                        }
                        catch
                        { 
                        
                        }

                        // An errorCode containing "warning" in any letter case turns the failure
                        // into a success that still carries the translated errors, and each row
                        // gets its id as in a plain success.
                        if (!String.IsNullOrEmpty(customWarning) && customWarning.ToLower().Contains("warning"))
                        {
                            var idName = Dalteren.PRIVERIO.EntityMetaData.GetEntityType(job.JobContext.Entity) == Constants.IMPORT_ENTITY_TRANSACTION ? Constants.XML_TAG_INVTRANSID : Constants.XML_TAG_ID;
                            var id = result.Descendants().Where(p => p.Name.LocalName == idName).FirstOrDefault()?.Value;

                            responseStatus = new ResponseStatus(Dalteren.PRIVERIO.JobStatus.SUCCESS, id, executionErrors);
                            foreach (var rowNumber in job.RequestMap[contentId].RowNumbers)
                                job.AddToJobResult(rowNumber, responseStatus);
                            job.IncrementSuccessCount(1, numberOfEntitiesRelatedWithContentId);
                            LOG.Info("Processing warning response for ContentId {}:{}", errorDescription , contentId,messageId);


                        }
                        else { 
                            // Any other outcome, including a failure without an errorCode, marks
                            // every row of the content id as an error carrying the translated
                            // messages.
                            responseStatus = new ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, executionErrors);
                            foreach (var rowNumber in job.RequestMap[contentId].RowNumbers)
                                job.AddToJobResult(rowNumber, responseStatus);
                            job.IncrementErrorCount(1, numberOfEntitiesRelatedWithContentId);
                            LOG.Info("Processing error response for ContentId {}:{}", errorDescription, contentId,messageId);
                        }
                    }

                    


                }
                // Logs the running totals once, after all results of this reply have been applied.
                LOG.Info("job processed count:{0} SuccessCount:{1} FailureCount:{2}",job.ProcessedCount, job.SuccessCount, job.ErrorCount);
            }
            catch (XmlException e)
            {
                LOG.Error("Status: ERROR in processing response {}",e, messageId);
                // When parsing fails, the whole raw reply is translated as the error. Every row
                // sent under this message id is marked failed and counted; each request is keyed
                // in RequestMap by its first row.
                List<ExecutionError> executionErrors = Helper.ErrorTranslatorHelper.TranslateError(job, responseXML, null);
                var responseStatus = new ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, executionErrors);
                foreach (var rowNumber in job.MessageDictionary[messageId])
                    job.AddToJobResult(rowNumber, responseStatus);
                // Example: message rows 1, 2, 3 and 4 with RequestMap keys 1 and 3 count two
                // failed requests and four failed entities.
                job.IncrementErrorCount(job.MessageDictionary[messageId].Count(job.RequestMap.ContainsKey), job.MessageDictionary[messageId].Count);
            }
            LOG.Info(Constants.RESPONSE_PROCESSED_MESSAGE + " messageId {}", messageId);
        }
   
        /// <summary>
        /// A null or empty error yields no translated errors, and a supplied responseStatus
        /// replaces the built error status entirely. Every entity's row gets the same status, and
        /// the error count receives 1 and the number of entities.
        /// </summary>
        public static void UpdateJobWithError(ImportJob job, string error, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus)
        {
            List<ExecutionError> executionErrors = !string.IsNullOrEmpty(error) ? Helper.ErrorTranslatorHelper.TranslateError(job, error, null) : null;
            responseStatus = responseStatus ?? new ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, executionErrors);
            foreach (var priverioEntity in priverioEntities)
                job.AddToJobResult(priverioEntity.RowNumber, responseStatus);
            job.IncrementErrorCount(1, priverioEntities.Count);
        }
        /// <summary>
        /// Works like UpdateJobWithError, except that the first count passed to IncrementErrorCount
        /// is txnCount instead of 1; for example, txnCount 3 with 10 entities passes 3 and 10.
        /// </summary>
        public static void UpdateCompleteJobWithError(ImportJob job, string error, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus, int txnCount)
        {
            List<ExecutionError> executionErrors = !string.IsNullOrEmpty(error) ? Helper.ErrorTranslatorHelper.TranslateError(job, error, null) : null;
            responseStatus = responseStatus ?? new ResponseStatus(Dalteren.PRIVERIO.JobStatus.ERROR, executionErrors);
            foreach (var priverioEntity in priverioEntities)
                job.AddToJobResult(priverioEntity.RowNumber, responseStatus);
            job.IncrementErrorCount(txnCount, priverioEntities.Count);            
        }

        
        /// <summary>
        /// Applies the given status unchanged to every entity's row, then passes 1 and the number
        /// of entities to the success count.
        /// </summary>
        public static void UpdateJobWithSuccess(ImportJob job, List<PRIVERIOEntity> priverioEntities, ResponseStatus responseStatus)
        {
            foreach (var transaction in priverioEntities)
                job.AddToJobResult(transaction.RowNumber, responseStatus);
            job.IncrementSuccessCount(1, priverioEntities.Count);
        }
    }

}
