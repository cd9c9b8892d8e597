/*
 * Schedules and performs an application update check, running it only when the stored last-check
 * date is earlier than today. DelayedCheck starts a one-shot 30-second timer whose handler runs
 * Init on a thread-pool thread, and DisableAutoCheck cancels that timer if it has not yet fired.
 * Init consults the stored last-check date and the disable setting. CheckUpdate queries the update
 * service, records today as checked and opens the update dialog on the UI when a newer edition is
 * reported.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsUpdateManager
    {
        /// <summary>
        /// Holds the pending delayed check so DisableAutoCheck can stop it.
        /// </summary>
        private static Timer timer;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DelayedCheck()
        {
            timer = new Timer();
            timer.Interval = 30000; //30s
            // With AutoReset off, Elapsed fires a single time.
            timer.AutoReset = false;
            timer.Elapsed += (s, args) => {
                timer.Stop();
                Init();
                timer.Dispose();
            };
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            string lastCheck = ServiceFactory.SettingsService.GetProperty(GlobalConstants.SETTINGS_UPDATE_LAST_CHECK);

            // MainViewModel.DisableUdpateChecks stores "true" under this key when the checks are
            // disabled; a missing setting counts as enabled.
            string disabled = ServiceFactory.SettingsService.GetProperty(Helpers.Constants.AlwaysEnableCheckForUpdate);
            if (disabled != Helpers.Constants.StatusTrue)
            {
                if (lastCheck != null)
                {
                    // ParseExact throws if the stored text does not match DATE_FORMAT_DB.
                    DateTime lastCheckDate = DateTime.ParseExact(lastCheck, GlobalConstants.DATE_FORMAT_DB, null);
                    //days between last check date and today
                    int interval = (DateTime.Today - lastCheckDate).Days;
                    // Example: a check stored yesterday gives 1 and runs again, while one stored
                    // today gives 0 and is skipped.
                    if (interval > 0)
                    {
                        CheckUpdate();
                    }
                }
                else //never gets a chance to be checked
                {
                    CheckUpdate();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableAutoCheck()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UpdateInfo CheckUpdate()
        {
            UpdateInfo info = ServiceFactory.AppUpdateService.CheckNow();
            // Today is recorded before the result is examined, so a check that finds no update
            // still counts for the day.
            ServiceFactory.SettingsService.SetProperty(GlobalConstants.SETTINGS_UPDATE_LAST_CHECK, DateTime.Today.ToString(GlobalConstants.DATE_FORMAT_DB));
            if (info != null && info.upgradeEdition != null)
            {
                // The dialog goes through UIManager because this method can run on the timer's
                // thread-pool thread.
                UIManager.RunTaskInUIBackground(() =>
                {
                    var win = new CheckForUpdateViewModel(info);
                    win.ShowDialog();
                });
            }
            return null;
        }
    }
}
