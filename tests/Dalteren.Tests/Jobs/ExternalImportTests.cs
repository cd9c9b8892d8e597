using Dalteren.Common;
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
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            TaskScheduler.UnobservedTaskException -= failed;
            Assert.True(handled, "the hook did not react to the job id");
        }
    }
}
