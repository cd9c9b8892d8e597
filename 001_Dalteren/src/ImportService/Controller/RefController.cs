/*
 * Resolves the entities that a job's records refer to by querying QuickBooks with qbXML and
 * passing each response to ParseResponse with the same job. BuildReference picks a Populate method
 * for the job's entity type, which yields a dictionary keyed by referenced EntityType. BuildLookUp
 * then loads any file-based name-to-ID lookups into the JobContext. IterateAndFetchEntity then
 * fetches every key of that dictionary in parallel through PaginateAndFetchAll, which requests
 * pages of results recursively while the response reports records. QueryQuickBooks instead builds
 * one query filtered by names or ListIDs, after dropping names that fail per-type length and level
 * rules. All of these methods share the static logger and the job object, including across
 * parallel workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Shared by every static method here, including calls made from Parallel.ForEach workers,
        /// so it is used from several threads at once.
        /// </summary>
        private static JobLogger LOG;
        /// <summary>
        /// Group passed to FilePersistenceService.GetFile for every lookup file; within the group
        /// each file is keyed by an EntityType name, for example the Customer lookup under
        /// "Customer".
        /// </summary>
        private static string LOOKUP_FILE_GROUP;

        /// <summary>
        /// Each call returns a new ReferenceBuilder delegate bound to BuildReference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReferenceBuilder GetDelegate()
        {
            return new ReferenceBuilder(BuildReference);
        }


        /// <summary>
        /// Runs three steps in order: collect reference names for the job's entity type, load file
        /// lookups, then fetch the referenced types from QuickBooks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BuildReference(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            LOG.Info("BuildReference - Start");
            // Starts empty, so an entity type with no case below leaves it empty; BuildLookUp
            // still runs, but IterateAndFetchEntity then has nothing to fetch.
            Dictionary<EntityType, List<string>> refDict = new Dictionary<EntityType, List<string>>();

            // Each case replaces the empty dictionary with the one its Populate method returns.
            // Only the dictionary keys are used afterwards, because IterateAndFetchEntity fetches
            // each key type in full and does not pass the name lists on.
            switch (job.JobContext.Entity)
            {
                case EntityType.Invoice:
                    refDict = PopulateInvoiceRefNames(job, priverioEntities);
                    break;
                case EntityType.Bill:
                    refDict = PopulateBillRefNames(job, priverioEntities);
                    break;
                case EntityType.SalesReceipt:
                    refDict = PopulateSRRefNames(job, priverioEntities);
                    break;
                case EntityType.ReceivePayment:
                    refDict = PopulatePaymentRefNames(job, priverioEntities);
                    break;
                case EntityType.Deposit:
                    refDict = PopulateDepositRefNames(job, priverioEntities);
                    break;
                case EntityType.JournalEntry:
                    refDict = PopulateJERefNames(job, priverioEntities);
                    break;
                case EntityType.TrialBalance:
                    refDict = PopulateTBRefNames(job, priverioEntities);
                    break;
                case EntityType.Check:
                    refDict = PopulateCheckRefNames(job, priverioEntities);
                    break;
                case EntityType.Charge:
                    refDict = PopulateChargeRefNames(job, priverioEntities);
                    break;
                case EntityType.BillPayment:
                    refDict = PopulateBillPaymentRefNames(job, priverioEntities);
                    break;
                case EntityType.CreditCardCharge:
                    refDict = PopulateCcChargeRefNames(job, priverioEntities);
                    break;
                case EntityType.CreditCardCredit:
                    refDict = PopulateCcCreditRefNames(job, priverioEntities);
                    break;
                case EntityType.CreditMemo:
                    refDict = PopulateCreditMemoRefNames(job, priverioEntities);
                    break;
                case EntityType.Estimate:
                    refDict = PopulateEstimateRefNames(job, priverioEntities);
                    break;
                case EntityType.PurchaseOrder:
                    refDict = PopulatePORefNames(job, priverioEntities);
                    break;
                case EntityType.SalesOrder:
                    refDict = PopulateSORefNames(job, priverioEntities);
                    break;
                case EntityType.VendorCredit:
                    refDict = PopulateVCRefNames(job, priverioEntities);
                    break;
                case EntityType.TimeTracking:
                    refDict = PopulateTTRefNames(job, priverioEntities);
                    break;
                case EntityType.BankStatement:
                    refDict = PopulateBankStmtRefNames(job, priverioEntities);
                    break;
                case EntityType.CreditCardStatement:
                    refDict = PopulateCcStmtRefNames(job, priverioEntities);
                    break;
                case EntityType.InventoryAdjustment:
                    refDict = PopulateInvAdjRefNames(job, priverioEntities);
                    break;
                case EntityType.TransferInventory:
                    refDict = PopulateInvTransferRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemReceipt:
                    refDict = PopulateItemReceiptRefNames(job, priverioEntities);
                    break;
                case EntityType.Transfer:
                    refDict = PopulateTransferRefNames(job, priverioEntities);
                    break;
                case EntityType.VehicleMileage:
                    refDict = PopulateVMRefNames(job, priverioEntities);
                    break;
                case EntityType.Customer:
                    refDict = PopulateCustomerRefNames(job, priverioEntities);
                    break;
                case EntityType.Item:
                    refDict = PopulateItemRefNames(job, priverioEntities);
                    break;
                case EntityType.Class:
                    refDict = PopulateClassRefNames(job, priverioEntities);
                    break;
                case EntityType.Account:
                    refDict = PopulateAccountRefNames(job, priverioEntities);
                    break;
                case EntityType.Employee:
                    refDict = PopulateEmployeeRefNames(job, priverioEntities);
                    break;
                case EntityType.Vendor:
                    refDict = PopulateVendorRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemInventoryAssembly:
                    refDict = PopulateItemAssemblyRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemDiscount:
                    refDict = PopulateItemDiscountRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemFixedAsset:
                    refDict = PopulateIFARefNames(job, priverioEntities);
                    break;
                case EntityType.ItemSalesTax:
                    refDict = PopulateISTRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    refDict = PopulateISTGRefNames(job, priverioEntities);
                    break;
                case EntityType.OtherName:
                    refDict = PopulateONRefNames(job, priverioEntities);
                    break;
                case EntityType.ItemPayment:
                    refDict = PopulateItemPaymentRefNames(job, priverioEntities);
                    break;
                case EntityType.PriceLevel:
                    refDict = PopulatePriceLevelRefNames(job, priverioEntities);
                    break;
            }

            // An exception from either call, including one from BuildLookUp that skips the fetch
            // step entirely, is logged and swallowed, so BuildReference always returns normally to
            // its caller.
            try
            {
                BuildLookUp(job);
                IterateAndFetchEntity(job, refDict);
            }
            catch (Exception e)
            {
                LOG.Error("BuildReference - PRIVERIO to QBXML Error", e);
            }
            LOG.Info("BuildReference - End");

        }

        /// <summary>
        /// Fills the JobContext lookup collections only for the types whose strategy is
        /// LOOKUP_DATA; the other strategies leave their collections untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BuildLookUp(ImportJob job)
        {
            // Every block below follows this pattern: read the file named after the type as
            // List<FileLookup>, then add each entry's QBName mapped to its QBItemId. If GetFile
            // returns null or another type, the as cast yields null and ?. skips the block without
            // error.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Customer.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpCustomer.Add(f.QBName, f.QBItemId));
            }

            if (job.JobContext.ImportSetting.AccountLookUpStartegy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Account.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpAccount.Add(f.QBName, f.QBItemId));
            }

            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Vendor.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpVendor.Add(f.QBName, f.QBItemId));
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Employee.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpEmployee.Add(f.QBName, f.QBItemId));

            }

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Item.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpItem.Add(f.QBName, f.QBItemId));
            }

            // Tax codes are read from the file keyed by ItemSalesTax and stored in
            // FileLookUpTaxCode.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.ItemSalesTax.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpTaxCode.Add(f.QBName, f.QBItemId));
            }

            if (job.JobContext.ImportSetting.ClassLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
            {
                (Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP,
                        EntityType.Class.ToString(),
                        typeof(List<FileLookup>)) as List<FileLookup>)?
                    .ForEach(f => job.JobContext.FileLookUpClass.Add(f.QBName, f.QBItemId));
            }
        }

        /// <summary>
        /// will go through the entity names and fetch them in parallel
        /// </summary>
        /// <param name="job"></param>
        /// <param name="refDict"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IterateAndFetchEntity(ImportJob job, Dictionary<EntityType, List<string>> refDict)
        {
            // The count logged is the number of distinct referenced types, not the number of names
            // collected.
            LOG.Debug("IterateAndFetchEntity - Start. Entities Count {0}", refDict.Count);
            // Passed to ParallelOptions as given: -1 means no limit, and 0 makes Parallel.ForEach
            // throw ArgumentOutOfRangeException, which BuildReference then catches and logs.
            var maxDegreeOfParallelism = job.JobContext.RefThreadCount;

            // Each referenced type gets one independent paginated fetch on a worker thread. All
            // workers share the same job, so whatever PaginateAndFetchAll and ParseResponse touch
            // through it is reached concurrently.
            Parallel.ForEach(refDict, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, (keyValuePair) =>
            {
                PaginateAndFetchAll(job, keyValuePair.Key);
            });
            LOG.Debug("IterateAndFetchEntity - End");
        }

        /// <summary>
        /// The default arguments make the first call a "Start" request with no iterator ID. Later
        /// pages come from the method calling itself with the ID from the previous response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PaginateAndFetchAll(ImportJob job, EntityType entity, string iteratorPosition = "Start", string iteratorId = "")
        {
            LOG.Debug("PaginateAndFetchAll - Start. Entity: {0} IteratorId {1}", entity.ToString(), iteratorId);
            XmlDocument xmlDoc = new XmlDocument();
            // The envelope is prepared at QBSessionManager.MaxVersion; the query element built
            // below is appended to the returned messages element.
            XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // Element names are built by appending constant suffixes to the enum name, so the enum
            // member names must match the qbXML entity names for the request to be valid.
            string queryRqName = entity + ImportService.Helper.Constants.QBXML_MSG_RQ;
            string queryRsName = entity + ImportService.Helper.Constants.QBXML_MSG_RS;
            string rqElementName = entity + ImportService.Helper.Constants.QBXML_QUERY_RQ;
            XmlElement entityQueryRq = xmlDoc.CreateElement(queryRqName);

            // Only iterator-capable types get paging attributes, with a fixed page size of 100
            // records per request.
            if (Dalteren.PRIVERIO.EntityMetaData.HasIterator(entity))
            {
                entityQueryRq.SetAttribute("iterator", iteratorPosition);
                // The iterator ID is sent only on continuation requests; a Start request carries
                // none.
                if (iteratorPosition == "Continue")
                {
                    entityQueryRq.SetAttribute("iteratorID", iteratorId);
                }

                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "100"));
            }

            // EntityElements may return null, in which case no extra fields are added. Each
            // element's value is read from the job's PriverioEntity by the element name.
            EntityElements(entity, job)?.ForEach(e => entityQueryRq.AppendChild(QbXmlUtils
                    .CreateXmlElement(xmlDoc, e, job.JobContext.PriverioEntity.GetValue(e.ToString()))));
            
            // Types that support owner IDs get an OwnerID element with value "0".
            if(Dalteren.PRIVERIO.EntityMetaData.HasOwnerId(entity))
            {
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, Dalteren.PRIVERIO.Constants.OWNER_ID,"0"));
            }

            qbXmlMsgsRq.AppendChild(entityQueryRq);
            try
            {
                string qbResults = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                var statusSeverity = QbXmlUtils.ProcessResponseForTagAttribute(qbResults, queryRsName, Constants.XML_QUERY_RS_STATUS_SEVERITY);
                // An Error severity does not stop processing: HandleUnsupportedFeatures records
                // it, and the return count and ParseResponse below still run on the same response.
                if (statusSeverity == "Error")
                {
                    HandleUnsupportedFeatures(job, entity);
                }
                var retCount = QbXmlUtils.ProcessResponseForTagAttribute(qbResults, queryRsName, Constants.XML_QUERY_RS_ATTR_RET_CNT);
                var isSuccessful = ParseResponse(job, entity, qbResults);
                // Paging continues only while the response reports a nonblank, nonzero count and
                // parsing succeeded. For example, reported counts of 100, 100, 50 and then 0 give
                // four requests, and the fourth stops the recursion. Each page adds one stack
                // frame.
                if (!string.IsNullOrEmpty(retCount) && retCount != "0" && isSuccessful)
                {
                    iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(qbResults, queryRsName, Constants.XML_QUERY_RS_ATTR_ITER_ID);
                    PaginateAndFetchAll(job, entity, Constants.XML_QUERY_RS_ITER_CONTINUE, iteratorId);
                }
            }
            catch (Exception e)
            {
                // A failure stops paging for this entity only; pages parsed before it remain, and
                // the other parallel entities carry on.
                LOG.Error("PaginateAndFetchAll - Error while fetching entity from QB. Entity :{0}", e, entity.ToString());
            }

            LOG.Debug("PaginateAndFetchAll - End. Entity: {0}", entity.ToString());
        }


        /// <summary>
        /// Of all entity types, only UnitOfMeasureSet triggers an action: an error response clears
        /// the job's unit-of-measure flag. Errors for every other type are ignored here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleUnsupportedFeatures(ImportJob job, EntityType entity)
        {
            if (entity == Dalteren.PRIVERIO.EntityType.UnitOfMeasureSet)
            {
                job.JobContext.IsUnitOfMeasureEnabled = false;
            }
                      
        }

        /// <summary>
        /// Builds one query filtered by the given names or ListIDs, depending on the entity's
        /// metadata type, and sends it only if at least one filter survives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void QueryQuickBooks(ImportJob job, EntityType entity, List<string> names)
        {
            // The joined name list is built only when debug logging is on.
            if (LOG.IsDebugEnabled())
            {
                LOG.Debug("QueryQuickBooks - Start. Entity: {0} Names : {1} ", entity.ToString(), string.Join(",", names?.ToArray()));
            }

            XmlDocument xmlDoc = new XmlDocument();
            XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string queryRqName = entity + Constants.QBXML_MSG_RQ;
            string queryRsName = entity + Constants.QBXML_MSG_RS;
            string rqElementName = entity + Constants.QBXML_QUERY_RQ;
            XmlElement entityQueryRq = xmlDoc.CreateElement(queryRqName);

            // Decides whether each entry in names is treated as a name (complete-name element) or
            // as a ListID.
            string entityType = Dalteren.PRIVERIO.EntityMetaData.GetEntityType(entity);
            bool hasNames = true;

            foreach (string name in names)
            {
                // Blank or null entries are skipped for both kinds of filter.
                if (entityType == Constants.ENTITY_TYPE_NAME && !string.IsNullOrEmpty(name))
                {
                    if (entity == EntityType.Customer ||
                        entity == EntityType.Vendor ||
                        entity == EntityType.OtherName ||
                        entity == EntityType.Entity)
                    {
                        // Names split on ':' into hierarchy levels; a name with more than five
                        // levels is dropped, for example "A:B:C:D:E:F" with six levels. A name
                        // with any level beginning with ANT_WEB_SERVICE_KEYWORD is also left out.
                        string[] nameLevels = name.Split(':');
                        if (nameLevels.Length > 5)
                        {
                            continue;
                        }
                        if (nameLevels.Where(s => s.StartsWith(Constants.ANT_WEB_SERVICE_KEYWORD)).Count() <= 0)
                        {
                            entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                        }

                    }
                    else if (entity == EntityType.Currency)
                    {
                        // Currency names longer than 64 characters are dropped without notice.
                        if (name.Length <= 64)
                        {
                            entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                        }
                    }
                    else if (entity == EntityType.SalesTaxCode)
                    {
                        // Sales tax codes longer than 3 characters are dropped: "Tax" is kept,
                        // "Taxable" (7) is not.
                        if (name.Length <= 3)
                        {
                            entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                        }
                    }
                    else if (entity == EntityType.ShipMethod)
                    {
                        // Ship method names longer than 15 characters are dropped.
                        if (name.Length <= 15)
                        {
                            entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                        }
                    }
                    else if (entity == EntityType.CustomerMsg)
                    {
                        // Customer message names longer than 101 characters are dropped.
                        if (name.Length <= 101)
                        {
                            entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                        }
                    }
                    else
                    {
                        // Any other name-based type applies the same five-level and keyword rules
                        // as customers, using continue instead of a nested if.
                        string[] nameLevels = name.Split(':');
                        if (nameLevels.Length > 5)
                        {
                            continue;
                        }
                        if (nameLevels.Where(s => s.StartsWith(Constants.ANT_WEB_SERVICE_KEYWORD)).Count() > 0)
                        {
                            continue;
                        }
                        entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.COMPLETE_NAME_ELEMENT, name));
                    }
                }
                else if (entityType == Constants.ENTITY_TYPE_LIST_ID && !string.IsNullOrEmpty(name))
                {
                    // ListIDs are trimmed of surrounding whitespace; no length or level checks
                    // apply to them.
                    string trimmedName = name.Trim();
                    entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, Constants.QBXML_LIST_ID, trimmedName));
                }
            }

            // If names were supplied but every one was filtered out, the query is not sent.
            // Otherwise it would go out with no name filter at all.
            if (entityType == Constants.ENTITY_TYPE_NAME && names != null && names.Count > 0 &&
                entityQueryRq.GetElementsByTagName(Constants.COMPLETE_NAME_ELEMENT).Count == 0)
            {
                hasNames = false;
            }

            // ListID queries get OwnerID elements appended instead of the EntityElements fields
            // used for name queries.
            if (entityType == Constants.ENTITY_TYPE_LIST_ID)
            {
                entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "OwnerID", "0"));
                entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "OwnerID", Constants.QBXML_LIST_ID));
            }
            else
            {
                EntityElements(entity, job)?.ForEach(e =>
                    entityQueryRq.AppendChild(QbXmlUtils
                        .CreateXmlElement(xmlDoc, e, job.JobContext.PriverioEntity.GetValue(e.ToString())))
                );
            }


            qbXmlMsgsRq.AppendChild(entityQueryRq);
            // The request is sent only when QBXMLMsgsRq has at least three child elements and the
            // name filter survived. Otherwise the method returns without contacting QuickBooks and
            // without the End debug log.
            if (xmlDoc.SelectNodes("/QBXML/QBXMLMsgsRq/*").Count < 3 || !hasNames)
            {
                return;
            }

            try
            {
                string qbResults = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                // Unlike PaginateAndFetchAll, the ParseResponse result is ignored and no paging
                // follows. An empty or null response is logged as an error with no exception.
                if (!string.IsNullOrEmpty(qbResults))
                {
                    ParseResponse(job, entity, qbResults);
                }
                else
                {
                    LOG.Error("PaginateAndFetchAll - Error while fetching entity from QB. Entity :{0} Names {1}.", null, entity.ToString(), string.Join(",", names?.ToArray()));
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged with the entity and names and then swallowed, so the
                // caller continues.
                LOG.Error("PaginateAndFetchAll - Error while fetching entity from QB. Entity :{0} Names {1}.", e, entity.ToString(), string.Join(",", names?.ToArray()));
            }
            LOG.Debug("QueryQuickBooks - End. Entity: {0}", entity.ToString());
        }
    }
}
