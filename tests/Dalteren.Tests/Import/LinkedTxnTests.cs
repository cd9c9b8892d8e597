using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using ImportService.PRIVERIO;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>A payment row applied to an invoice that the host already holds, through the import job.</summary>
    [Collection("ServiceFactory")]
    public class LinkedTxnTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-linked");
        private readonly string companyFile;

        public LinkedTxnTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void APaymentRowLandsAppliedToTheExistingInvoice()
        {
            string invoiceId = System.Text.RegularExpressions.Regex.Match(TestAppFolder.Host(companyFile,
                "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq>" +
                "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>40.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>" +
                "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><RefNumber>INV-1001</RefNumber><InvoiceLineAdd><ItemRef><FullName>Baking</FullName></ItemRef><Quantity>2</Quantity><Rate>40.00</Rate></InvoiceLineAdd></InvoiceAdd></InvoiceAddRq>"),
                @"<InvoiceRet>\s*<TxnID>([^<]+)<").Groups[1].Value;
            MappingConfig mapping = new MappingConfig { Name = "Payments", Entity = EntityType.ReceivePayment, Lines = new List<MappingLine>() };
            foreach (string field in new[] { "Number", "Customer", "TxnDate", "Amount", "InvoiceNumber" })
                mapping.Lines.Add(new MappingLine(field, field) { Selected = true });
            ImportSetting setting = new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = FindTxnStrategy.BY_REF_NO, InsertStrategy = InsertStrategy.DUPLICATE,
                CustomerLookUpStrategy = LookUpStrategy.FULL_NAME, DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE }, ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };

            // as ImportJobTests runs the import job: the file read and mapped, then sent to the host
            string file = Path.Combine(app.Folder, "payments.csv");
            File.WriteAllText(file, "Number,Customer,TxnDate,Amount,InvoiceNumber\nP-1,Oak Bakery,02/14/2024,80.00,INV-1001\n");
            FileParserRequest request = new FileParserRequest { Path = file };
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            AutoResetEvent done = new AutoResetEvent(false);
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping, EntityName = mapping.Entity.ToString() }, done, sheet, file);
            import.SendtoQB(MappingService.getEntityList(setting, mapping, file, sheet), true, setting);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            TestAppFolder.WaitForImportCleanUp();

            Assert.Equal(1, import.SuccessCount);
            string payment = TestAppFolder.Host(companyFile, "<ReceivePaymentQueryRq><RefNumber>P-1</RefNumber></ReceivePaymentQueryRq>");
            Assert.Matches(@"<AppliedToTxnRet>\s*<TxnID>" + invoiceId + @"</TxnID>\s*<TxnType>Invoice</TxnType>\s*<TxnDate>[^<]*</TxnDate>\s*<RefNumber>INV-1001</RefNumber>\s*<Amount>80.00</Amount>", payment);
        }
    }
}
