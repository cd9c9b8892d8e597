/*
 * Resolves item names from import rows to item ListIDs, and creates missing items through qbXML
 * add requests when the import settings allow it. GetField and GetExistingField look a name up
 * through FetchEntity. FetchEntity tries the DBHelper cache first, then a regex query, and caches
 * any hit it deserializes; the returned FieldItem takes its rate, cost and description from the
 * found item. For a colon-separated full name, CreateFullEntity and CreateFqnEntityNMinus1 walk
 * the hierarchy one level at a time, reusing levels that exist and creating missing ones with the
 * previous level's ListID as parent. Both CreateEntity overloads build an add request and pass it
 * to UpsertRecords, which sends it, turns failure statuses into errors on the BuilderContext, and
 * on success records and caches the new ListID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.Helper;
using ImportService.PRIVERIO;
using System.Text.RegularExpressions;
using Dalteren.Mapping;

namespace ImportService.Builder.Field
{
    /// <summary>
    /// Holds only static members. FetchItemByRegex and FqnHierarchyIndex are called unqualified but
    /// are not declared in this class, so they are inherited from FieldEntityRefBuilder.
    /// </summary>
    class FieldItemBuilder : FieldEntityRefBuilder
    {
        /// <summary>
        /// One logger is shared by every method here. Create failures and validation errors are
        /// logged with Error, and lookups and other outcomes with Debug.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldItemBuilder));
        /// <summary>
        /// Maps a phrase that may appear in the status message of a failed add response to a
        /// user-facing message. UpsertRecords picks the first key found inside the message and
        /// falls back to the generic creation-failure text. Because "tax code" also occurs inside
        /// the first key, a message containing the longer phrase matches both keys, and which one
        /// wins depends on the order in which the dictionary enumerates its keys.
        /// </summary>
        static Dictionary<string, string> errorMessages = new Dictionary<string, string>() {
            { "has not-supported sales tax code", ErrorMessages.SUPPORTED_TAX_CODE_NOT_FOUND },
            { "There exists a unit of measure set", ErrorMessages.ITEM_NON_INV_HAS_UOM_VALUE },
            { "Discontinued status is not applicable to the inventory item", ErrorMessages.ITEM_NON_INV_DISCOUNT },
            { "tax code", ErrorMessages.TAX_CODE_NOT_FOUND }
        };
      
        /// <summary>
        /// Returns null only when the name is empty, after recording ITEM_NAME_NOT_PRESENT.
        /// Otherwise it returns a FieldItem even when nothing was found or created; that FieldItem
        /// has an empty ListID and ITEM_NOT_FOUND is recorded, so callers must check ListID, not
        /// null.
        /// </summary>
        internal static FieldItem GetField(ImportJob job, BuilderContext builderContext)
        {
            FieldItem normalField = null;
            if(!string.IsNullOrEmpty(builderContext.Name))
            {
                normalField = new FieldItem();
                GenericEntityDetail entityObj = FetchEntity(job, builderContext);

                if ((entityObj != null) && !string.IsNullOrEmpty(entityObj.ListID))
                {
                    normalField.ListID = entityObj.ListID;
                    normalField.isGroup = entityObj.IsGroup;

                    // Rate, Cost and Description come from whichever pricing block the stored item
                    // has.
                    normalField = DeriveSalesPrice(entityObj, normalField);

                    // A rate supplied on the row replaces the stored price, while cost and
                    // description keep the item's values.
                    if (builderContext.ItemRate != null)
                        normalField.Rate = builderContext.ItemRate;

                    normalField.ItemType = entityObj.ItemType;

                    // SalesTaxCode stays null when the stored item has no tax code reference.
                    normalField.SalesTaxCode = entityObj.SalesTaxCodeRef?.ListID;
                }
                else if (job.JobContext.ImportSetting.AutoCreateItem && (job.JobContext.ImportSetting.ItemLookUpStrategy == 0 ||
                    job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME))
                {
                    // Auto-creation runs only when AutoCreateItem is on and ItemLookUpStrategy is
                    // 0 or EXACT_NAME. With any other strategy a missing item goes straight to the
                    // not-found error below. CreateFullEntity may create several levels and
                    // returns the ListID of the deepest one.
                    normalField.ListID = CreateFullEntity(job, builderContext);
                }

                // Covers two cases: a failed lookup without auto-creation, and a creation that
                // returned no ListID. The error is added with TransactionTags.ITEM as its field.
                if (string.IsNullOrEmpty(normalField.ListID))
                {
                    string errorMessageWithName = string.Format(ErrorConstants.errors[ErrorConstants.ITEM_NOT_FOUND], builderContext.Name);
                    builderContext.CreateAndAddError(ErrorConstants.ITEM_NOT_FOUND, errorMessageWithName, TransactionTags.ITEM, false);
                }
            }
            else builderContext.CreateAndAddError(ErrorConstants.ITEM_NAME_NOT_PRESENT,
                ErrorConstants.errors[ErrorConstants.ITEM_NAME_NOT_PRESENT], builderContext.FieldName, false);

            return normalField;
        }

            
        /// <summary>
        /// Does the same lookup and fill as GetField but never creates an item. A non-empty name
        /// that is not found therefore always ends with ITEM_NOT_FOUND and an empty ListID.
        /// </summary>
        internal static FieldItem GetExistingField(ImportJob job, BuilderContext builderContext)
        {
            FieldItem normalField = null;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                normalField = new FieldItem();
                GenericEntityDetail entityObj = FetchEntity(job, builderContext);

                if ((entityObj != null) && !string.IsNullOrEmpty(entityObj.ListID))
                {
                    normalField.ListID = entityObj.ListID;
                    normalField.isGroup = entityObj.IsGroup;

                    normalField = DeriveSalesPrice(entityObj, normalField);

                    if (builderContext.ItemRate != null)
                        normalField.Rate = builderContext.ItemRate;

                    normalField.ItemType = entityObj.ItemType;

                    normalField.SalesTaxCode = entityObj.SalesTaxCodeRef?.ListID;
                }
                
                if (string.IsNullOrEmpty(normalField.ListID))
                {
                    string errorMessageWithName = string.Format(ErrorConstants.errors[ErrorConstants.ITEM_NOT_FOUND], builderContext.Name);
                    builderContext.CreateAndAddError(ErrorConstants.ITEM_NOT_FOUND, errorMessageWithName, TransactionTags.ITEM, false);
                }
            }
            else builderContext.CreateAndAddError(ErrorConstants.ITEM_NAME_NOT_PRESENT,
                ErrorConstants.errors[ErrorConstants.ITEM_NAME_NOT_PRESENT], builderContext.FieldName, false);

            return normalField;
        }

        /// <summary>
        /// Copies price data from the first pricing block present, checked in this order:
        /// SalesOrPurchase, SalesAndPurchase, then the flat SalesPrice fields. Once one block
        /// matches, the later ones are ignored. SalesOrPurchase supplies no cost, so Cost stays
        /// unset in that case. The same FieldItem is changed and returned, and it comes back
        /// unchanged if no block is present.
        /// </summary>
        static FieldItem DeriveSalesPrice(GenericEntityDetail entityDetail, FieldItem fieldItem)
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

        static GenericEntityDetail FetchEntity(ImportJob job, BuilderContext builderContext)
        {
            ImportSetting importSetting = job.JobContext.ImportSetting;
            // Sets EntityType on the caller's own context, and the change stays visible after this
            // method returns.
            builderContext.EntityType = EntityType.Item.ToString();

            // fetch with the name present
            var entityDetail = DBHelper.FetchEntity(builderContext, importSetting.ItemLookUpStrategy);
            // A cached row counts only if it has a ListID; otherwise the regex query below runs.
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.ListID))
                return entityDetail;

            // fetch with regex on name
            var responseQBItemRegex = FetchItemByRegex(builderContext, EntityType.Item, job);

            // The response is deserialized only when it contains a ListID tag. Only Entities[0] is
            // used, even if the regex matched several items.
            if (!String.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(responseQBItemRegex, TransactionTags.LIST_ID)))
            {
                var xmlSerializer = new XmlSerializer(typeof(ItemResponse));
                var xmlReader = QbXmlUtils.GetXMLReader(responseQBItemRegex, XmlTags.ITEM_FIQ_STRING);
                var response = ((ItemResponse)xmlSerializer.Deserialize(xmlReader.ReadSubtree())).Entities[0];
                entityDetail = new GenericEntityDetail(response.ListID, EntityType.Item.ToString(), response.Name, response.FullName, null);
                entityDetail.SalesTaxCodeRef = response.SalesTaxCode;
                entityDetail.ItemType = GetItemType(response);
                // Caching the hit lets later cache lookups for this name succeed without another
                // query. SalesTaxCodeRef and ItemType are copied so that GetField can fill
                // SalesTaxCode and ItemType, and so CreateFullEntity can reuse the type.
                DBHelper.Insert(entityDetail);
            }
            else LOG.Debug(ResponseLogs.FAILURE_ITEM_FETCH_RESPONSE, new object[] { builderContext.Name, builderContext.TxnNumber });
     
            // On a miss this returns whatever the cache lookup gave, which may be null or an entry
            // without a ListID. Every caller checks for both.
            return entityDetail;
        }

        /// <summary>
        /// Makes sure every level of a colon-separated name exists and returns the ListID of the
        /// deepest level. For "Parts:Bolts:M8", suppose "Parts" exists and "Parts:Bolts" does not.
        /// Then the ListID of Parts is reused, Bolts is created with that ListID as ParentRef, and
        /// M8 is created under the new ListID of Bolts. When an existing level has an ItemType,
        /// that type is written back to builderContext, so levels created after it are added with
        /// that type.
        /// </summary>
        static string CreateFullEntity(ImportJob job, BuilderContext builderContext)
        {
            string errorMessageWithName = builderContext.Name;
            string listID = "";
            string parentRef = "";

            // Leading and trailing colons are removed first, so ":Parts:Bolts:" splits into two
            // segments instead of four.
            errorMessageWithName = errorMessageWithName.Trim(new char[] { ':' });
            // Each run of slash, double quote, asterisk, question mark, pipe or angle bracket
            // becomes one underscore; for example "Bolt/Nut" becomes "Bolt_Nut". Colons are kept,
            // so the split below still sees the hierarchy.
            errorMessageWithName = Regex.Replace(errorMessageWithName, "[\\/\"/*/?/|/<>]+", "_");

            var names = errorMessageWithName.Split(new char[] { ':' });
            // builderContexts is read by the same index as names, so it needs an entry for every
            // segment of the sanitized name.
            var builderContexts = FqnHierarchyIndex(errorMessageWithName);
            for (int i = 0; i < names.Length; i++)
            {
                // A fresh context for each level carries the caller's TxnNumber. The only thing
                // written back to the caller's context is ItemType.
                BuilderContext context = new BuilderContext(builderContexts[i], builderContext.TxnNumber, false);
                GenericEntityDetail entityObj = FetchEntity(job, context);
                if ((entityObj == null) || string.IsNullOrEmpty(entityObj.ListID))
                {
                    // Only a missing level copies rate, description, unit of measure and type from
                    // the row. An intermediate parent created here therefore gets the row's price
                    // and description too.
                    context.ItemRate = builderContext.ItemRate;
                    context.ItemDescription = builderContext.ItemDescription;
                    // ParentRef is empty for the first level, which makes CreateEntity leave out
                    // the parent reference.
                    context.ParentRef = parentRef;
                    context.Name = names[i];
                    context.UnitOfMeasurement = builderContext.UnitOfMeasurement;
                    context.ItemType = builderContext.ItemType;
                    // CreateEntity returns the new ListID, or the existing one after a
                    // duplicate-name response.
                    listID = CreateEntity(job, context);
                }
                else
                {
                    listID = entityObj.ListID;
                    if (!string.IsNullOrEmpty(entityObj.ItemType))
                        builderContext.ItemType = entityObj.ItemType;
                }
                // Each level's ListID becomes the parent of the next level.
                parentRef = listID;
            }
            return listID;
        }

        /// <summary>
        /// Builds and sends an add request, taking the tax code and accounts from the job's default
        /// item settings. The type comes from builderContext.ItemType when it is set, and from
        /// DefaultItemType otherwise. Inventory gets an inventory add, non-inventory gets a
        /// non-inventory add, and anything else gets a service add. Returns the ListID from
        /// UpsertRecords, or null on failure.
        /// </summary>
        static string CreateEntity(ImportJob job, BuilderContext builderContext)
        {
            var xmlDoc = new XmlDocument();
            // The envelope uses QBSessionManager.MaxVersion as its request version. UpsertRecords
            // later nests the add request inside qbXMLMsgsRq.
            var qbXMLMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBService.QBSessionManager.MaxVersion);
            var XmlTag = ""; var XmlName = ""; var addRSelement = "";
            ItemSettings importItemSettings = job.JobContext.ImportSetting.DefaultItemSettings;

            Dalteren.PRIVERIO.ItemType itemType = importItemSettings.DefaultItemType;
            if (!string.IsNullOrEmpty(builderContext.ItemType))
            {
                Dalteren.PRIVERIO.ItemType itemTypeFromEntity;
                // When the text does not parse, Enum.TryParse sets the out value to the enum's
                // default, and that default replaces DefaultItemType. The string comparisons below
                // still route "ItemInventory" and "ItemNonInventory", the names GetItemType
                // produces, to the matching request.
                System.Enum.TryParse(builderContext.ItemType, out itemTypeFromEntity);
                itemType = itemTypeFromEntity;
            }

            // Either test selects the request, so an enum match or the literal type name is
            // enough. The Add element's name is the request name with "AddRq" removed.
            // addRSelement names the response element from which UpsertRecords reads the status.
            if (itemType == ItemType.Inventory || builderContext.ItemType == "ItemInventory")
            {
                XmlTag = TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_INVENTORY_ADD_RQ;
                addRSelement = TransactionTags.ITEM_INVENTORY_ADD_RS;
            }
            else if (itemType == ItemType.NonInventory || builderContext.ItemType == "ItemNonInventory")
            {
                XmlTag = TransactionTags.ITEM_NON_INV_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_NON_INV_ADD_RQ;
                addRSelement = TransactionTags.ITEM_NON_INV_ADD_RS;
            }
            else
            {
                XmlTag = TransactionTags.ITEM_SVC_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_SVC_ADD_RQ;
                addRSelement = TransactionTags.ITEM_SVC_ADD_RS;
            }

            var ItemAddRq = xmlDoc.CreateElement(XmlName);
            var ItemAdd = xmlDoc.CreateElement(XmlTag);

            // Name is always the first child. The duplicate-name refetch in UpsertRecords passes
            // the name through the same ParseString call with 31, so the lookup uses the name in
            // the form it was sent.
            ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.NAME, BuilderUtils.ParseString(builderContext.Name, 31)));

            if (!String.IsNullOrEmpty(builderContext.ParentRef))
                ItemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, TransactionTags.PARENT_REF, TransactionTags.LIST_ID, builderContext.ParentRef));

            // A unit of measure set is referenced only when three things hold: the company has
            // units enabled, the row gives a unit, and FieldUnitOfMeasureSetBuilder resolves it to
            // a ListID. Otherwise the item is added without one.
            if (job.JobContext.IsUnitOfMeasureEnabled &&
                !String.IsNullOrEmpty(builderContext.UnitOfMeasurement))
            {
                string UoMListID = FieldUnitOfMeasureSetBuilder.GetCompletField(job, builderContext.Init(builderContext.UnitOfMeasurement))?.ListID;
                if (!String.IsNullOrEmpty(UoMListID))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, TransactionTags.UNIT_OF_MEASURE_SET_REF, TransactionTags.LIST_ID, UoMListID));
            }

            // The default tax code is sent by FullName without a lookup here, unlike the PRIVERIO
            // overload, which resolves it first.
            if (!string.IsNullOrEmpty(importItemSettings.DefaultTaxCode))
            {
                var SalesTaxCodeRef = xmlDoc.CreateElement(TransactionTags.SALES_TAX_CODE_REF);
                SalesTaxCodeRef.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, importItemSettings.DefaultTaxCode));
                ItemAdd.AppendChild(SalesTaxCodeRef);
            }


            // Non-inventory and service items use a single SalesOrPurchase block when no default
            // expense account is configured. Its Desc element is appended even when the
            // description is empty.
            if (XmlTag != TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "") && string.IsNullOrEmpty(importItemSettings.DefaultExpenseAccount))
            {
                var SalesPurchase = xmlDoc.CreateElement(TransactionTags.SALES_OR_PURCHASE);

                SalesPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.DESC, builderContext.ItemDescription));
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    // The trimmed rate is written back to the context, then parsed and formatted
                    // with two decimals; for example "12.5" becomes "12.50". double.Parse throws a
                    // FormatException if the trimmed text is not a number.
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    var itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    SalesPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PRICE, itemRate));
                }
                if (!string.IsNullOrEmpty(importItemSettings.DefaultIncomeAccount))
                {
                    var incomeAccount = xmlDoc.CreateElement(TransactionTags.ACCOUNT_REF);
                    incomeAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, importItemSettings.DefaultIncomeAccount));
                    SalesPurchase.AppendChild(incomeAccount);
                }
                ItemAdd.AppendChild(SalesPurchase);
            }
            else if (XmlTag != TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "") && !string.IsNullOrEmpty(importItemSettings.DefaultExpenseAccount))
            {
                // With a default expense account, the SalesAndPurchase block carries both sides.
                // The row's rate is sent as both sales price and purchase cost, and its
                // description as both sales and purchase description.
                XmlElement SalesAndPurchase = xmlDoc.CreateElement(TransactionTags.SALES_AND_PURCHASE);
                SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_DESC, builderContext.ItemDescription));
                String itemRate = null;
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    // Kept in itemRate so the same formatted value can be reused as the purchase
                    // cost below.
                    itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_PRICE, itemRate));
                }
                if (!string.IsNullOrEmpty(importItemSettings.DefaultIncomeAccount))
                {
                    var incomeAccount = xmlDoc.CreateElement(TransactionTags.INCOME_ACCOUNT_REF);
                    incomeAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, importItemSettings.DefaultIncomeAccount));
                    SalesAndPurchase.AppendChild(incomeAccount);
                }

                SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_DESC, builderContext.ItemDescription));

                if (!String.IsNullOrEmpty(itemRate))
                    SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_COST, itemRate));

                // ExpenseAccountRef is added without a check because this branch is entered only
                // when DefaultExpenseAccount is non-empty.
                var expenseAccount = xmlDoc.CreateElement(TransactionTags.EXPENSE_ACCOUNT_REF);
                expenseAccount.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, importItemSettings.DefaultExpenseAccount));
                SalesAndPurchase.AppendChild(expenseAccount);
                ItemAdd.AppendChild(SalesAndPurchase);
            }
            else
            {
                // Inventory items put pricing and accounts directly on the Add element.
                // Descriptions are added here only when non-empty, unlike the two blocks above.
                if (!String.IsNullOrEmpty(builderContext.ItemDescription))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_DESC, builderContext.ItemDescription));
                String itemRate = null;
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_PRICE, itemRate));
                }
                if (!string.IsNullOrEmpty(importItemSettings.DefaultIncomeAccount))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.INCOME_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, importItemSettings.DefaultIncomeAccount));

                if (!String.IsNullOrEmpty(builderContext.ItemDescription))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_DESC, builderContext.ItemDescription));
                // Purchase cost reuses the formatted sales rate, so an inventory item created here
                // starts with cost equal to price.
                if (!String.IsNullOrEmpty(itemRate))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_COST, itemRate));

                // COGS and asset accounts are referenced only in this inventory branch, and only
                // when they are configured.
                if (!string.IsNullOrEmpty(importItemSettings.DefaultCOGSAccount))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.COGS_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, importItemSettings.DefaultCOGSAccount));

                if (!string.IsNullOrEmpty(importItemSettings.DefaultAssetAccount))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.ASSET_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, importItemSettings.DefaultAssetAccount));
            }

            // UpsertRecords appends ItemAdd into ItemAddRq and ItemAddRq into the envelope, so
            // none of the three is attached before this call.
            return UpsertRecords(job, builderContext, xmlDoc, qbXMLMsgsRq, addRSelement, ItemAddRq, ItemAdd);
        }

        /// <summary>
        /// This overload takes its tax code and accounts from the PRIVERIO entity, and each value is
        /// referenced only after its lookup resolves to a ListID. Only ItemEntity and
        /// ItemAssemblyEntity are accepted, and an ItemAssemblyEntity never has an expense account.
        /// </summary>
        static string CreateEntity(ImportJob job, BuilderContext builderContext, PRIVERIOEntity priverioEntity)
        {
            string salesTax = string.Empty;
            string expenseAccount = string.Empty;
            string incomeAccount = string.Empty;
            string cogsAccount = string.Empty;
            string assetAccount = string.Empty;
            // The type checks pick where the five names come from. An empty expenseAccount later
            // selects the SalesOrPurchase shape for non-inventory and service requests.
            if (priverioEntity is ItemEntity)
            {
                var itemEntity = (ItemEntity)priverioEntity;
                salesTax = itemEntity.SalesTax;
                expenseAccount = itemEntity.ExpenseAccount;
                incomeAccount = itemEntity.IncomeAccount;
                cogsAccount = itemEntity.COGSAccount;
                assetAccount = itemEntity.AssetAccount;
            }
            else if (priverioEntity is ItemAssemblyEntity)
            {
                var itemAssemblyEntity = (ItemAssemblyEntity)priverioEntity;
                salesTax = itemAssemblyEntity.SalesTax;
                incomeAccount = itemAssemblyEntity.IncomeAccount;
                cogsAccount = itemAssemblyEntity.COGSAccount;
                assetAccount = itemAssemblyEntity.AssetAccount;
            }
            else
            {
                throw new NotSupportedException(string.Format("PRIVERIO Entity type is not supported. Given type: {0}", priverioEntity.GetType()));
            }


            var xmlDoc = new XmlDocument();
            var qbXMLMsgsRq = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBService.QBSessionManager.MaxVersion);
            string XmlTag = "", XmlName = "", addRSelement = "";

            // Type selection here uses exact string names only. An empty, unrecognized or
            // "ItemInventoryAssembly" ItemType falls through to the group add request.
            if (builderContext.ItemType == "ItemInventory")
            {
                XmlTag = TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_INVENTORY_ADD_RQ;
                addRSelement = TransactionTags.ITEM_INVENTORY_ADD_RS;
            }
            else if (builderContext.ItemType == "ItemNonInventory")
            {
                XmlTag = TransactionTags.ITEM_NON_INV_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_NON_INV_ADD_RQ;
                addRSelement = TransactionTags.ITEM_NON_INV_ADD_RS;
            }
            else if (builderContext.ItemType == "ItemService")
            {
                XmlTag = TransactionTags.ITEM_SVC_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_SVC_ADD_RQ;
                addRSelement = TransactionTags.ITEM_SVC_ADD_RS;
            }
            else if (builderContext.ItemType == "ItemSalesTax")
            {
                XmlTag = TransactionTags.ITEM_SALES_TAX_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_SALES_TAX_ADD_RQ;
                addRSelement = TransactionTags.ITEM_SALES_TAX_ADD_RS;
            }
            else
            {
                XmlTag = TransactionTags.ITEM_GROUP_ADD_RQ.Replace("AddRq", "");
                XmlName = TransactionTags.ITEM_GROUP_ADD_RQ;
                addRSelement = TransactionTags.ITEM_GROUP_ADD_RS;
            }

            var ItemAddRq = xmlDoc.CreateElement(XmlName);
            var ItemAdd = xmlDoc.CreateElement(XmlTag);

            ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.NAME, BuilderUtils.ParseString(builderContext.Name, 31)));

            if (!String.IsNullOrEmpty(builderContext.ParentRef))
                ItemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, TransactionTags.PARENT_REF, TransactionTags.LIST_ID, builderContext.ParentRef));

            if (job.JobContext.IsUnitOfMeasureEnabled &&
                !String.IsNullOrEmpty(builderContext.UnitOfMeasurement))
            {
                string UoMListID = FieldUnitOfMeasureSetBuilder.GetCompletField(job, builderContext.Init(builderContext.UnitOfMeasurement))?.ListID;
                if (!String.IsNullOrEmpty(UoMListID))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, TransactionTags.UNIT_OF_MEASURE_SET_REF, TransactionTags.LIST_ID, UoMListID));
            }

            // The tax code lookup runs even when salesTax is empty. The code is referenced by
            // FullName only when that lookup returns a ListID.
            if (!string.IsNullOrEmpty(FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(salesTax))?.ListID))
            {
                var SalesTaxCodeRef = xmlDoc.CreateElement(TransactionTags.SALES_TAX_CODE_REF);
                SalesTaxCodeRef.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, salesTax));
                ItemAdd.AppendChild(SalesTaxCodeRef);
            }

            // Group requests follow the same path as inventory requests: both skip the two pricing
            // blocks and take the flat branch at the end.
            if (XmlTag != TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "") &&
                XmlTag != TransactionTags.ITEM_GROUP_ADD_RQ.Replace("AddRq", "") &&
                string.IsNullOrEmpty(expenseAccount))
            {
                var SalesPurchase = xmlDoc.CreateElement(TransactionTags.SALES_OR_PURCHASE);

                SalesPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.DESC, builderContext.ItemDescription));
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    var itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    SalesPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PRICE, itemRate));
                }
                // Each account is referenced only if it is named and FieldAccountBuilder resolves
                // it under the expected AccountType. An account that does not resolve is left out
                // and does not stop the request.
                if (!string.IsNullOrEmpty(incomeAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(incomeAccount, TransactionTags.ACCOUNT_QUERY_RQ, AccountType.Income, true)).ListID))
                {
                    var incomeAccountRef = xmlDoc.CreateElement(TransactionTags.ACCOUNT_REF);
                    incomeAccountRef.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, incomeAccount));
                    SalesPurchase.AppendChild(incomeAccountRef);
                }
                ItemAdd.AppendChild(SalesPurchase);
            }
            else if (XmlTag != TransactionTags.ITEM_INVENTORY_ADD_RQ.Replace("AddRq", "") &&
                XmlTag != TransactionTags.ITEM_GROUP_ADD_RQ.Replace("AddRq", "") &&
                !string.IsNullOrEmpty(expenseAccount))
            {
                XmlElement SalesAndPurchase = xmlDoc.CreateElement(TransactionTags.SALES_AND_PURCHASE);
                SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_DESC, builderContext.ItemDescription));
                String itemRate = null;
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_PRICE, itemRate));
                }
                if (!string.IsNullOrEmpty(incomeAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(incomeAccount, TransactionTags.ACCOUNT_QUERY_RQ, AccountType.Income, true)).ListID))
                {
                    var incomeAccountRef = xmlDoc.CreateElement(TransactionTags.INCOME_ACCOUNT_REF);
                    incomeAccountRef.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, incomeAccount));
                    SalesAndPurchase.AppendChild(incomeAccountRef);
                }
                SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_DESC, builderContext.ItemDescription));

                if (!String.IsNullOrEmpty(itemRate))
                    SalesAndPurchase.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_COST, itemRate));

                // The expense account is resolved with AccountType.Expense and the expense-account
                // query, and it is left out if it does not resolve.
                if (!string.IsNullOrEmpty(expenseAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(expenseAccount, TransactionTags.EXPENSE_ACCOUNT_QUERY_RQ, AccountType.Expense, true)).ListID))
                {
                    var expenseAccountRef = xmlDoc.CreateElement(TransactionTags.EXPENSE_ACCOUNT_REF);
                    expenseAccountRef.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.FULL_NAME, expenseAccount));
                    SalesAndPurchase.AppendChild(expenseAccountRef);
                }

                ItemAdd.AppendChild(SalesAndPurchase);
            }
            else
            {
                // This flat branch serves inventory and group requests. COGS and asset accounts
                // are resolved as CostOfGoodsSold and FixedAsset before they are referenced.
                if (!String.IsNullOrEmpty(builderContext.ItemDescription))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_DESC, builderContext.ItemDescription));
                string itemRate = null;
                if (!String.IsNullOrEmpty(builderContext.ItemRate))
                {
                    builderContext.ItemRate = BuilderUtils.NumberTrim(builderContext.ItemRate);
                    itemRate = String.Format("{0:0.00}", double.Parse(builderContext.ItemRate));
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.SALES_PRICE, itemRate));
                }
                if (!string.IsNullOrEmpty(incomeAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(incomeAccount, TransactionTags.ACCOUNT_QUERY_RQ, AccountType.Income, true)).ListID))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.INCOME_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, incomeAccount));

                if (!String.IsNullOrEmpty(builderContext.ItemDescription))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_DESC, builderContext.ItemDescription));

                if (!String.IsNullOrEmpty(itemRate))
                    ItemAdd.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, TransactionTags.PURCHASE_COST, itemRate));

                if (!string.IsNullOrEmpty(cogsAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(cogsAccount, TransactionTags.COGS_ACCOUNT_QUERY_RQ, AccountType.CostOfGoodsSold, true)).ListID))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.COGS_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, cogsAccount));

                if (!string.IsNullOrEmpty(assetAccount) &&
                    !string.IsNullOrEmpty(FieldAccountBuilder
                    .GetField(job, builderContext.Init(assetAccount, TransactionTags.ASSET_ACCOUNT_QUERY_RQ, AccountType.FixedAsset, true)).ListID))
                    ItemAdd.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(xmlDoc, TransactionTags.ASSET_ACCOUNT_REF,
                        TransactionTags.FULL_NAME, assetAccount));
            }

            return UpsertRecords(job, builderContext, xmlDoc, qbXMLMsgsRq, addRSelement, ItemAddRq, ItemAdd);
        }

        /// <summary>
        /// Wraps the Add element in its request and the envelope, sends it, and turns the status of
        /// the add response into an outcome. It returns a ListID on success, or on a duplicate-name
        /// status when the existing item can be fetched. Every other path records an error on
        /// builderContext and returns null.
        /// </summary>
        static string UpsertRecords(ImportJob job, BuilderContext builderContext, XmlDocument xmlDoc, XmlElement qbXMLMsgsRq, string addRsElement,
            XmlElement ItemAddRq, XmlElement ItemAdd)
        {
            // Each CreateEntity call prepares a fresh envelope, so each request sent here carries
            // exactly one item add.
            ItemAddRq.AppendChild(ItemAdd);
            qbXMLMsgsRq.AppendChild(ItemAddRq);
            string listID = null; string responseQBItem = null;

            try
            {
                // A QBException is logged and not rethrown. responseQBItem then stays null and is
                // still passed to the status parsing below.
                responseQBItem = QBService.QBUpsertService.UpsertRecords(xmlDoc: xmlDoc);
            }
            catch (QBService.QBException e)
            {
                LOG.Error(ResponseLogs.QBXML_ERROR_ITEM_CREATE, e, new object[] { builderContext.Name, builderContext.TxnNumber });
            }

            var statusCode = QbXmlUtils.ProcessResponseForTagAttribute(responseQBItem, addRsElement, TransactionTags.STATUS_CODE);
            // Any status other than SUCCESS, DUPLICATE_ELEMENT or OBJECT_VALIDATION, including a
            // missing status, counts as a plain creation failure.
            if (string.IsNullOrEmpty(statusCode) || (
                statusCode != StatusCode.SUCCESS &&
                statusCode != StatusCode.DUPLICATE_ELEMENT &&
                statusCode != StatusCode.OBJECT_VALIDATION))
            {
                var statusMessage = QbXmlUtils.ProcessResponseForTagAttribute(responseQBItem, addRsElement, TransactionTags.STATUS_MESSAGE);
                // The first errorMessages key found inside the status message picks the text. With
                // no match or no message, the generic ITEM_CREATION_FAILURE text is used, and the
                // item name is appended in either case.
                string error = statusMessage != null ? errorMessages.Keys.FirstOrDefault(x => statusMessage.Contains(x)) : null;
                if (!string.IsNullOrEmpty(error))
                    error = errorMessages[error];
                else error = ErrorConstants.errors[ErrorConstants.ITEM_CREATION_FAILURE];

                LOG.Debug(ResponseLogs.FAILURE_ITEM_CREATE_RESPONSE, new object[] { builderContext.Name, builderContext.TxnNumber });
                builderContext.CreateAndAddError(ErrorConstants.ITEM_CREATION_FAILURE, error + builderContext.Name, builderContext.FieldName, false);
            }
            else if (statusCode == StatusCode.DUPLICATE_ELEMENT)
            {
                var statusMessage = QbXmlUtils.ProcessResponseForTagAttribute(responseQBItem, addRsElement, TransactionTags.STATUS_MESSAGE);
                // A duplicate caused by an existing name is resolved by fetching that item and
                // returning its ListID instead of an error. This overwrites builderContext.Name
                // and, through FetchEntity, its EntityType. If the fetch also fails, control falls
                // through to the possible-duplicate error.
                if (!string.IsNullOrEmpty(statusMessage) && statusMessage.Contains(ResponseTags.NAME_ALREADY_EXIST))
                {
                    builderContext.Name = BuilderUtils.ParseString(builderContext.Name, 31);
                    GenericEntityDetail entityObj = FetchEntity(job, builderContext);
                    if (entityObj != null && !string.IsNullOrEmpty(entityObj.ListID))
                        return entityObj.ListID;
                }

                LOG.Debug(ResponseLogs.EXCEPTION_ITEM_CREATE_RESPONSE, new object[] { builderContext.Name, builderContext.TxnNumber });
                var errorMessageWithName = ErrorMessages.ITEM_POSSIBLE_DUPLICATE;
                builderContext.CreateAndAddError(ErrorConstants.ITEM_CREATION_FAILURE, errorMessageWithName + builderContext.Name, builderContext.FieldName, false);
            }
            else if (statusCode == StatusCode.OBJECT_VALIDATION)
            {
                // Validation failures are logged with the raw response wrapped in an Exception.
                // This is the only error here that is added with true as its final argument.
                LOG.Error(ResponseLogs.OBJECT_VALIDATION_ERROR_ITEM_CREATE, new Exception(responseQBItem), new object[] { builderContext.Name, builderContext.TxnNumber });
                var error = string.Format(ErrorMessages.ITEM_VALID_SEARCH_ERROR);
                builderContext.CreateAndAddError(ErrorConstants.ITEM_VALIDATION_ERROR, error, builderContext.FieldName, true);
            }
            else if (statusCode != StatusCode.DUPLICATE_ELEMENT)
            {
                // Only SUCCESS reaches this branch, since every other status is handled above. The
                // new ListID is recorded in the job's execution dictionary under the transaction
                // number. It is then cached through DBHelper.Insert with builderContext.Name as
                // both name and full name, as FetchEntity does for regex hits.
                LOG.Debug(ResponseLogs.SUCCESS_ITEM_CREATE_RESPONSE, new object[] { builderContext.Name, builderContext.TxnNumber });
                listID = QbXmlUtils.ProcessResponseForTag(responseQBItem, TransactionTags.LIST_ID);
                job.AddToExecutionDictionary(builderContext.TxnNumber, new ExecutionData(EntityType.Item, listID));
                DBHelper.Insert(new GenericEntityDetail(listID, EntityType.Item.ToString(), builderContext.Name, builderContext.Name, null));
            }
 
            return listID;
        }

        /// <summary>
        /// For a full name such as "A:B:C", this ensures that "A" and "A:B" exist, creating them
        /// from priverioEntity if needed. It returns Name "C" with Parent set to the ListID of "A:B",
        /// and the leaf itself is never created.
        /// </summary>
        public static RefField CreateFqnEntityNMinus1(ImportJob job, BuilderContext builderContext, PRIVERIOEntity priverioEntity)
        {
            LOG.Debug(ResponseLogs.FQN_NMINUS1_CREATION_INPUT, new object[] { builderContext.Name });

            // For an empty name, the field keeps that empty name and gets no Parent.
            var field = new RefField();
            field.Name = builderContext.Name;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                // A new RefField replaces the one above, and every path below sets Name again.
                field = new RefField();
                string txnName = builderContext.Name;
                string err_Pref = "";
                string parRef = "";

                var err_Parent_Name = txnName.Split(new char[] { ':' });

                if (err_Parent_Name.Length > 1)
                {
                    // For "A:B:C", the leaf "C" becomes Name and the array is cut to ["A", "B"],
                    // which are the levels to ensure.
                    field.Name = err_Parent_Name[err_Parent_Name.Length - 1];
                    Array.Resize(ref err_Parent_Name, err_Parent_Name.Length - 1);

                    // Unlike CreateFullEntity, the name is not trimmed of colons or sanitized
                    // before splitting. builderContexts is indexed in step with the ancestor
                    // segments.
                    var builderContexts = FqnHierarchyIndex(txnName);
                    for (int i = 0; i < err_Parent_Name.Length; i++)
                    {
                        BuilderContext context = new BuilderContext(builderContexts[i], builderContext.TxnNumber, false);
                        // Each ancestor is looked up and, if missing, created with the caller's
                        // ItemType. That type picks the add request in the PRIVERIO overload of
                        // CreateEntity.
                        context.ItemType = builderContext.ItemType;
                        GenericEntityDetail entityObj = FetchEntity(job, context);
                        err_Pref = (entityObj != null) ? entityObj.ListID : null;
                        if (string.IsNullOrEmpty(err_Pref))
                        {
                            context.ParentRef = parRef;
                            context.Name = err_Parent_Name[i];
                            // The ListID produced for this ancestor becomes the parent reference
                            // for the next one.
                            parRef = CreateEntity(job, context, priverioEntity);
                        }
                        else
                            parRef = err_Pref;
                    }
                    var parentRef = new Dalteren.PRIVERIO.FieldRefEntity();
                    parentRef.ListID = parRef;
                    field.Parent = parentRef;
                }
                else
                    field.Name = err_Parent_Name[0];
            }

            LOG.Debug(ResponseLogs.FQN_NMINUS1_CREATION_RESULT, new object[] { builderContext.Name });
            return field;
        }

        /// <summary>
        /// Maps the runtime class name of a deserialized Item to a type string. The first four
        /// class names map to themselves, and any other class yields "ItemSalesTax". FetchEntity
        /// stores the result as ItemType; CreateFullEntity passes it on to new child levels, and
        /// CreateEntity compares it with "ItemInventory" and "ItemNonInventory".
        /// </summary>
        public static string GetItemType(Item item)
        {
            var newType = "";
            if (item.GetType().Name == "ItemInventory")
                newType = "ItemInventory";
            else if (item.GetType().Name == "ItemInventoryAssembly")
                newType = "ItemInventoryAssembly";
            else if (item.GetType().Name == "ItemNonInventory")
                newType = "ItemNonInventory";
            else if (item.GetType().Name == "ItemService")
                newType = "ItemService";
            else
                newType = "ItemSalesTax";
            return newType;
        }
    }
}
