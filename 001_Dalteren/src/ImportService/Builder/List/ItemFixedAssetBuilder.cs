/*
 * Turns the first imported row of a group into a fixed-asset item, updating the stored asset when
 * the lookup finds one with the same name. The steps run in a fixed order: stop check, name check,
 * lookup of the existing asset, duplicate check, field mapping, then copying warnings and raising
 * errors. Validation problems are collected in a BuilderContext rather than thrown at once. Every
 * problem in the row is therefore raised together in one ImportException at the end. A stopped job
 * and a duplicate row are reported by their own exception types instead.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using ImportService.PRIVERIO;
using ImportService.Helper;
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using ImportService.Builder.Field;

namespace ImportService.Builder.List
{
    class ItemFixedAssetBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemFixedAssetBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work, so a stopped job aborts without lookups or request-map
            // entries for this row.
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            LOG.Debug(LogMessageCode.BUILDING_ENTITY, ((ItemFixedAssetEntity)priverioEntities[0]).Name, ((ItemFixedAssetEntity)priverioEntities[0]).RowNumber, messageId);
            ItemFixedAsset fixedAsset = null;
            BuilderContext builderContext = new BuilderContext();
            // Only the first entity supplies fields; the whole list is still passed to
            // AddToRequestMap below.
            ItemFixedAssetEntity itemFixedAssetEntity = (ItemFixedAssetEntity)priverioEntities[0];
            // Set before any error is added to the context.
            builderContext.LineNumber = itemFixedAssetEntity.RowNumber;

            if (string.IsNullOrEmpty(itemFixedAssetEntity.Name))
            {
                // Recording the error does not stop the build; the row goes on being processed and
                // is rejected at the final error check, together with any other problems found.
                builderContext.CreateAndAddError("name", ErrorConstants.errors["name"], ErrorConstants.REQUIRED_FIELD, true);
                LOG.Debug(LogMessageCode.ROW_IS_THE_PARENT_OF_ALL_SUBSEQUENT_CHILD_ROWS, itemFixedAssetEntity.RowNumber);
            }


            // Init is given the value to resolve before each lookup; here that is the name used to
            // search for an existing asset.
            builderContext.Init(itemFixedAssetEntity.Name, null, "", false);
            string query = FieldEntityRefBuilder.FetchEntityFromQuickBooks(builderContext, EntityType.ItemFixedAsset);
            // An empty result for the response tag means no match, leaving fixedAsset null so that
            // a new asset is created below.
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(query, Constants.RS_TAG)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemFixedAsset));
                XmlReader reader = QbXmlUtils.GetXMLReader(query, Constants.ITEM_FIXED_ASSET_XML_REF);
                // ReadSubtree limits the serializer to the fixed-asset element; a null reader also
                // leaves fixedAsset null.
                fixedAsset = (reader != null) ? (ItemFixedAsset)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (fixedAsset != null)
                {
                    builderContext.ImportType = Constants.Fields.ITEM_FIXED_ASSET_IMPORT_TYPE;
                    LOG.Debug(LogMessageCode.ITEM_ALREADY_EXIST_INQBO, itemFixedAssetEntity.Name, itemFixedAssetEntity.RowNumber);
                }
            }

            // Receives the fetched asset or null; a duplicate row is dropped with
            // DuplicateEntityException before any request id is assigned.
            if (CheckAndAlertDuplicateList(job.JobContext, fixedAsset))
            {
                LOG.Debug(LogMessageCode.ROW_ALREADY_PRESENT_NO_ACTION_REQUIRED, itemFixedAssetEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // A fetched object is updated in place, so its properties not set below keep their
            // stored values while the ones set here are overwritten.
            fixedAsset = fixedAsset ?? new ItemFixedAsset();
            fixedAsset.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            fixedAsset.Name = itemFixedAssetEntity.Name;
            fixedAsset.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemFixedAssetEntity.BarCodeValue, itemFixedAssetEntity.AssignEvenIfUsed, itemFixedAssetEntity.AllowOverride);

            fixedAsset.Class = FieldClassBuilder.GetField(job, builderContext.Init(itemFixedAssetEntity.Class, null, "", false));
            if (!string.IsNullOrEmpty(itemFixedAssetEntity.AcquiredAs))
            {
                // Lower-cased with plain spaces removed before comparing, e.g. "New Asset" becomes
                // "newasset"; any value other than the business-use constant, including a
                // misspelling, maps to the personal-use label.
                string acquiredAs = itemFixedAssetEntity.AcquiredAs.ToLower().Replace(" ", "");
                fixedAsset.AcquiredAs = (acquiredAs == Dalteren.Common.Constants.BUSINESS_USE_VALUE) ?
                                 Dalteren.Common.Constants.BUSINESS_USE_LABEL : Dalteren.Common.Constants.PERSONAL_USE_LABEL;
            }
            else
            {
                // A missing value falls back to the personal-use label instead of raising an
                // error.
                fixedAsset.AcquiredAs = Dalteren.Common.Constants.PERSONAL_USE_LABEL;
            }
            // The two are accepted only as a pair: if either is empty, neither is copied and the
            // row is rejected at the end.
            if (!(string.IsNullOrEmpty(itemFixedAssetEntity.PurchaseDesc) || string.IsNullOrEmpty(itemFixedAssetEntity.PurchaseDate)))
            {
                fixedAsset.PurchaseDesc = itemFixedAssetEntity.PurchaseDesc;
                fixedAsset.PurchaseDate = itemFixedAssetEntity.PurchaseDate;
            }
            else
            {
                //To make the desc and date as mandatory always
                builderContext.CreateAndAddError("PurchaseInfo", ErrorConstants.errors["PurchaseInfo"], ErrorConstants.INVALID_INPUT_FORMAT, true);
            }
            
            fixedAsset.PurchaseCost = BuilderUtils.NumberTrim(itemFixedAssetEntity.PurchaseCost);
            fixedAsset.VendorOrPayeeName = itemFixedAssetEntity.VendorOrPayeeName;
            fixedAsset.AssetAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemFixedAssetEntity.AssetAccount, Dalteren.Common.Constants.AccountTypes.OTHER_ASSET, Dalteren.Common.Constants.AccountTypes.FIXED_ASSET, true));

            // Sales info is attached only when both description and date are present; price and
            // expense may be empty and are only trimmed. Otherwise a fetched asset keeps whatever
            // sales info it already had.
            if (!string.IsNullOrEmpty(itemFixedAssetEntity.SalesDesc) && !string.IsNullOrEmpty(itemFixedAssetEntity.SalesDate))
            {
                fixedAsset.FixedAssetSalesInfo = new FixedAssetSalesInfo(itemFixedAssetEntity.SalesDesc, itemFixedAssetEntity.SalesDate, BuilderUtils.NumberTrim(itemFixedAssetEntity.SalesPrice), BuilderUtils.NumberTrim(itemFixedAssetEntity.SalesExpense));
            }

            fixedAsset.AssetDescription = itemFixedAssetEntity.AssetDescription;
            fixedAsset.Location = itemFixedAssetEntity.Location;
            fixedAsset.PONumber = itemFixedAssetEntity.PONumber;
            fixedAsset.SerialNumber = itemFixedAssetEntity.SerialNumber;
            fixedAsset.WarrantyExpiryDate = itemFixedAssetEntity.WarrantyExpiryDate;
            fixedAsset.Notes = itemFixedAssetEntity.Notes;
            fixedAsset.AssetNumber = itemFixedAssetEntity.AssetNumber;
            fixedAsset.CostBasis = BuilderUtils.NumberTrim(itemFixedAssetEntity.CostBasis);
            fixedAsset.YearEndAccumulatedDepreciation = BuilderUtils.NumberTrim(itemFixedAssetEntity.YearEndAccumulatedDepreciation);
            fixedAsset.YearEndBookValue = BuilderUtils.NumberTrim(itemFixedAssetEntity.YearEndBookValue);

            // Warnings are copied onto the entity before the error check, so they are kept even
            // when the row is rejected; the list is created on first use.
            if (builderContext.Warnings?.Count > 0)
            {
                (itemFixedAssetEntity.Warnings ?? (itemFixedAssetEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // Any error collected above, such as a missing name or purchase info, rejects the
            // whole row here.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessageCode.SKIPPING_ROW, itemFixedAssetEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(LogMessageCode.PRIVERIO_ENTITY_BUILD_SUCCESS, itemFixedAssetEntity.RowNumber);
            return fixedAsset;
        }

    }
}
