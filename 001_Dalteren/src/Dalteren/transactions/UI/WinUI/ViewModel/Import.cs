/*
 * Imports one spreadsheet's rows through the bulk importer and tracks the outcome row by row. The
 * file, first sheet, mapping and import setting are set either by the main constructor or by the
 * six-argument SendtoQB overload. SendtoQB starts a bulk job, records a STARTED history entry and
 * subscribes HandleNotification to the polling service, and ImportEntity then blocks on the shared
 * AutoResetEvent. When a COMPLETED import notification arrives, HandleNotification unsubscribes
 * and UpdateRowStatuses marks each selected row from the job result. LoadJobData then splits the
 * rows into success and error lists and counts them, UpdateHistory saves them, and the event is
 * set before ExitEvent fires.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.Parser;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using QBService;
using System.IO;
using System.Threading;
using ImportService;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using EntityMetaData = Dalteren.PRIVERIO.EntityMetaData;
using JobStatus = Dalteren.PRIVERIO.JobStatus;
using ResponseStatus = Dalteren.PRIVERIO.ResponseStatus;
using ImportSetting = Dalteren.PRIVERIO.ImportSetting;
using Dalteren.Mapping;
using ImportService.Helper;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class Import
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(Import));

        /// <summary>
        /// Raised after a completed job has been processed and the wait handle set, so listeners
        /// run once the rows and history are updated.
        /// </summary>
        public event Action ExitEvent;

        private int m_successCount;

        private int m_errorCount;

        private int m_totalCount;

        private ImportJob m_job;

        private History m_history;

        /// <summary>
        /// Rebuilt by LoadJobData on each completion from the rows whose Success flag is false.
        /// </summary>
        private List<PRIVERIOEntity> m_errorFileData;

        /// <summary>
        /// Null means the list has not been filled since the last SendtoQB. LoadJobData creates it
        /// in that case and otherwise adds its existing count to the total.
        /// </summary>
        private List<PRIVERIOEntity> m_successFileData;

        private List<PRIVERIOEntity> m_selectedFileData;

        private string m_filePath;

        /// <summary>
        /// The constructor replaces this with the caller's handle. Only the parameterless
        /// constructor keeps this private instance.
        /// </summary>
        private AutoResetEvent m_autoEvent = new AutoResetEvent(false);

        private FileData m_sheet;

        private string m_entityName;

        private MappingConfig m_mappingConfig;
        private ImportSetting m_importSetting;

        public Import(string entityName, AutoResetEvent autoEvent, FileInfo fileInfo)
        {
            m_entityName = entityName;
            m_autoEvent = autoEvent;
            m_filePath = fileInfo.FullName;
            // Takes the first default mapping for the session's country and this entity.
            // FirstOrDefault leaves the field null when no mapping exists.
            m_mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, Constants.ConvertToEntity(m_entityName)).FirstOrDefault();
            m_sheet = GetFirstSheet(m_filePath);
            m_importSetting = ImportConstantHelper.GetUserImportSetting();
        }
        
        public int ErrorCount { get { return m_errorCount; } }

        public int SuccessCount { get { return m_successCount; } }

        /// <summary>
        /// Returns the selected-rows list itself, the same list whose rows UpdateRowStatuses marks
        /// with results.
        /// </summary>
        public List<PRIVERIOEntity> AllFileData { get { return m_selectedFileData; } }

        public void ImportEntity()
        {
            try
            {
                // Hidden-import lines are removed from the object returned by Clone. AddHistory
                // later stores m_mappingConfig itself for the job.
                MappingConfig storeConfig = m_mappingConfig.Clone() as MappingConfig;
                storeConfig.Lines.RemoveAll(x => x.HideImport == true);
                List<PRIVERIOEntity> entityData = MappingService.getEntityList(m_importSetting, storeConfig, m_filePath, m_sheet);
                // With no mapped rows nothing is sent and the method returns without waiting,
                // because no job exists to set the handle.
                if (entityData != null && entityData.Count > 0)
                {
                    SendtoQB(entityData);
                    // Blocks until HandleNotification sets the handle in its finally block,
                    // whether or not updating rows and history succeeded.
                    m_autoEvent.WaitOne();
                }
            }
            catch (Exception e)
            {
                // The shared handle is not set here: only an ended import (HandleNotification)
                // releases it, so the next entity's WaitOne waits for its own import.
                LOG.Error(e);
            }
        }

        /// <summary>
        /// Enumerates every sheet the parser returns but keeps only the first, and returns null for
        /// a file with no sheets.
        /// </summary>
        private FileData GetFirstSheet(string filePath)
        {
            List<FileData> fileData = new List<FileData>();
            FileParserRequest fileParserRequest = new FileParserRequest();
            fileParserRequest.Path = filePath;
            IFileParser parser = FileParserFactory.GetParser(fileParserRequest);
            foreach (FileData result in parser.GetSheets(fileParserRequest))
            {
                fileData.Add(result);
            }
            if (fileData.Count > 0)
            {
                return fileData[0];
            }
            return null;
        }

        /// <summary>
        /// Load data for Import 
        /// </summary>
        private void LoadJobData()
        {
            // Counts are rebuilt from the rows' Success flags after UpdateRowStatuses. Example: 10
            // selected rows, 7 marked Success, give total 10, success 7 and error 3.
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
            foreach (PRIVERIOEntity row in m_selectedFileData)
            {
                if (row.Success)
                {
                    m_successFileData.Add(row);
                }
                else
                {
                    m_errorFileData.Add(row);
                }
            }
            // Counts are overwritten only when non-zero. A partition with no error rows leaves
            // m_errorCount at the value UpdateRowStatuses copied from job.ErrorRowsCount.
            if (m_errorFileData.Count > 0)
            {
                m_errorCount = m_errorFileData.Count;
            }
            if (m_successFileData.Count > 0)
            {
                m_successCount = m_successFileData.Count;
            }
        }


        private void AddHistory()
        {
            // Runs right after BulkImport, so the entry is stamped STARTED with the start time. It
            // is persisted only when a job was created.
            m_history = new History();
            m_history.JobStatus = JobStatus.STARTED.ToString();
            m_history.Action = HistoryAction.IMPORT;
            m_history.StartTime = DateTime.Now;
            m_history.SheetName = m_sheet.Data;
            m_history.Entity = m_entityName;
            m_history.TotalCount = m_totalCount;
            m_history.File = m_filePath;
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                ServiceFactory.HistoryManager.Create(m_history);
                ServiceFactory.HistoryManager.CreateMappingConfig(m_history.JobId, m_mappingConfig);
                List<PRIVERIOEntity> data = new List<PRIVERIOEntity>();
                data.AddRange(m_selectedFileData);
                // Stores a copy of the selected rows as they were sent, before any result is
                // applied.
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, data);
            }
        }

        private void UpdateHistory()
        {
            m_history.SheetName = m_sheet.Data;
            m_history.Action = HistoryAction.IMPORT;
            // The job's own status replaces STARTED, and both success and error rows are saved for
            // the same JobId.
            m_history.EndTime = DateTime.Now;
            m_history.Entity = m_entityName;
            m_history.TotalCount = m_totalCount;
            m_history.SuccessCount = m_successCount;
            m_history.ErrorCount = m_errorCount;
            m_history.File = m_filePath;
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                m_history.JobStatus = m_job.Status.ToString();
                ServiceFactory.HistoryManager.Update(m_history);
                List<PRIVERIOEntity> data = new List<PRIVERIOEntity>();
                // Success rows are added before error rows, so the saved data is grouped by
                // outcome rather than kept in file order.
                data.AddRange(m_successFileData);
                data.AddRange(m_errorFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, data);
            }
        }

        private void HandleNotification(object sender, JobEventArgs e)
        {
            ImportJob job = e.Job as ImportJob;
            // Only COMPLETED notifications for import jobs are handled; any other notification
            // leaves the subscription in place.
            if (job != null && e.Status == "COMPLETED")
            {
                try
                {
                    // Unsubscribing first keeps a later notification from running the row and
                    // history updates a second time.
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
                    // Set in finally so that a failure in UpdateRowStatuses or UpdateHistory still
                    // releases the thread waiting in ImportEntity.
                    m_autoEvent.Set();
                }
                if (ExitEvent != null)
                {
                    ExitEvent();
                }
            }
        }

        private void UpdateRowStatuses(ImportJob job)
        {
            if (job != null)
            {
                // These job-level counts can be replaced by LoadJobData at the end with counts
                // taken from the rows' own Success flags.
                m_successCount = job.SuccessRowsCount;
                m_errorCount = job.ErrorRowsCount;
                int rowNo = 1;
                Dictionary<string, ResponseStatus> responseStatusMap = null;
                // When the job carries no result map, poll the stored metadata every 200 ms until
                // it appears or the attempts run out.
                if (job.JobResult == null)
                {
                    JobMetaData jobMetaData = JobMetaData.FetchJobMetaData(job.JobId);
                    if (jobMetaData == null)
                    {
                        // After the first failed fetch, up to 50 more are made with 200 ms pauses,
                        // so the wait is at most about 10 seconds before the map is left null.
                        int attempts = 0;
                        while (jobMetaData == null && attempts < 50)
                        {
                            jobMetaData = JobMetaData.FetchJobMetaData(job.JobId);
                            if (jobMetaData == null)
                            {
                                attempts++;
                                Thread.Sleep(200);
                            }
                        }
                    }
                    if (jobMetaData != null)
                    {
                        responseStatusMap = jobMetaData.JobResult;
                    }
                }
                else
                {
                    responseStatusMap = job.JobResult;
                }
                // Picks the text shown for duplicate rows. Customer jobs get one status message
                // and every other entity type gets another.
                string addedOrModified = EntityMetaData.GetEntityType(job.EntityType) == PRIVERIO.EntityType.Customer.ToString() ? Constants.DEFAULT_UI_COLUMN_STATUS_CREATED_OR_MODIFIED_BY_US : Constants.DEFAULT_UI_COLUMN_STATUS_CREATED_OR_ALREADY_EXISTS;
                rowNo = 0;
                for (; rowNo < m_selectedFileData.Count; rowNo++)
                {
                    PRIVERIOEntity gridLine = m_selectedFileData[rowNo];
                    string rowNumber = gridLine.RowNumber;
                    ResponseStatus responseLine = null;
                    // Rows are matched to results by their RowNumber string. With no map, every
                    // row falls to the internal-error branch below.
                    if (responseStatusMap != null)
                    {
                        if (responseStatusMap.ContainsKey(rowNumber))
                        {
                            responseStatusMap.TryGetValue(rowNumber, out responseLine);
                        }
                    }
                    if (responseLine != null)
                    {
                        if (responseLine.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = responseLine.QbId;
                            // A successful row can still carry execution errors, which
                            // SetErrorMessage adds as warning text.
                            SetErrorMessage(gridLine, responseLine); // Warning Message in case of success scenario
                        }
                        else if (responseLine.Status == JobStatus.INTERRUPTED)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = (new ErrorMessage(Constants.QBACCESS_INTERRUPTION_ERROR));
                        }
                        else if (responseLine.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(addedOrModified);
                        }
                        else
                        {
                            gridLine.Error = true;
                            SetErrorMessage(gridLine, responseLine);
                        }
                    }
                    else
                    {
                        // A row that has no entry in the result map is marked as an internal
                        // error.
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(Constants.ERROR_INTERNAL_ERROR);
                    }
                }
                // Runs after every row is marked, so the success and error lists reflect this
                // job's results.
                LoadJobData();
            }
        }

        private void SetErrorMessage(PRIVERIOEntity gridLine, ResponseStatus responseLine)
        {
            // Each non-null execution error is tested in order: a match on SubLineNo; a match on
            // LineNo with a SubLineNo, which also names the lines; a header match on LineNo with
            // no SubLineNo; or an empty LineNo, which applies to every row. The first match
            // creates the message with its code and element. Later matches append "." and their
            // text and clear Code and Field, because the merged text has no single source; errors
            // "A" then "B" give "A.B".
            if (responseLine.ExecutionErrors != null)
            {
                responseLine.ExecutionErrors.ForEach(execError =>
                {
                    if (execError != null)
                    {
                        //error at sub because of sublineno matching
                        if (gridLine.RowNumber == execError.SubLineNo)
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "." + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                { LineNumber = execError.SubLineNo };
                            }
                        }
                        else if (gridLine.RowNumber == execError.LineNo && !string.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                // The sub-line numbers are added to the text, so the header row
                                // shows which detail lines failed.
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "." + GetErrorMessage(execError.Message, execError.SubLineNo);
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(GetErrorMessage(execError.Message, execError.SubLineNo), execError.ErrorCode, execError.Element)
                                { LineNumber = execError.LineNo };
                            }
                        }
                        //error at header - error is  at gridline.rowNumer, execError.LineNo and execError.SubLineno null
                        else if (gridLine.RowNumber == execError.LineNo && string.IsNullOrEmpty(execError.SubLineNo))
                        {
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "." + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                { LineNumber = execError.LineNo };
                            }
                        }
                        else if (string.IsNullOrEmpty(execError.LineNo))
                        {
                            //set in all
                            if (gridLine.ErrorMessage != null)
                            {
                                gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "." + execError.Message;
                                gridLine.ErrorMessage.Code = null;
                                gridLine.ErrorMessage.Field = null;
                            }
                            else
                            {
                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                { LineNumber = gridLine.RowNumber };
                            }
                        }

                    }
                });
            }
            else
            {
                // With no execution errors, any earlier message on the row is replaced by an empty
                // one.
                gridLine.ErrorMessage = new ErrorMessage("", null, null);
            }
        }

        private string GetErrorMessage(string message, string lineNo)
        {
            if (!string.IsNullOrEmpty(lineNo))
            {
                // For example, "Bad amount" with lineNo "4,5" becomes "Bad amount (lines:4,5)". An
                // empty lineNo returns the message unchanged.
                return string.Format("{0} (lines:{1})", message, lineNo);
            }
            return message;
        }

        public void Cancel()
        {
            // Does nothing before the first SendtoQB, because there is no job to stop.
            if (m_job != null)
            {
                DalteRen.ImportService.Importer.StopImport(m_job.JobId);
            }
        }

        /// <summary>The console importer's start: the caller has already read and mapped the rows.</summary>
        public Import() { }

        /// <summary>
        /// Used with the parameterless constructor. It fills the fields the main constructor would
        /// have set before sending, because SendtoQB reads m_mappingConfig and m_importSetting.
        /// </summary>
        public ImportJob SendtoQB(List<PRIVERIOEntity> selectedRows, string entityName, MappingConfig mappingConfig, string filePath, FileData sheet, ImportSetting importSetting)
        {
            m_entityName = entityName; m_mappingConfig = mappingConfig; m_filePath = filePath; m_sheet = sheet; m_importSetting = importSetting;
            return SendtoQB(selectedRows);
        }

        public ImportJob SendtoQB(List<PRIVERIOEntity> selectedRows)
        {
            m_selectedFileData = selectedRows;
            // Resetting to null makes the next LoadJobData start a new success list, so the total
            // counts only this job's rows.
            m_successFileData = null;
            JobContext jobContext = InitJobContext(m_importSetting, true);
            jobContext.Entity = m_mappingConfig.Entity;
            if (m_job != null)
            {
                // Delete artifacts from last job
                String jobId = m_job.JobId;
                AsyncManager.RunTaskBackground(() =>
                {
                    ServiceFactory.HistoryManager.DeleteHistoryData(jobId);
                });
            }
            // The new job is assigned before AddHistory, which needs m_job to persist the entry.
            m_job = DalteRen.ImportService.Importer.BulkImport(selectedRows, jobContext);
            AddHistory();
            // The handler is attached before polling starts, so a completion reported by the poll
            // finds it subscribed. HandleNotification removes it again.
            PollingService.Instance.Subscribers += HandleNotification;
            if (selectedRows != null)
            {
                // Polls this job as an import with an interval argument of 2000. No poll is
                // started when selectedRows is null.
                PollingService.Instance.Poll(m_job.JobId, JobType.IMPORT, 2000);
            }
            return m_job;
        }


        private JobContext InitJobContext(ImportSetting importSetting, bool debugEnabled)
        {
            JobContext jobContext = new JobContext();
            // Every call in this class passes true, so jobs run at Debug log level.
            jobContext.LogLevel = debugEnabled == true ? LogLevel.Debug : LogLevel.Info;
            // A default only: SendtoQB overwrites Entity with the mapping's entity right after
            // this returns.
            jobContext.Entity = EntityType.Invoice;
            jobContext.ImportSetting = importSetting;
            // The source system is set only for Xero mappings; otherwise it is left at the
            // JobContext default.
            if (m_mappingConfig != null && m_mappingConfig.SourceSystem == MappingSourceSystem.Xero)
            {
                jobContext.SourceSystem = MappingSourceSystem.Xero;
            }
            return jobContext;
        }

    }
}
