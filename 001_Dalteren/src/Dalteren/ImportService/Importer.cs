/*
 * Turns a flat list of imported rows into a tracked import job. Rows are grouped into transactions
 * by a chosen key, and the transactions are cut into batches. A job is then started that first
 * resolves references and then imports the batches, either through the strict-validation
 * controller or in parallel. The class also fetches or removes jobs by id, stops a running job,
 * and replays request documents held in a file group, clearing the sequential message sets once
 * none remain.
 */
using GalaSoft.MvvmLight;
using ImportOtherCharge.Transformer.List;
using ImportService;
using ImportService.Controller;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.Caching;
using System.Runtime.CompilerServices;

namespace DalteRen.ImportService
{
    public class Importer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(Importer));
        private static SystemLogger SYSLOG = SystemLogger.getLogger(typeof(Importer));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportJob BulkImport(List<PRIVERIOEntity> priverioEntities, JobContext jobContext)
        {
            // Grouping comes before batching and job creation. The group count becomes the job's
            // transaction count, and every batch is made of whole groups, so all rows of one
            // transaction travel together.
            var groupedTxn = GroupTxnAsDictionary(jobContext.ImportSetting.ProcessEachLineSeparately, jobContext.Entity, priverioEntities, jobContext);

            var referenceBuilder = new ReferenceBuilder(RefController.BuildReference);

            var batchRecordsDictArray = SplitDictionary(groupedTxn, jobContext.Entity);

            // The job is sized from two counts: 50 rows grouped into 12 invoices gives 12
            // transactions and 50 records.
            var job = ImportJob.InitJob(jobContext, groupedTxn.Count, priverioEntities.Count);
            LOG.Info("Starting Bulk import job id {0}, records {1}, transactions {2}, batches {3}",
                job.JobId, priverioEntities.Count, groupedTxn.Count, batchRecordsDictArray.Length);

            // References are built first so both import modes see the resolved references; the
            // failure callback logs the error of a failing step.
            AsyncManager.Series(new List<Action> {
                () => referenceBuilder(job, priverioEntities),
                () =>
                {
                    // Strict mode hands the whole batch array to one controller call; any other
                    // mode runs each batch on its own.
                    if (job.JobContext.ImportSetting.ValidationMode == ValidationMode.Strict)
                    {
                        try
                        {
                            StrictValidationImportController.OrchestrateImport(job, batchRecordsDictArray);
                        }
                        catch (Exception ex)
                        {
                            SYSLOG.Error(ex);
                            LOG.Error("Exception occurred while running strict mode. This will cause a job to abort - Please report this error.", ex);
                        }
                    }
                    else
                    {
                        
                        // Parallelism is capped at the context's thread count. Each batch catches
                        // its own exception, so a failing batch is logged instead of escaping
                        // Parallel.ForEach, which would stop starting further batches and rethrow
                        // an AggregateException.
                        Parallel.ForEach(batchRecordsDictArray, new ParallelOptions
                        {
                            MaxDegreeOfParallelism = jobContext.ThreadCount
                        }, batchRecordsDict =>
                        {
                            try
                            {
                                BatchImportController.OrchestrateImport(job, batchRecordsDict);
                            }
                            catch (Exception ex)
                            {
                                SYSLOG.Error(ex);
                                LOG.Error("Exception occurred while running strict mode. This will cause a job to abort - Please report this error.", ex);
                            }
                        });
                    }
                }
            },
            (exp) => {
                if (exp != null)
                {
                    SYSLOG.Error(exp);
                    LOG.Error("Exception occurred while running bulk import job. Please report this error.", exp);
                }
            });
            return job;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportJob FetchJob(string jobId)
        {
            return ImportJob.FetchJob(jobId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveJob(string jobId)
        {
            ImportJob._memoryCache.Remove(jobId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResilientRoutine()
        {
            var fileService = new FilePersistenceService();
            var xmlDocument = new XmlDocument();
            // Loads the saved documents of the ER file group as XmlDocument instances; when there
            // are none, the sequential message sets are cleared straight away.
            var files = fileService.GetFiles(QBSessionManager.ERFileGroupId, xmlDocument.GetType());

            if (files != null && files.Count > 0)
            {
                foreach (XmlDocument xmlDoc in files)
                {
                    var response = "";
                    // Each saved document must have an ERESavedQBXML element carrying the
                    // request-id attribute; that id links the upsert's response back to its
                    // request.
                    var messageId = xmlDoc.SelectSingleNode("//ERESavedQBXML").Attributes[QBConstants.REQUESTID].Value;
                    AsyncManager.Series(new List<Action> {
                        () =>
                        {
                            LOG.Debug(String.Format("Processing resilent jobs, {0}", messageId));

                            // The response is stored in the captured local so that the next step,
                            // which runs after this one, can process it.
                            response = QBUpsertService.UpsertRecords(null, xmlDoc);
                        },
                        () =>
                        {
                            ResponseController.ProcessResponse(null, response, messageId);
                        }
                    },
                    (exp) => {
                        // This callback ignores the exception. It re-reads the file group and
                        // clears the sequential message sets only when no saved document is left.
                        var fileDictionary = fileService.GetFiles(QBSessionManager.ERFileGroupId, xmlDocument.GetType());
                        if(fileDictionary == null || fileDictionary.Count == 0)
                        {
                            QBSessionManager.ClearAllMessageSets("Sequential");
                        }
                    });
                }
            }else
            {
                QBSessionManager.ClearAllMessageSets("Sequential");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StopImport(string jobId)
        {
            var job = ImportJob.FetchJob(jobId);
            job.StopImport();
            LOG.Info("Stopping an import job {0}", job.JobId);
        }

        /// <summary>
        /// Builds the transaction map in which rows that share a key end up in one list. For
        /// journal entries and trial balances, blank numbers are filled first and line-by-line
        /// processing is switched off, so those rows group by number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, List<PRIVERIOEntity>> GroupTxnAsDictionary(
            bool processEachLineSeparately, EntityType entityType, List<PRIVERIOEntity> list, JobContext jobContext)
        {
            // Auto Number grouping for Journal Entry or Trial Balance
            if (entityType == EntityType.JournalEntry || entityType == EntityType.TrialBalance)
                list = AutoNumber(list);

            // Process each line separately should only effective on grouping except JE / TB
            processEachLineSeparately = processEachLineSeparately &&
                entityType != EntityType.JournalEntry && entityType != EntityType.TrialBalance;

            var uid = EntityMetaData.EntityUniqueIdentifier(entityType);
            // The key is the first that applies: SourceId; the Id when matching by transaction id
            // and it is set; the row number when lines are processed separately and the entity is
            // not identified by name; the non-empty Number or Name matching the identifier;
            // otherwise the row number. With a number identifier, rows numbered 1001, 1001 and
            // blank form two groups.
            var groupedTxn = list.GroupBy(entity =>
                entity.SourceId != null ? entity.SourceId :

                // User can choose to match by Txn ID, otherwise we will use other strategies
                // This will override any matching rules
                jobContext.ImportSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(entity.Id) ? entity.Id :

                // For uncheck of "Process each line separately", we should be able to see grouped txn based on source id
                processEachLineSeparately && uid != QBConstants.NAME ? entity.RowNumber :

                // PS. Entity Id is
                // A TxnID used to identify a particular transaction.
                // A GUID for Customer, Employee, Vendor and VendorType
                // Can be ItemName for entities like Item and is unique within that list.

                // Uid is EntityUniqueId (transaction id/ name/ number)
                uid == QBConstants.NUMBER && !string.IsNullOrEmpty(entity.Number) ? entity.Number :
                uid == QBConstants.NAME && !string.IsNullOrEmpty(entity.Name) ? entity.Name :

                // For corner case where number is blank, then the row number is unique (except TB, JE)
                // This is also group by row number for Receive Payment (Transactions with No Txn number support multiple payment ref)
                entity.RowNumber

            ).ToDictionary(y => y.Key, y => y.ToList());
            return groupedTxn;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, List<PRIVERIOEntity>>[] SplitDictionary(Dictionary<string, List<PRIVERIOEntity>> dictionary, EntityType entityType)
        {
            var entityKey = EntityMetaData.GetEntityType(entityType);
            var counter = 0;

            // 10 QBXML Cmds per request
            var groupSize = entityKey == QBConstants.GENERAL_JOURNAL_ADD ? 10 : 1;
            // The counter is incremented once per entry as GroupBy walks the dictionary in order,
            // so consecutive entries share counter / groupSize. For general journal adds, 23
            // transactions give batches of 10, 10 and 3; other entities get one transaction per
            // batch. An empty dictionary yields an empty array.
            return dictionary.GroupBy(x => (counter++) / groupSize)
                     .Select(x => x.ToDictionary(y => y.Key, y => y.Value))
                     .ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<PRIVERIOEntity> AutoNumber(List<PRIVERIOEntity> list)
        {
            // The stamp is the current UTC tick count as text without its first eight characters,
            // e.g. ticks 123456789012345678 give 9012345678.
            var autoNumber = DateTimeOffset.Now.UtcTicks.ToString().Substring(8);

            // Every row with a blank number gets the same stamp, so all such rows fall into one
            // transaction. Rows are changed in place, and a null list is returned as null.
            list?.ForEach(priverioEntity =>
            {
                if (string.IsNullOrEmpty(priverioEntity.Number))
                    priverioEntity.Number = autoNumber;
            });

            return list;
        }
    }
}
