using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using ImportService.PRIVERIO;
using LicenseServer;
using QBService;
using QBXMLRP2Lib;
using Xunit;
using Xunit.Sdk;

// The program's services and factories are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: Dalteren.Tests.LoopbackCrashReports]

namespace Dalteren.Tests
{
    /// <summary>
    /// The start-up steps that the program runs once per process, run once for all the tests.
    /// </summary>
    internal static class ProgramStart
    {
        /// <summary>Where crash reports go unless a test starts its own report server: a closed port of this machine.</summary>
        public const string CrashReportURL = "http://127.0.0.1:9/api/services/app/Home/CrashReport";

        private static readonly Lazy<bool> parsers = new Lazy<bool>(() => { FileParserFactory.Init(); return true; });

        public static void InitParsers()
        {
            bool done = parsers.Value;
        }
    }

    /// <summary>
    /// Before every test, crash reports are pointed at this machine (the program's default names the
    /// vendor's host); a test may then point them at its own report server. Sounds go to no device.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    internal sealed class LoopbackCrashReportsAttribute : BeforeAfterTestAttribute
    {
        public override void Before(MethodInfo methodUnderTest)
        {
            CrashReportService.CrashReportURL = ProgramStart.CrashReportURL;
            // The test machine has no sound card: there Mono's player of the beep that ends an import
            // never ends and keeps a core busy, so the beep plays on ALSA's null device.
            if (Environment.GetEnvironmentVariable("ALSA_CONFIG_PATH") == null)
            {
                string conf = Path.Combine(Path.GetTempPath(), "dalteren-tests-asound.conf");
                File.WriteAllText(conf, "pcm.!default { type null }\n");
                Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", conf);
            }
        }
    }

    /// <summary>
    /// The program's services started in a temporary folder, as the app start does, with the licence
    /// server stand-in. Disposing closes the host session, stops the services and deletes the folder.
    /// </summary>
    internal sealed class TestAppFolder : IDisposable
    {
        public readonly string Folder;
        public readonly RefusingLicenseServer LicenseServer = new RefusingLicenseServer();

        /// <param name="name">The start of the folder's name.</param>
        /// <param name="configHome">Holds the app folder instead of <see cref="Folder"/>, when the app folder must outlive the test.</param>
        public TestAppFolder(string name, string configHome = null, string appId = "DalterenTests", string appFolder = "Dalteren")
        {
            CrashReportService.CrashReportURL = ProgramStart.CrashReportURL;
            Folder = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome ?? Folder);
            ServiceFactory.AppName = "Dalteren.Tests." + Guid.NewGuid().ToString("N");
            ServiceFactory.AppId = appId;
            ServiceFactory.APP_FOLDER = appFolder;
            ServiceFactory.Init();
            ServiceFactory.SettingsService.SetProperty(Settings.LICENSE_SERVER_KEY, LicenseServer.Url);
        }

        /// <summary>Opens the app's host session (QBSessionManager) anew on the company file <paramref name="name"/> in the folder.</summary>
        public string OpenCompanyFile(string name = "Company.qbw")
        {
            string companyFile = Path.Combine(Folder, name);
            QBSessionManager.CloseQBConnection();
            Assert.Equal(Constants.QB_CONN_STATUS_OPEN, QBSessionManager.OpenQBConnection(companyFile));
            return companyFile;
        }

        /// <summary>Closes the app's host session; the next one the app opens is on the company file, as the app's company session does.</summary>
        public static void UseCompanyFile(string companyFile)
        {
            QBSessionManager.CloseQBConnection();
            Environment.SetEnvironmentVariable(RequestProcessor2.CompanyFileVariable, companyFile);
        }

        /// <summary>
        /// An ended import job deletes the reference files in the background; the next job of the same
        /// process starts after that (or after two seconds, when a job left its file), or its new file
        /// goes with them.
        /// </summary>
        public static void WaitForImportCleanUp()
        {
            string refs = Path.Combine(ServiceFactory.AppPath, ImportService.Helper.DBHelper.FILE_GROUP);
            for (int i = 0; i < 20 && Directory.Exists(refs) && Directory.GetFiles(refs).Length > 0; i++)
                System.Threading.Thread.Sleep(100);
        }

        /// <summary>The shipped sample of the entity.</summary>
        public static string SamplePath(EntityType entity)
        {
            return ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\" + entity + ".csv";
        }

        /// <summary>The import page's settings with transactions found by Ref No, names by full name and no default item type.</summary>
        public static ImportSetting Setting(InsertStrategy insert = InsertStrategy.DUPLICATE, FindTxnStrategy find = FindTxnStrategy.BY_REF_NO)
        {
            return new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = find, InsertStrategy = insert,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME, CustomerLookUpStrategy = LookUpStrategy.FULL_NAME, DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };
        }

        /// <summary>
        /// Imports the shipped sample of the entity (or the file) through its default mapping, with the
        /// mapping lines given added, as the import page does.
        /// </summary>
        public static ExternalStore.Executor.Import ImportSample(EntityType entity, ImportSetting setting, string file = null, params MappingLine[] lines)
        {
            file = file ?? SamplePath(entity);
            MappingConfig mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entity).First();
            mapping.Lines.AddRange(lines);
            FileParserRequest request = new FileParserRequest { Path = file };
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            AutoResetEvent done = new AutoResetEvent(false);
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping }, done, sheet, file);
            import.SendtoQB(MappingService.getEntityList(setting, mapping, file, sheet), true, setting);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            WaitForImportCleanUp();
            return import;
        }

        /// <summary>How many records <paramref name="element"/> the host's answer holds.</summary>
        public static int Count(string xml, string element)
        {
            return System.Text.RegularExpressions.Regex.Matches(xml, "<" + element + ">").Count;
        }

        /// <summary>The first <paramref name="tag"/> of the host's answer.</summary>
        public static string Id(string answer, string tag = "TxnID")
        {
            return System.Text.RegularExpressions.Regex.Match(answer, "<" + tag + ">([^<]+)<").Groups[1].Value;
        }

        /// <summary>Sends requests straight to the host stand-in's company file and returns its answer.</summary>
        public static string Host(string companyFile, string requests)
        {
            RequestProcessor2 processor = new RequestProcessor2();
            processor.OpenConnection2("", "Dalteren.Tests", QBXMLRPConnectionType.localQBD);
            string ticket = processor.BeginSession(companyFile, QBFileMode.qbFileOpenDoNotCare);
            try
            {
                return processor.ProcessRequest(ticket, "<?xml version=\"1.0\"?><?qbxml version=\"13.0\"?><QBXML><QBXMLMsgsRq onError=\"continueOnError\">"
                    + requests + "</QBXMLMsgsRq></QBXML>");
            }
            finally
            {
                processor.EndSession(ticket);
                processor.CloseConnection();
            }
        }

        public void Dispose()
        {
            QBSessionManager.CloseQBConnection();
            Environment.SetEnvironmentVariable(RequestProcessor2.CompanyFileVariable, null);
            ServiceFactory.Stop();
            LicenseServer.Dispose();
            try { Directory.Delete(Folder, true); }
            catch (IOException) { }
        }
    }
}
