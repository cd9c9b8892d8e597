/*
 * Runs one scheduled export from start to finish: it checks the accounting session, starts a bulk
 * export job, and then waits for the polling service to report that job as finished. When the job
 * finishes, the results are written to a CSV or Excel file in a temp folder and sent on by local
 * copy, FTP, SFTP or email. ExecuteExportSchedule and HandleNotification share m_jobId, m_filePath
 * and the caller's AutoResetEvent. The event is set once the run no longer needs the session or
 * has failed. Every outcome is appended to the schedule's capped log and reported through the
 * alert event.
 */
using ExportService.PRIVERIO;
using ExportService.Filters;
using ExportService.Manager;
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
using System.Net.Mail;
using System.Threading;
using System.Windows;
using Job = PRIVERIO.Job.Job;

namespace Dalteren.ExternalStore.Executor
{
    public class ScheduleExecutor
    {
        /// <summary>
        /// Alert channel for progress and results. The Boolean is true only on the "In Progress"
        /// alert; completion and failure alerts pass false. Each raise checks for null first, so a
        /// run with no subscribers still works.
        /// </summary>
        public event Action<KeyValuePair<String, Boolean>> m_scheduleAlerted;
        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(ScheduleExecutor));

        /// <summary>
        /// Id returned by Exporter.BulkExport. HandleNotification compares it with each finished
        /// job so that it acts only on its own export.
        /// </summary>
        private string m_jobId;
        /// <summary>
        /// Set by GetFile and read by the four Export* methods, so GetFile must run first. After a
        /// successful send, the file at this path is deleted.
        /// </summary>
        private string m_filePath;
        private ExportSchedule m_exportSchedule;
        /// <summary>
        /// Staging folder for generated files before they are copied, uploaded or mailed.
        /// </summary>
        private string m_folderPath;
        /// <summary>
        /// The caller's event, which is set to tell the caller that this run has released the
        /// session or failed.
        /// </summary>
        private AutoResetEvent m_autoEvent;

        /// <summary>
        /// Takes the schedule to run and the caller's event. No export starts until
        /// ExecuteExportSchedule is called.
        /// </summary>
        public ScheduleExecutor(ExportSchedule exportSchedule, AutoResetEvent autoEvent)
        {
            // Built by plain concatenation, so the result depends on AppPath ending in a
            // separator.
            m_folderPath = ServiceFactory.AppPath + "Temp\\"; ;
            m_autoEvent = new AutoResetEvent(false);
            m_exportSchedule = exportSchedule;
            // This assignment replaces the event created two lines above, so the caller's instance
            // is the one that gets set.
            m_autoEvent = autoEvent;
        }

        /// <summary>
        /// Wraps the same delegate as m_scheduleAlerted, so a handler added through either one
        /// receives the same alerts.
        /// </summary>
        public event Action<KeyValuePair<String, Boolean>> ScheduleAlerted
        {
            add { m_scheduleAlerted += value; }
            remove { m_scheduleAlerted -= value; }
        }

        /// <summary>
        /// Starts the export and returns without waiting for it; the rest of the run continues in
        /// HandleNotification when the job finishes. Any exception is logged, a failure alert is
        /// raised and the caller's event is set.
        /// </summary>
        public void ExecuteExportSchedule()
        {
            try
            {
                // Takes the last path segment and keeps the text before the first dot, e.g.
                // "C:\Books\North.QBW" gives "North"; "North.2.QBW" also gives "North".
                string companyName = m_exportSchedule.CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                string message = string.Format("{0} - {1} Exporter; Generating In Progress...", companyName, m_exportSchedule.EntityName);

                // The only alert sent with true; every later alert in the run passes false.
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(message, true));

                // Makes sure the staging folder exists before GetFile writes into it.
                DirectoryInfo folderInfo = new DirectoryInfo(m_folderPath);
                if (!folderInfo.Exists)
                    Directory.CreateDirectory(m_folderPath);

                DateTime dateFrom, dateTo;
                // For "Custom" and "Specific" the stored From/To dates are used as they are. Any
                // other duration takes its start date from ESConstants.GetDateFrom and ends today
                // at midnight, since DateTime.Today carries no time.
                if (m_exportSchedule.Duration == "Custom" || m_exportSchedule.Duration == "Specific")
                {
                    dateFrom = m_exportSchedule.DateFrom;
                    dateTo = m_exportSchedule.DateTo;
                }
                else
                {
                    dateFrom = ESConstants.GetDateFrom(m_exportSchedule.Duration);
                    dateTo = DateTime.Today;
                }

                EntityType entity = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);

