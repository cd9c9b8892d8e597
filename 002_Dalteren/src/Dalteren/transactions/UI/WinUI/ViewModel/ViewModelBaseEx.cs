/*
 * Extends MVVM Light's ViewModelBase with a busy flag, navigation, message boxes, background and
 * UI-thread scheduling, grid download helpers and data-annotation validation. Shell-level actions
 * such as the busy flag, navigation and the session request go to the MainViewModel resolved
 * through ServiceLocator, so ViewModelLocator must register it before any of these run. Validate
 * stores results in errorMessages and raises PropertyChanged, and WPF bindings then read them back
 * through the IDataErrorInfo indexer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using CommonServiceLocator;
using QBService;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;
using System.ComponentModel.DataAnnotations;
using Timer = System.Timers.Timer;
using GalaSoft.MvvmLight;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class ViewModelBaseEx : ViewModelBase, IDataErrorInfo
    {
        private SystemLogger logger;
        /// <summary>
        /// Raised through OnUpdateVerticalScroll with a row number that subscribers scroll to.
        /// </summary>
        public event Action<int> UpdateVerticalScroll;

        public ViewModelBaseEx()
        {
            logger = SystemLogger.getLogger(typeof(ViewModelBaseEx));
            // Created here so the validation indexer never meets a null dictionary, even before
            // Validate has run.
            errorMessages = new Dictionary<string, string>();
        }

        #region Properties

        private string syncMessage;

        public string SyncMessage
        {
            get { return syncMessage; }
            set { Set(() => SyncMessage, ref syncMessage, value); }
        }

        private bool m_showBusy;

        public bool ShowBusy
        {
            get { return m_showBusy; }
            set { Set(() => ShowBusy, ref m_showBusy, value); }
        }

        private MappingConfig m_mappingConfig;

        public MappingConfig MappingConfig
        {
            get { return m_mappingConfig; }
            set { Set(() => MappingConfig, ref m_mappingConfig, value); }
        }
        #endregion

        protected void RunTaskInBackground(Action dowork, Action completed = null)
        {
            // dowork is queued ahead of completed, so the completion step follows the work; a null
            // action is left out rather than queued.
            List<Action> tasks = new List<Action>();
            if (dowork != null)
                tasks.Add(dowork);
            if (completed != null)
                tasks.Add(completed);
            // The error callback has an empty body, so any exception passed to it raises no
            // message and is not logged.
            AsyncManager.Series(tasks, (exp) => { });
        }

        #region Commands


        public void SetBusy(bool isBusy)
        {
            SetBusy(isBusy,false);
        }

        /// <summary>
        /// With usingDispatcher true, the flag is queued to the UI dispatcher at Send priority and
        /// the method returns before IsBusy changes; otherwise IsBusy is set at once on the calling
        /// thread.
        /// </summary>
        public void SetBusy(bool isBusy, bool usingDispatcher)
        {
            if (usingDispatcher)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new ThreadStart(() => ServiceLocator.Current.GetInstance<MainViewModel>().IsBusy = isBusy));
                return;
            }
            ServiceLocator.Current.GetInstance<MainViewModel>().IsBusy = isBusy;
            
        }

        public void NavigateToPage(NavigationType navigationType)
        {
            ServiceLocator.Current.GetInstance<MainViewModel>().OnNavigateTo(navigationType);
        }

        protected void ShowError(string errorMessage)
        {
            MessageBox.Show(errorMessage, Resources.ProductName, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        protected void ShowInfo(string infoMessage)
        {
            MessageBox.Show(infoMessage, Resources.ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        #endregion

        public void RequestSessionWindow(bool open)
        {
            RequestSessionWindow(open, null, null);
        }

        /// <summary>
        /// Only starts a connection when opening and no ticket exists yet; any other call clears
        /// IsSessionRequested instead, and an open request still runs the action.
        /// </summary>
        public void RequestSessionWindow(bool open, Action action, string companyFileName = null)
        {
            if (open && QBSessionManager.Ticket == null)
            {
                // IsSessionRequested is set to true only in this branch, and the caller's action
                // runs as the completion step after StartQBConnection.
                ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = open;
                RunTaskInBackground(() =>
                {
                    if(companyFileName == null)
                    {
                        UIManager.StartQBConnection(null);
                    }
                    else
                    {
                        UIManager.StartQBConnection(companyFileName);
                    }
                }, () => { if (action != null) action(); });
            }
            else
            {
                ServiceLocator.Current.GetInstance<MainViewModel>().IsSessionRequested = false;
                if (open && action != null) action();
            }
        }

        public void RunTaskInUIBackground(Action dowork)
        {
            RunTaskInUIBackground(1, dowork);
        }

        public void RunTaskInUIBackground(int delay, Action dowork)
        {
            // System.Timers.Timer takes its interval in milliseconds and throws for zero or
            // negative values, so delay must be positive; the one-argument overload uses 1.
            var timer = new Timer(delay);
            timer.Elapsed += (sender, args) =>
            {
                // The timer repeats by default, so it is stopped first to make dowork run once;
                // Elapsed fires on a thread-pool thread, hence the hop to the UI dispatcher.
                timer.Stop();
                var myDispatcher = Application.Current.Dispatcher;
                // The try covers only the queuing of dowork; an exception thrown inside dowork
                // happens later on the UI thread and is not logged here.
                try
                {
                    myDispatcher.BeginInvoke(dowork, null);
                }
                catch (Exception e)
                {
                    logger.Error(e);
                }
                timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>
        /// Queues dowork on the UI dispatcher and returns at once, without waiting for it to run.
        /// </summary>
        public void ExecuteForUI(Action dowork)
        {
            Application.Current.Dispatcher.BeginInvoke(dowork);
        }

        protected void Download(RadGridView gridView, RadDataPager dataPager, Models.FileFormat fileFormat)
        {
            GridHelper.Download(this, gridView, dataPager, fileFormat);
        }

        protected void DownloadSelectedRows(RadGridView gridView, RadDataPager dataPager, Models.FileFormat fileFormat)
        {
            GridHelper.DownloadSelectedRows(this, gridView, dataPager, fileFormat);
        }

        public void CloseQBConnection()
        {
            QBSessionManager.CloseQBConnection();
        }

        #region Validation
        public void InitializeAll()
        {

        }

        /// <summary>
        /// The object-level error is always empty; only the per-property errors from the indexer
        /// below are reported.
        /// </summary>
        public string Error
        {
            get
            {
                return ("");
            }
        }

        /// <summary>
        /// Returns null when the property has no stored message, which WPF treats as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (errorMessages.ContainsKey(columnName))
                    return (errorMessages[columnName]);

                return (null);
            }
        }

        protected Dictionary<string, string> errorMessages;

        /// <summary>
        /// The expression has the form () =&gt; SomeProperty, and its member name selects which
        /// data-annotation attributes are checked against value.
        /// </summary>
        protected void Validate<T>(Expression<Func<T>> propertyExpression, object value)
        {
            var memberExpression = propertyExpression.Body as MemberExpression;
            string propertyName = memberExpression.Member.Name;

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("Missing Property Name");
            }
            var validationResults = new List<ValidationResult>(2);
            if (!Validator.TryValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName }, validationResults))
            {
                // Only the first failing rule is kept, and a message already stored for the
                // property is not replaced. For example, a [Required] property given null stores
                // the Required message, and a later valid value removes it.
                var validationResult = validationResults.First();
                if (!errorMessages.ContainsKey(propertyName))
                    errorMessages.Add(propertyName, validationResult.ErrorMessage);
            }
            else
            {
                if (errorMessages.ContainsKey(propertyName))
                    errorMessages.Remove(propertyName);
            }

            // Raising PropertyChanged makes bound controls query the indexer again and show or
            // clear the error.
            this.RaisePropertyChanged(propertyName);
        }
        #endregion

        protected void OnUpdateVerticalScroll(int rowNumber)
        {
            // The null check skips raising the event when nothing has subscribed.
            if (UpdateVerticalScroll != null)
            {
                UpdateVerticalScroll(rowNumber);
            }
        }
    }
}
