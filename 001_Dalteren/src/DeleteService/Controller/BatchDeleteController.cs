using DeleteService.PRIVERIO;
using DeleteService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace DeleteService.Controller
{
    /// <summary>
    /// Controller is repsonsible for create Batch Orchestrator
    /// </summary>
    internal class BatchDeleteController
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BatchDeleteController));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BatchOrchestrator GetBatchOrchestrator()
        {
            // The returned orchestrator calls OrchestrateImport once per batch of record ids.
            return new BatchOrchestrator(OrchestrateImport);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OrchestrateImport(DeleteJob job, string[] listIds)
        {
            QBDeleteManager qbManager = QBDeleteService.GetQBDeleteManager();
            XmlDocument xmlDoc = new XmlDocument();
            // Truncated to 23 characters so one id tags this batch in the logs and in the request
            // sent.
            string messageId = Guid.NewGuid().ToString().Substring(0, 23);
            LOG.Debug("Proccessing MessageSetID : {0} (Bulk {1})", new object[] { messageId, string.Join(",", listIds) });


            XmlElement parentNode = XmlHelper.ContructXMLHead(xmlDoc, messageId);
            // Transactions use TxnDelRq keyed by TxnID; every other type uses ListDelRq keyed by
            // ListID, with TrialBalance sent as the Account list. An id the job names a created
            // type for (a bill payment's check or card payment, a statement row's check, deposit or card
            // charge or credit) goes as that type.
            var isTxn = "TxnID".Equals(EntityMetaData.EntityUniqueIdentifier(job.EntityType)) && job.EntityType != EntityType.TrialBalance;
            foreach (var id in listIds)
            {
                var xmlElement = xmlDoc.CreateElement(isTxn ? "TxnDelRq" : "ListDelRq");
                // requestID echoes the record id so each response item can be matched back to it.
                xmlElement.SetAttribute("requestID", id);
                xmlElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, isTxn ? "TxnDelType" : "ListDelType", job.EntityType == EntityType.TrialBalance ? "Account" : (job.TxnTypes != null && job.TxnTypes.TryGetValue(id, out EntityType created) ? created : job.EntityType).ToString()));
                xmlElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, isTxn ? "TxnID" : "ListID", id));
                parentNode.AppendChild(xmlElement);
            }
            //Run the batch
            var task = Task.Factory.StartNew(() => {
                try
                {
                    // Stop is checked only when the task starts; a batch already sent runs to the
                    // end.
                    if (!job.IsStopped)
                    {
                        //Request To QBXML
                        var response = qbManager(messageId, xmlDoc);

                        //Processing Response
                        ResponseController.ProcessResponse(job, response, messageId, listIds);
                    }
                    else
                    {
                        var responseStatus = new ResponseStatus(JobStatus.INTERRUPTED, "AccPac being deleted by user");
                        //Job has been cancelled by user 
                        ResponseController.UpdateJobWithError(job, listIds, responseStatus);
                    }
                    LOG.Debug("CSV Import - End To run batch for MessageSetID : {0}", new object[] { messageId });
                }
                catch (Exception ex)
                {
                    LOG.Error("CSV Import - Deletion was failed. BatchSet ID :{0} ", ex, new object[] { messageId });
                    var responseStatus = new ResponseStatus(JobStatus.ERROR, ex.Message);
                    //Apply Batch StatusCode to ALL.
                    ResponseController.UpdateJobWithError(job, listIds, responseStatus);
                }
                // Only the batch whose counts bring ProcessedCount up to TotalCount closes the
                // job; if any record is never counted, the job stays open.
                if (job.ProcessedCount == job.TotalCount)
                {
                    //Stop the Job
                    LOG.Info("AccPak BatchDeleteController - Deletion is terminated (TotalCount : {0}, ProcessedCount: {1}, Success: {2}, Error: {3})", new object[] { job.TotalCount, job.ProcessedCount, job.SuccessCount, job.ErrorCount });
                    DeleteJob.StopRoutine(job);
                }
                // Delay spaces out batches, since the task holds its thread until the sleep ends.
                Thread.Sleep(job.Delay);
            });

        }
    }
}
