/*
 * Runs QuickBooks exports as background jobs and hands out a job id that callers use to poll
 * status, read results, stop the job or drop it from the cache. BulkExport creates an ExportJob,
 * then starts a task that builds one qbXML query per entity type, choosing the report, transaction
 * or list builder for each. PaginateAndFetch sends each query and deserializes the matching
 * response element. It maps the records into the job's shared Entities list and follows the
 * QuickBooks iterator page by page. All methods share ExportJob instances, which FetchJob looks up
 * by id and RemoveJob removes from ExportJob._memoryCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using DeleteService.PRIVERIO;
using ExportService;
using ExportService.PRIVERIO;
using ExportService.Filters;
using ExportService.Mapper;
using ExportService.QueryReqBuilder;
using ExportService.Utility;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace DalteRen.ExportService
{
    /// <summary>
    /// Exports list, transaction and report data from QuickBooks Desktop as background jobs.
    /// </summary>
    public class Exporter
    {
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(Exporter));

        /// <summary>
        /// Starts the Export process based on filter and export settings provided.
        /// </summary>
        /// <param name="entityType">Entity Type</param>
        /// <param name="filter">Filter details</param>
        /// <param name="settings">Settings for the Export Process</param>
        /// <returns>JobId against which the queried data would be stored</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BulkExport(EntityType entityType, QBQueryFilter filter, ExportSettings settings)
        {
            // The job is created before the task starts, so the returned id is valid at once while
            // fetching runs in the background.
            var job = ExportJob.InitJob(entityType, settings);

            Task.Factory.StartNew(() =>
            {
                List<EntityType> entities;

                // BillPayment is queried as its two concrete types in turn, and both add their
                // records to the same job.
                if (entityType != EntityType.BillPayment)
                {
                    entities = new List<EntityType> { entityType };
                }
                else
                {
                    entities = new List<EntityType>
                    {
                        EntityType.BillPaymentCheck,
                        EntityType.BillPaymentCreditCard
                    };
                }

                entities.ForEach(entity =>
                {
                    // PaginateAndFetch and GetEntityQueryRsElement read job.EntityType, so it must
                    // be set to the current entity before that entity's query is sent.
                    job.EntityType = entity;

                    XmlDocument queryXmlDoc;

                    // Reports are checked first, so a report type never reaches the transaction or
                    // list builder even if it would match their tests.
                    if (Dalteren.PRIVERIO.EntityMetaData.IsReport(entity))
                    {
                        queryXmlDoc = ReportQueryReqBuilder.PrepareQueryXml(entity, filter);
                    }
                    // A type that comes with a transaction filter goes to the transaction builder
                    // too.
                    else if (Dalteren.PRIVERIO.EntityMetaData.EntityUniqueIdentifier(entity) == "TxnID" || filter is TxnFilter)
                    {
                        queryXmlDoc = TxnQueryReqBuilder.PrepareQueryXml(entity, filter, settings);
                    }
                    else
                    {
                        queryXmlDoc = ListQueryReqBuilder.PrepareQueryXml(entity, filter);
                    }

                    // Each entity gets its own query document, so iterator attributes added while
                    // paging one entity do not carry over to the next.
                    ExportContext context = new ExportContext(filter, settings, queryXmlDoc);
                    PaginateAndFetch(job, context);
                });
                // This is set only after every entity's fetch has returned, which includes errors
                // that PaginateAndFetch caught and logged.
                job.SuccessCount = 1;
            });

            return job.JobId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> FetchResults(string jobId)
        {
            ExportJob job = ExportJob.FetchJob(jobId);
            List<PRIVERIOEntity> entities = null;
            try
            {
                // Sorts newest first by CreatedDate, parsed with the export's DateFormat. Records
                // with no date get DateTime.Now, so they sort ahead of older dated records. If any
                // date fails to parse, the catch returns the records in fetch order instead. When
                // Entities is null the result is null.
                entities = job.Entities?.OrderByDescending(x => !string.IsNullOrEmpty(x.CreatedDate) ? DateTime.ParseExact(x.CreatedDate, job.ExportSettings.DateFormat, null) : DateTime.Now).ToList();
            }
            catch (Exception)
            {
                entities = job.Entities.ToList();
            }
            return entities;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopExport(string jobId)
        {
            ExportJob job = ExportJob.FetchJob(jobId);

            if (job != null)
            {
                job.StopExport();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JobStatus FetchStatus(string jobId)
        {
            ExportJob job = ExportJob.FetchJob(jobId);
            return job.Status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveJob(string jobId)
        {
            ExportJob._memoryCache.Remove(jobId);
        }

        /// <summary>
        /// Paginates through all the records based on query and processes the response.
        /// </summary>
        /// <param name="job">ExportJob which tracks the current running export and stores the exported data</param>
        /// <param name="context">ExportContext which gets passed in this method</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string PaginateAndFetch(ExportJob job, ExportContext context, string iteratorPosition = "Start", string iteratorId = "")
        {
            try
            {
                // This is checked before every page request, so StopExport takes effect at the
                // next page and keeps the records already fetched.
                if (job.IsStopped) return null;

                // Setting Iterator value
                if (iteratorPosition == "Continue")
                {
                    // Only follow-up pages change the request. For example, a Customer job sets
                    // iterator="Continue" and the previous page's iteratorID on the
                    // CustomerQueryRq element, and the first request goes out as the builder made
                    // it.
                    var entityType = job.EntityType + "QueryRq";
                    var queryElement = (XmlElement) context.QueryXmlDoc.SelectSingleNode("//QBXML/QBXMLMsgsRq/" + entityType);
                    queryElement.SetAttribute("iterator", iteratorPosition);
                    queryElement.SetAttribute("iteratorID", iteratorId);
                }

                var response = QBReadService.ProcessQuery(context.QueryXmlDoc.OuterXml);

                var entityQueryRsElement = GetEntityQueryRsElement(job);

                QueryResponse queryResponse = null;

                var statusCode = QbXmlUtils.FetchStatusCode(response, entityQueryRsElement);

                // Only status codes "0" and "500" are deserialized. Any other code ends this
                // entity's fetch with no records and no error on the job.
                if (statusCode == "0" || statusCode == "500")
                {
                    Type responseType = QBQueryResponse.GetResponseType(job.EntityType);
                    var serializer = new XmlSerializer(responseType);
                    var reader = QbXmlUtils.GetXMLReader(response, entityQueryRsElement);
                    // When no reader is found for the response element, a null response goes to
                    // the mapper.
                    queryResponse = reader != null ? (QueryResponse) serializer.Deserialize(reader.ReadSubtree()) : null;

                    var entities = FactoryMapper.GetEntity(job.EntityType, queryResponse, context.Settings);
                    if (entities != null)
                    {
                        job.Entities.AddRange(entities);
                        // This is a running total over all pages and over both BillPayment types,
                        // because they share one Entities list.
                        job.ProcessedRowsCount = job.Entities.Count;
                    }

                    // Check whether any other iterator exists
                    if (Dalteren.PRIVERIO.EntityMetaData.HasIterator(job.EntityType))
                    {
                        var IteratorRemainingCount = QbXmlUtils.ProcessResponseForTagAttribute(response, entityQueryRsElement, "iteratorRemainingCount");
                        // Each page with a remaining count other than empty or "0" makes a
                        // recursive call with the new iteratorID. Call depth therefore grows by
                        // one per page, and an entity fetched in 5 pages nests 5 calls.
                        if (!string.IsNullOrEmpty(IteratorRemainingCount) && IteratorRemainingCount != "0")
                        {
                            iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(response, entityQueryRsElement,
                                "iteratorID");
                            PaginateAndFetch(job, context, "Continue", iteratorId);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                LOG.Error(error);
                // The two branches exclude each other, and both stop the job. A QuickBooks quota
                // error gets the fixed QB_QUOTA_REACHED text, and every other exception records
                // its own message.
                if (!(error is QBException) || !(error as QBException).QBErrorMessage.Contains(" quota has been reached"))
                {
                    job.StopExport();
                    job.SetErrorMessage(error.Message);
                }

                if (error is QBException)
                {
                    if ((error as QBException).QBErrorMessage.Contains(" quota has been reached"))
                    {
                        job.StopExport();
                        string message = ErrorConstants.errors["QB_QUOTA_REACHED"];
                        job.SetErrorMessage(message);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the name of the response element that the status, iterator attributes and records
        /// are read from. It must match the request that was built for the entity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetEntityQueryRsElement(ExportJob job)
        {
            if (job.EntityType == EntityType.TrialBalance)
            {
                return "GeneralSummaryReportQueryRs";
            }

            // Both aging detail reports answer with the aging report response element.
            if (job.EntityType == EntityType.APAgingDetail || job.EntityType == EntityType.ARAgingDetail)
            {
                return "AgingReportQueryRs";
            }

            if (job.EntityType == EntityType.CustomTxnDetail)
            {
                return "CustomDetailReportQueryRs";
            }

            // For list and transaction types the name comes from the entity, so Invoice gives
            // "InvoiceQueryRs".
            return $"{job.EntityType}QueryRs";
        }
    }
}
