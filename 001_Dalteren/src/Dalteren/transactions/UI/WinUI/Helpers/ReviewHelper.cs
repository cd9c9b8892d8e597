/*
 * Shows the review dialog unless the stored review-done setting parses as true; forceView shows it
 * anyway. A missing or unparseable setting leaves done false, so the dialog appears.
 */
using GalaSoft.MvvmLight.Command;
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public class ReviewHelper
    {
        public static void ShowReview(bool forceView)
        {
            var reviewDone = ServiceFactory.SettingsService.GetProperty(ConfigConstants.REVIEW_DONE);
            bool done = false;
            bool.TryParse(reviewDone, out done);
            if (!done || forceView)
            {
                var reviewModel = new ReviewViewModel();
                reviewModel.ShowDialog();
            }
        }
    }
}
