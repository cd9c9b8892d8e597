/*
 * Gates Excel import, export and delete jobs on the subscription state reported by the license
 * service, and counts job results while the subscription is not valid. Init seeds the per-action
 * counters and subscribes to history changes. When unlicensed, it also replays stored history in
 * the background. AddMetrics adds each finished job's success count to the shared static
 * dictionary, and AlertLicenseExceedLimit later compares those totals with fixed limits.
 * CheckLicense and IsAllowed decide by license status alone, and every UI alert is deferred
 * through RunTaskInUIBackground so it appears on the dispatcher after the current call returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsLicenseManager
    {
        /// <summary>
        /// Running totals of successful items per history action, shared by the change handler, the
        /// background replay and AlertLicenseExceedLimit; entries only grow while the subscription
        /// is invalid.
        /// </summary>
        private static Dictionary<HistoryAction, int> metrics = new Dictionary<HistoryAction, int>();

        /// <summary>
        /// Read by AlertLicenseExceedLimit, where a true value suppresses the review prompt.
        /// </summary>
        public static bool s_shownReview = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            // Dictionary.Add throws on a duplicate key, so Init can run only once per process.
            metrics.Add(HistoryAction.IMPORT, 0);
            metrics.Add(HistoryAction.EXPORT, 0);
            metrics.Add(HistoryAction.DELETE, 0);

            ServiceFactory.HistoryManager.OnChange += (sender, e) =>
            {
                AddMetrics((History)sender);
            };

            // Existing history matters only when limits apply; the replayed totals add to whatever
            // the change handler records, with no ordering between the two.
            if (!ServiceFactory.LicenseService.GetSubscriptionInfo().IsValid)
                AsyncManager.RunTaskBackground(() =>
                {
                    var histories = ServiceFactory.HistoryManager.GetAll();
                    foreach (History h in histories)
                        AddMetrics(h);
                });

            //Validate license.
            AsyncManager.RunTaskBackground(() =>
                {
                    // Validation runs on its own background task, independent of the replay above.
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
                    // A missing status becomes STARTED, which is not a finished state, so the
                    // entry is skipped below; the passed history object itself is modified.
                    if (history.JobStatus == null)
                        history.JobStatus = JobStatus.STARTED.ToString();

                    // Enum.Parse throws for text that names no JobStatus member.
                    JobStatus jobResult = (JobStatus) Enum.Parse(typeof(JobStatus), history.JobStatus);

                    if (jobResult != JobStatus.ERROR && jobResult != JobStatus.SUCCESS && jobResult != JobStatus.PARTIAL_SUCCESS)
                        return;

                    int count = 0;

                    metrics.TryGetValue(history.Action, out count);

                    // Example: an IMPORT total of 150 plus a job with SuccessCount 60 gives 210,
                    // which AlertLicenseExceedLimit then rejects at its limit of 200.
                    count += history.SuccessCount;

                    // Covers an action whose key was not seeded by Init.
                    if (!metrics.ContainsKey(history.Action))
                        metrics.Add(history.Action, count);
                    else
                        metrics[history.Action] = count;
                }
            }
        }

        /// <summary>
        ///     // 会弹出专业版过期的框
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckLicense(JobType type)
        {
            LicenseInfo palInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            
            // A licensed copy returns at once and shows no popup.
            if (palInfo.Status == LicenseStatus.Licensed) return true;

            if (palInfo.Status == LicenseStatus.Expired)
                RunTaskInUIBackground(() =>
                    {
                        UIManager.ShowPopupAlert(Properties.Resources.LicenseExpired, Properties.Resources.LicenseExpiredDetail,
                                () =>
                                {
                                    Process.Start(Properties.Resources.BuyURL);
                                });
                    });
            else if (palInfo.Status == LicenseStatus.TrialExpired)
                RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Properties.Resources.TrialLicenseExpired, Properties.Resources.TrialLicenseExpiredDetail, 
                            () =>
                            {
                                Process.Start(Properties.Resources.BuyURL);
                            });
                });
            else if (palInfo.Status == LicenseStatus.InvalidLicense)
                RunTaskInUIBackground(() =>
                {
                    UIManager.ShowPopupAlert(Properties.Resources.InvalidLicense, Properties.Resources.InvalidLicenseDetail);
                });

            // The alerts above are only queued, so the answer comes from IsAllowed either way;
            // Trial shows no popup and is allowed.
            return IsAllowed(type);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAllowed(JobType type)
        {
            LicenseInfo palInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            
            if (palInfo.Status == LicenseStatus.Trial) return true;

            if (palInfo.Status == LicenseStatus.Licensed) return true;

            if (palInfo.Status == LicenseStatus.Expired) return false;

            if (palInfo.Status == LicenseStatus.TrialExpired) return false;

            if (palInfo.Status == LicenseStatus.InvalidLicense) return false;

            // Any status not matched above is refused.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunTaskInUIBackground(Action dowork)
        {
            // DispatcherTimer ticks on the dispatcher of the thread that creates it, so this must
            // be called from the UI thread; stopping on the first tick runs the work once, about
            // 50 ms later.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            timer.Tick += (sender, args) =>
            {
                timer.Stop();
                dowork.Invoke();
            };
            timer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AlertLicenseLimit(JobType type)
        {
            LicenseInfo palInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            // A valid subscription sees no limits message.
            if (palInfo.IsValid) return;
            
            if (palInfo.Status == LicenseStatus.Trial)
            {
                var content = (string)null;
                // The figures 200 and 100 match the IMPORT and DELETE thresholds enforced in
                // AlertLicenseExceedLimit; for any other job type content stays null.
                if (type == JobType.IMPORT)
                    content = string.Format(Properties.Resources.ImportTrialLimits, 200, 50);
                else if (type == JobType.EXPORT)
                    content = string.Format(Properties.Resources.ExportTrialLimits, 50);
                else if (type == JobType.DELETE)
                    content = string.Format(Properties.Resources.DeleteTrialLimits, 100);

                UIManager.ShowPopupAlert(Properties.Resources.TrialLimits, content);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Hook(JobType type)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AlertLicenseExceedLimit(JobType type)
        {
            LicenseInfo palInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
            bool isSuccess = true;
            int count = 0;
            if(palInfo.IsValid)
                return true;

            var content = string.Format(Properties.Resources.TrialLimitsExceeded);

            // Only IMPORT and DELETE totals are compared; any other job type keeps isSuccess true
            // and count 0.
            if (type == JobType.IMPORT)
            {
                metrics.TryGetValue(HistoryAction.IMPORT, out count);
                if (count >= 200)
                    isSuccess = false;
            }
            else if (type == JobType.DELETE)
            {
                metrics.TryGetValue(HistoryAction.DELETE, out count);
                if (count >= 100)
                    isSuccess = false;
            }

            // The dialog is deferred to the dispatcher, while the result is returned right away.
            if (!isSuccess)
                RunTaskInUIBackground(() => {
                    RadWindow.Alert(new DialogParameters { Header = Properties.Resources.TrialLimits, Content = content });
                });

            // Because count stays 0 for other types, the review prompt can follow only an IMPORT
            // or DELETE check whose stored total exceeds 3.
            if (count > 3 && !s_shownReview)
                Helpers.ReviewHelper.ShowReview(false);

            return isSuccess;
        }
    }
}
