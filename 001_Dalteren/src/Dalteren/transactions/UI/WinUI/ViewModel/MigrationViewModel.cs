/*
 * Runs a step-by-step migration wizard that exports the chosen accounting entities into a
 * migration folder and then imports the CSV files found there, tracking each entity's status for
 * the UI. Setting the migration option rebuilds the entity rows from fixed name lists and groups
 * them into filtered views by kind. The gates for step 1 and for starting the export follow the
 * dates, the option and the row selections. Export and import each run on a background task that
 * walks the selected rows in order, hands each row to a processor or importer along with one
 * shared AutoResetEvent, and checks a cancel flag before each row. Import writes a history job
 * before and after the run and disconnects the company when it ends.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using System.IO;
using System.Threading;
using System.Windows.Data;
using System.Windows;
using System.Threading.Tasks;

using CommonServiceLocator;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;

using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.Properties;

using QBService;

using Dalteren.PRIVERIO;
using Dalteren.Common;

using QBFC13Lib;

using DalteRen.ExternalStore.Executor;


namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Several members are protected virtual, so a subclass can replace the entity name lists, the
    /// step titles, the step-1 gate, the export routine and the choice of folder.
    /// </summary>
    public class MigrationViewModel : ViewModelBaseEx
    {
        #region Readonly Static Variable Declarations
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationViewModel));
        #endregion Readonly Static Variable Declarations

        #region Variable Declarations
        private String caption;
        /// <summary>
        /// Suffix appended to every detailed header built in UpdateMigrationEntities; the
        /// constructor loads it from resources before any view exists.
        /// </summary>
        protected virtual string Caption { get { return caption; } set { caption = value; } }

        /// <summary>
        /// Names used for the OpenBalance and TrialBalanceWithOpenTransactions options; each name
        /// becomes one selected row of kind OpenBalance.
        /// </summary>
        private List<String> openBalanceEntities;
        protected virtual List<String> OpenBalanceEntities { get { return openBalanceEntities; } set { openBalanceEntities = value; } }

        private List<String> openTransactionsListEntities;
        protected virtual List<String> OpenTransactionsListEntities { get { return openTransactionsListEntities; } set { openTransactionsListEntities = value; } }

        /// <summary>
        /// Transaction names paired with the list names for the open-transactions options; they get
        /// their own kind so they appear in a separate view.
        /// </summary>
        private List<String> openTransactionsTxnEntities;
        protected virtual List<String> OpenTransactionsTxnEntities { get { return openTransactionsTxnEntities; } set { openTransactionsTxnEntities = value; } }

        private List<String> allTransactionsListEntities;
        /// <summary>
        /// This list and the customer, vendor and other lists together make up the All Transactions
        /// option. A name found in two of them, such as DEPOSIT in the list and other groups,
        /// yields two rows of different kinds.
        /// </summary>
        protected virtual List<String> AllTransactionsListEntities { get { return allTransactionsListEntities; } set { allTransactionsListEntities = value; } }

        private List<String> allTransactionsCustomerEntities;
        protected virtual List<String> AllTransactionsCustomerEntities { get { return allTransactionsCustomerEntities; } set { allTransactionsCustomerEntities = value; } }

        private List<String> allTransactionsVendorEntities;
        protected virtual List<String> AllTransactionsVendorEntities { get { return allTransactionsVendorEntities; } set { allTransactionsVendorEntities = value; } }

        private List<String> allTransactionsOtherEntities;
        protected virtual List<String> AllTransactionsOtherEntities { get { return allTransactionsOtherEntities; } set { allTransactionsOtherEntities = value; } }

        /// <summary>
        /// Folder under the application path; SetMigrationFolder creates or picks the per-run
        /// folder inside it.
        /// </summary>
        private String migrationFolderParent;

        /// <summary>
        /// Zero-based index of the wizard page; OnDetail jumps straight to 4.
        /// </summary>
        private int m_currentPage;

        /// <summary>
        /// Compared against resource strings to choose the entity lists; null or empty keeps step 1
        /// disabled.
        /// </summary>
        protected String m_migrationOption;

        /// <summary>
        /// Both dates are needed to enable step 1, and the export task reads .Value on each, so
        /// both must be set before an export starts.
        /// </summary>
        protected DateTime? m_startDate;
        protected DateTime? m_endDate;

        private bool m_enableStep1;
        private bool m_enableStep3;
        private bool m_enableStartExport;

        protected String m_migrationFolder;

        /// <summary>
        /// Set by OnCancelExport, cleared at the start of each export, and read by the export task
        /// before each row.
        /// </summary>
        protected bool m_isExportCancelled;
        private bool m_isImportCancelled;

        private String m_company;
        private String m_fromCompany;

        private MigrationPreferencesViewModel m_preferencesViewModel;
        /// <summary>
        /// True for the OpenTransactions, TrialBalanceWithAllTransactions and AllTransactions
        /// options; copied into every ExportDetails.
        /// </summary>
        protected bool m_isTrialBalanceFromTheStart;

        /// <summary>
        /// Every row for the current option, all selected when created; the collection views filter
        /// this one list by kind.
        /// </summary>
        protected List<EntityDetail> m_migrationEntities;
        /// <summary>
        /// Rows actually being run: rebuilt by each export, reused by import, and replaced by the
        /// stored rows in OnDetail.
        /// </summary>
        protected ObservableCollection<EntityDetail> m_selectedMigrationEntities;
        private ObservableCollection<EntitiesView> m_collectionViews;

        /// <summary>
        /// Created non-signaled; the same instance is handed to every export processor and importer
        /// this view model creates.
        /// </summary>
        protected AutoResetEvent m_autoEvent;
        #endregion Variable Declarations

        #region Command Declarations
        public ICommand SelectEntityCommand { get; private set; }
        public ICommand StartExportCommand { get; private set; }
        public ICommand EndCurrentSessionCommand { get; private set; }
        public ICommand OpenQBConnectionCommand { get; private set; }
        public ICommand NewMigrationCommand { get; private set; }
        public ICommand CancelExportCommand { get; private set; }
        public ICommand CancelImportCommand { get; private set; }
        public ICommand DisconnectCompanyCommand { get; private set; }
        #endregion Command Declarations

        #region Property Declarations
        /// <summary>
        /// Filled by AddMigrationSteps; its positions match the page numbers used by CurrentPage.
        /// </summary>
        public ObservableCollection<string> Steps { get; private set; }

        public int CurrentPage
        {
            get
            {
                return m_currentPage;
            }
            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
                // from the old one.
                base.Set(() => CurrentPage, ref m_currentPage, value);
            }
        }

        public string MigrationOption
        {
            get
            {
                return m_migrationOption;
            }
            set
            {
                // The three calls after Set run even when the value is unchanged, so setting the
                // same option again still rebuilds the rows and resets every checkbox to selected.
                base.Set(() => MigrationOption, ref m_migrationOption, value);

                // Example: the OpenBalance option gives false, while AllTransactions gives true.
                m_isTrialBalanceFromTheStart = ((MigrationOption == Resources.MigrationStep1OpenTransactions) ||
                                                (MigrationOption == Resources.MigrationStep1TrialBalanceWithAllTransactions) ||
                                                (MigrationOption == Resources.MigrationStep1AllTransactions));

                // UpdateMigrationEntities ends by calling OnSelectEntity, so EnableStartExport
                // follows the new rows.
                UpdateMigrationEntities();
                UpdateEnableStep1();
            }
        }

        public ObservableCollection<EntityDetail> SelectedMigrationEntities
        {
            get
            {
                return m_selectedMigrationEntities;
            }
            set
            {
                base.Set(() => SelectedMigrationEntities, ref m_selectedMigrationEntities, value);
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return m_startDate;
            }
            set
            {
                base.Set(() => StartDate, ref m_startDate, value);
                // The step-1 gate is recomputed on every date change, including a change back to
                // null.
                UpdateEnableStep1();
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return m_endDate;
            }
            set
            {
                base.Set(() => EndDate, ref m_endDate, value);
                UpdateEnableStep1();
            }
        }

        public bool EnableStep1
        {
            get
            {
                return m_enableStep1;
            }
            set
            {
                base.Set(() => EnableStep1, ref m_enableStep1, value);
            }
        }

        /// <summary>
        /// Starts true and is set false by OnCancelExport; this class never sets it back to true.
        /// </summary>
        public bool EnableStep3
        {
            get
            {
                return m_enableStep3;
            }
            set
            {
                base.Set(() => EnableStep3, ref m_enableStep3, value);
            }
        }

        /// <summary>
        /// True when any row is selected; the constructor starts it true.
        /// </summary>
        public bool EnableStartExport
        {
            get
            {
                return m_enableStartExport;
            }
            set
            {
                base.Set(() => EnableStartExport, ref m_enableStartExport, value);
            }
        }

        /// <summary>
        /// One view per entity kind of the current option, cleared and refilled by
        /// UpdateMigrationEntities.
        /// </summary>
        public ObservableCollection<EntitiesView> CollectionViews
        {
            get
            {
                return m_collectionViews;
            }
            set
            {
                base.Set(() => CollectionViews, ref m_collectionViews, value);
            }
        }

        /// <summary>
        /// Filled by the session window callback and cleared to null by DisconnectCompany.
        /// </summary>
        public String Company
        {
            get
            {
                return m_company;
            }
            set
            {
                base.Set(() => Company, ref m_company, value);
            }
        }

        /// <summary>
        /// OnEndCurrentSession captures the name before disconnecting, so it still holds the name
        /// after Company is cleared.
        /// </summary>
        public String FromCompany
        {
            get
            {
                return m_fromCompany;
            }
            set
            {
                base.Set(() => FromCompany, ref m_fromCompany, value);
            }
        }

        /// <summary>
        /// OnEndCurrentSession replaces the backing field directly, so that replacement raises no
        /// change notice for this property.
        /// </summary>
        public MigrationPreferencesViewModel PreferencesViewModel
        {
            get
            {
                return m_preferencesViewModel;
            }
            set
            {
                base.Set(() => PreferencesViewModel, ref m_preferencesViewModel, value);
            }
        }
        #endregion Property Declarations

        #region Contructor
        /// <summary>
        /// The name lists are set up before anything reads them, the commands are wired next, and
        /// the connection request comes last, so a session window is requested as soon as the view
        /// model is built.
        /// </summary>
        public MigrationViewModel()
        {
            Caption = Properties.Resources.MigrationStep2SelectEntitiesCaption;

            OpenBalanceEntities = new List<String>()
            {
                "CLASS", 
                "CUSTOMER", 
                "DEPOSIT", 
                "ESTIMATE", 
                "INVENTORY ADJUSTMENT", 
                "INVENTORY ASSEMBLY", 
                "INVOICE", 
                "ITEM", 
                "JOURNAL", 
                "SALESRECEIPT", 
            };

            OpenTransactionsListEntities = new List<String>()
            {
                "CLASS", 
                "CUSTOMER", 
                "DEPOSIT", 
                "ESTIMATE", 
                "INVENTORY ADJUSTMENT", 
                "INVENTORY ASSEMBLY", 
                "INVOICE", 
                "ITEM", 
                "JOURNAL", 
                "SALESRECEIPT", 
            };

            OpenTransactionsTxnEntities = new List<String>()
            {
                "BILL", 
                "PURCHASEORDER", 
                "SALESORDER", 
                "VENDORCREDIT"
            };

            AllTransactionsListEntities = new List<String>()
            {
                "CLASS", 
                "CREDITCARDCREDIT", 
                "CUSTOMER", 
                "DEPOSIT", 
                "ESTIMATE", 
                "INVENTORY ADJUSTMENT", 
                "INVENTORY ASSEMBLY", 
                "INVOICE", 
                "ITEM", 
                "JOURNAL", 
                "SALESRECEIPT", 
            };

            AllTransactionsCustomerEntities = new List<string>()
            {
                "CREDITMEMO", 
                "ESTIMATE", 
                "INVOICE", 
                "RECEIVEPAYMENT", 
                "SALESORDER", 
                "SALESRECEIPT", 
                "STATEMENTCHARGE"
            };

            AllTransactionsVendorEntities = new List<string>()
            {
                "BILL", 
                "BILLPAYMENTITEM", 
                "PURCHASEORDER", 
                "VENDORCREDIT"
            };

            AllTransactionsOtherEntities = new List<String>() 
            {
                "CHECK", 
                "CREDITCARDCHARGE", 
                "DEPOSIT", 
                "JOURNAL", 
                "TRANSFER", 
            };

            // No separator is inserted, so AppPath must end with one for Migration to become a
            // subfolder of the application folder.
            String migrationFolder = String.Concat(ServiceFactory.AppPath, "Migration");
            migrationFolderParent = migrationFolder;

            // The backing fields are written directly because nothing is bound to the view model
            // yet.
            m_enableStep3 = true;
            m_enableStartExport = true;

            m_migrationEntities = new List<EntityDetail>();
            m_selectedMigrationEntities = new ObservableCollection<EntityDetail>();
            m_collectionViews = new ObservableCollection<EntitiesView>();

            m_autoEvent = new AutoResetEvent(false);

            Steps = new ObservableCollection<string>();

            AddMigrationSteps();

            SelectEntityCommand = new RelayCommand(OnSelectEntity);
            StartExportCommand = new RelayCommand(OnStartExport);
            EndCurrentSessionCommand = new RelayCommand(OnEndCurrentSession);
            OpenQBConnectionCommand = new RelayCommand(OnOpenQBConnection);
            NewMigrationCommand = new RelayCommand(OnNewMigration);
            CancelExportCommand = new RelayCommand(OnCancelExport);
            CancelImportCommand = new RelayCommand(OnCancelImport);
            DisconnectCompanyCommand = new RelayCommand(OnDisconnectCompany);

            // Requests a session right away; Company is filled only if the callback runs.
            OnOpenQBConnection();
        }
        #endregion Constructor

        #region Protected Methods
        /// <summary>
        /// Five titles for the five pages, indices 0 to 4.
        /// </summary>
        protected virtual void AddMigrationSteps()
        {
            Steps.Add(Resources.MigrationStep1Title);
            Steps.Add(Resources.MigrationStep2Title);
            Steps.Add(Resources.MigrationStep3Title);
            Steps.Add(Resources.MigrationStep4Title);
            Steps.Add(Resources.MigrationStep5Title);
        }

        /// <summary>
        /// Clears both the rows and the views, then rebuilds them for the current option. An option
        /// that matches none of the branches, including null, leaves both empty, and OnSelectEntity
        /// then disables the export. Example: OpenBalance yields 10 rows and one view.
        /// </summary>
        private void UpdateMigrationEntities()
        {
            m_migrationEntities.Clear();
            m_collectionViews.Clear();

            // The open-balance and trial-balance-with-open-transactions options share one list and
            // one kind.
            if ((MigrationOption == Resources.MigrationStep1OpenBalance) || (MigrationOption == Resources.MigrationStep1TrialBalanceWithOpenTransactions))
            {
                AddEntities(OpenBalanceEntities, EntityKind.OpenBalance);
                AddCollectionView(EntityKind.OpenBalance, "Item", String.Concat(" for Open Balance", Caption));
            }
            else if ((MigrationOption == Resources.MigrationStep1OpenTransactions) || (MigrationOption == Resources.MigrationStep1TrialBalanceWithAllTransactions))
            {
                AddEntities(OpenTransactionsListEntities, EntityKind.OpenTransactionList);
                AddEntities(OpenTransactionsTxnEntities, EntityKind.OpenTransactionTxn);
                AddCollectionView(EntityKind.OpenTransactionList, "Lists", String.Concat(" for Open Transactions", Caption));
                AddCollectionView(EntityKind.OpenTransactionTxn, "Transactions", String.Concat(" for Open Transactions", Caption));
            }
            else if (MigrationOption == Resources.MigrationStep1AllTransactions)
            {
                AddEntities(AllTransactionsListEntities, EntityKind.AllListTransaction);
                AddEntities(AllTransactionsCustomerEntities, EntityKind.AllCustomerTransaction);
                AddEntities(AllTransactionsVendorEntities, EntityKind.AllVendorTransaction);
                AddEntities(AllTransactionsOtherEntities, EntityKind.AllOtherTransaction);
                AddCollectionView(EntityKind.AllListTransaction, "Lists", String.Concat(" for All Transactions", Caption));
                AddCollectionView(EntityKind.AllCustomerTransaction, "Customer Transactions", String.Concat(" for All Transactions", Caption));
                AddCollectionView(EntityKind.AllVendorTransaction, "Vendor Transactions", String.Concat(" for All Transactions", Caption));
                AddCollectionView(EntityKind.AllOtherTransaction, "Item", String.Concat(" for All Transactions", Caption));
            }

            // New rows all start selected, so the export becomes enabled whenever the option
            // produced any rows.
            OnSelectEntity();
        }

        /// <summary>
        /// Each name becomes a new selected row tagged with the given kind; names repeated across
        /// calls stay as separate rows.
        /// </summary>
        private void AddEntities(List<String> entities, EntityKind entityKind)
        {
            entities.ForEach(x => 
            {
                m_migrationEntities.Add(new EntityDetail() 
                { 
                    Name = x, 
                    IsSelected = true, 
                    EntityKind = entityKind
                });
            });
        }

        private void AddCollectionView(EntityKind entityKind, String header, String detailedHeader)
        {
            // All views wrap the same list, and each filters it by kind, so a checkbox change in
            // any view updates the shared EntityDetail that the export reads. The rows are added
            // before the views are built because a plain List raises no change notices.
            CollectionViewSource collectionViewSource =
                new CollectionViewSource 
                {
                    Source = m_migrationEntities
                };

            ICollectionView collectionView = collectionViewSource.View;

            // The cast holds here because every item in the list is an EntityDetail.
            collectionView.Filter = x => ((x as EntityDetail).EntityKind == entityKind);

            m_collectionViews.Add(new EntitiesView(collectionView, header, detailedHeader));
        }

        protected virtual void UpdateEnableStep1()
        {
            // Example: option set, start date set and end date null gives false.
            EnableStep1 = (String.IsNullOrEmpty(MigrationOption) == false) && m_startDate.HasValue && m_endDate.HasValue;
        }

        private void OnSelectEntity()
        {
            // Checks rows of every kind, not just those in one view.
            EnableStartExport = m_migrationEntities.Any(x => x.IsSelected);
        }

        protected virtual void OnStartExport()
        {
            // The folder is chosen and emptied first, then export writes into it, and
            // StartMigration later reads *.csv from the same m_migrationFolder.
            SetMigrationFolder();
            m_isExportCancelled = false;

            // A HACK IS USED HERE
            // Sometimes invisible rows without any values are appearing at the end of the export file - 07/12/2012
            // This hack will enable removal of all rows with no selected entity value
            m_selectedMigrationEntities.Clear();
            // Numbers only the selected rows, from 1, in list order: with A selected, B not and C
            // selected, A gets 1 and C gets 2. The task uses the number to scroll the grid.
            int rowRumber = 1;
            // Iterates over a copy of the list while m_selectedMigrationEntities is refilled.
            m_migrationEntities.ToList().ForEach(x =>
            {
                if (x.IsSelected)
                {
                    x.RowNumber = rowRumber++;
                    x.Status = "Waiting";
                    m_selectedMigrationEntities.Add(x);
                }
            });

            // The command returns at once; the rows are exported one after another on the
            // background task.
            Task.Factory.StartNew(() =>
            {
                m_selectedMigrationEntities.ToList().ForEach(x =>
                {
                    OnUpdateVerticalScroll(x.RowNumber);

                    // IsProcessed is three-state: null while a row runs, true when it is done, and
                    // false while it waits, as StartMigration sets it.
                    x.IsProcessed = null;
                    x.StartedAt = DateTime.Now.ToString("o");
                    // Cancellation is checked once per row, so the current row finishes. Later
                    // rows get the cancelled status but are still marked processed with
                    // timestamps.
                    if (m_isExportCancelled == false)
                    {
                        x.Status = Properties.Resources.MigrationExportProcessing;

                        ExportDetails exportDetails = new ExportDetails
                        {
                            EntityDetail = x,
                            StartDate = m_startDate.Value,
                            EndDate = m_endDate.Value,
                            MigrationFolder = m_migrationFolder,
                            AutoEvent = m_autoEvent,
                            IsTrialBalanceFromTheStart = m_isTrialBalanceFromTheStart
                        };

                        // The entity name is passed to Constants.ConvertToEntity (the wiki names) as it appears
                        // in the entity lists above. The same conversion is used on import to find
                        // the matching file.
                        MigrationProcessor.MigrationProcessor migrationProcessor = MigrationProcessorFactory.GetMigrationProcessor(Helpers.Constants.ConvertToEntity(x.Name), exportDetails);
                        // Process runs to completion on this task before RowCount is read for the
                        // status.
                        migrationProcessor.Process();

                        x.Status = String.Format(Resources.MigrationExportRowCount, migrationProcessor.RowCount);
                    }
                    else
                    {
                        x.Status = Resources.MigrationCancelled;
                    }
                    x.IsProcessed = true;
                    x.CompletedAt = DateTime.Now.ToString("o");
                });
            });
        }

        /// <summary>
        /// Public entry for the import step. It reuses the rows of the last export or of OnDetail,
        /// resets them to waiting, then imports them on a background task.
        /// </summary>
        public void StartMigration()
        {
            m_isImportCancelled = false;
            // Renumbers from 1 because rows loaded by OnDetail may carry other numbers.
            int rowRumber = 1;
            m_selectedMigrationEntities.ToList().ForEach(x =>
            {
                x.RowNumber = rowRumber++;
                x.Status = "Waiting";
                x.StartedAt = null;
                x.CompletedAt = null;
                x.IsProcessed = false;
            });

            Task.Factory.StartNew(() =>
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(m_migrationFolder);
                // m_migrationFolder must name an existing folder, normally the one chosen by the
                // last export. The CSV files are listed once, before any import.
                FileInfo[] files = directoryInfo.GetFiles("*.csv");

                // Success counts rows whose file was found, whatever their row errors; error
                // counts only cancelled rows; a missing file adds to neither. Example: three rows,
                // files for the first two, and a cancel before the third gives 2 and 1.
                int migrationSuccessCount = 0;
                int migrationErrorCount = 0;

                // The job and its rows, all still waiting, are stored before any import starts.
                History history = AddHistory();

                m_selectedMigrationEntities.ToList().ForEach(x =>
                {
                    OnUpdateVerticalScroll(x.RowNumber);

                    x.IsProcessed = null;
                    x.StartedAt = DateTime.Now.ToString("o");
                    if (m_isImportCancelled == false)
                    {
                        x.Status = "Importing";

                        // Removes the " (In-processing)" suffix so the name converts to the same
                        // entity type as at export. A file matches when its base name equals that
                        // type's ToString text, compared case-sensitively, and the first match
                        // wins.
                        String name = x.Name.Replace(" (In-processing)", String.Empty).Trim();
                        EntityType entityType = Helpers.Constants.ConvertToEntity(name);
                        FileInfo file = files.Where(f => Path.GetFileNameWithoutExtension(f.Name) == entityType.ToString()).FirstOrDefault();

                        int successCount = 0;
                        if (file != null)
                        {
                            // The importer gets the cleaned name, the shared event and the file.
                            // ImportEntity finishes before the counts are read.
                            Import import = new Import(name, m_autoEvent, file);
                            import.ImportEntity();

                            successCount = (import == null) ? 0 : import.SuccessCount;
                            x.ImportErrorCount = (import == null) ? 0 : import.ErrorCount;

                            // Only the success count reaches the status text; the error count is
                            // kept on the row as ImportErrorCount.
                            x.Status = string.Format("{0} rows imported", successCount);

                            migrationSuccessCount++;
                        }
                        else
                        {
                            x.Status = "Migration file does not exist";
                        }
                    }
                    else
                    {
                        x.Status = Resources.MigrationCancelled;
                        migrationErrorCount++;
                    }

                    x.IsProcessed = true;
                    x.CompletedAt = DateTime.Now.ToString("o");
                });

                // ABORTED depends on the flag after the loop, so a cancel that arrives after the
                // last row still marks the job aborted.
                UpdateHistory(history, (m_isImportCancelled ? JobStatus.ABORTED : JobStatus.COMPLETED), migrationSuccessCount, migrationErrorCount);

                // Every import run ends by closing the connection, so the next one needs a new
                // session.
                DisconnectCompany();
            });
        }

        /// <summary>
        /// Creates a STARTED job record, then stores the current rows under its JobId, the key that
        /// UpdateHistory and OnDetail use.
        /// </summary>
        private History AddHistory()
        {
            History history = new History();
            history.JobStatus = JobStatus.STARTED.ToString();
            history.Action = HistoryAction.MIGRATION;
            history.StartTime = DateTime.Now;
            history.Entity = QBFCEntityConstants.Blank;
            history.JobId = DateTime.Now.ToString(ConstantInfo.HISTORY_JOBID_FORMAT);

            ServiceFactory.HistoryManager.Create(history);

            List<EntityDetail> entityDetails = new List<EntityDetail>();
            // Passes a new List holding the current rows rather than the observable collection
            // itself.
            entityDetails.AddRange(m_selectedMigrationEntities);
            ServiceFactory.HistoryManager.CreateData(history.JobId, entityDetails);

            return history;
        }

        /// <summary>
        /// Fills in the end time, counts and status, then stores the rows again under the same
        /// JobId so their final statuses are recorded.
        /// </summary>
        private void UpdateHistory(History history, JobStatus jobStatus, int successCount, int errorCount)
        {
            history.EndTime = DateTime.Now;
            history.SuccessCount = successCount;
            history.ErrorCount = errorCount;
            history.JobStatus = jobStatus.ToString();

            ServiceFactory.HistoryManager.Update(history);

            List<EntityDetail> entityDetails = new List<EntityDetail>();
            entityDetails.AddRange(m_selectedMigrationEntities);
            ServiceFactory.HistoryManager.CreateData(history.JobId, entityDetails);
        }

        private void OnEndCurrentSession()
        {
            // Written to the field directly, so no PreferencesViewModel change notice is raised.
            m_preferencesViewModel = new MigrationPreferencesViewModel();

            // The ?. operator yields null when no company is connected.
            FromCompany = StaticDataProvider.Instance.CurrentCompany?.CompanyName;

            DisconnectCompany();
        }

        /// <summary>
        /// Closes the session, clears the company in StaticDataProvider and in Company, and resets
        /// the title. It is called from commands and from the import task.
        /// </summary>
        private void DisconnectCompany()
        {
            QBSessionManager.CloseQBConnection();

            StaticDataProvider.Instance.CurrentCompany = null;
            Company = null;

            MainViewModel mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainViewModel.SetAppTitle(null);
        }

        private void OnOpenQBConnection()
        {
            // The callback copies the connected company's name into Company and refreshes the
            // title; RequestSessionWindow decides whether and when it runs.
            RequestSessionWindow(true, () => 
            {
                Company = StaticDataProvider.Instance.CurrentCompany?.CompanyName;

                MainViewModel mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                mainViewModel.SetAppTitle(null);
            });
        }

        private void OnDisconnectCompany()
        {
            DisconnectCompany();
        }

        private void OnNewMigration()
        {
            // Both cancel flags are set here and reset when the next export or import starts. Any
            // export or import task still running stops at its next entity.
            OnCancelExport();
            OnCancelImport();

            // Navigates only after both flags are set, so any running task sees the cancel before
            // the page changes.
            NavigateToPage(NavigationType.MigrationDesktop);
        }

        protected void OnCancelExport()
        {
            // Disables step 3 as well as flagging the running export.
            EnableStep3 = false;
            m_isExportCancelled = true;
        }

        private void OnCancelImport()
        {
            m_isImportCancelled = true;
        }

        /// <summary>
        /// If the parent has fewer than 3 subfolders, a folder named by weekday, month, day and
        /// year is used, and an existing one with that name is reused. Otherwise the oldest entry
        /// by LastWriteTime is reused; this can be a file or a folder in the parent. All files in
        /// the chosen folder are then deleted. If any step throws, the method returns quietly and
        /// m_migrationFolder keeps its earlier value.
        /// </summary>
        protected virtual void SetMigrationFolder()
        {
            try
            {
                if (Directory.Exists(migrationFolderParent) == false)
                {
                    Directory.CreateDirectory(migrationFolderParent);
                }

                if (Directory.GetDirectories(migrationFolderParent).Length < 3)
                {
                    // The name uses the current culture's day and month names.
                    m_migrationFolder = Path.Combine(migrationFolderParent, DateTime.Now.ToString("ddd MMM dd yyyy"));
                }
                else
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(migrationFolderParent);
                    FileSystemInfo fileInfo = directoryInfo.GetFileSystemInfos().OrderBy(fi => fi.LastWriteTime).First();
                    m_migrationFolder = fileInfo.FullName;
                }

                if (Directory.Exists(m_migrationFolder) == false)
                {
                    Directory.CreateDirectory(m_migrationFolder);
                }

                DirectoryInfo deleteDirectoryInfo = new DirectoryInfo(m_migrationFolder);

                // Only top-level files are deleted; any subfolders stay.
                foreach (FileInfo file in deleteDirectoryInfo.GetFiles())
                {
                    file.Delete();
                }
            }
            catch
            { }
        }
        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Shows the rows stored for a past job on the last page. If no data is stored, the
        /// collection is left empty.
        /// </summary>
        public void OnDetail(History history)
        {
            // Page 4 is the fifth step, with pages counted from 0. The collection is cleared
            // before the stored entities are added, so only the rows of this record are shown.
            CurrentPage = 4;

            List<EntityDetail> entityDetails = null;
            object entitiesData = ServiceFactory.HistoryManager.GetHistoryData(history.JobId);
            if (entitiesData != null)
            {
                // The stored data must be an enumerable of EntityDetail for the cast to succeed.
                entityDetails = (entitiesData as IEnumerable).Cast<EntityDetail>().ToList();
            }

            m_selectedMigrationEntities.Clear();
            if (entityDetails != null)
            {
                entityDetails.ForEach(x =>
                {
                    m_selectedMigrationEntities.Add(x);
                });
            }
        }
        #endregion Public Methods
    }
}
