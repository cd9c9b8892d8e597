/*
 * Runs one pass of a scheduled folder import. It checks that the folder exists, that it holds
 * importable files, and that QuickBooks is connected to the schedule's company file. Files already
 * imported are moved aside as duplicates; the first other file is handed to an Import object, and
 * the executor waits on an event until that import ends. Progress and failures are reported two
 * ways: as messages through the ScheduleAlerted event, and as Log entries appended to the
 * schedule, which is saved through ImportScheduleManager after each entry. Files whose import had
 * failed records go into the Error subfolder, with a RES- CSV of the imported data beside them.
 */
namespace Dalteren.ExternalStore.Executor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using ExportService.Manager;
    using ImportService;
    using ImportService.PRIVERIO;
    using ImportService.Helper;
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using Dalteren.Parser;
    using DalteRen.ImportService.Manager;

    public class ImportScheduleExecutor
    {
        # region Private Members
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportScheduleExecutor));
        private string m_jobId;
        private string m_filePath;
        private ImportSchedule m_importSchedule;
        private string m_folderPath;
        private AutoResetEvent m_autoEvent;
        private AutoResetEvent m_processFileAutoEvent;
        private ImportSetting m_importSetting;
        private bool m_debugEnabled;
        /// <summary>
        /// Extensions are lower-cased before the lookup, so "REPORT.XLSX" passes. Files with any
        /// other extension are never listed, validated or imported.
        /// </summary>
        private List<string> m_allowedFileTypes = new List<string> { ".csv", ".xml", ".qbo", ".xlsx", ".xls" };
        #endregion

        /// <summary>
        /// The handler gets a message and a flag. The flag is true only for the start message
        /// raised in ValidateSchedule; every other alert in this class passes false. Handlers added
        /// through ScheduleAlerted end up on this same delegate.
        /// </summary>
        public event Action<KeyValuePair<string, bool>> m_scheduleAlerted;

        #region Constructor
        /// <summary>
        /// autoEvent is the caller's signal that this pass has ended. The user import setting is
        /// read once here and reused for header lookup, entity mapping and the QuickBooks send.
        /// </summary>
        public ImportScheduleExecutor(ImportSchedule importSchedule, bool debugEnabled, AutoResetEvent autoEvent)
        {
            m_folderPath = ServiceFactory.AppPath + @"\Logs";
            m_autoEvent = new AutoResetEvent(false);
            m_processFileAutoEvent = new AutoResetEvent(false);
            m_importSchedule = importSchedule;
            m_debugEnabled = debugEnabled;
            m_autoEvent = autoEvent;
            m_importSetting = ImportConstantHelper.GetUserImportSetting();
        }
        #endregion
        
        public event Action<KeyValuePair<string, bool>> ScheduleAlerted
        {
            add { m_scheduleAlerted += value; }
            remove { m_scheduleAlerted -= value; }
        }

        /// <summary>
        /// Handles at most one import per call; later files wait for the next run. The caller's
        /// event is set when validation fails, after the loop, or in the catch below.
        /// </summary>
        public void ExecuteImportSchedule()
        {
            try
            {
                if (!ValidateSchedule())
                    return;
                DirectoryInfo _Directory = new DirectoryInfo(m_importSchedule.Folder);
                // Same filters as ValidateSchedule: names beginning with "~$" are dropped and only
                // allowed extensions are kept.
                var searchDirectory = _Directory.GetFiles().Where(x => !x.Name.StartsWith("~$")).Where(x => m_allowedFileTypes.Contains(Path.GetExtension(x.FullName).ToLowerInvariant())).ToArray();
                List<string> lstFinishedImports = new List<string>();
                // Only Success entries with a non-empty FileName count as finished. The check
                // below compares just the file name, without its folder, using case-sensitive
                // List.Contains, so "a.csv" and "A.csv" differ.
                if ((m_importSchedule.Logs != null) && (m_importSchedule.Logs.Count > 0))
                    lstFinishedImports = m_importSchedule.Logs.Where(x => !string.IsNullOrEmpty(x.FileName)
                        && x.Status == ImportStatus.Success).Select(x => x.FileName).Distinct().ToList();

                // True when the probe write fails, that is, when the folder is not writable. Files
                // could then neither be moved into Error nor have result files written beside
                // them.
                bool isWritePermission = !IsDirectoryWritable(m_importSchedule.Folder);

                // Example with ProcessDublicateFiles false, and files a.csv (imported before),
                // b.csv and c.csv in the order GetFiles returns them: a.csv is skipped and moved,
                // b.csv is imported and the loop stops, and c.csv stays for a later run. In an
                // unwritable folder, only one error naming the first file is logged.
                foreach (var file in searchDirectory)
                {                    
                    if (isWritePermission)
                    {
                        var error = string.Format(Helper.EXT_ERROR_NO_WRITE_PERMISSION, file.FullName);
                        AddLog(false, string.Empty, error);
                        if (m_scheduleAlerted != null)
                            m_scheduleAlerted(new KeyValuePair<string, bool>(error, false));
                        break;
                    }
                    else if ((!m_importSchedule.ProcessDublicateFiles) && (lstFinishedImports.Contains(file.Name)))
                    {
                        SkipFile(file);
                        continue;
                    }
                    else
                    {
                        ProgressFile(file);
                        break;
                    }
                }

                // The caller is released before the finish alert. The finish message is sent even
                // when every file was a skipped duplicate.
                m_autoEvent.Set();
                var message = string.Format(Helper.EXT_FINISH_SCHEDULE_FOLDER, m_importSchedule.QuickbookAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(message, false));
            }
            catch (Exception e)
            {
                // Failures from listing files, validation or the loop land here. They are recorded
                // as an error Log with an empty file path, and the caller's event is still set.
                LOG.Error(e);
                AddLog(false, string.Empty, e.Message);
                m_autoEvent.Set();
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(e.Message, false));
            }
        }

        /// <summary>
        /// Creates a randomly named file with a one-byte buffer and DeleteOnClose, so disposing the
        /// stream removes it again. Any exception, including missing rights or a missing folder,
        /// yields false.
        /// </summary>
        private bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                using (FileStream fs = File.Create(Path.Combine(dirPath,
                    Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. Each failure sets m_autoEvent, alerts
        /// and returns false. All failures except the empty-folder case also add an error Log.
        /// </summary>
        private bool ValidateSchedule()
        {
            var qbAccount = m_importSchedule.QuickbookAccount;
            var scheduleMessage = string.Format(Helper.EXT_START_SCHEDULE_FOLDER, m_importSchedule.QuickbookAccount, m_importSchedule.EntityName);
            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(scheduleMessage, true));

            DirectoryInfo _Directory = new DirectoryInfo(m_importSchedule.Folder);
            if (!_Directory.Exists) // Check if folder exists
            {
                AddLog(false, string.Empty, Helper.EXT_ERROR_FOLDER_NOT_EXIST);
                m_autoEvent.Set();
                scheduleMessage = string.Format(Helper.EXT_NOT_FINISH_SCHEDULE_FOLDER, m_importSchedule.Folder);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(scheduleMessage, false));
                return false;
            }

            DirectoryInfo directory = new DirectoryInfo(m_importSchedule.Folder);
            // An empty folder is not an error in the log. Only an alert is raised, so the
            // schedule's Logs are left unchanged.
            var files = directory.GetFiles().Where(x => !x.Name.StartsWith("~$")).Where(x => m_allowedFileTypes.Contains(Path.GetExtension(x.FullName).ToLowerInvariant())).ToArray();
            if (files.Length == 0) // Check if there is file inside the folder
            {
                m_autoEvent.Set();
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(Helper.EXT_ERROR_NO_FILE_FOLDER, false));
                return false;
            }

            bool isQuickBooksOpen = false;
            try
            {
                string result;
                // With no connected company file, any existing connection is closed before a new
                // one is opened. A returned value other than ImportService.Helper.String.Empty
                // leaves isQuickBooksOpen false.
                if (QBService.QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBService.QBSessionManager.CloseQBConnection();
                    result = QBService.QBSessionManager.OpenQBConnection();
                }
                else
                    result = ImportService.Helper.String.Empty;

                // An existing connection also sets result to the same marker, so company details
                // are fetched in both cases. QuickBooks counts as open only if they come back
                // non-null.
                if (result == ImportService.Helper.String.Empty)
                {
                    QBCompany companyDetails = QBService.QBCompanyService.FetchCompanyDetails();
                    isQuickBooksOpen = companyDetails != null ? true : false;
                }
            }
            catch (Exception e)
            {
            }

            // Exceptions from connecting or fetching details are swallowed above. They surface
            // here only as this generic QuickBooks check failure.
            if (!isQuickBooksOpen) // Check if QuickBooks is running
            {
                AddLog(false, string.Empty, Helper.EXT_ERROR_CHECK_QUICKBOOK);
                m_autoEvent.Set();
                scheduleMessage = string.Format(Helper.EXT_CHECK_QUICKBOOK_STATUS, qbAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(scheduleMessage, false));
                return false;
            }

            // The connected file must equal CompanyFilePath exactly, using case-sensitive Equals.
            // A different company file open in QuickBooks stops the run before any data is sent to
            // it.
            if (!QBService.QBSessionManager.ConnectedCompanyFile().Equals(m_importSchedule.CompanyFilePath))
            {
                AddLog(false, string.Empty, Helper.EXT_ERROR_COMPANY_FILE);
                m_autoEvent.Set();
                scheduleMessage = string.Format(Helper.EXT_CHECK_QUILCKBOOK_COMPANY_FILE_STATUS, qbAccount, m_importSchedule.EntityName);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(scheduleMessage, false));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parse and validation failures go through ProcessError, which moves the file into Error.
        /// Only a completed import reaches the move and the result CSV at the end.
        /// </summary>
        private void ProgressFile(FileInfo file)
        {
            string resultFolderPath, resultFilePath;
            Import import;


            try
            {
                var filePath = string.Copy(file.FullName);
                // Only the first sheet of a workbook is imported. A file whose parser yields no
                // sheets is reported as empty.
                FileData sheet = GetFirstSheet(filePath);
                if (sheet == null)
                {
                    ProcessError(file, Helper.EXT_ERROR_EMPTY_FILE);
                    return;
                }

                List<PRIVERIOEntity> entities;
                if (!ValidateFile(file, sheet, out entities))
                    return;

                import = new Import(m_importSchedule, m_processFileAutoEvent, sheet, filePath);
                // The Import was given m_processFileAutoEvent, and WaitOne blocks this thread
                // until that event is set. SuccessCount, ErrorCount and AllFileData are read only
                // after the wait.
                ImportJob job = import.SendtoQB(entities, m_debugEnabled, m_importSetting);
                m_processFileAutoEvent.WaitOne();
                // On a terminated connection the file is logged as an error but not moved. It
                // stays in the folder with no Success log, so the next run does not treat it as a
                // duplicate.
                if (job != null && job.QuickBooksConnectionTerminated)
                {
                    if (m_scheduleAlerted != null)
                        m_scheduleAlerted(new KeyValuePair<string, bool>(Helper.EXT_QB_CONNECTION_TERMINATED, false));

                    AddLog(false, filePath, Helper.QBDiskSpacePleaseTryAgain, job.JobId);
                    return;
                }

                // Example: 10 successes and 0 errors use the schedule folder joined with
                // ImportService.Helper.String.Empty, while 9 successes and 1 error use the Error
                // subfolder. The Log entry is marked Success either way, and its note carries both
                // counts.
                resultFolderPath = Path.Combine(m_importSchedule.Folder, import.ErrorCount > 0 ? Helper.ERROR : ImportService.Helper.String.Empty);
                resultFilePath = Path.Combine(resultFolderPath, file.Name);
                AddLog(true, resultFilePath, string.Format(Helper.DONE_SUCCESS_FAILED_RECORD, import.SuccessCount, import.ErrorCount), job.JobId);

            }
            catch (Exception e)
            {
                // The file event is set here before the file is reported and moved into Error by
                // ProcessError.
                m_processFileAutoEvent.Set();
                LOG.Error(e);
                ProcessError(file, e.Message);
                return;
            }
            // Reached only when the try ran to its end. Example: "orders.xlsx" with errors becomes
            // Error\orders.xlsx plus a result file named "RES-orders" with Helper.Extension.CSV in
            // the same folder. SkipFile later looks for that name in the schedule folder.
            if (!(string.IsNullOrEmpty(resultFolderPath) || string.IsNullOrEmpty(resultFilePath) || (import == null)))
            {
                MoveFileToResultFolder(file, resultFolderPath, resultFilePath);
                WriteResultFile(import.AllFileData, resultFolderPath + @"\RES-" + Path.GetFileNameWithoutExtension(file.Name) + Helper.Extension.CSV);
            }

        }

        /// <summary>
        /// Every false return has already called ProcessError, so callers just return, and entities
        /// stays null. Mapping lines that are unselected, marked HideImport, or have no FileHeader
        /// are not checked. The first header that is missing ends validation.
        /// </summary>
        private bool ValidateFile(FileInfo file, FileData firstSheet, out List<PRIVERIOEntity> entities)
        {
            entities = null;
            var fileHeaders = MappingService.GetHeaders(m_importSetting, m_importSchedule.MappingConfig, file.FullName, firstSheet);
            if (fileHeaders == null)
            {
                ProcessError(file, Helper.NO_COLUMN);
                return false;
            }

            foreach (var header in m_importSchedule.MappingConfig.Lines)
            {
                if (!header.Selected || header.HideImport)
                    continue;
                // Matching ignores case and spaces: a configured "Ref Number" matches a column
                // titled "refnumber" or "REF NUMBER". Header cells with null Data never match.
                if (header.FileHeader != null && !fileHeaders.Any(x => x.Data != null && x.Data.ToLower().Replace(" ", "")
                    == header.FileHeader.ToLower().Replace(" ", "")))
                {
                    ProcessError(file, string.Format(Helper.UNABLE_FIND, header.FileHeader));
                    return false;
                }
            }

            entities = MappingService.getEntityList(m_importSetting, m_importSchedule.MappingConfig, file.FullName, firstSheet);
            if (entities == null)
            {
                ProcessError(file, Helper.NO_COLUMN_DATA);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Alerts first, then logs the Error-folder path, then moves the file. The Log keeps that
        /// destination path even if the move fails.
        /// </summary>
        private void ProcessError(FileInfo file, string errorMessage)
        {
            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(errorMessage, false));

            var resultFolderPath = Path.Combine(m_importSchedule.Folder, Helper.ERROR);
            var resultFilePath = Path.Combine(resultFolderPath, file.Name);

            AddLog(false, resultFilePath, errorMessage);
            MoveFileToResultFolder(file, resultFolderPath, resultFilePath);
        }

        /// <summary>
        /// Creates the destination folder when needed. Any other file already at the target is deleted
        /// first, because MoveTo fails when the destination exists. A failed move is only logged
        /// and alerted, and the source stays where it was.
        /// </summary>
        private void MoveFileToResultFolder(FileInfo file, string resultFolderPath, string filePathToMove)
        {
            // Creating the folder is outside the try, so a failure there goes up to the caller
            // instead of being alerted here.
            if (!Directory.Exists(resultFolderPath))
                Directory.CreateDirectory(resultFolderPath);

            try
            {
                // When the destination resolves to the file's own path, compared ignoring case,
                // the file is left alone. This keeps it from being deleted and then moved onto
                // itself.
                if (!string.Equals(Path.GetFullPath(filePathToMove), file.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(filePathToMove))
                        File.Delete(filePathToMove);
                    file.MoveTo(filePathToMove);
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(e.Message, false));
            }
        }

        /// <summary>
        /// The parser is chosen by FileParserFactory from the request. Every sheet is enumerated
        /// into the list, but only the first is returned.
        /// </summary>
        private static FileData GetFirstSheet(string filePath)
        {
            List<FileData> sheets = new List<FileData>();
            var request = new FileParserRequest { Path = filePath };
            foreach (var sheet in FileParserFactory.GetParser(request).GetSheets(request))
                sheets.Add(sheet);
            return (sheets.Count <= 0) ? null : sheets[0];
        }

        /// <summary>
        /// Trimming example: with 120 entries, the 21 oldest are removed, leaving 99, and the new
        /// entry makes 100. Because the schedule is saved after every entry, earlier entries
        /// persist even if a later step throws.
        /// </summary>
        private void AddLog(bool isImported, string filePathToMove, string message, string jobId = null)
        {
            if (m_importSchedule.Logs == null)
                m_importSchedule.Logs = new List<Log>();
            else
                if (m_importSchedule.Logs.Count >= 100)
                    // If current log count is more than 100, remove extra logs to
                    // keep count to 100
                    m_importSchedule.Logs.RemoveRange(0, m_importSchedule.Logs.Count - 99);

            // Add Log trace to ImportSchedule.Log configurations
            m_importSchedule.Logs.Add(new Log()
            {
                Date = DateTime.Now,
                Status = (isImported ? ImportStatus.Success :
                    ImportStatus.Error),
                FilePath = filePathToMove,
                Notes = message,
                JobId = jobId
            });

            // Update the current Log settings to ImportSchedule
            ImportScheduleManager.Instance.Update(m_importSchedule);
        }

        /// <summary>
        /// Picks the concrete entity type for the CSV exporter from MappingConfig.Entity; the cases
        /// differ only in the type argument. An entity type with no case leaves exported false and
        /// writes no file.
        /// </summary>
        private bool WriteResultFile(List<PRIVERIOEntity> entities, string resultFilePath)
        {
            var exported = false;
            switch (m_importSchedule.MappingConfig.Entity)
            {
                case EntityType.Invoice:
                    exported = GetCSVFile<InvoiceEntity>(entities, resultFilePath);
                    break;
                case EntityType.Bill:
                    exported = GetCSVFile<BillEntity>(entities, resultFilePath);
                    break;
                case EntityType.SalesReceipt:
                    exported = GetCSVFile<SalesReceiptEntity>(entities, resultFilePath);
                    break;
                case EntityType.ReceivePayment:
                    exported = GetCSVFile<ReceivePaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.Deposit:
                    exported = GetCSVFile<DepositEntity>(entities, resultFilePath);
                    break;
                case EntityType.JournalEntry:
                    exported = GetCSVFile<JournalEntryEntity>(entities, resultFilePath);
                    break;
                case EntityType.Check:
                    exported = GetCSVFile<CheckEntity>(entities, resultFilePath);
                    break;
                case EntityType.Charge:
                    exported = GetCSVFile<StatementChargeEntity>(entities, resultFilePath);
                    break;
                case EntityType.BillPayment:
                    exported = GetCSVFile<BillPaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardCharge:
                    exported = GetCSVFile<CreditCardChargeEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardCredit:
                    exported = GetCSVFile<CreditCardCreditEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditMemo:
                    exported = GetCSVFile<CreditMemoEntity>(entities, resultFilePath);
                    break;
                case EntityType.Estimate:
                    exported = GetCSVFile<EstimateEntity>(entities, resultFilePath);
                    break;
                case EntityType.PurchaseOrder:
                    exported = GetCSVFile<PurchaseOrderEntity>(entities, resultFilePath);
                    break;
                case EntityType.SalesOrder:
                    exported = GetCSVFile<SalesOrderEntity>(entities, resultFilePath);
                    break;
                case EntityType.VendorCredit:
                    exported = GetCSVFile<VendorCreditEntity>(entities, resultFilePath);
                    break;
                case EntityType.TimeTracking:
                    exported = GetCSVFile<TimeTrackingEntity>(entities, resultFilePath);
                    break;
                case EntityType.BankStatement:
                    exported = GetCSVFile<BankStatementEntity>(entities, resultFilePath);
                    break;
                case EntityType.CreditCardStatement:
                    exported = GetCSVFile<CreditCardStatementEntity>(entities, resultFilePath);
                    break;
                case EntityType.InventoryAdjustment:
                    exported = GetCSVFile<InventoryAdjustmentEntity>(entities, resultFilePath);
                    break;
                case EntityType.TransferInventory:
                    exported = GetCSVFile<InventoryTransferEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemReceipt:
                    exported = GetCSVFile<ItemReceiptEntity>(entities, resultFilePath);
                    break;
                case EntityType.Transfer:
                    exported = GetCSVFile<TransferEntity>(entities, resultFilePath);
                    break;
                case EntityType.VehicleMileage:
                    exported = GetCSVFile<VehicleMilegeEntity>(entities, resultFilePath);
                    break;
                case EntityType.Customer:
                    exported = GetCSVFile<CustomerEntity>(entities, resultFilePath);
                    break;
                case EntityType.Item:
                    exported = GetCSVFile<ItemEntity>(entities, resultFilePath);
                    break;
                case EntityType.Class:
                    exported = GetCSVFile<ClassEntity>(entities, resultFilePath);
                    break;
                case EntityType.Account:
                    exported = GetCSVFile<AccountEntity>(entities, resultFilePath);
                    break;
                case EntityType.Employee:
                    exported = GetCSVFile<EmployeeEntity>(entities, resultFilePath);
                    break;
                case EntityType.Vendor:
                    exported = GetCSVFile<VendorEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemInventoryAssembly:
                    exported = GetCSVFile<ItemAssemblyEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemDiscount:
                    exported = GetCSVFile<ItemDiscountEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemGroup:
                    exported = GetCSVFile<ItemGroupEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemFixedAsset:
                    exported = GetCSVFile<ItemFixedAssetEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSalesTax:
                    exported = GetCSVFile<ItemSalesTaxEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    exported = GetCSVFile<ItemSalesTaxGroupEntity>(entities, resultFilePath);
                    break;
                case EntityType.OtherName:
                    exported = GetCSVFile<OtherNameEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemPayment:
                    exported = GetCSVFile<ItemPaymentEntity>(entities, resultFilePath);
                    break;
                case EntityType.PriceLevel:
                    exported = GetCSVFile<PriceLevelEntity>(entities, resultFilePath);
                    break;
                case EntityType.TestContext:
                    exported = GetCSVFile<TestContextEntity>(entities, resultFilePath);
                    break;
                case EntityType.TrialBalance:
                    exported = GetCSVFile<TrialBalanceEntity>(entities, resultFilePath);
                    break;
                case EntityType.BuildAssembly:
                    exported = GetCSVFile<BuildAssemblyEntity>(entities, resultFilePath);
                    break;
                case EntityType.InventorySite:
                    exported = GetCSVFile<InventorySiteEntity>(entities, resultFilePath);
                    break;
                case EntityType.ItemSites:
                    exported = GetCSVFile<ItemSitesEntity>(entities, resultFilePath);
                    break;
            }
            return exported;
        }

        /// <summary>
        /// Passes the mapping config and a fixed three-entry map from the main, group and sub
        /// header keys to their values in Dalteren.Mapping.Helper.CSVHeaderValues. Returns the
        /// exporter's result.
        /// </summary>
        private bool GetCSVFile<T>(List<PRIVERIOEntity> entities, string resultFilePath) where T : PRIVERIOEntity
        {
            return FileExporter.ExportToCSVFile<T>(entities, m_importSchedule.MappingConfig, resultFilePath, false, new Dictionary<string, string>()
                    {
                        {Helper.CSVHeaderKeys.MAIN_HEADER_KEY,Dalteren.Mapping.Helper.CSVHeaderValues.MAIN},
                        {Helper.CSVHeaderKeys.GROUP_HEADER_KEY,Dalteren.Mapping.Helper.CSVHeaderValues.GROUP},
                        {Helper.CSVHeaderKeys.SUB_HEADER_KEY,Dalteren.Mapping.Helper.CSVHeaderValues.SUB }
                    });
        }

        /// <summary>
        /// A duplicate is moved next to its earlier result when one exists, otherwise into Error. A
        /// failed move logs the error with the original path and returns without the skipped alert.
        /// </summary>
        private void SkipFile(FileInfo file)
        {
            var folderPath = Path.Combine(m_importSchedule.Folder, ImportService.Helper.String.Empty);
            // Example: for "orders.csv" the check looks for "RES-orders" with Helper.Extension.CSV
            // in the schedule folder. If found, that folder is the destination; if not, the Error
            // subfolder is.
            folderPath = File.Exists(folderPath + @"\RES-" + Path.GetFileNameWithoutExtension(file.Name) + Helper.Extension.CSV) ? folderPath : Path.Combine(m_importSchedule.Folder, Helper.ERROR);
            var destFilePath = folderPath + @"\" + file.Name;
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
            try
            {
                // As in MoveFileToResultFolder, a destination equal to the file's own path leaves
                // the file where it is.
                if (!string.Equals(Path.GetFullPath(destFilePath), file.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(destFilePath))
                        File.Delete(destFilePath);
                    file.MoveTo(destFilePath);
                }
            }
            catch (Exception e)
            {
                LOG.Error(e);
                if (m_scheduleAlerted != null)
                    m_scheduleAlerted(new KeyValuePair<string, bool>(e.Message, false));

                AddLog(false, file.FullName, e.Message);
                return;
            }
            if (m_scheduleAlerted != null)
                m_scheduleAlerted(new KeyValuePair<string, bool>(Helper.SKIPPED_DUPLICATE_FILE, false));

            // The skip is logged with Error status and the destination path. Skipped entries
            // therefore never add names to the finished list built in ExecuteImportSchedule.
            AddLog(false, destFilePath, Helper.SKIPPED_DUPLICATE_FILE);
        }
    }
}
