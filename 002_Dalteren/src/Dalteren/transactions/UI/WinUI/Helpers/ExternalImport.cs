namespace Dalteren.transactions.UI.WinUI.Helpers
{
    using System.IO;
    using System.Windows;
    using CommonService.Service;
    using CommonServiceLocator;
    using Dalteren.transactions.UI.WinUI.ViewModel;
    using ImportService;
    using System;
    using Dalteren.transactions.UI.WinUI.Models;

    /// <summary>
    /// Lets an outside process hand over an import job by writing its job id into a watched temp
    /// file.
    /// </summary>
    public class ExternalImport
    {
        private static string s_filePath;

        /// <summary>
        /// Initialize FileSystemWatcherService
        /// </summary>
        public static void Init()
        {
            var studioEventService = new FileSystemWatcherService();
            // The watched folder is the Temp folder under the application path, in this machine's
            // separators (a watcher, unlike a file read, does not map others), and the file name
            // is the token plus the temp extension.
            var importPath = (Dalteren.Common.ServiceFactory.AppPath + @"\Temp").Replace('\\', Path.DirectorySeparatorChar);
            var importFile = string.Format("{0}{1}", Dalteren.Common.Constants.QboImportFileToken, Dalteren.Common.Constants.TempFileExtention);
            s_filePath = Path.Combine(importPath, importFile);
            studioEventService.CreateEvent(importPath, importFile);
            // The handler is attached after CreateEvent; a change that fires before this line is
            // not handled.
            studioEventService.Subscribers += OnFileModified;
        }

		/// <summary>
		/// on file modified action.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private static void OnFileModified(object sender, FileSystemEventArgs e)
        {
            // Reads the whole file as the job id, trimmed. If the writer still has the file
            // locked, this event is skipped and the writer's later change event reads it.
            string jobId;
            try
            {
                jobId = File.ReadAllText(s_filePath).Trim();
            }
            catch (IOException)
            {
                return;
            }
            ShowSuccessErrorDetails(jobId);
        }

		/// <summary>
		/// Show success error details.
		/// </summary>
		/// <param name="jobId"></param>
        public static void ShowSuccessErrorDetails(string jobId)
        {
            // Null or whitespace-free empty ids are ignored, as are unknown jobs (no history) and
            // navigation that does not land on an ImportViewModel.
            if (!string.IsNullOrEmpty(jobId))
            {
                var mainVM = ServiceLocator.Current.GetInstance<MainViewModel>();
                if (mainVM != null)
                {
                    mainVM.OnNavigateTo(NavigationType.Import);
                    var importVM = mainVM.SelectedViewModel as ImportViewModel;
                    if (importVM != null)
                    {
                        var history = Dalteren.Common.ServiceFactory.HistoryManager.Get(jobId);
                        if (history != null)
                        {
                            importVM.FileImportGridManager.Job = new ImportJob()
                            {
                                JobId = history.JobId,
                                TotalCount = history.TotalCount,
                                SuccessCount = history.SuccessCount,
                                ErrorCount = history.ErrorCount,
                                ProcessedCount = history.TotalCount,
                            };
                            importVM.InitializeAll(history, 2);
                        }
                    }
                }
            }
        }
    }
}
