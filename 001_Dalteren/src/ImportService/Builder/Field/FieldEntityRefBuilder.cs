/*
 * Resolves a name to the ListID of a QuickBooks list record and creates records that are missing,
 * with a local cache checked before any qbXML query. FetchEntity and FetchCompleteEntity ask
 * DBHelper first. On a miss they query QuickBooks in one of two ways: by exact FullName, or by a
 * first-word StartsWith filter followed by a case- and space-insensitive match on the client. Any
 * hit is written back to the cache. CreateFqnEntity walks a colon-separated path one level at a
 * time, looking each level up and calling CreateEntity under the parent's ListID when that level
 * is missing. CreateEntity sends an AddRq, records the new ListID in the job's execution
 * dictionary and the cache, and turns duplicate (vendor) or missing-field responses into errors on
 * the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Dalteren;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using ImportService.Helper;
using ImportService.PRIVERIO;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// All members are static and the only shared state is the logger, so calls need no instance or
    /// setup order.
    /// </summary>
    public class FieldEntityRefBuilder
    {
        private static readonly JobLogger LOG = JobLogger.getLogger(typeof(FieldEntityRefBuilder));

        /// <summary>
        /// Resolves builderContext.Name to a ListID. It checks the cache first and then, for every
        /// type except Template, ItemSites and SalesRep, checks QuickBooks. It returns null when
        /// nothing is found, and also when Name is null or empty, even if the cache lookup returned
        /// a record.
        /// </summary>
        public static string FetchEntity(ImportJob job, BuilderContext builderContext, EntityType entity, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
        {
            // Set before the cache lookup, which receives this same context; the caller's context
            // is changed by this assignment.
            builderContext.EntityType = entity.ToString();

            var genericEntityDetail = DBHelper.FetchEntity(builderContext, lookUpStrategy);

            string entityId = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // A cache record counts as a hit only if its ListID is non-empty; a record without
                // one falls through to QuickBooks.
                if (genericEntityDetail != null && !string.IsNullOrEmpty(genericEntityDetail.ListID))
                {
                    LOG.Debug("{0} found in cache: {1}", entity.ToString(), builderContext.Name);
                    entityId = genericEntityDetail.ListID;
                }
                else if (entity != EntityType.Template && entity != EntityType.ItemSites && entity != EntityType.SalesRep)
                {
                    // Names flagged as strictly full, names containing a colon (a path such as
                    // "Parent:Child") and Items go through the exact FullName query. All other
                    // names go through FetchEntityByRegex, which gets no job here and so uses the
                    // first-word StartsWith filter, or no filter at all for PriceLevel. Either
                    // response is then reduced to its ListID.
                    entityId = QbXmlUtils.ProcessResponseForTag((builderContext.StrictlyFullName || builderContext.Name.Contains(":") || entity == EntityType.Item) ? FetchEntityFromQuickBooks(builderContext, entity) : FetchEntityByRegex(builderContext, entity), "ListID");
                    
                    if (!string.IsNullOrEmpty(entityId))
                    {
                        LOG.Debug("{0} found in QB: {1} having txn number: {2} inserting in local DB", entity.ToString(), builderContext.Name, builderContext.TxnNumber);                        
                        // The hit is cached with Name as both its name and full name, so a later
                        // cache lookup of the same name can find it without a QuickBooks query.
                        DBHelper.Insert(new GenericEntityDetail(entityId, entity.ToString(), builderContext.Name, builderContext.Name, null));
                    }
                    else
                    {
                        LOG.Debug("{0} not found in cache: {1} having txn number: {2}", entity.ToString(), builderContext.Name, builderContext.TxnNumber);                      
                    }
                }
            }
            return entityId;
        }

        /// <summary>
        /// Same lookup as FetchEntity, but it returns the whole GenericEntityDetail instead of the
        /// ListID. Unlike FetchEntity, the choice of the exact query ignores StrictlyFullName. When
        /// Name is empty, the cache result is returned as it came back, possibly non-null.
        /// </summary>
        public static GenericEntityDetail FetchCompleteEntity(ImportJob job, BuilderContext builderContext, EntityType entity, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
        {
            builderContext.EntityType = entity.ToString();

            var genericEntityDetail = DBHelper.FetchEntity(builderContext, lookUpStrategy);

            string entityId = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                if (genericEntityDetail != null && !string.IsNullOrEmpty(genericEntityDetail.ListID))
                {
                    LOG.Debug("{0} found in cache: {1}", entity.ToString(), builderContext.Name);
                    entityId = genericEntityDetail.ListID;
                }
                else if (entity != EntityType.Template && entity != EntityType.ItemSites && entity != EntityType.SalesRep)
                {
                    entityId = QbXmlUtils.ProcessResponseForTag((builderContext.Name.Contains(":") || entity == EntityType.Item) ? FetchEntityFromQuickBooks(builderContext, entity) : FetchEntityByRegex(builderContext, entity), "ListID");

                    if (!string.IsNullOrEmpty(entityId))
                    {
                        LOG.Debug("{0} found in QB: {1} having txn number: {2} inserting in local DB", entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                        // The new record replaces the empty cache result, so the caller receives
                        // what was just cached.
                        genericEntityDetail = new GenericEntityDetail(entityId, entity.ToString(), builderContext.Name, builderContext.Name, null);
                        DBHelper.Insert(genericEntityDetail);
                    }
                    else
                    {
                        LOG.Debug("{0} not found in cache: {1} having txn number: {2}", entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                    }
                }
            }
            // This returns the cache record, or the record cached from QuickBooks when the cache
            // did not have it.
            return genericEntityDetail;
        }

        /// <summary>
        /// Sends a TypeQueryRq with a single FullName filter and returns the raw response text. For
        /// example, Customer with Name "Acme:East" builds CustomerQueryRq/FullName "Acme:East". A
        /// QBException is logged and yields null; other exceptions reach the caller.
        /// </summary>
        public static string FetchEntityFromQuickBooks(BuilderContext builderContext, EntityType entity)
        {
            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "QueryRq";
            XmlElement entityElement = xmlDocument.CreateElement(entityType);
            entityElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FullName", builderContext.Name));

            qbxmlElement.AppendChild(entityElement);

            string response = null;
            try
            {
                response = QBReadService.ProcessQuery(xmlDocument.OuterXml);
            }
            catch (QBException ex)
            {
                LOG.Error("Exception while retrieveing {0}: {1} in QB having txn number: {2}", ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
            }

            return response;
        }

        /// <summary>
        /// Returns the single Ret element, as XML text, whose Name or FullName equals
        /// builderContext.Name once both are lower-cased and stripped of spaces. Returns null when
        /// the name is empty, nothing matches, the status is not OK, or a logged exception occurs.
        /// </summary>
        public static string FetchEntityByRegex(BuilderContext builderContext, EntityType entity, ImportJob job = null)
        {
            if (string.IsNullOrEmpty(builderContext.Name)) return null;

            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "QueryRq";
            XmlElement entityElement = xmlDocument.CreateElement(entityType);

            // Trimmed once here; this trimmed value feeds both the query and the comparison below.
            var name = builderContext.Name.Trim();

            // Without a job the strategy stays FULL_NAME, which in this method means the prefix
            // query, not an exact FullName query.
            LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME;
            if (job != null)
            {
                // With EXACT_NAME the request filters on FullName directly, and the NameFilter
                // block below is skipped.
                if (entity == EntityType.Customer && job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
                {
                    lookUpStrategy = LookUpStrategy.EXACT_NAME;
                    entityElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FullName", name));
                }
                else if (entity == EntityType.Vendor && job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
                {
                    lookUpStrategy = LookUpStrategy.EXACT_NAME;
                    entityElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FullName", name));
                }
            }
            // PriceLevel requests get no NameFilter, so the request is not narrowed by name and
            // only the comparison on the client picks the record.
            if (lookUpStrategy != LookUpStrategy.EXACT_NAME && entity != EntityType.PriceLevel)
            {
                XmlElement nameElement = xmlDocument.CreateElement("NameFilter");
                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "MatchCriterion", "StartsWith"));

                // Only the first word narrows the request. For example, "Acme Corp Ltd" is sent as
                // StartsWith "Acme", which may also return "Acme Supplies"; the exact pick happens
                // after the response.
                var nameWords = name.Split(' ');
                var startsWith = nameWords?.ElementAt(0);

                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Name", startsWith));

                entityElement.AppendChild(nameElement);
            }

            qbxmlElement.AppendChild(entityElement);

            string response = null;

            try
            {
                var fetchedResponse = QBReadService.ProcessQuery(xmlDocument.OuterXml);

                string entityRetType = entity + "QueryRs";

                if (QbXmlUtils.FetchStatusCode(fetchedResponse, entityRetType) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    string entityRet = entity + "Ret";

                    // For Entity queries, customer, vendor, employee and other-name record tags are
                    // rewritten to the Entity record name before parsing, so that one descendant
                    // search covers them.
                    if (entity == EntityType.Entity)
                    {
                        // For example, "<VendorRet>" and "</VendorRet>" become "<EntityRet>" and
                        // "</EntityRet>"; the lookbehind leaves the "<" or "</" in place.
                        fetchedResponse = Regex.Replace(fetchedResponse, "(?<=</?)(Customer|Vendor|Employee|OtherName)Ret>", entityRet + ">");
                    }

                    var xddDoc = XDocument.Parse(fetchedResponse);

                    // Comparison key is lower-cased with every space removed, so "Acme  Corp"
                    // matches "acmecorp"; punctuation and other whitespace still count.
                    var trimmedName = name?.ToLower().Replace(" ", "");
                    // The first matching record in document order wins, and later matches are
                    // ignored.
                    foreach (XElement entityRetElement in xddDoc.Descendants(entityRet))
                    {
                        var nameXElement = entityRetElement.Elements("Name")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                        var fullNameXElement = entityRetElement.Elements("FullName")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                        if (nameXElement != null || fullNameXElement != null)
                        {
                            // Only the matching element is serialised, so callers read the ListID
                            // from this fragment rather than from the full response.
                            response = entityRetElement.ToString();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Exception while retrieving entity by regex {0}: {1} in QB having txn number: {2}", ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                // A QBException whose QBErrorMessage reports an XML parse failure is rethrown to
                // the caller. Every other exception is logged and leads to a null return,
                // including a parse error raised by XDocument.
                if (ex is QBException && !string.IsNullOrEmpty((ex as QBException)?.QBErrorMessage) && (ex as QBException).QBErrorMessage.Contains("QuickBooks found an error when parsing the provided XML text stream."))
                {
                    throw;
                }
            }

            return response;
        }

        /// <summary>
        /// Account counterpart of FetchEntityByRegex. The strategy comes from the job's
        /// AccountLookUpStartegy, so job must be non-null. Name must also be non-null, since there
        /// is no empty-name guard before Trim. EXACT_NAME sends a FullName filter and any other
        /// value sends the first-word StartsWith filter. Matching, the Entity tag rewrite and error
        /// handling follow FetchEntityByRegex.
        /// </summary>
        public static string FetchAccountByRegex(BuilderContext builderContext, EntityType entity, ImportJob job)
        {
            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "QueryRq";
            XmlElement entityElement = xmlDocument.CreateElement(entityType);

            var accountLookUpStrategy = job.JobContext.ImportSetting.AccountLookUpStartegy;

            var name = builderContext.Name.Trim();

            if (accountLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                XmlElement nameElement = xmlDocument.CreateElement("NameFilter");
                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "MatchCriterion", "StartsWith"));

                var nameWords = name.Split(' ');
                var startsWith = nameWords?.ElementAt(0);

                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Name", startsWith));

                entityElement.AppendChild(nameElement);
            }
            else
            {
                entityElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FullName", name));
            }

            qbxmlElement.AppendChild(entityElement);

            string response = null;

            try
            {
                var fetchedResponse = QBReadService.ProcessQuery(xmlDocument.OuterXml);

                string entityRetType = entity + "QueryRs";

                if (QbXmlUtils.FetchStatusCode(fetchedResponse, entityRetType) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    string entityRet = entity + "Ret";

                    if (entity == EntityType.Entity)
                    {
                        fetchedResponse = Regex.Replace(fetchedResponse, "(?<=</?)(Customer|Vendor|Employee|OtherName)Ret>", entityRet + ">");
                    }
                    var xddDoc = XDocument.Parse(fetchedResponse);

                    var trimmedName = name?.ToLower().Replace(" ", "");
                    foreach (XElement entityRetElement in xddDoc.Descendants(entityRet))
                    {
                        var nameXElement = entityRetElement.Elements("Name")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                        var fullNameXElement = entityRetElement.Elements("FullName")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                        if (nameXElement != null || fullNameXElement != null)
                        {
                            response = entityRetElement.ToString();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Exception while retrieving entity by regex {0}: {1} in QB having txn number: {2}", ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (ex is QBException && !string.IsNullOrEmpty((ex as QBException)?.QBErrorMessage) && (ex as QBException).QBErrorMessage.Contains("QuickBooks found an error when parsing the provided XML text stream."))
                {
                    throw;
                }
            }

            return response;
        }

        /// <summary>
        /// Item lookup that returns the whole parsed response with every non-matching item record
        /// removed, not a single Ret element. On a non-OK status the parsed response is returned
        /// unfiltered. Null comes back when the query or the parse throws a logged exception.
        /// </summary>
        public static string FetchItemByRegex(BuilderContext builderContext, EntityType entity, ImportJob job)
        {
            XDocument xddDoc = null;

            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "QueryRq";
            XmlElement entityElement = xmlDocument.CreateElement(entityType);

            // Strategy comes from the job's ItemLookUpStrategy; job and Name must both be
            // non-null.
            var itemLookUpStrategy = job.JobContext.ImportSetting.ItemLookUpStrategy;

            var name = builderContext.Name.Trim();

            if (itemLookUpStrategy != LookUpStrategy.EXACT_NAME)
            {
                XmlElement nameElement = xmlDocument.CreateElement("NameFilter");
                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "MatchCriterion", "StartsWith"));

                var nameWords = name.Split(' ');
                var startsWith = nameWords?.ElementAt(0);

                nameElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Name", startsWith));

                entityElement.AppendChild(nameElement);
            }
            else
            {
                entityElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FullName", name));
            }

            qbxmlElement.AppendChild(entityElement);

            try
            {
                var fetchedResponse = QBReadService.ProcessQuery(xmlDocument.OuterXml);

                // Parsed before the status check, so the document exists both for the filtering
                // below and for the return value.
                xddDoc = XDocument.Parse(fetchedResponse);

                string entityRetType = entity + "QueryRs";

                if (QbXmlUtils.FetchStatusCode(fetchedResponse, entityRetType) == QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    // Only Ret tag names that appear somewhere in the raw text are searched.
                    // Descendants matches exact names, so each record is visited under its own tag
                    // only.
                    List<string> itemRetAttributes = new List<string>();

                    if (fetchedResponse.Contains("ItemInventoryRet"))
                        itemRetAttributes.Add("ItemInventoryRet");

                    if (fetchedResponse.Contains("ItemInventoryAssemblyRet"))
                        itemRetAttributes.Add("ItemInventoryAssemblyRet");

                    if (fetchedResponse.Contains("ItemNonInventoryRet"))
                        itemRetAttributes.Add("ItemNonInventoryRet");

                    if (fetchedResponse.Contains("ItemGroupRet"))
                        itemRetAttributes.Add("ItemGroupRet");

                    if (fetchedResponse.Contains("ItemDiscountRet"))
                        itemRetAttributes.Add("ItemDiscountRet");

                    if (fetchedResponse.Contains("ItemPaymentRet"))
                        itemRetAttributes.Add("ItemPaymentRet");

                    if (fetchedResponse.Contains("ItemSubtotalRet"))
                        itemRetAttributes.Add("ItemSubtotalRet");

                    if (fetchedResponse.Contains("ItemSalesTaxGroupRet"))
                        itemRetAttributes.Add("ItemSalesTaxGroupRet");

                    if (fetchedResponse.Contains("ItemSalesTaxRet"))
                        itemRetAttributes.Add("ItemSalesTaxRet");

                    if (fetchedResponse.Contains("ItemOtherChargeRet"))
                        itemRetAttributes.Add("ItemOtherChargeRet");

                    if (fetchedResponse.Contains("ItemServiceRet"))
                        itemRetAttributes.Add("ItemServiceRet");

                    if (fetchedResponse.Contains("ItemFixedAssetRet"))
                        itemRetAttributes.Add("ItemFixedAssetRet");

                    // Non-matching records are collected and removed after both loops. Removing an
                    // element while Descendants is still being enumerated would disturb that
                    // enumeration.
                    List<XElement> xddUpdateElements = new List<XElement>();

                    var trimmedName = name?.ToLower().Replace(" ", "");
                    foreach (var itemRetAttribute in itemRetAttributes)
                    {
                        foreach (XElement itemRetElement in xddDoc.Descendants(itemRetAttribute))
                        {
                            var nameXElement = itemRetElement.Elements("Name")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                            var fullNameXElement = itemRetElement.Elements("FullName")?.FirstOrDefault(x => x.Value?.ToLower().Replace(" ", "") == trimmedName);

                            // Every matching record is kept, so several items with the same key
                            // after lower-casing and space removal can remain in the result.
                            if (nameXElement == null && fullNameXElement == null)
                            {
                                xddUpdateElements.Add(itemRetElement);
                            }
                        }
                    }
                    xddUpdateElements.ForEach(x => x.Remove());
                }
            }
            catch (Exception ex)
            {
                LOG.Error("Exception while retrieving entity by regex {0}: {1} in QB having txn number: {2}", ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (ex is QBException && !string.IsNullOrEmpty((ex as QBException)?.QBErrorMessage) && (ex as QBException).QBErrorMessage.Contains("QuickBooks found an error when parsing the provided XML text stream."))
                {
                    throw;
                }
            }

            return xddDoc?.ToString();
        }

        /// <summary>
        /// Sends a TypeQueryRq with no filter elements, for example AccountQueryRq, so the request
        /// is not narrowed by name, and returns the raw response. Any exception is logged and
        /// yields null.
        /// </summary>
        public static string FetchComplete(EntityType entity)
        {
            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "QueryRq";
            XmlElement entityElement = xmlDocument.CreateElement(entityType);

            qbxmlElement.AppendChild(entityElement);

            string response = null;
            try
            {
                response = QBReadService.ProcessQuery(xmlDocument.OuterXml);
            }
            catch (Exception ex)
            {
                LOG.Error("Exception while fetching {0} from QB", ex, entity.ToString());
            }
            return response;
        }

        /// <summary>
        /// Makes sure every level of a colon-separated path exists and returns the ListID of the
        /// last level. For example, "Parent : Child:Leaf:" is trimmed of outer colons and has the
        /// spaces around colons removed, giving "Parent:Child:Leaf". The levels "Parent",
        /// "Parent:Child" and "Parent:Child:Leaf" are then handled in that order.
        /// </summary>
        public static string CreateFqnEntity(ImportJob job, BuilderContext builderContext, EntityType entityType)
        {
            string fullName = builderContext.Name;
            string entityId = "";
            string parentId = "";

            fullName = fullName.Trim(':');
            fullName = Regex.Replace(fullName, @"\s*:\s*",  @":");
            string[] entityNameSplit = fullName.Split(':');
            string[] entityHierarchyIndexArray = FqnHierarchyIndex(fullName);
            for (int i = 0; i < entityNameSplit.Length; ++i)
            {
                // Each level gets a fresh context built from its own path, with StrictlyFullName
                // and Type copied from the caller's context.
                BuilderContext context = new BuilderContext(entityHierarchyIndexArray[i], builderContext.TxnNumber);
                context.StrictlyFullName = builderContext.StrictlyFullName;
                context.Type = builderContext.Type;
                entityId = FetchEntity(job, context, entityType, LookUpStrategy.FULL_NAME);
                if (string.IsNullOrEmpty(entityId))
                {
                    // On a miss the level is created under the previous level's ListID; at the
                    // first level parentId is empty, so no ParentRef is sent. Name is the bare
                    // segment and FullName is the path, and CreateEntity caches both.
                    context.ParentRef = parentId;
                    context.Name = entityNameSplit[i];
                    context.FullName = entityHierarchyIndexArray[i];
                    entityId = CreateEntity(job, context, entityType);
                }
                // If a level could be neither found nor created, parentId becomes null and the
                // next level is sent without a ParentRef.
                parentId = entityId;
            }
            return entityId;
        }

        /// <summary>
        /// Builds and sends a TypeAdd request, for example VendorAddRq/VendorAdd, and returns the
        /// new ListID only when QuickBooks reports OK; every other outcome returns null. Fields are
        /// added per type: ParentRef when given, AccountType for Account, AccountRef for
        /// ItemDiscount, and address, phone, email and currency for Vendor.
        /// </summary>
        public static string CreateEntity(ImportJob job, BuilderContext builderContext, EntityType entity)
        {
            var xmlDocument = new XmlDocument();
            XmlElement qbxmlElement = QbXmlUtils.PrepareXmlEnvelope(xmlDocument, QBSessionManager.MaxVersion);

            string entityType = entity + "AddRq";
            string entityAdd = entity + "Add";
            string entityAddRs = entity + "AddRs";

            XmlElement entityTypeElement = xmlDocument.CreateElement(entityType);
            XmlElement entityAddElement = xmlDocument.CreateElement(entityAdd);

            // Colons are removed, so "A:B" becomes "AB", because hierarchy is carried only by
            // ParentRef here. This also changes the caller's context.
            builderContext.Name = !string.IsNullOrEmpty(builderContext.Name) ? builderContext.Name.Replace(":", "") : builderContext.Name;
            // The per-type length from EntityMetaData goes to ParseString. Its result can differ
            // from Name, and the vendor duplicate message below checks for that.
            string parsedName = BuilderUtils.ParseString(builderContext.Name, EntityMetaData.NameLength(entity));

            // Employees get the name as FirstName plus a fixed EmployeeType ListID, in place of a
            // Name element.
            if (entity == EntityType.Employee)
            {
                entityAddElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "FirstName", parsedName));
                entityAddElement.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDocument, "EmployeeType", "ListID", "80000010-Employee"));
            }
            else
            {
                entityAddElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Name", parsedName));
            }

            if (!string.IsNullOrEmpty(builderContext.ParentRef))
            {
                entityAddElement.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDocument, "ParentRef", "ListID", builderContext.ParentRef));
            }

            if (entity == EntityType.Account)
            {
                entityAddElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "AccountType", builderContext.Type));
            }

            if (entity == EntityType.ItemDiscount)
            {
                entityAddElement.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDocument, "AccountRef", "ListID", builderContext.AccountRef));
            }

            if (entity == EntityType.Vendor)
            {
                XmlElement addressElement = FieldVendorBuilder.ConstructVendorAddress(xmlDocument, builderContext);
                if (addressElement != null)
                {
                    entityAddElement.AppendChild(addressElement);
                }
                if (!string.IsNullOrEmpty(builderContext.Phone))
                {
                    entityAddElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Phone", builderContext.Phone));
                }
                if (!string.IsNullOrEmpty(builderContext.Email))
                {
                    entityAddElement.AppendChild(XmlHelper.CreateXmlElement(xmlDocument, "Email", builderContext.Email));
                }
                if (!string.IsNullOrEmpty(builderContext.Currency))
                {
                    // The currency name is resolved through FieldCurrencyBuilder; a currency that
                    // does not resolve is left out of the request rather than failing it.
                    var fetchedField = FieldCurrencyBuilder.GetField(job, new BuilderContext().Init(builderContext.Currency, null));
                    var itemListId = fetchedField?.ListID;
                    if (itemListId != null)
                    {
                        entityAddElement.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDocument, "CurrencyRef", "ListID", itemListId));
                    }
                }
            }
            entityTypeElement.AppendChild(entityAddElement);
            qbxmlElement.AppendChild(entityTypeElement);

            string entityListId = null;
            string response = null;

            try
            {
                // If this throws a QBException, the error is logged and response stays null.
                response = QBUpsertService.UpsertRecords(null, xmlDocument);
            }
            catch (QBException ex)
            {
                LOG.Error("Exception while saving {0} : {1} in QB having txn number : {2} ", ex, builderContext.Name, builderContext.TxnNumber, entity.ToString());
            }

            string statusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, entityAddRs, "statusCode");

            // An empty status, or any code other than OK, duplicate or required-element-missing,
            // is only logged; null is returned and no error is added to the context.
            if (string.IsNullOrEmpty(statusCode) || (statusCode != QbXmlUtils.QBXML_ERR_STATUS_CODE_OK && statusCode != QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY && statusCode != QbXmlUtils.QBXML_STATUS_CODE_REQUIRED_ELEMENT_MISSING))
            {
                LOG.Debug("{0} creation gone wrong: {1} having txn number: {2}", entity.ToString(), builderContext.Name, builderContext.TxnNumber);
            }
            else if (statusCode == QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY)
            {
                LOG.Debug("{0} already present in QB: {1} having txn number: {2}", entity.ToString(), builderContext.Name, builderContext.TxnNumber);

                // Only vendors turn a duplicate into an error on the context; for other types the
                // duplicate is logged and null is returned.
                if (entity == EntityType.Vendor)
                {
                    var errorMessage = builderContext.Name == parsedName ? "Unexpected field validation error caused due to record already exists in QuickBooks name: " : "Unexpected field validation error caused due to record already exists in QuickBooks long name: ";
                    builderContext.CreateAndAddError(ImportErrorStatus.DATA_LOGICAL_ERROR, errorMessage + builderContext.Name, builderContext.FieldName);
                }
            }
            else if (statusCode == QbXmlUtils.QBXML_STATUS_CODE_REQUIRED_ELEMENT_MISSING)
            {
                // A missing required element is logged with the raw response and recorded on the
                // context as a validation error.
                LOG.Error("Lack of required fields while creating {0}: {1} in QB", new Exception(response), builderContext.Name, builderContext.TxnNumber);
                var message = string.Format("Lack of required fields while profile creation in QuickBooks {0} : ", entity.ToString());
                builderContext.CreateAndAddError(ImportErrorStatus.DATA_VALIDATION_ERROR, message, builderContext.FieldName, true);
            }
            else if (statusCode != QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY)
            {
                // Reached only with an OK status, since every other status was handled above.
                LOG.Debug("{0} successfully created: {1} having txn number: {2} mapping listid with batch transaction id", entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                
                entityListId = QbXmlUtils.ProcessResponseForTag(response, "ListID");               
                // The new ListID is mapped to the transaction number in the job's execution
                // dictionary, then cached with the bare name and full path so later lookups can
                // find it.
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(entity, entityListId));

                DBHelper.Insert(new GenericEntityDetail(entityListId, entity.ToString(), builderContext.Name, builderContext.FullName, null));
            }

            return entityListId;
        }

        /// <summary>
        /// Returns every prefix of a colon-separated path, shortest first, ending with the whole
        /// path; "A:B:C" gives ["A", "A:B", "A:B:C"]. A path with no colon gives one element, the
        /// path itself. The length always equals the count from Split(':'), which CreateFqnEntity
        /// relies on when indexing both arrays with the same i.
        /// </summary>
        public static string[] FqnHierarchyIndex(string fqn)
        {
            string[] entityNameSplit = fqn.Split(':');
            string[] entityHierarchyArr = new string[entityNameSplit.Length];
            entityHierarchyArr[entityNameSplit.Length - 1] = fqn;
            for (int i = (entityNameSplit.Length - 2); i > -1; --i)
            {
                // Each pass cuts off the last segment; for "A:B:C", i=1 yields "A:B" and i=0
                // yields "A".
                fqn = fqn.Substring(0, fqn.LastIndexOf(':'));
                entityHierarchyArr[i] = fqn;
            }
            return entityHierarchyArr;
        }
    }
}
