using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using ExportService.Filters;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// Imports find the records that they update or link to with the host's query names: a second import
    /// with the same Ref No (or Id) updates the record and a new Ref No adds one; receipts and bills link to
    /// their purchase orders.
    /// </summary>
    [Collection("ServiceFactory")]
    public class FindExistingTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-findexisting");
        private readonly string companyFile;

        [Fact]
        public void ASalesOrderImportedAgainWithItsTxnIdUpdatesSO1()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            string[] order = Sample(EntityType.SalesOrder);
            Assert.Equal(1, Import(EntityType.SalesOrder, Setting(), order).SuccessCount);
            string so1 = TestAppFolder.Id(Host("<SalesOrderQueryRq></SalesOrderQueryRq>"));
            Assert.Equal(1, Import(EntityType.SalesOrder, Setting(InsertStrategy.OVERRIDE, FindTxnStrategy.TXN_ID), "Id," + order[0], so1 + "," + order[1].Replace("Thank you for your business", "Second order")).SuccessCount);
            string orders = Host("<SalesOrderQueryRq></SalesOrderQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(orders, "SalesOrderRet"));
            Assert.Contains("<Memo>Second order</Memo>", orders);
        }

        [Fact]
        public void ItemBarCodesReachTheHostAsBarCodeValue()
        {
            Host("<VendorAddRq><VendorAdd><Name>Illinois Department of Revenue</Name></VendorAdd></VendorAddRq>");
            string[] payment = Sample(EntityType.ItemPayment), tax = Sample(EntityType.ItemSalesTax);
            Assert.Equal(1, Import(EntityType.ItemPayment, Setting(), payment[0], payment[1].Replace(",Visa,,", ",Visa,BC-1,")).SuccessCount);
            Assert.Equal(1, Import(EntityType.ItemSalesTax, Setting(), tax[0], tax[1].Replace("Revenue,,", "Revenue,BC-2,")).SuccessCount);
            Assert.Contains("<BarCodeValue>BC-1</BarCodeValue>", Host("<ItemPaymentQueryRq></ItemPaymentQueryRq>"));
            Assert.Contains("<BarCodeValue>BC-2</BarCodeValue>", Host("<ItemSalesTaxQueryRq></ItemSalesTaxQueryRq>"));
        }

        public FindExistingTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Accounts Payable</Name><AccountType>AccountsPayable</AccountType></AccountAdd></AccountAddRq>" +
                 string.Concat(new[] { "Checking", "Savings" }.Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>")) +
                 string.Concat(new[] { "Cost of Goods Sold", "Rent", "Inventory Adjustments" }.Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>")));
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static ImportSetting Setting(InsertStrategy insert = InsertStrategy.DUPLICATE, FindTxnStrategy find = FindTxnStrategy.BY_REF_NO)
        {
            return TestAppFolder.Setting(insert, find);
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>The shipped sample of the entity: its header and its row.</summary>
        private static string[] Sample(EntityType entity)
        {
            return File.ReadAllLines(TestAppFolder.SamplePath(entity)).Where(l => l != "").ToArray();
        }

        /// <summary>Imports the lines as a file through the entity's default mapping, with the Id column mapped when they have one, as the import page does.</summary>
        private ExternalStore.Executor.Import Import(EntityType entity, ImportSetting setting, params string[] lines)
        {
            string file = Path.Combine(app.Folder, entity + ".csv");
            File.WriteAllText(file, string.Join("\n", lines) + "\n");
            return lines[0].StartsWith("Id,") ? TestAppFolder.ImportSample(entity, setting, file, new MappingLine("Id", "Id") { Selected = true }) : TestAppFolder.ImportSample(entity, setting, file);
        }

        [Fact]
        public void ASecondPaymentImportUpdatesP1AndAddsP2()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Invoice, Setting()).SuccessCount);
            string[] payment = Sample(EntityType.ReceivePayment);
            Assert.Equal(1, Import(EntityType.ReceivePayment, Setting(), payment).SuccessCount);

            Assert.Equal(2, Import(EntityType.ReceivePayment, Setting(InsertStrategy.APPEND), payment[0], payment[1].Replace(",INV-1001,,Payment of INV-1001,", ",,,Paid by check 5120,"),
                "P-2,20.00,,Accounts Receivable,,5122,,Oak Bakery,,Undeposited Funds,,,,,,,Advance,Check,20.00,02/20/2024,").SuccessCount);
            string payments = Host("<ReceivePaymentQueryRq></ReceivePaymentQueryRq>");
            Assert.Equal(new[] { "P-1", "P-2" }, Regex.Matches(payments, "<RefNumber>(P-[^<]*)</RefNumber>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("<Memo>Paid by check 5120</Memo>", payments);
            Assert.Contains("<Memo>Advance</Memo>", payments);
        }

        [Fact]
        public void ASecondPurchaseOrderImportUpdatesPO77AndInventoryLinesKeepTheirQuantity()
        {
            string[] order = Sample(EntityType.PurchaseOrder);
            Assert.Equal(1, Import(EntityType.PurchaseOrder, Setting(), order).SuccessCount);
            Assert.Contains("<Quantity>10</Quantity>", Host("<PurchaseOrderQueryRq></PurchaseOrderQueryRq>"));

            Assert.Equal(1, Import(EntityType.PurchaseOrder, Setting(InsertStrategy.APPEND), order[0], order[1].Replace("Flour for February", "Flour for March")).SuccessCount);
            string orders = Host("<PurchaseOrderQueryRq></PurchaseOrderQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(orders, "PurchaseOrderRet"));
            Assert.Contains("<Memo>Flour for March</Memo>", orders);
        }

        [Fact]
        public void AnAppendImportByRefNoUpdatesTheReceiptAndAddsANewRefNo()
        {
            string[] receipt = Sample(EntityType.ItemReceipt);
            Assert.Equal(1, Import(EntityType.ItemReceipt, Setting(), receipt).SuccessCount);
            Assert.Equal(2, Import(EntityType.ItemReceipt, Setting(InsertStrategy.APPEND), receipt[0], receipt[1].Replace("Flour delivery,", "Second delivery,"),
                receipt[1].Replace("R-1,", "R-2,").Replace("Flour delivery,", "New delivery,")).SuccessCount);

            string receipts = Host("<ItemReceiptQueryRq></ItemReceiptQueryRq>");
            Assert.Equal(2, TestAppFolder.Count(receipts, "ItemReceiptRet"));
            Assert.Equal(1, Regex.Matches(receipts, "<RefNumber>R-1</RefNumber>").Count);
            Assert.Contains("<Memo>Second delivery</Memo>", receipts);
            Assert.DoesNotContain("<Memo>Flour delivery</Memo>", receipts);
            Assert.Contains("<RefNumber>R-2</RefNumber>", receipts);
        }

        [Fact]
        public void ReceiptsAndBillsLinkToOrdersAddedInTheHostOrImported()
        {
            string po7 = TestAppFolder.Id(Host("<PurchaseOrderAddRq><PurchaseOrderAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><RefNumber>PO-7</RefNumber>" +
                "<PurchaseOrderLineAdd><ItemRef><FullName>Flour</FullName></ItemRef><Quantity>5</Quantity></PurchaseOrderLineAdd></PurchaseOrderAdd></PurchaseOrderAddRq>"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.PurchaseOrder, Setting()).SuccessCount);
            string po77 = TestAppFolder.Id(Host("<PurchaseOrderQueryRq><RefNumber>PO-77</RefNumber></PurchaseOrderQueryRq>"));
            Assert.NotEmpty(po77);

            // receipts name the orders in the Purchase Order column of the sample
            string[] receipt = Sample(EntityType.ItemReceipt);
            Assert.Equal(2, Import(EntityType.ItemReceipt, Setting(), receipt[0], receipt[1].Replace("R-1,", "R-7,").Replace("Flour delivery,,", ",PO-7,"),
                receipt[1].Replace("R-1,", "R-77,").Replace("Flour delivery,,", ",PO-77,")).SuccessCount);
            string receipts = Host("<ItemReceiptQueryRq><RefNumber>R-7</RefNumber></ItemReceiptQueryRq><ItemReceiptQueryRq><RefNumber>R-77</RefNumber></ItemReceiptQueryRq>").Replace("\n", "");
            Assert.Matches("<RefNumber>R-7</RefNumber>(?:(?!</ItemReceiptRet>).)*<LinkToTxnID>" + po7 + "</LinkToTxnID>", receipts);
            Assert.Matches("<RefNumber>R-77</RefNumber>(?:(?!</ItemReceiptRet>).)*<LinkToTxnID>" + po77 + "</LinkToTxnID>", receipts);

            string[] bill = Sample(EntityType.Bill), cells = bill[1].Split(',');
            cells[Array.IndexOf(bill[0].Split(','), "Purchase Order")] = "PO-7";
            Assert.Equal(1, Import(EntityType.Bill, Setting(), bill[0], string.Join(",", cells)).SuccessCount);
            Assert.Contains("<LinkToTxnID>" + po7 + "</LinkToTxnID>", Host("<BillQueryRq><RefNumber>B-2001</RefNumber></BillQueryRq>"));
        }

        [Fact]
        public void AnAdjustmentAndATransferImportedAgainByRefNoAreUpdatedAndANewRefNoIsAdded()
        {
            // IA-1 is updated by its Ref No; IA-2, which the host does not have, is added
            string[] adjustment = Sample(EntityType.InventoryAdjustment);
            Assert.Equal(1, Import(EntityType.InventoryAdjustment, Setting(), adjustment).SuccessCount);
            Assert.Equal(2, Import(EntityType.InventoryAdjustment, Setting(InsertStrategy.APPEND), adjustment[0], adjustment[1].Replace(",Stock count,", ",Recount,"),
                "IA-2,Inventory Adjustments,01/16/2024,,,,,Spillage,Flour,,,,,-1,,,,,,,,").SuccessCount);
            string adjustments = Host("<InventoryAdjustmentQueryRq></InventoryAdjustmentQueryRq>");
            Assert.Equal(2, TestAppFolder.Count(adjustments, "InventoryAdjustmentRet"));
            Assert.Contains("<Memo>Recount</Memo>", adjustments);
            Assert.DoesNotContain("Stock count", adjustments);
            Assert.Contains("<RefNumber>IA-2</RefNumber>", adjustments);

            // TI-1 goes to the host as a TransferInventory, is exported, and is updated by its Ref No
            string[] transfer = Sample(EntityType.TransferInventory);
            Assert.Equal(1, Import(EntityType.TransferInventory, Setting(), transfer).SuccessCount);
            InventoryTransferEntity exported = (InventoryTransferEntity)Assert.Single(ExportDeleteTests.Export(EntityType.TransferInventory, new TxnFilter(), "MM/dd/yyyy"));
            Assert.Equal("TI-1", exported.Number);
            Assert.Equal("Main Store", exported.FromInventorySite);
            Assert.Equal(1, Import(EntityType.TransferInventory, Setting(InsertStrategy.APPEND), transfer[0], transfer[1].Replace(",Restock shop,", ",Restock cafe,")).SuccessCount);
            string transfers = Host("<TransferInventoryQueryRq></TransferInventoryQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(transfers, "TransferInventoryRet"));
            Assert.Contains("<Memo>Restock cafe</Memo>", transfers);
        }

        [Fact]
        public void VendorCreditsAreUpdatedByRefNoAndVendorCreditsAndTransfersByTheirTxnId()
        {
            // append by Ref No: VC-1 is updated, VC-2 is added
            string[] credit = Sample(EntityType.VendorCredit);
            Assert.Equal(1, Import(EntityType.VendorCredit, Setting(), credit).SuccessCount);
            Assert.Equal(2, Import(EntityType.VendorCredit, Setting(InsertStrategy.APPEND), credit[0], credit[1].Replace("Damaged bags", "Torn bags"), credit[1].Replace("VC-1,", "VC-2,")).SuccessCount);
            string credits = Host("<VendorCreditQueryRq></VendorCreditQueryRq>");
            Assert.Equal(2, Regex.Matches(credits, "<VendorCreditRet>").Count);
            Assert.Equal(1, Regex.Matches(credits, "<RefNumber>VC-1</RefNumber>").Count);
            Assert.Matches("<RefNumber>VC-1</RefNumber>\\s*<Memo>Torn bags</Memo>", credits);

            // override by Txn Id: a row whose Id names VC-2, and one whose Id names the transfer T-1
            string vc2 = TestAppFolder.Id(Host("<VendorCreditQueryRq><RefNumber>VC-2</RefNumber></VendorCreditQueryRq>"));
            Assert.Equal(1, Import(EntityType.VendorCredit, Setting(InsertStrategy.OVERRIDE, FindTxnStrategy.TXN_ID), "Id," + credit[0], vc2 + "," + credit[1].Replace("Damaged bags", "Wet bags")).SuccessCount);
            credits = Host("<VendorCreditQueryRq></VendorCreditQueryRq>");
            Assert.Equal(2, Regex.Matches(credits, "<VendorCreditRet>").Count);
            Assert.Contains("<Memo>Wet bags</Memo>", Host("<VendorCreditQueryRq><TxnID>" + vc2 + "</TxnID></VendorCreditQueryRq>"));

            string[] transfer = Sample(EntityType.Transfer);
            Assert.Equal(1, Import(EntityType.Transfer, Setting(), transfer).SuccessCount);
            string t1 = TestAppFolder.Id(Host("<TransferQueryRq></TransferQueryRq>"));
            Assert.Equal(1, Import(EntityType.Transfer, Setting(InsertStrategy.OVERRIDE, FindTxnStrategy.TXN_ID), "Id," + transfer[0], t1 + "," + transfer[1].Replace(",300.00,", ",350.00,")).SuccessCount);
            string transfers = Host("<TransferQueryRq></TransferQueryRq>");
            Assert.Equal(1, Regex.Matches(transfers, "<TransferRet>").Count);
            Assert.Contains("<Amount>350.00</Amount>", transfers);
        }

        [Fact]
        public void AnAccountIsUpdatedWhenFoundByNameAndWhenFoundByItsId()
        {
            // update if duplicate: the sample's Checking is found by name; then a row whose Id names it and whose name is new renames it
            string[] account = Sample(EntityType.Account);
            Assert.Equal(1, Import(EntityType.Account, Setting(), account).SuccessCount);
            string checking = Host("<AccountQueryRq><FullName>Checking</FullName></AccountQueryRq>");
            Assert.Contains("<AccountNumber>1010</AccountNumber>", checking);
            Assert.Equal(1, Import(EntityType.Account, Setting(), "Id," + account[0], TestAppFolder.Id(checking, "ListID") + "," + account[1].Replace("Checking,", "Operating,")).SuccessCount);
            string accounts = Host("<AccountQueryRq></AccountQueryRq>");
            Assert.Contains("<FullName>Operating</FullName>", accounts);
            Assert.DoesNotContain("<FullName>Checking</FullName>", accounts);
        }
    }
}
