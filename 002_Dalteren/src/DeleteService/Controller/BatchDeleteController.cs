/*
 * Builds one qbXML delete request for a batch of record ids and sends it on a background task.
 * GetBatchOrchestrator hands out OrchestrateImport as the batch callback, and OrchestrateImport
 * adds one reference element per id under the QBXMLMsgsRq element returned by XmlHelper. On the
 * task, the reply goes to ResponseController. If the job was stopped or the call threw, the whole
 * batch is marked failed instead. The batch whose results make ProcessedCount equal TotalCount
 * finalizes the job.
 */
using System;
using System.Linq;
using QBService;
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using DeleteService.PRIVERIO;
using DeleteService.Helper;

namespace DeleteService.Controller
{
    class BatchDeleteController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BatchDeleteController));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BatchOrchestrator GetBatchOrchestrator()
        {
            return new BatchOrchestrator(OrchestrateImport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrchestrateImport(DeleteJob job, string[] listIds)
        {
            QBDeleteManager qbManager = new QBDeleteManager(QBDeleteService.GetQBDeleteManager());
            XmlDocument xmlDoc = new XmlDocument();
            // A GUID string's first 23 characters are its first four groups with their hyphens
            // (8+1+4+1+4+1+4). This id tags the request and every log line for the batch.
            string messageId = System.Guid.NewGuid().ToString().Substring(0, 23);
            LOG.Debug("Session {0} Will Delete Id:{1}", new object[] { messageId, string.Join(",", listIds) });
            XmlElement qbXMLMsgsRq = XmlHelper.ContructXMLHead(xmlDoc, messageId);
            // When the entity's metadata type is "Bill", ids are wrapped as transaction references
            // (Txn/TxnID); otherwise the list-style tag names are used.
            var isAccountingEntities = "Bill" == EntityMetaData.GetEntityType(job.EntityType);
            foreach (var id in listIds)
            {
               
                    XmlElement refElement = xmlDoc.CreateElement(isAccountingEntities ? "Txn" : "ListID");
                    // requestID carries the record id, so ProcessResponse can key each response
                    // record back to the id that was requested.
                    refElement.SetAttribute("requestID", id);
                    refElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, isAccountingEntities ? "TxnID" : "ListID", job.EntityType == EntityType.TrialBalance  ? EntityType.ChartOfAccount.ToString() : job.EntityType.ToString()));
                    refElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, isAccountingEntities ? "TxnID" : "EditSequence", id));
                    qbXMLMsgsRq.AppendChild(refElement);
                
            }
            // The task is not awaited, so OrchestrateImport returns once the request is built;
            // qbManager, xmlDoc and listIds are captured by the closure.
            var t = Task.Factory.StartNew(() =>
            {
                try
                {
                    //在线程中不能直接使用qbSessionManager因为这个是ThreadStatic 在不同的Thread是不共用的
                    if (!job.IsStopped)
                    {
                        // IsStopped is read only at this point. A stop therefore affects batches
                        // whose task has not yet got here, while a request already being sent
                        // still completes.
                        var respMessage = qbManager.Invoke(messageId, xmlDoc);
                        ResponseController.ProcessResponse(job, respMessage, messageId, listIds);
                    }
                    else
                    {
                        var responseStatus = new ResponseStatus(JobStatus.INTERRUPTED, "User Cancelled.");
                        ResponseController.UpdateJobWithError(job, listIds, responseStatus);
                    }
                    LOG.Debug("Session {0} Completed", new object[] { messageId });
                }
                catch (Exception ex)
                {
                    LOG.Error("Session {0} Error: {1}", ex, new object[] { messageId });
                    var responseStatus = new ResponseStatus(JobStatus.ERROR, ex.Message);
                    ResponseController.UpdateJobWithError(job, listIds, responseStatus);
                }
                // Only the batch that brings ProcessedCount up to TotalCount persists the job and
                // closes the log. For example, with 10 ids sent as two batches of 5, this is
                // whichever batch is recorded second.
                if (job.ProcessedCount ==job.TotalCount)
                {
                    LOG.Info("Job requested {0}, completed {1}, success {2}, failed {3}", new object[] {job.TotalCount,job.ProcessedCount, job.SuccessCount, job.ErrorCount});
                    DeleteJob.StopRoutine(job);
                }
                // The worker thread then sleeps for job.Delay milliseconds (0 when InitJob got no
                // context) before the task ends.
                System.Threading.Thread.Sleep(job.Delay);
            });
        }
    }
}
