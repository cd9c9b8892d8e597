/*
 * Collects the names of records that imported entities refer to, grouped by entity type, and
 * queries QBXML for those records so that ParseResponse can take up the answers. BuildReference is
 * the entry point, also handed out as a ReferenceBuilder delegate by GetDelegate. It picks one
 * Populate method by the job's entity type, loads file lookups into the static
 * ImportJob.LookupDict through BuildLookUp, then runs QueryQuickBooks for each referenced entity
 * type in parallel. QueryQuickBooks filters names by length and depth before it builds one query
 * per type, while PaginateAndFetchAll pulls a whole list page by page through the response
 * iterator. Failed requests are logged and not rethrown.
 */
namespace ImportService.Controller
{
 using Helper;
 using NLog;
 using QBService;
 using Renci.SshNet;
 using Dalteren.PRIVERIO;
 using Dalteren.Common;
 using Dalteren.Mapping;
 using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Xml;
 using System.Threading.Tasks;
 using System.Runtime.CompilerServices;
 using System.Web;

    public partial class RefController
    {
        /// <summary>
        /// Static logger shared by every call, including the parallel queries started by
        /// IterateAndFetchEntity.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(RefController));

        /// <summary>
        /// Defining where the mapping file resides and file group to be 
        /// used to get the specific entity look up values.
        /// </summary>
        private static string LOOKUP_FILE_GROUP = "FileLookups";

        /// <summary>
        /// Used to associate the build reference method with the Reference builder delegate
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReferenceBuilder GetDelegate()
        {
            // The delegate wraps BuildReference, so ReferenceBuilder must keep the same
            // (ImportJob, List<PRIVERIOEntity>) signature; changing either side breaks this line
            // at compile time.
            return new ReferenceBuilder(BuildReference);
        }

        /// <summary>
        /// Method to build the ref names for the set and fetch the look entity list
        /// </summary>
        /// <param name="job">Contains job context for the input and export</param>
        /// <param name="priverioEntities">list of objects to be updated with merged data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BuildReference(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            LOG.Info("Start BuildReference");

            // Starts empty, so an entity type not handled by the switch below still reaches
            // BuildLookUp and then queries nothing.
            Dictionary<EntityType, List<string>> refDict = new Dictionary<EntityType, List<string>>();

            // Exactly one Populate method runs, chosen by the job's own entity type; its
            // dictionary maps each referenced entity type to the names or numbers to look up. The
            // switch sits outside the try block, so an exception thrown while populating reaches
            // the caller.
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

            // Lookups are loaded before any query starts, so the table is filled before the
            // parallel work begins. Any exception from either step, including the
            // AggregateException that Parallel.ForEach raises, is logged here and BuildReference
            // still returns normally.
            try
            {
                BuildLookUp(job);
                IterateAndFetchEntity(job, refDict);
            }
            catch (Exception ex)
            {
                LOG.Error("Export Service Error: ", ex);
            }

            LOG.Info("End BuildReference");
        }

        /// <summary>
        /// Normalises keys for ImportJob.LookupDict: null becomes the empty string and other text
        /// is lowercased with the current culture, so "Main Office" and "MAIN OFFICE" both become
        /// "main office" and share one entry.
        /// </summary>
        private static string LookupFormat(string text) => text?.ToLower() ?? "";

        /// <summary>
        /// For each lookup category whose strategy is LOOKUP_DATA, reads the stored
        /// List&lt;FileLookup&gt; for that entity type from the FileLookups group and maps each
        /// normalised FileText to its QuickBooksName. A missing file, or one that is not that list
        /// type, yields null and is skipped. Entries go into the static ImportJob.LookupDict, which
        /// is shared across jobs, and this method never removes any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void BuildLookUp(ImportJob job)
        {
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Customer.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            // All categories write into one dictionary, so when two files contain the same text
            // the category loaded later wins. A text listed for both Customer and Account ends
            // with the Account's name, and Class, loaded last, overrides every earlier category.
            if (job.JobContext.ImportSetting.AccountLookUpStartegy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Account.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Vendor.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Employee.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Item.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            // Tax code lookups are read from the file stored under ItemSalesTax.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.ItemSalesTax.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });

            if (job.JobContext.ImportSetting.ClassLookUpStrategy == LookUpStrategy.LOOKUP_DATA)
                (ServiceFactory.FilePersistenceService.GetFile(LOOKUP_FILE_GROUP, EntityType.Class.ToString(),
                    typeof(List<FileLookup>)) as List<FileLookup>)?.ForEach(lu => { ImportJob.LookupDict[LookupFormat(lu.FileText)] = lu.QuickBooksName; });
        }
        /// <summary>
        /// Loop through the referenced entities and query each of them in parallel
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IterateAndFetchEntity(ImportJob job, Dictionary<EntityType, List<string>> refDict)
        {
            LOG.Debug("refDict.Count: {0}", refDict.Count);

            // RefThreadCount caps how many entity types are queried at once. A value of -1 lifts
            // the cap, while 0 or anything below -1 makes ParallelOptions throw, and
            // BuildReference logs that exception.
            int parallel = job.JobContext.RefThreadCount;

            Parallel.ForEach(refDict, new ParallelOptions() { MaxDegreeOfParallelism = parallel }, entityPair =>
            {
                // Each entity type gets one QueryQuickBooks call carrying its whole name list;
                // calls for different types may overlap.
                QueryQuickBooks(job, entityPair.Key, entityPair.Value);
            });

            LOG.Debug("End IterateAndFetchEntity");
        }

        /// <summary>
        /// Queries QBXML for all lookup entities
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PaginateAndFetchAll(ImportJob job, EntityType entity, string iteratorPosition = "Start", string iteratorId = "")
        {
            LOG.Debug("Rqesting {0} - iterator = {1}", entity.ToString(), iteratorId);
            XmlDocument xmlDoc = new XmlDocument();

            //QbXml Rq tag
            //CustomerQueryRq
            XmlElement root = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // Tag names are derived from the enum name, so Customer gives CustomerQueryRq and
            // CustomerQueryRs; renaming an EntityType member changes the XML that is sent.
            string tagStart = "" + entity.ToString() + "QueryRq";
            string tagEnd = "" + entity.ToString() + "QueryRs";
            string tagResult = "" + entity.ToString() + "Ret";

            XmlElement entityQueryRq = xmlDoc.CreateElement(tagStart);
            // Only iterator-capable entities get the iterator attributes and the 500-record page
            // size; other entity types are sent without paging attributes.
            if (EntityMetaData.HasIterator(entity))
            {
                entityQueryRq.SetAttribute("iterator", iteratorPosition);
                // iteratorID is only sent with "Continue"; the first page request carries
                // iterator="Start" alone.
                if (iteratorPosition == "Continue")
                    entityQueryRq.SetAttribute("iteratorID", iteratorId);

                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "500"));

            }

