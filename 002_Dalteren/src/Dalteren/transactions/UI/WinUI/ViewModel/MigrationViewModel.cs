/*
 * Drives a multi-step migration wizard. Setting MigrationOption rebuilds m_migrationEntities from
 * the fixed key lists and splits them into one filtered view per EntityKind, and toggling rows
 * decides whether export may start. OnStartExport numbers the selected rows, copies them into
 * m_selectedMigrationEntities and exports each one on a background task into a working folder
 * chosen by SetMigrationFolder. StartMigration then imports the files of that folder for the same
 * rows, records a History entry before and after the run, and disconnects the company. Both runs
 * share m_autoEvent and are stopped between rows by the cancel flags, and OnDetail reloads the
 * rows of a stored History record.
 */
using CsvHelper;
using CommonServiceLocator;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using Dalteren.transactions.UI.WinUI.StaticData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class MigrationViewModel : ViewModelBaseEx
    {
        #region Member Declaration
        /// <summary>
        /// Appended to the end of each detailed header that UpdateMigrationEntities passes to
        /// AddCollectionView.
        /// </summary>
        protected virtual string Caption { get; set; } = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156282);

        /// <summary>
        /// Entity names offered for the two open-balance options, 14 keys. Each becomes an
        /// EntityDetail of kind OpenBalance.
        /// </summary>
        protected virtual List<string> OpenBalanceEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(22772),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(23794),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(59026),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(76986),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156302),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156334),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156366),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156410),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156440),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156468),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(24658),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156496),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156528),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156554)
        };

        /// <summary>
        /// Same keys as OpenBalanceEntities minus its last one, which opens
        /// OpenTransactionsTxnEntities instead. The two lists end up in separate views.
        /// </summary>
        protected virtual List<string> OpenTransactionsListEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(22772),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(23794),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(59026),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(76986),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156302),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156334),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156366),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156410),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156440),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156468),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(24658),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156496),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156528)
        };

        /// <summary>
        /// Transaction entities for the open-transaction options, shown in their own view of kind
        /// OpenTransactionTxn.
        /// </summary>
        protected virtual List<string> OpenTransactionsTxnEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156554),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58588),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58640),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156584)
        };

        /// <summary>
        /// List entities for the all-transactions option, 16 keys. It shares most keys with
        /// OpenTransactionsListEntities, but its second key differs, and that list's second key
        /// reappears here as the last one.
        /// </summary>
        protected virtual List<string> AllTransactionsListEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(22772),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(24904),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(59026),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(76986),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156302),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156334),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156366),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156410),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156440),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156468),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(24658),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156496),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156528),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156626),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156650),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(23794)
        };

        /// <summary>
        /// Customer-side transactions for the all-transactions option. Its first two keys also
        /// occur in OpenTransactionsTxnEntities.
        /// </summary>
        protected virtual List<string> AllTransactionsCustomerEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156554),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58588),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156676),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156702),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156722),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156758),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156788),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58684)
        };

        /// <summary>
        /// Vendor-side transactions for the all-transactions option.
        /// </summary>
        protected virtual List<string> AllTransactionsVendorEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156814),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156846),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58640),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156874),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58934),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156902),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156942),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(156982)
        };

        /// <summary>
        /// Remaining transactions for the all-transactions option. They get the same header keys as
        /// the open-balance view.
        /// </summary>
        protected virtual List<string> AllTransactionsOtherEntities { get; set; } = new List<string>
        {
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(64802),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157012),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157042),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157086),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157126),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157146),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157180),
            j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157210)
        };

        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationViewModel));
        /// <summary>
        /// Parent of all working folders, under the application path; SetMigrationFolder picks or
        /// creates a child folder here.
        /// </summary>
        private string m_migrationFolderParent = string.Concat(ServiceFactory.AppPath, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157242));

        private int m_currentPage;
        protected string m_migrationOption;
        protected DateTime? m_startDate;
        protected DateTime? m_endDate;
        private bool m_enableStep1;
        /// <summary>
        /// Starts true and is only set false by OnCancelExport in this class.
        /// </summary>
        private bool m_enableStep3 = true;
        private bool m_enableStartExport = true;
        protected string m_migrationFolder;
        /// <summary>
        /// Read by the export task before each row, so a cancel lets the row in progress finish and
        /// marks only later rows.
        /// </summary>
        protected bool m_isExportCancelled;
        private bool m_isImportCancelled;
        private string m_company;
        private string m_fromCompany;
        private MigrationPreferencesViewModel m_preferencesViewModel;
        protected bool m_isTrialBalanceFromTheStart;
        /// <summary>
        /// Master list of every row for the current option. The views in m_collectionViews filter
        /// this one list, so a row's IsSelected flag is the same object seen by OnSelectEntity and
        /// OnStartExport.
        /// </summary>
        protected List<EntityDetail> m_migrationEntities = new List<EntityDetail>();
        /// <summary>
        /// Rows chosen for the current run: filled by OnStartExport, renumbered by StartMigration,
        /// and replaced by OnDetail.
        /// </summary>
        protected ObservableCollection<EntityDetail> m_selectedMigrationEntities = new ObservableCollection<EntityDetail>();
		private ObservableCollection<EntitiesView> m_collectionViews = new ObservableCollection<EntitiesView>();
        /// <summary>
        /// Created unsignaled and handed to every export processor and every Import, so all runs of
        /// this view model share one event.
        /// </summary>
        protected AutoResetEvent m_autoEvent = new AutoResetEvent(false);

		#endregion

		#region Constructor
		/// <summary>
		/// Commands are created before OnOpenQBConnection runs, so the session window is requested
		/// as soon as the view model is built.
		/// </summary>
		public MigrationViewModel()
		{
			Steps = new ObservableCollection<string>();
			AddMigrationSteps();
			
			SelectEntityCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnSelectEntity);
			StartExportCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnStartExport);
			EndCurrentSessionCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnEndCurrentSession);
			OpenQBConnectionCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnOpenQBConnection);
			NewMigrationCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnNewMigration);
			CancelExportCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnCancelExport);
			CancelImportCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnCancelImport);
			DisconnectCompanyCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OnDisconnectCompany);
			

			OnOpenQBConnection();
		}
		#endregion

		#region Command Properties
		public ICommand SelectEntityCommand { get; private set; }

        public ICommand StartExportCommand { get; private set; }

        public ICommand EndCurrentSessionCommand { get; private set; }

        public ICommand OpenQBConnectionCommand { get; private set; }

        public ICommand NewMigrationCommand { get; private set; }

        public ICommand CancelExportCommand { get; private set; }

        public ICommand CancelImportCommand { get; private set; }

        public ICommand DisconnectCompanyCommand { get; private set; }
        #endregion

        #region Binding Properties
        public ObservableCollection<string> Steps { get; private set; }
        public int CurrentPage
		{
			get { return m_currentPage; }
			set { Set(() => CurrentPage, ref m_currentPage, value); }
		}

		/// <summary>
		/// The setter reacts in a set order: store the value, derive the trial-balance flag,
		/// rebuild the entities (which also refreshes EnableStartExport), then refresh EnableStep1.
		/// </summary>
		public string MigrationOption
        {
            get { return m_migrationOption; }
            set
            {
                Set(() => MigrationOption, ref m_migrationOption, value);
                // True for the two option values that pick the open-transaction lists and for the
                // all-transactions value. The open-balance options leave it false, and the flag
                // travels to each export in ExportDetails.
                m_isTrialBalanceFromTheStart = m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157268) || m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157306) || m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(152672);

				UpdateMigrationEntities();
                UpdateEnableStep1();
            }
        }

		public ObservableCollection<EntityDetail> SelectedMigrationEntities
		{
			get { return m_selectedMigrationEntities; }
			set { Set(() => SelectedMigrationEntities, ref m_selectedMigrationEntities, value); }
		}

		public DateTime? StartDate
        {
            get { return m_startDate; }
            set
            {
                Set(() => StartDate, ref m_startDate, value);
                UpdateEnableStep1();
            }
        }

        public DateTime? EndDate
        {
            get { return m_endDate; }
            set
            {
                Set(() => EndDate, ref m_endDate, value);
                UpdateEnableStep1();
            }
        }

        public bool EnableStep1
        {
            get { return m_enableStep1; }
            set { Set(() => EnableStep1, ref m_enableStep1, value); }
        }

        public bool EnableStep3
        {
            get { return m_enableStep3; }
            set { Set(() => EnableStep3, ref m_enableStep3, value); }
        }

        public bool EnableStartExport
        {
            get { return m_enableStartExport; }
            set { Set(() => EnableStartExport, ref m_enableStartExport, value); }
        }

        public ObservableCollection<EntitiesView> CollectionViews
        {
            get { return m_collectionViews; }
            set { Set(() => CollectionViews, ref m_collectionViews, value); }
        }

        public string Company
		{
			get { return m_company; }
			set { Set(() => Company, ref m_company, value); }
		}

		public string FromCompany
		{
			get { return m_fromCompany; }
			set { Set(() => FromCompany, ref m_fromCompany, value); }
		}

		public MigrationPreferencesViewModel PreferencesViewModel
		{
			get { return m_preferencesViewModel; }
			set { Set(() => PreferencesViewModel, ref m_preferencesViewModel, value); }
		}

        #endregion

        #region Protected Methods
        /// <summary>
        /// Fills Steps with five titles in wizard order; it is virtual, so a subclass can supply
        /// its own step list.
        /// </summary>
        protected virtual void AddMigrationSteps()
		{
			Steps.Add(Resources.MigrationStep1Title);
			Steps.Add(Resources.MigrationStep2Title);
			Steps.Add(Resources.MigrationStep3Title);
			Steps.Add(Resources.MigrationStep4Title);
			Steps.Add(Resources.MigrationStep5Title);
		}
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds rows and views from scratch for the current option. For example, the
        /// all-transactions value adds 16+8+8+8 = 40 rows in four views, all selected. An option
        /// value matching no branch leaves both collections empty, and OnSelectEntity then sets
        /// EnableStartExport to false.
        /// </summary>
        private void UpdateMigrationEntities()
        {
            m_migrationEntities.Clear();
            m_collectionViews.Clear();

            if (m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58554) || m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157376))
            {
                AddEntities(OpenBalanceEntities, EntityKind.OpenBalance);
                AddCollectionView(EntityKind.OpenBalance, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157426), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157444) + Caption);
            }
            else if (m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157268) || m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157306))
            {
                // Both open-transaction options give two views over one list: list entities first,
                // then transaction entities.
                AddEntities(OpenTransactionsListEntities, EntityKind.OpenTransactionList);
                AddEntities(OpenTransactionsTxnEntities, EntityKind.OpenTransactionTxn);
                AddCollectionView(EntityKind.OpenTransactionList, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157500), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157514) + Caption);
                AddCollectionView(EntityKind.OpenTransactionTxn, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157566), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157594) + Caption);
            }
            else if (m_migrationOption == j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(152672))
            {
                // The first view reuses the open-transaction list headers, and the last one reuses
                // the open-balance headers.
                AddEntities(AllTransactionsListEntities, EntityKind.AllListTransaction);
                AddEntities(AllTransactionsCustomerEntities, EntityKind.AllCustomerTransaction);
                AddEntities(AllTransactionsVendorEntities, EntityKind.AllVendorTransaction);
                AddEntities(AllTransactionsOtherEntities, EntityKind.AllOtherTransaction);
                AddCollectionView(EntityKind.AllListTransaction, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157500), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157514) + Caption);
                AddCollectionView(EntityKind.AllCustomerTransaction, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157660), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157674) + Caption);
                AddCollectionView(EntityKind.AllVendorTransaction, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157726), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157746) + Caption);
                AddCollectionView(EntityKind.AllOtherTransaction, j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157426), j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157444) + Caption);
            }

            // Every new row starts selected, so any non-empty option enables Start Export here.
            OnSelectEntity();
        }

        /// <summary>
        /// Each name turns into one row with IsSelected true and the given kind. Names repeated
        /// across lists for one option would produce duplicate rows.
        /// </summary>
        private void AddEntities(List<string> entities, EntityKind entityKind)
        {
            entities.ForEach(x =>
            {
                m_migrationEntities.Add(new EntityDetail
                {
                    Name = x,
                    IsSelected = true,
                    EntityKind = entityKind,
                });
            });
        }

        /// <summary>
        /// Views are built after the AddEntities calls, so each filter sees the list already
        /// filled.
        /// </summary>
        private void AddCollectionView(EntityKind entityKind, string header, string detailedHeader)
        {
			ICollectionView view = new CollectionViewSource { Source = m_migrationEntities }.View;
            // The lambda captures entityKind, so each view keeps only the rows of its own kind
            // even though all views share one source list.
            view.Filter = (x) => ((EntityDetail)x).EntityKind == entityKind;
            m_collectionViews.Add(new EntitiesView(view, header, detailedHeader));
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Needs a non-empty option and both dates; the order of the two dates is not checked here.
        /// </summary>
        protected virtual void UpdateEnableStep1() => EnableStep1 = !string.IsNullOrEmpty(m_migrationOption) && m_startDate.HasValue && m_endDate.HasValue;
        #endregion

        #region Command Methods
        /// <summary>
        /// Bound to row toggles: Start Export stays enabled while at least one row of the master
        /// list is selected, and is false for an empty list.
        /// </summary>
        private void OnSelectEntity() => EnableStartExport = m_migrationEntities.Any(x => x.IsSelected);

		/// <summary>
		/// Expects StartDate and EndDate to hold values, since the task reads .Value on both, which
		/// throws InvalidOperationException on null. The folder is set and cleared before any row
		/// is exported.
		/// </summary>
		protected virtual void OnStartExport()
		{
			SetMigrationFolder();
			m_isExportCancelled = false;
			m_selectedMigrationEntities.Clear();

			// Only selected rows are numbered, in list order: with rows A, B, C where only A and C
			// are selected, A gets 1 and C gets 2.
			int rowRumber = 1;
			m_migrationEntities.ToList().ForEach(x =>
			{
				if (x.IsSelected)
				{
					x.RowNumber = rowRumber++;
					x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174558);

					m_selectedMigrationEntities.Add(x);
				}
			});

			// The export loop runs on a background task, so this method returns right after
			// queuing the rows.
			Task.Factory.StartNew(() =>
			{
				m_selectedMigrationEntities.ToList().ForEach(x =>
				{
                    // IsProcessed null marks the row as running; it goes to true in every case
                    // once the row ends, cancelled or not.
                    OnUpdateVerticalScroll(x.RowNumber);

                    x.IsProcessed = null;
					x.StartedAt = DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174584));

					// The cancel flag is checked once per row, before its processor is built.
					if (!m_isExportCancelled)
					{
						x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174626);

						ExportDetails exportDetails = new ExportDetails
						{
							EntityDetail = x,
							StartDate = m_startDate.Value,
							EndDate = m_endDate.Value,
							MigrationFolder = m_migrationFolder,
							AutoEvent = m_autoEvent,
							IsTrialBalanceFromTheStart = m_isTrialBalanceFromTheStart
						};

						// The row name is turned into an EntityType to pick the processor. Process
						// runs synchronously on this task, so rows are exported one after another.
						MigrationProcessor.MigrationProcessor migrationProcessor = MigrationProcessorFactory.GetMigrationProcessor(DalteRen.ExternalStore.Executor.ESConstants.ConvertToEntity(x.Name), exportDetails);
						migrationProcessor.Process();

						// The formatted status carries the processor's RowCount after Process
						// returns.
						x.Status = string.Format(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174648), migrationProcessor.RowCount);
					}
					else x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(129760);

					x.IsProcessed = true;
					x.CompletedAt = DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174584));
				});
			});
		}

		/// <summary>
		/// Reuses m_selectedMigrationEntities and m_migrationFolder from the last OnStartExport.
		/// Every row is reset to the pending status, with no times and IsProcessed false, before
		/// the background import starts.
		/// </summary>
		public void StartMigration()
		{
			m_isImportCancelled = false;
			int rowRumber = 1;
			m_selectedMigrationEntities.ToList().ForEach(x =>
			{
				x.RowNumber = rowRumber++;
				x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174558);
				x.StartedAt = null;
				x.CompletedAt = null;
				x.IsProcessed = false;
			});

			// Runs rows in order on one background task, reusing the row numbers set just above
			// for scrolling.
			Task.Factory.StartNew(() =>
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(m_migrationFolder);

				// Files are listed once with a search pattern, and each row then looks up its file
				// in this array.
				FileInfo[] Files = directoryInfo.GetFiles(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174680));
				int migrationSuccessCount = 0;
				int migrationErrorCount = 0;

				// The History record is stored as STARTED with a snapshot of the rows before any
				// import runs.
				History history = AddHistory();
				m_selectedMigrationEntities.ToList().ForEach(x =>
				{
					OnUpdateVerticalScroll(x.RowNumber);

					x.IsProcessed = null;
					x.StartedAt = DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174584));
					if (!m_isImportCancelled)
					{
						x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174694);

						// Part of the name is removed and the rest trimmed before conversion, so
						// the lookup works on a reduced form of the row name.
						string entityName = x.Name.Replace(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(58734), string.Empty).Trim();
						EntityType entityType = DalteRen.ExternalStore.Executor.ESConstants.ConvertToEntity(entityName);

						// A file matches when its name without extension equals
						// entityType.ToString(); for a file named X with any extension that string
						// must be X, and the first match wins.
						FileInfo file = Files?.FirstOrDefault(fileInfo => Path.GetFileNameWithoutExtension(fileInfo.Name) == entityType.ToString());
						Import import = null;

						if (file != null)
						{
							import = new Import(entityName, m_autoEvent, file);

							import.ImportEntity();
							// Counts come from the Import after ImportEntity returns; ErrorCount
							// is kept on the row, SuccessCount only goes into the status text.
							int successCount = import == null ? 0 : import.SuccessCount;
							x.ImportErrorCount = import == null ? 0 : import.ErrorCount;
							x.Status = string.Format(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174716), successCount);

							// One success per row whose file was found and imported, whatever that
							// Import's own error count is; a row with no matching file adds to
							// neither total.
							migrationSuccessCount++;
						}
						else x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174748);
					}
					else
					{
						// Only rows skipped after a cancel raise the job's error count.
						x.Status = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(129760);
						migrationErrorCount++;
					}

					x.IsProcessed = true;
					x.CompletedAt = DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(174584));
				});

				// Job status is CANCELED if the flag is set by the end of the loop, even if every
				// row had finished; otherwise it is COMPLETED.
				UpdateHistory(history,
							m_isImportCancelled ? JobStatus.CANCELED : JobStatus.COMPLETED,
							migrationSuccessCount, migrationErrorCount);

                // The company is disconnected after every import run, cancelled or not.
                DisconnectCompany();
			});
		}

		private History AddHistory()
		{
			// JobId is the start time formatted with a fixed pattern; UpdateHistory and OnDetail
			// use it as the key for the stored rows.
			History history = new History
			{
				JobStatus = JobStatus.STARTED.ToString(),
				Action = HistoryAction.MIGRATION,
				StartTime = DateTime.Now,
				Entity = j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(137646),
				JobId = DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(23256)),
			};
			ServiceFactory.HistoryManager.Create(history);

			List<EntityDetail> exportEntityData = new List<EntityDetail>();
			exportEntityData.AddRange(m_selectedMigrationEntities);

			// Stores a copy of the current rows under the JobId, so later changes to the
			// collection do not alter the list passed here.
			ServiceFactory.HistoryManager.CreateData(history.JobId, exportEntityData);
			return history;
		}

		/// <summary>
		/// Writes end time, counts and final status to the same record, then calls CreateData again
		/// under the same JobId with the rows as they stand after the run.
		/// </summary>
		private void UpdateHistory(History history, JobStatus jobStatus, int successCount, int errorCount)
		{
			history.EndTime = DateTime.Now;
			history.SuccessCount = successCount;
			history.ErrorCount = errorCount;
			history.JobStatus = jobStatus.ToString();
			ServiceFactory.HistoryManager.Update(history);

			List<EntityDetail> exportEntityData = new List<EntityDetail>();
			exportEntityData.AddRange(m_selectedMigrationEntities);

			ServiceFactory.HistoryManager.CreateData(history.JobId, exportEntityData);
		}

        /// <summary>
        /// Remembers the current company name in FromCompany before DisconnectCompany clears it.
        /// </summary>
        private void OnEndCurrentSession()
        {
            // Writes the field directly, so unlike the PreferencesViewModel setter no change
            // notification is raised through Set.
            m_preferencesViewModel = new MigrationPreferencesViewModel();

            FromCompany = StaticDataProvider.Instance.CurrentCompany?.CompanyName;

            DisconnectCompany();
        }

		/// <summary>
		/// Closes the connection, then clears the stored company, the bound Company and the app
		/// title; StartMigration calls it from its background task.
		/// </summary>
		private void DisconnectCompany()
		{
			QBSessionManager.CloseQBConnection(); 

			StaticDataProvider.Instance.CurrentCompany = null;
			Company = null;
			ServiceLocator.Current.GetInstance<MainViewModel>().SetAppTitle(null);
		}

		/// <summary>
		/// RequestSessionWindow comes from the base class; the callback copies the company name
		/// into Company and refreshes the title.
		/// </summary>
		private void OnOpenQBConnection() => RequestSessionWindow(true, () =>
		{
			Company = StaticDataProvider.Instance.CurrentCompany?.CompanyName;
			ServiceLocator.Current.GetInstance<MainViewModel>().SetAppTitle(null);
		});

        private void OnDisconnectCompany() => DisconnectCompany();

        private void OnNewMigration()
		{
			// A new migration first raises both cancel flags; the next export or import clears
			// them when it starts.
			OnCancelExport();
			OnCancelImport();
			NavigateToPage(NavigationType.MigrationDesktop);
		}

		/// <summary>
		/// Also turns off EnableStep3; unlike the import flag, this one changes bindable state.
		/// </summary>
		protected void OnCancelExport()
		{
			EnableStep3 = false;
			m_isExportCancelled = true;
        }

		/// <summary>
		/// Read by the import task before each row and once more to choose the final job status.
		/// </summary>
		private void OnCancelImport() => m_isImportCancelled = true;
        #endregion

        #region Public Methods
        /// <summary>
        /// Keeps at most three child folders. With fewer than three, a new one is named after the
        /// current time; otherwise the entry with the oldest LastWriteTime under the parent is
        /// reused. The chosen folder is then emptied of files.
        /// </summary>
        protected virtual void SetMigrationFolder()
		{
			// Any exception is swallowed, which leaves m_migrationFolder at its previous value,
			// null on the first call.
			try
			{
                if (!Directory.Exists(m_migrationFolderParent))
					Directory.CreateDirectory(m_migrationFolderParent);

				if (Directory.GetDirectories(m_migrationFolderParent).Length < 3)
					m_migrationFolder = Path.Combine(m_migrationFolderParent, DateTime.Now.ToString(j7NW8LujceM6v8itNj.a8eUucFe72reepvMve.tLlK7Q2CE(157804)));
				else
				{
					// GetFileSystemInfos lists files as well as folders under the parent, and the
					// oldest of either kind is picked.
					FileSystemInfo fileInfo = new DirectoryInfo(m_migrationFolderParent).GetFileSystemInfos().OrderBy(fi => fi.LastWriteTime).First();
                    m_migrationFolder = fileInfo.FullName;
				}

				if (!Directory.Exists(m_migrationFolder))
					Directory.CreateDirectory(m_migrationFolder);
					
				// Only files directly inside the folder are deleted, which removes output from an
				// earlier run in a reused folder.
				foreach (FileInfo fi in new DirectoryInfo(m_migrationFolder).GetFiles()) fi.Delete();
			}
			catch { }
		}

		/// <summary>
		/// Shows the stored rows of one History record, loaded by its JobId.
		/// </summary>
		public void OnDetail(History history)
		{
			CurrentPage = 4;

			List<EntityDetail> exportEntityData = null;

			// Null data leaves the cleared collection empty; otherwise the stored object is
			// enumerated and each item cast to EntityDetail.
			object entitiesData = ServiceFactory.HistoryManager.GetHistoryData(history.JobId);
			if (entitiesData != null)
				exportEntityData = (entitiesData as System.Collections.IEnumerable).Cast<EntityDetail>().ToList();

			// The collection is cleared first, so only the rows of this record are shown.
			m_selectedMigrationEntities.Clear();
			if(exportEntityData != null) exportEntityData.ForEach(x => m_selectedMigrationEntities.Add(x));
		}
		#endregion
	}
}
