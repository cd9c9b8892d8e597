using System;
using System.IO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using ExportService.Filters;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Inventory adjustments and transfers imported again with the same Ref No update the record that the host has.</summary>
    [Collection("ServiceFactory")]
    public class InventoryUpdateTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-inventoryupdate");
        private readonly string companyFile;

        public InventoryUpdateTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        private static ImportSetting Setting(InsertStrategy insert)
        {
            return new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = FindTxnStrategy.BY_REF_NO, InsertStrategy = insert,
                ItemLookUpStrategy = LookUpStrategy.FULL_NAME, CustomerLookUpStrategy = LookUpStrategy.FULL_NAME, DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE },
                ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };
        }

        /// <summary>The entity's sample with <paramref name="from"/> replaced by <paramref name="to"/>, written to the test folder.</summary>
        private string EditedSample(EntityType entity, string from, string to)
        {
            string file = Path.Combine(app.Folder, entity + ".csv");
            File.WriteAllText(file, File.ReadAllText(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\" + entity + ".csv").Replace(from, to));
            return file;
        }

        private static int Count(string xml, string element)
        {
            return System.Text.RegularExpressions.Regex.Matches(xml, "<" + element + ">").Count;
        }

        [Fact]
        public void AnAdjustmentAndATransferImportedAgainByRefNoAreUpdatedAndANewRefNoIsAdded()
        {
            TestAppFolder.Host(companyFile, "<ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" +
                "<AccountAddRq><AccountAdd><Name>Inventory Adjustments</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");

            // IA-1 is updated by its Ref No; IA-2, which the host does not have, is added
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.InventoryAdjustment, Setting(InsertStrategy.DUPLICATE)).SuccessCount);
            string file = EditedSample(EntityType.InventoryAdjustment, ",Stock count,", ",Recount,");
            File.AppendAllText(file, "IA-2,Inventory Adjustments,01/16/2024,,,,,Spillage,Flour,,,,,-1,,,,,,,,\n");
            Assert.Equal(2, TestAppFolder.ImportSample(EntityType.InventoryAdjustment, Setting(InsertStrategy.APPEND), file).SuccessCount);
            string adjustments = TestAppFolder.Host(companyFile, "<InventoryAdjustmentQueryRq></InventoryAdjustmentQueryRq>");
            Assert.Equal(2, Count(adjustments, "InventoryAdjustmentRet"));
            Assert.Contains("<Memo>Recount</Memo>", adjustments);
            Assert.DoesNotContain("Stock count", adjustments);
            Assert.Contains("<RefNumber>IA-2</RefNumber>", adjustments);

            // TI-1 goes to the host as a TransferInventory, is exported, and is updated by its Ref No
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.TransferInventory, Setting(InsertStrategy.DUPLICATE)).SuccessCount);
            InventoryTransferEntity exported = (InventoryTransferEntity)Assert.Single(ExportDeleteTests.Export(EntityType.TransferInventory, new TxnFilter(), "MM/dd/yyyy"));
            Assert.Equal("TI-1", exported.Number);
            Assert.Equal("Main Store", exported.FromInventorySite);
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.TransferInventory, Setting(InsertStrategy.APPEND), EditedSample(EntityType.TransferInventory, ",Restock shop,", ",Restock cafe,")).SuccessCount);
            string transfers = TestAppFolder.Host(companyFile, "<TransferInventoryQueryRq></TransferInventoryQueryRq>");
            Assert.Equal(1, Count(transfers, "TransferInventoryRet"));
            Assert.Contains("<Memo>Restock cafe</Memo>", transfers);
        }
    }
}
