using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using LicenseServer;
using QBService;
using QBXMLRP2Lib;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The import job: a file read and mapped, handed to Importer.BulkImport by the program's Import
    /// runner, sent to the host stand-in's company file, with its history record.
    /// ServiceFactory and QBSessionManager are static, so these tests share one collection.
    /// </summary>
    [Collection("ServiceFactory")]
    public class ImportJobTests : IDisposable
    {
        private readonly string home = Path.Combine(Path.GetTempPath(), "dalteren-import-" + Guid.NewGuid().ToString("N"));
        private readonly string companyFile;
        private readonly RefusingLicenseServer licenseServer = new RefusingLicenseServer();

        public ImportJobTests()
        {
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            ServiceFactory.AppName = "Dalteren.Tests." + Guid.NewGuid().ToString("N");
            ServiceFactory.AppId = "DalterenTests";
            ServiceFactory.APP_FOLDER = "Dalteren";
            ServiceFactory.Init();
            ProgramStart.InitParsers();
            ServiceFactory.SettingsService.SetProperty(Settings.LICENSE_SERVER_KEY, licenseServer.Url);
            var nc = new NLog.Config.LoggingConfiguration(); var ct = new NLog.Targets.FileTarget { FileName = "/tmp/importc/nlog.txt", Layout = "${logger} ${message} ${exception:format=tostring}" }; nc.AddTarget("c", ct); nc.LoggingRules.Add(new NLog.Config.LoggingRule("*", NLog.LogLevel.Debug, ct)); NLog.LogManager.Configuration = nc; //DBG
            companyFile = Path.Combine(home, "Company.qbw");
            QBSessionManager.CloseQBConnection();
            QBSessionManager.OpenQBConnection(companyFile);
        }

        public void Dispose()
        {
            QBSessionManager.CloseQBConnection();
            ServiceFactory.Stop();
            licenseServer.Dispose();
            try { Directory.Delete(home, true); }
            catch (IOException) { }
        }

        private static ImportSetting Setting()
        {
            return new ImportSetting
            {
                DateFormat = "MM/dd/yyyy",
                ApplyTxnNoFromFile = true,
                FindTxnStrategy = FindTxnStrategy.BY_REF_NO,
                InsertStrategy = InsertStrategy.DUPLICATE,
                ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME,
                CustomerLookUpStrategy = LookUpStrategy.FULL_NAME,
                VendorLookUpStrategy = LookUpStrategy.FULL_NAME,
                EmployeeLookUpStrategy = LookUpStrategy.FULL_NAME,
                TaxCodeLookUpStrategy = LookUpStrategy.FULL_NAME,
                ClassLookUpStrategy = LookUpStrategy.FULL_NAME,
                AutoCreateItem = true,
                AutoCreateCustomer = true,
                AutoCreateAccount = true,
                AutoCreateClass = true,
                DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError,
                AutoCreatedColumnsSize = 20
            };
        }

        private static MappingConfig Invoices()
        {
            return new MappingConfig
            {
                Name = "Invoices",
                Entity = EntityType.Invoice,
                Lines = new List<MappingLine>
                {
                    new MappingLine("Number", "Invoice No") { Selected = true },
                    new MappingLine("Customer", "Customer") { Selected = true },
                    new MappingLine("InvoiceDate", "Date") { Selected = true },
                    new MappingLine("Item", "Item") { Selected = true },
                    new MappingLine("Quantity", "Qty") { Selected = true },
                    new MappingLine("Rate", "Rate") { Selected = true },
                }
            };
        }

        /// <summary>Reads, maps and imports the file as the scheduled import hands it on, and waits for the job.</summary>
        private ExternalStore.Executor.Import Run(string name, string content, MappingConfig mapping, ImportSetting setting)
        {
            string file = Path.Combine(home, name);
            File.WriteAllText(file, content);
            FileParserRequest request = new FileParserRequest { Path = file };
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            List<PRIVERIOEntity> rows = MappingService.getEntityList(setting, mapping, file, sheet);
            AutoResetEvent done = new AutoResetEvent(false);
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping }, done, sheet, file);
            import.SendtoQB(rows, true, setting);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            return import;
        }

        private string Host(string requests)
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

        [Fact]
        public void ImportsThreeInvoicesWithTheirCustomerAndItemAndRecordsTheHistory()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");

            ExternalStore.Executor.Import import = Run("invoices.csv",
                "Invoice No,Customer,Date,Item,Qty,Rate\n" +
                "INV-1,Oak Bakery,01/05/2024,Baking,2,10\n" +
                "INV-2,Oak Bakery,01/06/2024,Baking,1,10\n" +
                "INV-3,Oak Bakery,01/07/2024,Baking,3,10\n", Invoices(), Setting());

            string invoices = Host("<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
            File.WriteAllText("/tmp/importc/company.xml", File.ReadAllText(companyFile)); //DBG
            foreach (string number in new[] { "INV-1", "INV-2", "INV-3" })
                Assert.Contains("<RefNumber>" + number + "</RefNumber>", invoices);
            Assert.Contains("<FullName>Oak Bakery</FullName>", invoices);
            Assert.Contains("<FullName>Baking</FullName>", invoices);

            History history = ServiceFactory.HistoryManager.GetAll().Single();
            Assert.Equal(HistoryAction.IMPORT, history.Action);
            Assert.Equal(3, history.SuccessCount);
            Assert.Equal(0, history.ErrorCount);
            Assert.Equal(3, import.SuccessCount);
        }
    }
}
