/*
 * Holds the state that the import screen binds to for one bulk import job: visibility flags kept
 * as the strings "Visible" and "Hidden", row counts, the company name, the running job and its
 * history record, plus an ImportViewModel whose row collections it rearranges. SendtoQB starts the
 * job, records a STARTED history, subscribes HandleNotification to PollingService and begins
 * polling. On the COMPLETED notification, HandleNotification unsubscribes and calls
 * UpdateRowStatuses, which marks each selected row from the job's per-row results. It then calls
 * LoadJobData, which splits the rows into success and error collections and switches the grids.
 * Finally UpdateHistory stores the final counts and rows against the same job id.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using DalteRen.ImportService;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    /// <summary>
    /// Manages the Import operations in the UI
    /// </summary>
    public class FileImportGridManager
    {
        /// <summary>
        /// Model object reference for binding purpose
        /// </summary>
        private ImportViewModel model;

        /// <summary>
        /// Backing fields
        /// </summary>
        private string dataGridVisibilityField;

        /// <summary>
        /// Each visibility field holds "Visible" or "Hidden". The constructor and Clear set them
        /// all to "Hidden", LoadData shows the data grid, and LoadJobData shows the result grids.
        /// </summary>
        private string moreOptionsVisibilty;
        private string errorGridVisibilityField;
        private string successGridVisibilityField;
        private string errorCountVisibilityField;

        /// <summary>
        /// Holds whether the back button is enabled
        /// </summary>
        private bool backButtonEnabled;

        /// <summary>
        /// Holds the count of successfully imported rows
        /// </summary>
        private int successCount;

        /// <summary>
        /// Holds count of error rows
        /// </summary>
        private int errorCount;

        /// <summary>
        /// Holds total count of rows to be imported
        /// </summary>
        private int totalCount;

        /// <summary>
        /// Represents the import job object
        /// </summary>
        private ImportService.ImportJob job;

        /// <summary>
        /// Represents the history record of the import job
        /// </summary>
        private History history;

        /// <summary>
        /// Holds the company information
        /// </summary>
        private string company;

        /// <summary>
        /// Holds the history action
        /// </summary>
        private HistoryAction historyAction;

        /// <summary>
        /// Initializes an instance of FileImportGridManager.
        /// </summary>
        /// <param name="model">ImportViewModel object</param>
        public FileImportGridManager(ImportViewModel model)
        {
            // Every panel starts hidden and the back button starts enabled, which is the same
            // state that Clear restores.
            this.DataGridVisibility = "Hidden";
            this.ErrorGridVisibility = "Hidden";
            this.MoreOptionsVisibilty = "Hidden";
            this.SuccessGridVisibility = "Hidden";
            this.ErrorCountVisibility = "Hidden";
            this.model = model;
            this.BackButtonEnabled = true;
        }

        /// <summary>
        /// Gets or sets the DataGridVisibility
        /// </summary>
        public string DataGridVisibility
        {
            get { return this.dataGridVisibilityField; }
            set { this.dataGridVisibilityField = value; }
        }

        /// <summary>
        /// Gets or sets the MoreOptionsVisibilty
        /// </summary>
        public string MoreOptionsVisibilty
        {
            get { return this.moreOptionsVisibilty; }
            set { this.moreOptionsVisibilty = value; }
        }

        /// <summary>
        /// Gets or sets whether the BackButtonEnabled
        /// </summary>
        public bool BackButtonEnabled
        {
            get { return this.backButtonEnabled; }
            set { this.backButtonEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the ErrorGridVisibility
        /// </summary>
        public string ErrorGridVisibility
        {
            get { return this.errorGridVisibilityField; }
            set { this.errorGridVisibilityField = value; }
        }

        /// <summary>
        /// Gets or sets the SuccessGridVisibility
        /// </summary>
        public string SuccessGridVisibility
        {
            get { return this.successGridVisibilityField; }
            set { this.successGridVisibilityField = value; }
        }

        /// <summary>
        /// Gets or sets the ErrorCountVisibility
        /// </summary>
        public string ErrorCountVisibility
        {
            get { return this.errorCountVisibilityField; }
            set { this.errorCountVisibilityField = value; }
        }

        /// <summary>
        /// Gets or sets the SuccessCount
        /// </summary>
        public int SuccessCount
        {
            get { return this.successCount; }
            set { this.successCount = value; }
        }

        /// <summary>
        /// Gets or sets the ErrorCount
        /// </summary>
        public int ErrorCount
        {
            get { return this.errorCount; }
            set { this.errorCount = value; }
        }

        /// <summary>
        /// Gets or sets the TotalCount
        /// </summary>
        public int TotalCount
        {
            get { return this.totalCount; }
            set { this.totalCount = value; }
        }

        /// <summary>
        /// Gets or sets the Job
        /// </summary>
        public ImportService.ImportJob Job
        {
            // Stays null until SendtoQB assigns the job returned by Importer.BulkImport. Cancel,
            // AddHistory and UpdateHistory all skip their job work while it is null, but
            // LoadJobData reads Job.Company and so needs it to be set.
            get { return this.job; }
            set { this.job = value; }
        }

        /// <summary>
        /// Gets or sets the History
        /// </summary>
        public History History
        {
            get { return this.history; }
            set { this.history = value; }
        }

        /// <summary>
        /// Gets or sets the Company
        /// </summary>
        public string Company
        {
            get { return this.company; }
            set { this.company = value; }
        }

        /// <summary>
        /// Gets or sets the HistoryAction
        /// </summary>
        public HistoryAction HistoryAction
        {
            get { return this.historyAction; }
            set { this.historyAction = value; }
        }

        /// <summary>
        /// Loads the Data into the grid with styles
        /// </summary>
        public void LoadData()
        {
            // A missing company only raises an alert on the UI thread and does not stop loading,
            // so Company keeps whatever value it held before.
            if (StaticDataProvider.Instance.CurrentCompany == null)
            {
                UIManager.RunTaskInUIBackground(() => { UIManager.ShowPopupAlert(Resources.Problem, Resources.ProblemAlert); });
            }
            else
            {
                this.Company = StaticDataProvider.Instance.CurrentCompany.CompanyName;
            }

            // FileData must be non-null at this point, because its count becomes the total that is
            // shown before any job runs.
            this.TotalCount = this.model.FileData.Count;
            this.DataGridVisibility = "Visible";
        }

        /// <summary>
        /// Method for clear all the grids
        /// </summary>
        public void Clear()
        {
            this.DataGridVisibility = "Hidden";
            this.ErrorGridVisibility = "Hidden";
            this.MoreOptionsVisibilty = "Hidden";
            this.SuccessGridVisibility = "Hidden";
            this.ErrorCountVisibility = "Hidden";
            this.BackButtonEnabled = true;
        }

        /// <summary>
        /// Load the job data and clear other grids
        /// </summary>
        public void LoadJobData()
        {
            // Needs Job to be non-null. In the normal flow it is reached only through
            // UpdateRowStatuses, after SendtoQB has assigned the job.
            this.Company = this.Job.Company;
            // Rows that succeeded in an earlier send stay in SuccessFileData and are added to the
            // total. For example, 3 earlier successes and 5 newly selected rows give a TotalCount
            // of 8.
            this.TotalCount = this.model.SelectedFileData.Count;
            if (this.model.SuccessFileData == null)
            {
                this.model.SuccessFileData = new ObservableCollection<PRIVERIOEntity>();
            }
            else
            {
                this.TotalCount += this.model.SuccessFileData.Count;
            }

            // The error collection is rebuilt on every call, so it shows only this run's failures,
            // while successes keep accumulating across sends.
            this.model.ErrorFileData = new ObservableCollection<PRIVERIOEntity>();
            foreach (var item in this.model.SelectedFileData)
            {
                // The split depends on Success alone, so any row not marked successful, including
                // one that received no response, lands in the error grid.
                if (item.Success)
                {
                    this.model.SuccessFileData.Add(item);
                }
                else
                {
                    this.model.ErrorFileData.Add(item);
                }
            }

            this.DataGridVisibility = "Hidden";
            // ErrorCount is assigned only when there are errors. With none, it keeps the value
            // that UpdateRowStatuses copied from the job.
            if (this.model.ErrorFileData.Count > 0)
            {
                this.ErrorGridVisibility = "Visible";
                this.ErrorCountVisibility = "Visible";
                this.MoreOptionsVisibilty = "Visible";
                this.ErrorCount = this.model.ErrorFileData.Count;
            }
            else
            {
                this.ErrorGridVisibility = "Hidden";
                this.ErrorCountVisibility = "Hidden";
            }

            // Warnings are collected from both result collections, and a row with a null Warnings
            // list counts as having none. A single warning on any row is enough to show the panel
            // through the view model's Visibility enum.
            var warningData = new List<PRIVERIOEntity>();
            warningData.AddRange(this.model.ErrorFileData.Where(x => x.Warnings == null ? false : x.Warnings.Count > 0));
            warningData.AddRange(this.model.SuccessFileData.Where(x => x.Warnings == null ? false : x.Warnings.Count > 0));
            if (warningData.Count > 0)
            {
                this.model.WarningsVisibility = Visibility.Visible;
            }
            else
            {
                this.model.WarningsVisibility = Visibility.Collapsed;
            }

            // The count panel is also made visible when only successes exist, so it appears
            // whenever either result list has rows.
            if (this.model.SuccessFileData.Count > 0)
            {
                this.SuccessGridVisibility = "Visible";
                this.ErrorCountVisibility = "Visible";
                this.MoreOptionsVisibilty = "Visible";
                this.SuccessCount = this.model.SuccessFileData.Count;
            }
            else
            {
                this.SuccessGridVisibility = "Hidden";
            }

            // The selected rows now live in the success and error collections, so the selection is
            // emptied. UpdateHistory therefore reads those two collections rather than
            // SelectedFileData.
            this.model.SelectedFileData.Clear();
            if (this.model.FileData != null)
            {
                this.model.FileData = new ObservableCollection<PRIVERIOEntity>();
            }

            // Once results are shown, the back button stays disabled until Clear re-enables it.
            this.BackButtonEnabled = false;
        }

        /// <summary>
        /// Adds import job history
        /// </summary>
        private void AddHistory()
        {
            // A fresh history record is created for each send with status STARTED. It is persisted
            // only when a job exists, because every store call is keyed by the job id.
            this.History = new Dalteren.PRIVERIO.History();
            this.History.JobStatus = JobStatus.STARTED.ToString();
            this.History.Action = this.HistoryAction;
            this.History.StartTime = DateTime.Now;
            this.History.SheetName = this.model.SelectedSheetName.Data;
            this.History.Entity = this.model.SelectedEntity.EntityName;
            this.History.TotalCount = this.TotalCount;
            this.History.File = this.model.FilePath;
            if (this.Job != null)
            {
                this.History.JobId = this.Job.JobId;
                ServiceFactory.HistoryManager.Create(this.History);
                // Along with the record, the mapping configuration and a snapshot of the rows
                // being sent are stored under the same job id. SendtoQB calls this after assigning
                // Job and before SelectedFileData is cleared, which is why those rows are still
                // present here.
                ServiceFactory.HistoryManager.CreateMappingConfig(this.History.JobId, this.model.MappingConfig);
                var selectedFileData = new List<PRIVERIOEntity>();
                // The rows are copied into a new List, so the history store receives a list
                // separate from the bound observable collection.
                selectedFileData.AddRange(this.model.SelectedFileData);
                ServiceFactory.HistoryManager.CreateData(this.History.JobId, selectedFileData);
            }
        }

        /// <summary>
        /// Updates the current history status 
        /// </summary>
        private void UpdateHistory()
        {
            // Reuses the record created by AddHistory, so History must already be set. It is
            // called only after LoadJobData, so the counts and collections read here already
            // reflect the job's results.
            this.History.SheetName = this.model.SelectedSheetName.Data;
            this.History.Action = this.HistoryAction;
            this.History.EndTime = DateTime.Now;
            this.History.Entity = this.model.SelectedEntity.EntityName;
            this.History.TotalCount = this.TotalCount;
            this.History.SuccessCount = this.SuccessCount;
            this.History.ErrorCount = this.ErrorCount;
            this.History.File = this.model.FilePath;
            if (this.Job != null)
            {
                this.History.JobId = this.Job.JobId;
                // The status stored is the job's own final status, replacing the STARTED value
                // written at creation.
                this.History.JobStatus = this.Job.Status.ToString();
                ServiceFactory.HistoryManager.Update(this.History);
                var fileData = new List<PRIVERIOEntity>();
                // Successes come first and then errors. Because SuccessFileData accumulates,
                // successes from earlier sends in the same session are included as well.
                fileData.AddRange(this.model.SuccessFileData);
                fileData.AddRange(this.model.ErrorFileData);
                ServiceFactory.HistoryManager.CreateData(this.History.JobId, fileData);
            }
        }

        /// <summary>
        /// Handles the nifications.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Import job event arguments</param>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            // Notifications whose job is not an ImportJob are ignored.
            var importJob = e.Job as ImportService.ImportJob;
            if (importJob != null)
            {
                // Only the "COMPLETED" status ends polling; any other status just refreshes the
                // progress figures.
                if (e.Status == "COMPLETED")
                {
                    this.model.UpdateProcessDetails(importJob.TotalRowsCount, importJob.ProcessedRowsCount);
                    // The handler unsubscribes before doing the completion work, so later
                    // notifications cannot repeat it. Row statuses must be applied first, because
                    // OnSyncCompleted and UpdateHistory rely on the counts and collections that
                    // UpdateRowStatuses and LoadJobData fill in.
                    PollingService.Instance.Subscribers -= this.HandleNotification;
                    this.UpdateRowStatuses(importJob);
                    this.model.OnSyncCompleted();
                    this.UpdateHistory();
                    this.model.ClearProcessDetails();
                    SystemSounds.Beep.Play();
                }
                else
                {
                    this.model.UpdateProcessDetails(importJob.TotalRowsCount, importJob.ProcessedRowsCount);
                }
            }
        }

        /// <summary>
        /// Updates the Row status in the Workflow grid
        /// </summary>
        /// <param name="job">ImportJob object</param>
        private void UpdateRowStatuses(ImportService.ImportJob job)
        {
            if (job != null)
            {
                // These job totals are shown as they are, unless LoadJobData later replaces them
                // with the sizes of non-empty result collections.
                this.SuccessCount = job.SuccessRowsCount;
                this.ErrorCount = job.ErrorRowsCount;

                Dictionary<string, ResponseStatus> jobResult = null;
                if (job.JobResult == null)
                {
                    // When the job carries no per-row results, they are fetched as metadata by job
                    // id. In the worst case that is one fetch plus 50 retries separated by 200 ms
                    // sleeps, which is about 10 seconds of waiting.
                    var metaData = ImportService.JobMetaData.FetchJobMetaData(job.JobId);
                    if (metaData == null)
                    {
                        // Blocks the calling thread, retrying every 200 ms until the job's
                        // metadata becomes available or the attempts run out.
                        int attempts = 0;
                        while (metaData == null && attempts < 50)
                        {
                            metaData = ImportService.JobMetaData.FetchJobMetaData(job.JobId);
                            if (metaData == null)
                            {
                                attempts++;
                                Thread.Sleep(200);
                            }
                        }
                    }

                    // If the metadata never arrives, jobResult stays null, and every row falls
                    // into the no-response branch below.
                    if (metaData != null)
                    {
                        jobResult = metaData.JobResult;
                    }
                }
                else
                {
                    jobResult = job.JobResult;
                }

                // The duplicate message depends on the entity's type: "Non-Name" entities get the
                // transaction wording, and every other type gets the list wording.
                var DuplicateMessage = EntityMetaData.GetEntityType(job.EntityType) == "Non-Name" ? Resources.DuplicateReferenceTransaction : Resources.DuplicateReferenceList;
                for (int i = 0; i < this.model.SelectedFileData.Count; i++)
                {
                    var gridLine = this.model.SelectedFileData[i];
                    // Results are keyed by the row's RowNumber string, so a row whose number is
                    // missing from the dictionary leaves responseStatus null.
                    string lineNumber = gridLine.RowNumber;
                    ResponseStatus responseStatus = null;
                    if (jobResult != null && jobResult.ContainsKey(lineNumber))
                    {
                        jobResult.TryGetValue(lineNumber, out responseStatus);
                    }

                    if (responseStatus != null)
                    {
                        // Only SUCCESS marks the row successful and stores the returned id. Every
                        // other status marks it as an error.
                        if (responseStatus.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = responseStatus.QbId;
                        }
                        else if (responseStatus.Status == JobStatus.INTERRUPTED)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(Resources.Cancelled) { LineNumber = gridLine.RowNumber };
                        }
                        else if (responseStatus.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(DuplicateMessage) { LineNumber = gridLine.RowNumber };
                        }
                        else
                        {
                            // For any other failure status, every execution error is checked
                            // against this row. The first match creates an ErrorMessage that
                            // carries its code and element. Each later match appends its text and
                            // clears Code and Field, since the message then no longer describes a
                            // single field. For example, errors "A" and "B" on row "4" with empty
                            // SubLineNo become "A\r\nB" with no code.
                            gridLine.Error = true;
                            if (responseStatus.ExecutionErrors != null)
                            {
                                responseStatus.ExecutionErrors.ForEach(execError =>
                                {
                                    if (execError != null)
                                    {
                                        // This branch handles an error addressed to this row by
                                        // its sub-line number.
                                        if (gridLine.RowNumber == execError.SubLineNo)
                                        {
                                            if (gridLine.ErrorMessage != null)
                                            {
                                                gridLine.ErrorMessage.Message += "\r\n" + execError.Message;
                                                gridLine.ErrorMessage.Code = null;
                                                gridLine.ErrorMessage.Field = null;
                                            }
                                            else
                                            {
                                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = execError.SubLineNo };
                                            }
                                        }
                                        else if (gridLine.RowNumber == execError.LineNo && !string.IsNullOrEmpty(execError.SubLineNo))
                                        {
                                            if (gridLine.ErrorMessage != null)
                                            {
                                                gridLine.ErrorMessage.Message += GetErrorMessage(execError.Message, execError.SubLineNo) + "\r\n";
                                                gridLine.ErrorMessage.Code = null;
                                                gridLine.ErrorMessage.Field = null;
                                            }
                                            else
                                            {
                                                gridLine.ErrorMessage = new ErrorMessage(GetErrorMessage(execError.Message, execError.SubLineNo), execError.ErrorCode, execError.Element) { LineNumber = execError.LineNo };
                                            }
                                        }
                                        else if (gridLine.RowNumber == execError.LineNo && string.IsNullOrEmpty(execError.SubLineNo))
                                        {
                                            if (gridLine.ErrorMessage != null)
                                            {
                                                gridLine.ErrorMessage.Message += "\r\n" + execError.Message;
                                                gridLine.ErrorMessage.Code = null;
                                                gridLine.ErrorMessage.Field = null;
                                            }
                                            else
                                            {
                                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = execError.LineNo };
                                            }
                                        }
                                        else if (string.IsNullOrEmpty(execError.LineNo))
                                        {
                                            if (gridLine.ErrorMessage != null)
                                            {
                                                gridLine.ErrorMessage.Message += "\r\n" + execError.Message;
                                                gridLine.ErrorMessage.Code = null;
                                                gridLine.ErrorMessage.Field = null;
                                            }
                                            else
                                            {
                                                gridLine.ErrorMessage = new ErrorMessage(execError.Message, execError.ErrorCode, execError.Element) { LineNumber = gridLine.RowNumber };
                                            }
                                        }
                                    }
                                });
                            }
                            else
                            {
                                // A failure that comes with no execution errors still flags the
                                // row, but with an empty message and no code or field.
                                gridLine.ErrorMessage = new ErrorMessage(string.Empty, null, null);
                            }
                        }
                    }
                    else
                    {
                        // No result for this row, either because its number was not in the results
                        // or because none could be fetched, is reported as a cancel still in
                        // progress.
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(Resources.CancelOperationInProgress);
                    }
                }

                // Refresh Grid 
                this.LoadJobData();
            }
        }

        /// <summary>
        /// Gets the Combined Message of the execution errors
        /// </summary>
        /// <param name="executionErrors">List of Execution Errors</param>
        /// <returns>Combime messages</returns>
        private static string GetCombinedMessage(List<ExecutionError> executionErrors)
        {
            // Joins each non-null, non-empty message, following each one with "\r\n". For example,
            // "A", null and "B" give "A\r\nB\r\n", and an empty list gives an empty string.
            string combinedMessage = string.Empty;
            foreach (var executionError in executionErrors)
            {
                if (executionError != null && !string.IsNullOrEmpty(executionError.Message))
                {
                    combinedMessage = combinedMessage + executionError.Message + "\r\n";
                }
            }

            return combinedMessage;
        }

        /// <summary>
        /// Stop/Cancels the import operation while in-progress
        /// </summary>
        public void Cancel()
        {
            // Does nothing before the first send. Otherwise it asks Importer to stop the job by
            // its id.
            if (this.Job != null)
            {
                Importer.StopImport(this.Job.JobId);
            }
        }

        /// <summary>
        /// Returns the Error line message.
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="lineNo">line number of the import row</param>
        /// <returns></returns>
        private string GetErrorMessage(string message, string lineNo)
        {
            // Appends the sub-line reference to the message. For example, ("Bad amount", "2")
            // returns "Bad amount at 2 line", and an empty lineNo returns the message unchanged.
            if (!string.IsNullOrEmpty(lineNo))
            {
                return string.Format("{0} at {1} line", message, lineNo);
            }

            return message;
        }

        /// <summary>
        /// Starts the bulk import job and polls for its progress
        /// </summary>
        /// <param name="jobContext">Import job context</param>
        /// <param name="selectedRows">Selected rows from UI</param>
        public void SendtoQB(JobContext jobContext, List<PRIVERIOEntity> selectedRows)
        {
            // The connection is refreshed first, before any job is checked or started.
            UIManager.MakeCurrentConnectionAlive();
            if (this.Job != null)
            {
                // A send while the current job is still INPROGRESS does nothing, so the running
                // job is never replaced and it keeps its subscription and history.
                if (this.Job.Status == JobStatus.INPROGRESS)
                {
                    return;
                }
            }

            // Resets progress to the selected row count with nothing processed yet.
            this.model.UpdateProcessDetails(selectedRows.Count, 0D);
            if (this.Job != null)
            {
                // The previous job's id is captured in a local before Job is replaced, so the
                // background delete targets the old job's history data rather than the new job's.
                var jobId = this.Job.JobId;
                AsyncManager.RunTaskBackground(() => { ServiceFactory.HistoryManager.DeleteHistoryData(jobId); });
            }

            // The new job must be assigned before AddHistory, which stores the history under this
            // job's id.
            this.Job = Importer.BulkImport(selectedRows, jobContext);
            this.AddHistory();
            // The handler is attached before polling begins. It removes itself once the COMPLETED
            // status arrives.
            PollingService.Instance.Subscribers += this.HandleNotification;
            if (selectedRows != null)
            {
                // Starts polling for this import job by its id, with an interval argument of 2000.
                PollingService.Instance.Poll(this.Job.JobId, JobType.IMPORT, 2000);
            }
        }
    }
}
