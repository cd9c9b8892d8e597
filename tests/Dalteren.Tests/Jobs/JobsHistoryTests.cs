/*
 * Runs invoice, bill payment, card statement and UPS imports, then reads their history, undoes
 * them, clears them and builds an error report, all against a company file that TestAppFolder
 * hosts. Read turns CSV text into entities through the file parser and MappingService. The rows
 * then go either to the external-store Import executor, which leaves one history entry, or
 * straight to Importer.BulkImport. Host sends XML requests to the company file, and the tests
 * check the responses as text. Undo reads a run's successful rows back from HistoryManager and
 * passes their ids to Deleter.BulkDelete. Background jobs are awaited by an AutoResetEvent or by
 * polling their counters.
 */
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.DeleteService;
using DalteRen.ImportService;
using DeleteService.PRIVERIO;
using ImportService.PRIVERIO;
using ReportServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The desktop jobs that rest on the import chain and its history: history list, reopen, undo
    /// and clear, the UPS Store import, and the error report, through the code their view models call.
    /// </summary>
    [Collection("ServiceFactory")]
    public class JobsHistoryTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own application folder, so every test starts with empty history.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-jobs-history");
        private readonly string companyFile;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the customer Oak
        /// Bakery and the service item Shipping, which the rows name.
        /// </summary>
        public JobsHistoryTests()
        {
            // The parsers are registered here, before Read asks FileParserFactory for one.
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Shipping</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");
        }

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void AnImportIsListedReopenedUndoneThroughTheDeleteJobAndCleared()
        {
            MappingConfig mapping = new MappingConfig { Name = "Shop invoices", Entity = EntityType.Invoice, Lines = Lines("Invoice No", "InvoiceDate") };
            // The two rows have different invoice numbers and the same customer and item, so the
            // import should create two invoices.
            List<PRIVERIOEntity> rows = Read("Invoice No,Customer,Date,Service,Qty,Price\nINV-1,Oak Bakery,01/05/2024,Shipping,2,10\nINV-2,Oak Bakery,01/06/2024,Shipping,1,10\n", mapping);
            AutoResetEvent done = new AutoResetEvent(false);
            // SendtoQB runs on a background job and signals done when it ends; only then can the
            // history entry be read.
            new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping, EntityName = "Invoice" }, done, new FileData { Data = "invoices" }, Path.Combine(app.Folder, "invoices.csv"))
                .SendtoQB(rows, true, Setting());
            // The 90-second limit makes a hung job fail the test instead of blocking the run.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");

            // HistoryViewModel.LoadData, then OnDetail reopens the run with its rows and mapping.
            History history = Assert.Single(ServiceFactory.HistoryManager.GetAll());
            Assert.Equal(HistoryAction.IMPORT, history.Action);
            // GetHistoryData returns an untyped object, so it is cast through IEnumerable to get
            // the stored rows back.
            List<PRIVERIOEntity> stored = ((IEnumerable)ServiceFactory.HistoryManager.GetHistoryData(history.JobId)).Cast<PRIVERIOEntity>().ToList();
            // Both rows must have succeeded, and each must carry the id the company file gave it.
            Assert.Equal(2, stored.Count(r => r.Success && !string.IsNullOrEmpty(r.Id)));
            Assert.Equal("Shop invoices", ((MappingConfig)ServiceFactory.HistoryManager.GetHistoryMappingConfig(history.JobId)).Name);

            // ImportViewModel.OnUndoCommand: DeleteViewModel.OnDetail offers the rows that succeeded,
            // and ProcessDelete hands their ids to the delete job.
            DeleteJob undo = Deleter.BulkDelete(history.Entity.ConvertToEntity(), stored.Where(r => r.Success).Select(r => r.Id).Distinct().ToArray(), new JobContext());
            // The wait ends when every id has been processed; WaitFor allows about 60 seconds.
            WaitFor(() => undo.ProcessedCount == undo.TotalCount);
            Assert.Equal(2, undo.SuccessCount);
            // The invoice query returns no InvoiceRet, which shows that both imported invoices are
            // gone.
            Assert.DoesNotContain("<InvoiceRet>", Host("<InvoiceQueryRq></InvoiceQueryRq>"));

            // HistoryViewModel.OnClear.
            ServiceFactory.HistoryManager.ClearAll();
            // GetAll is empty as soon as ClearAll returns, with no wait.
            Assert.Empty(ServiceFactory.HistoryManager.GetAll());
            WaitFor(() => ServiceFactory.HistoryManager.GetHistoryData(history.JobId) == null); // the files go in the background
        }

        [Fact]
        public void UndoOfABillPaymentImportRemovesTheCheckOrCardPaymentThatEachRowCreated()
        {
            // The vendor, the bank, card and expense accounts, and bills B-1 and B-2 at 100.00
            // each must exist before the payment rows can refer to them. The check payment
            // numbered OLD exists before the import, and the undo must leave it in place.
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Visa</Name><AccountType>CreditCard</AccountType></AccountAdd></AccountAddRq><AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>" +
                 string.Concat(new[] { "B-1", "B-2" }.Select(b => "<BillAddRq><BillAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><TxnDate>2024-01-06</TxnDate><RefNumber>" + b +
                     "</RefNumber><ExpenseLineAdd><AccountRef><FullName>Rent</FullName></AccountRef><Amount>100.00</Amount></ExpenseLineAdd></BillAdd></BillAddRq>")) +
                 "<BillPaymentCheckAddRq><BillPaymentCheckAdd><PayeeEntityRef><FullName>Mill Co</FullName></PayeeEntityRef><BankAccountRef><FullName>Checking</FullName></BankAccountRef><RefNumber>OLD</RefNumber></BillPaymentCheckAdd></BillPaymentCheckAddRq>");
            // Both payment lists are captured before the import, so after the undo the response
            // can be compared with them as a whole.
            string payments = "<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq><BillPaymentCreditCardQueryRq></BillPaymentCreditCardQueryRq>", before = Host(payments);
            // Row P-1 names a bank account and row P-2 a card account, so the import creates one
            // check payment and one card payment, as the next two asserts show.
            History history = ImportFromHistory("No,Vendor,Date,Bank,Card,Bill,Amount\nP-1,Mill Co,01/07/2024,Checking,,B-1,30\nP-2,Mill Co,01/08/2024,,Visa,B-2,40\n", Mapping(EntityType.BillPayment,
                "Number", "No", "Payee", "Vendor", "TxnDate", "Date", "BankAccount", "Bank", "CreditCardAccount", "Card", "BillNumber", "Bill", "Amount", "Amount"));
            Assert.Contains("<RefNumber>P-1</RefNumber>", Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));
            Assert.Contains("<RefNumber>P-2</RefNumber>", Host("<BillPaymentCreditCardQueryRq></BillPaymentCreditCardQueryRq>"));

            // Undo passes each bill payment row's created transaction type, so one delete job
            // removes both the check payment and the card payment.
            Assert.Equal(2, Undo(history).SuccessCount);
            Assert.Equal(before, Host(payments)); // the payment from before stays
        }

        [Fact]
        public void UndoOfACardStatementWithOneSignedAmountRemovesTheChargeAndTheCreditThatShowTransactionOpens()
        {
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Visa</Name><AccountType>CreditCard</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");
            // Of the three rows, 420.00 becomes a charge, -50.00 becomes a credit of 50.00, and
            // the 30.00 row has no expense account.
            History history = ImportFromHistory("Date,Card,Payee,Amount,Expense\n01/05/2024,Visa,Mill Co,420.00,Rent\n01/06/2024,Visa,Mill Co,-50.00,Rent\n01/07/2024,Visa,Mill Co,30.00,\n", Mapping(EntityType.CreditCardStatement,
                "TxnDate", "Date", "CardAccount", "Card", "Payee", "Payee", "ExpAmount", "Amount", "Account", "Expense"));
            // Charges and credits are queried once, and the asserts below reuse the two responses.
            string charges = Host("<CreditCardChargeQueryRq></CreditCardChargeQueryRq>"), credits = Host("<CreditCardCreditQueryRq></CreditCardCreditQueryRq>");
            Assert.Contains("<Amount>420.00</Amount>", charges);
            Assert.Contains("<Amount>50.00</Amount>", credits);
            List<PRIVERIOEntity> rows = ((IEnumerable)ServiceFactory.HistoryManager.GetHistoryData(history.JobId)).Cast<PRIVERIOEntity>().ToList();
            // the row without an expense account shows the builder's own message and stores nothing
            Assert.Equal("Account is missing.", rows.Single(r => !r.Success).ErrorMessage.Message);
            Assert.DoesNotContain("<Amount>30.00</Amount>", charges);

            // ImportViewModel.OnShowTransaction asks for each row's TxnID as the type that the import created.
            foreach (PRIVERIOEntity row in rows.Where(r => r.Success))
                Assert.Contains("<TxnID>" + row.Id + "</TxnID>", Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity((object)row) == EntityType.CreditCardCharge ? charges : credits);
            // Undo deletes both rows by the types they created; after that, neither query returns
            // any TxnID.
            Assert.Equal(2, Undo(history).SuccessCount);
            Assert.DoesNotContain("<TxnID>", Host("<CreditCardChargeQueryRq></CreditCardChargeQueryRq><CreditCardCreditQueryRq></CreditCardCreditQueryRq>"));
        }

        [Fact]
        public void AUpsStoreFileIsImportedWithTheFixedUpsMapping()
        {
            // UPSStoreViewModel.LoadFileData: the first fixed UPS mapping of the entity, every line
            // matched to a header of the file (FieldMappingManager.GetCurrentMapping).
            MappingConfig ups = DefaultMappingManager.GetUPSDefaultMappingWithCustomFields(EntityType.Invoice).First();
            // Every line is selected so Read maps all of them. The asserts below show the Receipt
            // No column landing in RefNumber and Qty in Quantity.
            ups.Lines.ForEach(l => l.Selected = true);
            List<PRIVERIOEntity> rows = Read("Receipt No,Customer,Date,Service,Qty,Price\nR-100,Oak Bakery,01/05/2024,Shipping,3,10\n", ups);

            // FileImportGridManager.SendtoQB with ImportViewModel.InitJobContext.
            ImportService.ImportJob job = Importer.BulkImport(rows, new JobContext { Entity = EntityType.Invoice, ImportSetting = Setting() });
            // The test uses >= rather than ==, so a processed count that passes the total still
            // ends the wait.
            WaitFor(() => job.ProcessedCount >= job.TotalCount);

            // IncludeLineItems makes the response include the invoice line, where Quantity
            // appears.
            string invoices = Host("<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
            Assert.Contains("<RefNumber>R-100</RefNumber>", invoices);
            Assert.Contains("<Quantity>3</Quantity>", invoices);
        }

        [Fact]
        public void AnErrorReportHoldsTheJobsLogAndReachesTheReportServer()
        {
            MappingConfig mapping = new MappingConfig { Name = "Shop invoices", Entity = EntityType.Invoice, Lines = Lines("Invoice No", "InvoiceDate") };
            // BulkImport is called directly, so the mapping is saved by hand two lines below.
            ImportService.ImportJob job = Importer.BulkImport(Read("Invoice No,Customer,Date,Service,Qty,Price\nINV-7,Oak Bakery,01/05/2024,Shipping,2,10\n", mapping),
                new JobContext { Entity = EntityType.Invoice, ImportSetting = Setting() });
            WaitFor(() => job.ProcessedCount >= job.TotalCount);
            // CollectData reads the mapping from its history path, so it has to be stored before
            // the report is built.
            ServiceFactory.HistoryManager.CreateMappingConfig(job.JobId, mapping); // as FileImportGridManager stores the run's mapping

            // SendErrorReportViewModel.WorkOnBackground: CollectData (the job's mapping, job file and log by their types),
            // EncryptData, CompressData; then OnUploadCommand.
            string log = ServiceFactory.FilePersistenceService.GetSystemFilePath(ApplicationConstant.Logs, job.JobId, ApplicationConstant.LogFileExtention);
            // The three files go in with their types. The History and HostInfo objects add the
            // history record and system information entries that the archive checks below expect.
            IssueReportingService.CollectData(new List<FileInformation> { new FileInformation { FilePath = log, Type = ApplicationConstant.LogFile },
                new FileInformation { FilePath = ServiceFactory.HistoryManager.GetHistoryMappingConfigFilePath(job.JobId), Type = ApplicationConstant.HistoryMappingFile },
                new FileInformation { FilePath = ServiceFactory.FilePersistenceService.GetSystemFilePath(ApplicationConstant.Jobs, job.JobId, ApplicationConstant.ConfigFileExtention), Type = ApplicationConstant.JobFile } },
                new History { JobId = job.JobId, Action = HistoryAction.IMPORT }, new HostInfo());
            IssueReportingService.EncryptData();
            // CompressData returns the path of the zip that UploadData sends.
            string zip = IssueReportingService.CompressData();
            using (StoringReportServer server = new StoringReportServer(Path.Combine(app.Folder, "reports")))
            {
                // The report URL is static, so it is pointed at this server before the upload, and
                // later code sees this value.
                CrashReportService.CrashReportURL = server.Url + "api/services/app/Home/CrashReport";
                Assert.NotNull(IssueReportingService.UploadData(zip));
                // A stored report holds the request line, a blank line, then the body. A split
                // count of 2 keeps any later blank lines inside the body.
                string[] report = File.ReadAllText(Assert.Single(server.Reports)).Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
                // Backslashes become slashes so that GetFileName finds the name even where '/' is
                // the separator.
                Assert.Equal("/api/services/app/Home/CrashReport?IssueFile=" + Path.GetFileName(zip.Replace('\\', '/')), report[0]);

                // The body is a base64 string in JSON quotes, so the quotes are trimmed before
                // decoding the bytes into a zip archive.
                using (Ionic.Zip.ZipFile archive = Ionic.Zip.ZipFile.Read(new MemoryStream(Convert.FromBase64String(report[1].Trim('"')))))
                {
                    string[] names = archive.Entries.Select(e => Path.GetFileName(e.FileName)).ToArray();
                    // The key entry has no .aes suffix, while the host info and log entries below
                    // carry one.
                    Assert.Contains(UnencryptedFileNames.Key, names);
                    Assert.Contains(UnencryptedFileNames.HostInfoFileName + ".aes", names); // the system info needs Windows calls
                    Assert.Contains(job.JobId + "." + ApplicationConstant.LogFileExtention + ".aes", names);
                    string[] entries = archive.Entries.Select(e => e.FileName).ToArray(); // both <jobId>.bin, each in its type's folder
                    Assert.Contains(ApplicationConstant.HistoryMappingFile + "/" + job.JobId + ".bin.aes", entries);
                    Assert.Contains(ApplicationConstant.JobFile + "/" + job.JobId + ".bin.aes", entries);
                    MemoryStream history = new MemoryStream();
                    // The history entry is extracted without being decrypted, so the job id must
                    // not appear in its raw bytes.
                    archive.Entries.First(e => e.FileName.EndsWith(UnencryptedFileNames.HistoryFileName + ".aes")).Extract(history);
                    Assert.DoesNotContain(job.JobId, System.Text.Encoding.UTF8.GetString(history.ToArray()));
                }
            }
        }

        /// <summary>
        /// Builds the six-column invoice mapping used by two tests. The number argument names the
        /// column for the invoice number, and dateKey is the field key for the Date column.
        /// </summary>
        private static List<MappingLine> Lines(string number, string dateKey)
        {
            return new List<MappingLine>
            {
                new MappingLine("Number", number) { Selected = true },
                new MappingLine("Customer", "Customer") { Selected = true },
                new MappingLine(dateKey, "Date") { Selected = true },
                new MappingLine("Item", "Service") { Selected = true },
                new MappingLine("Quantity", "Qty") { Selected = true },
                new MappingLine("Rate", "Price") { Selected = true },
            };
        }

        private static MappingConfig Mapping(EntityType entity, params string[] fieldsAndColumns)
        {
            // Reads the arguments as pairs of field key, then column header. For example,
            // ("TxnDate", "Date", "Payee", "Vendor") gives the lines TxnDate from Date and Payee
            // from Vendor. Integer division drops an odd last value.
            return new MappingConfig { Name = entity.ToString(), Entity = entity, Lines = Enumerable.Range(0, fieldsAndColumns.Length / 2)
                .Select(i => new MappingLine(fieldsAndColumns[2 * i], fieldsAndColumns[2 * i + 1]) { Selected = true }).ToList() };
        }

        /// <summary>Imports the rows as the first test does and gives back the run's history record.</summary>
        private History ImportFromHistory(string content, MappingConfig mapping)
        {
            AutoResetEvent done = new AutoResetEvent(false);
            // The executor takes the entity name from the mapping, so one helper serves bill
            // payments and card statements alike.
            new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping, EntityName = mapping.Entity.ToString() }, done, new FileData { Data = "rows" }, Path.Combine(app.Folder, "rows.csv"))
                .SendtoQB(Read(content, mapping), true, Setting());
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            // Assert.Single holds because each test starts in a fresh folder, so this run is the
            // only history entry.
            return Assert.Single(ServiceFactory.HistoryManager.GetAll());
        }

        /// <summary>ImportViewModel.OnUndoCommand: DeleteViewModel.ProcessDelete deletes the rows that succeeded,
        /// a bill payment or statement row's as the transaction that it created.</summary>
        private static DeleteJob Undo(History history)
        {
            // ToDictionary throws on a repeated key, so every successful row must carry a
            // different id.
            Dictionary<string, PRIVERIOEntity> rows = ((IEnumerable)ServiceFactory.HistoryManager.GetHistoryData(history.JobId)).Cast<PRIVERIOEntity>().Where(r => r.Success).ToDictionary(r => r.Id);
            // The extra map covers only bill payment and statement rows. It gives the transaction
            // type each of them is deleted as, while other rows are deleted as the history's
            // entity.
            DeleteJob undo = Deleter.BulkDelete(history.Entity.ConvertToEntity(), rows.Keys.ToArray(), new JobContext(),
                rows.Where(x => x.Value is BillPaymentEntity || x.Value is BankStatementEntity || x.Value is CreditCardStatementEntity).ToDictionary(x => x.Key, x => Dalteren.transactions.UI.WinUI.Helpers.Constants.ConvertToEntity((object)x.Value)));
            WaitFor(() => undo.ProcessedCount == undo.TotalCount);
            return undo;
        }

        private List<PRIVERIOEntity> Read(string content, MappingConfig mapping)
        {
            // A new GUID name for each call keeps two reads within one test from overwriting each
            // other's file.
            string file = Path.Combine(app.Folder, "rows-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(file, content);
            FileParserRequest request = new FileParserRequest { Path = file };
            // Only the first sheet is mapped; the CSV text here gives one sheet.
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            return MappingService.getEntityList(Setting(), mapping, file, sheet);
        }

        private static ImportSetting Setting()
        {
            // MM/dd/yyyy matches the CSV dates, so 01/05/2024 is read as January 5, 2024. Numbers
            // from the file are applied, and transactions are found by ref number. ContinueOnError
            // lets the card statement import keep its good rows when one row fails.
            return new ImportSetting
            {
                DateFormat = "MM/dd/yyyy",
                ApplyTxnNoFromFile = true,
                FindTxnStrategy = FindTxnStrategy.BY_REF_NO,
                InsertStrategy = InsertStrategy.DUPLICATE,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME,
                CustomerLookUpStrategy = LookUpStrategy.FULL_NAME,
                DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError,
                AutoCreatedColumnsSize = 20
            };
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        private static void WaitFor(Func<bool> done)
        {
            // Checks up to 600 times, 100 ms apart, which is about 60 seconds.
            for (int i = 0; i < 600 && !done(); i++)
                Thread.Sleep(100);
            // The condition is checked once more, so a job that ends right at the limit still
            // passes.
            Assert.True(done(), "the background job did not finish");
        }
    }
}
