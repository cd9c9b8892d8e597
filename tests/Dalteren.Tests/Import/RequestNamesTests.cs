using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using DalteRen.ExportService;
using DeleteService.PRIVERIO;
using ExportService;
using ExportService.Filters;
using ImportService.PRIVERIO;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Samples imported through their default mappings reach the host under its request names and are found again.</summary>
    [Collection("ServiceFactory")]
    public class RequestNamesTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-requestnames");
        private readonly string companyFile;

        public RequestNamesTests()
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

        /// <summary>Imports the shipped sample of the entity (or the file) through its default mapping, as the import page does.</summary>
        private ExternalStore.Executor.Import Import(EntityType entity, ImportSetting setting, string file = null)
        {
            file = file ?? ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\" + entity + ".csv";
            MappingConfig mapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entity).First();
            FileParserRequest request = new FileParserRequest { Path = file };
            FileData sheet = FileParserFactory.GetParser(request).GetSheets(request).First();
            AutoResetEvent done = new AutoResetEvent(false);
            ExternalStore.Executor.Import import = new ExternalStore.Executor.Import(new ImportSchedule { MappingConfig = mapping }, done, sheet, file);
            import.SendtoQB(MappingService.getEntityList(setting, mapping, file, sheet), true, setting);
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(90)), "the import job did not end");
            TestAppFolder.WaitForImportCleanUp();
            return import;
        }

        private static List<PRIVERIOEntity> Export(EntityType entity)
        {
            string jobId = Exporter.BulkExport(entity, new TxnFilter(), new ExportSettings { DateFormat = "MM/dd/yyyy" });
            for (int i = 0; i < 300 && ExportJob.FetchJob(jobId).SuccessCount != 1; i++)
                Thread.Sleep(100);
            return Exporter.FetchResults(jobId);
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        private static int Count(string xml, string element)
        {
            return System.Text.RegularExpressions.Regex.Matches(xml, "<" + element + ">").Count;
        }

        [Fact]
        public void TheInventorySiteSampleAddsANewSiteOnceAndASecondImportFindsIt()
        {
            Assert.Equal(1, Import(EntityType.InventorySite, Setting()).SuccessCount);
            Assert.Equal(1, Import(EntityType.InventorySite, Setting()).SuccessCount);

            string sites = Host("<InventorySiteQueryRq></InventorySiteQueryRq>");
            Assert.Equal(1, Count(sites, "InventorySiteRet"));
            Assert.Contains("<Name>Main Store</Name>", sites);
        }

        [Fact]
        public void ChargesAssembliesAndMileageReachTheHostUnderItsNamesAndAreFoundAgain()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><VehicleAddRq><VehicleAdd><Name>Delivery Van</Name></VehicleAdd></VehicleAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Mileage</Name></ItemServiceAdd></ItemServiceAddRq>" +
                 "<ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" + string.Concat(new[] { "Sales", "Cost of Goods Sold", "Inventory Asset", "Accounts Receivable" }
                 .Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name></AccountAdd></AccountAddRq>")));

            // a charge is exported, and an append import of its Ref No updates it
            Assert.Equal(1, Import(EntityType.Charge, Setting()).SuccessCount);
            Assert.Equal("CH-1", ((StatementChargeEntity)Assert.Single(Export(EntityType.Charge))).Number);
            string file = Path.Combine(app.Folder, "Charge.csv");
            File.WriteAllText(file, File.ReadAllText(ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\Charge.csv").Replace(",2,40.00,80.00,", ",3,40.00,120.00,"));
            Assert.Equal(1, Import(EntityType.Charge, Setting(InsertStrategy.APPEND), file).SuccessCount);
            string charges = Host("<ChargeQueryRq></ChargeQueryRq>");
            Assert.Equal(1, Count(charges, "ChargeRet"));
            Assert.Contains("<Quantity>3</Quantity>", charges);

            // the BuildAssembly sample builds the assembly that the ItemInventoryAssembly sample added
            Assert.Equal(1, Import(EntityType.ItemInventoryAssembly, Setting()).SuccessCount);
            Assert.Equal(1, Import(EntityType.BuildAssembly, Setting()).SuccessCount);
            string build = Host("<BuildAssemblyQueryRq></BuildAssemblyQueryRq>");
            Assert.Equal(1, Count(build, "BuildAssemblyRet"));
            Assert.Contains("<FullName>Cake Box</FullName>", build);

            // a vehicle mileage record is exported
            Assert.Equal(1, Import(EntityType.VehicleMileage, Setting()).SuccessCount);
            Assert.Equal("Cake delivery", ((VehicleMilegeEntity)Assert.Single(Export(EntityType.VehicleMileage))).Notes);
        }
    }
}