            // IncludeRetElement entries limit which fields come back; a null list from
            // EntityElements adds none.
            EntityElements(entity, job)?.ForEach(x => entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", x)));

            // OwnerID 0 is appended after the IncludeRetElement entries, for entity types that
            // EntityMetaData marks as having an owner ID.
            if (EntityMetaData.HasOwnerId(entity))
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));

            root.AppendChild(entityQueryRq);

            try
            {

                string result = QBReadService.ProcessQuery(xmlDoc.OuterXml);

                string iteratorRemainingCount = "0";

                // This status only changes job state for UnitOfMeasureSet, through
                // HandleUnsupportedFeatures. The response is still parsed afterwards and paging is
                // still checked.
                if (QbXmlUtils.ProcessResponseForTagAttribute(result, tagEnd, "statusMessage") == "No logged in QuickBooks user")
                {
                    HandleUnsupportedFeatures(job, entity);
                }

                // Handling Paginated requests
                iteratorRemainingCount = QbXmlUtils.ProcessResponseForTagAttribute(result, tagEnd, "iteratorRemainingCount");

                // ParseResponse runs before the paging decision, so each page is parsed before the
                // next one is requested.
                bool parseResult = ParseResponse(job, entity, result);

                // Paging continues only while the remaining count is non-empty, not "0", and
                // ParseResponse returned true. For example, with 1,200 matching records the first
                // response reports 700 remaining, the second 200 and the third 0, so three nested
                // calls run. Each page adds a stack frame.
                if (!string.IsNullOrEmpty(iteratorRemainingCount) && iteratorRemainingCount != "0" && parseResult)
                {
                    iteratorId = QbXmlUtils.ProcessResponseForTagAttribute(result, tagEnd, "iteratorID");
                    PaginateAndFetchAll(job, entity, "Continue", iteratorId);
                }
            }
            catch (Exception ex)
            {
                // An error stops paging at this level, and the caller only sees the log entry.
                LOG.Error("Error in customer request: {0} ", ex, entity.ToString());
            }
            LOG.Debug("End Requesting {0}", entity.ToString());
        }

        /// <summary>
        /// Switches off unit-of-measure support on the job when the UnitOfMeasureSet query reports
        /// no logged-in user; for any other entity the call changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleUnsupportedFeatures(ImportJob job, EntityType entity)
        {
            if (entity == EntityType.UnitOfMeasureSet)
                job.JobContext.IsUnitOfMeasureEnabled = false;

        }

        /// <summary>
        /// Should query by name or list-id
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void QueryQuickBooks(ImportJob job, EntityType entity, List<string> names)
        {
            // The guard keeps the name list from being joined unless debug output is on.
            if (LOG.IsDebugEnabled())
                LOG.Debug("Entity: {0}, Query Data- Ref Name/List ID: {1}", entity.ToString(), String.Join(";", names?.ToArray()));

            XmlDocument xmlDoc = new XmlDocument();

            //QbXml Rq tag
            //CustomerQueryRq
            XmlElement root = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string tagStart = "" + entity.ToString() + "QueryRq";
            string tagEnd = "" + entity.ToString() + "QueryRs";
            string tagResult = "" + entity.ToString() + "Ret";
            XmlElement entityQueryRq = xmlDoc.CreateElement(tagStart);

            // For all these entities use name instead of ListID
            string refType = EntityMetaData.GetEntityType(entity) == "Name" ? "EntityFilter" : "NameFilter";
            // Entity types whose metadata type is "Name" take the EntityFilter branch, and all
            // others take the NameFilter branch. namesCheckPass is cleared later when every name
            // was rejected.
            var namesCheckPass = true;

            // Null or empty names are dropped in both branches. In the EntityFilter branch, a name
            // that breaks a length or depth limit is also dropped silently, so it produces no
            // query element and no log entry.
            foreach (string name in names)
            {

                if (refType == "EntityFilter" && !string.IsNullOrEmpty(name))
                {
                    if (entity == EntityType.Customer
                        || entity == EntityType.Vendor
                        || entity == EntityType.OtherName
                        || entity == EntityType.Entity)
                    {

                        // Names are colon-separated levels: at most five levels, each of at most
                        // 41 characters. "A:B:C:D:E:F" has six levels and is skipped, while a
                        // five-level name with 41-character parts passes.
                        var nameLevels = name.Split(':');
                        if (nameLevels.Length > 5)
                            continue;

                        // FullName max length = 209
                        // Name max length 41
                        if (nameLevels.Where(x => x.Length >41).Count() > 0)
                            continue;
                    }
                    else if (entity == EntityType.Currency)
                    {

                        // Max length 64
                        if (name.Length > 64)
                            continue;
                    }
                    else if (entity == EntityType.SalesTaxCode)
                    {
                        // max lenght 3, quickbooks limitation
                        if (name.Length > 3)
                            continue;
                    }
                    else if (entity == EntityType.ShipMethod)
                    {
                        // max lenght is 15
                        if (name.Length > 15)
                            continue;
                    }
                    else if (entity == EntityType.CustomerMsg)
                    {
                        // max.lenght is 101
                        if (name.Length > 101)
                            continue;
                    }
                    else
                    {
                        // All remaining EntityFilter types use the same five-level rule but a
                        // 31-character limit per level. A 35-character single-level name is
                        // skipped here, though it would pass for a Customer.
                        var nameLevels = name.Split(':');
                        if (nameLevels.Length > 5)
                            continue;

                        // FullName max length = 159
                        // Name max length 31
                        if (nameLevels.Where(x => x.Length > 31).Count() > 0)
                            continue;
                    }

                    // The name is sent untrimmed as FullName, so leading or trailing spaces become
                    // part of the match.
                    entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "FullName", name));
                }
                else if (refType == "NameFilter" && !string.IsNullOrEmpty(name))
                {
                    // NameFilter names are trimmed before they are sent, unlike the EntityFilter
                    // branch. Transactions are named by their number.
                    var trimmedName = name.Trim();
                    // Types whose unique identifier is QBConstants.NUMBER are matched by
                    // RefNumber; all others are matched by FullName.
                    entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, EntityMetaData.EntityUniqueIdentifier(entity) == QBConstants.NUMBER ? "RefNumber" : "FullName", trimmedName));
                }
            }

            // Skip if there are no names in the requested item
            if (refType == "EntityFilter" && names != null && names.Count > 0 && entityQueryRq.GetElementsByTagName("FullName").Count == 0)
                namesCheckPass = false;


            // NameFilter requests carry two MatchCriterion elements, StartsWith then FullName, and
            // no IncludeRetElement list; EntityFilter requests get the IncludeRetElement list
            // instead.
            if (refType == "NameFilter")
            {
                entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "MatchCriterion", "StartsWith"));
                entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "MatchCriterion", "FullName"));
            }
            else
                EntityElements(entity, job)?.ForEach(x => entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", x)));

            // namesCheckPass is false only for an EntityFilter request whose non-empty name list
            // lost every name; a null or empty list keeps it true and relies on the node count
            // below. Counting children of the request element, a NameFilter request needs at least
            // one name element beside its two MatchCriterion elements to reach three. An
            // EntityFilter request with one FullName needs at least two IncludeRetElement entries.
            root.AppendChild(entityQueryRq);

            // Skip query if no entity filter
            var queryNodes = xmlDoc.SelectNodes("/QBXML/QBXMLMsgsRq/*/*");
            // The query is skipped when fewer than three nodes sit in the query request, or
            // when the name check failed.
            if (queryNodes.Count < 3 || !namesCheckPass)
                return;

            try
            {

                // A non-empty response is handed to ParseResponse, whose return value is ignored
                // here; an empty one is only logged.
                string result = QBReadService.ProcessQuery(xmlDoc.OuterXml);
                if (!string.IsNullOrEmpty(result))
                    ParseResponse(job, entity, result);
                else
                    LOG.Error("Response is empty for {0}: {1}", null, entity.ToString(), String.Join(";", names?.ToArray()));
            }
            catch (Exception ex)
            {
                // A failure for one entity type is logged with its names and does not stop the
                // other parallel queries.
                LOG.Error("Error in query {0}: {1}", ex, entity.ToString(), String.Join(";", names?.ToArray()));
            }

            LOG.Debug("End Query Data for {0}", entity.ToString());
        }
    }
}
