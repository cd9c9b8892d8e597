using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Dalteren.Common;
using LicenseServer;
using QBService;
using QBXMLRP2Lib;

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
        protected readonly string Work = Path.Combine(Path.GetTempPath(), "dalteren-external-" + Guid.NewGuid().ToString("N"));
        protected readonly string CompanyFile;
        private readonly RefusingLicenseServer licenseServer = new RefusingLicenseServer();

        static ExternalStoreFixture()
        {
            // The parsers are registered once per process, as the app start does.
            try
            {
                Dalteren.Parser.FileParserFactory.Init();
            }
            catch (ArgumentException)
            {
            }
        }

        protected ExternalStoreFixture()
        {
            Directory.CreateDirectory(Work);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
            ServiceFactory.AppName = "Dalteren.Tests." + Guid.NewGuid().ToString("N");
            ServiceFactory.AppId = "DalterenTests";
            ServiceFactory.APP_FOLDER = "Dalteren";
            ServiceFactory.Init();
            ServiceFactory.SettingsService.SetProperty(Settings.LICENSE_SERVER_KEY, licenseServer.Url);

            CompanyFile = Path.Combine(Work, "Company.qbw");
            Host("<CustomerAddRq><CustomerAdd><Name>Alpha Ltd</Name><CompanyName>Alpha</CompanyName></CustomerAdd></CustomerAddRq>" +
                 "<CustomerAddRq><CustomerAdd><Name>Beta Inc</Name><CompanyName>Beta</CompanyName></CustomerAdd></CustomerAddRq>");

            QBSessionManager.CloseQBConnection();
            QBSessionManager.OpenQBConnection(CompanyFile);
        }

        /// <summary>Sends requests straight to the stand-in's company file and returns its answer.</summary>
        protected string Host(string requests)
        {
            RequestProcessor2 processor = new RequestProcessor2();
            processor.OpenConnection2("", "Dalteren.Tests", QBXMLRPConnectionType.localQBD);
            string ticket = processor.BeginSession(CompanyFile, QBFileMode.qbFileOpenDoNotCare);
            try
            {
                return processor.ProcessRequest(ticket, "<?xml version=\"1.0\"?><?qbxml version=\"13.0\"?><QBXML><QBXMLMsgsRq onError=\"continueOnError\">"
                    + requests + "</QBXMLMsgsRq></QBXML>");
            }
            finally
            {
                processor.EndSession(ticket);
                processor.CloseConnection();
            }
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
            QBSessionManager.CloseQBConnection();
            ServiceFactory.Stop();
            licenseServer.Dispose();
            try
            {
                Directory.Delete(Work, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
