using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalteren.Common;
using Dalteren.ExternalStore.Executor;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using DalteRen.ImportService.Manager;
using ImportService.PRIVERIO;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// A scheduled import from a local folder, run by the import executors as the Quartz job hands
    /// it on, into the host stand-in's company file.
    /// </summary>
    [Collection("ServiceFactory")]
    public class ScheduledImportTests : ExternalStoreFixture
    {
        [Fact]
        public void TheGoodFileIsImportedAndEachFileMovesToSuccessOrError()
        {
            // ImportAutomationViewModel.OnScheduleCommand creates a schedule only while the count is
            // under the licence's AutomationLimit: none in the trial or with a refused key, some once
            // Licensed (here by the test's own call of the service's status setter).
            LicenseInfo licence = ServiceFactory.LicenseService.GetSubscriptionInfo();
            Assert.False(ImportScheduleManager.Instance.Count < licence.AutomationLimit);
            Assert.Equal(LicenseStatus.InvalidLicense, ServiceFactory.LicenseService.Register("ABCDE-FGHIJ-KLMNO-PQRST"));
            licence = ServiceFactory.LicenseService.GetSubscriptionInfo();
            Assert.False(ImportScheduleManager.Instance.Count < licence.AutomationLimit);
            typeof(LicenseService).GetMethod("SetStatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ServiceFactory.LicenseService, new object[] { licence, LicenseStatus.Licensed });
            Assert.True(ImportScheduleManager.Instance.Count < licence.AutomationLimit);

            string folder = Path.Combine(Work, "inbox");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "good.csv"), "Customer Name,Company\nGamma LLC,Gamma\n");
            File.WriteAllText(Path.Combine(folder, "bad.csv"), "Name,Phone\nDelta Co,555\n");
            ImportSchedule schedule = new ImportSchedule
            {
                AutomationName = "Inbox " + Guid.NewGuid().ToString("N"),
                EntityName = "Customer",
                CompanyFilePath = QBSessionManager.ConnectedCompanyFile(),
                Folder = folder,
                Enabled = true,
                MappingConfig = new MappingConfig
                {
                    Name = "Customers",
                    Entity = EntityType.Customer,
                    Lines = new List<MappingLine>
                    {
                        new MappingLine("Name", "Customer Name") { Selected = true },
                        new MappingLine("CompanyName", "Company") { Selected = true }
                    }
                }
            };
            ImportScheduleManager.Instance.Create(schedule);

            // Each run imports one file, so the scheduler has to fire twice for the two files.
            ImportActionExecutor executor = new ImportActionExecutor();
            List<KeyValuePair<string, bool>> alerts = RunQueue(executor.ExecuteImportScheduleQueue, () => executor.RunSchedule = false, h => executor.ScheduleAlerted += h,
                () => { executor.AddImportScheduleQueue(schedule); executor.AddImportScheduleQueue(schedule); },
                a => a.Key.EndsWith(" ends"), 2);

            Assert.Empty(Directory.GetFiles(folder));
            Assert.True(File.Exists(Path.Combine(folder, "Success", "good.csv")), string.Join(" | ", alerts.Select(a => a.Key)));
            Assert.Contains("Gamma LLC", File.ReadAllText(Path.Combine(folder, "Success", "good_Result.csv")));
            Assert.True(File.Exists(Path.Combine(folder, "Error", "bad.csv")));

            string customers = Host("<CustomerQueryRq></CustomerQueryRq>");
            Assert.Contains("<Name>Gamma LLC</Name>", customers);
            Assert.DoesNotContain("Delta Co", customers);

            List<Log> logs = ImportScheduleManager.Instance.Get(schedule.AutomationName).Logs;
            Assert.Contains(logs, l => l.Status == ImportStatus.Success && l.FileName == "good.csv");
            Assert.Contains(logs, l => l.Status == ImportStatus.Error && l.FileName == "bad.csv");
        }
    }
}
