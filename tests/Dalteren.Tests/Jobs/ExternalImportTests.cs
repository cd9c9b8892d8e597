using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The external import hook: another process writes a job id into ExternalImport.txt, and the
    /// watcher that ExternalImport.Init sets up reads it and shows the job's result (WPF).
    /// </summary>
    [Collection("ServiceFactory")]
    public class ExternalImportTests : IDisposable
    {
        private readonly TestAppFolder app = new TestAppFolder("dalteren-external-import");

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void AJobIdWrittenToExternalImportTxtReachesTheHook()
        {
            // The handler reads the job id and shows the job, which needs WPF: here that step fails to
            // load, and the watcher's event task reports the failure as unobserved.
            bool handled = false;
            EventHandler<UnobservedTaskExceptionEventArgs> failed = (sender, e) => handled |= e.Exception.ToString().Contains("ExternalImport.OnFileModified");
            TaskScheduler.UnobservedTaskException += failed;
            // SplashScreen's first stage: ExcelTransactionsHooksManager.Start runs ExternalImport.Init.
            ExternalImport.Init();
            File.WriteAllText((ServiceFactory.AppPath + "\\Temp\\ExternalImport.txt").Replace('\\', '/'), "job-42\n");
            for (int i = 0; i < 200 && !handled; i++)
            {
                Thread.Sleep(100);
                // The event's task can stay reachable from a stale slot on a pool thread's stack
                // (Mono scans stacks conservatively); work on every pool thread overwrites it.
                Parallel.For(0, 64, n => Thread.Sleep(1));
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            TaskScheduler.UnobservedTaskException -= failed;
            Assert.True(handled, "the hook did not react to the job id");
        }

        [Fact]
        public void ASkipIfGreaterRuleSkipsARowAboveItsThreshold()
        {
            ProgramStart.InitParsers();
            string companyFile = app.OpenCompanyFile();
            string file = Path.Combine(app.Folder, "limits.csv");
            File.WriteAllText(file, "Customer Name,Credit Limit\nZeta Co,250\nEta Co,40\n");

            TestAppFolder.ImportSample(EntityType.Customer, TestAppFolder.Setting(), file,
                new MappingLine("CreditLimit", "Credit Limit") { Selected = true, CustomFunction = "Skip if Greater then", Input1 = "100" });

            string customers = TestAppFolder.Host(companyFile, "<CustomerQueryRq></CustomerQueryRq>");
            Assert.Contains("<Name>Eta Co</Name>", customers);
            Assert.DoesNotContain("Zeta Co", customers);
        }
    }
}
