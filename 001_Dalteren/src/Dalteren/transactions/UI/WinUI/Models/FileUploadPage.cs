namespace Dalteren.transactions.UI.WinUI.Models
{
    /// <summary>
    /// Pages of the import wizard, by their index in ImportViewModel.CurrentPage.
    /// </summary>
    public enum FileUploadPage
    {
        /// <summary>The page where the file, the entity and the sheet are chosen.</summary>
        UploadSourceFile = 1
    }
}
