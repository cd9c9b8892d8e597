/*
 * Imports entity samples through their default mappings and queries the host to check that each
 * record arrives under the host's request and element names and is found again by later imports.
 * Each test has its own app folder and company file. Setting defaults to the DUPLICATE strategy,
 * and APPEND is passed where an import should update a transaction found by its Ref No. Rows are
 * rewritten by plain string replacement of the samples' text, so the exact content of the samples
 * is a precondition.
 */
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

        /// <summary>
        /// DUPLICATE is the strategy the comments below call update if duplicate.
        /// </summary>
        private static ImportSetting Setting(InsertStrategy insert = InsertStrategy.DUPLICATE)
        {
            return TestAppFolder.Setting(insert);
        }

        private string Host(string requests)
        {
            return TestAppFolder.Host(companyFile, requests);
        }

        [Fact]
        public void TheInventorySiteSampleAddsANewSiteOnceAndASecondImportFindsItByNameAndThenByItsId()
        {
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.InventorySite, Setting()).SuccessCount);
            // Importing the same sample again still succeeds, but the count below shows it found
            // the first site instead of adding another.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.InventorySite, Setting()).SuccessCount);

            string sites = Host("<InventorySiteQueryRq></InventorySiteQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(sites, "InventorySiteRet"));
            Assert.Contains("<Name>Main Store</Name>", sites);

            // update if duplicate: a row whose Id names the site and whose name is new renames that site
            string file = Path.Combine(app.Folder, "InventorySite.csv");
            // Takes the ListID of the only site. The lazy .*? stops at the first closing tag.
            File.WriteAllText(file, "Name,Id\r\nBack Store," + Regex.Match(sites, "<ListID>(.*?)</ListID>").Groups[1].Value + "\r\n");
            // The extra line maps the Id column, which the default mapping lacks, so the row can
            // be matched by ID and its new name applied.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.InventorySite, Setting(), file, new MappingLine("Id", "Id") { Selected = true }).SuccessCount);
            sites = Host("<InventorySiteQueryRq></InventorySiteQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(sites, "InventorySiteRet"));
            Assert.Contains("<Name>Back Store</Name>", sites);
        }

        [Fact]
        public void AFixedAssetIsFoundByItsOwnNameNotByAnAssetOfTheSameLettersWithoutTheSpace()
        {
            // Adds an asset named BigOven, with no space, before the import. Below, the sample's
            // asset is renamed so the two names differ only by that space.
            Host("<VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq><AccountAddRq><AccountAdd><Name>Equipment</Name><AccountType>FixedAsset</AccountType></AccountAdd></AccountAddRq>" +
                 "<ItemFixedAssetAddRq><ItemFixedAssetAdd><Name>BigOven</Name><AcquiredAs>New</AcquiredAs><PurchaseDesc>Old oven</PurchaseDesc><PurchaseDate>2020-01-15</PurchaseDate><PurchaseCost>900.00</PurchaseCost>" +
                 "<AssetAccountRef><FullName>Equipment</FullName></AssetAccountRef></ItemFixedAssetAdd></ItemFixedAssetAddRq>");
            string file = Path.Combine(app.Folder, "ItemFixedAsset.csv");
            // The leading newline restricts the replacement to a data row that starts with Oven.
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.ItemFixedAsset)).Replace("\nOven,", "\nBig Oven,"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ItemFixedAsset, Setting(), file).SuccessCount);

            string assets = Host("<ItemFixedAssetQueryRq></ItemFixedAssetQueryRq>");
            // Two assets show that the import added a new record instead of updating BigOven.
            Assert.Equal(2, TestAppFolder.Count(assets, "ItemFixedAssetRet"));
            Assert.Contains("<Name>BigOven</Name>", assets);
            Assert.Contains("<Name>Big Oven</Name>", assets);
        }

        [Fact]
        public void ChargesAssembliesAndMileageReachTheHostUnderItsNamesAndAreFoundAgain()
        {
            Host("<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><VehicleAddRq><VehicleAdd><Name>Delivery Van</Name></VehicleAdd></VehicleAddRq>" +
                 "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Mileage</Name></ItemServiceAdd></ItemServiceAddRq>" +
                 "<ItemInventoryAddRq><ItemInventoryAdd><Name>Flour</Name></ItemInventoryAdd></ItemInventoryAddRq>" + string.Concat(new[] { "Sales", "Cost of Goods Sold", "Inventory Asset", "Accounts Receivable" }
                 .Select(a => "<AccountAddRq><AccountAdd><Name>" + a + "</Name></AccountAdd></AccountAddRq>")));

            // a charge is exported, and an append import of its Ref No updates it
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Charge, Setting()).SuccessCount);
            // Single also fails unless exactly one charge is exported.
            Assert.Equal("CH-1", ((StatementChargeEntity)Assert.Single(ExportDeleteTests.Export(EntityType.Charge, new TxnFilter(), "MM/dd/yyyy"))).Number);
            string file = Path.Combine(app.Folder, "Charge.csv");
            // Quantity goes from 2 to 3 at the rate 40.00, so the amount becomes 3 × 40.00 =
            // 120.00 instead of 80.00. The Ref No and the rest of the row stay as in the sample.
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.Charge)).Replace(",2,40.00,80.00,", ",3,40.00,120.00,"));
            // APPEND finds the existing charge by its Ref No, so there is still one charge
            // afterwards, now with the new quantity.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.Charge, Setting(InsertStrategy.APPEND), file).SuccessCount);
            string charges = Host("<ChargeQueryRq></ChargeQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(charges, "ChargeRet"));
            Assert.Contains("<Quantity>3</Quantity>", charges);

            // before the assembly exists, the BuildAssembly sample's row fails with its own message and nothing is built
            ExternalStore.Executor.Import missing = TestAppFolder.ImportSample(EntityType.BuildAssembly, Setting());
            // Single throws unless exactly one row failed. Its message names the item that is not
            // there yet.
            Assert.Equal("Item 'Cake Box' not found.", missing.AllFileData.Single(r => r.Error).ErrorMessage.Message);
            Assert.Equal(0, TestAppFolder.Count(Host("<BuildAssemblyQueryRq></BuildAssemblyQueryRq>"), "BuildAssemblyRet"));

            // the BuildAssembly sample builds the assembly that the ItemInventoryAssembly sample added
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ItemInventoryAssembly, Setting()).SuccessCount);
            // The assembly item now exists, so the same sample builds one assembly.
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.BuildAssembly, Setting()).SuccessCount);
            string build = Host("<BuildAssemblyQueryRq></BuildAssemblyQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(build, "BuildAssemblyRet"));
            Assert.Contains("<FullName>Cake Box</FullName>", build);
            // update if duplicate: a second import of the assembly modifies it
            file = Path.Combine(app.Folder, "ItemInventoryAssembly.csv");
            // Only the sales price changes, from 25.00 to 30.00. Under DUPLICATE the second import
            // must modify the existing assembly.
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.ItemInventoryAssembly)).Replace(",25.00,Boxed cake,", ",30.00,Boxed cake,"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.ItemInventoryAssembly, Setting(), file).SuccessCount);
            string assemblies = Host("<ItemInventoryAssemblyQueryRq></ItemInventoryAssemblyQueryRq>");
            Assert.Equal(1, TestAppFolder.Count(assemblies, "ItemInventoryAssemblyRet"));
            Assert.Contains("<SalesPrice>30.00</SalesPrice>", assemblies);

            // a vehicle mileage record is exported
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.VehicleMileage, Setting()).SuccessCount);
            // Single also proves that only one mileage record is exported.
            Assert.Equal("Cake delivery", ((VehicleMilegeEntity)Assert.Single(ExportDeleteTests.Export(EntityType.VehicleMileage, new TxnFilter(), "MM/dd/yyyy"))).Notes);
        }
    }
}
