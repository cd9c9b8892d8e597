/*
 * Drives the result panels of a file import screen and the bulk import job behind them. SendtoQB
 * starts the job, stores a history record through AddHistory, subscribes HandleNotification to
 * PollingService and starts polling every 2000 ms. Each notification updates the progress; on
 * COMPLETED the handler unsubscribes, UpdateRowStatuses writes the job's per-row outcome onto the
 * selected rows, and LoadJobData splits those rows into the model's success and error collections
 * before UpdateHistory saves the final counts. All steps share the model's collections and the Job
 * and History properties, so the handler must run after SendtoQB has set Job.
 */
using Dalteren.Mapping;
using DalteRen.ImportService;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.transactions.UI.WinUI.StaticData;
using System.Media;
using System.Windows;
using System.Collections.ObjectModel;
using Dalteren.PRIVERIO;
using Newtonsoft.Json.Linq;
using Dalteren.Platform;
using Dalteren.Common;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    /// <summary>
    /// Screen state held for data binding. The visibility properties hold the text of a Visibility
    /// value ("Visible" or "Collapsed"), not the enum itself.
    /// </summary>
    public class FileImportGridManager
    {
        private ImportViewModel model;
        public string DataGridVisibility { get; set; }
        public string MoreOptionsVisibilty { get; set; }
        public bool BackButtonEnabled { get; set; }
        public string ErrorGridVisibility { get; set; }
        public string SuccessGridVisibility { get; set; }
        public string ErrorCountVisibility { get; set; }
        public int SuccessCount { get; set; }
        public int ErrorCount { get; set; }
        public int TotalCount { get; set; }
        public ImportService.ImportJob Job { get; set; }
        public History History { get; set; }
        public string Company { get; set; }
        public HistoryAction HistoryAction { get; set; }

        /// <summary>
        /// Starts with every result panel hidden and the back button enabled. Clear restores the
        /// same state.
        /// </summary>
        public FileImportGridManager(ImportViewModel model)
        {
            DataGridVisibility = Visibility.Collapsed.ToString();
            ErrorGridVisibility = Visibility.Collapsed.ToString();
      
            MoreOptionsVisibilty = Visibility.Collapsed.ToString();
            SuccessGridVisibility = Visibility.Collapsed.ToString();
            ErrorCountVisibility = Visibility.Collapsed.ToString();
           
            this.model = model;
            BackButtonEnabled = true;
        }

        /// <summary>
        /// Shows the loaded file's grid. With no current company, the alert is queued to the UI
        /// thread but the method still goes on, and Company keeps its previous value.
        /// </summary>
        public void LoadData()
        {
            if (StaticDataProvider.Instance.CurrentCompany == null)
            {
                UIManager.RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Properties.Resources.Problem, Properties.Resources.ProblemAlert, null);
                });
            }
            else
            {
                Company = StaticDataProvider.Instance.CurrentCompany.CompanyName;
            }
            TotalCount = model.FileData.Count;
            DataGridVisibility = Visibility.Visible.ToString();
        }

        /// <summary>
        /// Hides all panels again but keeps the counts, Job and History, which the next LoadJobData
        /// or SendtoQB overwrites.
        /// </summary>
        public void Clear()
        {
            DataGridVisibility = Visibility.Collapsed.ToString();
            ErrorGridVisibility = Visibility.Collapsed.ToString();
            
            MoreOptionsVisibilty = Visibility.Collapsed.ToString();
            SuccessGridVisibility = Visibility.Collapsed.ToString();
            ErrorCountVisibility = Visibility.Collapsed.ToString();
            BackButtonEnabled = true;
        }

        /// <summary>
        /// Splits the rows of the finished job into successes and errors and sets panel visibility.
        /// It reads Job.Company, so Job must already be set.
        /// </summary>
        public void LoadJobData()
        {
            Company = Job.Company;

            // SuccessFileData is kept across runs while ErrorFileData is rebuilt, so earlier
            // successes count toward the total. Example: a first run of 10 rows gives 7 successes;
            // resending the 3 failed rows gives TotalCount 3 + 7 = 10.
            TotalCount = model.SelectedFileData.Count;
            if (model.SuccessFileData == null)
            {
                model.SuccessFileData = new ObservableCollection<PRIVERIOEntity>();
            }
            else
            {
                TotalCount += model.SuccessFileData.Count;
            }
            model.ErrorFileData = new ObservableCollection<PRIVERIOEntity>();           

            var rowIndex = 0;
            foreach (var mapData in model.SelectedFileData)
            {
                rowIndex++;
                // Only an explicit true counts as success; a row whose Success flag was never set
                // goes to the error list.
                if (mapData.Success == true)
                {
                    model.SuccessFileData.Add(mapData);
                }
                else
                {
                    model.ErrorFileData.Add(mapData);
                }
            }

            DataGridVisibility = Visibility.Collapsed.ToString();
            // ErrorCount is only assigned when errors exist; otherwise it keeps the value
            // UpdateRowStatuses took from the job.
            if (model.ErrorFileData.Count > 0)
            {
                ErrorGridVisibility = Visibility.Visible.ToString();
                ErrorCountVisibility = Visibility.Visible.ToString();
                MoreOptionsVisibilty = Visibility.Visible.ToString();
                ErrorCount = model.ErrorFileData.Count;
            }

            else
            {
                ErrorGridVisibility = Visibility.Collapsed.ToString();
                ErrorCountVisibility = Visibility.Collapsed.ToString();
            }
            // Only whether any row in either list has warnings matters here, so it decides whether
            // the warnings indicator is shown.
            var warningList = new List<PRIVERIOEntity>();
            warningList.AddRange(model.ErrorFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));
            warningList.AddRange(model.SuccessFileData.Where(x => x.Warnings != null && x.Warnings.Count > 0));

            if (warningList.Count > 0)
            {
                model.WarningsVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                model.WarningsVisibility = System.Windows.Visibility.Collapsed;
            }

            if (model.SuccessFileData.Count > 0)
            {
                SuccessGridVisibility = Visibility.Visible.ToString();
                ErrorCountVisibility = Visibility.Visible.ToString();
                MoreOptionsVisibilty = Visibility.Visible.ToString();
                SuccessCount = model.SuccessFileData.Count;
            }
            else
            {
                SuccessGridVisibility = Visibility.Collapsed.ToString();
            }
            // The sent rows now live in the success or error collections, so the selection is
            // emptied and any loaded file data is replaced with an empty collection for the next
            // import.
            model.SelectedFileData.Clear();
            if (model.FileData != null)
            {
                model.FileData = new ObservableCollection<PRIVERIOEntity>();
            }
            // The back button stays disabled once results are shown.
            BackButtonEnabled = false;
        }

        /// <summary>
        /// Builds the STARTED history record for the job SendtoQB has just created. It needs a
        /// selected sheet and entity. The record, the mapping configuration and the rows being sent
        /// are stored under the job id only when a job exists; otherwise History is built but not
        /// saved.
        /// </summary>
        private void AddHistory()
        {
            History = new History();
            History.JobStatus = JobStatus.STARTED.ToString();
            History.Action = HistoryAction;
            History.StartTime = DateTime.Now;
            History.SheetName = model.SelectedSheetName.Data;
            History.Entity = model.SelectedEntity.EntityName;
            History.TotalCount = TotalCount;
            History.File = model.FilePath;

            if (Job != null)
            {
                History.JobId = Job.JobId;
                ServiceFactory.HistoryManager.Create(History);

                ServiceFactory.HistoryManager.CreateMappingConfig(History.JobId, model.MappingConfig);

                var modifiedList = new List<PRIVERIOEntity>();
                modifiedList.AddRange(model.SelectedFileData);
                ServiceFactory.HistoryManager.CreateData(History.JobId, modifiedList);
            }
        }

        /// <summary>
        /// Updates the History object built by AddHistory with the end time, final counts and the
        /// job's status. It runs after UpdateRowStatuses, so the rows saved come from the success
        /// and error collections; SelectedFileData has been cleared by then.
        /// </summary>
        private void UpdateHistory()
        {
            History.SheetName = model.SelectedSheetName.Data;
            History.Action = HistoryAction;
            History.EndTime = DateTime.Now;
            History.Entity = model.SelectedEntity.EntityName;
            History.TotalCount = TotalCount;
            History.SuccessCount = SuccessCount;
            History.ErrorCount = ErrorCount;
            History.File = model.FilePath;

            if (Job != null)
            {
                History.JobId = Job.JobId;
                History.JobStatus = Job.Status.ToString();
                ServiceFactory.HistoryManager.Update(History);

                var modifiedList = new List<PRIVERIOEntity>();
                modifiedList.AddRange(model.SuccessFileData);
                modifiedList.AddRange(model.ErrorFileData);
                ServiceFactory.HistoryManager.CreateData(History.JobId, modifiedList);
            }
        }

        /// <summary>
        /// Notifications whose job is not an ImportJob are ignored. Any status other than COMPLETED
        /// only advances the progress display.
        /// </summary>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            var job = e.Job as ImportService.ImportJob;
            if (job != null)
            {
                if (e.Status == JobStatus.COMPLETED.ToString())
                {
                    model.UpdateProcessDetails(job.TotalRowsCount, job.ProcessedRowsCount);
                    // Unsubscribing first keeps a later notification for the same job from
                    // processing the results twice.
                    PollingService.Instance.Subscribers -= HandleNotification;
                    // Row statuses must be set before the history update, because UpdateHistory
                    // reads the counts and collections that this call fills.
                    UpdateRowStatuses(job);
                    model.OnSyncCompleted();
                    UpdateHistory();
                    model.ClearProcessDetails();
                    SystemSounds.Beep.Play();
                }
                else
                {
                    model.UpdateProcessDetails(job.TotalRowsCount, job.ProcessedRowsCount);
                }
            }
        }
       
        /// <summary>
        /// Copies the job's counts and then matches each selected row to its result by row number.
        /// It ends with LoadJobData, which rebuilds the success and error panels from the updated
        /// rows.
        /// </summary>
        private void UpdateRowStatuses(ImportService.ImportJob job)
        {
            if (job != null)
            {
                SuccessCount = job.SuccessRowsCount;
                ErrorCount = job.ErrorRowsCount;

                var rowIndex = 1;

                Dictionary<string, ResponseStatus> jobResults = null;

                // When the job carries no results, they are read from the stored job metadata
                // instead.
                if (job.JobResult == null)
                {
                    var jobMetaData = ImportService.JobMetaData.FetchJobMetaData(job.JobId);
                    if (jobMetaData == null)
                    {
                        // Blocks the calling thread, polling every 200 ms for up to one polling
                        // interval (2000 ms), until job metadata appears; if it never does, the
                        // rows are reported as timed out below.
                        var attempts = 0;
                        while (jobMetaData == null && attempts++ < 10)
                        {
                            jobMetaData = ImportService.JobMetaData.FetchJobMetaData(job.JobId);
                            if (jobMetaData == null)
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                    // If metadata never arrives, jobResults stays null and every row falls through
                    // to the timeout message.
                    if (jobMetaData != null)
                    {
                        jobResults = jobMetaData.JobResult;
                    }
                }
                else
                {
                    jobResults = job.JobResult;
                }
                // Transaction entity types and list entity types get different duplicate messages.
                var duplicateMessage = EntityMetaData.GetEntityType(job.EntityType) == EntityMetaData.QB_TRANSACTION_LIST ?
                 Properties.Resources.DuplicateReferenceTransaction : Properties.Resources.DuplicateReferenceList;
                for (rowIndex = 0; rowIndex < model.SelectedFileData.Count; rowIndex++)
                {
                    var gridLine = model.SelectedFileData[rowIndex];

                    var key = gridLine.RowNumber;
                    ResponseStatus respStatus = null;
                    // Result keys are the rows' RowNumber strings, so a row with no matching key
                    // is treated as having no response.
                    if (jobResults != null && jobResults.ContainsKey(key))
                    {
                        jobResults.TryGetValue(key, out respStatus);
                    }


                    if (respStatus != null)
                    {
                        if (respStatus.Status == JobStatus.SUCCESS)
                        {
                            gridLine.Success = true;
                            gridLine.Id = respStatus.QbId;
                        }
                        else if (respStatus.Status == JobStatus.INTERRUPTED)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(Properties.Resources.Cancelled) { LineNumber = gridLine.RowNumber };
                        }
                        else if (respStatus.Status == JobStatus.DUPLICATE)
                        {
                            gridLine.Error = true;
                            gridLine.ErrorMessage = new ErrorMessage(duplicateMessage) { LineNumber = gridLine.RowNumber };
                        }
                        else
                        {
                            // Any status other than SUCCESS, INTERRUPTED or DUPLICATE marks the
                            // row as an error. Its message is built from the execution errors that
                            // apply to this row.
                            gridLine.Error = true;
                            if (respStatus.ExecutionErrors != null)
                            {
                                respStatus.ExecutionErrors.ForEach(execError =>
                                {
                                    if (execError != null)
                                    {
                                        // An error whose sub-line number equals this row's number
                                        // is attached to it directly. Once a second message is
                                        // appended, Code and Field are cleared because the
                                        // combined text no longer points to a single error code or
                                        // field.
                                        if (gridLine.RowNumber == execError.SubLineNo)
                                        {
                                            if (gridLine.ErrorMessage != null)
                                            {
                                                gridLine.ErrorMessage.Message += "\n" + execError.Message;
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
                                                gridLine.ErrorMessage.Message += GetErrorMessage(execError.Message, execError.SubLineNo) + "\n";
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
                                                gridLine.ErrorMessage.Message += "\n" + execError.Message;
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
                                                gridLine.ErrorMessage.Message += "\n" + execError.Message;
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
                                // A failure that comes with no execution errors still gets an
                                // empty message object.
                                gridLine.ErrorMessage = new ErrorMessage("", null, null);
                            }
                        }
                    }
                    else
                    {
                        // A row with no response in the results, including every row when no
                        // results were found, is reported with the timeout text.
                        gridLine.Error = true;
                        gridLine.ErrorMessage = new ErrorMessage(Properties.Resources.TimeoutDetails);                        
                    }
                }                
                LoadJobData();
            }
        }

        private static string GetCombinedMessage(List<ExecutionError> executionErrors)
        {
            string combinedMssg = string.Empty;
            foreach (var execError in executionErrors)
            {
                if (execError != null && !string.IsNullOrEmpty(execError.Message))
                {
                    combinedMssg += execError.Message + "\n";
                }
            }
            return combinedMssg;
        }

        /// <summary>
        /// Asks the importer to stop the current job. Rows the service then reports as INTERRUPTED
        /// are shown with the Cancelled message when the completion notification arrives.
        /// </summary>
        public void Cancel()
        {
            if (Job != null)
            {
                DalteRen.ImportService.Importer.StopImport(Job.JobId);
            }            
        }

        /// <summary>
        /// Prefixes a message with the sub-line number it refers to. An empty or null lineNo
        /// returns the message unchanged.
        /// </summary>
        private string GetErrorMessage(string message, string lineNo)
        { 
            if (!string.IsNullOrEmpty(lineNo))
            {
                return " Error while creating line number [" + lineNo + "] " + message;
            }
            return message;
        }

        /// <summary>
        /// Starts a bulk import of the given rows, unless a job started earlier still has STARTED
        /// status, in which case the call does nothing.
        /// </summary>
        public void SendtoQB(JobContext jobContext, List<PRIVERIOEntity> selectedRows)
        {
            UIManager.MakeCurrentConnectionAlive();

            if (Job != null)
            {
                if (Job.Status == JobStatus.STARTED)
                {
                    return;
                }
            }

            model.UpdateProcessDetails(selectedRows.Count, 0);

            if (Job != null)
            {
                // The id is copied to a local so the background delete targets the previous job,
                // not the new one assigned to Job a few lines later.
                string jobId = Job.JobId;

                AsyncManager.RunTaskBackground(() =>
                {
                    ServiceFactory.HistoryManager.DeleteHistoryData(jobId);
                });
            }

            // Job must be replaced before AddHistory, which stores the history under the new job's
            // id.
            Job = DalteRen.ImportService.Importer.BulkImport(selectedRows, jobContext);

            AddHistory();

            // The handler is subscribed before polling begins, so the first status update can
            // reach it.
            PollingService.Instance.Subscribers += HandleNotification;
            if (selectedRows != null)
            {
                PollingService.Instance.Poll(Job.JobId, JobType.IMPORT, 2000);
            }
        }
    }

    
}
