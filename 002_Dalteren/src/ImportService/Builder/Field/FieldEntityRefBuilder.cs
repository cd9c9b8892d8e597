/*
 * Resolves named list entities to list IDs: it checks a local cache through DBHelper first, and on
 * a miss sends XML query requests through QBReadService. FetchEntity and FetchCompleteEntity pick
 * either a direct query by name (FetchEntityFromQuickBooks) or a broader filtered query whose
 * results are matched locally (FetchEntityByRegex), and cache any ID they find. CreateFqnEntity
 * splits a colon-separated path with FqnHierarchyIndex and walks it from root to leaf. At each
 * level it fetches the entry or creates it through CreateEntity, passing the previous level's ID
 * as the parent reference. The BuilderContext passed in is changed along the way: the fetch
 * methods set its EntityType, and CreateEntity rewrites its Name and may add errors to it.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Text.RegularExpressions;
using System.Linq;

namespace ImportService.Builder.Field
{
    public class FieldEntityRefBuilder
    {
        /// <summary>
        /// One static logger shared by every method; all failures in the remote calls are reported
        /// through it instead of being returned.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldEntityRefBuilder));

        /// <summary>
        /// Returns the list ID for builderContext.Name, or null. It returns null when Name is null
        /// or empty, when a Template, ItemSites or SalesRep entry misses the cache, or when the
        /// remote lookup yields no ID tag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchEntity(ImportJob job, BuilderContext builderContext, EntityType entity, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
        {           
            // The entity kind travels inside the context, so it must be set before
            // DBHelper.FetchEntity, which receives only the context and the strategy.
            builderContext.EntityType = entity.ToString();
            // The cache is consulted even when Name is empty, but its result is only used inside
            // the non-empty branch below.
            var genericEntityDetail = DBHelper.FetchEntity(builderContext, lookUpStrategy);
            string reFreshedListID = null;

            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                if (genericEntityDetail != null && !String.IsNullOrEmpty(genericEntityDetail.ListID))
                {
                    LOG.Debug(StringPool.Get(109496), entity.ToString(), builderContext.Name);
                    reFreshedListID = genericEntityDetail.ListID;
                }
                else
                {
                    // These three kinds are never queried remotely, so a cache miss for them
                    // leaves the result null.
                    switch (entity)
                    {
                        case EntityType.Template:
                        case EntityType.ItemSites:
                        case EntityType.SalesRep:
                            break;
                        default:
                            // A direct query by Name is used when the context demands the full
                            // name, when Name contains the pooled marker string, or for Item.
                            // Otherwise FetchEntityByRegex runs without a job, so its strategy
                            // stays FULL_NAME and it adds the first-word filter. The chosen
                            // response is then searched for the pooled tag whose value becomes the
                            // list ID.
                            reFreshedListID = QbXmlUtils.ProcessResponseForTag((builderContext.StrictlyFullName || builderContext.Name.Contains(StringPool.Get(58306)) || entity == EntityType.Item) ? FetchEntityFromQuickBooks(builderContext, entity) : FetchEntityByRegex(builderContext, entity), StringPool.Get(21896));
                            if (!String.IsNullOrEmpty(reFreshedListID))
                            {
                                LOG.Debug(StringPool.Get(109584), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                                // Caching the found ID means the next call for the same name and
                                // kind returns at the cache step without a remote round trip; Name
                                // is passed for both name arguments.
                                DBHelper.Insert(new GenericEntityDetail(reFreshedListID, entity.ToString(), builderContext.Name, builderContext.Name));
                            }
                            else
                            {
                                LOG.Debug(StringPool.Get(109694), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                            }
                            break;
                    }
                }

            }
            
            
            return reFreshedListID;
        }

        /// <summary>
        /// Unlike FetchEntity, StrictlyFullName is not consulted below. The return value is the
        /// cache record, or the record cached from the system when the cache did not have it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static GenericEntityDetail FetchCompleteEntity(ImportJob job, BuilderContext builderContext, EntityType entity, LookUpStrategy lookUpStrategy = LookUpStrategy.FULL_NAME)
        {            
            builderContext.EntityType = entity.ToString();
            var genericEntityDetail = DBHelper.FetchEntity(builderContext, lookUpStrategy);
            string reFreshedListID = null;

            // With an empty Name, whatever the cache lookup returned is handed back unchanged,
            // including a record whose ListID is empty.
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                if (genericEntityDetail != null && !String.IsNullOrEmpty(genericEntityDetail.ListID))
                {
                    LOG.Debug(StringPool.Get(109496), entity.ToString(), builderContext.Name);
                    reFreshedListID = genericEntityDetail.ListID;
                }
                else
                {
                    // For these three kinds a cache miss returns the cache result as it stands,
                    // which is null or a record without a ListID.
                    switch (entity)
                    {
                        case EntityType.Template:
                        case EntityType.ItemSites:
                        case EntityType.SalesRep:
                            break;
                        default:
                            reFreshedListID = QbXmlUtils.ProcessResponseForTag((builderContext.Name.Contains(StringPool.Get(58306)) || entity == EntityType.Item) ? FetchEntityFromQuickBooks(builderContext, entity) : FetchEntityByRegex(builderContext, entity), StringPool.Get(21896));
                            if (!String.IsNullOrEmpty(reFreshedListID))
                            {
                                LOG.Debug(StringPool.Get(109584), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                                // The new record is kept in the local variable, not only inserted,
                                // so it becomes the return value.
                                genericEntityDetail = new GenericEntityDetail(reFreshedListID, entity.ToString(), builderContext.Name, builderContext.Name);
                                DBHelper.Insert(genericEntityDetail);
                            }
                            else
                            {
                                LOG.Debug(StringPool.Get(109694), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                            }
                            break;
                    }
                }

            }            
            
            return genericEntityDetail;
        }

        /// <summary>
        /// Builds one query request that holds only a name element set to builderContext.Name and
        /// sends it. It returns the raw response text. A QBException is logged and yields null; any
        /// other exception propagates to the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchEntityFromQuickBooks(BuilderContext builderContext, EntityType entity)
        {
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);                                    

            // Request element names are the enum name plus a pooled suffix; for example
            // EntityType.Customer gives "Customer" followed by that suffix. Response and add names
            // below follow the same pattern with other suffixes.
            string queryRqName = entity.ToString() + StringPool.Get(26858);                        
            XmlElement queryRq = requestXmlDoc.CreateElement(queryRqName);

            queryRq.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(28500), builderContext.Name));
            
            qbxmlMsgsRq.AppendChild(queryRq);
            string response = null;

            try
            {
                response = QBReadService.ProcessQuery(requestXmlDoc.OuterXml);
            }
            catch (QBException qbException)
            {
                LOG.Error(StringPool.Get(109816), qbException, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
            }
            return response;
        }

        /// <summary>
        /// Returns the XML of the first result element whose full-name or name child equals the
        /// trimmed input after normalization. It returns null for an empty Name, for a response
        /// status other than the expected pooled value, for no match, or after a logged,
        /// non-rethrown error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchEntityByRegex(BuilderContext builderContext, EntityType entity, ImportJob job = null)
        {
            if (string.IsNullOrEmpty(builderContext.Name)) return null;
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);

            string queryRqName = entity.ToString() + StringPool.Get(26858);
            XmlElement queryRq = requestXmlDoc.CreateElement(queryRqName);
            string input = builderContext.Name.Trim();
            // FULL_NAME is the default; only a supplied job's settings can switch it to
            // EXACT_NAME.
            LookUpStrategy strategy = LookUpStrategy.FULL_NAME;

            // the condition below applies only for customer or vendor
            if (job != null)
            {
                // Under EXACT_NAME the request carries the exact name element and skips the filter
                // below, so the server narrows results by name.
                if (entity == EntityType.Customer && job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
                {
                    strategy = LookUpStrategy.EXACT_NAME;
                    queryRq.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(28500), input));
                }

                else if (entity == EntityType.Vendor && job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
                {
                    strategy = LookUpStrategy.EXACT_NAME;
                    queryRq.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(28500), input));
                }

            }

            // Otherwise a filter element is added that holds a pooled criterion and the input's
            // first word, and the wider result set is matched locally below. For PriceLevel with
            // no exact strategy the request has no children at all, so every record of that kind
            // is requested.
            if (strategy != LookUpStrategy.EXACT_NAME && entity != EntityType.PriceLevel) //  Ignore price level, as there is seperate mechanism for Exact(Case Sensitive) and Ignore Case search
            {
                XmlElement nameFilter = requestXmlDoc.CreateElement(StringPool.Get(109966));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(109990), StringPool.Get(110022)));
                // Split always yields at least one element, so this takes the text before the
                // first space; for example "Acme Supply Co" gives "Acme", and a single word is
                // used whole.
                string firstChar = ((input.Split(' ')?.ElementAt(0)));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(3908), firstChar));
                queryRq.AppendChild(nameFilter);
            }


            qbxmlMsgsRq.AppendChild(queryRq);
            string response = null;
            try
            {
                string queryResponse = QBReadService.ProcessQuery(requestXmlDoc.OuterXml);
                string queryRsName = entity.ToString() + StringPool.Get(27224);
                // Only a response whose status for the matching response element equals the
                // expected pooled value is parsed; any other status leaves response null.
                if (QbXmlUtils.FetchStatusCode(queryResponse, queryRsName) == StringPool.Get(22034))
                {
                    XDocument xDoc = null;
                    string searchResultElementName = entity.ToString() + StringPool.Get(97992);
                    if (entity == EntityType.Entity)
                    {
                        // For EntityType.Entity, four pooled element names are rewritten to the
                        // single search element name, so the one Descendants loop below sees
                        // results of all four kinds.
                        queryResponse = queryResponse.Replace(StringPool.Get(99554), searchResultElementName).Replace(StringPool.Get(99580), searchResultElementName).Replace(StringPool.Get(99606), searchResultElementName).Replace(StringPool.Get(99628), searchResultElementName);
                    }
                    xDoc = XDocument.Parse(queryResponse);

                    // The input is lower-cased and a pooled substring is stripped, and each
                    // candidate value gets the same treatment; "ACME Co" and "acme co" therefore
                    // compare equal.
                    var trimmedName = input?.ToLower().Replace(StringPool.Get(1152), "");

                    // The first matching element wins and its own XML becomes the result, which
                    // callers then scan for the ID tag.
                    foreach (XElement element in xDoc.Descendants(searchResultElementName))
                    {
                        var fullNameElement = element.Elements(StringPool.Get(3908))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);
                        var nameElement = element.Elements(StringPool.Get(28500))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);

                        if (fullNameElement != null || nameElement != null)
                        {
                            response = element.ToString();
                            break;
                        }
                        
                    }

                }
            }
            catch (Exception ex)
            {
                // Every exception is logged. A QBException whose message contains the pooled text
                // is rethrown with its original stack; all other errors are swallowed and null is
                // returned.
                LOG.Error(StringPool.Get(109816), ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (ex is QBException)
                {
                    QBException qe = (ex as QBException);
                    if (qe != null && !string.IsNullOrEmpty(qe.QBErrorMessage) && qe.QBErrorMessage.Contains(StringPool.Get(27026)))
                        throw;
                }
             }

            return response;
        }

        /// <summary>
        /// Uses the same local matching as FetchEntityByRegex, but the strategy comes from the
        /// job's account setting. Neither job nor builderContext.Name is checked before being
        /// dereferenced, so both must be non-null. There is no PriceLevel exception here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchAccountByRegex(BuilderContext builderContext, EntityType entity, ImportJob job)
        {
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);

            string queryRqName = entity.ToString() + StringPool.Get(26858);
            XmlElement queryRq = requestXmlDoc.CreateElement(queryRqName);
            var strategy = job.JobContext.ImportSetting.AccountLookUpStartegy;
            string input = builderContext.Name.Trim();

            // Without EXACT_NAME the same first-word filter is sent; with it, only the exact name
            // element is sent.
            if (strategy != LookUpStrategy.EXACT_NAME)
            {
                XmlElement nameFilter = requestXmlDoc.CreateElement(StringPool.Get(109966));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(109990), StringPool.Get(110022)));
                string firstChar = ((input.Split(' ')?.ElementAt(0)));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(3908), firstChar));
                queryRq.AppendChild(nameFilter);
            }
            else
            {
                queryRq.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(28500), input));
            }

            qbxmlMsgsRq.AppendChild(queryRq);
            string response = null;
            try
            {
                // The response status is checked before parsing, so a failing status returns null
                // without touching the XML.
                string queryResponse = QBReadService.ProcessQuery(requestXmlDoc.OuterXml);               
                string queryRsName = entity.ToString() + StringPool.Get(27224);
                if (QbXmlUtils.FetchStatusCode(queryResponse, queryRsName) == StringPool.Get(22034))
                {
                    XDocument xDoc = null;
                    string searchResultElementName = entity.ToString() + StringPool.Get(97992);
                    if (entity == EntityType.Entity)
                    {
                        queryResponse = queryResponse.Replace(StringPool.Get(99554), searchResultElementName).Replace(StringPool.Get(99580), searchResultElementName).Replace(StringPool.Get(99606), searchResultElementName).Replace(StringPool.Get(99628), searchResultElementName);
                    }
                    xDoc = XDocument.Parse(queryResponse);

                    var trimmedName = input?.ToLower().Replace(StringPool.Get(1152), "");

                    // Results are scanned in document order and the loop stops at the first
                    // element whose full name or name matches the normalized input.
                    foreach (XElement element in xDoc.Descendants(searchResultElementName))
                    {
                        var fullNameElement = element.Elements(StringPool.Get(3908))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);
                        var nameElement = element.Elements(StringPool.Get(28500))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);
                        if (fullNameElement != null || nameElement != null)
                        {

                            response = element.ToString();
                            break;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                LOG.Error(StringPool.Get(109816), ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (ex is QBException)
                {
                    QBException qe = (ex as QBException);
                    if (qe != null && !string.IsNullOrEmpty(qe.QBErrorMessage) && qe.QBErrorMessage.Contains(StringPool.Get(27026)))
                        throw;
                }
             }
				
            return response;
        }

        /// <summary>
        /// Unlike the other search methods, this returns the whole response document with
        /// non-matching item results removed, so several matches can survive. The document is
        /// parsed before the status check, so a response with any other status comes back
        /// unfiltered.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchItemByRegex(BuilderContext builderContext, EntityType entity, ImportJob job)
        {
            XDocument xDoc = null;
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);

            string queryRqName = entity.ToString() + StringPool.Get(26858);
            XmlElement queryRq = requestXmlDoc.CreateElement(queryRqName);
            // The strategy comes from the job's item setting, so job must be non-null.
            var strategy = job.JobContext.ImportSetting.ItemLookUpStrategy;
            string input = builderContext.Name.Trim();

            if (strategy != LookUpStrategy.EXACT_NAME)
            {
                XmlElement nameFilter = requestXmlDoc.CreateElement(StringPool.Get(109966));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(109990), StringPool.Get(110022)));
                string firstChar = ((input.Split(' ')?.ElementAt(0)));
                nameFilter.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(3908), firstChar));
                queryRq.AppendChild(nameFilter);
            }
            else
            {
                queryRq.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(28500), input));
            }

            qbxmlMsgsRq.AppendChild(queryRq);
           
            try
            {
                string queryResponse = QBReadService.ProcessQuery(requestXmlDoc.OuterXml);
                xDoc = XDocument.Parse(queryResponse);
                string queryRsName = entity.ToString() + StringPool.Get(27224);
                if (QbXmlUtils.FetchStatusCode(queryResponse, queryRsName) == StringPool.Get(22034))
                {
                                        
                    // Item element names are collected only when their text occurs in the raw
                    // response, which limits the Descendants scans to kinds that may be present.
                    var itemTypes = new List<string>();
                    if (queryResponse.Contains(StringPool.Get(98784))) itemTypes.Add(StringPool.Get(98784));
                    if (queryResponse.Contains(StringPool.Get(98816))) itemTypes.Add(StringPool.Get(98816));
                    if (queryResponse.Contains(StringPool.Get(98858))) itemTypes.Add(StringPool.Get(98858));
                    if (queryResponse.Contains(StringPool.Get(98926))) itemTypes.Add(StringPool.Get(98926));
                    if (queryResponse.Contains(StringPool.Get(98986))) itemTypes.Add(StringPool.Get(98986));
                    if (queryResponse.Contains(StringPool.Get(99142))) itemTypes.Add(StringPool.Get(99142));
                    if (queryResponse.Contains(StringPool.Get(99212))) itemTypes.Add(StringPool.Get(99212));
                    if (queryResponse.Contains(StringPool.Get(99278))) itemTypes.Add(StringPool.Get(99278));
                    if (queryResponse.Contains(StringPool.Get(99344))) itemTypes.Add(StringPool.Get(99344));
                    if (queryResponse.Contains(StringPool.Get(99408))) itemTypes.Add(StringPool.Get(99408));
                    if (queryResponse.Contains(StringPool.Get(99476))) itemTypes.Add(StringPool.Get(99476));
                    if (queryResponse.Contains(StringPool.Get(99058))) itemTypes.Add(StringPool.Get(99058));
                    // Removals are gathered first and applied after the loops, because removing
                    // nodes while enumerating Descendants would disturb that enumeration.
                    var elementsToRemove = new List<XElement>();
                    
                    var trimmedName = input?.ToLower().Replace(StringPool.Get(1152), "");

                    foreach (var itemType in itemTypes)
                    {
                        foreach (XElement element in xDoc.Descendants(itemType))
                        {
                            var fullNameElement = element.Elements(StringPool.Get(3908))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);
                            var nameElement = element.Elements(StringPool.Get(28500))?.FirstOrDefault(x => x.Value?.ToLower().Replace(StringPool.Get(1152), "") == trimmedName);
                            // An element is dropped only when neither its full name nor its name
                            // matches; for input "Bolt", an item named "bolt" stays and one named
                            // "Nut" goes.
                            if (fullNameElement == null && nameElement == null) elementsToRemove.Add(element);
                        }
                    }
                    elementsToRemove.ForEach(x => x.Remove());
                }
            }
            catch (Exception ex)
            {
                LOG.Error(StringPool.Get(109816), ex, entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (ex is QBException)
                {
                    QBException qe = (ex as QBException);
                    if (qe != null && !string.IsNullOrEmpty(qe.QBErrorMessage) && qe.QBErrorMessage.Contains(StringPool.Get(27026)))
                        throw;
                }
             }
            // Null here means the query threw before parsing completed, or the parse itself
            // failed.
            return xDoc?.ToString();
        }

        /// <summary>
        /// Sends a query with no filter, requesting every record of the kind, and returns the raw
        /// response. Any exception is logged and turned into null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FetchComplete(EntityType entity)
        {
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);

            string queryRqName = entity.ToString() + StringPool.Get(26858);
            XmlElement queryRq = requestXmlDoc.CreateElement(queryRqName);
            qbxmlMsgsRq.AppendChild(queryRq);
            string response = null;
            try
            {
                response = QBReadService.ProcessQuery(requestXmlDoc.OuterXml);
            }
            catch (Exception ex)
            {
                LOG.Error(StringPool.Get(110042), ex, entity.ToString());
            }
            return response;
        }

        /// <summary>
        /// Ensures each level of a colon-separated name exists and returns the leaf's ID. For
        /// "Parent:Child", it looks up "Parent" and creates it if it is missing. It then looks up
        /// "Parent:Child" and, if that is missing, creates "Child" with Parent's ID as its parent
        /// reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CreateFqnEntity(ImportJob job, BuilderContext builderContext, EntityType entityType)
        {
            var name = builderContext.Name;
            string parentRef = String.Empty;
            string reFreshedListID = String.Empty;
            // Add following code because more than one "::" was causing trouble.
            name = name.Trim(':');
            // Leading and trailing colons were stripped just above, so ":A:B:" becomes "A:B"; the
            // pooled pattern replacement then runs on the result.
            name = Regex.Replace(name, StringPool.Get(102714), StringPool.Get(102730));

            string[] fqnArray = name.Split(':');
            // Both arrays come from splitting the same string on ':', so they have equal length
            // and hierarchy[i] is the path down to fqnArray[i].
            string[] hierarchy = FqnHierarchyIndex(name);

            for (int i = 0; i < fqnArray.Length; i++)
            {
                // A fresh context per level keeps FetchEntity and CreateEntity from changing the
                // caller's context; only StrictlyFullName and Type are carried over.
                var bc = new BuilderContext(hierarchy[i], builderContext.TxnNumber);
                bc.StrictlyFullName = builderContext.StrictlyFullName;
                bc.Type = builderContext.Type;
                reFreshedListID = FetchEntity(job, bc, entityType);

                if (String.IsNullOrEmpty(reFreshedListID))
                {
                    // A new level is created with its short segment as Name and its full path as
                    // FullName, and CreateEntity caches it under that full path.
                    bc.ParentRef = parentRef;
                    bc.Name = fqnArray[i];
                    bc.FullName = hierarchy[i];

                    reFreshedListID = CreateEntity(job, bc, entityType);
                }
                // The ID of this level becomes the parent reference for the next one. When a level
                // yields no ID, the next request carries no parent element, because CreateEntity
                // appends it only when ParentRef is non-empty.
                parentRef = reFreshedListID;
            }
            return reFreshedListID;
        }

        /// <summary>
        /// Builds an add request for the entity, sends it through QBUpsertService and branches on
        /// the status attribute of the returned element. It returns the new list ID only for the
        /// expected success status and null for all other outcomes. It also records that ID on the
        /// job and in the cache.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CreateEntity(ImportJob job, BuilderContext builderContext, EntityType entity)
        {
            XmlDocument requestXmlDoc = new XmlDocument();
            XmlElement qbxmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(requestXmlDoc, QBSessionManager.MaxVersion);

            string addRqName = entity.ToString() + StringPool.Get(64834);
            string addName = entity.ToString() + StringPool.Get(23950);
            string ret = entity.ToString() + StringPool.Get(110126);

            XmlElement addRq = requestXmlDoc.CreateElement(addRqName);
            XmlElement add = requestXmlDoc.CreateElement(addName);

            // The pooled marker is removed from the context's own Name, so the caller sees the
            // changed value. EntityMetaData.NameLength supplies the per-kind limit passed to
            // ParseString.
            builderContext.Name = !string.IsNullOrEmpty(builderContext.Name) ? builderContext.Name.Replace(StringPool.Get(58306), "") : builderContext.Name;
            string name = BuilderUtils.ParseString(builderContext.Name, Dalteren.PRIVERIO.EntityMetaData.NameLength(entity));

            // Employee uses a different name element plus a nested element built from pooled
            // constants; every other kind gets the element that the search methods treat as the
            // full name.
            if (entity == EntityType.Employee)
            {
                add.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(29042), name));
                add.AppendChild(XmlHelper.CreateXmlElementAndAppend(requestXmlDoc, StringPool.Get(110140), StringPool.Get(110182), StringPool.Get(110242)));
            }
            else
            {
                add.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(3908), name));
            }
            // The parent reference is added only when ParentRef is set, as CreateFqnEntity does
            // for child levels.
            if (!string.IsNullOrEmpty(builderContext.ParentRef)) add.AppendChild(XmlHelper.CreateXmlElementAndAppend(requestXmlDoc, StringPool.Get(28950), StringPool.Get(21896), builderContext.ParentRef));

            // Account additionally carries the context's Type, and ItemDiscount carries its
            // AccountRef as a nested reference.
            if (entity == EntityType.Account) add.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(1004), builderContext.Type));
            if (entity == EntityType.ItemDiscount) add.AppendChild(XmlHelper.CreateXmlElementAndAppend(requestXmlDoc, StringPool.Get(65044), StringPool.Get(21896), builderContext.AccountRef));

            if (entity == EntityType.Vendor)
            {
                // Vendor address, phone and email are each added only when present, so a vendor
                // with none of them is sent with just its name.
                XmlElement vendorAddress = FieldVendorBuilder.ConstructVendorAddress(requestXmlDoc, builderContext);
                if (vendorAddress != null)
                    add.AppendChild(vendorAddress);

                if (!string.IsNullOrEmpty(builderContext.Phone))
                    add.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(29180), builderContext.Phone));

                if (!string.IsNullOrEmpty(builderContext.Email))
                    add.AppendChild(XmlHelper.CreateXmlElement(requestXmlDoc, StringPool.Get(29224), builderContext.Email));

                //Add Currency
                if (!string.IsNullOrEmpty(builderContext.Currency))
                {
                    BuilderContext currencyContext = new BuilderContext();
                    // The currency name is resolved through FieldCurrencyBuilder with a fresh
                    // context; if no ListID comes back, the currency element is omitted.
                    string currencyRef = FieldCurrencyBuilder.GetField(job, currencyContext.Init(builderContext.Currency))?.ListID;
                    if (currencyRef != null)
                        add.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(requestXmlDoc, StringPool.Get(29938), StringPool.Get(21896), currencyRef));

                }
            }

            addRq.AppendChild(add);
            qbxmlMsgsRq.AppendChild(addRq);
            string response = null;
            string receiptListID = null;
            try
            {
                // On a QBException the error is logged and response stays null, and the status
                // extraction below runs on that null.
                response = QBUpsertService.UpsertRecords(null, requestXmlDoc);
            }
            catch (QBException qe)
            {
                LOG.Error(StringPool.Get(110268), qe, builderContext.Name, builderContext.TxnNumber, entity.ToString());
            }

            var fieldStatusCode = QbXmlUtils.ProcessResponseForTagAttribute(response, ret, StringPool.Get(20634));

            // An empty status, or any status other than the three pooled values, is only logged,
            // and null is returned.
            if (String.IsNullOrEmpty(fieldStatusCode) || (fieldStatusCode != StringPool.Get(22034) && fieldStatusCode != StringPool.Get(108448) && fieldStatusCode != StringPool.Get(108460)))
            {
                LOG.Debug(StringPool.Get(110378), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
            }
            else if (fieldStatusCode == StringPool.Get(108448))
            {
                LOG.Debug(StringPool.Get(110490), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                if (entity == EntityType.Vendor)
                {
                    // The message prefix depends on whether ParseString returned Name unchanged,
                    // so a shortened vendor name gets a different message.
                    string errorMessage = builderContext.Name == name ? StringPool.Get(110766) : StringPool.Get(110608);
                    builderContext.CreateAndAddError(StringPool.Get(84754), errorMessage + builderContext.Name, builderContext.FieldName);
                }
            }
            else if(fieldStatusCode == StringPool.Get(108460))
            {
                // The whole response is logged as an exception's message, and the error is added
                // to the context with its final flag set.
                LOG.Error(StringPool.Get(110920), new Exception(response), builderContext.Name, builderContext.TxnNumber);
                string message = string.Format(StringPool.Get(111054), entity.ToString());
                builderContext.CreateAndAddError(StringPool.Get(90976), message, builderContext.FieldName, true);
            }
            else if (fieldStatusCode != StringPool.Get(108448))
            {
                // Reached only for the expected success status, since the other two recognized
                // statuses are handled above. The new ID is recorded under the transaction number
                // and cached with both Name and FullName.
                LOG.Debug(StringPool.Get(111150), entity.ToString(), builderContext.Name, builderContext.TxnNumber);
                receiptListID = QbXmlUtils.ProcessResponseForTag(response, StringPool.Get(21896));
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(entity, receiptListID));
                DBHelper.Insert(new GenericEntityDetail(receiptListID, entity.ToString(), builderContext.Name, builderContext.FullName));
            }

            return receiptListID;
        }

        /// <summary>
        /// Returns every ancestor path of a colon-separated name, root first. For example "A:B:C"
        /// gives ["A", "A:B", "A:B:C"]. A name with no colon gives a single-element array holding
        /// the input, and a null argument throws on the first Split.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] FqnHierarchyIndex(string fqn)
        {
            string[] fqnArray = fqn.Split(':');
            string[] hierarchy = new string[fqnArray.Length];
            hierarchy[fqnArray.Length - 1] = fqn;
            for (int i = fqnArray.Length - 2; i > -1; i--)
            {
                // Each pass cuts off the last segment, and the loop fills slots from the end
                // toward index 0.
                fqn = fqn.Substring(0, fqn.LastIndexOf(':'));
                hierarchy[i] = fqn;
            }

            return hierarchy;
        }
    }
}
