/*
 * Defines an action that reads from the settings service whether the review popup was already
 * shown this session. The action opens the review dialog when the popup was not shown, or when
 * forceView is true.
 */
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public class ReviewHelper
    {
        public static void ShowReview(bool forceView)
        {
            Action showReview = () =>
            {
                string reviewPopupShown = ServiceFactory.SettingsService.GetProperty(Constants.Constants.SessionKeys.ReviewPopupShown);
                bool sessionShown = false;
                // A missing or unparsable value leaves sessionShown false, which counts as not
                // shown.
                bool.TryParse(reviewPopupShown, out sessionShown);

                if (!sessionShown || forceView)
                {
                    new ReviewViewModel().ShowDialog();
                }
            };
        }
    }
}
