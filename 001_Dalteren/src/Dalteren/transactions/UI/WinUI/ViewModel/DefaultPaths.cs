namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// Default folders the dialogs start in; environment variables are expanded by the caller.
    /// </summary>
    public static class DefaultPaths
    {
        public const string EXPORT_FOLDER_PATH = @"%USERPROFILE%\Documents";
    }
}
