/*
 * Runs one pass of a scheduled folder import. ExecuteImportSchedule first calls ValidateSchedule,
 * which checks that the folder exists, that it holds allowed files, and that a QB session is open
 * on the schedule's company file. It then walks the eligible files, moving earlier successful
 * duplicates aside through SkipFile, until it reaches one file to import with ProgressFile, and
 * stops there. ProgressFile parses the first sheet, checks the mapped columns, and hands the
 * entities to Import. It waits on m_processFileAutoEvent, then moves the file into a success or
 * error subfolder and writes a result CSV. Outcomes go to the ScheduleAlerted event and to the
 * schedule's Logs, which AddLog trims and persists.
 */
using ExportService.Manager;
using ImportService;
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Parser;
using DalteRen.ImportService.Manager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Dalteren.ExternalStore.Executor
{
    /// <summary>
    /// Executes a single ImportSchedule against the QB session. The caller supplies an
    /// AutoResetEvent and waits on it until this executor sets it at the end of a pass.
    /// </summary>
    public class ImportScheduleExecutor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduleExecutor));
       
        /// <summary>
        /// Holds the subscribed handlers; the ScheduleAlerted accessors below add to and remove
        /// from this same delegate. The string is the message to show. The bool is true only for
        /// the start message in ValidateSchedule and false for every other alert.
        /// </summary>
        public event Action<KeyValuePair<string, bool>> m_scheduleAlerted;

        public event Action<KeyValuePair<string, bool>> ScheduleAlerted
        {
            add { m_scheduleAlerted += value; }
            remove { m_scheduleAlerted -= value; }
        }

        private string m_jobId;
        private string m_filePath;
        private ImportSchedule m_importSchedule;
        private string m_folderPath;
        /// <summary>
        /// Event owned by the caller; it is replaced by the constructor argument and set once per
        /// pass, on both success and failure paths.
        /// </summary>
        private AutoResetEvent m_autoEvent;
        /// <summary>
        /// Handed to Import and waited on in ProgressFile, so the import of one file finishes
        /// before its result is moved.
        /// </summary>
        private AutoResetEvent m_processFileAutoEvent;

        private ImportSetting m_importSetting;
        private bool m_debugEnabled;
        /// <summary>
        /// Compared against Path.GetExtension after ToLowerInvariant, so "Data.CSV" is accepted the
        /// same as "data.csv".
        /// </summary>
        private List<string> m_allowedFileTypes = new List<string>() { ".xlsx", ".xls", ".csv", ".qbo", ".ofx" };

        public ImportScheduleExecutor(ImportSchedule importSchedule, bool debugEnabled, AutoResetEvent autoEvent)
        {
            m_folderPath = ServiceFactory.AppPath + Properties.Resources.ERROR_FOLDER_NAME;
            m_autoEvent = new AutoResetEvent(false);
            m_processFileAutoEvent = new AutoResetEvent(false);

            m_importSchedule = importSchedule;
            m_debugEnabled = debugEnabled;
            m_autoEvent = autoEvent;
            // Read once per executor and reused for header parsing, entity parsing and SendtoQB.
            m_importSetting = ImportConstantHelper.GetUserImportSetting();
        }

        /// <summary>
        /// Entry point for one scheduled run. At most one file is imported per call; other files
        /// are skipped as duplicates or left for a later run. Any exception is logged, alerted and
        /// releases m_autoEvent so the caller is not left waiting.
        /// </summary>
        public void ExecuteImportSchedule()
        {
            try
            {
                if (!ValidateSchedule())
                    return;

                // Re-lists the folder with the same two filters ValidateSchedule used; files whose
                // names start with the LISTENER_FOLDER_NAME resource are excluded.
                var directory = new DirectoryInfo(m_importSchedule.Folder);
                var files = directory.GetFiles()
                    .Where(x => !x.Name.StartsWith(Properties.Resources.LISTENER_FOLDER_NAME))
                    .Where(x => m_allowedFileTypes.Contains(Path.GetExtension(x.FullName).ToLowerInvariant()))
                    .ToArray();

                List<string> processedFilesName = new List<string>();
                // Collects distinct FileName values of earlier Success log entries. Matching is by
                // file name only, so a new file named like an earlier success counts as a
                // duplicate whatever its content.
                if (m_importSchedule.Logs != null && m_importSchedule.Logs.Count > 0)
                    processedFilesName = m_importSchedule.Logs.Where(x => (!String.IsNullOrEmpty(x.FileName) && (x.Status == ImportStatus.Success))).Select(x => x.FileName).Distinct().ToList();

                // Probed once before the loop. If the folder is not writable, the first file
                // produces an access alert and a log entry, and the loop stops without moving
                // anything.
                bool checkFolderPermission = !IsDirectoryWritable(m_importSchedule.Folder);

                //Take first file and start progression else invoke notification
                foreach (var file in files)
                {
                    if (checkFolderPermission)
                    {
                        string message = string.Format(Properties.Resources.MESSAGE_FOLDER_ACCESS, file.FullName);
                        AddLog(false, string.Empty, message);
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                        break;
                    }

                    // With ProcessDublicateFiles off, duplicates are moved away and the loop
                    // continues. For example, with a.csv (imported before), b.csv and c.csv, a.csv
                    // is skipped, b.csv is imported and c.csv stays for the next run.
                    if (!m_importSchedule.ProcessDublicateFiles && processedFilesName.Contains(file.Name))
                        SkipFile(file);
                    else
                    {
                        ProgressFile(file);
                        break;
                    }
                }
                // Released before the completion alert, so the caller can proceed even while
                // handlers run.
                m_autoEvent.Set();
                var completeMessage = string.Format(Properties.Resources.MESSAGE_SCHEDULE_COMPLETED, m_importSchedule.QuickbookAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(completeMessage, false));
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                AddLog(false, string.Empty, ex.Message);
                m_autoEvent.Set();
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(ex.Message, false));
            }
        }

        /// <summary>
        /// Tests write access by creating a randomly named file with a 1-byte buffer and
        /// DeleteOnClose, so no file remains afterwards. Any exception, not only access denial,
        /// yields false.
        /// </summary>
        private bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                using (FileStream fs = File.Create(
                    Path.Combine(dirPath,
                    Path.GetRandomFileName()),
                    1,
                    FileOptions.DeleteOnClose)
                    )
                { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the start alert, then checks in order: folder exists, allowed files present, QB
        /// login, correct company file. Each failure sets m_autoEvent, alerts and returns false. On
        /// success m_autoEvent is left unset for ExecuteImportSchedule to set.
        /// </summary>
        private bool ValidateSchedule()
        {
            var qbAccount = m_importSchedule.QuickbookAccount;
            var message = string.Format(Properties.Resources.MESSAGE_SCHEDULE_START, m_importSchedule.QuickbookAccount, m_importSchedule.EntityName);

            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(message, true));

            if (!new DirectoryInfo(m_importSchedule.Folder).Exists)
            {
                AddLog(false, string.Empty, Properties.Resources.MESSAGE_IMPORT_FOLDER_NOT_EXIST);
                m_autoEvent.Set();
                message = string.Format(Properties.Resources.MESSAGE_IMPORT_FOLDER_NOT_EXIST_WITH_FOLDERNAME, m_importSchedule.Folder);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                return false;
            }

            var files = new DirectoryInfo(m_importSchedule.Folder).GetFiles()
                .Where(x => !x.Name.StartsWith(Properties.Resources.LISTENER_FOLDER_NAME))
                .Where(x => m_allowedFileTypes.Contains(Path.GetExtension(x.FullName).ToLowerInvariant()))
                .ToArray();

            // An empty folder is only alerted, not written to Logs, so idle runs do not fill the
            // log.
            if (files.Length == 0)
            {
                m_autoEvent.Set();
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(Properties.Resources.MESSAGE_IMPORT_FOLDER_NO_FILES, false));
                return false;
            }


            bool isLogin = false;
            try
            {
                string conRes = Properties.Resources.MESSAGE_ERROR;
                // An existing company-file connection is reused; otherwise any stale connection is
                // closed before reopening.
                if (QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBSessionManager.CloseQBConnection();
                    conRes = QBSessionManager.OpenQBConnection();
                }
                else
                    conRes = Constants.QB_SESSION_OPEN;

                // Login counts as successful only when the session reports open and company
                // details can be fetched. Exceptions in this block are swallowed and fall through
                // as a failed login.
                if (conRes == Constants.QB_SESSION_OPEN)
                {
                    var comapnyDetail = QBCompanyService.FetchCompanyDetails();
                    isLogin = (comapnyDetail != null);
                }
            }
            catch (Exception) { }


            if (!isLogin)
            {
                AddLog(false, string.Empty, Properties.Resources.MESSAGE_QUICKBOOKSERVER_NOT_STARTED);
                m_autoEvent.Set();
                message = string.Format(Properties.Resources.MESSAGE_ERROR_CONNECTING_QUICKBOOK, qbAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                return false;
            }

            // Plain string Equals, so the connected path must match the schedule's CompanyFilePath
            // exactly, including letter case.
            if (!QBSessionManager.ConnectedCompanyFile().Equals(m_importSchedule.CompanyFilePath))
            {
                AddLog(false, string.Empty, Properties.Resources.MESSAGE_ACTIVE_QUICKBOOK_ACCOUNT_WRONG);
                m_autoEvent.Set();
                message = string.Format(Properties.Resources.MESSAGE_ERROR_SWITCHING_QUICKBOOK, qbAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Imports one file. Parse failures and exceptions go through ProcessError, which moves the
        /// file to the error folder. A terminated QB connection leaves the file in place so it is
        /// tried again.
        /// </summary>
        private void ProgressFile(FileInfo file)
        {
            Import import = null;
            string folderPath, filePath;
            ImportJob importJob = null;
            try
            {
                var path = file.FullName;
                // Only the first sheet of a workbook is imported; later sheets are ignored.
                var firstSheet = GetFirstSheet(path);
                if (firstSheet == null)
                {
                    ProcessError(file, Properties.Resources.MESSAGE_UNABLE_FIND_SHEET);
                    return;
                }

                List<PRIVERIOEntity> entities;
                if (!ValidateFile(file, firstSheet, out entities))
                    return;

                import = new Import(m_importSchedule, m_processFileAutoEvent, firstSheet, path);
                importJob = import.SendtoQB(entities, m_debugEnabled, m_importSetting);
                // WaitOne has no timeout, so this thread waits until Import sets the event.
                m_processFileAutoEvent.WaitOne();
                // After a broken QB connection the file is not moved and no result file is
                // written; the log keeps the job id.
                if (importJob != null && importJob.QuickBooksConnectionTerminated)
                {
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(Properties.Resources.MESSAGE_WARNING_QUICKBOOK_BREAK, false));
                    AddLog(false, path, Properties.Resources.MESSAGE_RESULT_CONFIRMATION_QBTERMINATED, importJob.JobId);
                    return;
                }
                // Any error sends the whole file to the error folder. For example, 9 successes and
                // 1 error route it there, and the log note still reports both counts.
                folderPath = Path.Combine(m_importSchedule.Folder, (import.ErrorCount > 0) ? Properties.Resources.ERROR_FOLDER_NAME : Constants.MESSAGE_SUCCESS);
                filePath = Path.Combine(folderPath, file.Name);
                AddLog(true, filePath, string.Format(Properties.Resources.MESSAGE_SUCCESS_ERROR_COUNT, import.SuccessCount, import.ErrorCount), importJob.JobId);
            }
            catch (Exception ex)
            {
                m_processFileAutoEvent.Set();
                LOG.Error(ex);
                // The exception message becomes the alert and log note, and the file is moved to
                // the error folder.
                ProcessError(file, ex.Message);
                return;
            }

            // Reached only when the try block completed normally; every early return above skips
            // the move and the result file.
            if (!string.IsNullOrEmpty(folderPath) && !string.IsNullOrEmpty(filePath) && import != null)
            {
                MoveFileToResultFolder(file, folderPath, filePath);
                // Result file sits next to the moved file; for "orders.xlsx" it is folderPath, a
                // separator, "orders", then the RESULT_FILE_EXTENSION resource.
                WriteResultFile(import.AllFileData, folderPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file.Name) + Properties.Resources.RESULT_FILE_EXTENSION);
            }
        }

        /// <summary>
        /// Returns false after reporting through ProcessError when headers cannot be read, a
        /// required column is absent, or entities cannot be parsed; entities is null in those
        /// cases.
        /// </summary>
        private bool ValidateFile(FileInfo file, FileData firstSheet, out List<PRIVERIOEntity> entities)
        {
            entities = null;
            var headers = MappingService.GetHeaders(m_importSetting, m_importSchedule.MappingConfig, file.FullName, firstSheet);
            if (headers == null)
            {
                ProcessError(file, Properties.Resources.MESSAGE_PARSE_HEADERS_FAILED);
                return false;
            }

            foreach (var header in m_importSchedule.MappingConfig.Lines)
            {
                // Only mapping lines that are selected, not hidden and have a FileHeader are
                // required in the file.
                if (!header.Selected || header.HideImport || header.FileHeader == null)
                    continue;

                // Header comparison ignores case and strips the SPACE resource text from both
                // sides; a null header cell never matches. The first missing column ends
                // validation.
                if (!headers.Any(x => (x.Data != null) ? (x.Data.ToLower().Replace(Properties.Resources.SPACE, String.Empty)
                    == header.FileHeader.ToLower().Replace(Properties.Resources.SPACE, String.Empty))  : false))
                {
                    ProcessError(file, string.Format(Properties.Resources.MESSAGE_IMPORT_FILE_NOT_CONTAINS_COLUMN, header.FileHeader));
                    return false;
                } 
            }

            entities = MappingService.getEntityList(m_importSetting, m_importSchedule.MappingConfig, file.FullName, firstSheet);
            if (entities == null)
            {
                ProcessError(file, Properties.Resources.MESSAGE_PARSE_ENTITIES_FAILED);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Alerts, logs the error with the destination path, then moves the file into the error
        /// subfolder of the schedule folder.
        /// </summary>
        private void ProcessError(FileInfo file, string errorMessage)
        {
            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(errorMessage, false));
            var resultFolderPath = Path.Combine(m_importSchedule.Folder, Properties.Resources.ERROR_FOLDER_NAME);
            var filePathToMove = Path.Combine(resultFolderPath, file.Name);

            AddLog(false, filePathToMove, errorMessage);
            MoveFileToResultFolder(file, resultFolderPath, filePathToMove);
        }

        /// <summary>
        /// Creates the target folder if needed. A file already at the destination is deleted first
        /// so MoveTo can succeed. Move errors are logged and alerted but not rethrown, so
        /// ProgressFile still writes the result file.
        /// </summary>
        private void MoveFileToResultFolder(FileInfo file, string resultFolderPath, string filePathToMove)
        {
            if (!Directory.Exists(resultFolderPath))
                Directory.CreateDirectory(resultFolderPath);

            try
            {
                if (File.Exists(filePathToMove))
                    File.Delete(filePathToMove);

                file.MoveTo(filePathToMove);
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(ex.Message, false));
            }
        }

        /// <summary>
        /// Enumerates every sheet the parser returns and keeps the first; returns null when the
        /// parser yields none.
        /// </summary>
        private static Dalteren.PRIVERIO.FileData GetFirstSheet(string filePath)
        {
            List<FileData> result = new List<FileData>();
            FileParserRequest request = new FileParserRequest();
            request.Path = filePath;

            var parser = FileParserFactory.GetParser(request);

            foreach (var worksheet in parser.GetSheets(request))
                result.Add(worksheet);

            if (result.Count <= 0)
                return null;
            return result[0];
        }

        /// <summary>
        /// Keeps at most 100 entries. For example, with 100 entries, 100 - 99 = 1 oldest entry is
        /// removed before adding; with 150, 51 are removed, leaving 99 before the add. Each call
        /// persists the whole schedule through ImportScheduleManager.
        /// </summary>
        private void AddLog(bool isImported, string filePathToMove, string message, string jobId = null)
        {
            if (m_importSchedule.Logs == null)
                m_importSchedule.Logs = new List<Log>();
            else if (m_importSchedule.Logs.Count >= 100)
                m_importSchedule.Logs.RemoveRange(0, m_importSchedule.Logs.Count - 99);

            m_importSchedule.Logs.Add(new Log()
            {
                Date = DateTime.Now,
                Status = isImported ? ImportStatus.Success : ImportStatus.Error,
                FilePath = filePathToMove,
                Notes = message,
                JobId = jobId
            });

            ImportScheduleManager.Instance.Update(m_importSchedule);
        }

        /// <summary>
        /// Picks the concrete entity type from the mapping's Entity so the CSV exporter knows which
        /// columns to write. An entity type not listed in the switch writes nothing and returns
        /// false.
        /// </summary>
        private bool WriteResultFile(List<PRIVERIOEntity> entities, string resultFilePath)
        {

            var isSuccess = false;

            switch (m_importSchedule.MappingConfig.Entity)
            {
                case EntityType.Invoice:
                    isSuccess = GetCSVFile<InvoiceEntity>(entities, resultFilePath);
                    break;
                case EntityType.Bill:
                    isSuccess = GetCSVFile<BillEntity>(entities, resultFilePath);
                    break;
                case EntityType.SalesReceipt:
                    isSuccess = GetCSVFile<SalesReceiptEntity>(entities, resultFilePath);
                    break;
                case EntityType.ReceivePayment:
                    isSuccess = GetCSVFile<ReceivePaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.Deposit:
                    isSuccess = GetCSVFile<DepositEntity>(entities, resultFilePath);
                    break;
                case EntityType.JournalEntry:
                    isSuccess = GetCSVFile<JournalEntryEntity>(entities, resultFilePath);
                    break;
                case EntityType.Check:
                    isSuccess = GetCSVFile<CheckEntity>(entities, resultFilePath);
                    break;
                case EntityType.Charge:
                    isSuccess = GetCSVFile<StatementChargeEntity>(entities, resultFilePath);
                    break;
                case EntityType.BillPayment:
                    isSuccess = GetCSVFile<BillPaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardCharge:
                    isSuccess = GetCSVFile<CreditCardChargeEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardCredit:
                    isSuccess = GetCSVFile<CreditCardCreditEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditMemo:
                    isSuccess = GetCSVFile<CreditMemoEntity>(entities, resultFilePath);
                    break;
                case EntityType.Estimate:
                    isSuccess = GetCSVFile<EstimateEntity>(entities, resultFilePath);
                    break;
                case EntityType.PurchaseOrder:
                    isSuccess = GetCSVFile<PurchaseOrderEntity>(entities, resultFilePath);
                    break;
                case EntityType.SalesOrder:
                    isSuccess = GetCSVFile<SalesOrderEntity>(entities, resultFilePath);
                    break;
                case EntityType.VendorCredit:
                    isSuccess = GetCSVFile<VendorCreditEntity>(entities, resultFilePath);
                    break;
                case EntityType.TimeTracking:
                    isSuccess = GetCSVFile<TimeTrackingEntity>(entities, resultFilePath);
                    break;
                case EntityType.BankStatement:
                    isSuccess = GetCSVFile<BankStatementEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardStatement:
                    isSuccess = GetCSVFile<CreditCardStatementEntity>(entities, resultFilePath);
                    break;
                case EntityType.InventoryAdjustment:
                    isSuccess = GetCSVFile<InventoryAdjustmentEntity>(entities, resultFilePath);
                    break;
                case EntityType.TransferInventory:
                    isSuccess = GetCSVFile<InventoryTransferEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemReceipt:
                    isSuccess = GetCSVFile<ItemReceiptEntity>(entities, resultFilePath);
                    break;
                case EntityType.Transfer:
                    isSuccess = GetCSVFile<TransferEntity>(entities, resultFilePath);
                    break;
                case EntityType.VehicleMileage:
                    isSuccess = GetCSVFile<VehicleMilegeEntity>(entities, resultFilePath);
                    break;
                case EntityType.Customer:
                    isSuccess = GetCSVFile<CustomerEntity>(entities, resultFilePath);
                    break;
                case EntityType.Item:
                    isSuccess = GetCSVFile<ItemEntity>(entities, resultFilePath);
                    break;
                case EntityType.Class:
                    isSuccess = GetCSVFile<ClassEntity>(entities, resultFilePath);
                    break;
                case EntityType.Account:
                    isSuccess = GetCSVFile<AccountEntity>(entities, resultFilePath);
                    break;
                case EntityType.Employee:
                    isSuccess = GetCSVFile<EmployeeEntity>(entities, resultFilePath);
                    break;
                case EntityType.Vendor:
                    isSuccess = GetCSVFile<VendorEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemInventoryAssembly:
                    isSuccess = GetCSVFile<ItemAssemblyEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemDiscount:
                    isSuccess = GetCSVFile<ItemDiscountEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemGroup:
                    isSuccess = GetCSVFile<ItemGroupEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemFixedAsset:
                    isSuccess = GetCSVFile<ItemFixedAssetEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSalesTax:
                    isSuccess = GetCSVFile<ItemSalesTaxEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    isSuccess = GetCSVFile<ItemSalesTaxGroupEntity>(entities, resultFilePath);
                    break;
                case EntityType.OtherName:
                    isSuccess = GetCSVFile<OtherNameEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemPayment:
                    isSuccess = GetCSVFile<ItemPaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.PriceLevel:
                    isSuccess = GetCSVFile<PriceLevelEntity>(entities, resultFilePath);
                    break;
                case EntityType.TestContext:
                    isSuccess = GetCSVFile<TestContextEntity>(entities, resultFilePath);
                    break;
                case EntityType.TrialBalance:
                    isSuccess = GetCSVFile<TrialBalanceEntity>(entities, resultFilePath);
                    break;
                case EntityType.BuildAssembly:
                    isSuccess = GetCSVFile<BuildAssemblyEntity>(entities, resultFilePath);
                    break;
                case EntityType.InventorySite:
                    isSuccess = GetCSVFile<InventorySiteEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSites:
                    isSuccess = GetCSVFile<ItemSitesEntity>(entities, resultFilePath);
                    break;
            }
            return isSuccess;
        }

        /// <summary>
        /// Passes the three result columns, each mapped to the same name, along with the mapping
        /// config to FileExporter.ExportToCSVFile.
        /// </summary>
        private bool GetCSVFile<T>(List<PRIVERIOEntity> entities, string resultFilePath) where T : PRIVERIOEntity
        {
            var resultDic = new Dictionary<string, string>() {
                    {"Result", "Result"},
                    {"ParentResult", "ParentResult"},
                    {"ErrorMessage", "ErrorMessage"}

                };
            return FileExporter.ExportToCSVFile<T>(entities, m_importSchedule.MappingConfig, resultFilePath, false, resultDic);
        }

        /// <summary>
        /// Moves a duplicate out of the watched folder so it is not seen again. The log entry has
        /// Error status, so a skipped file never adds to the success list used for duplicate
        /// detection.
        /// </summary>
        private void SkipFile(FileInfo file)
        {
            //Move to Result folder(if exist then Error) with success else error if success else make error
            string folderPath = Path.Combine(m_importSchedule.Folder, Constants.MESSAGE_SUCCESS);
            // Goes to the success folder only if a result file for the same base name already
            // exists there. For example, report.csv goes there when the success folder has
            // "report" plus RESULT_FILE_EXTENSION; otherwise it goes to the error folder.
            folderPath = File.Exists(folderPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file.Name) + Properties.Resources.RESULT_FILE_EXTENSION) ? folderPath : Path.Combine(m_importSchedule.Folder, Properties.Resources.ERROR_FOLDER_NAME);
            string filePath = Path.Combine(folderPath, file.Name);

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);

                file.MoveTo(filePath);
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(ex.Message, false));
                // On a failed move the log keeps the original full path, and the duplicate-skip
                // alert is not sent.
                AddLog(false, file.FullName, ex.Message);
                return;
            }
            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(Properties.Resources.MESSAGE_DUPLICATE_FILE_SKIP, false));
            AddLog(false, filePath, Properties.Resources.MESSAGE_DUPLICATE_FILE_SKIP);
        }
    }
}
