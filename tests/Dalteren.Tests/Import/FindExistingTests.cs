using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using ImportService.PRIVERIO;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Imports find the records that they update or link to with the host's query names.</summary>
    [Collection("ServiceFactory")]
    public class FindExistingTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-findexisting");
        private readonly string companyFile;

        public FindExistingTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" +
                 "<AccountAddRq><AccountAdd><Name>Accounts Payable</Name><AccountType>AccountsPayable</AccountType></AccountAdd></AccountAddRq>" +
                 string.Concat(new[] { "Checking", "Savings" }.Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name><AccountType>Bank</AccountType></AccountAdd></AccountAddRq>")) +
                 string.Concat(new[] { "Cost of Goods Sold", "Rent" }.Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>")));
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static ImportSetting Setting(InsertStrategy insert = InsertStrategy.DUPLICATE, FindTxnStrategy find = FindTxnStrategy.BY_REF_NO)
        {
            return new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = find, InsertStrategy = insert,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME, CustomerLookUpStrategy = LookUpStrategy.FULL_NAME, DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        /// <summary>The shipped sample of the entity: its header and its row.</summary>
        private static string[] Sample(EntityType entity)
        {
            return File.ReadAllLines(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\" + entity + ".csv").Where(l => l != "").ToArray();
        }

        /// <summary>Imports the lines as a file through the entity's default mapping, with the Id column mapped when they have one, as the import page does.</summary>
        private ExternalStore.Executor.Import Import(EntityType entity, ImportSetting setting, params string[] lines)
        {
            string file = Path.Combine(app.Folder, entity + ".csv");
            File.WriteAllText(file, string.Join("\n", lines) + "\n");
            if (!lines[0].StartsWith("Id,"))
                return TestAppFolder.ImportSample(entity, setting, file);
            MappingConfig mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entity).First();
            mapping.Lines.Add(new MappingLine("Id", "Id") { Selected = true });
            FileParserRequest request = new FileParserRequest { Path = file };
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            AutoResetEvent done = new AutoResetEvent(false);
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping }, done, sheet, file);
            import.SendtoQB(MappingService.getEntityList(setting, mapping, file, sheet), true, setting);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            TestAppFolder.WaitForImportCleanUp();
            return import;
        }

        private static string Id(string answer, string tag = "TxnID")
        {
            return Regex.Match(answer, "<" + tag + ">([^<]+)<").Groups[1].Value;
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
            string vc2 = Id(Host("<VendorCreditQueryRq><RefNumber>VC-2</RefNumber></VendorCreditQueryRq>"));
            Assert.Equal(1, Import(EntityType.VendorCredit, Setting(InsertStrategy.OVERRIDE, FindTxnStrategy.TXN_ID), "Id," + credit[0], vc2 + "," + credit[1].Replace("Damaged bags", "Wet bags")).SuccessCount);
            credits = Host("<VendorCreditQueryRq></VendorCreditQueryRq>");
            Assert.Equal(2, Regex.Matches(credits, "<VendorCreditRet>").Count);
            Assert.Contains("<Memo>Wet bags</Memo>", Host("<VendorCreditQueryRq><TxnID>" + vc2 + "</TxnID></VendorCreditQueryRq>"));

            string[] transfer = Sample(EntityType.Transfer);
            Assert.Equal(1, Import(EntityType.Transfer, Setting(), transfer).SuccessCount);
            string t1 = Id(Host("<TransferQueryRq></TransferQueryRq>"));
            Assert.Equal(1, Import(EntityType.Transfer, Setting(InsertStrategy.OVERRIDE, FindTxnStrategy.TXN_ID), "Id," + transfer[0], t1 + "," + transfer[1].Replace(",300.00,", ",350.00,")).SuccessCount);
            string transfers = Host("<TransferQueryRq></TransferQueryRq>");
            Assert.Equal(1, Regex.Matches(transfers, "<TransferRet>").Count);
            Assert.Contains("<Amount>350.00</Amount>", transfers);
        }

        [Fact]
        public void ABillLinksToItsPurchaseOrder()
        {
            string po = Id(Host("<PurchaseOrderAddRq><PurchaseOrderAdd><VendorRef><FullName>Mill Co</FullName></VendorRef><RefNumber>PO-7</RefNumber>" +
                "<PurchaseOrderLineAdd><ItemRef><FullName>Flour</FullName></ItemRef><Quantity>5</Quantity></PurchaseOrderLineAdd></PurchaseOrderAdd></PurchaseOrderAddRq>"));
            string[] bill = Sample(EntityType.Bill), cells = bill[1].Split(',');
            cells[Array.IndexOf(bill[0].Split(','), "Purchase Order")] = "PO-7";
            Assert.Equal(1, Import(EntityType.Bill, Setting(), bill[0], string.Join(",", cells)).SuccessCount);
            Assert.Contains("<LinkToTxnID>" + po + "</LinkToTxnID>", Host("<BillQueryRq><RefNumber>B-2001</RefNumber></BillQueryRq>"));
        }

        [Fact]
        public void AnAccountIsUpdatedWhenFoundByNameAndWhenFoundByItsId()
        {
            // update if duplicate: the sample's Checking is found by name; then a row whose Id names it and whose name is new renames it
            string[] account = Sample(EntityType.Account);
            Assert.Equal(1, Import(EntityType.Account, Setting(), account).SuccessCount);
            string checking = Host("<AccountQueryRq><FullName>Checking</FullName></AccountQueryRq>");
            Assert.Contains("<AccountNumber>1010</AccountNumber>", checking);
            Assert.Equal(1, Import(EntityType.Account, Setting(), "Id," + account[0], Id(checking, "ListID") + "," + account[1].Replace("Checking,", "Operating,")).SuccessCount);
            string accounts = Host("<AccountQueryRq></AccountQueryRq>");
            Assert.Contains("<FullName>Operating</FullName>", accounts);
            Assert.DoesNotContain("<FullName>Checking</FullName>", accounts);
        }
    }
}
