/*
 * Checks the work done after an import finishes. With ApplyPayment set, each new invoice and bill
 * gets a payment for its full amount; with EnableCustomFields set, mapped custom-field columns
 * reach the host and the export. Each test opens its own company file, seeds the host with what
 * the files name, imports through TestAppFolder.ImportSample and reads host query XML back with
 * regular expressions. Ended then checks that every job in the import history has written its
 * end-of-job metadata.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using ImportService;
using ImportService.PRIVERIO;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>The step after an import adds the payments of the new records, and the job then ends.</summary>
    [Collection("ServiceFactory")]
    public class PostImportTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-postimport");
        private readonly string companyFile;

        public PostImportTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>The end-of-job step of each job listed in the history has written its metadata.</summary>
        private static void Ended(int jobs)
        {
            // The count covers every entry in ServiceFactory's history, so jobs must equal the
            // number of imports run against it.
            History[] history = ServiceFactory.HistoryManager.GetAll().ToArray();
            Assert.Equal(jobs, history.Length);
            // The assertion fails if the metadata is null for any listed job.
            Assert.All(history, h => Assert.NotNull(JobMetaData.FetchJobMetaData(h.JobId)));
        }

        [Fact]
        public void WithApplyPaymentANewInvoiceAndANewBillArePaidInFullAndTheJobsEnd()
        {
            // Seeds the customer, item and vendor, and accounts with explicit types, that the
            // invoice and bill samples refer to.
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>" +
                 "<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Accounts Payable</Name><AccountType>AccountsPayable</AccountType></AccountAdd></AccountAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq><AccountAddRq><AccountAdd><Name>Rent</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");
            ImportSetting setting = TestAppFolder.Setting();
            // Turns on the post-import payment step for both imports below.
            setting.ApplyPayment = true;
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Invoice, setting).SuccessCount);
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Bill, setting).SuccessCount);
            // Requires an applied-to block for the invoice's ID with the amount 80.00, the
            // invoice's full total. The tempered group stops at the block's end tag, so the amount
            // must fall inside that block.
            Assert.Matches("<AppliedToTxnRet>\\s*<TxnID>" + TestAppFolder.Id(Host("<InvoiceQueryRq></InvoiceQueryRq>")) + "</TxnID>(?:(?!</AppliedToTxnRet>)[\\s\\S])*<Amount>80.00</Amount>", Host("<ReceivePaymentQueryRq></ReceivePaymentQueryRq>"));
            // The same check for the bill: a bill-payment check must apply the full 500.00 to it.
            Assert.Matches("<AppliedToTxnRet>\\s*<TxnID>" + TestAppFolder.Id(Host("<BillQueryRq></BillQueryRq>")) + "</TxnID>(?:(?!</AppliedToTxnRet>)[\\s\\S])*<Amount>500.00</Amount>", Host("<BillPaymentCheckQueryRq></BillPaymentCheckQueryRq>"));
            // Two imports ran, so two jobs must be listed, each with metadata.
            Ended(2);
        }

        [Fact]
        public void CustomFieldValuesOfImportedCustomersAndInvoicesReachTheHostAndTheExport()
        {
            // Defines one text field for customers and one for invoices. The customer file's
            // Colour column has no definition.
            Host("<DataExtDefAddRq><DataExtDefAdd><OwnerID>0</OwnerID><DataExtName>Region</DataExtName><DataExtType>STR255TYPE</DataExtType><AssignToObject>Customer</AssignToObject></DataExtDefAdd></DataExtDefAddRq>" +
                 "<DataExtDefAddRq><DataExtDefAdd><OwnerID>0</OwnerID><DataExtName>Project</DataExtName><DataExtType>STR255TYPE</DataExtType><AssignToObject>Invoice</AssignToObject></DataExtDefAdd></DataExtDefAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            ImportSetting setting = TestAppFolder.Setting();
            setting.EnableCustomFields = true;
            string customers = Path.Combine(app.Folder, "customers.csv"), invoices = Path.Combine(app.Folder, "invoices.csv");
            // Three rows cover three cases: both values, a Region with an empty Colour, and an
            // empty Region with a Colour.
            File.WriteAllText(customers, "Customer Name,Region,Colour\nOak Bakery,North,Red\nElm Cafe,South,\nPine Deli,,Blue\n");
            File.WriteAllText(invoices, "Invoice No,Customer,Date,Item,Qty,Rate,Project\nINV-1,Oak Bakery,01/15/2024,Baking,1,10.00,Apollo\nINV-2,Elm Cafe,01/16/2024,Baking,1,20.00,Gemini\n");
            Assert.Equal(3, TestAppFolder.ImportSample(EntityType.Customer, setting, customers).SuccessCount);
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.Invoice, setting, invoices).SuccessCount);
            // Walks both query answers in document order and flattens them: a Name or RefNumber
            // match gives the name, and a custom field gives Name=Value. The expected string below
            // therefore shows no Region for the third customer and no Colour at all.
            string values = string.Join("|", Regex.Matches(Host("<CustomerQueryRq></CustomerQueryRq><InvoiceQueryRq></InvoiceQueryRq>"), "<(?:Name|RefNumber)>([^<]*)</(?:Name|RefNumber)>|<DataExtName>([^<]*)</DataExtName>\\s*<DataExtType>[^<]*</DataExtType>\\s*<DataExtValue>([^<]*)<")
                .Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value + "=" + m.Groups[3].Value));
            Assert.Equal("Oak Bakery|Region=North|Elm Cafe|Region=South|Pine Deli|INV-1|Project=Apollo|INV-2|Project=Gemini", values);
            // The exported customers come in the order added. FieldValue1 carries the Region
            // values, and the null-conditional gives null for the third customer whether
            // CustomFields itself or the value is missing.
            Assert.Equal(new[] { "North", "South", null }, ExportDeleteTests.Export(EntityType.Customer, new ExportService.Filters.ListFilter()).Select(c => ((Dalteren.Mapping.CustomerEntity)c).CustomFields?.FieldValue1));
        }
    }
}
