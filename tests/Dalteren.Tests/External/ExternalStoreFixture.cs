using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Dalteren.Tests
{
    /// <summary>
    /// Shared set-up of the scheduled export and import tests: the services in a temporary app
    /// folder, and a connected company file of the host stand-in that holds two customers.
    /// </summary>
    public abstract class ExternalStoreFixture : IDisposable
    {
        // The schedule stores stay open for the whole run, so the app folder outlives each test.
        private static readonly string Home = Path.Combine(Path.GetTempPath(), "dalteren-external-home-" + Guid.NewGuid().ToString("N"));
        private readonly TestAppFolder app = new TestAppFolder("dalteren-external", Home);
        protected readonly string Work;
        protected readonly string CompanyFile;

        protected ExternalStoreFixture()
        {
            ProgramStart.InitParsers();
            Work = app.Folder;
            CompanyFile = Path.Combine(Work, "Company.qbw");
            Host("<CustomerAddRq><CustomerAdd><Name>Alpha Ltd</Name><CompanyName>Alpha</CompanyName></CustomerAdd></CustomerAddRq>" +
                 "<CustomerAddRq><CustomerAdd><Name>Beta Inc</Name><CompanyName>Beta</CompanyName></CustomerAdd></CustomerAddRq>");
            app.OpenCompanyFile();
        }

        /// <summary>Sends requests straight to the stand-in's company file and returns its answer.</summary>
        protected string Host(string requests)
        {
            return TestAppFolder.Host(CompanyFile, requests);
        }

        /// <summary>
        /// Runs <paramref name="queue"/> on the executor's own loop thread, as the scheduler start
        /// does, until <paramref name="ends"/> alerts have come that end a run, then stops the loop.
        /// </summary>
        protected static List<KeyValuePair<string, bool>> RunQueue(Action loop, Action stop,
            Action<Action<KeyValuePair<string, bool>>> subscribe, Action queue, Func<KeyValuePair<string, bool>, bool> isEnd, int ends = 1)
        {
            List<KeyValuePair<string, bool>> alerts = new List<KeyValuePair<string, bool>>();
            SemaphoreSlim ended = new SemaphoreSlim(0);
            subscribe(alert =>
            {
                lock (alerts) alerts.Add(alert);
                if (isEnd(alert)) ended.Release();
            });
            Thread thread = new Thread(() => loop()) { IsBackground = true };
            thread.Start();
            queue();
            for (int i = 0; i < ends; i++)
                if (!ended.Wait(TimeSpan.FromSeconds(90)))
                    throw new TimeoutException("The schedule did not end: " + string.Join(" | ", alerts.Select(a => a.Key)));
            stop();
            thread.Join(10000);
            return alerts;
        }

        public void Dispose()
        {
            app.Dispose();
        }
    }
}
