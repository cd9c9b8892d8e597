/*
 * Resolves the item named on an import transaction to a QuickBooks item ListID. When settings
 * allow, it also creates the item and every missing parent level of a colon-separated full name.
 * Lookups go first to the local entity store through DBHelper and then to QuickBooks through
 * FetchItemByRegex, and a QuickBooks hit is written back to the store. Creation builds a qbXML add
 * request from either the job's default item settings or a mapped PRIVERIO entity. UpsertRecords
 * sends that request and turns the status code into a ListID or an error on the BuilderContext,
 * recording each success in the store and the job's execution dictionary. Lookup and add failures
 * reach callers as errors added to the context, not as exceptions.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
namespace ImportService.Builder.Field
{
    /// <summary>
    /// All members are static and instances hold no state; the only shared state is the logger and
    /// the error-message table.
    /// </summary>
    class FieldItemBuilder : FieldEntityRefBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldItemBuilder));

        public FieldItemBuilder()
        {
        }
        /// <summary>
        /// Maps codes to the message reported in place of the generic item-add error. UpsertRecords
        /// searches for each key as a substring of a failed add's statusMessage, and the first key
        /// found while enumerating wins. The item name is appended to whichever text is chosen.
        /// </summary>
        private static Dictionary<string, string> errorMessages = new Dictionary<string, string>()
        {
            {"3200","The following names: \"This item name is now being used by another item. Rename the selected item ...\" are the same"},
            {"3050","Your job has been terminated since Invalid item name has been detected, please check your transactions and re-run the job"},
            {"3210","Your job has been terminated since automatic renaming of item has been detected, please check your item and re-run the job"},
            {"3100","Your job has been terminated since the following characters: \":\" has been detected, please exclude this character and re-run the job"}
        };
        /// <summary>
        /// Builds the FieldItem for a transaction line and creates the item in QuickBooks when it
        /// is not found and auto-creation is on. An empty name returns null with a missing-field
        /// error. Any other name returns a FieldItem even on failure, with an empty ListID and an
        /// item-not-found error, so callers must check ListID rather than null.
        /// </summary>
        internal static FieldItem GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldItem fieldItem = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                fieldItem = new FieldItem();
                // FetchEntity also sets this context's EntityType to Item as a side effect.
                GenericEntityDetail item = FetchEntity(job, builderContext);
                if (item != null && !string.IsNullOrEmpty(item.ListID))
                {
                    fieldItem.ListID = item.ListID;
                    fieldItem.isGroup = item.IsGroup;
                    // Stored price and description are applied first so that a rate given on the
                    // transaction, set just below, overrides the stored one; swapping these steps
                    // would let the stored price win.
                    fieldItem = DeriveSalesPrice(item, fieldItem);
                    if (builderContext.ItemRate != null)
                    {
                        fieldItem.Rate = builderContext.ItemRate;
                    }
                    fieldItem.ItemType = item.ItemType;
                    // A null SalesTaxCodeRef leaves SalesTaxCode null.
                    fieldItem.SalesTaxCode = item.SalesTaxCodeRef?.ListID;

                }
                else if (job.JobContext.ImportSetting.AutoCreateItem && (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME))
                {

                    // Reached only when lookup failed, AutoCreateItem is set and the strategy is
                    // FULL_NAME or EXACT_NAME; any other strategy leaves the item unresolved. A
                    // newly created item gets only its ListID here, so Rate, ItemType and tax code
                    // stay unset on the FieldItem.
                    fieldItem.ListID = CreateFullEntity(job, builderContext);
                }
                // Covers both a failed lookup without auto-creation and a failed creation; the
                // error is labelled with the fixed field name "Item".
                if (string.IsNullOrEmpty(fieldItem.ListID))
                {
                    string errorMsg = string.Format(ErrorConstants.errors[ErrorConstants.Status_Item_Not_Found],
                        builderContext.Name);
                    builderContext.CreateAndAddError(ErrorConstants.Status_Item_Not_Found,
                        errorMsg,
                        "Item",
                        false);
                }

            }
            else
            {
                // Unlike the not-found case, this error is tagged with the context's FieldName,
                // and the method returns null.
                builderContext.CreateAndAddError(ErrorConstants.Status_Missing_Field
                   , ErrorConstants.errors[ErrorConstants.Status_Missing_Field],
                    builderContext.FieldName, false);
            }
            return fieldItem;
        }



        /// <summary>
        /// Same lookup and mapping as GetField but never creates the item. A name that cannot be
        /// found always ends with an item-not-found error and an empty ListID, whatever the
        /// auto-create setting.
        /// </summary>
        internal static FieldItem GetExistingField(ImportJob job, BuilderContext builderContext)
        {
            FieldItem fieldItem = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                fieldItem = new FieldItem();
                GenericEntityDetail item = FetchEntity(job, builderContext);
                if (item != null && !string.IsNullOrEmpty(item.ListID))
                {
                    fieldItem.ListID = item.ListID;
                    fieldItem.isGroup = item.IsGroup;
                    fieldItem = DeriveSalesPrice(item, fieldItem);
                    if (builderContext.ItemRate != null)
                    {
                        fieldItem.Rate = builderContext.ItemRate;
                    }
                    fieldItem.ItemType = item.ItemType;
                    fieldItem.SalesTaxCode = item.SalesTaxCodeRef?.ListID;
                }
                if (string.IsNullOrEmpty(fieldItem.ListID))
                {
                    string errorMsg = string.Format(ErrorConstants.errors[ErrorConstants.Status_Item_Not_Found],
                        builderContext.Name);
                    builderContext.CreateAndAddError(ErrorConstants.Status_Item_Not_Found,
                        errorMsg,
                        "Item",
                        false);
                }
            }
            else
            {
                builderContext.CreateAndAddError(ErrorConstants.Status_Missing_Field
                   , ErrorConstants.errors[ErrorConstants.Status_Missing_Field],
                    builderContext.FieldName, false);
            }
            return fieldItem;
        }

        /// <summary>
        /// Copies price, cost and description from whichever pricing shape the stored item has,
        /// checking SalesOrPurchase, then SalesAndPurchase, then the flat SalesPrice. Only the
        /// first non-null shape is used, so an item with both a SalesOrPurchase block and a flat
        /// price takes the block's values. SalesOrPurchase sets no Cost. With none of the three,
        /// the FieldItem is returned unchanged; the same instance is always returned.
        /// </summary>
        private static FieldItem DeriveSalesPrice(GenericEntityDetail entityDetail, FieldItem fieldItem)
        {
            if (entityDetail.SalesOrPurchase != null)
            {
                fieldItem.Rate = entityDetail.SalesOrPurchase.Price;
                fieldItem.Description = entityDetail.SalesOrPurchase.Description;
            }
            else if (entityDetail.SalesAndPurchase != null)
            {
                fieldItem.Rate = entityDetail.SalesAndPurchase.SalesPrice;
                fieldItem.Cost = entityDetail.SalesAndPurchase.PurchaseCost;
                fieldItem.Description = entityDetail.SalesAndPurchase.SalesDescription;
            }
            else if (entityDetail.SalesPrice != null)
            {
                fieldItem.Rate = entityDetail.SalesPrice;
                fieldItem.Cost = entityDetail.PurchaseCost;
                fieldItem.Description = entityDetail.SalesDesc;
            }
            return fieldItem;
        }

        /// <summary>
        /// Two-tier lookup: first the local store via DBHelper using the job's ItemLookUpStrategy,
        /// then a QuickBooks query. Returns a detail with a ListID when either tier finds the item.
        /// Otherwise it returns whatever the store gave, which may be null or a detail with no
        /// ListID.
        /// </summary>
        private static GenericEntityDetail FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            ImportSetting importSetting = job.JobContext.ImportSetting;
            // Overwrites EntityType on the passed context so the store lookup targets items; the
            // change stays on the context after return.
            builderContext.EntityType = EntityType.Item.ToString();
            GenericEntityDetail entityDetail = DBHelper.FetchEntity(builderContext,
                importSetting.ItemLookUpStrategy);

            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
            {
                return entityDetail;
            }

            string qbResponseXML = FetchItemByRegex(builderContext, EntityType.Item, job);
            // Only the presence of a ListID tag in the response decides whether the query matched
            // anything.
            string listId = QbXmlUtils.ProcessResponseForTag(qbResponseXML, "ListID");

            if (!string.IsNullOrEmpty(listId))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemResponse));
                // The reader is positioned at the ItemQueryRs element and only its subtree is
                // deserialized. When several items match, only the first is kept.
                XmlReader reader = QbXmlUtils.GetXMLReader(qbResponseXML, "ItemQueryRs");
                Item item = ((ItemResponse)serializer.Deserialize(reader.ReadSubtree())).Entities[0];
                // Only ListID, type, names, sales tax code and item type are set on this detail;
                // this method sets no price or description fields on it.
                entityDetail = new GenericEntityDetail(item.ListID,
                EntityType.Item.ToString(),
                item.Name,
                item.FullName, null);
                entityDetail.SalesTaxCodeRef = item.SalesTaxCode;
                entityDetail.ItemType = GetItemType(item);
                // Caching the QuickBooks hit lets later DBHelper lookups for this item find it
                // without another QuickBooks query.
                DBHelper.Insert(entityDetail);
            }
            else
            {
                // Found in neither tier: nothing is cached and the store's result is returned as
                // is.
                LOG.Debug("Item does not exits in the QB. ItemName:{0} TxnNumber:{1}",
    builderContext.Name, builderContext.TxnNumber);
            }
            return entityDetail;
        }

        /// <summary>
        /// Creates each missing level of a colon-separated item name from the top down and returns
        /// the ListID of the last level. Before splitting, leading and trailing colons are trimmed
        /// and runs of colons collapse to one, so "::Parts:::Bolt:" becomes "Parts:Bolt" with
        /// tokens "Parts" and "Bolt". Each level is looked up by its hierarchy path, and a missing
        /// level is created with the previous level's ListID as its parent.
        /// </summary>
        private static string CreateFullEntity(ImportJob job, BuilderContext builderContext)
        {
            string fqn = builderContext.Name;
            string listId = "";
            string parentListId = "";
            fqn = fqn.Trim(':');
            fqn = Regex.Replace(fqn, ":{2,}", ":");
            string[] tokens = fqn.Split(':');
            string[] hierarchyFQN = FqnHierarchyIndex(fqn);
            for (int index = 0; index < tokens.Length; index++)
            {
                // hierarchyFQN is indexed in step with tokens, so it needs at least as many
                // entries. Each level gets a new context, so its lookup and creation do not change
                // the caller's Name.
                BuilderContext childBuilderContext = new BuilderContext(hierarchyFQN[index], builderContext.TxnNumber, false);
                GenericEntityDetail subEntity = FetchEntity(job, childBuilderContext);
                if (subEntity == null || string.IsNullOrEmpty(subEntity.ListID))
                {
                    // Every created level, parent or leaf, receives the caller's rate,
                    // description, unit of measure and type, together with its own segment name
                    // rather than the full path.
                    childBuilderContext.ItemRate = builderContext.ItemRate;
                    childBuilderContext.ItemDescription = builderContext.ItemDescription;
                    childBuilderContext.ParentRef = parentListId;
                    childBuilderContext.Name = tokens[index];
                    childBuilderContext.UnitOfMeasurement = builderContext.UnitOfMeasurement;
                    childBuilderContext.ItemType = builderContext.ItemType;
                    listId = CreateEntity(job, childBuilderContext);
                }
                else
                {
                    listId = subEntity.ListID;
                    if (!string.IsNullOrEmpty(subEntity.ItemType))
                    {
                        // An existing level's type is copied into the caller's context, so levels
                        // created below it use that type. For example, if "Parts" exists as an
                        // Inventory item and "Bolt" is missing, "Bolt" is created as Inventory
                        // whatever type the caller started with. The change persists on the
                        // caller's context after return.
                        builderContext.ItemType = subEntity.ItemType;
                    }
                }
                // Whether found or created, this level's ListID becomes the parent of the next
                // level.
                parentListId = listId;
            }
            return listId;
        }

        /// <summary>
        /// Builds and sends an add request from the job's default item settings and returns
        /// UpsertRecords' result. The type is DefaultItemType unless the context names one.
        /// Inventory and NonInventory get their own requests, and every other type becomes a
        /// service item.
        /// </summary>
        private static string CreateEntity(ImportJob job,
           BuilderContext builderContext)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // PrepareXmlEnvelope returns the message-set element to which UpsertRecords later
            // attaches the request.
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string itemRqTag = "";
            string itemAddTag = "";
            string itemAddRsTag = "";
            // The default item settings supply the fallback type and the tax code and accounts
            // used below.
            ItemSettings tempItemSetting = job.JobContext.ImportSetting.DefaultItemSettings;
            ItemType itemType = tempItemSetting.DefaultItemType;
            if (!string.IsNullOrEmpty(builderContext.ItemType))
            {
                ItemType tempItemType;
                // When the text does not parse, TryParse sets tempItemType to the enum's default
                // value, and that value still replaces DefaultItemType.
                Enum.TryParse(builderContext.ItemType, out tempItemType);
                itemType = tempItemType;
            }

            // The string comparison also routes the literal "Inventory" here, whatever the parsed
            // enum holds.
            if (itemType == ItemType.Inventory || builderContext.ItemType == "Inventory")
            {
                itemRqTag = "ItemInventoryAddRq";
                itemAddTag = "ItemInventoryAdd";
                itemAddRsTag = "ItemInventoryAddRs";

            }
            else if (itemType == ItemType.NonInventory || builderContext.ItemType == "NonInventory")
            {
                itemRqTag = "ItemNonInventoryAddRq";
                itemAddTag = "ItemNonInventoryAdd";
                itemAddRsTag = "ItemNonInventoryAddRs";
            }
            else
            {
                itemRqTag = "ItemServiceAddRq";
                itemAddTag = "ItemServiceAdd";
                itemAddRsTag = "ItemServiceAddRs";
            }

            XmlElement itemAddRq = xmlDoc.CreateElement(itemRqTag);
            XmlElement itemAdd = xmlDoc.CreateElement(itemAddTag);

            // Only the segment name goes into Name; the hierarchy is expressed through ParentRef
            // by ListID.
            itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Name", BuilderUtils.ParseString(builderContext.Name, 31)));

            if (!string.IsNullOrEmpty(builderContext.ParentRef))
            {
                itemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, "ParentRef", "ListID", builderContext.ParentRef));
            }
            // The unit-of-measure set is attached only when the company has units of measure
            // enabled and the named set resolves to a ListID.
            if (job.JobContext.IsUnitOfMeasureEnabled && !string.IsNullOrEmpty(builderContext.UnitOfMeasurement))
            {
                string sets = FieldUnitOfMeasureSetBuilder.GetCompletField(job, builderContext.Init(builderContext.UnitOfMeasurement, null))?.ListID;
                if (!string.IsNullOrEmpty(sets))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, "UnitOfMeasureSetRef", "ListID", sets));
                }
            }

            // The default tax code is sent by FullName as configured, without first resolving it
            // to a ListID.
            if (!string.IsNullOrEmpty(tempItemSetting.DefaultTaxCode))
            {
                XmlElement salesTax = xmlDoc.CreateElement("SalesTaxCodeRef");
                salesTax.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", tempItemSetting.DefaultTaxCode));
                itemAdd.AppendChild(salesTax);
            }

            // Inventory adds skip both wrapper blocks and use the flat fields in the last branch.
            // For other types, the presence of a default expense account chooses between one-sided
            // SalesOrPurchase and two-sided SalesAndPurchase.
            if (itemAddTag != "ItemInventoryAdd" && string.IsNullOrEmpty(tempItemSetting.DefaultExpenseAccount))
            {
                XmlElement salesOrPurchase = xmlDoc.CreateElement("SalesOrPurchase");
                salesOrPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Desc", builderContext.ItemDescription));
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    // "{0:0.##}" keeps at most two decimals and drops trailing zeros, so "3.456"
                    // gives "3.46" and "10.00" gives "10". Double.Parse uses the current culture
                    // and throws if the trimmed text is not a number.
                    string itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    salesOrPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Price", itemPrice));
                }
                if (!string.IsNullOrEmpty(tempItemSetting.DefaultIncomeAccount))
                {
                    XmlElement incomeAccount = xmlDoc.CreateElement("AccountRef");
                    incomeAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", tempItemSetting.DefaultIncomeAccount));
                    salesOrPurchase.AppendChild(incomeAccount);
                }
                itemAdd.AppendChild(salesOrPurchase);
            }
            else if (itemAddTag != "ItemInventoryAdd" && !string.IsNullOrEmpty(tempItemSetting.DefaultExpenseAccount))
            {
                XmlElement salesAndPurchase = xmlDoc.CreateElement("SalesAndPurchase");
                salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesDesc", builderContext.ItemDescription));
                string itemPrice = null;
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesPrice", itemPrice));
                }
                if (!string.IsNullOrEmpty(tempItemSetting.DefaultIncomeAccount))
                {
                    XmlElement incomeAccount = xmlDoc.CreateElement("IncomeAccountRef");
                    incomeAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", tempItemSetting.DefaultIncomeAccount));
                    salesAndPurchase.AppendChild(incomeAccount);
                }

                // In the two-sided form, one description is sent as both SalesDesc and
                // PurchaseDesc, and one price as both SalesPrice and PurchaseCost.
                salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseDesc", builderContext.ItemDescription));
                if (!string.IsNullOrEmpty(itemPrice))
                {
                    salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseCost", itemPrice));
                }
                XmlElement expenseAccount = xmlDoc.CreateElement("ExpenseAccountRef");
                expenseAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", tempItemSetting.DefaultExpenseAccount));
                salesAndPurchase.AppendChild(expenseAccount);
                itemAdd.AppendChild(salesAndPurchase);
            }
            else
            {
                // Inventory fields sit directly on the add element, appended in the order sales,
                // income account, purchase, COGS account, asset account. qbXML checks element
                // order, so new fields must keep this sequence.
                if (!string.IsNullOrEmpty(builderContext.ItemDescription))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesDesc", builderContext.ItemDescription));
                }
                string itemPrice = null;
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesPrice", itemPrice));
                }
                if (!string.IsNullOrEmpty(tempItemSetting.DefaultIncomeAccount))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "IncomeAccountRef",
                        "FullName", tempItemSetting.DefaultIncomeAccount));
                }
                if (!string.IsNullOrEmpty(builderContext.ItemDescription))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseDesc", builderContext.ItemDescription));
                }
                if (!string.IsNullOrEmpty(itemPrice))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseCost", itemPrice));
                }
                if (!string.IsNullOrEmpty(tempItemSetting.DefaultCOGSAccount))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "COGSAccountRef",
                        "FullName", tempItemSetting.DefaultCOGSAccount));
                }
                if (!string.IsNullOrEmpty(tempItemSetting.DefaultAssetAccount))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "AssetAccountRef",
                        "FullName", tempItemSetting.DefaultAssetAccount));
                }
            }

            return UpsertRecords(job, builderContext, xmlDoc, inner, itemAddRsTag, itemAddRq, itemAdd);
        }

        /// <summary>
        /// Variant of CreateEntity driven by a mapped PRIVERIO entity. The tax code and accounts
        /// come from the entity, and each is included only after it resolves to a ListID through
        /// its field builder. Only ItemEntity and ItemAssemblyEntity are accepted; any other type
        /// throws NotSupportedException before any XML is built.
        /// </summary>
        private static string CreateEntity(ImportJob job,
             BuilderContext builderContext, PRIVERIOEntity priverioEntity)
        {

            string salesTax = string.Empty;
            string expAccount = string.Empty;
            string incomeAccount = string.Empty;
            string cogsAccount = string.Empty;
            string assetAccount = string.Empty;

            if (priverioEntity is ItemEntity itemEntity)
            {
                salesTax = itemEntity.SalesTax;
                expAccount = itemEntity.ExpenseAccount;
                incomeAccount = itemEntity.IncomeAccount;
                cogsAccount = itemEntity.COGSAccount;
                assetAccount = itemEntity.AssetAccount;
            }
            else if (priverioEntity is ItemAssemblyEntity itemAssemblyEntity)
            {
                salesTax = itemAssemblyEntity.SalesTax;
                incomeAccount = itemAssemblyEntity.IncomeAccount;
                cogsAccount = itemAssemblyEntity.COGSAccount;
                assetAccount = itemAssemblyEntity.AssetAccount;
            }
            else
            {
                throw new NotSupportedException(string.Format("Mapping Entity not supported. Entity is of type {0}", priverioEntity.GetType()));
            }
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string itemRqTag = "";
            string itemAddTag = "";
            string itemAddRsTag = "";
            // The request is chosen solely from the ItemType string. Anything other than the four
            // names tested here becomes an inventory assembly add, including an empty or null
            // value and the "ItemInventoryAssembly" string produced by GetItemType.
            if (builderContext.ItemType == "Inventory")
            {
                itemRqTag = "ItemInventoryAddRq";
                itemAddTag = "ItemInventoryAdd";
                itemAddRsTag = "ItemInventoryAddRs";

            }
            else if (builderContext.ItemType == "NonInventory")
            {
                itemRqTag = "ItemNonInventoryAddRq";
                itemAddTag = "ItemNonInventoryAdd";
                itemAddRsTag = "ItemNonInventoryAddRs";
            }
            else if (builderContext.ItemType == "Service")
            {
                itemRqTag = "ItemServiceAddRq";
                itemAddTag = "ItemServiceAdd";
                itemAddRsTag = "ItemServiceAddRs";
            }
            else if (builderContext.ItemType == "OtherCharge")
            {
                itemRqTag = "ItemOtherChargeAddRq";
                itemAddTag = "ItemOtherChargeAdd";
                itemAddRsTag = "ItemOtherChargeAddRs";
            }
            else
            {
                itemRqTag = "ItemInventoryAssemblyAddRq";
                itemAddTag = "ItemInventoryAssemblyAdd";
                itemAddRsTag = "ItemInventoryAssemblyAddRs";
            }

            XmlElement itemAddRq = xmlDoc.CreateElement(itemRqTag);
            XmlElement itemAdd = xmlDoc.CreateElement(itemAddTag);

            itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Name", BuilderUtils.ParseString(builderContext.Name, 31)));

            if (!string.IsNullOrEmpty(builderContext.ParentRef))
            {
                itemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, "ParentRef", "ListID", builderContext.ParentRef));
            }
            if (job.JobContext.IsUnitOfMeasureEnabled && !string.IsNullOrEmpty(builderContext.UnitOfMeasurement))
            {
                string sets = FieldUnitOfMeasureSetBuilder.GetCompletField(job, builderContext.Init(builderContext.UnitOfMeasurement, null))?.ListID;
                if (!string.IsNullOrEmpty(sets))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, "UnitOfMeasureSetRef", "ListID", sets));
                }
            }

            // The tax code is resolved through FieldSalesTaxCodeBuilder and, once it has a ListID,
            // sent by its FullName; an unresolved code leaves SalesTaxCodeRef out.
            string listId = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(salesTax, null))?.ListID;
            if (!string.IsNullOrEmpty(listId))
            {
                XmlElement salesTaxElement = xmlDoc.CreateElement("SalesTaxCodeRef");
                salesTaxElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", salesTax));
                itemAdd.AppendChild(salesTaxElement);
            }

            // Inventory and assembly adds both take the flat branch below. Other types choose the
            // one- or two-sided block by whether the entity names an expense account.
            if (itemAddTag != "ItemInventoryAdd" && itemAddTag != "ItemInventoryAssemblyAdd" && string.IsNullOrEmpty(expAccount))
            {
                XmlElement salesOrPurchase = xmlDoc.CreateElement("SalesOrPurchase");
                salesOrPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Desc", builderContext.ItemDescription));
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    string itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    salesOrPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Price", itemPrice));
                }
                // An account is referenced only when it is named and resolves as the expected
                // account type, income here; an unresolved account is left out of the request.
                if (!string.IsNullOrEmpty(incomeAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(incomeAccount, AccountConstants.ACCOUNT_TYPE_INCOME, "IncomeAccount", true)).ListID))
                {
                    XmlElement incomeAccountElement = xmlDoc.CreateElement("AccountRef");
                    incomeAccountElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", incomeAccount));
                    salesOrPurchase.AppendChild(incomeAccountElement);
                }
                itemAdd.AppendChild(salesOrPurchase);
            }
            else if (itemAddTag != "ItemInventoryAdd" && itemAddTag != "ItemInventoryAssemblyAdd" && !string.IsNullOrEmpty(expAccount))
            {
                XmlElement salesAndPurchase = xmlDoc.CreateElement("SalesAndPurchase");
                salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesDesc", builderContext.ItemDescription));
                string itemPrice = null;
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesPrice", itemPrice));
                }
                if (!string.IsNullOrEmpty(incomeAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(incomeAccount, AccountConstants.ACCOUNT_TYPE_INCOME, "IncomeAccount", true)).ListID))
                {
                    XmlElement incomeAccountElement = xmlDoc.CreateElement("IncomeAccountRef");
                    incomeAccountElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", incomeAccount));
                    salesAndPurchase.AppendChild(incomeAccountElement);
                }

                salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseDesc", builderContext.ItemDescription));
                if (!string.IsNullOrEmpty(itemPrice))
                {
                    salesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseCost", itemPrice));
                }

                // expAccount is always non-empty in this branch, so the element depends only on
                // the account resolving as ACCOUNT_TYPE_EXPENSE.
                if (!string.IsNullOrEmpty(expAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(expAccount, AccountConstants.ACCOUNT_TYPE_EXPENSE, "ExpenseAccount", true)).ListID))
                {
                    XmlElement expenseAccountElement = xmlDoc.CreateElement("ExpenseAccountRef");
                    expenseAccountElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "FullName", expAccount));
                    salesAndPurchase.AppendChild(expenseAccountElement);
                }
                itemAdd.AppendChild(salesAndPurchase);
            }
            else
            {
                if (!string.IsNullOrEmpty(builderContext.ItemDescription))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesDesc", builderContext.ItemDescription));
                }
                string itemPrice = null;
                if (!string.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemPrice = string.Format("{0:0.##}", Double.Parse(builderContext.ItemRate));
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "SalesPrice", itemPrice));
                }
                if (!string.IsNullOrEmpty(incomeAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(incomeAccount, AccountConstants.ACCOUNT_TYPE_INCOME, "IncomeAccount", true)).ListID))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "IncomeAccountRef",
                        "FullName", incomeAccount));
                }
                if (!string.IsNullOrEmpty(builderContext.ItemDescription))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseDesc", builderContext.ItemDescription));
                }
                if (!string.IsNullOrEmpty(itemPrice))
                {
                    itemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PurchaseCost", itemPrice));
                }

                // COGS and asset accounts must resolve as ACCOUNT_TYPE_COG and
                // ACCOUNT_TYPE_OTHER_CURRENT_ASSET respectively to be included.
                if (!string.IsNullOrEmpty(cogsAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(cogsAccount, AccountConstants.ACCOUNT_TYPE_COG, "COGSAccount", true)).ListID))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "COGSAccountRef",
                        "FullName", cogsAccount));
                }
                if (!string.IsNullOrEmpty(assetAccount) && !string.IsNullOrEmpty(FieldAccountBuilder.GetField(job, builderContext.Init(assetAccount, AccountConstants.ACCOUNT_TYPE_OTHER_CURRENT_ASSET, "AssetAccount", true)).ListID))
                {
                    itemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, "AssetAccountRef",
                        "FullName", assetAccount));
                }
            }

            return UpsertRecords(job, builderContext, xmlDoc, inner, itemAddRsTag, itemAddRq, itemAdd);
        }

        /// <summary>
        /// Wraps the add element in its request, attaches it to the envelope and sends the
        /// document, then reads the status code from the response element named by addRsElement.
        /// Returns the new ListID on success, an existing ListID in one duplicate case, and null
        /// otherwise. Each outcome other than success or that duplicate case adds an error to the
        /// context.
        /// </summary>
        private static string UpsertRecords(ImportJob job,
            BuilderContext builderContext, XmlDocument xmlDoc, XmlElement qbXMLMsgsRq,
            string addRsElement,  XmlElement ItemAddRq, XmlElement ItemAdd)
        {
            ItemAddRq.AppendChild(ItemAdd);
            qbXMLMsgsRq.AppendChild(ItemAddRq);

            String result = null;
            String outputXMLResponse = null;
            try
            {
                outputXMLResponse = QBUpsertService.UpsertRecords(null, xmlDoc);
            }
            catch (QBService.QBException exp)
            {
                // The exception is logged and not rethrown, so processing continues with
                // outputXMLResponse still null.
                LOG.Error("Item could not be added. Item Name - {0}, Txn# : {1}",
                        exp, builderContext.Name, builderContext.TxnNumber);
            }
            
            string statusCode = QbXmlUtils.ProcessResponseForTagAttribute(outputXMLResponse, addRsElement, "statusCode");
            // && binds tighter than ||, so this means: no status code, or a code that is none of
            // OK, duplicate entry and "3210". Each of those three has its own branch below.
            if (string.IsNullOrEmpty(statusCode) || statusCode != QbXmlUtils.QBXML_ERR_STATUS_CODE_OK && statusCode != QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY && statusCode != "3210")
            {
                string statusMessage = QbXmlUtils.ProcessResponseForTagAttribute(outputXMLResponse, addRsElement, "statusMessage");
                // Each key of errorMessages is tested as a substring of the status message; a
                // message containing "3100", for example, reports that key's text. With no match,
                // or no status message, the generic item-add text is used.
                string existingMsg = statusMessage != null ? errorMessages.Keys.FirstOrDefault(x => statusMessage.Contains(x)) : null;
                if (!string.IsNullOrEmpty(existingMsg))
                {
                    existingMsg = errorMessages[existingMsg];
                }
                else
                {
                    existingMsg = ErrorConstants.errors[ErrorConstants.Status_Item_Add_Error];
                }
                
                LOG.Debug("Error in Item add - Item Name: {0} Txn# : {1}",
                     builderContext.Name, builderContext.TxnNumber);
                // The item name is appended directly to the chosen text, with no separator added.
                builderContext.CreateAndAddError(ErrorConstants.Status_Item_Add_Error,
                   existingMsg + builderContext.Name,
                    builderContext.FieldName, false);
            }
            else if (statusCode == QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY)
            {
                string statusMessage = QbXmlUtils.ProcessResponseForTagAttribute(outputXMLResponse, addRsElement, "statusMessage");
                // A duplicate whose message contains "is invalid" is retried as a lookup, with the
                // context's Name permanently replaced by its ParseString form. A hit returns that
                // ListID without adding it to the job's execution dictionary.
                if (!string.IsNullOrEmpty(statusMessage) && statusMessage.Contains("is invalid"))
                {
                    builderContext.Name = Helper.BuilderUtils.ParseString(builderContext.Name, 31);
                    GenericEntityDetail entityDetail = FetchEntity(job, builderContext);
                    if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
                    {
                        return entityDetail.ListID;
                    }
                   
                }
                // Any other duplicate, or a retry lookup that finds nothing, ends in an error
                // built from a fixed message plus the name.
                LOG.Debug("Error in Item add - Item Name: {0} Txn# : {1}",
                                builderContext.Name, builderContext.TxnNumber);
                var msg = "Your invoice has been excluded since Special characters : % : are not supported in Quickbooks Item names";
                builderContext.CreateAndAddError(ErrorConstants.Status_Item_Add_Error,
                msg + builderContext.Name,
                 builderContext.FieldName, false);
            }
            else if (statusCode == "3210")
            {
                // This is the only outcome here that passes true as the last argument of
                // CreateAndAddError. The raw response is logged at error level, wrapped in an
                // Exception.
                LOG.Error("Error in Item add - Item Name: {0} Txn# : {1}",
                      new Exception(outputXMLResponse), builderContext.Name, builderContext.TxnNumber);
                string message = string.Format("Your job has been terminated since automatic renaming of customer has been detected, please check your item and re-run the job");
                builderContext.CreateAndAddError(ErrorConstants.Status_R3210,
                   message,
                    builderContext.FieldName, true);
            }
            else if (statusCode != QbXmlUtils.QBXML_STATUS_CODE_DUPLICATE_ENTRY)
            {
                // By elimination, this branch runs only for the OK status code.
                LOG.Debug("Item added. Item Name: {0} Txn# : {1}",
                    builderContext.Name, builderContext.TxnNumber);
                // The first ListID in the response is taken as the new item's id.
                result = QbXmlUtils.ProcessResponseForTag(outputXMLResponse, "ListID");
                // The creation is recorded against the transaction number and then cached in the
                // store with the context's Name as both name and full name, so later DBHelper
                // lookups can find it.
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Item, result));
                DBHelper.Insert(new GenericEntityDetail(result, EntityType.Item.ToString(),
                builderContext.Name, builderContext.Name, null));               
            }
            
            return result;
        }

        /// <summary>
        /// Splits off the last segment as the item name and makes sure every parent level exists,
        /// creating missing ones from priverioEntity. For "A:B:C" the result has Name "C", and its
        /// Parent is the ListID of "A:B" after "A" and "A:B" are fetched or created.
        /// </summary>
        public static RefField CreateFqnEntityNMinus1(ImportJob job,
           BuilderContext builderContext, PRIVERIOEntity priverioEntity)
        {
            LOG.Debug("Item full name create with multi colon, fqnName={0}", builderContext.Name);
            RefField refField = new RefField();
            // For an empty or null name, this first RefField, holding that name and no Parent, is
            // what gets returned.
            refField.Name = builderContext.Name;

            if (!string.IsNullOrEmpty(builderContext.Name))
            {

                refField = new RefField();
                string fqn = builderContext.Name;
                string listId = "";
                string parentListId = "";
                // Unlike CreateFullEntity, the name is split without trimming or collapsing
                // colons. The last segment is never created here; only its parents are fetched or
                // created.
                string[] tokens = fqn.Split(':');
                if (tokens.Length > 1)
                {
                    refField.Name = tokens[(tokens.Length) - 1];
                    // With the last token dropped, the loop visits only the parent segments and
                    // their matching hierarchyFQN entries.
                    Array.Resize(ref tokens, tokens.Length - 1);
                    string[] hierarchyFQN = FqnHierarchyIndex(fqn);
                    for (int index = 0; index < tokens.Length; index++)
                    {
                        BuilderContext childBuilderContext = new BuilderContext(hierarchyFQN[index], builderContext.TxnNumber, false);
                        // The caller's type is passed to each parent before lookup, because
                        // CreateEntity with priverioEntity picks the request solely from ItemType.
                        childBuilderContext.ItemType = builderContext.ItemType;
                        GenericEntityDetail subEntity = FetchEntity(job, childBuilderContext);
                        // A null lookup result counts as a missing level.
                        listId = subEntity?.ListID;
                        if (string.IsNullOrEmpty(listId))
                        {
                            childBuilderContext.ParentRef = parentListId;
                            childBuilderContext.Name = tokens[index];
                            // The new ListID becomes the parent of the next level and, after the
                            // loop, the Parent of the returned RefField.
                            parentListId = CreateEntity(job, childBuilderContext, priverioEntity);
                        }
                        else
                        {
                            parentListId = listId;
                        }
                    }

                    FieldRefEntity fieldRefEntity = new FieldRefEntity();
                    fieldRefEntity.ListID = parentListId;
                    refField.Parent = fieldRefEntity;
                }
                else {
                    // A name with no colon is returned as is, with no Parent.
                    refField.Name = tokens[0];
                }
            }

            LOG.Debug("customer full name create with multi colon succesfully, fqnName={0}", builderContext.Name);
            return refField;          
        }

        /// <summary>
        /// Maps the runtime class name of a deserialized item to the type string stored on
        /// GenericEntityDetail and compared by both CreateEntity methods. Most classes map to a
        /// short name, but ItemInventoryAssembly keeps its class name, which the mapped-entity
        /// CreateEntity does not test for and so sends as an assembly add. Any unrecognized class
        /// becomes "OtherCharge".
        /// </summary>
        public static string GetItemType(Item item)
        {
            string itemType = "";
            if (item.GetType().Name == "ItemInventory")
            {
                itemType = "Inventory";
            }
            else if (item.GetType().Name == "ItemInventoryAssembly")
            {
                itemType = "ItemInventoryAssembly";
            }
            else if (item.GetType().Name == "NonInventoryItem")
            {
                itemType = "NonInventory";
            }
            else if (item.GetType().Name == "ItemService")
            {
                itemType = "Service";
            }
            else
            {
                itemType = "OtherCharge";
            }
            return itemType;
        }
    }
}