                // The schedule's filter entities are copied into a new ObservableCollection, so
                // the query filter does not hold the schedule's own collection.
                QBQueryFilter filter = ESConstants.GetQBQueryFilter(entity, dateFrom, dateTo, m_exportSchedule.DateType,
                            new ObservableCollection<FilterEntity>(
                            from fe in m_exportSchedule.FilterEntityCollection
                            select fe), false);


                // Stops early if no session can be opened. In that case the caller's event is set
                // here, because no job was started and HandleNotification will never run for this
                // run.
                if (!IsQBConnected())
                {
                    AddLog(false, false, null, "Unable to open QuickBooks. Please confirm Quickbooks is running.");
                    m_autoEvent.Set();
                    message = string.Format("{0} - {1} Exporter; Failed. Stopped manually.", companyName, m_exportSchedule.EntityName);
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                    return;
                }

                // Even with a live session, the export runs only when the open company file
                // matches the schedule's path exactly. Otherwise it would read data from a
                // different company.
                if (!QBService.QBSessionManager.ConnectedCompanyFile().Equals(m_exportSchedule.CompanyFilePath))
                {
                    AddLog(false, false, null, Constants.ERR001);
                    m_autoEvent.Set();
                    message = string.Format("{0} - {1} Exporter; Failed. Stopped manually.", companyName, m_exportSchedule.EntityName);
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                    return;
                }

