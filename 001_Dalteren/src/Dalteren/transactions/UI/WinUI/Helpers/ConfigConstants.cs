namespace Dalteren.transactions.UI.WinUI.Helpers
{
    /// <summary>
    /// Keys of the settings the app keeps about the user.
    /// </summary>
    public static class ConfigConstants
    {
        /// <summary>"true" once the user has left a review.</summary>
        public static string REVIEW_DONE = "ReviewDone";
    }
}
