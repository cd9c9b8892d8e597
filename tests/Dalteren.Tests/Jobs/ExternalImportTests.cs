using CommonService.Service;
using Dalteren.Common;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// The external import hook: another process writes a job id into ExternalImport.txt, and the
    /// watcher that ExternalImport.Init sets up hands it on. Showing the job's result is WPF.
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
        public void AJobIdWrittenToExternalImportTxtReachesTheWatcher()
        {
            // The folder and file that ExternalImport.Init watches; Mono's watcher needs the
            // separators of this machine.
            string folder = (ServiceFactory.AppPath + "\\Dalteren\\Transaction\\").Replace('\\', '/');
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ExternalImport.txt"), "");
            FileSystemWatcherService watcher = new FileSystemWatcherService();
            watcher.CreateEvent(folder, "ExternalImport.txt");
            string jobId = null;
            ManualResetEventSlim changed = new ManualResetEventSlim();
            watcher.Subscribers += (sender, e) => { jobId = File.ReadAllText(e.FullPath).Trim(); changed.Set(); };

            Thread.Sleep(1500);
            File.WriteAllText(Path.Combine(folder, "ExternalImport.txt"), "job-42\n");

            Assert.True(changed.Wait(TimeSpan.FromSeconds(20)), "the watcher saw no change");
            Assert.Equal("job-42", jobId);
        }
    }
}
