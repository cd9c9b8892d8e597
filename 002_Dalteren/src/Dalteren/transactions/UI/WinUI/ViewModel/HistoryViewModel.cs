/*
 * Two view models for a WPF desktop app. HistoryViewModel loads operation-history records on a
 * background task, sorts them newest first, numbers them and shortens their file names. Its
 * commands then let the user open a record's detail page, clear the history, export the grid or
 * open a file. ImageToExcelViewModel shows a modal dialog where one image file is picked and then
 * converted on a background task. Both view models raise ShowBusy before background work and lower
 * it inside the task once the work finishes.
 */
using GalaSoft.MvvmLight.Command;
using Telerik.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.Common;
using System.Windows.Controls;
using OFXSharp;
using Dalteren.transactions.UI.WinUI.Controls;
using System.IO;
using CommonServiceLocator;
using System.Windows.Media;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class HistoryPerDay
    {
        public DateTime Date { get; set; }
        public List<History> ActivitiesPerDay { get; set; }
    }

    /// <summary>
    /// Plain data holder with no behaviour in this file; its values are set by whatever code fills
    /// it.
    /// </summary>
    public class ChartBarValue
    {
        public string DateString { get; set; }
        public double Count { get; set; }
        public string Type { get; set; }
        public DateTime Date { get; set; }
        public Brush Color { get; set; }
    }

    public class DateData
    {
        public List<ChartBarValue> Data { get; set; }
    }

    public class HistoryViewModel : ViewModelBaseEx
    {
        #region Properties
        
        /// <summary>
        /// Holds the text "Enabled" or "Disabled" from VerifyLicence; the setter raises no change
        /// notification, so a later change is not announced to bindings.
        /// </summary>
        private string _allowClear;
        public string AllowClear
        {
            get { return _allowClear; }
            set { _allowClear = value;  }
        }

        /// <summary>
        /// The setter raises nothing itself; both loaders replace the collection, number every item
        /// and only then call RaisePropertyChanged.
        /// </summary>
        private ObservableCollection<History> _operationLog;
        public ObservableCollection<History> OperationLog
        {
            get { return _operationLog; }
            set { _operationLog = value;}
        }

        private ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
            private set { _deleteCommand = value; }
        }

        private ICommand _detailCommand;
        public ICommand DetailCommand
        {
            get { return _detailCommand; }
            private set { _detailCommand = value; }
        }

        private ICommand _downloadCommand;
        public ICommand DownloadCommand
        {
            get { return _downloadCommand; }
            private set { _downloadCommand = value; }
        }

        private ICommand _openfileCommand;
        public ICommand OpenFileCommand
        {
            get { return _openfileCommand; }
            private set { _openfileCommand = value; }
        }

        private ICommand _clearCommand;
        public ICommand ClearCommand
        {
            get { return _clearCommand; }
            private set { _clearCommand = value; }
        }
        #endregion

        #region Constructors
                
        public HistoryViewModel()
        {
            // Commands are assigned before loading starts, so they exist even while the background
            // load is still running; the licence check then runs on the constructor's thread
            // alongside that load.
            AssignCommands();
            LoadData();

            VerifyLicence();

        }

        /// <summary>
        /// Same setup as the default constructor, but only records started on the calendar day of
        /// the given date are shown.
        /// </summary>
        public HistoryViewModel(DateTime date)
        {
            AssignCommands();
            LoadFilteredData(date);
            VerifyLicence();
        }

        public void VerifyLicence()
        {
            // Any status other than Licensed, whatever it is, gives "Disabled".
            if (ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed)
            {
                AllowClear = "Enabled";
            }
            else
            {
                AllowClear = "Disabled";
            }
        }
        #endregion

        #region Methods

        private void AssignCommands()
        {
            DeleteCommand = new RelayCommand<History>(OnDelete);
            DetailCommand = new RelayCommand<History>(OnDetail);
            DownloadCommand = new RelayCommand<object>(OnDownloadCommand);
            OpenFileCommand = new RelayCommand<string>(OnOpenFileCommand);
            ClearCommand = new RelayCommand(OnClear);
        }

        /// <summary>
        /// Replaces OperationLog with every record from the history manager, newest StartTime
        /// first, and assigns serial numbers in that order: records started at 10:00, 9:00 and 8:00
        /// become 1, 2 and 3.
        /// </summary>
        private void LoadData()
        {
            ShowBusy = true;
            RunTaskInBackground(delegate
            {
                OperationLog = new ObservableCollection<History>(ServiceFactory.HistoryManager.GetAll().OrderByDescending(x => x.StartTime));
                int serialNo = 1;
                
                foreach (var item in OperationLog)
                {
                    item.SerialNO = serialNo++;
                    // Keeps the text after the last backslash, so "C:\data\in.xlsx" becomes
                    // "in.xlsx"; a path without a backslash is kept whole, and a null File leaves
                    // FileName null.
                    item.FileName = item.File?.Split('\\').Last();
                }

                RaisePropertyChanged(() => OperationLog);
                ShowBusy = false;

            });
        }

        private void LoadFilteredData(DateTime dateTime)
        {
            ShowBusy = true;
            RunTaskInBackground(delegate
            {
                // Both sides are cut to .Date, so the time of day is ignored: a record at 23:59 on
                // the chosen day matches, while one at 00:00 the next day does not.
                OperationLog = new ObservableCollection<History>(ServiceFactory.HistoryManager.GetAll().Where(history => history.StartTime.Date == dateTime.Date).OrderByDescending(x => x.StartTime));
                int serialNo = 1;
                
                foreach (var item in OperationLog)
                {                    
                    item.SerialNO = serialNo++;
                    item.FileName = item.File?.Split('\\').Last();
                }

                
                RaisePropertyChanged(() => OperationLog);
                ShowBusy = false;

            });
        }

        /// <summary>
        /// Picks a detail page by the record's action and licence. Each branch navigates first and
        /// then casts MainViewModel.SelectedViewModel, which relies on NavigateToPage having made
        /// that page's view model the selected one; an explicit cast to the wrong type throws
        /// InvalidCastException.
        /// </summary>
        private void OnDetail(History operationHistory)
        {
            // Action and licence must both match; a matching action whose licence check fails
            // falls through the later branches to the final else.
            if (HistoryAction.IMPORT == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                NavigateToPage(NavigationType.Import);
                var viewModel = (ImportViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                // ProcessedCount is set to TotalCount, so the rebuilt job reads as fully
                // processed; e.g. 50 total with 45 success and 5 errors gives 50 processed.
                ImportService.ImportJob jobProgress = new ImportService.ImportJob()
                    {
                        JobId = operationHistory.JobId,
                        TotalCount = operationHistory.TotalCount,
                        SuccessCount = operationHistory.SuccessCount,
                        ErrorCount = operationHistory.ErrorCount,
                        ProcessedCount = operationHistory.TotalCount,
                    };
                viewModel.FileImportGridManager.Job = jobProgress;
                viewModel.InitializeAll(operationHistory, 2);
            }
            else if (HistoryAction.UPSSTORE == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT))
            {
                NavigateToPage(NavigationType.UPSStore);
                var viewModel = (UPSStoreViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                ImportService.ImportJob jobProgress = new ImportService.ImportJob()
                {
                    JobId = operationHistory.JobId,
                    TotalCount = operationHistory.TotalCount,
                    SuccessCount = operationHistory.SuccessCount,
                    ErrorCount = operationHistory.ErrorCount,
                    ProcessedCount = operationHistory.TotalCount,
                };
                viewModel.FileImportGridManager.Job = jobProgress;
                viewModel.InitializeAll(operationHistory, 1);
            }
            else if (HistoryAction.DELETE == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.DELETE))
            {
                NavigateToPage(NavigationType.Delete);
                var selectedViewModel = (DeleteViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                // The record is passed on through UIManager.RunTaskInUIBackground rather than by a
                // direct call.
                UIManager.RunTaskInUIBackground(() => selectedViewModel.OnDeleteDetail(operationHistory));
            }
            else if (HistoryAction.MIGRATION == operationHistory.Action && ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT) && ExcelTransactionsLicenseManager.IsAllowed(JobType.EXPORT))
            {
                NavigateToPage(NavigationType.MigrationDesktop);
                var selectedViewModel = (MigrationViewModel)ServiceLocator.Current.GetInstance<MainViewModel>().SelectedViewModel;
                UIManager.RunTaskInUIBackground(() => selectedViewModel.OnDetail(operationHistory));
            }
            else
            {
             // Reached for an unmatched action or a failed licence check; it always checks the
             // IMPORT job type, whichever type actually failed.
             ExcelTransactionsLicenseManager.CheckLicense(JobType.IMPORT);
            }
        }

        private void OnClear()
        {
            
                // Runs on the caller's thread; LoadData then rebuilds the list in the background,
                // and it comes back empty unless new records were added in between.
                ServiceFactory.HistoryManager.ClearAll();
                LoadData();

                
            
        }

        private void OnDelete(History operationHistory)
        {
        }

        private void OnDownloadCommand(object controls)
        {
            // The command parameter must be a List<object> holding the grid at index 0; any other
            // parameter makes the "as" cast yield null and the indexing throws.
            RadGridView obj = (controls as List<object>)[0] as RadGridView;
            // Exports the grid as CSV, with null passed as the second argument.
            Download(obj, null, FileFormat.CSV);
        }

        private void OnOpenFileCommand(string filePath)
        {
            // Opens the path exactly as received from the binding.
            FileHelper.OpenFile(filePath);
        }

        public void ActionCancelled()
        {
            // Clears the busy flag for a flow that was stopped before its own work finished.
            ShowBusy = false;
        }

        #endregion
    }

    /// <summary>
    /// Dialog View Model for converting images to excel
    /// </summary>
    public class ImageToExcelViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Created once in the constructor and reused by every ShowDialog call.
        /// </summary>
        private RadWindow _dialog;
        private string m_imageFilePath;
        private ICommand m_browseCommand;
        private ICommand m_convertToExcelCommand;

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ImageToExcelViewModel() : base()
        {
            _dialog = new RadWindow()
            {
                ResizeMode = System.Windows.ResizeMode.NoResize
            };

            BrowseCommand = new RelayCommand(OnBrowseCommand);
            ConvertToExcelCommand = new RelayCommand(OnConvertToExcelCommand);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Selected Image file path
        /// </summary>
        public string ImageFilePath
        {
            get
            {
                return m_imageFilePath;
            }
            set
            {
                // Unlike the command properties, this goes through Set so the bound view is told
                // when the path changes.
                Set(() => ImageFilePath, ref m_imageFilePath, value);
            }
        }
        /// <summary>
        /// Command used to browse and select an image file path
        /// </summary>
        public ICommand BrowseCommand
        {
            get
            {
                return m_browseCommand;
            }
            set
            {
                m_browseCommand = value;
            }
        }
        /// <summary>
        /// Command used to Convert the image to an excel sheet
        /// </summary>
        public ICommand ConvertToExcelCommand
        {
            get
            {
                return m_convertToExcelCommand;
            }
            set
            {
                m_convertToExcelCommand = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Initializes UI and shows the dialog
        /// </summary>
        public override void ShowDialog()
        {
            // Each call builds a fresh control bound to this view model; the owner lets the window
            // centre over the main window, and ShowDialog blocks until the dialog closes.
            _dialog.Header = Properties.Resources.ConvertToExcel;
            _dialog.Owner = System.Windows.Application.Current.MainWindow;
            ImageToExcelControl control = new ImageToExcelControl();
            control.DataContext = this;
            _dialog.Content = control;
            _dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            _dialog.ShowDialog();
        }
        /// <summary>
        /// Opens a [[OpenFileDialog]] to select images
        /// </summary>
        private void OnBrowseCommand()
        {
            // Only one file can be selected, and the filter allows only the listed image
            // extensions.
            System.Windows.Forms.OpenFileDialog fileBrowse = new System.Windows.Forms.OpenFileDialog()
            {
                RestoreDirectory = true,
                ShowReadOnly = true,
                Multiselect = false,
                Filter = "Image Files (BMP, JPG, GIF, TIF, PNG, HEIC)|*.BMP;*.JPG;*.GIF;*.TIF;*.PNG;*.HEIC"
            };
            var fileDialogView = fileBrowse.ShowDialog();

            // The path changes only when the user confirms; cancelling keeps the earlier
            // selection.
            if (fileDialogView == System.Windows.Forms.DialogResult.OK
                && fileBrowse.FileNames.Count() > 0)
                ImageFilePath = fileBrowse.FileNames[0];
        }
        /// <summary>
        /// Converts the selected image iinto an excel sheet
        /// </summary>
        private void OnConvertToExcelCommand()
        {
            ShowBusy = true;
            RunTaskInBackground(delegate
            {
                // The field is passed as it stands, so a conversion started before any browse gets
                // whatever value it holds; ShowBusy is lowered only after ConvertImageToExcel
                // returns.
                ImageToExcel.ConvertImageToExcel(m_imageFilePath);
                ShowBusy = false;
            });
        }


        #endregion
    }
}
