using ExportService;
using ExportService.PRIVERIO;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using DeleteService.PRIVERIO;
using ExportService.QueryReqBuilder;
using Dalteren.Common;
using ExportService.Filters;
using ExportService.Mapper;
using ExportService.Utility;

namespace DalteRen.ExportService
{
    public class Exporter
    {
        #region Private Members        
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(Exporter));

        #endregion

        #region Public Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BulkExport(EntityType entityType, QBQueryFilter filter, ExportSettings settings)
        {
            
            // The job is registered in the cache before the background task starts, so the
            // returned id can be polled at once.
            var job = ExportJob.InitJob(entityType, settings);
            
            // The export runs on a separate task and this method returns without waiting;
            // exceptions outside PaginateAndFetch are not observed here.
            Task.Factory.StartNew(() =>
            {
                // Bill payments are queried as check and credit card payments separately.
                List<EntityType> entityTypes = entityType == EntityType.BillPayment ? new List<EntityType>()
                    { EntityType.BillPaymentCheck, EntityType.BillPaymentCreditCard } : new List<EntityType>() { entityType };

                // Entity types run one after another on the same job, so results from both bill
                // payment kinds collect in one Entities list.
                entityTypes.ForEach(entity =>
                {
                    // EntityType is overwritten per pass because PaginateAndFetch builds the query
                    // and response element names from it.
                    job.EntityType = entity;                    
                    XmlDocument queryXmlDoc;
                    // Reports are checked first; an entity that is not a report uses the
                    // transaction builder only when its metadata type is "TxnQuery", otherwise the
                    // list builder.
                    if (EntityMetaData.IsReport(entity))
                    {
                        queryXmlDoc = ReportQueryReqBuilder.PrepareQueryXml(entity, filter);
                    }
                    else if (EntityMetaData.GetEntityType(entity) == "TxnQuery")
                    {
                        queryXmlDoc = TxnQueryReqBuilder.PrepareQueryXml(entity, filter, settings);
                    }
                    else
                    {
                        queryXmlDoc = ListQueryReqBuilder.PrepareQueryXml(entity, filter);
                    }
                    // Each pass gets its own context and query document, so iterator attributes
                    // set on one type's request do not carry into the next.
                    var context = new ExportContext(filter, settings,
                   queryXmlDoc);
                    PaginateAndFetch(job, context);                  
                });                
                // This is set after every entity type has been paged through, including when the
                // job was stopped or a pass failed.
                job.SuccessCount = 1;
            });

            return job.JobId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> FetchResults(string jobId)
        {
            // Returns null for an unknown or expired id, which the member access below does not
            // guard against.
            var job = ExportJob.FetchJob(jobId);           

            List<PRIVERIOEntity> results = null;

            try
            {
                // Order based on the created date from the PRIVERIO entity.
                results = job.Entities?.OrderByDescending(x => !string.IsNullOrEmpty(x.CreatedDate)
                            ? DateTime.ParseExact(x.CreatedDate, job.ExportSettings.DateFormat, null)
                            : DateTime.Now).ToList();
            }
            catch (Exception)
            {
                // If any date fails to parse with the configured format, the whole list comes back
                // in fetch order rather than partly sorted.
                results = job.Entities.ToList();
            }

            return results;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopExport(string jobId)
        {
            var job = ExportJob.FetchJob(jobId);
            // The job may already have been removed from the cache.
            if (job != null)
                job.StopExport();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JobStatus FetchStatus(string jobId)
        {
            var job = ExportJob.FetchJob(jobId);
            // Throws when the job id is not in the cache, unlike StopExport which checks for null.
            return job.Status;
        }       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveJob(string jobId)
        {
            // Removing the cache entry does not stop a running task; it keeps filling the job it
            // already holds.
            ExportJob._memoryCache.Remove(jobId);
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Fetch data using the qbxml request.
        /// </summary>
        /// <param name="job"></param>
        /// <param name="context"></param>
        /// <param name="iteratorPosition"></param>
        /// <param name="iteratorId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string PaginateAndFetch(ExportJob job, ExportContext context, string iteratorPosition = "Start", string iteratorId = "")
        {
            try
            {
                // This check will happen for the origin & wildcard pagination request.
                if (job.IsStopped)
                {
                    return null;
                }

                // Goto next record by passing the previous one.
                // This attribute will be added for next page calls, not the first one.
                if (iteratorPosition == "Next")
                {
                    // The request element is named after the entity type plus "Query", e.g. a type
                    // "Invoice" selects /QBXML/QBXMLMsgsRq/InvoiceQuery.
                    var entityQuery = job.EntityType.ToString() + "Query";
                    var queryRq = (XmlElement)context.QueryXmlDoc.SelectSingleNode($"/QBXML/QBXMLMsgsRq/{entityQuery}");
                    // The first page carries no iterator attributes; each later page sends
                    // iterator="Next" with the id returned by the previous response.
                    queryRq.SetAttribute("iterator", iteratorPosition);
                    queryRq.SetAttribute("iteratorID", iteratorId);
                }

                // Send the request to quickbooks and get the response
                var response = QBReadService.ProcessQuery(context.QueryXmlDoc.OuterXml);

                // Get the qbxml query message rs element
                var queryRsElement = GetEntityQueryRsElement(job);

                // Check the response status code.
                // If success convert each record to the object and 
                // put it into the list, then check for the iteration.
                QueryResponse result = null;
                var statusCode = QbXmlUtils.FetchStatusCode(response, queryRsElement);
                // Warning code 3001 is treated like success, so its records are still parsed and
                // added.
                if (statusCode == StatusConstants.SuccessCode || statusCode == StatusConstants.WarningCodeFrom3001)
                {
                    // Get the appropriate response type.
                    var responseType = QBQueryResponse.GetResponseType(job.EntityType);
                    // Parse the xml and convert it to the object type.
                    var responseParser = new XmlSerializer(responseType);
                    // When no reader is found for the response element the result is null and the
                    // mapper receives null.
                    result = QbXmlUtils.GetXMLReader(response, queryRsElement) is XmlReader responseReader ? (QueryResponse)responseParser.Deserialize(responseReader.ReadSubtree()) : null;

                    // Add all the record to the job entities for storage and analysis.
                    List<PRIVERIOEntity> entities = FactoryMapper.GetEntity(job.EntityType, result, context.Settings);
                    if (entities != null)
                    {
                        job.Entities.AddRange(entities);
                        // The count is cumulative over all pages and entity types of the job.
                        job.ProcessedRowsCount = job.Entities.Count;
                    }

                    // Check for if the entity has iterator.
                    // If records remain then paginate and fetch recursively for more records.
                    if (EntityMetaData.HasIterator(job.EntityType))
                    {
                        var iteratorStatus = QbXmlUtils.ProcessResponseForTagAttribute(response, queryRsElement, "iteratorRemainingCount");
                        // Paging continues while the remaining count is present and differs from
                        // the success code string; each further page adds one recursion level.
                        if (!string.IsNullOrEmpty(iteratorStatus) && iteratorStatus != StatusConstants.SuccessCode)
                        {
                            iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(response, queryRsElement, "iteratorID");
                            // The return value is ignored; results are accumulated on the job
                            // rather than returned.
                            PaginateAndFetch(job, context, "Next", iteratorId);                 
                        }
                    }                    
                }               
            }
            catch (Exception ex)
            {
                // Errors are logged and recorded on the job, and the job is stopped so later
                // entity types are not fetched.
                LOG.Error(ex);
                if (!(ex is QBException) || !(ex as QBException).QBErrorMessage.Contains("Timeout"))
                {
                    job.StopExport();
                    job.SetErrorMessage(ex.Message);
                }
                if (ex is QBException)
                    if ((ex as QBException).QBErrorMessage.Contains("Timeout"))
                    {
                        // A timeout message stops the job and records the time-out error.
                        job.StopExport();
                        var timeOutMessage = ErrorConstants.errors["TIME_OUT"];
                        job.SetErrorMessage(timeOutMessage);
                    }                

            }
            return null;
        }

        /// <summary>
        /// Having a mapping between entity type and its rs element in the qbxml.
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetEntityQueryRsElement(ExportJob job)
        {
            if (job.EntityType == EntityType.TrialBalance)
            {
                return "ReportRetTrialBalance";
            }
            else if (job.EntityType == EntityType.APAgingDetail ||
                job.EntityType == EntityType.ARAgingDetail)
            {
                return "AgedReportRetDetail";
            }
            else if (job.EntityType == EntityType.CustomTxnDetail)
            {
                return "GeneralDetailReportRet";
            }
            else
            {
                // Entities without a special report element use their type name plus "QueryRs".
                return job.EntityType.ToString() + "QueryRs";
            }
        }
        #endregion       
    }
}
