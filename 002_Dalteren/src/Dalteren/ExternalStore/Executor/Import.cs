/*
 * Sends a chosen set of rows as one bulk import job, then waits on the shared polling service for
 * that job to complete and writes each row's outcome back onto the rows. SendtoQB is the entry
 * point: it builds the job context, starts the job, records a STARTED history entry with the rows,
 * subscribes HandleNotification and begins polling with a 2000 interval. When the matching job
 * reports COMPLETED, HandleNotification unsubscribes, maps per-row results through
 * UpdateRowStatuses and SetErrorMessage, recounts through LoadJobData and updates the history. It
 * then signals the AutoResetEvent and raises ExitEvent. Counts, the last job and the row lists are
 * instance state shared by these steps, so a second SendtoQB on the same instance replaces the job
 * and clears the earlier job's history data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using System.Threading;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.Platform;
using ImportService;
using ImportService.PRIVERIO;
using DalteRen.ImportService;
using Task = System.Threading.Tasks.Task;

namespace Dalteren.ExternalStore.Executor
{
    public class Import
    {
        /// <summary>
        /// Event to be published when this Import Operation is ended
        /// </summary>
        public event Action ExitEvent;

        private static SystemLogger LOG = SystemLogger.getLogger(typeof (Import));

        /// <summary>
        /// Success and error counts are first copied from the job's own totals, then replaced by
        /// LoadJobData whenever its recount finds rows of that kind.
        /// </summary>
        private int m_successCount;
        private int m_errorCount;
        /// <summary>
        /// Assigned only in LoadJobData: rows in this send plus any success rows kept from before.
        /// </summary>
        private int m_totalCount;
        /// <summary>
        /// Most recent job started by SendtoQB; notifications for any other job id are ignored, and
        /// Cancel and the history writes do nothing while it is null.
        /// </summary>
        private ImportJob m_job;
        private History m_history;
        private List<PRIVERIOEntity> m_errorFileData;
        /// <summary>
        /// Set to null on each SendtoQB so LoadJobData builds a fresh list instead of adding to the
        /// previous run's successes.
        /// </summary>
        private List<PRIVERIOEntity> m_successFileData;
        /// <summary>
        /// Rows passed to the current SendtoQB; their status fields are changed in place when
        /// results arrive, and AllFileData returns this same list.
        /// </summary>
        private List<PRIVERIOEntity> m_selectedFileData;
        private ImportSchedule m_importSchedule;
        private string m_filePath;
        /// <summary>
        /// Signalled once the completed job has been processed, even if processing threw, so a
        /// waiting thread can continue.
        /// </summary>
        private AutoResetEvent m_autoEvent;
        private FileData m_sheet;
        public Import(ImportSchedule importSchedule, AutoResetEvent autoEvent, FileData sheet,
            string filePath)
        {
            m_autoEvent = new AutoResetEvent(false);
            m_importSchedule = importSchedule;
            m_autoEvent = autoEvent;
            m_filePath = filePath;
            m_sheet = sheet;
        }

        public int ErrorCount
        {
            get { return m_errorCount; }
        }

        public int SuccessCount
        {
            get { return m_successCount; }
        }

        public List<PRIVERIOEntity> AllFileData
        {
            get { return m_selectedFileData; }
        }

        /// <summary>
        /// Splits the selected rows by their Success flag and recounts. Example: 5 rows with 3
        /// marked Success gives total 5, success 3, error 2. A count is overwritten only when its
        /// list is non-empty, so with 0 errors m_errorCount keeps the job's ErrorRowsCount set
        /// earlier in UpdateRowStatuses.
        /// </summary>
        private void LoadJobData()
        {
            m_totalCount = m_selectedFileData.Count;
            // Null is the normal case after SendtoQB; a kept list makes the total include its
            // earlier rows as well.
            if (m_successFileData == null)
                m_successFileData = new List<PRIVERIOEntity>();
            else
                m_totalCount = m_totalCount + m_successFileData.Count;
            m_errorFileData = new List<PRIVERIOEntity>();

            foreach (PRIVERIOEntity rowentry in m_selectedFileData)
            {
                if (rowentry.Success)
                    m_successFileData.Add(rowentry);
                else
                    m_errorFileData.Add(rowentry);
            }

            if (m_errorFileData.Count > 0)
                m_errorCount = m_errorFileData.Count;

            if (m_successFileData.Count > 0)
                m_successCount = m_successFileData.Count;
        }

        /// <summary>
        /// Records a STARTED entry with start time, sheet, entity and file; m_totalCount here still
        /// holds whatever LoadJobData last set, 0 before any completed run.
        /// </summary>
        private void AddHistory()
        {
            m_history = new History();
            m_history.JobStatus = JobStatus.STARTED.ToString();
            m_history.Action = HistoryAction.IMPORT;
            m_history.StartTime = DateTime.Now;
            m_history.SheetName = m_sheet.Data;
            m_history.Entity = m_importSchedule.EntityName;
            m_history.TotalCount = m_totalCount;
            m_history.File = m_filePath;
            // The entry, its mapping config and a copy of the submitted rows are stored under the
            // job id, so nothing is persisted when no job was returned.
            if (m_job != null)
            {
                m_history.JobId = m_job.JobId;
                ServiceFactory.HistoryManager.Create(m_history);
                ServiceFactory.HistoryManager.CreateMappingConfig(m_history.JobId, m_importSchedule.MappingConfig);
                List<PRIVERIOEntity> workItems = new List<PRIVERIOEntity>();
                workItems.AddRange(m_selectedFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, workItems);
            }
        }

        /// <summary>
        /// Completes the entry built by AddHistory with end time, final counts and the job's
        /// status; it reuses m_history, so AddHistory must have run first.
        /// </summary>
        private void UpdateHistory()
        {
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
                // Rows are written successes first, then errors, in their recount order rather
                // than file order.
                List<PRIVERIOEntity> workItems = new List<PRIVERIOEntity>();
                workItems.AddRange(m_successFileData);
                workItems.AddRange(m_errorFileData);
                ServiceFactory.HistoryManager.CreateData(m_history.JobId, workItems);
            }
        }


        /// <summary>
        /// When job polling completed
        /// </summary>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            // Events for other jobs, or for this job before COMPLETED, fall through untouched, so
            // polling keeps calling here.
            ImportJob job = e.Job as ImportService.ImportJob;
            if ((job != null) && m_job != null && job.JobId == m_job.JobId && e.Status == "COMPLETED")
            {
                try
                {
                    // Unsubscribing first keeps later notifications from processing the same
                    // completion twice.
                    PollingService.Instance.Subscribers -= HandleNotification;
                    UpdateRowStatuses(job);
                    UpdateHistory();
                }
                catch (Exception exception)
                {
                    LOG.Error(exception);
                }
                finally 
                {
                    // Set in finally so a waiting thread is released even when the row or history
                    // updates throw; the exception is only logged.
                    m_autoEvent.Set();
                }

                // raise the Event to inform the caller
                if (ExitEvent != null)
                    ExitEvent();
                // ExitEvent and this beep run after the event is set, whether or not the updates
                // succeeded.
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Update grid row statuses.
        /// </summary>
        /// <param name="job"></param>
        private void UpdateRowStatuses(ImportJob job)
        {
            if (job != null)
            {
                // Counts start from the job's own totals; LoadJobData at the end may replace them
                // with counts from the row flags.
                m_successCount = job.SuccessRowsCount;
                m_errorCount = job.ErrorRowsCount;
                var i = 1;
                // read job meta data
                Dictionary<string, ResponseStatus> jobResultRows = null;
                // Per-row results come from the job itself when present, else from fetched job
                // metadata, keyed by row number.
                if (job.JobResult == null)
                {
                    var metaData = JobMetaData.FetchJobMetaData(job.JobId);
                     if (metaData == null)
                     {
                        // Retries every 200 ms for up to one polling interval (2000 ms); if no
                        // metadata appears by then, the rows are marked failed below.
                        var retryUntil = DateTime.Now.AddMilliseconds(2000);
                        while (metaData == null && DateTime.Now < retryUntil)
                        {
                            metaData = JobMetaData.FetchJobMetaData(job.JobId);
                            if(metaData == null)
                                Thread.Sleep(200);
                        }
                     }

                    // If metadata never arrives, jobResultRows stays null and every row is marked
                    // failed below.
                    if (metaData != null)
                        jobResultRows = metaData.JobResult;
                } else
                    jobResultRows = job.JobResult;

                // Only SalesReceipt jobs get the receipt wording; every other entity type uses the
                // invoice wording.
                var duplicateLabel = job.EntityType == EntityType.SalesReceipt
                    ? "This sales receipt already exists in this file - Duplicate detected in the upload file."
                    : "This invoice already exists in this file - Duplicate detected in the upload file.";

                i = 0;
                for (i = 0; i < m_selectedFileData.Count; i++)
                {
                    PRIVERIOEntity gridLine = m_selectedFileData[i];
                    var lineNum = gridLine.RowNumber;
                    ResponseStatus responseLine = null;
                    // Rows are matched by RowNumber; a row absent from the results gets no
                    // response and is treated as failed.
                    if (jobResultRows != null && jobResultRows.ContainsKey(lineNum))
                        jobResultRows.TryGetValue(lineNum, out responseLine);

                    if (responseLine != null)
                    {
                        // SUCCESS rows still go through SetErrorMessage so execution errors
                        // reported for them are attached; with no error list they get an empty
                        // message.
                        if (responseLine.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = responseLine.QbId;
                            SetErrorMessage(gridLine, responseLine);
                        }
                        else if (responseLine.Status == JobStatus.INTERRUPTED)
                        {
                            // Interrupted and duplicate rows get fixed messages; the response's
                            // execution errors are not read for them.
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(Constants.MESSAGE_ERROR_IMPORT_CANCELLED);
                        }
                        else if (responseLine.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(duplicateLabel);
                        }
                        else
                        {
                            // Any other status is an error whose text is built from the response's
                            // execution errors.
                            gridLine.Error = true;
                            SetErrorMessage(gridLine, responseLine);
                        }
                    }
                    else
                    {
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(Constants.MESSAGE_ERROR_IMPORT_FAILED);
                    }
                }

                // reload job datas count success and error.
                LoadJobData();
            }
        }

        /// <summary>
        /// Set Error Message
        /// </summary>
        /// <param name="gridLine"></param>
        /// <param name="responseLine"></param>
        private void SetErrorMessage(PRIVERIOEntity gridLine, ResponseStatus responseLine)
        {
            // Each non-null execution error is attached to this row by the first matching case:
            // its SubLineNo equals the row number; its LineNo equals the row number and it has a
            // SubLineNo, which adds the sub-line through GetErrorMessage; its LineNo equals the
            // row number without a SubLineNo; or it has no LineNo. Errors for other rows are
            // skipped, and a row with no matching error keeps its existing message.
            if (responseLine.ExecutionErrors != null)
                responseLine.ExecutionErrors.ForEach(
                    execError =>
                    {
                        if (execError != null)
                        {
                            //  Line Item Error for QB errors 
                            // when ExecError.SubLineNo == gridrow.RowNumber
                            // for errors where gridrow.RowNumber == executionError.LineNo and executionError.SubLineNo has content 
                            // add execError.Message + field value associated with   executionError.SubLineNo to Error Message column
                            // when row level error, gridrow.RowNumber == executionError.LineNo and executionError.SubLineNo == NULL, 
                            // add execError.Message to Error Message column
                            if (gridLine.RowNumber == execError.SubLineNo)
                            {
                                // The first matching error keeps its code, field and line number;
                                // each further one is appended after a newline and clears Code and
                                // Field, so a combined message names no single code or field.
                                // Example: errors A then B for one row yield "A\nB" with no code.
                                if (gridLine.ErrorMessage != null)
                                {
                                    gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + execError.Message;
                                    gridLine.ErrorMessage.Code = null;
                                    gridLine.ErrorMessage.Field = null;
                                }
                                else
                                {
                                    gridLine.ErrorMessage =
                                        new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                        {
                                            LineNumber = execError.SubLineNo
                                        };
                                }

                            }
                            else if (gridLine.RowNumber == execError.LineNo && !string.IsNullOrEmpty(execError.SubLineNo))
                            {
                                // Same append rule, but the appended text also carries the
                                // sub-line number.
                                if (gridLine.ErrorMessage != null)
                                {
                                    gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + GetErrorMessage( 
                                        execError.Message, execError.SubLineNo);
                                    gridLine.ErrorMessage.Code = null;
                                    gridLine.ErrorMessage.Field = null;
                                }
                                else
                                {
                                    // LineNumber is the row's LineNo, while the sub-line number
                                    // appears only inside the message text.
                                    gridLine.ErrorMessage =
                                                 new ErrorMessage(GetErrorMessage(
                                        execError.Message, execError.SubLineNo), execError.ErrorCode, execError.Element)
                                                 {
                                                     LineNumber = execError.LineNo
                                                 };
                                }
                            }
                            else if (gridLine.RowNumber == execError.LineNo && string.IsNullOrEmpty(execError.SubLineNo))
                            {
                                if (gridLine.ErrorMessage != null)
                                {
                                    gridLine.ErrorMessage.Message = gridLine.ErrorMessage.Message + "\n" + execError.Message;
                                    gridLine.ErrorMessage.Code = null;
                                    gridLine.ErrorMessage.Field = null;
                                }
                                else
                                {
                                    gridLine.ErrorMessage =
                                        new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                        {
                                            LineNumber = execError.LineNo
                                        };
                                }
                            }
                            // errors without line number. assuming current row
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
                                    gridLine.ErrorMessage =
                                        new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element)
                                        {
                                            LineNumber = gridLine.RowNumber
                                        };
                                }
                            }
                        }
                    });
            else
                gridLine.ErrorMessage = new ErrorMessage("", null, null);
        }

        /// <summary>
        /// Formats message and line number through Constants.LINE_NUMBER_CONSTANT; a null or empty
        /// lineNo returns the message unchanged. Its one caller always passes a non-empty
        /// SubLineNo.
        /// </summary>
        private String GetErrorMessage(string message, string lineNo)
        {
            if (!string.IsNullOrEmpty(lineNo))
                return string.Format(Constants.LINE_NUMBER_CONSTANT, message, lineNo);
            return message;
        }

        /// <summary>
        /// Cancel import.
        /// </summary>
        public void Cancel()
        {
            // Does nothing before SendtoQB has stored a job; otherwise asks the importer to stop
            // the latest job by its id.
            if (m_job != null)
                Importer.StopImport(m_job.JobId);
        }

        /// <summary>
        /// Send records to qb
        /// </summary>
        public ImportJob SendtoQB(List<PRIVERIOEntity> selectedRows, bool debugEnabled, ImportSetting importSetting)
        {
            // Rows are kept by reference, so the caller's row objects receive the status updates.
            m_selectedFileData = selectedRows;
            m_successFileData = null;

            JobContext jobContext = InitJobContext(importSetting, debugEnabled);
            // Set entity typename to job context, which is required to handle the Line Item response of SalesReceipt
            jobContext.Entity = m_importSchedule.MappingConfig.Entity;
            // clear past similar history datas
            if (m_job != null)
            {
                // The old job id is copied before m_job is replaced, so the background delete
                // targets the previous run's history, not the new one.
                string jobId = m_job.JobId;
                AsyncManager.RunTaskBackground(() =>
                {
                    ServiceFactory.HistoryManager.DeleteHistoryData(jobId);
                });
            }

            // The new job must be in m_job before AddHistory and subscribing, since both the
            // history entry and the notification filter read its id.
            m_job = Importer.BulkImport(selectedRows, jobContext);
            AddHistory();
            // Subscribing before polling starts puts the handler in place before this job is
            // polled.
            PollingService.Instance.Subscribers += HandleNotification;
            if (selectedRows != null)
                PollingService.Instance.Poll(m_job.JobId, JobType.IMPORT, 2000);

            return m_job;
        }

        private JobContext InitJobContext(ImportSetting importSetting, bool debugEnabled)
        {
            // Entity defaults to Invoice here, but SendtoQB overwrites it with the mapping
            // config's entity; Debug logging is used only when debugEnabled.
            var jobContext = new JobContext()
            {
                LogLevel = debugEnabled ? LogLevel.Debug : LogLevel.Info,
                Entity = EntityType.Invoice,
                ImportSetting = importSetting
            };
            // SourceSystem is set only for a mapping config whose source equals Constants.SOURCE;
            // otherwise it is left at its default.
            if (m_importSchedule.MappingConfig != null && m_importSchedule.MappingConfig.SourceSystem == Constants.SOURCE)
                jobContext.SourceSystem = Constants.SOURCE;
            return jobContext;
        }
    }
}
