using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.StaticData;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using QBService;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// Migration and backup through the processors and the Import runner that the migration view
    /// models call, against the host stand-in's company files; the start-up static data; the licence gate.
    /// </summary>
    [Collection("ServiceFactory")]
    public class WinUITests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, settings
        /// and company files.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-winui");

        public WinUITests()
        {
            // Parser set-up runs once per process through a Lazy, so calling it from every test
            // costs nothing after the first call.
            ProgramStart.InitParsers();
            // Closing here means a session left open by an earlier test is not reused for this
            // test's company files.
            QBSessionManager.CloseQBConnection();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static void Within(Action work)
        {
            // The job runs on a pool thread, and Wait returns false after 120 seconds, so a stuck
            // job fails the test instead of hanging it. An exception inside the job comes out of
            // Wait as an AggregateException.
            Assert.True(Task.Run(work).Wait(TimeSpan.FromSeconds(120)), "the job did not end");
        }

        /// <summary>As the view models' OnStartExport: one ExportDetails per entity, sharing the wait handle.</summary>
        private static ExportDetails Details(string folder, AutoResetEvent autoEvent)
        {
            // The range runs from 2000 to tomorrow, so records dated any day up to today fall
            // inside it, including the 2024 records made below.
            return new ExportDetails { StartDate = new DateTime(2000, 1, 1), EndDate = DateTime.Now.AddDays(1), MigrationFolder = folder, AutoEvent = autoEvent };
        }

        [Fact]
        public void MigratesClassesCustomersThenTheirInvoicesAndBillsFromCompanyFileAToB()
        {
            string a = Path.Combine(app.Folder, "A.qbw"), b = Path.Combine(app.Folder, "B.qbw"), folder = Path.Combine(app.Folder, "Migration");
            Directory.CreateDirectory(folder);
            // A single batch seeds A with terms, a class, a customer on those terms, a vendor, a
            // service item, an invoice for 2 × 10.00, a bill for 3 × 10.00 and a bank account.
            // Later adds in the batch refer by name to records added earlier in it.
            TestAppFolder.Host(a, "<StandardTermsAddRq><StandardTermsAdd><Name>Net 30</Name><StdDueDays>30</StdDueDays></StandardTermsAdd></StandardTermsAddRq>" +
                    "<ClassAddRq><ClassAdd><Name>Retail</Name></ClassAdd></ClassAddRq><CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name><CompanyName>Oak Bakery Ltd</CompanyName>" +
                    "<BillAddress><Addr1>1 Mill Lane</Addr1></BillAddress><TermsRef><FullName>Net 30</FullName></TermsRef></CustomerAdd></CustomerAddRq><VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>" +
                    "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>" +
                    "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><TxnDate>2024-01-05</TxnDate><RefNumber>INV-1</RefNumber><TermsRef><FullName>Net 30</FullName></TermsRef>" +
                    "<InvoiceLineAdd><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>2</Quantity><Rate>10.00</Rate></InvoiceLineAdd></InvoiceAdd></InvoiceAddRq>" +
                    "<BillAddRq><BillAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><TxnDate>2024-01-06</TxnDate><RefNumber>B-1</RefNumber>" +
                    "<ItemLineAdd><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>3</Quantity><Cost>10.00</Cost></ItemLineAdd></BillAdd></BillAddRq>" +
                    "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>");
            // The lazy match takes the first TxnID in the answer, which is the only bill, so the
            // payment below can be applied to it.
            string bill = Regex.Match(TestAppFolder.Host(a, "<BillQueryRq></BillQueryRq>"), "<TxnID>(.*?)</TxnID>").Groups[1].Value;
            // This pays 30.00, the bill's 3 × 10.00, from Checking, so that BILLPAYMENTITEM has
            // one record to export.
            TestAppFolder.Host(a, "<BillPaymentCheckAddRq><BillPaymentCheckAdd><PayeeEntityRef><FullName>Mill Co</FullName></PayeeEntityRef><TxnDate>2024-01-07</TxnDate>" +
                    "<BankAccountRef><FullName>Checking</FullName></BankAccountRef><AppliedToTxnAdd><TxnID>" + bill + "</TxnID><PaymentAmount>30.00</PaymentAmount></AppliedToTxnAdd></BillPaymentCheckAdd></BillPaymentCheckAddRq>");
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            // Named and ordered as the desktop migration lists (MigrationViewModel) name them.
            // No vendor is migrated: the bills' import creates their vendors.
            string[] entities = { "CLASS", "CUSTOMER", "INVOICE", "BILL", "BILLPAYMENTITEM" };

            // The exports below read from A, because the next session the app opens goes to the
            // file set here.
            TestAppFolder.UseCompanyFile(a);
            foreach (string name in entities)
            {
                Dalteren.transactions.UI.WinUI.MigrationProcessor.MigrationProcessor processor =
                    MigrationProcessorFactory.GetMigrationProcessor(name.ConvertToEntity(), Details(folder, autoEvent));
                Within(() => processor.Process());
                // Each entity's export finds exactly one record in A.
                Assert.Equal(1, processor.RowCount);
            }

            // As StartMigration, once the session window (UIManager.StartQBConnection) has opened B:
            // the file named after each entity type, imported in list order.
            TestAppFolder.UseCompanyFile(b);
            // Opening the session here, before the imports, makes every Import below write into B.
            Assert.Equal(Common.Constants.QB_CONN_STATUS_OPEN, QBSessionManager.OpenQBConnection());
            // The files are listed once, and files[0] below is whichever CSV the listing returns
            // first.
            FileInfo[] files = new DirectoryInfo(folder).GetFiles("*.csv");
            foreach (string name in entities)
            {
                EntityType entityType = name.ConvertToEntity();
                // The export file's name without its extension equals the EntityType's name.
                FileInfo file = files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f.Name) == entityType.ToString());
                Assert.NotNull(file);
                // The imports follow the list order, so the class and the customer exist in B
                // before the invoice and bill entries that name them.
                Import import = new Import(name, autoEvent, file);
                Within(() => import.ImportEntity());
                // Exactly one record succeeds per entity, which matches the one record exported,
                // and no rows fail.
                Assert.Equal(1, import.SuccessCount);
                Assert.Equal(0, import.ErrorCount);
            }

            Assert.Contains("<Name>Retail</Name>", TestAppFolder.Host(b, "<ClassQueryRq></ClassQueryRq>"));
            string customers = TestAppFolder.Host(b, "<CustomerQueryRq></CustomerQueryRq>");
            Assert.Contains("<CompanyName>Oak Bakery Ltd</CompanyName>", customers);
            Assert.Contains("<Addr1>1 Mill Lane</Addr1>", customers);
            string invoices = TestAppFolder.Host(b, "<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
            Assert.Contains("<RefNumber>INV-1</RefNumber>", invoices);
            Assert.Contains("Oak Bakery", invoices);
            string bills = TestAppFolder.Host(b, "<BillQueryRq><IncludeLineItems>true</IncludeLineItems></BillQueryRq>");
            Assert.Contains("<RefNumber>B-1</RefNumber>", bills);
            Assert.Contains("<FullName>Mill Co</FullName>", bills);
            Assert.Contains("<AmountDue>30.00</AmountDue>", bills);
            // one Net 30, carried by the customer and the invoice; the payment applied to B's bill
            Assert.Equal(1, Regex.Matches(TestAppFolder.Host(b, "<TermsQueryRq></TermsQueryRq>"), "<Name>Net 30</Name>").Count);
            Assert.Contains("<FullName>Net 30</FullName>", customers);
            Assert.Contains("<FullName>Net 30</FullName>", invoices);
            Assert.Contains("<RefNumber>B-1</RefNumber>", TestAppFolder.Host(b, "<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));

            // An import that fails (no mappings for a company file of another country) leaves the
            // shared handle unset, so the next entity still waits for its own import.
            QBSessionManager.Country = "CA";
            new Import("CLASS", autoEvent, files[0]).ImportEntity();
            // The country is cleared straight after the failed import so that later code looks up
            // mappings as before.
            QBSessionManager.Country = null;
            // WaitOne(0) polls without blocking, so false means the failed import never set the
            // shared event.
            Assert.False(autoEvent.WaitOne(0));
        }

        [Fact]
        public void BackupWritesACsvPerEntityThatHasRecordsIntoTheChosenFolder()
        {
            string a = Path.Combine(app.Folder, "A.qbw"), folder = Path.Combine(app.Folder, "Backup");
            Directory.CreateDirectory(folder);
            // Only an account, a customer and a vendor are added, so only those entities have
            // records to back up.
            TestAppFolder.Host(a, "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                    "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name><CompanyName>Oak Bakery Ltd</CompanyName></CustomerAdd></CustomerAddRq>" +
                    "<VendorAddRq><VendorAdd><Name>Mill Co</Name><CompanyName>Mill Company</CompanyName></VendorAdd></VendorAddRq>");
            AutoResetEvent autoEvent = new AutoResetEvent(false);
            // The backup's option (GlobalConstants.BACKUP) lists these entities in the online view model.
            string[] backup =
            {
                ESValidConstants.OBJ_ACCOUNT, ESValidConstants.OBJ_XST_CUSTOMER, ESValidConstants.OBJ_XST_VENDOR, ESValidConstants.OBJ_XST_INVOICE,
                ESValidConstants.OBJ_XST_BILL, ESValidConstants.OBJ_XST_ITEM, ESValidConstants.OBJ_XST_JOURNALENTRY,
                ESValidConstants.OBJ_XST_BILLPAYMENTCHEQUE, ESValidConstants.OBJ_XST_BILLPAYMENTCREDITCARD, ESValidConstants.OBJ_XST_DEPOSIT
            };

            TestAppFolder.UseCompanyFile(a);
            foreach (string name in backup)
            {
                // Every listed entity is processed, including those with no records in A, to show
                // that they write no file.
                OnlineMigrationProcessor processor = OnlineMigrationProcessorFactory.GetOnlineMigrationProcessor(ESConstants.ConvertToEntity(name), Details(folder, autoEvent));
                Within(() => processor.Process());
            }

            // The names are sorted so that the comparison does not depend on the order in which
            // the file system lists them.
            string[] written = Directory.GetFiles(folder, "*.csv").Select(Path.GetFileName).OrderBy(n => n).ToArray();
            // Each processor names its file in its own pattern, so the three names differ in form
            // as well as in entity.
            Assert.Equal(new[] { "Customer-0.csv", "Migration_Account0.csv", "Vendor_export_0.csv" }, written);
            // A comma after the account name shows that the name is written as its own CSV field.
            Assert.Contains("Checking,", File.ReadAllText(Path.Combine(folder, "Migration_Account0.csv")));
            Assert.Contains("Oak Bakery Ltd", File.ReadAllText(Path.Combine(folder, "Customer-0.csv")));
            Assert.Contains("Mill Company", File.ReadAllText(Path.Combine(folder, "Vendor_export_0.csv")));
        }

        [Fact]
        public void StaticDataInitializesAfterTheServicesAndNamesEveryEntityOfTheLists()
        {
            // This runs after the app folder's constructor has started the services, which is the
            // order the test name requires.
            StaticDataProvider.Instance.Initialize();

            Assert.Equal(new[] { "Import", "Export", "Delete" }, StaticDataProvider.Instance.Features.Select(f => f.FeaturePage.ToString()));
            Assert.Contains(StaticDataProvider.Instance.Entities, e => e.Name == "Invoice");
            Assert.Equal(EntityType.Customer, "Customer".ConvertToEntity());
            // Every listed entity resolves to its EntityType, as the import and export pages group them.
            var mappings = StaticDataProvider.Instance.ExportEntities.ToEntityMapping();
            // Equal counts show that every export entity produced exactly one mapping entry.
            Assert.Equal(StaticDataProvider.Instance.ExportEntities.Count, mappings.Count);
            Assert.Equal(11, StaticDataProvider.Instance.Formulas.Count);
        }

        [Fact]
        public void IsAllowedLetsTheTrialThroughAndStopsAnExpiredTrial()
        {
            // A freshly started app folder reports a trial, and during a trial the import job is
            // allowed.
            Assert.Equal(LicenseStatus.Trial, ServiceFactory.LicenseService.GetSubscriptionInfo().Status);
            Assert.True(ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT));

            // Moving the trial start 31 days back puts it past the trial, which ValidateLicense
            // reports as TrialExpired.
            ServiceFactory.SettingsService.SetProperty("TrialStart", DateTime.Today.AddDays(-31).ToString("yyyy-MM-dd"));
            Assert.Equal(LicenseStatus.TrialExpired, ServiceFactory.LicenseService.ValidateLicense());
            // IsAllowed follows the revalidated status and now refuses the import job.
            Assert.False(ExcelTransactionsLicenseManager.IsAllowed(JobType.IMPORT));
        }
    }
}
