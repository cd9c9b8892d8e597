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
        private readonly TestAppFolder app = new TestAppFolder("dalteren-import");
        private readonly string companyFile;

        public ImportJobTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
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
            string file = Path.Combine(app.Folder, name);
            if (content != null)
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
            return TestAppFolder.Host(companyFile, requests);
        }

        [Fact]
        public void ImportsThreeInvoicesWithTheirCustomerAndItemAndRecordsTheHistory()
        {
            AddCustomerAndItem();

            ExternalStore.Executor.Import import = Run("invoices.csv",
                InvoiceHeader +
                "INV-1,Oak Bakery,01/05/2024,Baking,2,10\n" +
                "INV-2,Oak Bakery,01/06/2024,Baking,1,10\n" +
                "INV-3,Oak Bakery,01/07/2024,Baking,3,10\n", Invoices(), Setting());

            string invoices = Host("<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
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
    
        private const string InvoiceHeader = "Invoice No,Customer,Date,Item,Qty,Rate\n";

        private void AddCustomerAndItem()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>10.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");
        }

        private static MappingConfig Customers()
        {
            return new MappingConfig
            {
                Name = "Customers",
                Entity = EntityType.Customer,
                Lines = new List<MappingLine>
                {
                    new MappingLine("Name", "Customer Name") { Selected = true },
                    new MappingLine("CompanyName", "Company") { Selected = true }
                }
            };
        }

        [Fact]
        public void AnExistingCustomerIsUpdatedOrSkippedAsTheInsertStrategySays()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name><CompanyName>Oak</CompanyName></CustomerAdd></CustomerAddRq>");
            ImportSetting setting = Setting();

            setting.ListInsertStrategy = ListInsertStrategy.UPDATE_IF_DUPLICATE;
            Assert.Equal(1, Run("update.csv", "Customer Name,Company\nOak Bakery,Oak and Sons\n", Customers(), setting).SuccessCount);

            setting.ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            ExternalStore.Executor.Import skipped = Run("skip.csv", "Customer Name,Company\nOak Bakery,Oak Ltd\n", Customers(), setting);
            Assert.Equal(1, skipped.ErrorCount);
            Assert.True(skipped.AllFileData.Single().Error);

            string stored = Host("<CustomerQueryRq></CustomerQueryRq>");
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(stored, "<CustomerRet>").Cast<object>());
            Assert.Contains("<CompanyName>Oak and Sons</CompanyName>", stored);
        }

        [Fact]
        public void AMissingCustomerIsCreatedOrReportedAsTheLookUpSettingsSay()
        {
            AddCustomerAndItem();
            ImportSetting setting = Setting();

            Assert.Equal(1, Run("create.csv", InvoiceHeader + "INV-1,Elm Cafe,01/05/2024,Baking,1,10\n", Invoices(), setting).SuccessCount);
            Assert.Contains("<Name>Elm Cafe</Name>", Host("<CustomerQueryRq><FullName>Elm Cafe</FullName></CustomerQueryRq>"));

            setting.AutoCreateCustomer = false;
            ExternalStore.Executor.Import reported = Run("report.csv", InvoiceHeader + "INV-2,Pine Diner,01/06/2024,Baking,1,10\n", Invoices(), setting);
            Assert.Equal(1, reported.ErrorCount);
            Assert.Equal("Not found in the company file", reported.AllFileData.Single().ErrorMessage.Message);
            Assert.DoesNotContain("<Name>Pine Diner</Name>", Host("<CustomerQueryRq></CustomerQueryRq>"));
            Assert.DoesNotContain("INV-2", Host("<InvoiceQueryRq></InvoiceQueryRq>"));
        }

        [Fact]
        public void CustomersAreImportedFromXlsxAndARowWithoutANameGoesToTheErrorRows()
        {
            string file = Path.Combine(app.Folder, "customers.xlsx");
            NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("Customers");
            string[][] cells = { new[] { "Customer Name", "Company" }, new[] { "Gamma LLC", "Gamma" }, new[] { "", "Nameless" }, new[] { "Delta Co", "Delta" } };
            for (int r = 0; r < cells.Length; r++)
            {
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(r);
                for (int c = 0; c < 2; c++)
                    row.CreateCell(c).SetCellValue(cells[r][c]);
            }
            using (FileStream stream = File.Create(file))
                book.Write(stream);
            ExternalStore.Executor.Import import = Run(file, null, Customers(), Setting());

            Assert.Equal(2, import.SuccessCount);
            Assert.Equal(1, import.ErrorCount);
            Assert.Equal("Nameless", ((CustomerEntity)import.AllFileData.Single(r => r.Error)).CompanyName);
            string stored = Host("<CustomerQueryRq></CustomerQueryRq>");
            Assert.Contains("<Name>Gamma LLC</Name>", stored);
            Assert.Contains("<CompanyName>Delta</CompanyName>", stored);
            Assert.DoesNotContain("Nameless", stored);
        }
    }
}
