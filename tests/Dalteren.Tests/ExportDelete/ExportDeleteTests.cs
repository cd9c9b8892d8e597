/*
 * Drives export and delete jobs end to end against a company file opened by TestAppFolder. Records
 * are put into the host either through the manager QBUpsertService returns or as raw requests
 * through TestAppFolder.Host; some tests then edit the company file's XML directly to set totals
 * or durations. Exporter.BulkExport and Deleter.BulkDelete run in the background, so Export and
 * Delete poll the job through WaitFor before reading it; exported entities are then written by
 * FileExporter to CSV and XLSX and read back. The collection turns off parallel runs because
 * ServiceFactory and the host session are shared.
 */
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.MigrationProcessor;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.DeleteService;
using DalteRen.ExportService;
using DeleteService.PRIVERIO;
using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using NPOI.XSSF.UserModel;
using QBService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Needs both the app folder (ServiceFactory) and the host session, so it runs alone.</summary>
    [CollectionDefinition("ExportDelete", DisableParallelization = true)]
    public class ExportDeleteCollection { }

    /// <summary>
    /// Export (Exporter, query builders, mappers, FileExporter) and delete (Deleter, BatchDeleteController,
    /// QBDeleteService, ResponseController) against the host stand-in.
    /// </summary>
    [Collection("ExportDelete")]
    public class ExportDeleteTests : IDisposable
    {
        /// <summary>
        /// A new instance per test, so each test has its own folder and company file.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-exportdelete");

        public ExportDeleteTests()
        {
            app.OpenCompanyFile("Acme Supplies.xml");
        }

        public void Dispose()
        {
            app.Dispose();
        }

        /// <summary>
        /// Builds one QBXML envelope at QBSessionManager.MaxVersion holding one typeAddRq per
        /// record, each filled by its callback, and sends them all as a single "add" request; the
        /// host's response text is returned. For type "Invoice" and two records, the envelope
        /// carries two InvoiceAddRq, each wrapping an InvoiceAdd.
        /// </summary>
        private static string Add(string type, IEnumerable<Action<XmlDocument, XmlElement>> records)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement msgs = QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
            foreach (var fill in records)
            {
                XmlElement rq = doc.CreateElement(type + "AddRq");
                XmlElement add = doc.CreateElement(type + "Add");
                fill(doc, add);
                // The Add element goes inside its request, and the request into the message set,
                // so requests keep the order of the records.
                rq.AppendChild(add);
                msgs.AppendChild(rq);
            }
            return QBUpsertService.GetQBManager()("add", doc);
        }

        /// <summary>Adds invoices (RefNumber, TxnDate) and returns their TxnIDs in order.</summary>
        private static List<string> AddInvoices(params string[][] invoices)
        {
            // Each string array is { RefNumber, TxnDate }; every invoice is billed to Oak Bakery.
            string response = Add("Invoice", invoices.Select(inv => (Action<XmlDocument, XmlElement>)((doc, add) =>
            {
                XmlElement customer = doc.CreateElement("CustomerRef");
                customer.AppendChild(QbXmlUtils.CreateXmlElement(doc, "FullName", "Oak Bakery"));
                add.AppendChild(customer);
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "TxnDate", inv[1]));
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "RefNumber", inv[0]));
            })));
            XmlDocument responseDoc = new XmlDocument();
            responseDoc.LoadXml(response);
            // The TxnIDs are read from every InvoiceRet in document order, which the tests take as
            // the order the invoices were given in.
            return responseDoc.SelectNodes("//InvoiceRet/TxnID").Cast<XmlNode>().Select(n => n.InnerText).ToList();
        }

        /// <summary>
        /// Polls up to 300 times at 100 ms, about 30 seconds, then checks once more, so a job that
        /// never ends fails the test instead of hanging it.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done(), "the background job did not finish");
        }

        internal static List<PRIVERIOEntity> Export(EntityType entity, QBQueryFilter filter, string dateFormat = "yyyy-MM-dd")
        {
            // The date format given is the one the exported dates are written in; the default is
            // yyyy-MM-dd.
            string jobId = Exporter.BulkExport(entity, filter, new ExportSettings { DateFormat = dateFormat });
            // The export is taken as finished once its job counts one success; results are fetched
            // only after that.
            WaitFor(() => ExportJob.FetchJob(jobId).SuccessCount == 1);
            return Exporter.FetchResults(jobId);
        }

        private static TxnFilter January()
        {
            // All of January 2024, both ends given; a February invoice falls outside it.
            return new TxnFilter { TxnDateRangeFilter = new DateRangeFilter(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)) };
        }

        private static DeleteJob Delete(EntityType entity, params string[] ids)
        {
            // The job waits until ProcessedCount reaches TotalCount, which counts refused rows as
            // well as deleted ones.
            DeleteJob job = Deleter.BulkDelete(entity, ids, new JobContext());
            WaitFor(() => job.ProcessedCount == job.TotalCount);
            return job;
        }

        /// <summary>
        /// The three selected lines give the file's columns and headers in this order: "Invoice
        /// No,Customer,Date".
        /// </summary>
        private static MappingConfig InvoiceColumns()
        {
            return new MappingConfig
            {
                Lines = new List<MappingLine>
                {
                    new MappingLine("Number", "Invoice No") { Selected = true },
                    new MappingLine("Customer", "Customer") { Selected = true },
                    new MappingLine("InvoiceDate", "Date") { Selected = true },
                }
            };
        }

        [Fact]
        public void ExportsTheInvoicesOfADateRangeToCsvAndXlsx()
        {
            // The third invoice is in February, so only two rows are expected from the January
            // export.
            AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-20" }, new[] { "INV-3", "2024-02-11" });

            List<PRIVERIOEntity> rows = Export(EntityType.Invoice, January());

            string csv = Path.Combine(app.Folder, "invoices.csv");
            Assert.True(FileExporter.ExportToCSVFile<InvoiceEntity>(rows, InvoiceColumns(), csv, true));
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("Invoice No,Customer,Date", lines[0]);
            // Data rows are sorted before comparing, so the order the host returns them in does
            // not matter.
            Assert.Equal(new[] { "INV-1,Oak Bakery,2024-01-05", "INV-2,Oak Bakery,2024-01-20" }, lines.Skip(1).OrderBy(l => l));

            string xlsx = Path.Combine(app.Folder, "invoices.xlsx");
            Assert.True(FileExporter.ExportToExcelFile<InvoiceEntity>(rows, InvoiceColumns(), xlsx, "Invoices"));
            using (FileStream stream = File.OpenRead(xlsx))
            {
                var sheet = new XSSFWorkbook(stream).GetSheet("Invoices");
                Assert.Equal("Invoice No", sheet.GetRow(0).GetCell(0).StringCellValue);
                // LastRowNum is zero-based: 2 means the header row plus two data rows.
                Assert.Equal(2, sheet.LastRowNum);
                Assert.Equal(new[] { "INV-1", "INV-2" }, new[] { 1, 2 }.Select(r => sheet.GetRow(r).GetCell(0).StringCellValue).OrderBy(n => n));
            }
        }

        [Fact]
        public void ExportsVendorsWithTheirCustomFieldAndAccountsWithNoneThroughTheDefaultMapping()
        {
            // Raw requests: custom field Region on vendors and Zone on customers, a bank account,
            // two vendors, and a Region value of North for Mill Co only.
            TestAppFolder.Host(QBSessionManager.ConnectedCompanyFile(), "<DataExtDefAddRq><DataExtDefAdd><OwnerID>0</OwnerID><DataExtName>Region</DataExtName>" +
                "<DataExtType>STR255TYPE</DataExtType><AssignToObject>Vendor</AssignToObject></DataExtDefAdd></DataExtDefAddRq>" +
                "<DataExtDefAddRq><DataExtDefAdd><OwnerID>0</OwnerID><DataExtName>Zone</DataExtName>" +
                "<DataExtType>STR255TYPE</DataExtType><AssignToObject>Customer</AssignToObject></DataExtDefAdd></DataExtDefAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>" +
                "<VendorAddRq><VendorAdd><Name>Mill Co</Name><CompanyName>Mill Company</CompanyName></VendorAdd></VendorAddRq>" +
                "<VendorAddRq><VendorAdd><Name>Oak Farm</Name></VendorAdd></VendorAddRq>" +
                "<DataExtAddRq><DataExtAdd><OwnerID>0</OwnerID><DataExtName>Region</DataExtName><ListDataExtType>Vendor</ListDataExtType>" +
                "<ListObjRef><FullName>Mill Co</FullName></ListObjRef><DataExtValue>North</DataExtValue></DataExtAdd></DataExtAddRq>");

            List<PRIVERIOEntity> rows = Export(EntityType.Vendor, new ListFilter());

            // as the export page: the default mapping with the company's custom fields
            MappingConfig mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, EntityType.Vendor).First();
            string csv = Path.Combine(app.Folder, "vendors.csv");
            Assert.True(FileExporter.ExportToCSVFile<VendorEntity>(rows, mapping, csv, true));
            string[] lines = File.ReadAllLines(csv);
            Assert.StartsWith("Name,", lines[0]);
            // The Region custom field comes after the default columns, as the last header; Zone, a
            // customer field, stays out.
            Assert.EndsWith(",Region", lines[0]);
            // Mill Co's row carries its company name and its Region value; Oak Farm has no Region
            // value, so only its start is checked.
            Assert.Contains(lines, l => l.StartsWith("Mill Co,") && l.Contains(",Mill Company,") && l.EndsWith(",North"));
            Assert.Contains(lines, l => l.StartsWith("Oak Farm,"));

            string xlsx = Path.Combine(app.Folder, "vendors.xlsx");
            Assert.True(FileExporter.ExportToExcelFile<VendorEntity>(rows, mapping, xlsx, "Vendors"));
            using (FileStream stream = File.OpenRead(xlsx))
            {
                var sheet = new XSSFWorkbook(stream).GetSheet("Vendors");
                // LastCellNum is one past the last cell index, so subtracting 1 gives the last
                // column, Region.
                int region = sheet.GetRow(0).LastCellNum - 1;
                Assert.Equal("Region", sheet.GetRow(0).GetCell(region).StringCellValue);
                // Row order is not fixed, so North only has to appear in one of the two data rows.
                Assert.Contains("North", new[] { 1, 2 }.Select(r => sheet.GetRow(r).GetCell(region).StringCellValue));
            }

            // accounts have no custom field: the customers' and vendors' ones stay out of their mapping
            mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, EntityType.Account).First();
            csv = Path.Combine(app.Folder, "accounts.csv");
            Assert.True(FileExporter.ExportToCSVFile<AccountEntity>(Export(EntityType.Account, new ListFilter()), mapping, csv, true));
            // Index 1 is the first data row; Checking is the only account added.
            Assert.StartsWith("Checking,", File.ReadAllLines(csv)[1]);
        }

        [Fact]
        public void ExportsStatementChargesAndTheTotalsTheHostComputesFromTheLines()
        {
            // A statement charge and an invoice with one line each of 2 at 10.00; neither request
            // gives a total, so the host has to compute them.
            TestAppFolder.Host(QBSessionManager.ConnectedCompanyFile(), "<ChargeAddRq><ChargeAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><TxnDate>2024-01-10</TxnDate>" +
                "<RefNumber>CH-1</RefNumber><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>2</Quantity><Rate>10.00</Rate></ChargeAdd></ChargeAddRq>" +
                "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><TxnDate>2024-01-12</TxnDate><RefNumber>INV-1</RefNumber>" +
                "<InvoiceLineAdd><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>2</Quantity><Rate>10.00</Rate></InvoiceLineAdd></InvoiceAdd></InvoiceAddRq>");

            // the export page filters charges, as every transaction, with a transaction filter
            var charge = (StatementChargeEntity)Assert.Single(Export(EntityType.Charge, January()));
            // 2 × 10.00 = 20.00, both as amount and, with nothing paid, as the balance left.
            Assert.Equal(new[] { "CH-1", "20.00", "20.00" }, new[] { charge.Number, charge.Amount, charge.BalanceRemaining });
            var invoice = (InvoiceEntity)Assert.Single(Export(EntityType.Invoice, January()));
            // The invoice's total comes out as "20", without decimals, and with nothing paid it is
            // Open.
            Assert.Equal(new[] { "20", "Open" }, new[] { invoice.TotalAmount, invoice.Status });
        }

        [Fact]
        public void ExportsTheBillPaymentsOfOneVendorInTheChosenDateFormatWithTheirVendorCredits()
        {
            // Builds one check payment of 100.00 applied to BILL-1, linked to vendor credit VC-1
            // of -50.00, dated 2024-01-05 and paid from Checking.
            Func<string, string, string> payment = (payee, number) => "<BillPaymentCheckAddRq><BillPaymentCheckAdd><PayeeEntityRef><FullName>" + payee + "</FullName></PayeeEntityRef>" +
                "<TxnDate>2024-01-05</TxnDate><BankAccountRef><FullName>Checking</FullName></BankAccountRef><RefNumber>" + number + "</RefNumber>" +
                "<AppliedToTxnAdd><TxnID>BILL-1</TxnID><PaymentAmount>100.00</PaymentAmount>" +
                "<LinkedTxn><TxnType>VendorCredit</TxnType><RefNumber>VC-1</RefNumber><Amount>-50.00</Amount></LinkedTxn></AppliedToTxnAdd></BillPaymentCheckAdd></BillPaymentCheckAddRq>";
            TestAppFolder.Host(QBSessionManager.ConnectedCompanyFile(), payment("Mill Co", "CHK-1") + payment("Oak Farm", "CHK-2"));

            // the vendor filter names the payee by its full name, as the export page's filter fills it
            var filter = new TxnFilter { EntityFilter = new EntityFilter(new List<string> { "Mill Co" }) };
            // With MM/dd/yyyy, 2024-01-05 is written 01/05/2024.
            List<PRIVERIOEntity> rows = Export(EntityType.BillPayment, filter, "MM/dd/yyyy");

            MappingConfig mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, EntityType.BillPayment).First();
            string csv = Path.Combine(app.Folder, "billpayments.csv");
            Assert.True(FileExporter.ExportToCSVFile<BillPaymentEntity>(rows, mapping, csv, true));
            string[] lines = File.ReadAllLines(csv);
            // A header and one data row: Oak Farm's payment is filtered out.
            Assert.Equal(2, lines.Length);
            // The column between the payee and the date is empty for this payment.
            Assert.StartsWith("CHK-1,Mill Co,,01/05/2024,", lines[1]);
            // The linked vendor credit's number and amount close the row.
            Assert.EndsWith(",VC-1,-50.00", lines[1]);
        }

        [Fact]
        public void ExportsTimeEntriesWhoseDurationHasNoMinutesOrNoHours()
        {
            string[] durations = { "PT1H", "PT1H30M", "PT45M" };
            // 5 + i gives 2024-01-05, -06 and -07; with three durations the day stays one digit.
            TestAppFolder.Host(QBSessionManager.ConnectedCompanyFile(), string.Concat(durations.Select((d, i) => "<TimeTrackingAddRq><TimeTrackingAdd><TxnDate>2024-01-0" + (5 + i) +
                "</TxnDate><EntityRef><FullName>Oak Bakery</FullName></EntityRef><Duration>" + d + "</Duration></TimeTrackingAdd></TimeTrackingAddRq>")));
            // the stand-in stores PTnHnMnS, as the host answers; the records get the short ISO forms in the file
            XDocument file = XDocument.Load(QBSessionManager.ConnectedCompanyFile());
            // The records are taken in file order, assumed to be the order they were added in, so
            // each gets the duration it was added with.
            List<XElement> times = file.Descendants("TimeTrackingRet").ToList();
            for (int i = 0; i < durations.Length; i++)
                times[i].SetElementValue("Duration", durations[i]);
            file.Save(QBSessionManager.ConnectedCompanyFile());

            var rows = Export(EntityType.TimeTracking, January()).Cast<TimeTrackingEntity>();
            // PT1H gives 01h 00m, PT1H30M gives 01h 30m and PT45M gives 00h 45m: a missing part
            // counts as zero and each part has two digits.
            Assert.Equal(new[] { "01h 00m", "01h 30m", "00h 45m" }, rows.OrderBy(t => t.TxnDate).Select(t => t.Duration));
        }

        [Fact]
        public void AnUnpaidInvoiceWhoseSubtotalAndTaxHaveCentsIsOpen()
        {
            // the host's totals: 10.10 and 0.20 of tax, nothing paid
            Assert.Equal("Open", ExportOneInvoiceWithTotals("10.10", "0.20", "10.30").Status);
        }

        [Fact]
        public void AnUnpaidInvoiceIsOpenOnAMachineWhoseDecimalSeparatorIsAComma()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // fr-FR writes decimals with a comma, so the status must not depend on reading
                // "10.10" in the machine's culture.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
                Assert.Equal("Open", ExportOneInvoiceWithTotals("10.10", "0.20", "10.30").Status);
            }
            finally
            {
                // The culture is put back even if the assert fails, so later tests on this thread
                // keep it.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnUnpaidInvoiceWithNoTaxTotalIsOpenForItsSubtotal()
        {
            // the host's totals: 10.00, no sales tax total, nothing paid
            var invoice = ExportOneInvoiceWithTotals("10.00", null, "10.00");
            // 10.00 is written as "10", and with the whole balance left it is Open.
            Assert.Equal(new[] { "10", "Open" }, new[] { invoice.TotalAmount, invoice.Status });
        }

        /// <summary>Adds one January invoice, gives it the host's subtotal, tax total (null: none) and balance, and exports it.</summary>
        private InvoiceEntity ExportOneInvoiceWithTotals(string subtotal, string tax, string balance)
        {
            AddInvoices(new[] { "INV-1", "2024-01-05" });
            XDocument file = XDocument.Load(QBSessionManager.ConnectedCompanyFile());
            // Single: the helper expects the company file to hold this one invoice.
            XElement ret = file.Descendants("InvoiceRet").Single();
            ret.SetElementValue("Subtotal", subtotal);
            ret.SetElementValue("SalesTaxTotal", tax);
            ret.SetElementValue("BalanceRemaining", balance);
            file.Save(QBSessionManager.ConnectedCompanyFile());
            // Export must return exactly one invoice, the one just edited.
            return (InvoiceEntity)Assert.Single(Export(EntityType.Invoice, January()));
        }

        [Fact]
        public void AModifiedDateFilterWithOnlyAStartDateExportsWhatChangedSince()
        {
            AddInvoices(new[] { "INV-1", "2024-01-05" });

            // Only a start date: the invoice added today counts as changed since yesterday, though
            // its TxnDate is January 2024.
            var filter = new TxnFilter { ModifiedDateRangeFilter = new DateRangeFilter { FromDate = DateTime.Today.AddDays(-1) } };
            Assert.Equal(new[] { "INV-1" }, Export(EntityType.Invoice, filter).Select(r => r.Number));
        }

        [Fact]
        public void AFilterThatMatchesNothingGivesAnEmptyExport()
        {
            AddInvoices(new[] { "INV-9", "2024-03-01" });

            // A March invoice falls outside January: the export still succeeds, with no rows.
            Assert.Empty(Export(EntityType.Invoice, January()));
        }

        [Fact]
        public void PagingWithTheIteratorReturnsEveryRecordOfTheDefaultRange()
        {
            // the list query asks for 100 records a page, so 230 customers take three pages
            Add("Customer", Enumerable.Range(1, 230).Select(i => (Action<XmlDocument, XmlElement>)((doc, add) =>
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "Name", "Customer " + i)))));

            // the export page's default range, "One Month", ends today: the customers modified today are in it
            List<PRIVERIOEntity> rows = Export(EntityType.Customer, new ListFilter { ModifiedDateRangeFilter = new DateRangeFilter(DateTime.Today.AddDays(-30), DateTime.Today) });

            Assert.Equal(230, rows.Count);
            // Distinct ids show that no page repeated records from another.
            Assert.Equal(230, rows.Select(r => r.Id).Distinct().Count());
        }

        [Fact]
        public void ThePayablesAgingQueryStartsADayEarlierEachTimeWithoutMovingTheChosenStartDate()
        {
            // March 2024; 2024 is a leap year, so the day before StartDate is 29 February.
            var details = new ExportDetails { StartDate = new DateTime(2024, 3, 1), EndDate = new DateTime(2024, 3, 31) };
            var processor = new OnlineAPAgingDetailsMigrationProcessor(details);
            // GetQueryFilter is private, so it is called through reflection.
            var getQueryFilter = typeof(OnlineAPAgingDetailsMigrationProcessor).GetMethod("GetQueryFilter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

            // built twice, as a repeated run of the same processor does
            for (int i = 0; i < 2; i++)
                Assert.Equal(new DateTime(2024, 2, 29), ((ReportFilter)getQueryFilter.Invoke(processor, null)).ReportPeriod.FromDate);
            Assert.Equal(new DateTime(2024, 3, 1), details.StartDate);
        }

        [Fact]
        public void ALookupByNamesTheHostFailsReachesTheCallerAsQBException()
        {
            // the host drops the session while the export's customer lookup still holds its ticket
            QBSessionManager.RequestProcessor.EndSession(QBSessionManager.Ticket);

            // The failure the host reports comes out as QBException, not another exception type.
            Assert.Throws<QBException>(() => QBGeneralService.FetchEntityListByName(EntityType.Customer, new List<string> { "Oak Bakery" }, new List<string> { "yes" }));
        }

        [Fact]
        public void BatchesOfOneDeleteJobAnsweredAtOnceRecordEveryResult()
        {
            // as the delete's batch tasks do: batches of ten, each answered on its own thread
            string[][] batches = Enumerable.Range(0, 3000).Select(b => Enumerable.Range(0, 10).Select(i => "TXN-" + (b * 10 + i)).ToArray()).ToArray();
            // The job expects 30000 rows, one per id.
            DeleteJob job = DeleteJob.InitJob(30000, EntityType.Invoice, new JobContext());
            // Parallel.ForEach hands the batches to several threads at once; each response has a
            // status 0 result for every id of its batch, matched by requestID.
            System.Threading.Tasks.Parallel.ForEach(batches, ids => DeleteService.Controller.ResponseController.ProcessResponse(job, "<QBXML><QBXMLMsgsRs>" +
                string.Concat(ids.Select(id => "<TxnDelRs requestID=\"" + id + "\" statusCode=\"0\" statusSeverity=\"Info\" statusMessage=\"Status OK\" />")) + "</QBXMLMsgsRs></QBXML>", "m", ids));

            // All 30000 results are there: none of the concurrent writes to JobResult was lost.
            Assert.Equal(30000, job.JobResult.Count);
        }

        [Fact]
        public void DeletesTwoInvoicesFromTheCompanyFile()
        {
            // The ids come back in add order, so the first two name INV-1 and INV-2.
            List<string> ids = AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-20" }, new[] { "INV-3", "2024-01-22" });

            DeleteJob job = Delete(EntityType.Invoice, ids[0], ids[1]);

            Assert.Equal(2, job.SuccessCount);
            // Only INV-3 is left in January.
            Assert.Equal(new[] { "INV-3" }, Export(EntityType.Invoice, January()).Select(r => r.Number));
        }

        [Fact]
        public void ADeleteTheHostRefusesComesBackAsAnErrorRow()
        {
            List<string> ids = AddInvoices(new[] { "INV-1", "2024-01-05" });

            // The second id names no transaction in the host.
            DeleteJob job = Delete(EntityType.Invoice, ids[0], "NO-SUCH-TXN");

            Assert.Equal(1, job.SuccessCount);
            Assert.Equal(1, job.ErrorCount);
            // JobResult is keyed by the id given to the delete, refused ones included.
            Assert.Equal(JobStatus.SUCCESS, job.JobResult[ids[0]].Status);
            Assert.Equal(JobStatus.ERROR, job.JobResult["NO-SUCH-TXN"].Status);
        }

        [Fact]
        public void AnInvoiceChosenTwiceForDeletingIsDeletedAndTheJobEnds()
        {
            List<string> ids = AddInvoices(new[] { "INV-1", "2024-01-05" });

            // The same id twice: both entries are processed, so the wait on ProcessedCount
            // reaching TotalCount ends.
            DeleteJob job = Delete(EntityType.Invoice, ids[0], ids[0]);

            Assert.Equal(2, job.ProcessedCount);
            Assert.Equal(JobStatus.SUCCESS, job.JobResult[ids[0]].Status);
            // The invoice is gone, and the second entry's outcome does not bring it back.
            Assert.Empty(Export(EntityType.Invoice, January()));
        }

        [Fact]
        public void UndoesAnImportByDeletingWhatItsHistoryRecordCreated()
        {
            List<string> imported = AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-06" });
            // An older invoice that the import's history does not name.
            AddInvoices(new[] { "INV-OLD", "2024-01-02" });
            History history = new History { JobId = "import-1", Entity = "Invoice", Action = HistoryAction.IMPORT, SuccessCount = 2, StartTime = DateTime.Now, JobStatus = "SUCCESS" };
            ServiceFactory.HistoryManager.Create(history);
            // Two successful rows with their ids, and a failed one that has no id.
            ServiceFactory.HistoryManager.CreateData(history.JobId, new List<PRIVERIOEntity>
            {
                new InvoiceEntity { Id = imported[0], Number = "INV-1", Success = true },
                new InvoiceEntity { Id = imported[1], Number = "INV-2", Success = true },
                new InvoiceEntity { Number = "INV-BAD", Success = false },
            });

            // as the history's undo does: the rows the import created, by their ids
            var data = (ServiceFactory.HistoryManager.GetHistoryData(history.JobId) as System.Collections.IEnumerable).Cast<PRIVERIOEntity>();
            // Only successful rows are taken, so the failed row without an id is never sent to the
            // delete.
            string[] created = data.Where(x => x.Success).Select(x => x.Id).ToArray();
            Delete(EntityType.Invoice, created);

            // Only the invoice the import did not create is left.
            Assert.Equal(new[] { "INV-OLD" }, Export(EntityType.Invoice, January()).Select(r => r.Number));
        }
    }
}
