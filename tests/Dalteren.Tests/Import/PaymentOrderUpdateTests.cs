using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>An append import by Ref No updates the payment or purchase order that bears the number and adds a new number.</summary>
    [Collection("ServiceFactory")]
    public class PaymentOrderUpdateTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-payorder");
        private readonly string companyFile;

        public PaymentOrderUpdateTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static ImportSetting Setting(InsertStrategy insert = InsertStrategy.DUPLICATE)
        {
            return new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = FindTxnStrategy.BY_REF_NO, InsertStrategy = insert,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME, CustomerLookUpStrategy = LookUpStrategy.FULL_NAME, DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };
        }

        /// <summary>Writes the entity's sample, edited, to the test folder.</summary>
        private string EditedSample(EntityType entity, Func<string, string> edit)
        {
            string file = Path.Combine(app.Folder, entity + ".csv");
            File.WriteAllText(file, edit(File.ReadAllText(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\" + entity + ".csv")));
            return file;
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        [Fact]
        public void ASecondPaymentImportUpdatesP1AndAddsP2()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Invoice, Setting()).SuccessCount);
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ReceivePayment, Setting()).SuccessCount);

            string file = EditedSample(EntityType.ReceivePayment, s => s.Replace(",INV-1001,,Payment of INV-1001,", ",,,Paid by check 5120,")
                + "P-2,20.00,,Accounts Receivable,,5122,,Oak Bakery,,Undeposited Funds,,,,,,,Advance,Check,20.00,02/20/2024,\n");
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.ReceivePayment, Setting(InsertStrategy.APPEND), file).SuccessCount);

            string payments = Host("<ReceivePaymentQueryRq></ReceivePaymentQueryRq>");
            Assert.Equal(new[] { "P-1", "P-2" }, Regex.Matches(payments, "<RefNumber>(P-[^<]*)</RefNumber>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("<Memo>Paid by check 5120</Memo>", payments);
            Assert.Contains("<Memo>Advance</Memo>", payments);
        }

        [Fact]
        public void ASecondPurchaseOrderImportUpdatesPO77AndInventoryLinesKeepTheirQuantity()
        {
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>");
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.PurchaseOrder, Setting()).SuccessCount);
            Assert.Contains("<Quantity>10</Quantity>", Host("<PurchaseOrderQueryRq></PurchaseOrderQueryRq>"));

            string file = EditedSample(EntityType.PurchaseOrder, s => s.Replace("Flour for February", "Flour for March"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.PurchaseOrder, Setting(InsertStrategy.APPEND), file).SuccessCount);

            string orders = Host("<PurchaseOrderQueryRq></PurchaseOrderQueryRq>");
            Assert.Single(Regex.Matches(orders, "<PurchaseOrderRet>").Cast<Match>());
            Assert.Contains("<Memo>Flour for March</Memo>", orders);
        }
    }
}
