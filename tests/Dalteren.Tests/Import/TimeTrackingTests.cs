/*
 * Imports time entries and credit-card charges and credits, and checks which existing names in the
 * company file they land on: employee, vendor or customer job. The private Import mirrors the
 * import page's settings and expects one successful row per file; other tests use
 * TestAppFolder.Setting, some with OVERRIDE. Host answers are read with regular expressions on
 * ListID and entity references, and one test checks the export of time entries within a date
 * range, including the formatted duration. Several tests rewrite the TimeTracking sample with
 * string replacements, so its exact text is a precondition.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using ExportService.Filters;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>Names of the company file found by the import of time entries and card charges, and a time entry's export.</summary>
    [Collection("ServiceFactory")]
    public class TimeTrackingTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-timetracking");
        private readonly string companyFile;

        public TimeTrackingTests()
        {
            ProgramStart.InitParsers();
            companyFile = app.OpenCompanyFile();
        }

        public void Dispose()
        {
            app.Dispose();
        }

        /// <summary>As the import page: the file mapped with the entity's default mapping, then the import job.</summary>
        private static void Import(EntityType entity, string file)
        {
            // ContinueOnError lets a failing row go by without stopping the job, so the
            // SuccessCount check below is what catches a failed row.
            ImportSetting setting = new ImportSetting { DateFormat = "MM/dd/yyyy", ApplyTxnNoFromFile = true, FindTxnStrategy = FindTxnStrategy.BY_REF_NO, InsertStrategy = InsertStrategy.DUPLICATE,
                DefaultItemSettings = new ItemSettings { DefaultItemType = ItemType.NONE }, ValidationMode = ValidationMode.ContinueOnError, AutoCreatedColumnsSize = 20 };
            Assert.Equal(1, TestAppFolder.ImportSample(entity, setting, file).SuccessCount);
        }

        [Fact]
        public void TheSamplesLandOnTheExistingEmployeeAndVendorAndTheTimeEntryExportsWithItsHours()
        {
            TestAppFolder.Host(companyFile, "<ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>"
                + "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><VendorAddRq><VendorAdd><Name>Mill Co</Name></VendorAdd></VendorAddRq>"
                + "<AccountAddRq><AccountAdd><Name>Visa Card</Name><AccountType>CreditCard</AccountType></AccountAdd></AccountAddRq>"
                + "<AccountAddRq><AccountAdd><Name>Office Supplies</Name><AccountType>Expense</AccountType></AccountAdd></AccountAddRq>");
            // Reads the samples from the installation path, with the backslash separators joined
            // by hand.
            string samples = ServiceFactory.InstallationPath + @"\" + Resources.SampleTemplatesPath + @"\";
            // The employee sample goes first, so the time entry that follows names an employee
            // that already exists.
            foreach (EntityType entity in new[] { EntityType.Employee, EntityType.TimeTracking, EntityType.CreditCardCharge, EntityType.CreditCardCredit })
                Import(entity, samples + entity + ".csv");
            // the sample's time entry again, of 1 hour (sent as PT1H)
            string hour = Path.Combine(app.Folder, "hour.csv");
            // Only the duration field changes, so this import adds a second entry for the same
            // employee, which the count of two below requires.
            File.WriteAllText(hour, File.ReadAllText(samples + "TimeTracking.csv").Replace(",3:00,", ",1,"));
            Import(EntityType.TimeTracking, hour);

            // one employee Ann Lee and one vendor Mill Co, which the time entry and the card charge and credit name
            string employees = TestAppFolder.Host(companyFile, "<EmployeeQueryRq/>");
            // Exactly one employee shows that the time entries reused the imported employee
            // instead of adding one.
            Assert.Single(Regex.Matches(employees, "<EmployeeRet>"));
            string employeeId = Regex.Match(employees, "<ListID>(.*?)</ListID>").Groups[1].Value;
            Assert.Single(Regex.Matches(TestAppFolder.Host(companyFile, "<VendorQueryRq/>"), "<VendorRet>"));
            // Both time entries must refer to that employee's ListID.
            Assert.Equal(2, Regex.Matches(TestAppFolder.Host(companyFile, "<TimeTrackingQueryRq/>"), @"<EntityRef>\s*<ListID>" + employeeId + "</ListID>").Count);
            string cards = TestAppFolder.Host(companyFile, "<CreditCardChargeQueryRq/><CreditCardCreditQueryRq/>");
            // The charge and the credit must each name the seeded vendor by FullName, giving two
            // matches across the combined answer.
            Assert.Equal(2, Regex.Matches(cards, @"<PayeeEntityRef>\s*<ListID>[^<]*</ListID>\s*<FullName>Mill Co</FullName>").Count);

            // the export page: the time entries of January 2024
            var times = ExportDeleteTests.Export(EntityType.TimeTracking, new TxnFilter { TxnDateRangeFilter = new DateRangeFilter(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)) }).Cast<TimeTrackingEntity>();
            // Duration prints as two-digit hours and minutes. Sorting the strings puts 01h before
            // 03h, so the assertion does not depend on export order.
            Assert.Equal(new[] { "Ann Lee 01h 00m", "Ann Lee 03h 00m" }, times.Select(t => t.Entity + " " + t.Duration).OrderBy(t => t));
        }

        [Fact]
        public void ATimeEntryLandsOnTheExistingTwoWordEmployeeNotOnTheCustomerJobOfThatName()
        {
            // Adds the employee first and keeps its ListID. The customer job with the same
            // two-word name is added under the customer, so its full name is parent:child.
            string employee = TestAppFolder.Id(TestAppFolder.Host(companyFile, "<EmployeeAddRq><EmployeeAdd><FirstName>Jane</FirstName><LastName>Doe</LastName></EmployeeAdd></EmployeeAddRq>"), "ListID");
            TestAppFolder.Host(companyFile, "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>"
                + "<CustomerAddRq><CustomerAdd><Name>Jane Doe</Name><ParentRef><FullName>Oak Bakery</FullName></ParentRef></CustomerAdd></CustomerAddRq>");
            string file = Path.Combine(app.Folder, "jane.csv");
            // The row keeps the employee name but points the customer column at the job's full
            // name.
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.TimeTracking)).Replace("Ann Lee,,Oak Bakery", "Jane Doe,,Oak Bakery:Jane Doe"));
            Import(EntityType.TimeTracking, file);

            // The entity query returns every kind of name. Exactly one EmployeeRet means the
            // import created no employee from the row's name.
            Assert.Equal(1, TestAppFolder.Count(TestAppFolder.Host(companyFile, "<EntityQueryRq/>"), "EmployeeRet"));
            Assert.Matches(@"<EntityRef>\s*<ListID>" + employee + "</ListID>", TestAppFolder.Host(companyFile, "<TimeTrackingQueryRq/>"));
        }

        [Fact]
        public void ASecondImportOfTheTimeEntryUnderUpdateModifiesTheEntryOfThatDateAndEmployee()
        {
            TestAppFolder.Host(companyFile, "<EmployeeAddRq><EmployeeAdd><FirstName>Ann</FirstName><LastName>Lee</LastName></EmployeeAdd></EmployeeAddRq>"
                + "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            // Under OVERRIDE the second import must find the entry with the same date and employee
            // and change it, not add a new one.
            ImportSetting update = TestAppFolder.Setting(InsertStrategy.OVERRIDE);
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.TimeTracking, update).SuccessCount);
            string file = Path.Combine(app.Folder, "five.csv");
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.TimeTracking)).Replace(",3:00,", ",5:00,"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.TimeTracking, update, file).SuccessCount);

            string times = TestAppFolder.Host(companyFile, "<TimeTrackingQueryRq/>");
            // Still one entry, and its duration is now the 5:00 of the rewritten row.
            Assert.Equal(1, TestAppFolder.Count(times, "TimeTrackingRet"));
            Assert.Contains("<Duration>PT5H0M0S</Duration>", times);
        }

        [Fact]
        public void ATimeEntryGivenByStartAndEndTimeLastsTheTimeBetweenThem()
        {
            TestAppFolder.Host(companyFile, "<EmployeeAddRq><EmployeeAdd><FirstName>Ann</FirstName><LastName>Lee</LastName></EmployeeAdd></EmployeeAddRq>"
                + "<CustomerAddRq><CustomerAdd><Name>Oak Bakery</Name></CustomerAdd></CustomerAddRq><ItemServiceAddRq><ItemServiceAdd><Name>Baking</Name></ItemServiceAdd></ItemServiceAddRq>");
            string file = Path.Combine(app.Folder, "span.csv");
            // Empties the duration field and fills the two time columns at the end of the row, so
            // the duration comes from 11:15 − 9:30 = 1 hour 45 minutes.
            File.WriteAllText(file, File.ReadAllText(TestAppFolder.SamplePath(EntityType.TimeTracking)).Replace(",3:00,", ",,").Replace("Billable,,,,,,", "Billable,,,,,9:30,11:15"));
            Assert.Equal(1, TestAppFolder.ImportSample(EntityType.TimeTracking, TestAppFolder.Setting(), file).SuccessCount);

            // PT1H45M0S is that 1 hour 45 minute span in the host's duration notation.
            Assert.Contains("<Duration>PT1H45M0S</Duration>", TestAppFolder.Host(companyFile, "<TimeTrackingQueryRq/>"));
        }
    }
}
