using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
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
        private readonly TestAppFolder app = new TestAppFolder("dalteren-exportdelete");

        public ExportDeleteTests()
        {
            app.OpenCompanyFile("Acme Supplies.xml");
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static string Add(string type, IEnumerable<Action<XmlDocument, XmlElement>> records)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement msgs = QbXmlUtils.PrepareXmlEnvelope(doc, QBSessionManager.MaxVersion);
            foreach (var fill in records)
            {
                XmlElement rq = doc.CreateElement(type + "AddRq");
                XmlElement add = doc.CreateElement(type + "Add");
                fill(doc, add);
                rq.AppendChild(add);
                msgs.AppendChild(rq);
            }
            return QBUpsertService.GetQBManager()("add", doc);
        }

        /// <summary>Adds invoices (RefNumber, TxnDate) and returns their TxnIDs in order.</summary>
        private static List<string> AddInvoices(params string[][] invoices)
        {
            string response = Add("Invoice", invoices.Select(inv => (Action<XmlDocument, XmlElement>)((doc, add) =>
            {
                XmlElement customer = doc.CreateElement("CustomerRef");
                customer.AppendChild(QbXmlUtils.CreateXmlElement(doc, "FullName", "Oak Bakery"));
                add.AppendChild(customer);
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "TxnDate", inv[1]));
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "RefNumber", inv[0]));
            })));
            XmlDocument doc2 = new XmlDocument();
            doc2.LoadXml(response);
            return doc2.SelectNodes("//InvoiceRet/TxnID").Cast<XmlNode>().Select(n => n.InnerText).ToList();
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
                Thread.Sleep(100);
            Assert.True(done(), "the background job did not finish");
        }

        private static List<PRIVERIOEntity> Export(EntityType entity, QBQueryFilter filter)
        {
            string jobId = Exporter.BulkExport(entity, filter, new ExportSettings { DateFormat = "yyyy-MM-dd" });
            WaitFor(() => ExportJob.FetchJob(jobId).SuccessCount == 1);
            return Exporter.FetchResults(jobId);
        }

        private static TxnFilter January()
        {
            return new TxnFilter { TxnDateRangeFilter = new DateRangeFilter(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)) };
        }

        private static DeleteJob Delete(EntityType entity, params string[] ids)
        {
            DeleteJob job = Deleter.BulkDelete(entity, ids, new JobContext());
            WaitFor(() => job.ProcessedCount == job.TotalCount);
            return job;
        }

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
            AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-20" }, new[] { "INV-3", "2024-02-11" });

            List<PRIVERIOEntity> rows = Export(EntityType.Invoice, January());

            string csv = Path.Combine(app.Folder, "invoices.csv");
            Assert.True(FileExporter.ExportToCSVFile<InvoiceEntity>(rows, InvoiceColumns(), csv, true));
            string[] lines = File.ReadAllLines(csv);
            Assert.Equal("Invoice No,Customer,Date", lines[0]);
            Assert.Equal(new[] { "INV-1,Oak Bakery,2024-01-05", "INV-2,Oak Bakery,2024-01-20" }, lines.Skip(1).OrderBy(l => l));

            string xlsx = Path.Combine(app.Folder, "invoices.xlsx");
            Assert.True(FileExporter.ExportToExcelFile<InvoiceEntity>(rows, InvoiceColumns(), xlsx, "Invoices"));
            using (FileStream stream = File.OpenRead(xlsx))
            {
                var sheet = new XSSFWorkbook(stream).GetSheet("Invoices");
                Assert.Equal("Invoice No", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal(2, sheet.LastRowNum);
                Assert.Equal(new[] { "INV-1", "INV-2" }, new[] { 1, 2 }.Select(r => sheet.GetRow(r).GetCell(0).StringCellValue).OrderBy(n => n));
            }
        }

        [Fact]
        public void AFilterThatMatchesNothingGivesAnEmptyExport()
        {
            AddInvoices(new[] { "INV-9", "2024-03-01" });

            Assert.Empty(Export(EntityType.Invoice, January()));
        }

        [Fact]
        public void PagingWithTheIteratorReturnsEveryRecord()
        {
            // the list query asks for 100 records a page, so 230 customers take three pages
            Add("Customer", Enumerable.Range(1, 230).Select(i => (Action<XmlDocument, XmlElement>)((doc, add) =>
                add.AppendChild(QbXmlUtils.CreateXmlElement(doc, "Name", "Customer " + i)))));

            List<PRIVERIOEntity> rows = Export(EntityType.Customer, new ListFilter());

            Assert.Equal(230, rows.Count);
            Assert.Equal(230, rows.Select(r => r.Id).Distinct().Count());
        }

        [Fact]
        public void DeletesTwoInvoicesFromTheCompanyFile()
        {
            List<string> ids = AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-20" }, new[] { "INV-3", "2024-01-22" });

            DeleteJob job = Delete(EntityType.Invoice, ids[0], ids[1]);

            Assert.Equal(2, job.SuccessCount);
            Assert.Equal(new[] { "INV-3" }, Export(EntityType.Invoice, January()).Select(r => r.Number));
        }

        [Fact]
        public void ADeleteTheHostRefusesComesBackAsAnErrorRow()
        {
            List<string> ids = AddInvoices(new[] { "INV-1", "2024-01-05" });

            DeleteJob job = Delete(EntityType.Invoice, ids[0], "NO-SUCH-TXN");

            Assert.Equal(1, job.SuccessCount);
            Assert.Equal(1, job.ErrorCount);
            Assert.Equal(JobStatus.SUCCESS, job.JobResult[ids[0]].Status);
            Assert.Equal(JobStatus.ERROR, job.JobResult["NO-SUCH-TXN"].Status);
        }

        [Fact]
        public void UndoesAnImportByDeletingWhatItsHistoryRecordCreated()
        {
            List<string> imported = AddInvoices(new[] { "INV-1", "2024-01-05" }, new[] { "INV-2", "2024-01-06" });
            AddInvoices(new[] { "INV-OLD", "2024-01-02" });
            History history = new History { JobId = "import-1", Entity = "Invoice", Action = HistoryAction.IMPORT, SuccessCount = 2, StartTime = DateTime.Now, JobStatus = "SUCCESS" };
            ServiceFactory.HistoryManager.Create(history);
            ServiceFactory.HistoryManager.CreateData(history.JobId, new List<PRIVERIOEntity>
            {
                new InvoiceEntity { Id = imported[0], Number = "INV-1", Success = true },
                new InvoiceEntity { Id = imported[1], Number = "INV-2", Success = true },
                new InvoiceEntity { Number = "INV-BAD", Success = false },
            });

            // as the history's undo does: the rows the import created, by their ids
            var data = (ServiceFactory.HistoryManager.GetHistoryData(history.JobId) as System.Collections.IEnumerable).Cast<PRIVERIOEntity>();
            string[] created = data.Where(x => x.Success).Select(x => x.Id).ToArray();
            Delete(EntityType.Invoice, created);

            Assert.Equal(new[] { "INV-OLD" }, Export(EntityType.Invoice, January()).Select(r => r.Number));
        }
    }
}
