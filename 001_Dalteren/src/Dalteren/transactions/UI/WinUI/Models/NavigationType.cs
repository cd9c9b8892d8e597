/*
 * Names 44 navigation targets, numbered in declaration order from Home at 0 to None at 43. These
 * include pages, settings, account actions, view changes and connection commands.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public enum NavigationType
    {
        Home,
        Import,
        Export,
        Delete,
        ImportSettings,
        NetworkSettings,
        ImportMappings,
        ExportMappings,
        ImportHistory,
        IncreaseFont,
        DecreaseFont,
        FullScreenMode,
        ImportAlert,
        Guide,
        CheckForUpdate,
        About,
        SendReport,
        TakeScreenshot,
        BuyNow,
        Register,
        Renew,
        UploadLicense,
        Screensharing,
        SampleTemplate,
        ConnectToQuickBooks,
        BrowseCompanyFile,
        DisconnectCurrentCompany,
        Exit,
        FTP,
        GoogleDrive,
        Email,
        Database,
        Review,
        DownloadSettings,
        UploadSettings,
        ExportScheduleList,
        ImportAutomation,
        PDFToExcel,
        ImageToExcel,
        MigrationDesktop,
        MigrationOnline,
        Backup,
        UPSStore,
        /// <summary>
        /// None is last at 43, so an unset NavigationType reads as Home, not None.
        /// </summary>
        None
    }
}
