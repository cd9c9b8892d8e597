/*
 * Runs the import of a file's first sheet for one named entity. The constructor resolves the
 * default mapping, the sheet and the user import setting. ImportEntity parses rows into entities
 * and passes them to SendtoQB, which starts a bulk import job, records history, subscribes to
 * PollingService and starts polling, while ImportEntity blocks on the shared AutoResetEvent. When
 * a completed-job notification arrives, HandleNotification unsubscribes and writes each row's
 * result onto its entity. It then recounts successes and errors, updates history, sets the event
 * and raises ExitEvent. The event is also set when ImportEntity throws, so the waiter is released
 * on failure too.
 */
using ImportService;
using ImportService.Helper;
using Dalteren.Platform;
using QBService;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using DalteRen.ImportService;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.Parser;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Dalteren.transactions.UI.WinUI.Manager;
using System.Windows.Forms;
using BindingSource = System.Windows.Forms.BindingSource;
using DataTable = System.Data.DataTable;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class Import
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(Import));

        /// <summary>
        /// Raised by HandleNotification once a completed job has been processed, after the event
        /// has been set.
        /// </summary>
        public event Action ExitEvent;
        private int m_successCount;
        private int m_errorCount;
        private int m_totalCount;
        private ImportJob m_job;
        private History m_history;
        /// <summary>
        /// Filled by LoadJobData from the Success flag of each row in m_selectedFileData, which
        /// holds the rows sent by the latest SendtoQB.
        /// </summary>
        private List<PRIVERIOEntity> m_errorFileData;
        private List<PRIVERIOEntity> m_successFileData;
        private List<PRIVERIOEntity> m_selectedFileData;
        private string m_filePath;
        private AutoResetEvent m_autoEvent = new AutoResetEvent(false);
        private Dalteren.PRIVERIO.FileData m_sheet;
        private string m_entityName;
        private MappingConfig m_mappingConfig;
        private ImportSetting m_importSetting;

        public Import(string entityName, AutoResetEvent autoEvent, FileInfo fileInfo)
        {
            m_entityName = entityName;
            // Replaces the field's own event with the caller's, so every Set in this class signals
            // the caller's event.
            m_autoEvent = autoEvent;
            m_filePath = fileInfo.FullName;
            // FirstOrDefault leaves the mapping null when no default exists; ImportEntity's Clone
            // then throws, the error is logged and the event is set.
            m_mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(m_entityName)).FirstOrDefault();
            // Null when the parser returns no sheets.
            m_sheet = GetFirstSheet(m_filePath);
            m_importSetting = ImportConstantHelper.GetUserImportSetting();
        }

        public int ErrorCount => m_errorCount;

        public int SuccessCount => m_successCount;

        /// <summary>
        /// The rows last passed to SendtoQB; null before any call.
        /// </summary>
        public List<PRIVERIOEntity> AllFileData => m_selectedFileData;

        public void ImportEntity()
        {
            try
            {
                // Works on a clone so removing hidden lines leaves m_mappingConfig whole;
                // AddHistory stores that full mapping with the job.
                var mappingConfig = m_mappingConfig.Clone() as MappingConfig;
                mappingConfig.Lines.RemoveAll(line => line.HideImport == true);
                var entities = MappingService.getEntityList(
                            m_importSetting, mappingConfig, m_filePath, m_sheet);
                // With a null or empty entity list nothing is sent, and the method returns without
                // waiting or setting the event.
                if (entities != null && entities.Count > 0)
                {
                    SendtoQB(entities);
                    // Blocks until HandleNotification sets the event; being an AutoResetEvent, the
                    // signal is consumed by this wait.
                    m_autoEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                // Sets the event so a thread waiting on it is not left blocked after a failure.
                m_autoEvent.Set();
            }
        }

        private FileData GetFirstSheet(string filePath)
        {
            var sheetsdata = new List<FileData>();
            var request = new FileParserRequest();
            request.Path = filePath;
            var parser = FileParserFactory.GetParser(request);
            // Every sheet is collected, but only the first is returned.
            foreach (var item in parser.GetSheets(request))
                sheetsdata.Add(item);

            if (sheetsdata.Count > 0)
                return sheetsdata[0];

            return null;
        }

        private void LoadJobData()
        {
            // The total is the rows sent plus any successes already held. SendtoQB resets
            // m_successFileData to null, so after a send the total is just the rows sent.
            m_totalCount = m_selectedFileData.Count;
            if (m_successFileData == null)
                m_successFileData = new List<PRIVERIOEntity>();
            else
                m_totalCount += m_successFileData.Count;
            m_errorFileData = new List<PRIVERIOEntity>();
            foreach (PRIVERIOEntity priverioEntity in m_selectedFileData)
            {
                if (priverioEntity.Success)
                    m_successFileData.Add(priverioEntity);
                else
                    m_errorFileData.Add(priverioEntity);
            }
            // Counts are assigned only for non-empty lists. When, say, no row failed, m_errorCount
            // keeps the value UpdateRowStatuses copied from the job. For 10 rows with 7 successes:
            // success 7, error 3, total 10.
            if (m_errorFileData.Count > 0)
                m_errorCount = m_errorFileData.Count;

            if (m_successFileData.Count > 0)
                m_successCount = m_successFileData.Count;
        }

        private void AddHistory()
        {
            m_history = new History();
            m_history.JobStatus = JobStatus.STARTED.ToString();
            m_history.Action = HistoryAction.IMPORT;
            m_history.StartTime = DateTime.Now;
            m_history.SheetName = m_sheet.Data;
            m_history.Entity = m_entityName;
            m_history.TotalCount = m_totalCount;
            m_history.File = m_filePath;
            // History is persisted only once a job exists. The record, the full mapping and a copy
            // of the rows sent are stored under the job id.
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                ServiceFactory.HistoryManager.Create(m_history);
                ServiceFactory.HistoryManager.CreateMappingConfig(m_history.JobId, m_mappingConfig);
                List<PRIVERIOEntity> sAndEerrorFileData = new List<PRIVERIOEntity>();
                sAndEerrorFileData.AddRange(m_selectedFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, sAndEerrorFileData);
            }
        }

        private void UpdateHistory()
        {
            m_history.SheetName = m_sheet.Data;
            m_history.Action = HistoryAction.IMPORT;
            m_history.EndTime = DateTime.Now;
            m_history.Entity = m_entityName;
            m_history.TotalCount = m_totalCount;
            m_history.SuccessCount = m_successCount;
            m_history.ErrorCount = m_errorCount;
            m_history.File = m_filePath;
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                // The job's own final status replaces the STARTED status written by AddHistory.
                m_history.JobStatus = m_job.Status.ToString();
                ServiceFactory.HistoryManager.Update(m_history);
                // Row data is stored again, now ordered successes first and then errors, as split
                // by LoadJobData.
                List<PRIVERIOEntity> sAndEerrorFileData = new List<PRIVERIOEntity>();
                sAndEerrorFileData.AddRange(m_successFileData);
                sAndEerrorFileData.AddRange(m_errorFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, sAndEerrorFileData);
            }
        }

        private void HandleNotification(object sender, JobEventArgs e)
        {
            ImportJob job = e.Job as ImportJob;
            // Only completed import jobs are handled; every other notification is ignored.
            if (job != null && e.Status == Constants.JOBSTATUS_COMPLETED)
            {
                try
                {
                    // Unsubscribes before processing, so later notifications do not handle this
                    // job again.
                    PollingService.Instance.Subscribers -= HandleNotification;
                    UpdateRowStatuses(job);
                    UpdateHistory();
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
                finally
                {
                    // In finally, so the waiter in ImportEntity is released even if status mapping
                    // or the history update throws.
                    m_autoEvent.Set();
                }

                if (ExitEvent != null)
                    ExitEvent();
            }
        }

        private void UpdateRowStatuses(ImportJob job)
        {
            if (job != null)
            {
                // Counts come from the job first; LoadJobData may overwrite them from the per-row
                // results below.
                m_successCount = job.SuccessRowsCount;
                m_errorCount = job.ErrorRowsCount;
                Dictionary<string, ResponseStatus> resultDict = null;
                // Per-row results come from the job or, if it carries none, from fetched job
                // metadata, retried every 200 ms until it is returned.
                if (job.JobResult == null)
                {
                    var metaData = JobMetaData.FetchJobMetaData(job.JobId);
                    if (metaData == null)
                        while (metaData == null)
                        {
                            metaData = JobMetaData.FetchJobMetaData(job.JobId);
                            if (metaData == null)
                                Thread.Sleep(200);
                        }
                    if (metaData != null)
                        resultDict = metaData.JobResult;
                }
                else
                    resultDict = job.JobResult;
                var requestEntity = EntityMetaData.GetEntityType(job.EntityType);
                // An Invoice entity type gets invoice wording for duplicates; any other type gets
                // bill wording.
                var duplicateQBEntityMessage = requestEntity == EntityType.Invoice.ToString() ? "QuickBooks Invoice(s) already exist." : "QuickBooks Bill(s) already exist.";
                foreach (PRIVERIOEntity gridLine in m_selectedFileData)
                {
                    // Rows are matched to results by RowNumber; a row with no result entry is
                    // marked as an error with the result-not-found message.
                    var key = gridLine.RowNumber;
                    ResponseStatus responseLine = null;
                    if (resultDict != null && resultDict.ContainsKey(key))
                        resultDict.TryGetValue(key, out responseLine);
                    if (responseLine != null)
                    {
                        if (responseLine.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = responseLine.QbId;

                            // A successful row also goes through SetErrorMessage, so execution
                            // errors that match it are attached.
                            SetErrorMessage(gridLine, responseLine);
                        }
                        else if (responseLine.Status == JobStatus.INTERRUPTED)
                        {
                            gridLine.Error = true;
                            // A cancelled job, as started by Cancel, reports its rows as
                            // interrupted and they get the user-cancelled message.
                            gridLine.ErrorMessage = new ErrorMessage(PRIVERIO.MessageConstants.MESSAGE_JOB_USER_CANCELLED);
                        }
                        else if (responseLine.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(duplicateQBEntityMessage);
                        }
                        else
                        {
                            gridLine.Error = true;
                            SetErrorMessage(gridLine, responseLine);
                        }
                    }
                    else
                    {
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(MessageConstants.MESSAGE_IMPORT_RESULT_NOT_FOUND);
                    }
                }
                // Splits the updated rows into success and error lists and recounts them.
                LoadJobData();
            }
        }

        /// <summary>
        /// Each execution error is matched to the row in one of four ways. It matches when its
        /// SubLineNo equals the row number, or when its LineNo equals the row number with or
        /// without a sub line. An error with no LineNo applies to every row. The first match
        /// creates the message with code and field; each further match appends its text and clears
        /// Code and Field, so a combined message carries neither.
        /// </summary>
        private void SetErrorMessage(PRIVERIOEntity gridLine, ResponseStatus responseLine)
        {
            if (responseLine.ExecutionErrors != null)
            {
                responseLine.ExecutionErrors.ForEach(execError =>
                {
                    if (execError != null)
                    {
                        if (gridLine.RowNumber == execError.SubLineNo)
                        {
                            if (gridLine.ErrorMessage != null) 
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = execError.SubLineNo }; ;
                            }
                        }
                        else if ((gridLine.RowNumber == execError.LineNo) && !string.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null) 
                            {
                                // This branch appends with no leading break but a trailing one.
                                // For example, "A" plus "Bad qty" on sub line "3" gives "ABad qty
                                // (3)\n".
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + GetErrorMessage(execError.Message, execError.SubLineNo) + "\n";
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(GetErrorMessage(execError.Message, execError.SubLineNo), execError.ErrorCode, execError.Element) { LineNumber = execError.LineNo };
                            }
                        }
                        else if ((gridLine.RowNumber == execError.LineNo) && string.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null) 
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = execError.LineNo }; ;
                            }
                        }
                        else if (string.IsNullOrEmpty(execError.LineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = gridLine.RowNumber }; ;

                            }
                        }
                    }
                });
            }
            else
                gridLine.ErrorMessage = new ErrorMessage(string.Empty, null, null);            
        }

        /// <summary>
        /// "Bad qty" with line "3" gives "Bad qty (3)"; a null or empty line number returns the
        /// message unchanged.
        /// </summary>
        private string GetErrorMessage(string message, string lineNo)
        {
            if (!string.IsNullOrEmpty(lineNo))
                return string.Format("{0} ({1})", message, lineNo);
            else
                return message;
        }

        public void Cancel()
        {
            // Does nothing before a job has been started.
            if (m_job != null) Importer.StopImport(m_job.JobId);
        }

        public ImportJob SendtoQB(List<PRIVERIOEntity> selectedRows)
        {
            m_selectedFileData = selectedRows;
            // Reset so LoadJobData starts a fresh success list for this send.
            m_successFileData = null;
            JobContext jobContext = InitJobContext(m_importSetting, true);
            // Replaces the Invoice default set by InitJobContext with the mapping's entity.
            jobContext.Entity = m_mappingConfig.Entity;
            if (m_job != null)
            {
                // The id is copied to a local so the background delete targets the previous job,
                // not the job assigned to m_job just after.
                string jobId = m_job.JobId;
                AsyncManager.RunTaskBackground(() =>
                {
                    ServiceFactory.HistoryManager.DeleteHistoryData(jobId);
                });
            }

            m_job = Importer.BulkImport(selectedRows, jobContext);

            // AddHistory needs m_job set, or nothing is persisted.
            AddHistory();
            // Subscribes before polling starts, so notifications raised by the poll reach
            // HandleNotification.
            PollingService.Instance.Subscribers += HandleNotification;
            if (selectedRows != null)
                PollingService.Instance.Poll(m_job.JobId, JobType.IMPORT, 2000);
            return m_job;
        }

        /// <summary>
        /// Debug logging is chosen by the flag, which SendtoQB always passes as true. SourceSystem
        /// is set only for XERODRE mappings; otherwise it keeps JobContext's default.
        /// </summary>
        private JobContext InitJobContext(ImportSetting importSetting, bool debugEnabled)
        {
            JobContext jobContext = new JobContext();
            jobContext.LogLevel = debugEnabled ? LogLevel.DEBUG : LogLevel.ERROR;
            jobContext.Entity = EntityType.Invoice;
            jobContext.ImportSetting = importSetting;
            if (m_mappingConfig != null && m_mappingConfig.SourceSystem == SourceSystem.XERODRE)
                jobContext.SourceSystem = SourceSystem.XERODRE;
            return jobContext;
        }
    }
}
