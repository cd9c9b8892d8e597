/*
 * Covers the licence, update, crash report, mapping archive, settings archive, proxy and online
 * backup services through ServiceFactory. Local HTTP servers answer them, and TestAppFolder
 * provides the company files. Static URLs and settings are set before each call, and servers live
 * inside using blocks so they stop after each test. A background TcpListener thread acts as the
 * proxy, answering every request with an empty JSON object. The online backup tests go through
 * RunOnlineBackup, which adds records to a company file, starts one processor task per record
 * type, and returns the folder whose CSV files the tests then read.
 */
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using QBService;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;
using ReportServer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UpdateServer;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The desktop jobs behind the licence, update, crash report, mapping and network dialogs,
    /// through the services their view models call, against the vendor-server stand-ins.
    /// </summary>
    [Collection("ServiceFactory")]
    public class JobsServicesTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh folder, whose LicenseServer records the requests it receives.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-jobs");

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void OnboardingThenAnUploadedLicenceTheServerRefusesStaysInvalidAfterARestart()
        {
            // OnboardingViewModel stores the name and e-mail, then validates: no key, still a trial.
            ServiceFactory.SettingsService.SetProperty("onboardingname", "Ada Lovelace");
            ServiceFactory.SettingsService.SetProperty("onboardingemailid", "ada@example.org");
            // With no key stored, validation returns Trial, and the licence server has received a
            // POST to /installation.
            Assert.Equal(LicenseStatus.Trial, ServiceFactory.LicenseService.ValidateLicense());
            Assert.Contains("POST /installation", app.LicenseServer.Requests);

            // MainViewModel.OnBrowseCommand: WriteLicense, then ValidateLicense.
            string licenceFile = Path.Combine(app.Folder, "dalteren.lic");
            File.WriteAllText(licenceFile, "AAAAA-BBBBB-CCCCC-DDDDD\n");
            // WriteLicense succeeds for an existing file even though the server then refuses the
            // key; the next assert shows the missing path returns false.
            Assert.True(ServiceFactory.LicenseService.WriteLicense(licenceFile));
            Assert.Equal(LicenseStatus.InvalidLicense, ServiceFactory.LicenseService.ValidateLicense());
            Assert.False(ServiceFactory.LicenseService.WriteLicense(Path.Combine(app.Folder, "missing.lic")));

            // RegistrationModel.Register with another key: refused too, and the status stays.
            Assert.Equal(LicenseStatus.InvalidLicense, ServiceFactory.LicenseService.Register("EEEEE-FFFFF-GGGGG-HHHHH"));
            // A new service started from the same folder reads the stored status, which shows that
            // the refusal survives a restart.
            LicenseService restarted = new LicenseService();
            restarted.Start();
            Assert.Equal(LicenseStatus.InvalidLicense, restarted.GetSubscriptionInfo().Status);
            Assert.False(restarted.GetSubscriptionInfo().IsValid);
        }

        [Fact]
        public void CheckNowReportsOnlyALaterVersionFromTheVersionsFile()
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            Version current = Version.Parse(info.Version);
            Version older = new Version(0, 9, 0, 0), newer = new Version(current.Major + 1, 0, 0, 0), newest = new Version(current.Major + 1, 2, 0, 0);
            string versions = Path.Combine(app.Folder, "versions.txt");
            // Each line holds, separated by tabs, the app id, version, date, download URL and
            // notes. At first only an older version of this app and a newer one of another app are
            // listed, so there is no update.
            File.WriteAllLines(versions, new[]
            {
                "DalterenTests\t" + older + "\t2020-01-01\thttp://127.0.0.1/old.exe\tOld",
                "OtherApp\t" + new Version(current.Major + 5, 0) + "\t2024-01-01\thttp://127.0.0.1/other.exe\tOther app",
            });
            using (VersionsUpdateServer server = new VersionsUpdateServer(versions))
            {
                ServiceFactory.SettingsService.SetProperty(Settings.UPDATE_SERVER_KEY, server.Url);
                Assert.Null(ServiceFactory.AppUpdateService.CheckNow());

                // Two later versions are appended. CheckNow reports the highest one and lists the
                // notes newest first, and the quotes in one note must come through unchanged.
                File.AppendAllLines(versions, new[]
                {
                    "DalterenTests\t" + newer + "\t2024-02-01\thttp://127.0.0.1/new.exe\tFaster import",
                    "DalterenTests\t" + newest + "\t2024-03-01\thttp://127.0.0.1/newest.exe\tSmaller \"zip\"",
                });
                UpdateInfo update = ServiceFactory.AppUpdateService.CheckNow();
                Assert.Equal(newest.ToString(), update.upgradeEdition);
                Assert.Equal("http://127.0.0.1/newest.exe", update.downloadurl);
                Assert.Equal(new[] { "Smaller \"zip\"", "Faster import" }, update.releaseNotes.Select(r => r.description).ToArray());
            }
        }

        [Fact]
        public void ASavedCrashIsPostedToTheReportServerAndThenForgotten()
        {
            using (StoringReportServer server = new StoringReportServer(Path.Combine(app.Folder, "reports")))
            {
                CrashReportService.CrashReportURL = server.Url + "api/services/app/Home/CrashReport";
                // Calling the handler directly saves the crash as a Dump file under CrashReport
                // without ending the process.
                ServiceFactory.CrashReportService.CurrentDomain_UnhandledException(this, new UnhandledExceptionEventArgs(new InvalidOperationException("import crashed at row 7"), false));
                Assert.True(ServiceFactory.FilePersistenceService.BinaryFileExists("CrashReport", "Dump"));

                // Start sends the saved dump to the report URL in the background, hence the wait.
                ServiceFactory.CrashReportService.Start();
                Assert.True(WaitFor(() => server.Reports.Count > 0, 30));
                string report = File.ReadAllText(server.Reports[0]);
                Assert.StartsWith("/api/services/app/Home/CrashReport", report);
                Assert.True(report.Contains("import crashed at row 7"), report);
                // After the post, the dump is deleted, polled for up to 10 seconds.
                Assert.True(WaitFor(() => !ServiceFactory.FilePersistenceService.BinaryFileExists("CrashReport", "Dump"), 10));
            }
        }

        [Fact]
        public void AMappingsZipRoundTripKeepsEveryMapping()
        {
            List<MappingConfig> saved = new List<MappingConfig>
            {
                NewMapping("Invoices from shop", EntityType.Invoice, "Invoice No"),
                NewMapping("Invoices from bank", EntityType.Invoice, "Ref"),
                NewMapping("Customers", EntityType.Customer, "Name"),
            };
            // CreateOrUpdateMappingConfig saves in the background and then calls back, so the
            // countdown waits for all three saves.
            CountdownEvent written = new CountdownEvent(saved.Count);
            saved.ForEach(m => MappingService.CreateOrUpdateMappingConfig(m, () => written.Signal()));
            Assert.True(written.Wait(10000));

            string zip = Path.Combine(app.Folder, "mappings.zip");
            MappingService.ExportMappings(zip);
            CountdownEvent deleted = new CountdownEvent(saved.Count);
            saved.ForEach(m => MappingService.DeleteMappingConfig(m.Entity, m.Name, () => deleted.Signal()));
            Assert.True(deleted.Wait(10000));
            // After the deletes no invoice mapping is left, so anything read after the import
            // comes from the zip.
            Assert.Empty(MappingService.ReadMappingConfigs(EntityType.Invoice));

            MappingService.ImportrMappings(zip);
            // The headers are sorted so the check does not depend on the order in which the
            // mappings are read.
            Assert.Equal(new[] { "Invoice No", "Ref" }, MappingService.ReadMappingConfigs(EntityType.Invoice).Select(m => m.Lines[0].FileHeader).OrderBy(h => h));
            MappingConfig customers = Assert.Single(MappingService.ReadMappingConfigs(EntityType.Customer));
            Assert.Equal("Customers", customers.Name);
            Assert.Equal("Name", customers.Lines[0].FileHeader);
        }

        [Fact]
        public void TheSettingsZipRoundTripRestoresTheSettings()
        {
            // MainViewModel.OnDownloadSettings, then OnUploadSettings after the settings changed.
            ServiceFactory.SettingsService.SetProperty("multiuser", "true");
            ManualResetEventSlim stored = new ManualResetEventSlim();
            // AddFile stores the lookup list in the background and sets the event when it is done.
            ServiceFactory.FilePersistenceService.AddFile("FileLookups", "ItemSalesTax", new List<FileLookup> { new FileLookup { FileText = "GST", QuickBooksName = "Tax" } }, stored.Set);
            Assert.True(stored.Wait(10000));
            string zip = Path.Combine(app.Folder, Constants.SettingsArchiveName);
            // The archive is taken while multiuser is "true" and the lookup file exists.
            ServiceFactory.FilePersistenceService.ZipFiles(Constants.UserConfiguration, zip);
            // Both changes come after the zip, so only UnZipFiles can bring the values back.
            ServiceFactory.SettingsService.SetProperty("multiuser", "false");
            // Backslashes become slashes so that the path also resolves where '/' is the
            // separator.
            File.Delete(ServiceFactory.FilePersistenceService.GetSystemFilePath("FileLookups", "ItemSalesTax", "xml").Replace('\\', '/'));

            ServiceFactory.FilePersistenceService.UnZipFiles(Constants.UserConfiguration, zip, true);
            // The running service reads the uploaded file, and its next write keeps it.
            Assert.Equal("true", ServiceFactory.SettingsService.GetProperty("multiuser"));
            ServiceFactory.SettingsService.SetProperty("onboardingname", "Ada Lovelace");
            // A new SettingsService reads the settings file from disk, which shows the restored
            // value was saved and not only held in memory.
            SettingsService restarted = new SettingsService();
            restarted.Start();
            Assert.Equal("true", restarted.GetProperty("multiuser"));
            List<FileLookup> lookups = (List<FileLookup>)ServiceFactory.FilePersistenceService.GetFile("FileLookups", "ItemSalesTax", typeof(List<FileLookup>));
            Assert.Equal("Tax", Assert.Single(lookups).QuickBooksName);
        }

        [Fact]
        public void TheSavedProxyCarriesTheVendorRequests()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            List<string> seen = new List<string>();
            // The thread is a background thread, so a blocked AcceptTcpClient never keeps the test
            // process alive.
            Thread serve = new Thread(() => AnswerAsProxy(proxy, seen)) { IsBackground = true };
            serve.Start();
            try
            {
                NetworkSetting setting = new NetworkSetting { ProxyHost = "127.0.0.1", ProxyPort = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString() };
                // NetworkSettingsViewModel.Persist: checks the proxy, then stores it.
                Assert.True(ServiceFactory.HttpService.IsProperProxy(setting));
                ManualResetEventSlim stored = new ManualResetEventSlim();
                ServiceFactory.FilePersistenceService.AddFile("NetworkSettings", "Proxy.json", setting, stored.Set);
                Assert.True(stored.Wait(10000));

                // The reserved .invalid domain never resolves, so the update check can only get
                // through the saved proxy. The empty JSON reply means there is no update.
                ServiceFactory.SettingsService.SetProperty(Settings.UPDATE_SERVER_KEY, "http://updates.dalteren.invalid/");
                Assert.Null(ServiceFactory.AppUpdateService.CheckNow());
                // A proxy receives the full URL in the request line, so the test matches the whole
                // address, including appId.
                lock (seen) Assert.Contains(seen, l => l.StartsWith("GET http://updates.dalteren.invalid/update/check?appId=DalterenTests"));
            }
            finally
            {
                // Stopping the listener makes AcceptTcpClient throw, which ends the serving loop.
                proxy.Stop();
            }
        }

        private static MappingConfig NewMapping(string name, EntityType entity, string header)
        {
            MappingConfig config = new MappingConfig(name, MappingType.MULTI_LINE) { Entity = entity };
            // Each config gets a single line, and the header differs per config, so the round trip
            // can tell them apart.
            config.Lines = new List<MappingLine> { new MappingLine { Key = "RefNumber", FileHeader = header } };
            return config;
        }

        /// <summary>Answers every request with an empty JSON object, keeping each request line.</summary>
        private static void AnswerAsProxy(TcpListener proxy, List<string> seen)
        {
            while (true)
            {
                TcpClient client;
                // Any failure to accept, such as the one after Stop, ends the thread.
                try { client = proxy.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string line = reader.ReadLine();
                    lock (seen) seen.Add(line);
                    // Reads and discards header lines up to the blank line that ends them; no
                    // request body is read.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    // Content-Length 2 covers the "{}" body, and Connection: close tells the
                    // client the connection ends with this reply.
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 2\r\nConnection: close\r\n\r\n{}");
                    stream.Write(answer, 0, answer.Length);
                }
            }
        }

        /// <summary>
        /// Unlike the assert-based helpers, this one returns false on timeout and leaves the assert
        /// to its caller.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Runs the online backup's processor for one record type (and for the other types given, each
        /// one second after the one before, so their export jobs overlap) on a company file that holds
        /// the given records, and returns the folder it wrote to.
        /// </summary>
        private string RunOnlineBackup(string entity, string requests, params string[] others)
        {
            string a = Path.Combine(app.Folder, "A.qbw"), folder = Path.Combine(app.Folder, "Backup");
            Directory.CreateDirectory(folder);
            ProgramStart.InitParsers();
            // The records are added to A.qbw before it becomes the current company file, so the
            // processors read them.
            TestAppFolder.Host(a, requests);
            TestAppFolder.UseCompanyFile(a);
            // The date range runs from 2000 to tomorrow, so every record just added falls inside
            // it.
            System.Threading.Tasks.Task[] jobs = new[] { entity }.Concat(others).Select(type => OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(ESConstants.ConvertToEntity(type),
                new ExportDetails { StartDate = new DateTime(2000, 1, 1), EndDate = DateTime.Now.AddDays(1), MigrationFolder = folder, AutoEvent = new AutoResetEvent(false) }))
                .Select((processor, i) => System.Threading.Tasks.Task.Factory.StartNew(() => { Thread.Sleep(1000 * i); return processor.Process(); }, System.Threading.Tasks.TaskCreationOptions.LongRunning)).ToArray();
            // All tasks must finish within 120 seconds.
            Assert.True(System.Threading.Tasks.Task.WaitAll(jobs, TimeSpan.FromSeconds(120)), "the job did not end");
            return folder;
        }

        [Fact]
        public void TheOnlineBackupOfItemsWritesTheInventoryItemsToTheirOwnFile()
        {
            // OnlineMigrationViewModel.OnStartExport for the item list of the backup.
            string folder = RunOnlineBackup(ESValidConstants.OBJ_XST_ITEM,
                "<ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" +
                "<ItemNonInventoryAddRq><ItemNonInventoryAdd><Name>Paper Bags</Name></ItemNonInventoryAdd></ItemNonInventoryAddRq>");

            // Only the inventory item may appear in ItemInventory.csv; the non-inventory item must
            // not.
            string inventory = File.ReadAllText(Path.Combine(folder, "ItemInventory.csv"));
            Assert.Contains("Flour", inventory);
            Assert.DoesNotContain("Paper Bags", inventory);
        }

        [Fact]
        public void TheOnlineBackupOfCustomersWritesEachParentBeforeItsSubCustomers()
        {
            // A sub-customer whose name sorts before its top-level parent, and its own sub-customer.
            string folder = RunOnlineBackup(ESValidConstants.OBJ_XST_CUSTOMER,
                "<CustomerAddRq><CustomerAdd><Name>Zed Foods</Name></CustomerAdd></CustomerAddRq>" +
                "<CustomerAddRq><CustomerAdd><Name>Bakery</Name><ParentRef><FullName>Zed Foods</FullName></ParentRef></CustomerAdd></CustomerAddRq>" +
                "<CustomerAddRq><CustomerAdd><Name>Counter</Name><ParentRef><FullName>Zed Foods:Bakery</FullName></ParentRef></CustomerAdd></CustomerAddRq>");

            List<string> lines = File.ReadAllLines(Path.Combine(folder, "Customer-0.csv")).ToList();
            // FindIndex returns the first matching line, or -1 when there is none. A sub-customer
            // line that also holds its parent's name therefore does not move the parent's index.
            int zed = lines.FindIndex(l => l.Contains("Zed Foods")), bakery = lines.FindIndex(l => l.Contains("Bakery")), counter = lines.FindIndex(l => l.Contains("Counter"));
            // The parent must be present and must come before Bakery, which must come before
            // Counter.
            Assert.True(zed >= 0 && zed < bakery && bakery < counter, string.Join("\n", lines));
        }

        [Fact]
        public void TheOnlineBackupOfAccountsWritesEachParentBeforeItsSubAccounts()
        {
            // A sub-account whose name sorts before its top-level parent, and its own sub-account.
            string folder = RunOnlineBackup(ESValidConstants.OBJ_ACCOUNT,
                "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Bakery</Name><ParentRef><FullName>Rent</FullName></ParentRef><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Counter</Name><ParentRef><FullName>Rent:Bakery</FullName></ParentRef><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");

            List<string> lines = File.ReadAllLines(Path.Combine(folder, "Migration_Account0.csv")).ToList();
            // As with customers, Rent must be found and must come before Bakery, which must come
            // before Counter.
            int rent = lines.FindIndex(l => l.Contains("Rent")), bakery = lines.FindIndex(l => l.Contains("Bakery")), counter = lines.FindIndex(l => l.Contains("Counter"));
            Assert.True(rent >= 0 && rent < bakery && bakery < counter, string.Join("\n", lines));
        }

        [Fact]
        public void TwoOnlineBackupsRunningAtOnceEachWriteTheirOwnFile()
        {
            // The customers' export job ends while the vendors' processor still waits for its own.
            string folder = RunOnlineBackup(ESValidConstants.OBJ_XST_CUSTOMER,
                "<CustomerAddRq><CustomerAdd><Name>Zed Foods</Name></CustomerAdd></CustomerAddRq>" +
                "<VendorAddRq><VendorAdd><Name>Mill Supply</Name></VendorAdd></VendorAddRq>", ESValidConstants.OBJ_XST_VENDOR);

            // Customers and vendors each end up in their own file, although the two jobs ran at
            // the same time.
            Assert.Contains("Zed Foods", File.ReadAllText(Path.Combine(folder, "Customer-0.csv")));
            Assert.Contains("Mill Supply", File.ReadAllText(Path.Combine(folder, "Vendor_export_0.csv")));
        }
    }
}
