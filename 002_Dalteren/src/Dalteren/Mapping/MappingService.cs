/*
 * Saves, lists, deletes, zips and unzips mapping configurations through the file persistence
 * service, keeping each entity type's configs in its own subfolder under one shared group folder.
 * It also turns an input file into entity objects: the four-argument getEntityList builds a parser
 * request, reads or generates headers, reads rows, then passes both to the overload that picks a
 * converter by file type. GetHeaders repeats only the header step, for callers that need columns
 * without rows. GetEntity maps an entity kind to its entity class, and DeepCopy clones an object
 * by a JSON round trip.
 */
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Parser;
using System;
using System.Collections.Generic;

namespace Dalteren.Mapping
{
    public class MappingService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MappingService));
        /// <summary>
        /// Root folder for all mapping configs; each entity gets the subfolder group + "\\" +
        /// entity, e.g. mapping.config\Invoice for an entity whose text form is Invoice.
        /// </summary>
        private static String group = "mapping.config";
        private static string STATIC_HEADER_PREFIX = "STATIC_";
        /// <summary>
        /// Column names used when settings ask for generated headers; each gets the STATIC_ prefix
        /// and its array position as index, so index 0 is STATIC_TYPE and index 10 is STATIC_CLASS.
        /// </summary>
        private static String[] staticHeaders = "TYPE,DATE,REFNO,ACCNT,NAME,EMAIL,DESC,AMOUNT,DUEDATE,TERMS,CLASS".Split(',');

        public static void CreateOrUpdateMappingConfig(MappingConfig config, Action action = null)
        {
            // A config is addressed by its entity subfolder plus its Name; action is handed to the
            // persistence service unchanged.
            ServiceFactory.FilePersistenceService.AddFile(group + "\\" + config.Entity, config.Name, config, action);
        }

        /// <summary>
        /// Loads the stored configs of one entity type; a null list from the persistence service
        /// yields an empty list, and null entries are skipped.
        /// </summary>
        public static List<MappingConfig> ReadMappingConfigs(EntityType type)
        {
            if (LOG.IsDebugEnabled)
            {
                // Guarded by IsDebugEnabled so the log arguments are not built when debug logging
                // is off.
                LOG.Debug(NameUtil.CurMethod(), ConstUtil.OPEN_STRING, type);
            }

            List<object> lstFiles = ServiceFactory.FilePersistenceService.GetFiles(group + "\\" + type, typeof(MappingConfig));
            List<MappingConfig> lstMappingConfigs = new List<MappingConfig>();
            if (lstFiles != null)
            {
                foreach (object configFile in lstFiles)
                {
                    if (configFile != null)
                    {
                        // Each non-null item is cast to MappingConfig; an item of another type
                        // would throw InvalidCastException here.
                        lstMappingConfigs.Add(((MappingConfig)configFile));
                    }
                }
            }

            if (LOG.IsDebugEnabled)
            {
                LOG.Debug(NameUtil.CurMethod(), ConstUtil.CLOSE_STRING, type);
            }

            return lstMappingConfigs;
        }

        public static void DeleteMappingConfig(EntityType type, String name, Action callback)
        {
            // Uses the same subfolder and name pair as saving, so Name must match the one the
            // config was saved under.
            ServiceFactory.FilePersistenceService.DeleteFile(group + "\\" + type, name, callback);
        }

        public static string ExportMappings(String fileName)
        {
            // Zips the whole group folder, so every entity subfolder goes into one archive; the
            // result string comes straight from the persistence service.
            return ServiceFactory.FilePersistenceService.ZipFiles(group, fileName);
        }

        public static void ImportrMappings(string location)
        {
            // Unpacks the archive at location back into the group folder; the false argument is
            // passed through as it stands.
            ServiceFactory.FilePersistenceService.UnZipFiles(group, location, false);
        }

        /// <summary>
        /// Does no file reading itself: the caller supplies headers and rows already read, and the
        /// converter for the file type turns them into entities.
        /// </summary>
        public static List<PRIVERIOEntity> getEntityList(ImportSetting settings, MappingConfig config, FileType fileType,
            List<FileData> headers, List<List<FileData>> rows)
        {
            IMappingConverter mc = MappingConverterFactory.GetMappingConverter(fileType);
            List<PRIVERIOEntity> priverioEntities = mc.GetList(settings, config, headers, rows);
            return priverioEntities;
        }

        /// <summary>
        /// Builds a parser request from the config entity, file path and date format, resolves the
        /// file type, gets headers, reads rows and converts them through the other overload.
        /// NotSupportedException reaches the caller; any other exception is logged and null is
        /// returned, so callers must handle null as well as a list.
        /// </summary>
        public static List<PRIVERIOEntity> getEntityList(ImportSetting settings, MappingConfig config, String filePath, FileData sheet)
        {
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug(NameUtil.CurMethod(), ConstUtil.OPEN_STRING, filePath);
            }

            FileParserRequest request = new FileParserRequest();
            request.Entity = config.Entity;
            request.Path = filePath;
            request.DateFormat = settings.DateFormat;

            // The file type is resolved before the try block, so an exception thrown here is
            // neither caught nor logged by this method.
            FileType fileType = FileUtil.GetFileType(request);

            try
            {
                // The sheet is optional; when given, its Data becomes the sheet name and its Index
                // the sheet number, with -1 when Index is null.
                if (sheet != null)
                {
                    request.SheetName = sheet.Data;
                    request.SheetNumber = sheet.Index ?? -1;
                }

                IFileParser parser = FileParserFactory.GetParser(fileType);

                List<FileData> headers = null;

                if (!settings.GenerateHeaders)
                {
                    headers = parser.GetHeaders(request);
                }
                else
                {
                    // Generated headers replace the file's own: one FileData per static name, e.g.
                    // Index 7 with Data STATIC_AMOUNT.
                    headers = new List<FileData>();

                    for (int i = 0; i < staticHeaders.Length; i++)
                    {
                        String staticHeader = STATIC_HEADER_PREFIX + staticHeaders[i];
                        FileData headerData = new FileData();
                        headerData.Index = i;
                        headerData.Data = staticHeader;
                        headers.Add(headerData);
                    }

                    // Set in this branch only and before GetRows, so the row request carries it
                    // only when headers are generated.
                    request.AllRowsData = true;
                }

                List<List<FileData>> rows = parser.GetRows(request);
                List<PRIVERIOEntity> priverioEntities = getEntityList(settings, config, fileType, headers, rows);
                return priverioEntities;
            }
            catch (NotSupportedException)
            {
                // Rethrown with a bare throw so the stack trace is kept and the general handler
                // below does not swallow it.
                throw;
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }

            // Reached only after a logged exception, since the success path returns inside the
            // try.
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug(NameUtil.CurMethod(), ConstUtil.CLOSE_STRING, filePath);
            }

            return null;
        }

        /// <summary>
        /// Same header logic as the import path without reading rows: headers come from the parser,
        /// or are the 11 STATIC_ names when GenerateHeaders is set. After a logged
        /// non-NotSupportedException failure, headers stays null unless it was already assigned
        /// before the failure.
        /// </summary>
        public static List<FileData> GetHeaders(ImportSetting settings, MappingConfig config, String filePath, FileData sheet)
        {
            List<FileData> headers = null;

            FileParserRequest request = new FileParserRequest();
            request.Entity = config.Entity;
            request.Path = filePath;
            request.DateFormat = settings.DateFormat;

            FileType fileType = FileUtil.GetFileType(request);

            try
            {
                if (sheet != null)
                {
                    request.SheetName = sheet.Data;
                    request.SheetNumber = sheet.Index ?? -1;
                }

                IFileParser parser = FileParserFactory.GetParser(fileType);

                if (!settings.GenerateHeaders)
                {
                    headers = parser.GetHeaders(request);
                }
                else
                {
                    headers = new List<FileData>();

                    for (int i = 0; i < staticHeaders.Length; i++)
                    {
                        String staticHeader = STATIC_HEADER_PREFIX + staticHeaders[i];
                        FileData headerData = new FileData();
                        headerData.Index = i;
                        headerData.Data = staticHeader;
                        headers.Add(headerData);
                    }

                    request.AllRowsData = true;
                }
            }
            catch (NotSupportedException)
            {
                throw;
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }

            return headers;
        }

        /// <summary>
        /// Maps the config's entity kind to its entity class; a kind not listed in the switch
        /// leaves type null, so callers get null rather than an exception.
        /// </summary>
        public static Type GetEntity(MappingConfig config)
        {
            Type type = null;
            switch (config.Entity)
            {
                case EntityType.Invoice:
                    type = typeof(InvoiceEntity);
                    break;
                case EntityType.Bill:
                    type = typeof(BillEntity);
                    break;
                case EntityType.SalesReceipt:
                    type = typeof(SalesReceiptEntity);
                    break;
                case EntityType.ReceivePayment:
                    type = typeof(ReceivePaymentEntity);
                    break;
                case EntityType.Deposit:
                    type = typeof(DepositEntity);
                    break;
                case EntityType.JournalEntry:
                    type = typeof(JournalEntryEntity);
                    break;
                case EntityType.Check:
                    type = typeof(CheckEntity);
                    break;
                case EntityType.Charge:
                    type = typeof(StatementChargeEntity);
                    break;
                case EntityType.BillPayment:
                    type = typeof(BillPaymentEntity);
                    break;
                case EntityType.CreditCardCharge:
                    type = typeof(CreditCardChargeEntity);
                    break;
                case EntityType.CreditCardCredit:
                    type = typeof(CreditCardCreditEntity);
                    break;
                case EntityType.CreditMemo:
                    type = typeof(CreditMemoEntity);
                    break;
                case EntityType.Estimate:
                    type = typeof(EstimateEntity);
                    break;
                case EntityType.PurchaseOrder:
                    type = typeof(PurchaseOrderEntity);
                    break;
                case EntityType.SalesOrder:
                    type = typeof(SalesOrderEntity);
                    break;
                case EntityType.VendorCredit:
                    type = typeof(VendorCreditEntity);
                    break;
                case EntityType.TimeTracking:
                    type = typeof(TimeTrackingEntity);
                    break;
                case EntityType.BankStatement:
                    type = typeof(BankStatementEntity);
                    break;
                case EntityType.CreditCardStatement:
                    type = typeof(CreditCardStatementEntity);
                    break;
                case EntityType.InventoryAdjustment:
                    type = typeof(InventoryAdjustmentEntity);
                    break;
                case EntityType.TransferInventory:
                    type = typeof(InventoryTransferEntity);
                    break;
                case EntityType.ItemReceipt:
                    type = typeof(ItemReceiptEntity);
                    break;
                case EntityType.Transfer:
                    type = typeof(TransferEntity);
                    break;
                case EntityType.VehicleMileage:
                    type = typeof(VehicleMilegeEntity);
                    break;
                case EntityType.BuildAssembly:
                    type = typeof(BuildAssemblyEntity);
                    break;
                case EntityType.Customer:
                    type = typeof(CustomerEntity);
                    break;
                case EntityType.Item:
                    type = typeof(ItemEntity);
                    break;
                case EntityType.Class:
                    type = typeof(ClassEntity);
                    break;
                case EntityType.Account:
                    type = typeof(AccountEntity);
                    break;
                case EntityType.Employee:
                    type = typeof(EmployeeEntity);
                    break;
                case EntityType.Vendor:
                    type = typeof(VendorEntity);
                    break;
                case EntityType.ItemInventoryAssembly:
                    type = typeof(ItemAssemblyEntity);
                    break;
                case EntityType.ItemDiscount:
                    type = typeof(ItemDiscountEntity);
                    break;
                case EntityType.ItemGroup:
                    type = typeof(ItemGroupEntity);
                    break;
                case EntityType.ItemFixedAsset:
                    type = typeof(ItemFixedAssetEntity);
                    break;
                case EntityType.ItemSalesTax:
                    type = typeof(ItemSalesTaxEntity);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    type = typeof(ItemSalesTaxGroupEntity);
                    break;
                case EntityType.OtherName:
                    type = typeof(OtherNameEntity);
                    break;
                case EntityType.ItemPayment:
                    type = typeof(ItemPaymentEntity);
                    break;
                case EntityType.PriceLevel:
                    type = typeof(PriceLevelEntity);
                    break;
                case EntityType.TestContext:
                    type = typeof(TestContextEntity);
                    break;
                case EntityType.TrialBalance:
                    type = typeof(TrialBalanceEntity);
                    break;
                case EntityType.InventorySite:
                    type = typeof(InventorySiteEntity);
                    break;
            }

            return type;
        }

        /// <summary>
        /// Serializes obj with Json.NET and deserializes it using obj's runtime type, so a derived
        /// instance passed as its base T comes back as the derived type. Only what Json.NET writes
        /// to JSON is copied.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            // The check uses the static type T, not obj's runtime type, so T itself must be marked
            // serializable.
            if (!typeof(T).IsSerializable)
            {
                throw new Exception("The source object must be serializable");
            }

            if (obj == null)
            {
                // Checked after the type test, so a null obj of a non-serializable T reports the
                // serializable error first.
                throw new Exception("The source object must not be null");
            }

            T result = default(T);
            String json = JsonConvert.SerializeObject(obj);
            result = (T)JsonConvert.DeserializeObject(json, obj.GetType());
            return result;
        }
    }
}
