/*
 * Runs one saved export schedule from start to finish. It works out the date window and query
 * filter, checks that the accounting session is open on the schedule's company file, starts a bulk
 * export job and waits for the polling service to report it. When the job completes,
 * HandleNotification fetches the rows, GetFile writes them to a CSV or Excel file in a staging
 * folder, and one of the ExportTo methods sends that file to a local folder, FTP, SFTP or email
 * and deletes the staged copy. The AutoResetEvent passed in is the caller's gate, and each exit of
 * ExecuteExportSchedule and of the completed-job handler sets it. Progress and failures reach
 * listeners through ScheduleAlerted and are kept in the schedule's own Logs list.
 */
namespace Dalteren.ExternalStore.Executor
{
    using global::PRIVERIO.Job;
    using CsvHelper;
    using ExportService.Filters;
    using ExportService.PRIVERIO;
    using ExportService.Manager;
    using GalaSoft.MvvmLight.Messaging;
    using QBService;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using Dalteren.Platform;
    using DalteRen.ExportService;
    using DalteRen.ExportService.Manager;
    using DalteRen.ExternalStore;
    using DalteRen.ExternalStore.Executor;
    using DalteRen.ExternalStore.Manager;
    using DalteRen.ExternalStore.Settings;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// Each instance serves a single schedule run. The job id and staged file path are stored in
    /// fields between the start call and the later completion callback, so one instance should not
    /// run two schedules at once.
    /// </summary>
    public class ScheduleExecutor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleExecutor));
        /// <summary>
        /// Alerts carry a message and a flag. The flag is true only for the "starts" message; every
        /// "ends" message and every error message is raised with false.
        /// </summary>
        public event Action<KeyValuePair<string, bool>> m_scheduleAlerted;
        /// <summary>
        /// Set from the value Exporter.BulkExport returns and compared in HandleNotification, so
        /// only the notification for this run's own job is handled.
        /// </summary>
        private string m_jobId;
        /// <summary>
        /// Set by GetFile to the staged export file. The FTP, SFTP, email and local export methods
        /// all read it, so GetFile must run before any of them.
        /// </summary>
        private string m_filePath;
        private ExportSchedule m_exportSchedule;
        private string m_folderPath;
        /// <summary>
        /// Shared with the caller, which waits on it; setting it tells the caller that this
        /// schedule no longer needs the accounting session.
        /// </summary>
        private AutoResetEvent m_autoEvent;

        public event Action<KeyValuePair<string, bool>> ScheduleAlerted
        {
            add { m_scheduleAlerted += value; }
            remove { m_scheduleAlerted -= value; }
        }

        public ScheduleExecutor(ExportSchedule exportSchedule, AutoResetEvent autoEvent)
        {
            // Staging folder under the application path where each export file is written before
            // it is sent on. ExecuteExportSchedule creates it when it is missing.
            m_folderPath = ServiceFactory.AppPath + @"Export Reports";
            m_autoEvent = new AutoResetEvent(false);
            m_exportSchedule = exportSchedule;
            m_autoEvent = autoEvent;
        }

        /// <summary>
        /// Starts a run and returns as soon as the bulk job has been queued; the rest of the work
        /// happens in HandleNotification when the job completes. Each early return first sets the
        /// gate and raises an "ends" alert, so the caller is never left waiting on a check that
        /// failed.
        /// </summary>
        public void ExecuteExportSchedule()
        {
            try
            {
                // Short name of the company file for messages: the last path segment up to its
                // first dot, so a path ending in "Books.QBW" gives "Books" and "My.Co.QBW" gives
                // "My".
                String filename = m_exportSchedule.CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                var line = string.Format("Export Schedule for {0} file and {1} entity starts", filename, m_exportSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(line, true));

                if (!new DirectoryInfo(m_folderPath).Exists)
                    Directory.CreateDirectory(m_folderPath);

                DateTime dateFrom;
                DateTime dateTo;

                // "Range" and "All" use the dates stored on the schedule. Any other duration takes
                // its start date from ESConstants.GetDateFrom and always ends today.
                if (m_exportSchedule.Duration == "Range" || m_exportSchedule.Duration == "All")
                {
                    dateFrom = m_exportSchedule.DateFrom;
                    dateTo = m_exportSchedule.DateTo;
                }
                else
                {
                    dateFrom = ESConstants.GetDateFrom(m_exportSchedule.Duration);
                    dateTo = DateTime.Today;
                }

                EntityType entityType = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);
                // The filter entities are copied into a new ObservableCollection, so the filter
                // gets its own collection rather than the schedule's list; the entity objects
                // themselves are shared.
                QBQueryFilter filter = ESConstants.GetQBQueryFilter(entityType, dateFrom, dateTo, m_exportSchedule.DateType, new ObservableCollection<FilterEntity>(m_exportSchedule.FilterEntityCollection.Select(x => x)), false);

                // The session check runs after the filter is built but before any job is started,
                // so a closed session costs nothing but a log entry and an alert.
                if (!IsQBConnected())
                {
                    AddLog(false, false, null, "Exception Occurred in Export schedule, Please check the settings and try again.");
                    m_autoEvent.Set();
                    line = string.Format("Export Schedule for {0} file and {1} entity ends", filename, m_exportSchedule.EntityName);
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(line, false));
                    return;
                }

                // The connected file must match the configured path exactly; string.Equals is
                // ordinal, so paths that differ only in letter case count as different files.
                if (!QBSessionManager.ConnectedCompanyFile().Equals(m_exportSchedule.CompanyFilePath))
                {
                    AddLog(false, false, null, "Exception Occurred in Export schedule, The configured file and connected file are deferrent. please check and try again");
                    m_autoEvent.Set();
                    line = string.Format("Export Schedule for {0} file and {1} entity ends", filename, m_exportSchedule.EntityName);
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(line, false));
                    return;
                }

                // The handler is attached before Poll is called, so any notification that the poll
                // raises for this job finds it listening.
                m_jobId = Exporter.BulkExport(entityType, filter, m_exportSchedule.ExportSettings);
                PollingService.Instance.Subscribers += HandleNotification;
                PollingService.Instance.Poll(m_jobId, JobType.EXPORT);
            }
            catch (Exception Ex)
            {
                // The caller is signalled as on every other end of the run, so the schedules
                // queued behind this one still run.
                LOG.Error(Ex);
                m_autoEvent.Set();
            }
        }

        #region Private Methods

        /// <summary>
        /// Returns true only when a session is open and company details can be read. When no
        /// company file is connected it closes any session and opens a fresh one. Any exception on
        /// the way is swallowed and gives false.
        /// </summary>
        private static bool IsQBConnected()
        {
            bool ret = false;
            try
            {
                string status = "Unfamiliar";
                if (QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBSessionManager.CloseQBConnection();
                    status = QBSessionManager.OpenQBConnection();
                }
                else
                    status = Constants.QB_SESSION_OPEN;

                // An open status alone is not enough; the company details fetch must also return a
                // non-null result before the session counts as usable.
                if (status == Constants.QB_SESSION_OPEN)
                {
                    var company = QBCompanyService.FetchCompanyDetails();
                    ret = (company != null);
                }
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Called by the polling service for job events. Statuses other than "COMPLETED" are
        /// ignored, so the handler stays subscribed and the gate stays unset until completion
        /// arrives.
        /// </summary>
        private void HandleNotification(Object sender, JobEventArgs e)
        {
            if (e.Status == "COMPLETED")
            {
                // Records whether the gate has already been set, so the catch block sets it only
                // when the failure came earlier. Setting an AutoResetEvent a second time after a
                // waiter has taken the first signal would let one more waiter through.
                var released = false;
                try
                {
                    var job = e.Job;
                    // The handler unsubscribes only after the job id matches, so a completion for
                    // some other job leaves it listening for this one.
                    if (m_jobId != job.JobId)
                        return;
                    PollingService.Instance.Subscribers -= HandleNotification;

                    List<PRIVERIOEntity> entities;

                    // A licensed subscription exports every row. Any other status keeps only the
                    // first 50 rows from the job, so a 120-row result becomes a 50-row file.
                    if (Common.ServiceFactory.LicenseService.GetSubscriptionInfo().Status == Common.LicenseStatus.Licensed)
                        entities = Exporter.FetchResults(job.JobId);
                    else
                        entities = Exporter.FetchResults(job.JobId).Take(50).ToList();

                    // The session is closed and the gate released as soon as the rows are in
                    // memory. Writing the file and uploading it then run while the next schedule
                    // may already be using the session.
                    QBSessionManager.CloseQBConnection();
                    m_autoEvent.Set();
                    released = true;
                    Boolean isCompleted = false;
                    // An empty result is logged as a failure and no file is written.
                    if (entities.Count > 0)
                    {
                        if (GetFile(entities))
                        {
                            // The export mode string picks the target. "ODBC" and "ExternalApps"
                            // do nothing and leave isCompleted false, as does any unknown mode, so
                            // no "ends" alert is raised for them.
                            if (m_exportSchedule.ExportMode == "Local")
                                isCompleted = ExportToLocal();
                            else if (m_exportSchedule.ExportMode == "FTP")
                                isCompleted = ExportToFTP();
                            else if (m_exportSchedule.ExportMode == "SFTP")
                                isCompleted = ExportToSFTP();
                            else if (m_exportSchedule.ExportMode == "Email")
                                isCompleted = ExportToEmail();
                            else if (m_exportSchedule.ExportMode == "ODBC")
                            { }
                            else if (m_exportSchedule.ExportMode == "ExternalApps")
                            { }
                        }
                        else
                        {
                            // GetFile returns false for an entity type that none of the switch
                            // cases handles, as well as when the writer reports a failure, and
                            // both cases land here.
                            AddLog(false, false, null, "Exception Occurred in Export schedule, Please check the settings and try again.");
                            if (m_scheduleAlerted != null)
                                m_scheduleAlerted(new KeyValuePair<string, bool>("Exception Occurred in Export schedule, Please check the settings and try again.", false));
                        }
                    }
                    else
                    {
                        AddLog(false, false, null, "Export schedule is failed, Didn't get any data to export.");
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>("Export schedule is failed, Didn't get any data to export.", false));
                    }

                    // The "ends" alert is raised only after a successful transfer. Each failure
                    // path above has already raised its own alert.
                    if (isCompleted)
                    {
                        String schedulename = m_exportSchedule.CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                        var message = string.Format("Export Schedule for {0} file and {1} entity ends", schedulename, m_exportSchedule.EntityName);
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                    }
                }
                catch (Exception Ex)
                {
                    // Any exception from fetching, writing or sending ends up here. The gate is
                    // set only if the normal path had not yet reached its own Set.
                    LOG.Error(Ex);
                    if (!released)
                        m_autoEvent.Set();
                    AddLog(false, false, null, Ex.Message);
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(Ex.Message, false));
                }
            }
        }

        /// <summary>
        /// Uploads the staged file to the path in ExportTo using the stored SFTP settings. When no
        /// settings are stored, it returns false with nothing logged or alerted.
        /// </summary>
        private Boolean ExportToSFTP()
        {
            Boolean state = false;
            try
            {
                SFTPSetting sftpsetting = ExternalStoreSettingsManager.GetSFTPSetting();
                if (sftpsetting != null)
                {
                    // The port is stored as text; a value that is not a number makes Int32.Parse
                    // throw, and the catch block below turns that into a failure log.
                    SFtpClient sFtpClient = new SFtpClient(sftpsetting.Host, Int32.Parse(sftpsetting.Port), sftpsetting.Username, sftpsetting.Password, sftpsetting.PrivateKeyFilePath);
                    sFtpClient.UploadFile(m_filePath, m_exportSchedule.ExportTo);

                    AddLog(true, false, m_filePath);
                    state = true;
                    // The staged file is deleted only after the upload and the success log, so a
                    // failed upload leaves it in the staging folder.
                    File.Delete(m_filePath);
                }
            }
            catch (Exception Ex)
            {
                LOG.Error(Ex);
                AddLog(false, false, null, "Exception Occurred in SFTP export settings, Please check the settings and try again.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Exception Occurred in SFTP export settings, Please check the settings and try again.", false));
            }

            return state;
        }

        /// <summary>
        /// Same flow as ExportToSFTP over plain FTP, with no private key file. Missing settings
        /// return false silently, and a bad port or a failed upload is logged through the catch
        /// block.
        /// </summary>
        private Boolean ExportToFTP()
        {
            Boolean state = false;
            try
            {
                FTPSetting setting = ExternalStoreSettingsManager.GetFTPSetting();
                if (setting != null)
                {
                    FtpClient ftp = new FtpClient(setting.Host, Int32.Parse(setting.Port), setting.Username, setting.Password);
                    ftp.UploadFile(m_filePath, m_exportSchedule.ExportTo);

                    AddLog(true, false, m_filePath);
                    state = true;
                    File.Delete(m_filePath);
                }
            }
            catch (Exception Ex)
            {
                LOG.Error(Ex);
                AddLog(false, false, null, "Exception Occurred in SFTP export settings, Please check the settings and try again.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Exception Occurred in SFTP export settings, Please check the settings and try again.", false));
            }

            return state;
        }

        /// <summary>
        /// Emails the staged file as the single attachment to the ExportTo address. The configured
        /// user name is the sender, the body is empty and the subject is built from the schedule's
        /// report name.
        /// </summary>
        private Boolean ExportToEmail()
        {
            Boolean state = false;
            try
            {
                EmailSetting setting = ExternalStoreSettingsManager.GetEmailSetting();
                if (setting != null)
                {
                    List<string> attachementPath = new List<string>() { m_filePath };
                    EmailClient client = new EmailClient(setting.SMTPServer, Int32.Parse(setting.SMTPPort), setting.Username, setting.Password)
                    {
                        Ssl = setting.SSL
                    };
                    // A send failure is logged with the exception's own message rather than a
                    // fixed text, unlike the other transfer methods.
                    client.SendEmail(setting.Username, m_exportSchedule.ExportTo, string.Format("Ledgerly Sync Report - {0}", m_exportSchedule.ReportName), string.Empty, attachementPath);

                    AddLog(true, false, m_filePath);
                    state = true;
                    File.Delete(m_filePath);
                }
            }
            catch (Exception Ex)
            {
                LOG.Error(Ex);
                AddLog(false, false, null, Ex.Message);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(Ex.Message, false));
            }

            return state;
        }

        /// <summary>
        /// Copies the staged file into the ExportTo folder, creating that folder first if it is
        /// missing. It is the only method that logs with isLocal set and with the destination path
        /// instead of the staged one.
        /// </summary>
        private Boolean ExportToLocal()
        {
            Boolean state = false;
            try
            {
                string targetPath = m_exportSchedule.ExportTo;
                DirectoryInfo directory = new DirectoryInfo(targetPath);
                if (!directory.Exists)
                    Directory.CreateDirectory(targetPath);

                FileInfo file = new FileInfo(m_filePath);
                // The destination keeps the staged file's name, so it holds the entity name and
                // timestamp chosen in GetFile.
                string destPath = directory.FullName + @"\" + file.Name;

                // Overwrite is allowed, so a file of the same name already in the target folder is
                // replaced.
                File.Copy(m_filePath, destPath, true);

                AddLog(true, true, destPath);
                state = true;
                File.Delete(m_filePath);
            }
            catch (Exception Ex)
            {
                LOG.Error(Ex);
                AddLog(false, false, null, "Exception Occurred in Local export settings, Please check the settings and try again.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Exception Occurred in Local export settings, Please check the settings and try again.", false));
            }

            return state;
        }

        /// <summary>
        /// Numbers the rows, fixes the staged file name and writes the file in the schedule's
        /// format. For each entity type it calls the CSV or Excel writer with the matching entity
        /// class, and it returns whatever that writer reports.
        /// </summary>
        private Boolean GetFile(List<PRIVERIOEntity> entities)
        {
            Boolean isWritten = false;
            int rowNumber = 1;
            // Row numbers are stored as text starting at 1, so three entities get "1", "2" and "3"
            // in list order. The entities are changed in place.
            entities.ForEach(x => x.RowNumber = (rowNumber++).ToString());
            // The name is "<entity>_<day-month-year>_<hour-minute-second>" in the staging folder,
            // with a second-level timestamp. Any format other than "CSV" gets an xlsx extension
            // and also takes the Excel branch below.
            m_filePath = String.Format("{0}\\{1}_{2}.{3}", m_folderPath, m_exportSchedule.EntityName, DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss"), (m_exportSchedule.FileFormat == "CSV") ? "csv" : "xlsx");
            EntityType type = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);

            if (m_exportSchedule.FileFormat == "CSV")
            {
                switch (type)
                {
                    case EntityType.Customer:
                        isWritten = GetCSVFile<CustomerEntity>(entities);
                        break;
                    case EntityType.Invoice:
                        isWritten = GetCSVFile<InvoiceEntity>(entities);
                        break;
                    case EntityType.Bill:
                        isWritten = GetCSVFile<BillEntity>(entities);
                        break;
                    case EntityType.Account:
                        isWritten = GetCSVFile<AccountEntity>(entities);
                        break;
                    case EntityType.Item:
                        isWritten = GetCSVFile<ItemEntity>(entities);
                        break;
                    case EntityType.Employee:
                        isWritten = GetCSVFile<EmployeeEntity>(entities);
                        break;
                    case EntityType.Vendor:
                        isWritten = GetCSVFile<VendorEntity>(entities);
                        break;
                    case EntityType.SalesReceipt:
                        isWritten = GetCSVFile<SalesReceiptEntity>(entities);
                        break;
                    case EntityType.ReceivePayment:
                        isWritten = GetCSVFile<ReceivePaymentEntity>(entities);
                        break;
                    case EntityType.Deposit:
                        isWritten = GetCSVFile<DepositEntity>(entities);
                        break;
                    case EntityType.JournalEntry:
                        isWritten = GetCSVFile<JournalEntryEntity>(entities);
                        break;
                    case EntityType.Class:
                        isWritten = GetCSVFile<ClassEntity>(entities);
                        break;
                    case EntityType.Check:
                        isWritten = GetCSVFile<CheckEntity>(entities);
                        break;
                    case EntityType.Charge:
                        isWritten = GetCSVFile<StatementChargeEntity>(entities);
                        break;
                    case EntityType.BillPayment:
                        isWritten = GetCSVFile<BillPaymentEntity>(entities);
                        break;
                    case EntityType.CreditCardCharge:
                        isWritten = GetCSVFile<CreditCardChargeEntity>(entities);
                        break;
                    case EntityType.CreditCardCredit:
                        isWritten = GetCSVFile<CreditCardCreditEntity>(entities);
                        break;
                    case EntityType.CreditMemo:
                        isWritten = GetCSVFile<CreditMemoEntity>(entities);
                        break;
                    case EntityType.Estimate:
                        isWritten = GetCSVFile<EstimateEntity>(entities);
                        break;
                    case EntityType.PurchaseOrder:
                        isWritten = GetCSVFile<PurchaseOrderEntity>(entities);
                        break;
                    case EntityType.SalesOrder:
                        isWritten = GetCSVFile<SalesOrderEntity>(entities);
                        break;
                    case EntityType.VendorCredit:
                        isWritten = GetCSVFile<VendorCreditEntity>(entities);
                        break;
                    case EntityType.TimeTracking:
                        isWritten = GetCSVFile<TimeTrackingEntity>(entities);
                        break;
                    case EntityType.BankStatement:
                        isWritten = GetCSVFile<BankStatementEntity>(entities);
                        break;
                    case EntityType.CreditCardStatement:
                        isWritten = GetCSVFile<CreditCardStatementEntity>(entities);
                        break;
                    case EntityType.InventoryAdjustment:
                        isWritten = GetCSVFile<InventoryAdjustmentEntity>(entities);
                        break;
                    case EntityType.TransferInventory:
                        isWritten = GetCSVFile<InventoryTransferEntity>(entities);
                        break;
                    case EntityType.ItemReceipt:
                        isWritten = GetCSVFile<ItemReceiptEntity>(entities);
                        break;
                    case EntityType.Transfer:
                        isWritten = GetCSVFile<TransferEntity>(entities);
                        break;
                    case EntityType.VehicleMileage:
                        isWritten = GetCSVFile<VehicleMilegeEntity>(entities);
                        break;
                    case EntityType.ItemInventoryAssembly:
                        isWritten = GetCSVFile<ItemAssemblyEntity>(entities);
                        break;
                    case EntityType.ItemDiscount:
                        isWritten = GetCSVFile<ItemDiscountEntity>(entities);
                        break;
                    case EntityType.ItemGroup:
                        isWritten = GetCSVFile<ItemGroupEntity>(entities);
                        break;
                    case EntityType.ItemFixedAsset:
                        isWritten = GetCSVFile<ItemFixedAssetEntity>(entities);
                        break;
                    case EntityType.ItemSalesTax:
                        isWritten = GetCSVFile<ItemSalesTaxEntity>(entities);
                        break;
                    case EntityType.ItemSalesTaxGroup:
                        isWritten = GetCSVFile<ItemSalesTaxGroupEntity>(entities);
                        break;
                    case EntityType.OtherName:
                        isWritten = GetCSVFile<OtherNameEntity>(entities);
                        break;
                    case EntityType.ItemPayment:
                        isWritten = GetCSVFile<ItemPaymentEntity>(entities);
                        break;
                    case EntityType.PriceLevel:
                        isWritten = GetCSVFile<PriceLevelEntity>(entities);
                        break;
                    case EntityType.TestContext:
                        isWritten = GetCSVFile<TestContextEntity>(entities);
                        break;
                    case EntityType.TrialBalance:
                        isWritten = GetCSVFile<TrialBalanceEntity>(entities);
                        break;
                    case EntityType.BuildAssembly:
                        isWritten = GetCSVFile<BuildAssemblyEntity>(entities);
                        break;
                    case EntityType.InventorySite:
                        isWritten = GetCSVFile<InventorySiteEntity>(entities);
                        break;
                    case EntityType.ItemSites:
                        isWritten = GetCSVFile<ItemSitesEntity>(entities);
                        break;
                    // An entity type not listed above leaves isWritten false, and the caller
                    // treats that as a settings failure.
                    default:
                        break;
                }
            }
            else
            {
                // Mirrors the CSV switch case for case. A new entity type needs a case in both
                // switches, or one of the two formats will fail for it.
                switch (type)
                {
                    case EntityType.Customer:
                        isWritten = GetExcelFile<CustomerEntity>(entities);
                        break;
                    case EntityType.Invoice:
                        isWritten = GetExcelFile<InvoiceEntity>(entities);
                        break;
                    case EntityType.Bill:
                        isWritten = GetExcelFile<BillEntity>(entities);
                        break;
                    case EntityType.Account:
                        isWritten = GetExcelFile<AccountEntity>(entities);
                        break;
                    case EntityType.Item:
                        isWritten = GetExcelFile<ItemEntity>(entities);
                        break;
                    case EntityType.Employee:
                        isWritten = GetExcelFile<EmployeeEntity>(entities);
                        break;
                    case EntityType.Vendor:
                        isWritten = GetExcelFile<VendorEntity>(entities);
                        break;
                    case EntityType.SalesReceipt:
                        isWritten = GetExcelFile<SalesReceiptEntity>(entities);
                        break;
                    case EntityType.ReceivePayment:
                        isWritten = GetExcelFile<ReceivePaymentEntity>(entities);
                        break;
                    case EntityType.Deposit:
                        isWritten = GetExcelFile<DepositEntity>(entities);
                        break;
                    case EntityType.JournalEntry:
                        isWritten = GetExcelFile<JournalEntryEntity>(entities);
                        break;
                    case EntityType.Class:
                        isWritten = GetExcelFile<ClassEntity>(entities);
                        break;
                    case EntityType.Check:
                        isWritten = GetExcelFile<CheckEntity>(entities);
                        break;
                    case EntityType.Charge:
                        isWritten = GetExcelFile<StatementChargeEntity>(entities);
                        break;
                    case EntityType.BillPayment:
                        isWritten = GetExcelFile<BillPaymentEntity>(entities);
                        break;
                    case EntityType.CreditCardCharge:
                        isWritten = GetExcelFile<CreditCardChargeEntity>(entities);
                        break;
                    case EntityType.CreditCardCredit:
                        isWritten = GetExcelFile<CreditCardCreditEntity>(entities);
                        break;
                    case EntityType.CreditMemo:
                        isWritten = GetExcelFile<CreditMemoEntity>(entities);
                        break;
                    case EntityType.Estimate:
                        isWritten = GetExcelFile<EstimateEntity>(entities);
                        break;
                    case EntityType.PurchaseOrder:
                        isWritten = GetExcelFile<PurchaseOrderEntity>(entities);
                        break;
                    case EntityType.SalesOrder:
                        isWritten = GetExcelFile<SalesOrderEntity>(entities);
                        break;
                    case EntityType.VendorCredit:
                        isWritten = GetExcelFile<VendorCreditEntity>(entities);
                        break;
                    case EntityType.TimeTracking:
                        isWritten = GetExcelFile<TimeTrackingEntity>(entities);
                        break;
                    case EntityType.BankStatement:
                        isWritten = GetExcelFile<BankStatementEntity>(entities);
                        break;
                    case EntityType.CreditCardStatement:
                        isWritten = GetExcelFile<CreditCardStatementEntity>(entities);
                        break;
                    case EntityType.InventoryAdjustment:
                        isWritten = GetExcelFile<InventoryAdjustmentEntity>(entities);
                        break;
                    case EntityType.TransferInventory:
                        isWritten = GetExcelFile<InventoryTransferEntity>(entities);
                        break;
                    case EntityType.ItemReceipt:
                        isWritten = GetExcelFile<ItemReceiptEntity>(entities);
                        break;
                    case EntityType.Transfer:
                        isWritten = GetExcelFile<TransferEntity>(entities);
                        break;
                    case EntityType.VehicleMileage:
                        isWritten = GetExcelFile<VehicleMilegeEntity>(entities);
                        break;
                    case EntityType.ItemInventoryAssembly:
                        isWritten = GetExcelFile<ItemAssemblyEntity>(entities);
                        break;
                    case EntityType.ItemDiscount:
                        isWritten = GetExcelFile<ItemDiscountEntity>(entities);
                        break;
                    case EntityType.ItemGroup:
                        isWritten = GetExcelFile<ItemGroupEntity>(entities);
                        break;
                    case EntityType.ItemFixedAsset:
                        isWritten = GetExcelFile<ItemFixedAssetEntity>(entities);
                        break;
                    case EntityType.ItemSalesTax:
                        isWritten = GetExcelFile<ItemSalesTaxEntity>(entities);
                        break;
                    case EntityType.ItemSalesTaxGroup:
                        isWritten = GetExcelFile<ItemSalesTaxGroupEntity>(entities);
                        break;
                    case EntityType.OtherName:
                        isWritten = GetExcelFile<OtherNameEntity>(entities);
                        break;
                    case EntityType.ItemPayment:
                        isWritten = GetExcelFile<ItemPaymentEntity>(entities);
                        break;
                    case EntityType.PriceLevel:
                        isWritten = GetExcelFile<PriceLevelEntity>(entities);
                        break;
                    case EntityType.TestContext:
                        isWritten = GetExcelFile<TestContextEntity>(entities);
                        break;
                    case EntityType.TrialBalance:
                        isWritten = GetExcelFile<TrialBalanceEntity>(entities);
                        break;
                    case EntityType.BuildAssembly:
                        isWritten = GetExcelFile<BuildAssemblyEntity>(entities);
                        break;
                    case EntityType.InventorySite:
                        isWritten = GetExcelFile<InventorySiteEntity>(entities);
                        break;
                    case EntityType.ItemSites:
                        isWritten = GetExcelFile<ItemSitesEntity>(entities);
                        break;
                    default:
                        break;
                }
            }
            return isWritten;
        }

        /// <summary>
        /// Writes the rows as CSV to m_filePath through the mapping config chosen for this
        /// schedule; the type argument tells the writer which entity class to read the columns
        /// from.
        /// </summary>
        private Boolean GetCSVFile<T>(List<PRIVERIOEntity> entities) where T : PRIVERIOEntity
        {
            MappingConfig mappingconfig = GetMappingConfig();
            return FileExporter.ExportToCSVFile<T>(entities, mappingconfig, m_filePath, true, null);
        }

        /// <summary>
        /// Writes the rows as an Excel file to m_filePath through the same mapping config, passing
        /// the report name to the writer.
        /// </summary>
        private Boolean GetExcelFile<T>(List<PRIVERIOEntity> entities) where T : PRIVERIOEntity
        {
            MappingConfig mappingconfig = GetMappingConfig();
            return FileExporter.ExportToExcelFile<T>(entities, mappingconfig, m_filePath, m_exportSchedule.ReportName);
        }

        /// <summary>
        /// Picks the column mapping. "Default" builds the country default with the company's custom
        /// fields. Any other template name loads a saved template of that name, and falls back to
        /// the default when the load gives null or a result that is not a MappingConfig.
        /// </summary>
        private MappingConfig GetMappingConfig()
        {
            EntityType type = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);
            // When the "Default" branch itself yields no mapping, the fallback below builds the
            // default a second time, which calls IsQBConnected again.
            MappingConfig mappingconfig = m_exportSchedule.Template == "Default" ? GetDefaultMappingWithCustomFiels(QBSessionManager.Country, type).FirstOrDefault() : ServiceFactory.FilePersistenceService.GetFile(ESConstants.GROUP_EXPORT_TEMPLATE, m_exportSchedule.Template, typeof(MappingConfig)) as MappingConfig;
            if (mappingconfig == null)
                mappingconfig = GetDefaultMappingWithCustomFiels(QBSessionManager.Country, type).FirstOrDefault();
            return mappingconfig;
        }

        /// <summary>
        /// Builds the default mappings for the country and entity type, adding the company's custom
        /// fields when they can be read. When the session is not usable or the fetch throws, null
        /// is passed on as the custom field list.
        /// </summary>
        private List<MappingConfig> GetDefaultMappingWithCustomFiels(String country, EntityType type)
        {
            List<String> customfields = null;

            try
            {
                // This runs during file writing, after HandleNotification has already closed the
                // session, so IsQBConnected may open a new one here.
                if (IsQBConnected())
                    customfields = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception Ex)
            {
                LOG.Error(Ex);
            }

            return MappingFactory.GetDefaultMapping(country, type, customfields);
        }

        /// <summary>
        /// Appends one entry to the schedule's log list and passes the schedule to
        /// ExportScheduleManager.Update. A null list is created first; a list of 10 or more is
        /// trimmed from the oldest end so that, after the add, exactly 10 entries remain.
        /// </summary>
        private void AddLog(Boolean isExported, bool isLocal, String filePath, String message = null)
        {
            if (m_exportSchedule.Logs == null)
                m_exportSchedule.Logs = new List<Log>();
            else
            {
                // Removes Count minus 9 from the front: 12 entries lose the 3 oldest, leaving 9,
                // and the new entry makes 10.
                if (m_exportSchedule.Logs.Count >= 10)
                    m_exportSchedule.Logs.RemoveRange(0, m_exportSchedule.Logs.Count - 9);
            }
            m_exportSchedule.Logs.Add(new Log()
            {
                Date = DateTime.Now,
                IsLocal = isLocal,
                Status = (isExported) ? ExportStatus.Exported : ExportStatus.Failed,
                FilePath = filePath,
                Notes = message
            });

            // The update runs after every entry, so each success or failure is passed on as soon
            // as it is logged.
            ExportScheduleManager.Instance.Update(m_exportSchedule);
        }

        #endregion Private Methods
    }
}
