/*
 * Runs the application update check at most once per calendar day, either directly through Init or
 * 30 seconds later through DelayedCheck. The "version" setting stores the date of the last check
 * and not a program version. CheckUpdate queries the update service, stamps today's date, and
 * shows the update dialog on the UI when an upgrade edition is reported. DisableAutoCheck cancels
 * a pending delayed check.
 */
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsUpdateManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DelayedCheck()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so Init and the update
            // query run off the UI thread. AutoReset false makes it fire once.
            timer = new Timer();
            timer.Interval = 30000;
            timer.AutoReset = false;
            timer.Elapsed += (s, args) =>
            {
                timer.Stop();
                Init();
                timer.Dispose();
            };
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            string localVersion = ServiceFactory.SettingsService.GetProperty("version");
            string autoCheck = ServiceFactory.SettingsService.GetProperty("autoCheckUpdate");
            // An unset autoCheckUpdate setting counts as enabled; any value other than "true"
            // turns the check off.
            if (autoCheck == null || autoCheck == "true")
            {
                if (localVersion != null)
                {
                    // ParseExact throws if the stored version text is not yyyy-MM-dd. A check
                    // runs at most once a day.
                    DateTime time = DateTime.ParseExact(localVersion, "yyyy-MM-dd", null);
                    // days counts whole days since the stamped date. A stamp from yesterday gives
                    // 1 and checks; a stamp from today gives 0 and skips. A future stamp gives a
                    // negative number and also skips.
                    int days = (DateTime.Today - time).Days;
                    if (days > 0)
                        CheckUpdate();
                    return;
                }
                CheckUpdate();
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
            // Today is stamped before the result is looked at, so a failed or empty check still
            // blocks another check until the next day.
            ServiceFactory.SettingsService.SetProperty("version", DateTime.Today.ToString("yyyy-MM-dd"));
            if (info != null && info.upgradeEdition != null)
            {
                UIManager.RunTaskInUIBackground(() =>
                {
                    new CheckForUpdateViewModel(info).ShowDialog();
                });
            }

            return null;
        }

        private static Timer timer;
    }
}