                // The job id must be stored before subscribing, because HandleNotification
                // compares every finished job against m_jobId.
                m_jobId = Exporter.BulkExport(entity, filter, m_exportSchedule.ExportSettings);
                // The handler is attached before Poll starts, so a notification raised by polling
                // finds it in place.
                PollingService.Instance.Subscribers += new EventHandler<JobEventArgs>(HandleNotification);
                PollingService.Instance.Poll(m_jobId, JobType.EXPORT);
            }
            catch (Exception r)
            {
                // Setting the event here releases the caller for any failure before polling
                // begins. The exception text becomes the alert.
                LOG.Error(r);
                m_autoEvent.Set();
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(r.Message, false));
            }
        }
        /// <summary>
        /// Returns true only when a session is reported open, or is opened now, and company details
        /// can be fetched. Any exception is swallowed and gives false.
        /// </summary>
        private static bool IsQBConnected()
        {
            bool mIsQBConnected = false;
            try
            {
                string status = "New";
                // With no connected file reported, any stale connection is closed before a new one
                // is opened. An existing connection is taken as OK without reopening it.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBService.QBSessionManager.CloseQBConnection();
                    status = QBService.QBSessionManager.OpenQBConnection();
                }
                else
                    status = Constants.RESULT_OK;

                if (status == Constants.RESULT_OK)
                {
                    // A non-null company record is the final proof that the session works; a null
                    // record leaves the result false.
                    QBCompany mCurrentCompany = QBService.QBCompanyService.FetchCompanyDetails();
                    if (mCurrentCompany != null)
                        mIsQBConnected = true;
                    else
                        mIsQBConnected = false;
                }
            }
            catch (Exception)
            {
            }
            return mIsQBConnected;
        }

        /// <summary>
        /// Function to handle notification
        /// </summary>
        /// <param name="sender">The notification instance</param>
        /// <param name="e">Contains the information about notification</param>
        private void HandleNotification(object sender, JobEventArgs e)
        {
            // Statuses other than FINISHED are ignored, so the handler stays subscribed and the
            // caller's event stays unset until a finished notification arrives.
            if (e.Status == Constants.FINISHED)
            {
                var released = false;
                try
                {
                    Job job = e.Job;

                    // Unsubscribes after the job id check, so a finished notification for another
                    // job leaves this handler attached until this job's result arrives.
                    if (m_jobId != job.JobId)
                        return;
                    // A new delegate for the same instance and method compares equal to the one
                    // added, so this removes the original subscription.
                    PollingService.Instance.Subscribers -= new EventHandler<JobEventArgs>(HandleNotification);

                    // Unlicensed use keeps only the first 50 results, e.g. 120 fetched rows give a
                    // 50-row file. A licensed run keeps them all.
                    List<PRIVERIOEntity> entities = ServiceFactory.LicenseService.GetSubscriptionInfo().Status == LicenseStatus.Licensed ?
                                        Exporter.FetchResults(job.JobId) :
                                        Exporter.FetchResults(job.JobId).Take(50).ToList();
                    // The session is closed and the caller released before file writing and
                    // upload, which can be slow and do not need the job service.
                    QBService.QBSessionManager.CloseQBConnection();

                    m_autoEvent.Set();
                    // Records that Set has run, so the catch below does not set the event a second
                    // time.
                    released = true;

                    var category = false;
                    // An empty result produces a "No data found." log and alert instead of a file.
                    if (entities.Count > 0)
                    {
                        if (GetFile(entities))
                        {
                            // Send mode chosen by ExportMode. A mode that matches none of the four
                            // constants leaves category false, so no completion alert and no log
                            // entry are written.
                            if (m_exportSchedule.ExportMode == Constants.LOCAL)
                                category = ExportToLocal();
                            else if (m_exportSchedule.ExportMode == Constants.FTP)
                                category = ExportToFTP();
                            else if (m_exportSchedule.ExportMode == Constants.SERVER)
                                category = ExportToSFTP();
                            else if (m_exportSchedule.ExportMode == Constants.EMAIL)
                                category = ExportToEmail();
                        }
                        else
                        {
                            AddLog(false, false, null, "Unable to generate export file.");
                            if (m_scheduleAlerted != null)
                                m_scheduleAlerted(new KeyValuePair<string, bool>("Unable to generate export file.", false));
                        }
                    }
                    else
                    {
                        AddLog(false, false, null, "No data found.");
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>("No data found.", false));
                    }

                    // The "Completed" alert goes out only when the send method returned true.
                    // Failures have already raised their own alerts.
                    if (category)
                    {
                        string companyName = m_exportSchedule.CompanyFilePath.Split(Path.DirectorySeparatorChar).Last().Split('.')[0];
                        string message = string.Format("{0} - {1} Exporter; Completed.", companyName, m_exportSchedule.EntityName);
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                    }
                }
                catch (Exception r)
                {
                    LOG.Error(r);
                    // Sets the event only if the failure came before the release above. Either
                    // way, the caller is released exactly once.
                    if (!released)
                        m_autoEvent.Set();
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(r.Message, false));
                    AddLog(false, false, null, r.Message);
                }
            }
        }

        /// <summary>
        /// Uploads the staged file by SFTP to the ExportTo path using stored settings. If no
        /// settings are stored, it returns false with no log or alert.
        /// </summary>
        private bool ExportToSFTP()
        {
            var result = false;
            try
            {
                SFTPSetting sftpSetting = ExternalStoreSettingsManager.GetSFTPSetting();
                if (sftpSetting != null)
                {
                    // int.Parse throws on an empty or non-numeric port; the catch turns that into
                    // a failure log and alert.
                    SFtpClient client = new SFtpClient(sftpSetting.Host, int.Parse(sftpSetting.Port), sftpSetting.Username, sftpSetting.Password, sftpSetting.PrivateKeyFilePath);
                    client.UploadFile(m_filePath, m_exportSchedule.ExportTo);

                    AddLog(true, false, m_filePath);
                    result = true;

                    // The staged file is removed only after the upload and the success log.
                    File.Delete(m_filePath);
                }
            }
            catch (Exception r)
            {
                LOG.Error(r);
                AddLog(false, false, null, "Failed to write in Sever.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Failed to write in Sever.", false));
            }
            return result;
        }

        /// <summary>
        /// Same flow as ExportToSFTP, but over FTP and without a private key. ExportTo is the
        /// remote target.
        /// </summary>
        private bool ExportToFTP()
        {
            var result = false;
            try
            {
                FTPSetting ftpSetting = ExternalStoreSettingsManager.GetFTPSetting();
                if (ftpSetting != null)
                {
                    FtpClient client = new FtpClient(ftpSetting.Host, int.Parse(ftpSetting.Port), ftpSetting.Username, ftpSetting.Password);
                    client.UploadFile(m_filePath, m_exportSchedule.ExportTo);

                    AddLog(true, false, m_filePath);
                    result = true;

                    File.Delete(m_filePath);
                }
            }
            catch (Exception r)
            {
                LOG.Error(r);
                AddLog(false, false, null, "Failed to write in Sever.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Failed to write in Sever.", false));
            }
            return result;
        }

        /// <summary>
        /// Mails the staged file as an attachment. If no email settings are stored, it returns
        /// false with no log or alert. Failures report the exception message itself.
        /// </summary>
        private bool ExportToEmail()
        {
            var result = false;
            try
            {
                EmailSetting emailSetting = ExternalStoreSettingsManager.GetEmailSetting();
                if (emailSetting != null)
                {
                    EmailClient client = new EmailClient(emailSetting.SMTPServer, int.Parse(emailSetting.SMTPPort), emailSetting.Username, emailSetting.Password);
                    client.Ssl = emailSetting.SSL;
                    // Sender is the SMTP username and recipient is ExportTo. The subject is the
                    // report name followed by " - Data Import Export", e.g. "Sales - Data Import
                    // Export". The body is empty.
                    client.SendEmail(emailSetting.Username, m_exportSchedule.ExportTo, string.Format("{0} - Data Import Export", m_exportSchedule.ReportName), string.Empty, new List<string> { m_filePath });

                    AddLog(true, false, m_filePath);
                    result = true;

                    File.Delete(m_filePath);
                }
            }
            catch (Exception r)
            {
                LOG.Error(r);
                AddLog(false, false, null, r.Message);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(r.Message, false));
            }
            return result;
        }

        /// <summary>
        /// Copies the staged file into the ExportTo folder, creating the folder if needed. The
        /// success log records the destination path with isLocal set to true.
        /// </summary>
        private bool ExportToLocal()
        {
            var result = false;
            try
            {
                string pathResult = m_exportSchedule.ExportTo;

                DirectoryInfo folder = new DirectoryInfo(pathResult);
                if (!folder.Exists)
                    Directory.CreateDirectory(pathResult);

                FileInfo fileInfo = new FileInfo(m_filePath);
                // Keeps the staged file's name, e.g. "Invoice_03-01-2024 02-05-09.csv" ends up in
                // the ExportTo folder.
                string filePath = folder.FullName + "\\" + fileInfo.Name;
                // Overwrite is on, so an existing file with the same name in the target folder is
                // replaced.
                File.Copy(m_filePath, filePath, true);

                AddLog(true, true, filePath);
                result = true;

                File.Delete(m_filePath);
            }
            catch (Exception r)
            {
                LOG.Error(r);
                AddLog(false, false, null, "Failed to write in drive.");
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>("Failed to write in drive.", false));
            }
            return result;
        }

        /// <summary>
        /// Writes the fetched rows to m_filePath and returns whether the file exporter succeeded.
        /// An entity type missing from the switch leaves the result false, which leads to the
        /// "Unable to generate export file." path.
        /// </summary>
        private bool GetFile(List<PRIVERIOEntity> entities)
        {
            var rowNumber = 1;
            // Numbers the rows 1, 2, 3… as strings in list order. This changes the fetched
            // entities themselves.
            entities.ForEach(x => { x.RowNumber = (rowNumber++).ToString(); });

            bool isSucess = false;
            // The timestamp uses a 12-hour clock with no AM/PM, e.g. 14:05:09 on 3 Jan 2024 gives
            // "Invoice_03-01-2024 02-05-09"; runs twelve hours apart on the same day give the same
            // name. Any format other than "CSV" gets the "xlsx" extension.
            m_filePath = string.Format("{0}{1}_{2:dd-MM-yyyy hh-mm-ss}.{3}", m_folderPath, m_exportSchedule.EntityName, DateTime.Now, m_exportSchedule.FileFormat == "CSV" ? "csv" : "xlsx");

            EntityType entity = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);

            // Only the exact string "CSV" selects the CSV writer; any other FileFormat goes to the
            // Excel writer.
            if (m_exportSchedule.FileFormat == "CSV")
            {
                // Maps each EntityType to the entity class the writer uses for its columns. Some
                // names differ, e.g. Charge uses StatementChargeEntity and TransferInventory uses
                // InventoryTransferEntity.
                switch (entity)
                {
                    case EntityType.Invoice:
                        isSucess = GetCSVFile<InvoiceEntity>(entities);
                        break;
                    case EntityType.Bill:
                        isSucess = GetCSVFile<BillEntity>(entities);
                        break;
                    case EntityType.SalesReceipt:
                        isSucess = GetCSVFile<SalesReceiptEntity>(entities);
                        break;
                    case EntityType.ReceivePayment:
                        isSucess = GetCSVFile<ReceivePaymentEntity>(entities);
                        break;
                    case EntityType.Deposit:
                        isSucess = GetCSVFile<DepositEntity>(entities);
                        break;
                    case EntityType.JournalEntry:
                        isSucess = GetCSVFile<JournalEntryEntity>(entities);
                        break;
                    case EntityType.Check:
                        isSucess = GetCSVFile<CheckEntity>(entities);
                        break;
                    case EntityType.Charge:
                        isSucess = GetCSVFile<StatementChargeEntity>(entities);
                        break;
                    case EntityType.BillPayment:
                        isSucess = GetCSVFile<BillPaymentEntity>(entities);
                        break;
                    case EntityType.CreditCardCharge:
                        isSucess = GetCSVFile<CreditCardChargeEntity>(entities);
                        break;
                    case EntityType.CreditCardCredit:
                        isSucess = GetCSVFile<CreditCardCreditEntity>(entities);
                        break;
                    case EntityType.CreditMemo:
                        isSucess = GetCSVFile<CreditMemoEntity>(entities);
                        break;
                    case EntityType.Estimate:
                        isSucess = GetCSVFile<EstimateEntity>(entities);
                        break;
                    case EntityType.PurchaseOrder:
                        isSucess = GetCSVFile<PurchaseOrderEntity>(entities);
                        break;
                    case EntityType.SalesOrder:
                        isSucess = GetCSVFile<SalesOrderEntity>(entities);
                        break;
                    case EntityType.VendorCredit:
                        isSucess = GetCSVFile<VendorCreditEntity>(entities);
                        break;
                    case EntityType.TimeTracking:
                        isSucess = GetCSVFile<TimeTrackingEntity>(entities);
                        break;
                    case EntityType.BankStatement:
                        isSucess = GetCSVFile<BankStatementEntity>(entities);
                        break;
                    case EntityType.CreditCardStatement:
                        isSucess = GetCSVFile<CreditCardStatementEntity>(entities);
                        break;
                    case EntityType.InventoryAdjustment:
                        isSucess = GetCSVFile<InventoryAdjustmentEntity>(entities);
                        break;
                    case EntityType.TransferInventory:
                        isSucess = GetCSVFile<InventoryTransferEntity>(entities);
                        break;
                    case EntityType.ItemReceipt:
                        isSucess = GetCSVFile<ItemReceiptEntity>(entities);
                        break;
                    case EntityType.Transfer:
                        isSucess = GetCSVFile<TransferEntity>(entities);
                        break;
                    case EntityType.VehicleMileage:
                        isSucess = GetCSVFile<VehicleMilegeEntity>(entities);
                        break;
                    case EntityType.Customer:
                        isSucess = GetCSVFile<CustomerEntity>(entities);
                        break;
                    case EntityType.Item:
                        isSucess = GetCSVFile<ItemEntity>(entities);
                        break;
                    case EntityType.Class:
                        isSucess = GetCSVFile<ClassEntity>(entities);
                        break;
                    case EntityType.Account:
                        isSucess = GetCSVFile<AccountEntity>(entities);
                        break;
                    case EntityType.Employee:
                        isSucess = GetCSVFile<EmployeeEntity>(entities);
                        break;
                    case EntityType.Vendor:
                        isSucess = GetCSVFile<VendorEntity>(entities);
                        break;
                    case EntityType.ItemInventoryAssembly:
                        isSucess = GetCSVFile<ItemAssemblyEntity>(entities);
                        break;
                    case EntityType.ItemDiscount:
                        isSucess = GetCSVFile<ItemDiscountEntity>(entities);
                        break;
                    case EntityType.ItemGroup:
                        isSucess = GetCSVFile<ItemGroupEntity>(entities);
                        break;
                    case EntityType.ItemFixedAsset:
                        isSucess = GetCSVFile<ItemFixedAssetEntity>(entities);
                        break;
                    case EntityType.ItemSalesTax:
                        isSucess = GetCSVFile<ItemSalesTaxEntity>(entities);
                        break;
                    case EntityType.ItemSalesTaxGroup:
                        isSucess = GetCSVFile<ItemSalesTaxGroupEntity>(entities);
                        break;
                    case EntityType.OtherName:
                        isSucess = GetCSVFile<OtherNameEntity>(entities);
                        break;
                    case EntityType.ItemPayment:
                        isSucess = GetCSVFile<ItemPaymentEntity>(entities);
                        break;
                    case EntityType.PriceLevel:
                        isSucess = GetCSVFile<PriceLevelEntity>(entities);
                        break;
                    case EntityType.TestContext:
                        isSucess = GetCSVFile<TestContextEntity>(entities);
                        break;
                    case EntityType.TrialBalance:
                        isSucess = GetCSVFile<TrialBalanceEntity>(entities);
                        break;
                    case EntityType.BuildAssembly:
                        isSucess = GetCSVFile<BuildAssemblyEntity>(entities);
                        break;
                    case EntityType.InventorySite:
                        isSucess = GetCSVFile<InventorySiteEntity>(entities);
                        break;
                    case EntityType.ItemSites:
                        isSucess = GetCSVFile<ItemSitesEntity>(entities);
                        break;
                }
            }
            else
            {
                // Lists the same type pairs as the CSV switch; a type added to one switch must be
                // added to the other, or that format returns false.
                switch (entity)
                {
                    case EntityType.Invoice:
                        isSucess = GetExcelFile<InvoiceEntity>(entities);
                        break;
                    case EntityType.Bill:
                        isSucess = GetExcelFile<BillEntity>(entities);
                        break;
                    case EntityType.SalesReceipt:
                        isSucess = GetExcelFile<SalesReceiptEntity>(entities);
                        break;
                    case EntityType.ReceivePayment:
                        isSucess = GetExcelFile<ReceivePaymentEntity>(entities);
                        break;
                    case EntityType.Deposit:
                        isSucess = GetExcelFile<DepositEntity>(entities);
                        break;
                    case EntityType.JournalEntry:
                        isSucess = GetExcelFile<JournalEntryEntity>(entities);
                        break;
                    case EntityType.Check:
                        isSucess = GetExcelFile<CheckEntity>(entities);
                        break;
                    case EntityType.Charge:
                        isSucess = GetExcelFile<StatementChargeEntity>(entities);
                        break;
                    case EntityType.BillPayment:
                        isSucess = GetExcelFile<BillPaymentEntity>(entities);
                        break;
                    case EntityType.CreditCardCharge:
                        isSucess = GetExcelFile<CreditCardChargeEntity>(entities);
                        break;
                    case EntityType.CreditCardCredit:
                        isSucess = GetExcelFile<CreditCardCreditEntity>(entities);
                        break;
                    case EntityType.CreditMemo:
                        isSucess = GetExcelFile<CreditMemoEntity>(entities);
                        break;
                    case EntityType.Estimate:
                        isSucess = GetExcelFile<EstimateEntity>(entities);
                        break;
                    case EntityType.PurchaseOrder:
                        isSucess = GetExcelFile<PurchaseOrderEntity>(entities);
                        break;
                    case EntityType.SalesOrder:
                        isSucess = GetExcelFile<SalesOrderEntity>(entities);
                        break;
                    case EntityType.VendorCredit:
                        isSucess = GetExcelFile<VendorCreditEntity>(entities);
                        break;
                    case EntityType.TimeTracking:
                        isSucess = GetExcelFile<TimeTrackingEntity>(entities);
                        break;
                    case EntityType.BankStatement:
                        isSucess = GetExcelFile<BankStatementEntity>(entities);
                        break;
                    case EntityType.CreditCardStatement:
                        isSucess = GetExcelFile<CreditCardStatementEntity>(entities);
                        break;
                    case EntityType.InventoryAdjustment:
                        isSucess = GetExcelFile<InventoryAdjustmentEntity>(entities);
                        break;
                    case EntityType.TransferInventory:
                        isSucess = GetExcelFile<InventoryTransferEntity>(entities);
                        break;
                    case EntityType.ItemReceipt:
                        isSucess = GetExcelFile<ItemReceiptEntity>(entities);
                        break;
                    case EntityType.Transfer:
                        isSucess = GetExcelFile<TransferEntity>(entities);
                        break;
                    case EntityType.VehicleMileage:
                        isSucess = GetExcelFile<VehicleMilegeEntity>(entities);
                        break;
                    case EntityType.Customer:
                        isSucess = GetExcelFile<CustomerEntity>(entities);
                        break;
                    case EntityType.Item:
                        isSucess = GetExcelFile<ItemEntity>(entities);
                        break;
                    case EntityType.Class:
                        isSucess = GetExcelFile<ClassEntity>(entities);
                        break;
                    case EntityType.Account:
                        isSucess = GetExcelFile<AccountEntity>(entities);
                        break;
                    case EntityType.Employee:
                        isSucess = GetExcelFile<EmployeeEntity>(entities);
                        break;
                    case EntityType.Vendor:
                        isSucess = GetExcelFile<VendorEntity>(entities);
                        break;
                    case EntityType.ItemInventoryAssembly:
                        isSucess = GetExcelFile<ItemAssemblyEntity>(entities);
                        break;
                    case EntityType.ItemDiscount:
                        isSucess = GetExcelFile<ItemDiscountEntity>(entities);
                        break;
                    case EntityType.ItemGroup:
                        isSucess = GetExcelFile<ItemGroupEntity>(entities);
                        break;
                    case EntityType.ItemFixedAsset:
                        isSucess = GetExcelFile<ItemFixedAssetEntity>(entities);
                        break;
                    case EntityType.ItemSalesTax:
                        isSucess = GetExcelFile<ItemSalesTaxEntity>(entities);
                        break;
                    case EntityType.ItemSalesTaxGroup:
                        isSucess = GetExcelFile<ItemSalesTaxGroupEntity>(entities);
                        break;
                    case EntityType.OtherName:
                        isSucess = GetExcelFile<OtherNameEntity>(entities);
                        break;
                    case EntityType.ItemPayment:
                        isSucess = GetExcelFile<ItemPaymentEntity>(entities);
                        break;
                    case EntityType.PriceLevel:
                        isSucess = GetExcelFile<PriceLevelEntity>(entities);
                        break;
                    case EntityType.TestContext:
                        isSucess = GetExcelFile<TestContextEntity>(entities);
                        break;
                    case EntityType.TrialBalance:
                        isSucess = GetExcelFile<TrialBalanceEntity>(entities);
                        break;
                    case EntityType.BuildAssembly:
                        isSucess = GetExcelFile<BuildAssemblyEntity>(entities);
                        break;
                    case EntityType.InventorySite:
                        isSucess = GetExcelFile<InventorySiteEntity>(entities);
                        break;
                    case EntityType.ItemSites:
                        isSucess = GetExcelFile<ItemSitesEntity>(entities);
                        break;
                }
            }

            // Still false when no case matched.
            return isSucess;
        }

        /// <summary>
        /// Writes the rows as CSV to m_filePath, using the mapping chosen for this schedule.
        /// </summary>
        private bool GetCSVFile<T>(List<PRIVERIOEntity> entities) where T : PRIVERIOEntity
        {
            MappingConfig mappingConfig = GetMappingConfig();
            return FileExporter.ExportToCSVFile<T>(entities, mappingConfig, m_filePath, true, null);
        }

        /// <summary>
        /// Writes the rows as an Excel file to m_filePath, passing the schedule's report name to
        /// the exporter.
        /// </summary>
        private bool GetExcelFile<T>(List<PRIVERIOEntity> entities) where T : PRIVERIOEntity
        {
            MappingConfig mappingConfig = GetMappingConfig();
            return FileExporter.ExportToExcelFile<T>(entities, mappingConfig, m_filePath, m_exportSchedule.ReportName);
        }

        /// <summary>
        /// Picks the column mapping for the schedule's entity. It loads the named template, or
        /// falls back to the default mapping for the session's country.
        /// </summary>
        private MappingConfig GetMappingConfig()
        {
            EntityType entity = ESConstants.ConvertToEntity(m_exportSchedule.EntityName);
            // The "as" cast yields null when the stored file is missing or is not a MappingConfig,
            // so that case falls through to the check below.
            MappingConfig mapping = m_exportSchedule.Template == "Default"
                ? GetDefaultMappingWithCustomFiels(QBService.QBSessionManager.Country, entity).FirstOrDefault()
                : ServiceFactory.FilePersistenceService.GetFile(ESConstants.GROUP_EXPORT_TEMPLATE, m_exportSchedule.Template, typeof(MappingConfig)) as MappingConfig;
            // A missing or unreadable template falls back to the default mapping. With "Default"
            // and no result, the default lookup simply runs a second time.
            if (mapping == null)
            {
                mapping = GetDefaultMappingWithCustomFiels(QBService.QBSessionManager.Country, entity).FirstOrDefault();
            }
            return mapping;
        }

        /// <summary>
        /// Builds the default mappings for a country and entity, adding the company's custom fields
        /// when a session is available.
        /// </summary>
        private List<MappingConfig> GetDefaultMappingWithCustomFiels(String country, EntityType type)
        {
            List<string> customFieldsList = null;
            try
            {
                // IsQBConnected opens a session when none is reported. This runs after
                // HandleNotification has already closed the session.
                if (IsQBConnected())
                {
                    customFieldsList = QBService.QBCompanyService.FetchCompanyCustomFieldsList(type);
                }
            }
            catch (Exception r)
            {
                LOG.Error(r);
            }
            // If the session check fails or throws, customFieldsList is still null and is passed
            // as null.
            return MappingFactory.GetDefaultMapping(country, type, customFieldsList);
        }

        /// <summary>
        /// Appends one outcome entry to the schedule's log, keeps at most ten entries, and saves
        /// the schedule on every call.
        /// </summary>
        private void AddLog(bool isExported, bool isLocal, string filePath, string message = null)
        {
            if (m_exportSchedule.Logs == null)
            {
                m_exportSchedule.Logs = new List<Log>();
            }
            else if (m_exportSchedule.Logs.Count >= 10)
            {
                // Trims the oldest entries so that ten remain after the add, e.g. 12 entries lose
                // 3, leaving 9, and the new entry makes 10.
                m_exportSchedule.Logs.RemoveRange(0, m_exportSchedule.Logs.Count - 9);
            }

            Log logs = new Log();
            logs.Date = DateTime.Now;
            logs.IsLocal = isLocal;
            // isExported alone decides the status; the message goes to Notes.
            logs.Status = isExported ? ExportStatus.Exported : ExportStatus.Failed;
            logs.FilePath = filePath;
            logs.Notes = message;
            m_exportSchedule.Logs.Add(logs);
            // Persists the whole schedule, so every log entry also writes the schedule's other
            // fields.
            ExportScheduleManager.Instance.Update(m_exportSchedule);
        }
    }
}
