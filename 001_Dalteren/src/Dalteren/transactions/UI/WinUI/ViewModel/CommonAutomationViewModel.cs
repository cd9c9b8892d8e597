/*
 * Base view model for automation screens that manage schedules, exposing command properties that
 * are left unassigned here. On construction it asks the license service for subscription info and
 * enables schedules only when the status is Licensed. It also tracks whether the schedule
 * stop/start control is visible and supplies English ordinal suffixes for day numbers.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public abstract class CommonAutomationViewModel : ViewModelBaseEx
    {

        protected Visibility m_schedulesStartStopControlVisibility;
        protected bool m_schedulesEnabled;
        protected bool m_isStopSchedules;

        public CommonAutomationViewModel()
        {
            // These defaults apply before the license check; the stop/start control starts
            // collapsed.
            m_schedulesStartStopControlVisibility = Visibility.Collapsed;
            m_schedulesEnabled = true;
            m_isStopSchedules = true;
            LicenseInfo licenseInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Any status other than Licensed turns schedules off.
            SchedulesEnabled = licenseInfo.Status == LicenseStatus.Licensed;
        }

        #region " Commands "
        public ICommand ScheduleEditCommand { get; set; }

        public ICommand ScheduleDeleteCommand { get; set; }

        public ICommand ScheduleEnableCommand { get; set; }

        public ICommand RunNowCommand { get; set; }

        public ICommand ToggleStopStartSchedulesCommand { get; set; }

        public ICommand OpenFolderCommand { get; set; }
        public ICommand AuditCommand { get; set; }

        #endregion

        #region " Properties "

        public Visibility SchedulesStartStopControlVisibility
        {
            get { return this.m_schedulesStartStopControlVisibility; }
            set { Set(() => SchedulesStartStopControlVisibility, ref m_schedulesStartStopControlVisibility, value); }
        }

        public bool SchedulesEnabled
        {
            get { return m_schedulesEnabled; }
            set { Set(() => SchedulesEnabled, ref m_schedulesEnabled, value); }
        }

        public bool IsStopSchedules
        {
            // Reads false whenever schedules are disabled, whatever was last set; setting true
            // while unlicensed still reads false.
            get { return m_isStopSchedules && m_schedulesEnabled; }
            set { Set(() => IsStopSchedules, ref m_isStopSchedules, value); }
        }

        #endregion

        #region Protected Functions
        protected String GetDaySuffix(int day)
        {
            // 11, 12 and 13 fall to the default and return "th", as do 4 to 20 and 24 to 30, while
            // 22 gives "nd"; any value outside 1 to 31, including 0 or a negative number, also
            // returns "th".
            switch (day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }
        #endregion
    }

}
