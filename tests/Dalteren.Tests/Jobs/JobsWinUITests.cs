/*
 * Runs three desktop jobs against a new app folder per test. The start-up update check runs
 * against a local versions server that counts the checks it answers. A PDF is turned into a
 * spreadsheet through a local converter server. Import settings make a round trip through a zipped
 * copy of the user configuration. Each test instance starts the services in its own temporary
 * folder through the app field, and Dispose stops them and deletes that folder.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI;
using Dalteren.transactions.UI.WinUI.Helpers;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using Dalteren.transactions.UI.WinUI.Manager;
using ImportService;
using ImportService.Helper;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PdfConverterServer;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using UpdateServer;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The desktop jobs whose first step is a WinUI helper or manager: update check, PDF to Excel,
    /// and the import settings kept through a settings zip.
    /// </summary>
    [Collection("ServiceFactory")]
    public class JobsWinUITests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a new folder and freshly
        /// started services.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-jobs-ui");

        public void Dispose()
        {
            app.Dispose();
        }

        /// <summary>The versions stand-in, counting the update checks it answers.</summary>
        private sealed class CountingUpdateServer : VersionsUpdateServer
        {
            /// <summary>
            /// This is a field and not a property so that Interlocked.Increment can take it by ref.
            /// </summary>
            public int Checks;

            public CountingUpdateServer(string versionsFile) : base(versionsFile) { }

            protected override void Answer(HttpListenerContext context)
            {
                // The count goes up before the base answers, so a check is counted even if
                // answering it fails.
                Interlocked.Increment(ref Checks);
                base.Answer(context);
            }
        }

        [Fact]
        public void TheStartupUpdateCheckRunsAtMostOnceADayUnlessTurnedOffAndAnOlderVersionIsNoUpdate()
        {
            string versions = Path.Combine(app.Folder, "versions.txt");
            File.WriteAllText(versions, "DalterenTests\t0.0.1.0\t2020-01-01\thttp://127.0.0.1/old.exe\tOld\n");
            using (CountingUpdateServer server = new CountingUpdateServer(versions))
            {
                // This points the update manager at the local server, so every check below lands
                // on the counter.
                ServiceFactory.SettingsService.SetProperty(Settings.UPDATE_SERVER_KEY, server.Url);
                // MainViewModel.DisableUdpateChecks stores "true" when the checks are turned off.
                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableCheckForUpdate, Constants.StatusTrue);
                // With checks turned off, Init stamps no last-check date, and the Null assertion
                // shows that no check ran.
                ExcelTransactionsUpdateManager.Init();
                Assert.Null(ServiceFactory.SettingsService.GetProperty(GlobalConstants.SETTINGS_UPDATE_LAST_CHECK));

                ServiceFactory.SettingsService.SetProperty(Constants.AlwaysEnableCheckForUpdate, Constants.StatusFalse);
                ExcelTransactionsUpdateManager.Init();
                // The stamp is compared in the DB date format, which shows that the check ran and
                // was dated today.
                Assert.Equal(DateTime.Today.ToString(GlobalConstants.DATE_FORMAT_DB), ServiceFactory.SettingsService.GetProperty(GlobalConstants.SETTINGS_UPDATE_LAST_CHECK));
                Assert.Equal(1, server.Checks);

                // A check already ran today: the next start does not check again.
                ExcelTransactionsUpdateManager.Init();
                Assert.Equal(1, server.Checks);

                // Backdating the stamp by one day opens the once-a-day gate again, so the count
                // goes from 1 to 2.
                ServiceFactory.SettingsService.SetProperty(GlobalConstants.SETTINGS_UPDATE_LAST_CHECK, DateTime.Today.AddDays(-1).ToString(GlobalConstants.DATE_FORMAT_DB));
                ExcelTransactionsUpdateManager.Init();
                Assert.Equal(2, server.Checks);
            }
        }

        [Fact]
        public void APdfStatementComesBackAsASpreadsheetOfItsTextLines()
        {
            using (PdfTextConverterServer server = new PdfTextConverterServer())
            {
                // PDFToExcel reads the converter's address from the app's PDF2ExcelURI setting.
                Type settings = typeof(PDFToExcel).Assembly.GetType("Dalteren.transactions.UI.WinUI.Properties.Settings");
                // The settings class is looked up by name in the app's assembly. Its static
                // Default instance is read with a null target, and the address set on that shared
                // instance stays for the rest of the process.
                settings.GetProperty("PDF2ExcelURI").SetValue(settings.GetProperty("Default").GetValue(null), server.Url);
                string pdf = Path.Combine(app.Folder, "statement.pdf");
                // There are three rows with the header first, so the sheet should hold the header
                // at row 0 and the two entries at rows 1 and 2.
                TablePdf.Write(pdf, new[]
                {
                    new[] { "Date", "Description", "Amount" },
                    new[] { "03/01/2024", "Office rent", "1200.00" },
                    new[] { "03/02/2024", "Coffee", "4.50" },
                });

                // The spreadsheet is checked after this call, so a failure that stops the file
                // from being written still shows up as a missing file.
                try { PDFToExcel.ConvertPDFToExcel(pdf, app.Folder); }
                catch (Exception) { } // the result popup needs WPF, which Mono lacks

                using (FileStream stream = File.OpenRead(Path.Combine(app.Folder, "statement" + AppConstants.XLS_FILE_EXTENSION)))
                {
                    ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                    // LastRowNum is zero-based, so 2 means three rows: the header plus two
                    // entries.
                    Assert.Equal(2, sheet.LastRowNum);
                    // The cells are read as strings, so amounts keep their text form, for example
                    // 1200.00 rather than 1200.
                    Assert.Equal(new[] { "03/01/2024", "Office rent", "1200.00" }, sheet.GetRow(1).Cells.Select(c => c.StringCellValue));
                    Assert.Equal("4.50", sheet.GetRow(2).GetCell(2).StringCellValue);
                }
            }
        }

        [Fact]
        public void ImportSettingsComeBackFromADownloadedSettingsZip()
        {
            ImportSetting setting = ImportConstantHelper.GetUserImportSetting();
            setting.DateFormat = "";
            // A blank date format and a zero size are the values that go into the zip, so the
            // values read back at the end come from them.
            setting.AutoCreatedColumnsSize = 0;
            ManualResetEventSlim saved = new ManualResetEventSlim();
            // Saving ends through the callback, and waiting up to 10 seconds makes sure the file
            // is written before it is zipped.
            ImportConstantHelper.SaveImportSetting(setting, saved.Set);
            Assert.True(saved.Wait(10000));

            // MainViewModel.OnDownloadSettings, then OnUploadSettings after the settings changed.
            string zip = Path.Combine(app.Folder, "settings.zip");
            ServiceFactory.FilePersistenceService.ZipFiles(Constants.UserConfiguration, zip);
            setting.DateFormat = "dd.MM.yyyy";
            // The event is reset so that the wait below sees only the second save's callback.
            saved.Reset();
            ImportConstantHelper.SaveImportSetting(setting, saved.Set);
            Assert.True(saved.Wait(10000));
            // Unzipping over the configuration folder replaces the dd.MM.yyyy setting saved just
            // above.
            ServiceFactory.FilePersistenceService.UnZipFiles(Constants.UserConfiguration, zip, true);

            ImportSetting restored = ImportConstantHelper.GetUserImportSetting();
            // The zipped blank format and zero size are read back as MM/dd/yyyy and 20, the same
            // values TestAppFolder.Setting uses.
            Assert.Equal("MM/dd/yyyy", restored.DateFormat);
            Assert.Equal(20, restored.AutoCreatedColumnsSize);
        }
    }
}
