/*
 * Splits parsed rows into transaction groups and chunks, then runs an import job: references are
 * built first, and then the chunks go either to a strict-validation controller all at once or to a
 * batch controller in parallel. Jobs are kept in a memory cache on ImportJob, which lets callers
 * fetch, stop or drop them by id. ResilientRoutine replays request XML files that were persisted
 * earlier and feeds each reply to the response controller. It clears the session's message sets
 * once no files remain.
 */
using ImportService;
using ImportService.Controller;
using Newtonsoft.Json;
using QBService;
using Quartz;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dalteren.Common;

namespace DalteRen.ImportService
{
    public class Importer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(Importer));
        private static SystemLogger SYSLOG = SystemLogger.getLogger(typeof(Importer));

        public static ImportJob BulkImport(List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities, JobContext jobContext)
        {
            // Every entry in this dictionary becomes one transaction, so the job's record count is
            // the number of keys and not the number of rows.
            Dictionary<String, List<Dalteren.Mapping.PRIVERIOEntity>> batchDict = GroupTxnAsDictionary(jobContext.ImportSetting.ProcessEachLineSeparately, jobContext.Entity, priverioEntities, jobContext);
            Dictionary<String, List<Dalteren.Mapping.PRIVERIOEntity>>[] batchRecordsDictArray = SplitDictionary(batchDict, jobContext.Entity);

            ImportJob job = ImportJob.InitJob(jobContext, batchDict.Count, priverioEntities.Count);

            LOG.Info(Labels.LOG_QB_IMPORT_START, job.JobId, priverioEntities.Count, batchDict.Count, batchRecordsDictArray.Length);
            // The two steps are passed to AsyncManager.Series in order, so references are resolved
            // before any chunk is imported.
            var referenceBuilder = new ReferenceBuilder(RefController.BuildReference);
            AsyncManager.Series(new List<Action> {
                () => referenceBuilder(job, priverioEntities),
                () => {
                    if(job.JobContext.ImportSetting.ValidationMode == ValidationMode.STRICT) {
                        try {
                            StrictValidationImportController.OrchestrateImport(job, batchRecordsDictArray);
                        } catch(Exception e) {
                            SYSLOG.Error(e);
                            LOG.Error(Labels.IMPORT_ERROR, e, null);
                        }
                    } else {
                        // Each chunk catches its own exception, so one failing chunk is logged
                        // while the other chunks still run.
                        Parallel.ForEach(batchRecordsDictArray,
                            new ParallelOptions { MaxDegreeOfParallelism = jobContext.ThreadCount},
                            batchRecordsDict => {
                                try {
                                    BatchImportController.OrchestrateImport(job, batchRecordsDict);
                                } catch(Exception e) {
                                    SYSLOG.Error(e);
                                    LOG.Error(Labels.IMPORT_ERROR, e, null);
                                }
                            });
                    }
                }
            }, exp => 
            { 
                if (exp != null)
                {
                    SYSLOG.Error(exp);
                    LOG.Error(Labels.IMPORT_ERROR, exp, null);
                }
            });
            return job;

        }

        public static ImportJob FetchJob(String jobId)
        {
            return ImportJob.FetchJob(jobId);
        }

        public static void RemoveJob(String jobId)
        {
            // Removes the entry from the cache directly, without stopping a job that may still be
            // running.
            ImportJob._memoryCache.Remove(jobId);
        }

        /// <summary>
        /// Each stored file is sent again, and the reply is handled under the requestID read from
        /// the file's qbxml/qbxmlmsgsrq node.
        /// </summary>
        public static void ResilientRoutine()
        {
            var fileService = new Dalteren.Common.FilePersistenceService();
            var xmlDocument = new System.Xml.XmlDocument();
            var responseXMLs = fileService.GetFiles(QBSessionManager.ERFileGroupId, xmlDocument.GetType());
            if (responseXMLs != null && responseXMLs.Count > 0)
            {
                foreach(System.Xml.XmlDocument xmlDoc in responseXMLs) 
                {
                    var response = "";
                    string messageId = xmlDoc.SelectSingleNode("qbxml/qbxmlmsgsrq").Attributes["requestID"].Value;
                    // The response variable is captured by both steps, so the second step depends
                    // on the first step finishing before it.
                    AsyncManager.Series(new List<Action> {
                        () => { 
                            LOG.Debug(String.Format(Labels.LOG_QB_RESPONSE_RETRIEVING, messageId), null);
                            response = QBService.QBUpsertService.UpsertRecords(null, xmlDoc);
                        },
                        () => { ResponseController.ProcessResponse(null, response, messageId); }
                    }, exp => 
                    {
                        // Files are listed again after each replay, and the message sets are
                        // cleared only when none remain.
                        var remainingXMLs = fileService.GetFiles(QBService.QBSessionManager.ERFileGroupId, xmlDocument.GetType());
                        if(remainingXMLs == null || remainingXMLs.Count == 0)
                            QBService.QBSessionManager.ClearAllMessageSets(Labels.LOG_QB_CONNECTED_CLOSED);
                    });
                }
            } else {
                QBService.QBSessionManager.ClearAllMessageSets(Labels.LOG_QB_CONNECTED_CLOSED);
            }
        }

        public static void StopImport(string jobId){
			ImportJob job = ImportJob.FetchJob(jobId);
            job.StopImport();
            LOG.Info(Labels.LOG_JOB_DELETE, job.JobId);
        }

        /// <summary>
        /// Rows are keyed by the first option that applies: SourceId, then Id under the TXN_ID
        /// strategy, then RowNumber when each line is processed separately and the identifier is
        /// not id, then a non-empty Number for fullName, then a non-empty Name for id, and
        /// otherwise RowNumber. For example, two rows with Number "A1" and no SourceId, under
        /// fullName, form one transaction.
        /// </summary>
        private static Dictionary<String, List<Dalteren.Mapping.PRIVERIOEntity>> GroupTxnAsDictionary(Boolean processEachLineSeparately, EntityType entityType, List<Dalteren.Mapping.PRIVERIOEntity> list, JobContext jobContext)
        {
            if (entityType == EntityType.JournalEntry || entityType == EntityType.TrialBalance)
            {
                list = AutoNumber(list);
            }
            // Journal entries and trial balances are always grouped, because the rows of one entry
            // must stay together.
            processEachLineSeparately = processEachLineSeparately && entityType != EntityType.JournalEntry && entityType != EntityType.TrialBalance;
            var uid = EntityMetaData.EntityUniqueIdentifier(entityType);
            return list.GroupBy(entity => entity.SourceId != null ? entity.SourceId : (jobContext.ImportSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID
                        && !string.IsNullOrEmpty(entity.Id) 
                            ? entity.Id : (processEachLineSeparately && uid != UID.id
                                            ? entity.RowNumber : (uid == UID.fullName && !string.IsNullOrEmpty(entity.Number) 
                                                                ? entity.Number : (uid == UID.id && !string.IsNullOrEmpty(entity.Name) 
                                                                                    ? entity.Name : entity.RowNumber))))
                    ).ToDictionary(g => g.Key, g => g.ToList());
        }

        private static Dictionary<String, List<Dalteren.Mapping.PRIVERIOEntity>>[] SplitDictionary(Dictionary<String, List<Dalteren.Mapping.PRIVERIOEntity>> dictionary, EntityType entityType)
        {
            var type = EntityMetaData.GetEntityType(entityType);
            int counter = 0;
            // Consecutive groups are packed ten per chunk for sales receipts and one per chunk
            // otherwise; for example, 25 receipt groups give chunks of 10, 10 and 5.
            var groupSize = type == EntityType.SalesReceipt.ToString()? 10 : 1;
            return dictionary.GroupBy(x => counter++ / groupSize).Select(x =>  x.ToDictionary(y => y.Key, y => y.Value)).ToArray();
        }

        private static List<Dalteren.Mapping.PRIVERIOEntity> AutoNumber(List<Dalteren.Mapping.PRIVERIOEntity> list)
        {
            // Takes the tick digits from the ninth character onward and gives the same value to
            // every row without a Number, so those rows share a key and can group together.
            var autoNumber = DateTimeOffset.Now.UtcTicks.ToString().Substring(8);
            list?.ForEach(priverioEntity =>
            {
                if(string.IsNullOrEmpty(priverioEntity.Number))
                {
                    priverioEntity.Number = autoNumber;
                }
            });
            return list;
        }
    }
}
