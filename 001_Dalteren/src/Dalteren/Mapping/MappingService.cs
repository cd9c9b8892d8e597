/*
 * Stores, loads, deletes and bundles mapping configurations through the shared file persistence
 * service. Each configuration sits in a folder built from the "mapping" group, a separator and the
 * entity type, and is named by the config name. getEntityList runs an import: it builds a
 * FileParserRequest from the settings and file path, and FileUtil picks the file type. Headers
 * come either from the file or from a fixed list of synthetic "static." headers, and the rows and
 * headers then go to the converter chosen for that file type. GetHeaders repeats only the header
 * step. Failures other than NotSupportedException are logged and give a null result, while
 * NotSupportedException reaches the caller.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Newtonsoft.Json;
using Dalteren.Parser;

namespace Dalteren.Mapping
{
    public class MappingService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MappingService));
        /// <summary>
        /// Root folder name for every stored config; the per-entity folders sit beneath it, and
        /// export and import work on the whole root at once.
        /// </summary>
        private static string group = "mapping";
        private static string STATIC_HEADER_PREFIX = "static.";
        /// <summary>
        /// Eight names used when headers are generated instead of read. Each gets
        /// STATIC_HEADER_PREFIX and its position as index, so index 0 is "static.today" and index 7
        /// is "static.fileDirectory".
        /// </summary>
        private static string[] staticHeaders = "today,currentDate,currentMonth,currentYear,fileName,filePathFull,fileNameWithOutExtension,fileDirectory".Split(',');


        /// <summary>
        /// Writes the config under its entity's folder with config.Name as the file name, so
        /// ReadMappingConfigs and DeleteMappingConfig reach it with the same entity and name.
        /// action is handed to the persistence service unchanged.
        /// </summary>
        public static void CreateOrUpdateMappingConfig(MappingConfig config, Action action = null)
        {
            ServiceFactory.FilePersistenceService.AddFile(group + FileUtil.SEPERATOR + config.Entity, config.Name, config, action);
        }

        public static List<MappingConfig> ReadMappingConfigs(EntityType type)
        {
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("CALLED->", "Method: ReadMappingConfigs", "EntityType - ", type);
            }

            List<object> objs = ServiceFactory.FilePersistenceService.GetFiles(group + FileUtil.SEPERATOR + type, typeof(MappingConfig));
            List<MappingConfig> typedObjs = new List<MappingConfig>();
            // A null list from the service and any null entries are skipped, so callers always get
            // a list, possibly empty.
            if (objs != null)
            {
                foreach (object obj in objs)
                {
                    if (obj != null)
                    {
                        typedObjs.Add((MappingConfig)obj);
                    }
                }
            }
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("RT<-", "Method: ReadMappingConfigs", "EntityType - ", type);
            }
            return typedObjs;
        }

        public static void DeleteMappingConfig(EntityType type, string name, Action callback)
        {
            // Builds the same folder path as CreateOrUpdateMappingConfig, so type and name must
            // match those the config was stored with.
            ServiceFactory.FilePersistenceService.DeleteFile(group + FileUtil.SEPERATOR + type, name, callback);

        }

        public static string ExportMappings(string fileName)
        {
            // Zips the whole mapping root, covering every entity folder at once, and returns the
            // service's string result.
            return ServiceFactory.FilePersistenceService.ZipFiles(group, fileName);
        }

        public static void ImportrMappings(string location)
        {
            ServiceFactory.FilePersistenceService.UnZipFiles(group, location, false);
        }

        /// <summary>
        /// Second half of an import: the converter chosen for fileType turns headers and rows into
        /// entities using settings and config. Nothing here catches a failure from the lookup or
        /// the conversion.
        /// </summary>
        public static List<PRIVERIOEntity> getEntityList(ImportSetting settings, MappingConfig config, FileType fileType, List<FileData> headers, List<List<FileData>> rows)
        {
            IMappingConverter converter = MappingConverterFactory.GetMappingConverter(fileType);
            List<PRIVERIOEntity> list = converter.GetList(settings, config, headers, rows);
            return list;
        }

        public static List<PRIVERIOEntity> getEntityList(ImportSetting settings, MappingConfig config, string filePath, FileData sheet)
        {
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("CALLED->", "Method: getEntityList", "filePath - ");
            }

            FileParserRequest request = new FileParserRequest();
            request.Entity = config.Entity;
            request.Path = filePath;
            request.DateFormat = settings.DateFormat;
            // The file type is decided from Entity, Path and DateFormat alone, before any sheet
            // fields are set. The same value later picks both the parser and the converter.
            FileType fileType = FileUtil.GetFileType(request);
            List<PRIVERIOEntity> list = null;
            try
            {
                if (sheet != null)
                {
                    // For sheet-based input, the sheet's Data serves as its name and its Index as
                    // its number; a missing index becomes -1.
                    request.SheetName = sheet.Data;
                    request.SheetNumber = Convert.ToInt32(sheet.Index ?? -1);
                }
                
                IFileParser parser = FileParserFactory.GetParser(fileType);
                List<FileData> headers = null;

                // Either the file supplies the headers, or, with GenerateHeaders set, the eight
                // synthetic headers are used. In that case AllRowsData is set on the request
                // before GetRows reads it.
                if(!settings.GenerateHeaders)
                {
                    headers = parser.GetHeaders(request);
                }
                else
                {
                    headers = new List<FileData>();
                    for (int i = 0; i < staticHeaders.Length; i++)
                    {
                        string headerVal = STATIC_HEADER_PREFIX + staticHeaders[i];
                        FileData fd = new FileData();
                        fd.Index = i;
                        fd.Data = headerVal;
                        headers.Add(fd);
                    }
                    request.AllRowsData = true;
                }

                // Rows are read after the header step, so the request already carries AllRowsData
                // when headers were generated.
                List<List<FileData>> rows = parser.GetRows(request);
                list = getEntityList(settings, config, fileType, headers, rows);
                return list;
            }
            catch (NotSupportedException)
            {
                // Unlike other errors, NotSupportedException goes up to the caller untouched.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, whether in parsing or in conversion, is logged and swallowed,
                // and control falls through to return null.
                LOG.Error(e);
            }
            // Reached only after such a logged failure, because the success path returns inside
            // the try.
            if (LOG.IsDebugEnabled)
            {
                LOG.Debug("RT<-", "Method: getEntityList", "filePath - ");
            }
            return null;

        }

        public static List<FileData> GetHeaders(ImportSetting settings, MappingConfig config, string filePath, FileData sheet)
        {
            // Mirrors the header step of getEntityList without reading rows. The result is null
            // when an exception other than NotSupportedException was logged; otherwise it is
            // whatever the parser or the static list produced.
            List<FileData> headers = null;
            FileParserRequest request = new FileParserRequest();
            request.Entity = config.Entity;
            request.Path = filePath;
            request.DateFormat = settings.DateFormat;  
            FileType fileType =  FileUtil.GetFileType(request);
            try
            {
                if (sheet != null)
                {
                    request.SheetName = sheet.Data;
                    request.SheetNumber = Convert.ToInt32(sheet.Index ?? -1);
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
                        string headerVal = STATIC_HEADER_PREFIX + staticHeaders[i];
                        FileData fd = new FileData();
                        fd.Index = i;
                        fd.Data = headerVal;
                        headers.Add(fd);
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
        /// Maps the config's entity to its PRIVERIO entity class; any entity not listed yields null.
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
        /// Copies by serializing obj to JSON with Json.NET and deserializing into obj's runtime
        /// type. A derived object passed as a base T therefore comes back as the derived type, and
        /// only what Json.NET writes out survives the copy.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            // The check uses the declared T, not the runtime type: MappingLine passes because it
            // carries [Serializable], while MappingLines lacks that attribute and throws. It runs
            // before the null check, so a null of a non-serializable T reports the serializable
            // message.
            if (!typeof(T).IsSerializable)
            {
                throw new Exception("The source object must be serializable");
            }

            if (Object.ReferenceEquals(obj, null))
            {
                throw new Exception("The source object must not be null");
            }

            T result = default(T);
            string serializeObject = JsonConvert.SerializeObject(obj); 
            result = (T)JsonConvert.DeserializeObject(serializeObject,obj.GetType());
            return result;
        }

    }
}
