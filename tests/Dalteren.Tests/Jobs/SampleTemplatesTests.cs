/*
 * Checks the sample templates that ship beside the program and imports them as the import page
 * does. Each import goes into a company file that the constructor opens fresh for every test. The
 * company is first given the item and accounts that later assertions name. Customer, Invoice,
 * ReceivePayment, JournalEntry and TrialBalance are then imported in that order, and queries
 * through TestAppFolder.Host check what landed. The "ServiceFactory" collection keeps these tests
 * from running in parallel with other classes that share ServiceFactory's static paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The sample templates that ship beside the program: what Help → Sample Templates, the import page's
    /// sample link and the import settings' lookup sample open, and the samples imported as the import page does.
    /// </summary>
    [Collection("ServiceFactory")]
    public class SampleTemplatesTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-samples");
        private readonly string companyFile;

        public SampleTemplatesTests()
        {
            // Parsers are registered before the company file opens and before any import reads a
            // sample.
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void TheSampleTemplatesShipAndTheCustomerInvoiceReceivePaymentJournalEntryAndTrialBalanceSamplesImportThroughTheirDefaultMappings()
        {
            // MainViewModel (SampleTemplate), ImportViewModel and ImportSettingsViewModel (OnSampleTemplateCommand)
            string samples = ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath;
            // The same folder is checked with a backslash and then a forward slash, so both
            // separators have to resolve to it.
            Assert.True(Directory.Exists(samples));
            Assert.True(Directory.Exists(ServiceFactory.InstallationPath + "/" + Resources.SampleTemplatesPath));
            // The lookup sample's file name is formatted with the session's country, so which file
            // must exist depends on QBSessionManager.Country.
            Assert.True(File.Exists(ServiceFactory.InstallationPath + "\\Templates\\" + string.Format(Resources.LookupSampleTemplatePath, QBSessionManager.Country)));

            // Creates a service item and the two accounts that the journal assertions below expect
            // on every debit and credit line.
            TestAppFolder.Host(companyFile, "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name><SalesOrPurchase><Price>40.00</Price><AccountRef><FullName>Sales</FullName></AccountRef></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Checking</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq><AccountAddRq><AccountAdd><Name>Opening Balance Equity</Name><AccountType>Equity</AccountType></AccountAdd></AccountAddRq>");
            // One setting is shared by all five imports.
            ImportSetting setting = TestAppFolder.Setting();
            // The order matters. The payment is applied to INV-1001 through an invoice query, so
            // Invoice has to be imported before ReceivePayment.
            foreach (EntityType entity in new[] { EntityType.Customer, EntityType.Invoice, EntityType.ReceivePayment, EntityType.JournalEntry, EntityType.TrialBalance })
            {
                // ImportViewModel: the file's first sheet mapped with the entity's default mapping, then the import job
                string file = samples + @"\" + entity + ".csv";
                ExternalStore.Executor.Import import = TestAppFolder.ImportSample(entity, setting, file);
                // Subtracts the header row, so a sample with a header and three data rows must
                // report SuccessCount 3.
                Assert.Equal(File.ReadAllLines(file).Length - 1, import.SuccessCount); // every row of the sample
            }

            Assert.Contains("<Email>jane@example.com</Email>", TestAppFolder.Host(companyFile, "<CustomerQueryRq><FullName>Oak Bakery</FullName></CustomerQueryRq>"));
            // IncludeLineItems makes the line amounts appear, which the 80.00 assertion needs.
            string invoice = TestAppFolder.Host(companyFile, "<InvoiceQueryRq><IncludeLineItems>true</IncludeLineItems></InvoiceQueryRq>");
            Assert.Contains("<RefNumber>INV-1001</RefNumber>", invoice);
            Assert.Contains("<FullName>Oak Bakery</FullName>", invoice);
            Assert.Contains("<Amount>80.00</Amount>", invoice);
            // the payment sample lands applied to INV-1001 (FieldLinkedTxnBuilder's InvoiceQueryRq)
            Assert.Matches(@"<AppliedToTxnRet>\s*<TxnID>" + Regex.Match(invoice, "<TxnID>([^<]*)</TxnID>").Groups[1].Value + @"</TxnID>\s*<TxnType>Invoice</TxnType>\s*<TxnDate>[^<]*</TxnDate>\s*<RefNumber>INV-1001</RefNumber>\s*<Amount>80.00</Amount>",
                TestAppFolder.Host(companyFile, "<ReceivePaymentQueryRq><RefNumber>P-1</RefNumber></ReceivePaymentQueryRq>"));

            // each sample's debit row and credit row of 1000.00 make one entry: J-1, and the trial balance's
            string journal = Regex.Replace(TestAppFolder.Host(companyFile, "<JournalEntryQueryRq></JournalEntryQueryRq>"), @"<(TxnLineID|ListID)>[^<]*</\1>|(?<=>)\s+(?=<)", "");
            // Splitting on the entry tag leaves whatever came before the first entry at index 0,
            // and Skip(1) drops it.
            string[] entries = journal.Split(new[] { "<JournalEntryRet>" }, StringSplitOptions.None).Skip(1).ToArray();
            // Two entries are expected: one from the JournalEntry sample and one from the
            // TrialBalance sample.
            Assert.Equal(2, entries.Length);
            // This assumes the query returns entries in the order they were created, so the
            // JournalEntry sample's J-1 comes first.
            Assert.Contains("<RefNumber>J-1</RefNumber>", entries[0]);
            Assert.All(entries, e =>
            {
                // Each entry must have exactly one debit line followed by one credit line, in that
                // order.
                Assert.Equal(new[] { "Debit", "Credit" }, Regex.Matches(e, @"<Journal(\w+)LineRet>").Cast<Match>().Select(m => m.Groups[1].Value));
                // The whole tag run can match as one string only because the regex replacement
                // above removed TxnLineID and the whitespace between tags.
                Assert.Contains("<JournalDebitLineRet><AccountRef><FullName>Checking</FullName></AccountRef><Amount>1000.00</Amount>", e);
                Assert.Contains("<JournalCreditLineRet><AccountRef><FullName>Opening Balance Equity</FullName></AccountRef><Amount>1000.00</Amount>", e);
            });
        }
    }
}
