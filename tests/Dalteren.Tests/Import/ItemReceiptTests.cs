using System;
using System.IO;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Item receipts imported through the default mapping are found again by Ref No and link to their purchase orders.</summary>
    [Collection("ServiceFactory")]
    public class ItemReceiptTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-itemreceipt");
        private readonly string companyFile;

        public ItemReceiptTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Accounts Payable</Name><AccountType>AccountsPayable</AccountType></AccountAdd></AccountAddRq>");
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

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>Writes the ItemReceipt sample's header and its row once per (Ref No, memo, purchase order) into the test folder.</summary>
        private string Receipts(params string[] rows)
        {
            string[] sample = File.ReadAllLines(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\ItemReceipt.csv");
            string file = Path.Combine(app.Folder, "ItemReceipt.csv"), text = sample[0] + "\n";
            for (int i = 0; i < rows.Length; i += 3)
                text += sample[1].Replace("R-1,", rows[i] + ",").Replace("Flour delivery,,", rows[i + 1] + "," + rows[i + 2] + ",") + "\n";
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void AnAppendImportByRefNoUpdatesTheReceiptAndAddsANewRefNo()
        {
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ItemReceipt, Setting()).SuccessCount);
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.ItemReceipt, Setting(InsertStrategy.APPEND), Receipts("R-1", "Second delivery", "", "R-2", "New delivery", "")).SuccessCount);

            string receipts = Host("<ItemReceiptQueryRq></ItemReceiptQueryRq>");
            Assert.Equal(2, Regex.Matches(receipts, "<ItemReceiptRet>").Count);
            Assert.Equal(1, Regex.Matches(receipts, "<RefNumber>R-1</RefNumber>").Count);
            Assert.Contains("<Memo>Second delivery</Memo>", receipts);
            Assert.DoesNotContain("<Memo>Flour delivery</Memo>", receipts);
            Assert.Contains("<RefNumber>R-2</RefNumber>", receipts);
        }

        [Fact]
        public void AReceiptLinksToAnOrderAddedInTheHostAndToOneImported()
        {
            string po7 = Regex.Match(Host("<PurchaseOrderAddRq><PurchaseOrderAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><RefNumber>PO-7</RefNumber>" +
                "<PurchaseOrderLineAdd><ItemRef><FullName>Flour</FullName></ItemRef><Quantity>5</Quantity></PurchaseOrderLineAdd></PurchaseOrderAdd></PurchaseOrderAddRq>"), "<TxnID>([^<]+)<").Groups[1].Value;
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.PurchaseOrder, Setting()).SuccessCount);
            string po77 = Regex.Match(Host("<PurchaseOrderQueryRq><RefNumber>PO-77</RefNumber></PurchaseOrderQueryRq>"), "<TxnID>([^<]+)<").Groups[1].Value;
            Assert.NotEmpty(po77);

            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.ItemReceipt, Setting(), Receipts("R-7", "", "PO-7", "R-77", "", "PO-77")).SuccessCount);
            string receipts = Host("<ItemReceiptQueryRq><RefNumber>R-7</RefNumber></ItemReceiptQueryRq><ItemReceiptQueryRq><RefNumber>R-77</RefNumber></ItemReceiptQueryRq>");
            Assert.Matches("<RefNumber>R-7</RefNumber>(?:(?!</ItemReceiptRet>).)*<LinkToTxnID>" + po7 + "</LinkToTxnID>", receipts.Replace("\n", ""));
            Assert.Matches("<RefNumber>R-77</RefNumber>(?:(?!</ItemReceiptRet>).)*<LinkToTxnID>" + po77 + "</LinkToTxnID>", receipts.Replace("\n", ""));
        }
    }
}
