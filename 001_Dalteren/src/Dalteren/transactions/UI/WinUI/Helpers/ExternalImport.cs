/*
 * Watches ExternalImport.txt in the application's Transaction folder and treats its trimmed text
 * as an import job id whenever the file changes. For each id, the main window is navigated to the
 * Import view and the import grid is loaded with that job's history. Init must run first, since it
 * sets the path the change handler reads.
 */
using CommonServiceLocator;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.IO;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public class ExternalImport
    {
        private static string s_filePath;
        public static void Init()
        {
            CommonService.Service.FileSystemWatcherService fileSystemWatcherService = new CommonService.Service.FileSystemWatcherService();
            // The watched file is ExternalImport.txt in the Dalteren\Transaction folder under the
            // application path.
            string Folder = ServiceFactory.AppPath + "\\Dalteren\\Transaction\\";
            string fileName = "ExternalImport.txt";
            s_filePath = Path.Combine(Folder, fileName);
            fileSystemWatcherService.CreateEvent(Folder, fileName);
            fileSystemWatcherService.Subscribers += OnFileModified;
        }
        private static void OnFileModified(object sender, FileSystemEventArgs e)
        {
            string content;
            try
            {
                content = File.ReadAllText(s_filePath);
            }
            catch (IOException)
            {
                // The file is still in use by the writer; a later change notification reads it again.
                return;
            }
            // Whitespace and line breaks around the id are removed, so a file holding only
            // whitespace trims to empty and is ignored.
            ShowSuccessErrorDetails(content.Trim());
        }

        public static void ShowSuccessErrorDetails(string jobId)
        {
            if (!string.IsNullOrEmpty(jobId))
            {
                MainViewModel mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                if (mainViewModel != null)
                {
                    // Navigation has to happen first because SelectedViewModel is read right after
                    // it. If the selected view model is not an ImportViewModel, nothing further is
                    // done.
                    mainViewModel.OnNavigateTo(NavigationType.Import);
                    ImportViewModel import = mainViewModel.SelectedViewModel as ImportViewModel;
                    if (import != null)
                    {
                        // A job id with no history record is ignored. Otherwise the grid's job is
                        // rebuilt from the record with ProcessedCount taken from TotalCount, so
                        // the job shows as fully processed before InitializeAll loads it in
                        // ImportUpdate mode.
                        var history = ServiceFactory.HistoryManager.Get(jobId);
                        if (history != null)
                        {
                            import.FileImportGridManager.Job = new ImportService.ImportJob()
                            {
                                JobId = history.JobId,
                                TotalCount = history.TotalCount,
                                SuccessCount = history.SuccessCount,
                                ErrorCount = history.ErrorCount,
                                ProcessedCount = history.TotalCount
                            };
                            import.InitializeAll(history, _RibbonViewModelType.ImportUpdate);
                        }
                    }
                }
            }
        }
    }
}
