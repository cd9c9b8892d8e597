/*
 * Builds a discount item request from the first row of a record, in the same order as the other
 * list builders. The steps are: a stop check, a lookup by name, deserializing any match for
 * editing, a duplicate check, filling the fields through a shared BuilderContext, and finally
 * throwing any collected errors. Unlike regular items there is no lookup by Id. The name and
 * parent are resolved only once the account has produced a ListID.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    class ItemDiscountBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemDiscountBuilder));
        /// <summary>
        /// The list must be non-empty with an ItemDiscountEntity first. The whole list is passed on
        /// to AddToRequestMap.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            ItemDiscountEntity entity = (ItemDiscountEntity)priverioEntities[0];

            LOG.Debug(CommonLogMessages.CreateQuickBooksEntity, entity.Name, entity.RowNumber, messageId);

            ItemDiscount item = null;
            BuilderContext ctx = new BuilderContext(entity.RowNumber, false)
            {
                LineNumber = entity.RowNumber
            };

            // A blank name is only recorded here, so the other fields are still checked and all
            // errors are thrown together.
            if (string.IsNullOrEmpty(entity.Name))
            {
                ctx.CreateAndAddError(Constants.ERROR_NAME_BLANK, ErrorConstants.errors[Constants.ERROR_NAME_BLANK], Input.NOT_APPLICABLE, true);
                LOG.Debug(CommonLogMessages.NameIsBlank, entity.RowNumber);
            }
            ctx.Init(entity.Name);
            string responseString = Builder.Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(ctx, EntityType.ItemDiscount);
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(responseString, Constants.RESPONSE)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemDiscount));
                System.Xml.XmlReader subReader = QbXmlUtils.GetXMLReader(responseString, "ItemDiscountQueryRsList");
                // A found item becomes the object to edit. If there is no reader, item stays null
                // and the row is built as new.
                item = subReader != null ? (ItemDiscount)serializer.Deserialize(subReader.ReadSubtree()) : null;
                if (item != null)
                {
                    ctx.ImportType = ImportConstants.EDIT;
                    LOG.Debug(CommonLogMessages.ListAlreadyExist, entity.Name, entity.RowNumber);
                }
            }

            // A positive duplicate check aborts the row before any request entry is made.
            if (CheckAndAlertDuplicateList(job.JobContext, item))
            {
                LOG.Debug(CommonLogMessages.RowDataDuplicated, entity.RowNumber);
                throw new DuplicateEntityException();
            }

            // A new discount item is created only when no existing one was found.
            item = item ?? new ItemDiscount();
            item.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            item.Account = FieldAccountBuilder.GetField(job, ctx.Init(entity.Account, null, AccountConstants.INCOME_TYPE, true));
            // Below condition is writtern because in some fields(SalesTax..etc) we have already added the hierarchical coloumn.
            if (item.Account != null && !string.IsNullOrEmpty(item.Account.ListID))
            {
                // The account's ListID is stored on the context before the name is resolved.
                ctx.AccountRef = item.Account.ListID;
                // When the account fails to resolve, this step is skipped. Name and Parent then
                // stay as deserialized for an existing item, or unset for a new one.
                RefField nameField = CreateFqnEntity(job, ctx.Init(entity.Name), EntityType.ItemDiscount);
                item.Name = nameField.Name;
                item.Parent = nameField.Parent;
            }

            item.BarCode = FieldBarCodeBuilder.GetField(ctx, entity.BarCode, entity.AssignEvenIfUsed, entity.AllowOverride);
            item.Class = FieldClassBuilder.GetField(job, ctx.Init(entity.Class));
            item.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, ctx.Init(entity.SalesTax));
            item.ItemDesc = entity.ItemDesc;
            item.DiscountRate = BuilderUtils.NumberTrim(entity.DiscountRate);
            // A fixed rate takes precedence: with DiscountRate "5" and DiscountRatePercent "10",
            // only the rate is set. The percent is read, through PositiveNumberTrim, only when the
            // trimmed rate is empty.
            if (string.IsNullOrEmpty(item.DiscountRate))
            {
                item.DiscountRatePercent = BuilderUtils.PositiveNumberTrim(entity.DiscountRatePercent);
            }
            // Must follow AddToRequestMap, because the custom fields are keyed by the item's
            // RequestId.
            item.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, item.RequestId);

            // Warnings are kept on the row even if the error check below then throws.
            if (ctx.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);
            }

            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(CommonLogMessages.ContainsError, entity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            LOG.Debug(CommonLogMessages.BuildSucessfully, entity.RowNumber);
            return item;
        }
    }
}
