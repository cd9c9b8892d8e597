/*
 * Checks that imported payments and deposits are linked to the transactions their rows name, and
 * that the open balances of those transactions drop. xUnit builds a new instance for each test, so
 * each test gets its own app folder and company file. The constructor seeds that file through Host
 * with a customer, a vendor, a service item and the accounts the samples refer to. Tests import
 * CSV files with ImportSample, some of them rewritten by Sample, then read host query XML back and
 * compare transaction IDs found with TxnId.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Imported payments and deposits land applied to the transactions that their rows name, and lower their open balances.</summary>
    [Collection("ServiceFactory")]
    public class LinkedTxnTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-linkedtxn");
        private readonly string companyFile;

        public LinkedTxnTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
            // Adds the names the sample rows refer to. Each of the six accounts gets its own
            // AccountAddRq, built from the list.
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>" + string.Concat(new[] { "Sales", "Rent", "Accounts Receivable", "Accounts Payable", "Undeposited Funds", "Checking" }
                 .Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name></AccountAdd></AccountAddRq>")));
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static ImportSetting Setting()
        {
            return TestAppFolder.Setting();
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>The sample of the entity with its data row replaced by the rows given, in the test's folder.</summary>
        private string Sample(EntityType entity, params string[] rows)
        {
            string file = Path.Combine(app.Folder, entity + ".csv");
            // Only the first line of the stored sample is kept. The caller's rows must therefore
            // follow that header's column order, and they are written as given, with no quoting.
            string header = File.ReadAllLines(TestAppFolder.SamplePath(entity))[0];
            File.WriteAllLines(file, new[] { header }.Concat(rows));
            return file;
        }

        private static string TxnId(string answer, string refNumber)
        {
            // Captures the TxnID of the record whose RefNumber matches. The tempered group stops
            // at any closing ...Ret tag, so the ID and the number must lie in the same record. The
            // number is inserted into the pattern unescaped, so it must hold no regex
            // metacharacters; a plain hyphen is fine.
            return Regex.Match(answer, @"<TxnID>([^<]*)</TxnID>(?:(?!</\w+Ret>).)*<RefNumber>" + refNumber + "</RefNumber>", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void PaymentsLandAppliedToChargesAndDepositsToPaymentsImportedOrAddedInTheHost()
        {
            // Adds the charge SC-1 of 50.00 and the payment P-5 of 30.00 directly in the host, so
            // the imports below must link to records they did not create themselves.
            Host("<ChargeAddRq><ChargeAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><RefNumber>SC-1</RefNumber><ItemRef><FullName>Baking</FullName></ItemRef><Amount>50.00</Amount></ChargeAdd></ChargeAddRq>" +
                 "<ReceivePaymentAddRq><ReceivePaymentAdd><CustomerRef><FullName>Oak Bakery</FullName></CustomerRef><RefNumber>P-5</RefNumber><TotalAmount>30.00</TotalAmount><IsAutoApply>true</IsAutoApply></ReceivePaymentAdd></ReceivePaymentAddRq>");
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Charge, Setting()).SuccessCount); // CH-1

            // P-6 pays the imported charge CH-1, P-7 the charge SC-1 added in the host
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.ReceivePayment, Setting(), Sample(EntityType.ReceivePayment,
                "P-6,80.00,,Accounts Receivable,CH-1,,,Oak Bakery,,Undeposited Funds,,,,,,,,,80.00,02/14/2024,",
                "P-7,50.00,,Accounts Receivable,SC-1,,,Oak Bakery,,Undeposited Funds,,,,,,,,,50.00,02/14/2024,")).SuccessCount);
            // Two separate answers: TxnId reads the charge IDs from the first, and later the
            // payment IDs from the second.
            string charges = Host("<ChargeQueryRq></ChargeQueryRq>"), payments = Host("<ReceivePaymentQueryRq></ReceivePaymentQueryRq>");
            // Only the text from P-6's RefNumber onward is searched, so an application listed
            // under an earlier payment cannot satisfy the pattern. The expected ID comes from the
            // charge query.
            Assert.Matches(@"<AppliedToTxnRet>\s*<TxnID>" + TxnId(charges, "CH-1") + @"</TxnID>\s*<TxnType>Charge</TxnType>", payments.Substring(payments.IndexOf("<RefNumber>P-6</RefNumber>")));
            Assert.Matches(@"<AppliedToTxnRet>\s*<TxnID>" + TxnId(charges, "SC-1") + @"</TxnID>\s*<TxnType>Charge</TxnType>", payments.Substring(payments.IndexOf("<RefNumber>P-7</RefNumber>")));

            // one deposit of the payment P-5 added in the host and the imported P-6, named in a column mapped to the line's payment (the default mapping has none)
            string file = Sample(EntityType.Deposit, "D-2,Checking,02/15/2024,,,,,,,,,,,,,,,,P-5", "D-2,Checking,02/15/2024,,,,,,,,,,,,,,,,P-6");
            // Adds a Payment header after the sample's columns. The extra mapping line passed
            // below maps it to the deposit line's PaymentTxnID.
            File.WriteAllLines(file, File.ReadAllLines(file).Select((l, i) => i == 0 ? l + ",Payment" : l));
            // Both rows carry D-2 and become lines of one deposit. SuccessCount counts rows, hence
            // 2.
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.Deposit, Setting(), file, new MappingLine("PaymentTxnID", "Payment") { Selected = true }).SuccessCount); // rows
            // Assert.Equal compares the sequences element by element, so the deposit's lines must
            // list the payment IDs in row order, P-5 before P-6.
            Assert.Equal(new[] { TxnId(payments, "P-5"), TxnId(payments, "P-6") },
                Regex.Matches(Host("<DepositQueryRq><IncludeLineItems>true</IncludeLineItems></DepositQueryRq>"), "<PaymentTxnID>([^<]*)</PaymentTxnID>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void PaymentsLowerTheOpenBalancesOfTheInvoicesAndBillsTheyAreAppliedTo()
        {
            // the payment sample P-1 pays the whole 80.00 of the invoice sample INV-1001
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Invoice, Setting()).SuccessCount);
            // The invoice is imported first, so the payment sample's reference to INV-1001
            // resolves to an existing invoice.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ReceivePayment, Setting()).SuccessCount);
            string invoice = Host("<InvoiceQueryRq><RefNumber>INV-1001</RefNumber></InvoiceQueryRq>");
            Assert.Contains("<BalanceRemaining>0.00</BalanceRemaining>", invoice);
            Assert.Contains("<IsPaid>true</IsPaid>", invoice);

            // a bill payment of 200.00 leaves 300.00 of the bill sample B-2001 open
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Bill, Setting()).SuccessCount);
            // The row names the vendor and accounts seeded in the constructor and applies 200.00
            // to B-2001. The bill totals 500.00, as its full payment in PostImportTests shows, so
            // 500.00 − 200.00 leaves 300.00 open.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.BillPayment, Setting(), Sample(EntityType.BillPayment,
                "1002,Mill Co,,02/14/2024,Accounts Payable,,200.00,,Checking,,,,Part of B-2001,B-2001,200.00,,false,,,,,,,,,,,,")).SuccessCount);
            string bill = Host("<BillQueryRq><RefNumber>B-2001</RefNumber></BillQueryRq>");
            // IsPaid stays false while any amount is still open.
            Assert.Contains("<OpenAmount>300.00</OpenAmount>", bill);
            Assert.Contains("<IsPaid>false</IsPaid>", bill);
        }
    }
}
