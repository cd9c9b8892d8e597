/*
 * Exercises the services ServiceFactory exposes, each test in a fresh TestAppFolder: settings
 * written by the shared service and reread by a second one, the trial licence and its stored start
 * value, a key the licence server refuses, a history record read back, and a currency code lookup.
 * The services are static and shared, so the class sits in the "ServiceFactory" collection, whose
 * tests xUnit never runs in parallel with one another.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// ServiceFactory.Init in a temporary app folder, the licence states and the history store.
    /// </summary>
    [Collection("ServiceFactory")]
    public class CommonServicesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, released in
        /// Dispose.
        /// </summary>
        private readonly TestAppFolder app = new TestAppFolder("dalteren-common");

        public void Dispose()
        {
            app.Dispose();
        }

        [Fact]
        public void InitStartsTheServicesInTheAppFolder()
        {
            // AppPath may hold backslashes; they are turned into forward slashes so it can be
            // compared with app.Folder.
            Assert.StartsWith(app.Folder, ServiceFactory.AppPath.Replace('\\', '/'));
            Assert.True(ServiceFactory.SingleInstanceService.IsSingleInstance());
            Assert.NotNull(ServiceFactory.EncryptionService.Encrypt("key"));
            // The parsers are set up here, before the CSV parser is asked for.
            ProgramStart.InitParsers();
            Assert.NotNull(Dalteren.Parser.FileParserFactory.GetParser(FileType.CSV));

            ServiceFactory.SettingsService.SetProperty("multiuser", "true");
            // A second SettingsService, started on its own, must read the value, so the setting
            // has to reach the store it loads from, not only the shared instance.
            SettingsService reread = new SettingsService();
            reread.Start();
            Assert.Equal("true", reread.GetProperty("multiuser"));
            // A key never set reads as null, not as an empty string.
            Assert.Null(reread.GetProperty("never-written"));
        }

        [Fact]
        public void WithNoKeyTheTrialRunsThirtyDaysThenExpires()
        {
            LicenseInfo info = ServiceFactory.LicenseService.GetSubscriptionInfo();
            Assert.Equal(LicenseStatus.Trial, info.Status);
            Assert.False(info.IsValid);
            // With no key stored, the trial has 30 days left and ends 30 days from today, written
            // yyyy-MM-dd.
            Assert.Equal("30", info.TrialLeft);
            Assert.Equal(DateTime.Today.AddDays(30).ToString("yyyy-MM-dd"), info.EndsOn);

            // The start is stored with a check value bound to the machine (made here by the test's own
            // call). After 30 days the trial has ended, as it has for a start that does not read, was
            // edited (another day with today's check value) or lies after today.
            Func<int, string> day = d => DateTime.Today.AddDays(d).ToString("yyyy-MM-dd");
            // TrialStartValue is private and static, so it is reached by reflection to build a
            // valid stored value for any chosen day.
            Func<string, string> stored = d => (string)typeof(LicenseService).GetMethod("TrialStartValue", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { d });
            // The stored value begins with the 10-character yyyy-MM-dd date; what follows is the
            // check value, reused with yesterday's date to make an edited start.
            string check = ServiceFactory.SettingsService.GetProperty("TrialStart").Substring(10);
            foreach (string start in new[] { stored(day(-31)), "not a date", day(-1) + check, stored(day(1)) })
            {
                ServiceFactory.SettingsService.SetProperty("TrialStart", start);
                // Each value is set before validating, so the status must come from the TrialStart
                // stored at that moment.
                Assert.Equal(LicenseStatus.TrialExpired, ServiceFactory.LicenseService.ValidateLicense());
                Assert.Equal("0", ServiceFactory.LicenseService.GetSubscriptionInfo().TrialLeft);
            }
        }

        [Fact]
        public void AKeyTheServerRefusesIsInvalidLicense()
        {
            LicenseInfo changed = null;
            // The handler keeps the last LicenseInfo raised, so the status reported by Register
            // can be checked.
            ServiceFactory.LicenseService.OnChange += (o, e) => changed = e.LicenseInfo;

            Assert.Equal(LicenseStatus.InvalidLicense, ServiceFactory.LicenseService.Register("ABCDE-FGHIJ-KLMNO-PQRST-UVWXY"));
            Assert.Equal(LicenseStatus.InvalidLicense, changed.Status);
            Assert.False(ServiceFactory.LicenseService.GetSubscriptionInfo().IsValid);
            // The licence server of the test folder records each request it got, as method and
            // path.
            Assert.Contains("POST /register", app.LicenseServer.Requests);

            // An uploaded licence file is kept, and checked with the server on each validation.
            string keyFile = Path.Combine(app.Folder, "upload.key");
            File.WriteAllText(keyFile, "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY");
            // WriteLicense takes the path of a key file and returns true once it is kept.
            Assert.True(ServiceFactory.LicenseService.WriteLicense(keyFile));
            Assert.Equal(LicenseStatus.InvalidLicense, ServiceFactory.LicenseService.ValidateLicense());
            Assert.Contains("POST /installation", app.LicenseServer.Requests);
        }

        [Fact]
        public void AHistoryRecordIsReadBack()
        {
            History history = new History { JobId = "job-1", Entity = "Customer", Action = HistoryAction.IMPORT, SuccessCount = 3, StartTime = DateTime.Now, JobStatus = "SUCCESS" };
            ServiceFactory.HistoryManager.Create(history);

            History read = ServiceFactory.HistoryManager.Get("job-1");
            Assert.Equal("Customer", read.Entity);
            Assert.Equal(3, read.SuccessCount);
            // One record only, since each test starts in an empty folder.
            Assert.Single(ServiceFactory.HistoryManager.GetAll());
        }

        [Fact]
        public void ACurrencyCodeGivesItsCode()
        {
            // A code that is already a currency code maps to itself.
            Assert.Equal("USD", CurrencyMapService.GetCurrencyCode("USD"));
        }
    }
}
