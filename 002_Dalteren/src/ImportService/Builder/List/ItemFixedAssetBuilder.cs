/*
 * Builds one fixed-asset item request from the first imported row. It checks the name, looks the
 * asset up by that name, and either edits the returned record or starts a new one. One
 * BuilderContext is re-initialised with each field value before that field's builder runs, and it
 * gathers errors and warnings along the way. Problems are collected rather than thrown at once, so
 * a row reports all of its field errors together in one ImportException at the end. Warnings are
 * copied onto the row entity before that final check, so they stay attached even when the row
 * fails.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    internal class ItemFixedAssetBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemFixedAssetBuilder));

        /// <summary>
        /// Only the first entity in the list is read. The stop flag is checked first, so a
        /// cancelled job does no lookup at all.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            var entity = (ItemFixedAssetEntity)priverioEntities[0];

            LOG.Debug("{Id}, Row:{RowNumber}, RequestId:{RequestId}", entity.Name, entity.RowNumber, messageId);

            ItemFixedAsset record = null;

            var context = new BuilderContext(entity.RowNumber) { LineNumber = entity.RowNumber };

            // A missing name is recorded, not thrown, so the lookup and the field builders below
            // still run and their errors are gathered with this one.
            if (string.IsNullOrEmpty(entity.Name))
            {
                context.CreateAndAddError(Constants.ItemFixedAssetNotNull, ErrorConstants.errors[Constants.ItemFixedAssetNotNull], Constants.Memo, true);
                LOG.Debug("{Row} Validation failed. Id is missing", entity.RowNumber);
            }

            context.Init(entity.Name);

            var qbResponse = FieldEntityRefBuilder.FetchEntityFromQuickBooks(context, EntityType.ItemFixedAsset);

            // Deserialize response from endpoint
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(qbResponse, BaseFieldType.MessageResponse)))
            {
                var serializer = new XmlSerializer(typeof(ItemFixedAsset));
                var xmlReader = QbXmlUtils.GetXMLReader(qbResponse, BaseFieldType.ItemFixedAssetRet);
                // A response without an ItemFixedAssetRet element leaves record null, so the row
                // is then built as a new asset.
                record = xmlReader == null ? null : (ItemFixedAsset)serializer.Deserialize(xmlReader.ReadSubtree());

                //update as update
                if (record != null)
                {
                    // This is set before any field builder runs, because those builders receive
                    // this same context.
                    context.ImportType = Constants.UpdateType; // Update record
                    LOG.Debug("{Id}, record Found: {RowNumber}", entity.Name, entity.RowNumber);
                }
            }

            // Alert user if duplicated record and specific alert level setting
            if (CheckAndAlertDuplicateList(job.JobContext, record))
            {
                LOG.Debug("Row:{RowNumber} Validation failed. Duplicate list found with the same name in deactive status", entity.RowNumber);
                // The duplicate check also runs when no record was found, and then receives null.
                // A true result stops the row before any request id is registered.
                throw new DuplicateEntityException();
            }

            record = record ?? new ItemFixedAsset();

            // This registers the source rows under messageId, which happens only after the
            // duplicate check has passed.
            record.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            record.Name = entity.Name;
            record.BarCode = FieldBarCodeBuilder.GetField(context, entity.BarCodeValue, (bool)entity.AssignEvenIfUsed, (bool)entity.AllowOverride);
            record.Class = FieldClassBuilder.GetField(job, context.Init(entity.Class));

            // Handle acquired And Purchase element
            if (!string.IsNullOrEmpty(entity.AcquiredAs))
            {
                // Matching ignores case and spaces. Any value other than the acquired form becomes
                // Purchased, so a misspelled value is imported as Purchased without an error.
                string acquiredAs = entity.AcquiredAs.ToLower().Replace(Constants.SPACE, "");
                record.AcquiredAs = acquiredAs == EntityReferenceType.AcquiredLowerCase ? EntityReferenceType.Acquired : EntityReferenceType.Purchased;
            }
            else
            {
                record.AcquiredAs = EntityReferenceType.Purchased;
            }

            // Purchase element will only processed if it fulfills these 2 conditions
            if (!string.IsNullOrEmpty(entity.PurchaseDesc) && !string.IsNullOrEmpty(entity.PurchaseDate))
            {
                record.PurchaseDesc = entity.PurchaseDesc;
                record.PurchaseDate = entity.PurchaseDate;
            }
            else
            {
                // Description and date are needed together. If either is blank, neither is copied,
                // and an error is recorded against PurchaseDate even when only the description is
                // missing.
                context.CreateAndAddError(Constants.NullSet, ErrorConstants.errors[Constants.NullSet], Constants.PurchaseDate, true);
            }

            record.PurchaseCost = BuilderUtils.NumberTrim(entity.PurchaseCost);
            record.VendorOrPayeeName = entity.VendorOrPayeeName;
            record.AssetAccount = FieldAccountBuilder.GetField(job, context.Init(entity.AssetAccount, EntityReferenceType.AccountType, ExpectedReceivedType.Asset, true));

            // SalesInfo element will only processed if it fulfills these 2 conditions
            if (!string.IsNullOrEmpty(entity.SalesDesc) && !string.IsNullOrEmpty(entity.SalesDate))
            {
                // Sales info is all-or-nothing on description and date. Without both, a fetched
                // record keeps its existing sales info and a new record has none.
                record.FixedAssetSalesInfo = new FixedAssetSalesInfo(entity.SalesDesc, entity.SalesDate, BuilderUtils.NumberTrim(entity.SalesPrice), BuilderUtils.NumberTrim(entity.SalesExpense));
            }

            record.AssetDescription = entity.AssetDescription;
            record.Location = entity.Location;
            record.PONumber = entity.PONumber;
            record.SerialNumber = entity.SerialNumber;
            record.WarrantyExpiryDate = entity.WarrantyExpiryDate;
            record.Notes = entity.Notes;
            record.AssetNumber = entity.AssetNumber;

            record.CostBasis = BuilderUtils.NumberTrim(entity.CostBasis);
            record.YearEndAccumulatedDepreciation = BuilderUtils.NumberTrim(entity.YearEndAccumulatedDepreciation);
            record.YearEndBookValue = BuilderUtils.NumberTrim(entity.YearEndBookValue);

            // System warnings
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Alert all errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Row:{RowNumber} Error Count:{ExecutionErrorsCount}", entity.RowNumber, context.ExecutionErrors?.Count);
                // Throwing here discards the built record, and the caller receives every collected
                // error at once.
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("{Row} Success", entity.RowNumber);
            return record;
        }
    }
}
