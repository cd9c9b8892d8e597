/*
 * Base class for schedule view models that holds the schedule commands and the state that controls
 * whether schedules can run or be stopped. The constructor checks the subscription through the
 * license service, and only a Licensed status leaves SchedulesEnabled true. IsStopSchedules
 * combines its own flag with SchedulesEnabled, and GetDaySuffix gives derived classes an English
 * ordinal ending for a day of the month.
 */
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Windows;
using GalaSoft.MvvmLight.Command;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// This is the base view model class for schedule controls
    /// </summary>
    public abstract class CommonAutomationViewModel : ViewModelBaseEx
    {
        #region Command

        public System.Windows.Input.ICommand ScheduleEditCommand { get; set; }

        public System.Windows.Input.ICommand ScheduleDeleteCommand { get; set; }

        public System.Windows.Input.ICommand ScheduleEnableCommand { get; set; }

        public System.Windows.Input.ICommand RunNowCommand { get; set; }

        public System.Windows.Input.ICommand ToggleStopStartSchedulesCommand { get; set; }

        public System.Windows.Input.ICommand OpenFolderCommand { get; set; }

        public System.Windows.Input.ICommand AuditCommand { get; set; }

        #endregion

        #region Local Attributes

        /// <summary>
        /// These fields are protected so derived classes can set them directly, which skips the
        /// change notifications that the property setters raise.
        /// </summary>
        protected Visibility m_schedulesStartStopControlVisibility;
        protected bool m_schedulesEnabled;
        protected bool m_isStopSchedules;

        #endregion

        #region Information

        public Visibility SchedulesStartStopControlVisibility 
        {
            get
            {
                return m_schedulesStartStopControlVisibility;
            }
            set
            {
                Set(() => SchedulesStartStopControlVisibility, ref m_schedulesStartStopControlVisibility, value);
            }
        }

        public bool SchedulesEnabled
        {
            get
            {
                return m_schedulesEnabled;
            }
            set
            {
                Set(() => SchedulesEnabled, ref m_schedulesEnabled, value);
            }
        }

        public bool IsStopSchedules
        {
            get
            {
                // Reads as true only when both the stop flag and SchedulesEnabled are true; an
                // unlicensed subscription therefore always reports false.
                if (m_isStopSchedules)
                    return m_schedulesEnabled;
                return false;
            }
            set
            {
                Set(() => IsStopSchedules, ref m_isStopSchedules, value);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public CommonAutomationViewModel()
            : base()
        {
            // Defaults are written to the fields, not the properties, so no notifications fire
            // during construction: start/stop control hidden, schedules enabled, stop flag on.
            m_schedulesStartStopControlVisibility = Visibility.Collapsed;
            m_schedulesEnabled = true;
            m_isStopSchedules = true;
            LicenseInfo subInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Any status other than Licensed turns SchedulesEnabled off, which also makes
            // IsStopSchedules read false.
            SchedulesEnabled = (subInfo.Status == LicenseStatus.Licensed);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Picks the ordinal ending for a day of the month: 1, 21 and 31 get "st", 2 and 22 "nd", 3
        /// and 23 "rd".
        /// </summary>
        protected string GetDaySuffix(int day)
        {
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return Properties.Resources.DayST;
                case 2:
                case 22:
                    return Properties.Resources.DayND;
                case 3:
                case 23:
                    return Properties.Resources.DayRD;
                // Covers 11, 12 and 13 as well, so 12 gives "th" rather than "nd"; values outside
                // 1 to 31 also land here.
                default:
                    return Properties.Resources.DayTH;
            }
        }

        #endregion
    }
}
