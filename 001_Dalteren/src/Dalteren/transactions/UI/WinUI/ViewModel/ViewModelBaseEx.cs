/*
 * Shared base for view models: properties raise change notifications through MvvmLight's Set, and
 * busy state, navigation and the session-requested flag are forwarded to the MainViewModel
 * resolved from the service locator. Work runs off the UI thread through AsyncManager, or is
 * posted back to the UI dispatcher. Validate fills errorMessages from DataAnnotations attributes,
 * and the IDataErrorInfo indexer reads them back for bindings. Views subscribe to
 * UpdateVerticalScroll, and derived classes call OnUpdateVerticalScroll to ask them to scroll to a
 * row.
 */
using GalaSoft.MvvmLight;
using CommonServiceLocator;
using QBService;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.Mapping;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ViewModelBaseEx : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
    {
        #region Fields
        #region Protected Fields

        #endregion // Protected Fields

        #region Private Fields
        private SystemLogger logger;

        /// <summary>
        /// Backing delegate for the UpdateVerticalScroll event; it stays null until a handler is
        /// added.
        /// </summary>
        private Action<int> updateVerticalScrollAction;
        private string syncMessage;
        private Boolean m_showBusy;
		private MappingConfig m_mappingConfig;
        #endregion // Private Fields
        #endregion // Fields
        /// <summary>
        /// errorMessages is created here so the indexer and Validate never meet a null dictionary.
        /// </summary>
        public ViewModelBaseEx()
        {
            logger = SystemLogger.getLogger(typeof(ViewModelBaseEx));
            errorMessages = new Dictionary<string, string>();
        }

        #region Accessors
        public string SyncMessage
        {
            get
            {
                return syncMessage;
            }

            set
            {
                Set(() => SyncMessage, ref syncMessage, value);
            }
        }

        public Boolean ShowBusy
        {
            get
            {
                return m_showBusy;
            }

            set
            {
                Set(() => ShowBusy, ref m_showBusy, value);
            }
        }
        public MappingConfig MappingConfig
        {
            get
            {
                return m_mappingConfig;
            }

            set
            {
                Set(() => MappingConfig, ref m_mappingConfig, value);
            }
        }
        #endregion // Accessors

        #region Methods
        /// <summary>
        /// Null actions are skipped, so AsyncManager.Series gets zero, one or two actions, with
        /// dowork listed ahead of completed.
        /// </summary>
        protected void RunTaskInBackground(Action dowork, Action completed)
        {
            List<Action> tasks = new List<Action>();
            if (dowork != null)
            {
                tasks.Add(dowork);
            }
            if (completed != null)
            {
                tasks.Add(completed);
            }
            
            AsyncManager.Series(tasks, exp=> {
                });
        }

        public void SetBusy(bool isBusy)
        {
            SetBusy(isBusy, false);
        }

        /// <summary>
        /// With usingDispatcher true, the flag is posted to the UI dispatcher at Send priority and
        /// the call returns before it is set; otherwise it is set at once on the calling thread.
        /// </summary>
        public void SetBusy(bool isBusy,bool usingDispatcher)
        {
            if (usingDispatcher)
            {
                App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                                   new ThreadStart(() =>
                                   {
                                       ServiceLocator.Current.GetInstance<MainViewModel>().IsBusy = isBusy;
                                   }));
            }
            else
            {
                ServiceLocator.Current.GetInstance<MainViewModel>().IsBusy = isBusy;
            }
        }

        public void NavigateToPage(NavigationType navigationType)
        {
            ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(navigationType);
        }

        /// <summary></summary>
        /// 显示提示窗口
        /// <param name="errorMessage"></param>
        protected void ShowError(string errorMessage)
        {
            MessageBox.Show(errorMessage,Resources.ProductName,MessageBoxButton.OK,MessageBoxImage.Hand);
        }

        protected void ShowInfo(string infoMessage)
        {
            MessageBox.Show(infoMessage, Resources.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Forwards with no callback, so the call only starts a connection or clears
        /// IsSessionRequested.
        /// </summary>
        public void RequestSessionWindow(bool open)
        {
            RequestSessionWindow(open, null);
        }

        /// <summary>
        /// The session is opened only when one is requested and no ticket exists yet. Every other
        /// call clears IsSessionRequested instead; an open request while a ticket exists still
        /// runs the callback.
        /// </summary>
        public void RequestSessionWindow(bool open, Action action, string companyFileName = null)
        {
            // Send Message for notifying StatusBar Control
            if (open && QBSessionManager.Ticket==null)
            {
                // The requested flag is set on MainViewModel synchronously, before the connection
                // work is handed to the background.
                ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = open;
                this.RunTaskInBackground(new Action(() =>
                {
                    // A null companyFileName selects the parameterless StartQBConnection overload;
                    // otherwise the given file name is passed on.
                    if (companyFileName == null)
                    {
                        UIManager.StartQBConnection();
                    }
                    else
                    {
                        UIManager.StartQBConnection(companyFileName);
                    }
                }), new Action(() =>
                {
                    // The callback is queued after the connection work and is skipped when none
                    // was given.
                    if (action != null)
                    {
                        action();
                    }
                }));
            }
            else
            {
                ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                if (open && action != null)
                {
                    action();
                }
            }
        }

		/// <summary>
		/// Uses a 1 ms delay, so dowork reaches the dispatcher shortly after this call returns and
		/// never within it.
		/// </summary>
		public void RunTaskInUIBackground(Action dowork)
        {
            RunTaskInUIBackground(1, dowork);
        }

		public void RunTaskInUIBackground(int delay, Action dowork)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
            // posts dowork through the dispatcher; delay must be positive or the Timer constructor
            // throws.
            System.Timers.Timer timer = new System.Timers.Timer(delay);
			
			timer.Elapsed += (object sender, System.Timers.ElapsedEventArgs args) => {
				// Stopping first makes the timer fire once, since by default it would repeat every
				// delay milliseconds.
				timer.Stop(); // Stop elapsing.
				var dispatcher = App.Current.Dispatcher;
                try
                {
                    // Only failures in queuing are caught here; exceptions thrown by dowork itself
                    // come up later on the UI thread.
                    dispatcher.BeginInvoke(dowork);
                }
                catch(Exception err)
                {
                    logger.Error(err);

                }
				
				timer.Dispose(); // Free timer resource
			};

			timer.Start(); // Set timer Enabled = true
			
        }

		/// <summary>
		/// Queues dowork on the UI dispatcher at normal priority and returns without waiting for
		/// it.
		/// </summary>
		public void ExecuteForUI(Action dowork)
		{
			App.Current.Dispatcher.BeginInvoke(dowork);
		}

		#region Download

        /// <summary>
        /// Export is handed to GridHelper, which also receives this view model.
        /// </summary>
        protected void Download(RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
        {
            GridHelper.Download(this,gridView, dataPager, fileFormat);
        }

        protected void DownloadSelectedRows(RadGridView gridView, RadDataPager dataPager, FileFormat fileFormat)
        {
            GridHelper.DownloadSelectedRows(this, gridView, dataPager, fileFormat);
        }
       
        #endregion //Download

		#region QB
	
		public void CloseQBConnection()
        {
            QBSessionManager.CloseQBConnection();
        }
        
		#endregion
        #region Init
        public void InitializeAll()
		{
        }
		
        #endregion
        #region IDataErrorInfo members

        /// <summary>
        /// Always empty, so errors are reported only per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return "";  }
        }

        /// <summary>
        /// Returns the stored message for columnName, or null when there is none, which WPF binding
        /// treats as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (errorMessages.ContainsKey(columnName))
                {
                    return errorMessages[columnName];
                }
                return null;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// propertyExpression must be a plain member access such as () =&gt; Name, because its body
        /// is cast to MemberExpression. The value is checked against the DataAnnotations attributes
        /// on that property, and only the first failure is stored. For example, with [Required] on
        /// Name, Validate(() =&gt; Name, null) stores an error and Validate(() =&gt; Name, "Bob")
        /// removes it.
        /// </summary>
        protected void Validate<T>(Expression<Func<T>> propertyExpression, object value)
        {
            var memberExpression = propertyExpression.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;
            if (String.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(StringUtil.AGCB021);
            }
            List<ValidationResult> validationResults = new List<ValidationResult>(2);
            var context = new ValidationContext(this, null, null)
            {
                MemberName = propertyName
            };
            if (!Validator.TryValidateProperty(value, context, validationResults))
            {
                var validationResult = validationResults.First();
                // An existing message is not replaced, so a property that fails again for another
                // reason keeps its first message until a passing value clears it.
                if (!errorMessages.ContainsKey(propertyName))
                {
                    errorMessages.Add(propertyName, validationResult.ErrorMessage);
                }
            }
            else
            {
                if (errorMessages.ContainsKey(propertyName))
                {
                    errorMessages.Remove(propertyName);
                }
            }
            // Raised in both branches so bindings read the indexer again and show or clear the
            // error.
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Passes rowNumber to each subscriber of UpdateVerticalScroll and does nothing when there
        /// are none.
        /// </summary>
        protected void OnUpdateVerticalScroll(int rowNumber)
        {
            if (updateVerticalScrollAction != null)
            {
                updateVerticalScrollAction.Invoke(rowNumber);
            }
        }
        /// <summary>
        /// Holds one message per property name; Validate fills it and the indexer reads it.
        /// </summary>
        protected Dictionary<string, string> errorMessages;
        /// <summary>
        /// Explicit accessors add and remove handlers on updateVerticalScrollAction, which
        /// OnUpdateVerticalScroll invokes.
        /// </summary>
        public event Action<int> UpdateVerticalScroll
        {
            add
            {
                updateVerticalScrollAction += value;
            }

            remove
            {
                updateVerticalScrollAction -= value;
            }
        }
        #endregion
       

        #endregion //Methods
       

    }
}
