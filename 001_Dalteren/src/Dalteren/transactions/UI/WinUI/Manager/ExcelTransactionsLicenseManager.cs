/*
 * Tracks trial-use totals and decides whether import, export and delete jobs may run under the
 * current subscription. Init must run first: it seeds the per-action totals, keeps them current
 * from history change events, and, when the license is not valid, replays stored history into them
 * on a background task. CheckLicense and IsAllowed gate jobs by license status.
 * AlertLicenseExceedLimit compares the totals with fixed caps. Alerts are deferred to the
 * dispatcher through RunTaskInUIBackground so the calling check can return first.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsLicenseManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            // Init must run only once, because Dictionary.Add throws on a key that is already
            // present.
            metrics.Add(HistoryAction.IMPORT, 0);
            metrics.Add(HistoryAction.EXPORT, 0);
            metrics.Add(HistoryAction.DELETE, 0);
            // Events and the background replay below both feed AddMetrics, so completed jobs are
            // counted whichever path reports them first.
            ServiceFactory.HistoryManager.OnChange += (sender, e) =>
            {
                AddMetrics((History)sender);
            };
            // Past history is replayed only when the license is not valid, because AddMetrics
            // ignores everything under a valid license anyway.
            if (!ServiceFactory.LicenseService.GetSubscriptionInfo().IsValid)
            {
                AsyncManager.RunTaskBackground(() =>
                {
                    foreach (var history in ServiceFactory.HistoryManager.GetAll())
                    {
                        AddMetrics(history);
                    }
                });
            }
            AsyncManager.RunTaskBackground(() =>
            {
                ServiceFactory.LicenseService.ValidateLicense();
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddMetrics(History history)
        {
            if (!ServiceFactory.LicenseService.GetSubscriptionInfo().IsValid)
            {
                if (history.Action == HistoryAction.IMPORT || history.Action == HistoryAction.EXPORT || history.Action == HistoryAction.DELETE)
                {
                    // A missing status is written back to the history as STARTED, which is then
                    // parsed and not counted; Enum.Parse throws on any text that is not a
                    // JobStatus name.
                    if (history.JobStatus == null)
                    {
                        history.JobStatus = JobStatus.STARTED.ToString();
                    }
                    JobStatus jobStatus = (JobStatus)Enum.Parse(typeof(JobStatus), history.JobStatus);
                    // Process completed
                    if (jobStatus == JobStatus.ERROR || jobStatus == JobStatus.SUCCESS || jobStatus == JobStatus.PARTIAL_SUCCESS)
                    {
                        // Adds this job's SuccessCount to the running total: an IMPORT total of
                        // 150 plus a finished job with SuccessCount 60 becomes 210. TryGetValue
                        // leaves count at 0 for an action that has no entry yet.
                        int count = 0;
                        metrics.TryGetValue(history.Action, out count);
                        count += history.SuccessCount;
                        // After Init the three counted actions already have keys, so the Add
                        // branch runs only if Init was skipped.
                        if (!metrics.ContainsKey(history.Action))
                        {
                            metrics.Add(history.Action, count);
                        }
                        else
                        {
                            metrics[history.Action] = count;
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckLicense(JobType type)
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Licensed passes at once. Expired, TrialExpired and InvalidLicense queue a popup and
            // then fall through to IsAllowed, which returns false for them. Trial reaches
            // IsAllowed and passes.
            if (info.Status == LicenseStatus.Licensed)
            {
                return true;
            }
            else if (info.Status == LicenseStatus.Expired)
            {
                RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Resources.LicenseExpired, Resources.LicenseExpiredDetail, () =>
                    {
                        // Choosing the popup's action opens Resources.BuyURL through the shell.
                        Process.Start(new ProcessStartInfo(Resources.BuyURL));
                    });
                });
            }
            else if (info.Status == LicenseStatus.TrialExpired)
            {
                RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Resources.TrialLicenseExpired, Resources.TrialLicenseExpiredDetail, () =>
                    {
                        Process.Start(new ProcessStartInfo(Resources.BuyURL));
                    });
                });
            }
            else if (info.Status == LicenseStatus.InvalidLicense)
            {
                RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Resources.InvalidLicense, Resources.InvalidLicenseDetail, null);
                });
            }
            return IsAllowed(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAllowed(JobType type)
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // Only Trial and Licensed allow a job; every other status, including InvalidLicense,
            // ends at the final false.
            if (info.Status == LicenseStatus.Trial)
            {
                return true;
            }
            else if (info.Status == LicenseStatus.Licensed)
            {
                return true;
            }
            else if (info.Status == LicenseStatus.Expired)
            {
                return false;
            }
            else if (info.Status == LicenseStatus.TrialExpired)
            {
                return false;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(Action dowork)
        {
            // The parameterless DispatcherTimer binds to the calling thread's dispatcher, so
            // dowork runs on that thread about 50 ms later, and only if that thread pumps
            // dispatcher messages.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(50) };
            timer.Tick += new EventHandler((s, args) =>
            {
                // Stopping before the work makes the tick fire once rather than every 50 ms.
                timer.Stop();
                dowork();
            });
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AlertLicenseLimit(JobType type)
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // A valid subscription sees no limits. Among invalid ones only Trial gets a message. A
            // job type other than the three listed leaves content null.
            if (info.IsValid)
            {
                return;
            }
            if (info.Status == LicenseStatus.Trial)
            {
                string content = null;
                if (type == JobType.IMPORT)
                {
                    content = string.Format(Resources.ImportTrialLimits, 200, 50);
                }
                else if (type == JobType.EXPORT)
                {
                    content = string.Format(Resources.ExportTrialLimits, 50);
                }
                else if (type == JobType.DELETE)
                {
                    content = string.Format(Resources.DeleteTrialLimits, 100);
                }
                UIManager.ShowPopupAlert(Resources.TrialLimits, content, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Hook(JobType type)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AlertLicenseExceedLimit(JobType type)
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            bool allow = true;
            int count = 0;
            // Under a valid license the job is allowed and no review prompt is considered.
            if (info.IsValid)
            {
                return true;
            }

            var content = string.Format(Resources.TrialLimitsExceeded);
            // Only imports (cap 200) and deletes (cap 100) are blocked here. A DELETE total of 100
            // already fails because the test is >=. EXPORT leaves count at 0 and is always
            // allowed.
            if (type == JobType.IMPORT)
            {
                metrics.TryGetValue(HistoryAction.IMPORT, out count);
                if (count >= 200)
                {
                    allow = false;
                }
            }
            else if (type == JobType.DELETE)
            {
                metrics.TryGetValue(HistoryAction.DELETE, out count);
                if (count >= 100)
                {
                    allow = false;
                }
            }

            if (!allow)
            {
                RunTaskInUIBackground(() =>
                {
                    RadWindow.Alert(new DialogParameters {
                        Header = Resources.TrialLimits,
                        Content = content
                    });
                });
            }

            // count holds the total of the action just checked, so an IMPORT total of 4 with
            // s_shownReview false opens the review prompt. This method only reads the flag.
            if (count > 3 && !s_shownReview)
            {
                ReviewHelper.ShowReview(false);
            }

            return allow;
        }

        /// <summary>
        /// Holds in-memory totals per action for the life of the process; nothing here saves them,
        /// and Init rebuilds them from history on start.
        /// </summary>
        static Dictionary<HistoryAction, int> metrics = new Dictionary<HistoryAction, int>();

        public static bool s_shownReview = false;
    }
}
