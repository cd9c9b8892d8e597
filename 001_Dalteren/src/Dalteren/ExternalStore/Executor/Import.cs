/*
 * Sends selected rows to a bulk import job, records a history entry for it, and waits for the
 * polling service to report that the job has finished. SendtoQB stores the rows, builds a job
 * context, starts the import, adds history, subscribes HandleNotification and starts polling. When
 * the matching job reports FINISHED, the handler unsubscribes, UpdateRowStatuses marks each row
 * from the job result, LoadJobData splits the rows into success and error lists, and UpdateHistory
 * writes the final counts. The wait handle passed in is then signalled and ExitEvent raised, so
 * SendtoQB must run before any notification can be handled.
 */
using GalaSoft.MvvmLight.Ioc;
using ImportService;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Dalteren.ExternalStore.Executor
{
    public class Import
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(Import));
        /// <summary>
        /// Raised after a finished job has been handled and the wait handle has been set.
        /// </summary>
        public event Action ExitEvent;
        private int m_successCount = 0;
        private int m_errorCount = 0;
        private int m_totalCount = 0;
        private ImportJob m_job;
        private PRIVERIO.History m_history;
        private List<PRIVERIOEntity> m_errorFileData;
        /// <summary>
        /// Reset to null by each SendtoQB call, so LoadJobData builds a fresh list for that run.
        /// </summary>
        private List<PRIVERIOEntity> m_successFileData;
        private List<PRIVERIOEntity> m_selectedFileData;
        private ImportService.PRIVERIO.ImportSchedule m_importSchedule;
        private string m_filePath;
        /// <summary>
        /// This initial handle is replaced by the one given to the constructor, which is the handle
        /// that HandleNotification sets.
        /// </summary>
        private System.Threading.AutoResetEvent m_autoEvent = new System.Threading.AutoResetEvent(false);
        private FileData m_sheet;

        /// <summary>
        /// Only stores its arguments; no job starts until SendtoQB is called.
        /// </summary>
        public Import(ImportService.PRIVERIO.ImportSchedule importSchedule, System.Threading.AutoResetEvent autoEvent, FileData sheet, string filePath)
        {
            m_importSchedule = importSchedule;
            m_autoEvent = autoEvent;
            m_filePath = filePath;
            m_sheet = sheet;
        }

        public int ErrorCount
        {
            get
            {
                return m_errorCount;
            }
        }

        public int SuccessCount
        {
            get
            {
                return m_successCount;
            }
        }

        /// <summary>
        /// Returns the rows last passed to SendtoQB, whose Success, Error, Id and ErrorMessage
        /// values UpdateRowStatuses changes in place.
        /// </summary>
        public List<PRIVERIOEntity> AllFileData
        {
            get
            {
                return m_selectedFileData;
            }
        }

        /// <summary>
        /// Initialize Job Data
        /// </summary>
        private void LoadJobData()
        {
            // With 10 selected rows and a null success list, the total is 10; a success list kept
            // from an earlier pass adds its count to the total.
            m_totalCount = m_selectedFileData.Count;
            if (m_successFileData == null)
            {
                m_successFileData = new List<PRIVERIOEntity>();
            }
            else
            {
                m_totalCount += m_successFileData.Count;
            }
            m_errorFileData = new List<PRIVERIOEntity>();
            foreach (var line in m_selectedFileData)
            {
                // Any row whose Success is not true goes to the error list, including rows that
                // have neither flag set.
                if (line.Success == true)
                {
                    m_successFileData.Add(line);
                }
                else
                {
                    m_errorFileData.Add(line);
                }
            }
            // The counts are replaced only when a list is non-empty; an empty list leaves the
            // value that UpdateRowStatuses copied from the job.
            if (m_errorFileData.Count > 0)
            {
                m_errorCount = m_errorFileData.Count;
            }
            if (m_successFileData.Count > 0)
            {
                m_successCount = m_successFileData.Count;
            }            
        }

        /// <summary>
        /// Add PRIVERIO History for the started job
        /// </summary>
        private void AddHistory()
        {
            m_history = new PRIVERIO.History();
            m_history.JobStatus = PRIVERIO.JobStatus.STARTED.ToString();            
            m_history.Action = HistoryAction.IMPORT;
            m_history.StartTime = DateTime.Now;
            m_history.SheetName = m_sheet.Data;
            m_history.Entity = m_importSchedule.EntityName;
            m_history.TotalCount = m_totalCount;
            m_history.File = m_filePath;
            // Without a started job the history object is filled in but nothing is persisted.
            if(m_job != null)
            {
                m_history.JobId = m_job.JobId;
                ServiceFactory.HistoryManager.Create(m_history);
                ServiceFactory.HistoryManager.CreateMappingConfig(m_history.JobId, m_importSchedule.MappingConfig);
                // The rows are copied into a new list before they are stored with the job id.
                var list = new List<PRIVERIOEntity>();
                list.AddRange(m_selectedFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, list);
            }            
        }

        /// <summary>
        /// Update PRIVERIO History for success and error records
        /// </summary>
        private void UpdateHistory()
        {
            // Expects AddHistory to have created m_history for this run, since its fields are
            // written here without a null check.
            m_history.SheetName = m_sheet.Data;
            m_history.Action = HistoryAction.IMPORT;
            m_history.EndTime = DateTime.Now;
            m_history.Entity = m_importSchedule.EntityName;
            m_history.TotalCount = m_totalCount;
            m_history.SuccessCount = m_successCount;
            m_history.ErrorCount = m_errorCount;
            m_history.File = m_filePath;
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                m_history.JobStatus = m_job.Status.ToString();
                ServiceFactory.HistoryManager.Update(m_history);

                // Success rows are stored first, then error rows, against the same job id.
                var list = new List<PRIVERIOEntity>();
                list.AddRange(m_successFileData);
                list.AddRange(m_errorFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, list);
            }
        }

        /// <summary>
        /// Handle job status for success/error jobs of Dalteren PRIVERIO
        /// </summary>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            var job = e.Job as ImportJob;
            // Ignores notifications for other jobs and any status other than FINISHED.
            if (job != null && m_job != null && job.JobId == m_job.JobId && e.Status == JobStatus.FINISHED)
            {
                try
                {
                    // Unsubscribing first stops later notifications for the same job from updating
                    // the rows and history a second time.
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
                    // Setting the handle in finally releases a waiting thread even when the row or
                    // history update throws.
                    m_autoEvent.Set();
                }
                if (ExitEvent != null)
                {
                    ExitEvent();
                }
                System.Media.SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Handle file data based on job status
        /// </summary>
        private void UpdateRowStatuses(ImportJob job)
        {
            if (job != null)
            {
                // These counts come from the job and are kept unless LoadJobData finds a non-empty
                // list to count.
                m_successCount = job.SuccessRowsCount;
                m_errorCount = job.ErrorRowsCount;
                var rowNo = 1;
                Dictionary<String, ResponseStatus> responseLines = null;
                // When the job carries no result, metadata is polled every 200 ms until it
                // appears or one polling interval (2000 ms) passes.
                if (job.JobResult == null)
                {
                    var jobMetaData = JobMetaData.FetchJobMetaData(job.JobId);
                    if (jobMetaData == null)
                    {
                        var retryUntil = DateTime.Now.AddMilliseconds(2000);
                        while (jobMetaData == null && DateTime.Now < retryUntil)
                        {
                            jobMetaData = JobMetaData.FetchJobMetaData(job.JobId);
                            if (jobMetaData == null)
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                    // If no metadata appears within the retry window, responseLines stays null and
                    // every row is marked with the not-imported message.
                    if (jobMetaData != null)
                    {
                        responseLines = jobMetaData.JobResult;
                    }
                }
                else
                {
                    responseLines = job.JobResult;
                }

                // The duplicate message wording depends on whether the job's entity type resolves
                // to "Invoices".
                var duplicateErrorMessage = EntityMetaData.GetEntityType(job.EntityType) == "Invoices"? "This entity has already been imported into the QuickBooks file." : "This item has already been imported into QuickBooks file.";
                rowNo = 0;
                for (var i = 0; i < m_selectedFileData.Count; i++)
                {
                    var gridLine = m_selectedFileData[i];
                    var gridRowNo = gridLine.RowNumber;
                    ResponseStatus responseLine = null;
                    // Results are keyed by each row's RowNumber string; a row with no entry falls
                    // through to the not-imported branch.
                    if (responseLines != null && responseLines.ContainsKey(gridRowNo))
                    {
                        responseLines.TryGetValue(gridRowNo, out responseLine);
                    }
                    if (responseLine != null)
                    {
                        // A successful row takes its new Id from the result and still collects any
                        // execution errors reported for it.
                        if (responseLine.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = responseLine.QbId;
                            this.SetErrorMessage(gridLine, responseLine);
                        }
                        else if (responseLine.Status == JobStatus.INTERRUPTED)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(LocalizationManager.Get(LocalizationKeys.TRANSACTION_INTERRUPTED));
                        }
                        else if (responseLine.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(duplicateErrorMessage);
                        }
                        else
                        {
                            gridLine.Error = true;
                            this.SetErrorMessage(gridLine, responseLine);
                        }
                    }
                    else
                    {
                        // A row missing from the results, or with a null result, is treated as an
                        // error.
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(LocalizationManager.Get(LocalizationKeys.TRANSACTION_NOT_IMPORTED));
                    }
                }
                // Runs after every row has been flagged, so the success and error lists reflect
                // the results just applied.
                this.LoadJobData();
            }
        }

        /// <summary>
        /// Sets error message from the execution errors of a response line
        /// </summary>
        private void SetErrorMessage(PRIVERIOEntity gridLine, ResponseStatus responseLine)
        {
            // Each execution error is matched against the row by trying four rules in order:
            // SubLineNo equals the row number; LineNo equals it with a SubLineNo present; LineNo
            // equals it with no SubLineNo; or LineNo is empty, which applies the error to every
            // row. The first match creates the message with its code and element; each later match
            // appends text and clears Code and Field. For two errors "A" and "B" on row "3", the
            // result is "A, B" with no code.
            if (responseLine.ExecutionErrors != null)
            {
                responseLine.ExecutionErrors.ForEach(delegate(ExecutionError execError)
                {
                    if (execError != null)
                    {
                        if (String.Equals(gridLine.RowNumber, execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + ", " + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element);
                                gridLine.ErrorMessage.LineNumber = execError.SubLineNo;
                            }
                        }
                        else if (String.Equals(gridLine.RowNumber, execError.LineNo) && !String.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                // In this branch the sub-line text is appended directly and the
                                // separator is written after it rather than before.
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + GetErrorMessage(execError.Message, execError.SubLineNo) + ", ";
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(GetErrorMessage(execError.Message, execError.SubLineNo), execError.ErrorCode, execError.Element);
                                gridLine.ErrorMessage.LineNumber = execError.LineNo;
                            }
                        }

                        else if (String.Equals(gridLine.RowNumber, execError.LineNo) && String.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + ", " + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element);
                                gridLine.ErrorMessage.LineNumber = execError.LineNo;
                            }
                        }
                        else if (String.IsNullOrEmpty(execError.LineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + ", " + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element);
                                gridLine.ErrorMessage.LineNumber = gridLine.RowNumber;
                            }
                        }
                    }
                });
            }
            else
            {
                // With no execution errors the row gets an empty message, replacing any message it
                // already had.
                gridLine.ErrorMessage = new ErrorMessage("", null, null);
            }
        }

        /// <summary>
        /// Sets error message
        /// </summary>
        private string GetErrorMessage(string message, string lineNo)
        {
            var errorMessage = message;

            if (!String.IsNullOrEmpty(lineNo))
            {
                return String.Format(LocalizationManager.Get(LocalizationKeys.TRANSACTION_ERROR_FIELD), message, lineNo);
            }
            return errorMessage;
        }

        /// <summary>
        /// Cancel for Dalteren PRIVERIO - import
        /// </summary>
        public void Cancel()
        {
            // Does nothing when no job has been started.
            if (m_job != null)
            {
                DalteRen.ImportService.Importer.StopImport(m_job.JobId);
            }
        }

        /// <summary>
        /// Send data to Dalteren PRIVERIO - Invoke import 
        /// </summary>
        public ImportJob SendtoQB(List<PRIVERIOEntity> selectedRows, bool debugEnabled, ImportSetting importSetting)
        {
            m_selectedFileData = selectedRows;
            // Cleared so LoadJobData starts a new success list and the total equals the selected
            // row count.
            m_successFileData = null;

            var jobContext = InitJobContext(importSetting, debugEnabled);
            // Replaces the Invoice entity set by InitJobContext with the mapping config's entity.
            jobContext.Entity = m_importSchedule.MappingConfig.Entity;

            //delete existing history, if it was for the same history record
            if (m_job != null)
            {
                // The id is copied into a local so the background delete targets the previous job
                // even after m_job is replaced below.
                string jobId = m_job.JobId;
                AsyncManager.RunTaskBackground(() => ServiceFactory.HistoryManager.DeleteHistoryData(jobId));
            }

            m_job = DalteRen.ImportService.Importer.BulkImport(selectedRows, jobContext);
            // Runs after BulkImport so that m_job is set and the history is persisted under the
            // new job id.
            AddHistory();
            // Subscribing before polling starts ensures the FINISHED notification reaches
            // HandleNotification.
            PollingService.Instance.Subscribers += HandleNotification;
            // With null rows no polling starts, so HandleNotification never runs and the wait
            // handle is not set through this path.
            if (selectedRows != null)
            {
                PollingService.Instance.Poll(m_job.JobId, JobType.IMPORT, 2000);
            }
            return m_job;
        }

        /// <summary>
        /// Initialize Dalteren PRIVERIO job context for Import
        /// </summary>
        private JobContext InitJobContext(ImportSetting importSetting, bool debugEnabled)
        {
            var jobContext = new JobContext();
            // Debug mode sends DEBUG logging; otherwise only errors are logged.
            jobContext.LogLevel = debugEnabled ? PRIVERIO.LogLevel.DEBUG : PRIVERIO.LogLevel.ERROR;
            jobContext.Entity = EntityType.Invoice;
            jobContext.ImportSetting = importSetting;
            // SourceSystem is set only for CSV mapping configs and otherwise keeps the JobContext
            // default.
            if (m_importSchedule.MappingConfig != null && m_importSchedule.MappingConfig.SourceSystem == "CSV")
            {
                jobContext.SourceSystem = "CSV";
            }
            return jobContext;
        }
    }
}
