/*
 * Runs scheduled customer and transaction exports end to end and checks what arrives at each
 * destination and what the schedule's log records. Each test saves any delivery settings it needs,
 * such as a loopback server's port, through ExternalStoreSettingsManager, then builds a schedule
 * with Schedule, which also registers it with ExportScheduleManager. Export queues the schedules
 * on a new ExportActionExecutor and runs its loop through RunQueue until the first alert whose
 * Value is false. The schedule manager, the saved settings and the connected company file are
 * shared state, so the class sits in the "ServiceFactory" collection, which xUnit never runs in
 * parallel with itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Properties;
using DalteRen.ExportService.Manager;
using DalteRen.ExternalStore.Executor;
using DalteRen.ExternalStore.Manager;
using DalteRen.ExternalStore.Settings;
using ExportService;
using ExportService.Filters;
using ExportService.PRIVERIO;
using QBService;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// A scheduled export of customers, run by the export executors as the Quartz job hands it on,
    /// delivered to a local folder and to real FTP, SFTP and SMTP servers on 127.0.0.1.
    /// </summary>
    [Collection("ServiceFactory")]
    public class ScheduledExportTests : ExternalStoreFixture
    {
        [Fact]
        public void ExportToALocalFolder()
        {
            string folder = Path.Combine(Work, "local");
            ExportSchedule schedule = Schedule("Local", folder);

            // Export returns only after the run's ending alert, so the file and the log can be
            // read right away.
            Export(schedule);

            // Single() also proves that the run wrote exactly one CSV matching the entity-name
            // pattern.
            AssertCustomers(File.ReadAllText(Directory.GetFiles(folder, "Customer_*.csv").Single()));
            // Logs.Last() is the entry this run appended; the GUID in ReportName keeps other
            // tests' schedules out of the lookup.
            Log log = ExportScheduleManager.Instance.Get(schedule.ReportName).Logs.Last();
            Assert.Equal(ExportStatus.Exported, log.Status);
            Assert.True(log.IsLocal);
        }

        [Fact]
        public void ExportToSftp()
        {
            string key;
            // The server authenticates with the key pair it hands back through key, so the setting
            // carries a key file path and no password.
            using (LoopbackServer server = LoopbackServer.Sftp(Path.Combine(Work, "sshd"), out key))
            {
                ExternalStoreSettingsManager.SaveSFTPSetting(new SFTPSetting { Host = "127.0.0.1", Port = server.Port.ToString(), Username = Environment.UserName, PrivateKeyFilePath = key });
                string remote = Path.Combine(Work, "sftp", "exports");
                ExportSchedule schedule = Schedule("SFTP", remote);

                Export(schedule);

                Log log = ExportScheduleManager.Instance.Get(schedule.ReportName).Logs.Last();
                // The log's notes are the failure message, so a failed transfer shows its cause in
                // the test output.
                Assert.True(log.Status == ExportStatus.Exported, log.Notes);
                AssertCustomers(File.ReadAllText(Directory.GetFiles(remote, "Customer_*.csv").Single()));
            }
        }

        [Fact]
        public void AnSftpServerIsTrustedOnFirstContactAndRefusedOnceItsRecordedKeyDiffers()
        {
            string key;
            using (LoopbackServer server = LoopbackServer.Sftp(Path.Combine(Work, "sshd-known"), out key))
            {
                ExternalStoreSettingsManager.SaveSFTPSetting(new SFTPSetting { Host = "127.0.0.1", Port = server.Port.ToString(), Username = Environment.UserName, PrivateKeyFilePath = key });
                // Both schedules share one remote folder; only the second run's status matters
                // after the recorded key is changed.
                ExportSchedule first = Schedule("SFTP", Path.Combine(Work, "sftp-known"));
                ExportSchedule second = Schedule("SFTP", Path.Combine(Work, "sftp-known"));
                Export(first);
                Log log = ExportScheduleManager.Instance.Get(first.ReportName).Logs.Last();
                Assert.True(log.Status == ExportStatus.Exported, log.Notes);

                // The key recorded at first contact no longer matches, as when another server answers.
                string knownHosts = Path.Combine(ServiceFactory.AppPath, ConfigurationStrings.FolderName, "KnownHosts.txt");
                // Puts "other" in front of the text that follows this host and port in the
                // recorded line, so the stored key no longer equals the one the same server
                // presents.
                File.WriteAllText(knownHosts, File.ReadAllText(knownHosts).Replace("127.0.0.1:" + server.Port + " ", "127.0.0.1:" + server.Port + " other"));
                // The first run ended its host session, so the company file is handed back before
                // the second run.
                TestAppFolder.UseCompanyFile(CompanyFile);
                Export(second);

                // Here the export fails because only the recorded key was changed; the server and
                // the key file are the same as in the first run.
                Assert.Equal(ExportStatus.Failed, ExportScheduleManager.Instance.Get(second.ReportName).Logs.Last().Status);
            }
        }

        [Fact]
        public void ExportToFtp()
        {
            string root = Path.Combine(Work, "ftp");
            // The folder is created under the server root in advance, so this test covers an
            // upload into a folder that already exists.
            Directory.CreateDirectory(Path.Combine(root, "exports"));
            using (LoopbackServer server = LoopbackServer.Ftp(root, "dalteren", "secret"))
            {
                ExternalStoreSettingsManager.SaveFTPSetting(new FTPSetting { Host = "127.0.0.1", Port = server.Port.ToString(), Username = "dalteren", Password = "secret" });

                // "exports" is a path relative to the FTP root, so the file should land in
                // root/exports on disk.
                Export(Schedule("FTP", "exports"));

                AssertCustomers(File.ReadAllText(Directory.GetFiles(Path.Combine(root, "exports"), "Customer_*.csv").Single()));
            }
        }

        [Fact]
        public void ExportToANestedFtpFolderThatDoesNotExistYet()
        {
            string root = Path.Combine(Work, "ftp-nested");
            // Only the root exists; the assertion below reads from root/exports/daily, so the
            // delivery must create both levels of the path.
            Directory.CreateDirectory(root);
            using (LoopbackServer server = LoopbackServer.Ftp(root, "dalteren", "secret"))
            {
                ExternalStoreSettingsManager.SaveFTPSetting(new FTPSetting { Host = "127.0.0.1", Port = server.Port.ToString(), Username = "dalteren", Password = "secret" });

                Export(Schedule("FTP", "exports/daily"));

                AssertCustomers(File.ReadAllText(Directory.GetFiles(Path.Combine(root, "exports", "daily"), "Customer_*.csv").Single()));
            }
        }

        [Fact]
        public void ExportAsAnEmailAttachment()
        {
            string maildir = Path.Combine(Work, "mail");
            // The loopback SMTP server writes each message it receives as a file in the new
            // subfolder, as a Maildir does.
            using (LoopbackServer server = LoopbackServer.Smtp(maildir))
            {
                ExternalStoreSettingsManager.SaveEmailSetting(new EmailSetting { SMTPServer = "127.0.0.1", SMTPPort = server.Port.ToString(), Username = "exports@example.com", Password = "secret" });
                // For Email mode, ExportTo holds the recipient address and not a folder.
                ExportSchedule schedule = Schedule("Email", "accounts@example.com");

                Export(schedule);

                string mail = File.ReadAllText(Directory.GetFiles(Path.Combine(maildir, "new")).Single());
                Assert.Contains("X-RcptTo: accounts@example.com", mail);
                Assert.Contains("Subject: Ledgerly Sync Report - " + schedule.ReportName, mail);
                // Group 1 is the attachment's file name; group 2 is the base64 body that starts
                // after the blank line following the part's headers and runs across several lines.
                Match attachment = Regex.Match(mail, @"filename=(Customer_\S+\.csv)\s*\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)", RegexOptions.IgnoreCase);
                Assert.True(attachment.Success, mail);
                // The base64 text is joined into one line before decoding and read as UTF-8 to get
                // the CSV text back.
                AssertCustomers(Encoding.UTF8.GetString(Convert.FromBase64String(attachment.Groups[2].Value.Replace("\r", "").Replace("\n", ""))));
            }
        }

        [Fact]
        public void AnAttachmentThatCannotBeOpenedFailsTheMailInsteadOfSendingItWithout()
        {
            using (LoopbackServer server = LoopbackServer.Smtp(Path.Combine(Work, "mail-missing")))
            {
                // Calls the mail client directly, with no schedule, so only attachment handling is
                // exercised.
                DalteRen.ExternalStore.EmailClient client = new DalteRen.ExternalStore.EmailClient("127.0.0.1", server.Port, "exports@example.com", "secret");
                // The test expects SendEmail to throw FileNotFoundException for a path that does
                // not exist, and not to send the mail without the attachment.
                Assert.Throws<FileNotFoundException>(() => client.SendEmail("exports@example.com", "accounts@example.com", "Report", "", new List<string> { Path.Combine(Work, "missing.csv") }));
            }
        }

        [Fact]
        public void AFailedDeliveryIsRecordedInTheAudit()
        {
            // No server is started on this port, so the SFTP connection fails.
            ExternalStoreSettingsManager.SaveSFTPSetting(new SFTPSetting { Host = "127.0.0.1", Port = LoopbackServer.FreePort().ToString(), Username = Environment.UserName, Password = "secret" });
            ExportSchedule schedule = Schedule("SFTP", "/exports");

            // The alerts are kept here so they can be matched against the log afterwards.
            List<KeyValuePair<string, bool>> alerts = Export(schedule);

            Log log = ExportScheduleManager.Instance.Get(schedule.ReportName).Logs.Last();
            Assert.Equal(ExportStatus.Failed, log.Status);
            Assert.Contains("SFTP", log.Notes);
            // The alert that ended the run is a failure alert whose key is the same text as the
            // log's notes.
            Assert.Contains(alerts, a => !a.Value && a.Key == log.Notes);
        }

        [Fact]
        public void ACronScheduleFiresTheExport()
        {
            string folder = Path.Combine(Work, "cron");
            ExportSchedule schedule = Schedule("Local", folder);
            // A cron expression with a year fires once, two seconds from now.
            DateTime at = DateTime.Now.AddSeconds(2);
            // Fields are seconds, minutes, hours, day of month, month, a "?" for day of week, and
            // year; for a time of 14:05:09 the first three fields are "9 5 14".
            schedule.CronExpression = string.Format("{0} {1} {2} {3} {4} ? {5}", at.Second, at.Minute, at.Hour, at.Day, at.Month, at.Year);
            // This test goes through the scheduler and the shared Instance executor instead of
            // Export's new executor.
            Dalteren.ExternalStore.Scheduler.Scheduler scheduler = Dalteren.ExternalStore.Scheduler.Scheduler.Instance;
            ExportActionExecutor executor = ExportActionExecutor.Instance;
            // The flag is set before the loop thread starts, and the stop action clears it after
            // the ending alert.
            executor.RunSchedule = true;
            try
            {
                // The queue action starts the scheduler only once the loop thread is running; the
                // first failure alert ends the wait.
                RunQueue(executor.ExecuteExportScheduleQueue, () => executor.RunSchedule = false, h => executor.ScheduleAlerted += h,
                    () => { scheduler.Init(); scheduler.Add(schedule); scheduler.Start(); }, a => !a.Value);
            }
            finally
            {
                // Stops the scheduler even after a timeout, so a timed-out run does not leave it
                // running.
                scheduler.Stop();
            }

            AssertCustomers(File.ReadAllText(Directory.GetFiles(folder, "Customer_*.csv").Single()));
        }

        [Fact]
        public void ABadScheduleDoesNotStopTheOneQueuedBehindIt()
        {
            string folder = Path.Combine(Work, "after-bad");
            ExportSchedule bad = Schedule("Local", folder);
            // saved without a company file
            bad.CompanyFilePath = null;

            // Both schedules go on one executor's queue in this order, so the good one has to run
            // after the bad one.
            Export(bad, Schedule("Local", folder));

            // Only one CSV matches the pattern, so the bad schedule left nothing in the shared
            // folder.
            AssertCustomers(File.ReadAllText(Directory.GetFiles(folder, "Customer_*.csv").Single()));
        }

        /// <summary>Schedules as the export page saves them: a preset duration, and picked dates ("Range"), on the page's date types.</summary>
        [Fact]
        public void SchedulesFromTheExportPageExportTheRecordsOfTheirRange()
        {
            Func<string, int, string> invoice = (number, days) => "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Alpha Ltd</FullName></CustomerRef><TxnDate>"
                + DateTime.Today.AddDays(days).ToString("yyyy-MM-dd") + "</TxnDate><RefNumber>" + number + "</RefNumber></InvoiceAdd></InvoiceAddRq>";
            // One invoice is dated three days ago and one twenty days ago; both are added now, so
            // both have today as their modified date.
            Host(invoice("INV-WEEK", -3) + invoice("INV-MONTH", -20));
            // "One Week" by transaction date covers the three-day-old invoice but not the
            // twenty-day-old one.
            ExportSchedule week = Schedule("Local", Path.Combine(Work, "week"), "Invoice", "One Week", "Transaction Date");
            ExportSchedule picked = Schedule("Local", Path.Combine(Work, "picked"), "Invoice", "Range", "Modified Date");
            // These picked dates replace Schedule's defaults; yesterday to today by modified date
            // takes in both invoices, since both were added today.
            picked.DateFrom = DateTime.Today.AddDays(-1);
            picked.DateTo = DateTime.Today;
            // A run ends its host session; the next opens the company file that the host has open.
            TestAppFolder.UseCompanyFile(CompanyFile);

            Export(week);
            Export(picked);

            // ExportTo is the local folder each schedule wrote to.
            string csv = File.ReadAllText(Directory.GetFiles(week.ExportTo, "Invoice_*.csv").Single());
            Assert.Contains("INV-WEEK", csv);
            Assert.DoesNotContain("INV-MONTH", csv);
            csv = File.ReadAllText(Directory.GetFiles(picked.ExportTo, "Invoice_*.csv").Single());
            Assert.Contains("INV-WEEK", csv);
            Assert.Contains("INV-MONTH", csv);
        }

        /// <summary>Schedules saved with the export page's filters, under the names the page stores them.</summary>
        [Fact]
        public void SchedulesExportOnlyTheRecordsOfTheirActiveStatusAndRefNoFilters()
        {
            Func<string, string> invoice = number => "<InvoiceAddRq><InvoiceAdd><CustomerRef><FullName>Alpha Ltd</FullName></CustomerRef><RefNumber>" + number + "</RefNumber></InvoiceAdd></InvoiceAddRq>";
            // Adds one inactive customer beside the two active ones the fixture added, plus four
            // invoices with sequential reference numbers.
            Host("<CustomerAddRq><CustomerAdd><Name>Gamma Old</Name><IsActive>false</IsActive></CustomerAdd></CustomerAddRq>" + invoice("INV-1") + invoice("INV-2") + invoice("INV-3") + invoice("INV-4"));
            ExportSchedule inactive = Schedule("Local", Path.Combine(Work, "inactive"));
            // The filter is keyed by the same resource name the export page stores, with
            // "InactiveOnly" as its single value.
            inactive.FilterEntityCollection.Add(new FilterEntity { Entity = Resources.ActiveStatus, FilterType = FilterType.Equal, FilterValues = new List<string> { "InactiveOnly" } });
            ExportSchedule refNo = Schedule("Local", Path.Combine(Work, "refno"), "Invoice");
            // A Range filter takes its lower and upper bounds as two values, so INV-2 to INV-3
            // should keep the middle two invoices.
            refNo.FilterEntityCollection.Add(new FilterEntity { Entity = Resources.RefNo, FilterType = FilterType.Range, FilterValues = new List<string> { "INV-2", "INV-3" } });
            TestAppFolder.UseCompanyFile(CompanyFile);

            Export(inactive);
            Export(refNo);

            string csv = File.ReadAllText(Directory.GetFiles(inactive.ExportTo, "Customer_*.csv").Single());
            Assert.Contains("Gamma Old", csv);
            Assert.DoesNotContain("Alpha Ltd", csv);
            // Skips the header row and takes the first column of each row, which the assertion
            // below treats as the reference number.
            string[] numbers = File.ReadAllLines(Directory.GetFiles(refNo.ExportTo, "Invoice_*.csv").Single()).Skip(1).Select(l => l.Split(',')[0]).ToArray();
            // Sorted before comparing, so the assertion holds whatever order the rows come out in.
            Assert.Equal(new[] { "INV-2", "INV-3" }, numbers.OrderBy(n => n));
        }

        /// <summary>With a custom field on Customer and Vendor, the types that carry no custom fields still export their rows.</summary>
        [Fact]
        public void TypesWithoutCustomFieldsExportTheirRowsBesideACustomerAndVendorCustomField()
        {
            // Defines a string custom field owned by the given object type; it is called for
            // Customer and Vendor.
            Func<string, string> field = owner => "<DataExtDefAddRq><DataExtDefAdd><OwnerID>0</OwnerID><DataExtName>Region " + owner + "</DataExtName>" +
                "<DataExtType>STR255TYPE</DataExtType><AssignToObject>" + owner + "</AssignToObject></DataExtDefAdd></DataExtDefAddRq>";
            // Each of the five transactions carries a marker "ROW-" plus its type name in its memo
            // or notes, so its row can be found in the export.
            Host(field("Customer") + field("Vendor") +
                "<BillPaymentCheckAddRq><BillPaymentCheckAdd><PayeeEntityRef><FullName>Mill Co</FullName></PayeeEntityRef><Memo>ROW-BillPayment</Memo></BillPaymentCheckAdd></BillPaymentCheckAddRq>" +
                "<TransferAddRq><TransferAdd><TransferFromAccountRef><FullName>Checking</FullName></TransferFromAccountRef><Amount>5.00</Amount><Memo>ROW-Transfer</Memo></TransferAdd></TransferAddRq>" +
                "<TransferInventoryAddRq><TransferInventoryAdd><FromInventorySiteRef><FullName>Main</FullName></FromInventorySiteRef><Memo>ROW-TransferInventory</Memo></TransferInventoryAdd></TransferInventoryAddRq>" +
                "<VehicleMileageAddRq><VehicleMileageAdd><VehicleRef><FullName>Van</FullName></VehicleRef><Notes>ROW-VehicleMileage</Notes></VehicleMileageAdd></VehicleMileageAddRq>" +
                "<TimeTrackingAddRq><TimeTrackingAdd><EntityRef><FullName>Ann</FullName></EntityRef><Duration>PT1H30M</Duration><Notes>ROW-TimeTracking</Notes></TimeTrackingAdd></TimeTrackingAddRq>");
            // Every type gets its own schedule and folder and a fresh hand-back of the company
            // file, because each run ends its host session.
            foreach (string type in new[] { "BillPayment", "Transfer", "TransferInventory", "VehicleMileage", "TimeTracking" })
            {
                ExportSchedule schedule = Schedule("Local", Path.Combine(Work, type), type);
                TestAppFolder.UseCompanyFile(CompanyFile);

                Export(schedule);

                string[] lines = File.ReadAllLines(Directory.GetFiles(schedule.ExportTo, type + "_*.csv").Single());
                // Two lines means the header and the one row added for this type.
                Assert.Equal(2, lines.Length);
                Assert.Contains("ROW-" + type, lines[1]);
            }
        }

        /// <summary>
        /// Builds and registers a schedule with defaults that suit most tests; callers may still
        /// change its properties afterwards.
        /// </summary>
        private ExportSchedule Schedule(string mode, string exportTo, string entity = "Customer", string duration = "Range", string dateType = "Modified Date")
        {
            // Customer schedules use the saved two-column template and other entities "Default";
            // the dates run from a year back to tomorrow, so records added today fall inside, and
            // the cron and frequency values only apply when the scheduler runs it.
            ExportSchedule schedule = new ExportSchedule
            {
                ReportName = "Customers " + Guid.NewGuid().ToString("N"),
                EntityName = entity,
                Template = entity == "Customer" ? Template() : "Default",
                Duration = duration,
                DateType = dateType,
                DateFrom = DateTime.Today.AddYears(-1),
                DateTo = DateTime.Today.AddDays(1),
                FilterEntityCollection = new ObservableCollection<FilterEntity>(),
                ExportSettings = new ExportSettings(),
                CompanyFilePath = QBSessionManager.ConnectedCompanyFile(),
                ExportMode = mode,
                ExportTo = exportTo,
                FileFormat = "CSV",
                Frequency = "Daily",
                CronExpression = "0 0 6 * * ?",
                Enabled = true
            };
            // Registering the schedule is what lets tests read its logs back by ReportName.
            ExportScheduleManager.Instance.Create(schedule);
            return schedule;
        }

        /// <summary>An export template as the export page saves it: the customer's name and company.</summary>
        private static string Template()
        {
            // The two columns map Name and CompanyName to the headers used in the template, so
            // AssertCustomers can find both names in the CSV.
            MappingConfig template = new MappingConfig
            {
                Name = "Customers",
                Entity = EntityType.Customer,
                Lines = new List<MappingLine>
                {
                    new MappingLine("Name", "Customer Name") { Selected = true },
                    new MappingLine("CompanyName", "Company") { Selected = true }
                }
            };
            // Saved under a fixed name, so each call writes the same template again.
            ServiceFactory.FilePersistenceService.AddFile(ESConstants.GROUP_EXPORT_TEMPLATE, template.Name, template);
            return template.Name;
        }

        /// <summary>Runs the schedules as ExportJob queues them, until the first alert that ends a run.</summary>
        private static List<KeyValuePair<string, bool>> Export(params ExportSchedule[] schedules)
        {
            // A new executor for each call keeps its queue and its alert handlers from reaching
            // other tests.
            ExportActionExecutor executor = new ExportActionExecutor();
            // Schedules are added only once the loop thread has started, in the order given.
            return RunQueue(executor.ExecuteExportScheduleQueue, () => executor.RunSchedule = false, h => executor.ScheduleAlerted += h,
                () => Array.ForEach(schedules, executor.AddExportScheduleQueue), a => !a.Value);
        }

        private static void AssertCustomers(string csv)
        {
            // Both names come from the customers added by the fixture's constructor.
            Assert.Contains("Alpha Ltd", csv);
            Assert.Contains("Beta Inc", csv);
        }
    }
}
