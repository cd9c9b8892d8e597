/*
 * Builds the discount-item request for one imported row. It reuses the discount item of the same
 * name when the lookup returns one and creates a new one otherwise. The shared BuilderContext
 * collects errors from each field builder, and they are thrown together at the end after warnings
 * are copied to the row. The name and parent are resolved only once the income account resolves to
 * a ListID, and that ListID is placed on the context before the name is resolved.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Dalteren.Common;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using ImportService.PRIVERIO;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.List
{
    class ItemDiscountBuilder : PRIVERIOBuilder
    {
        //Please keep this builder implementation in line with TransactionBuilder

        static JobLogger LOG = JobLogger.getLogger(typeof(ItemDiscountBuilder));

        public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked first so a stopped job aborts before any lookup is made for this row.
            if (job.IsStopped) throw new ImportInterruptedException();
            ItemDiscountEntity itemDiscountEntity = (ItemDiscountEntity)priverioEntities[0];
            LOG.Debug(LogMessage.DEBUG_NAME_ROW_NO_MESSAGEID, new object[] { itemDiscountEntity.Name, itemDiscountEntity.RowNumber, messageId });

            ItemDiscount itemDiscount = null;
            BuilderContext context = new BuilderContext(itemDiscountEntity.RowNumber)
            {
                LineNumber = itemDiscountEntity.RowNumber
            };

            // Recorded rather than thrown; the row continues so that all its errors surface
            // together.
            if (String.IsNullOrEmpty(itemDiscountEntity.Name))
            {
                context.CreateAndAddError(ErrorConstants.FIELD_MANDATORY, ErrorConstants.errors[ErrorConstants.FIELD_MANDATORY], FieldConstants.NAME, true);
                LOG.Debug(LogMessage.DEBUG_NAME_IS_EMPTY, new object[] { itemDiscountEntity.RowNumber });
            }

            BuilderContext fqnContext = context.Init(itemDiscountEntity.Name);
            string response = Field.FieldEntityRefBuilder.FetchEntityFromQuickBooks(fqnContext, EntityType.ItemDiscount); //QBResponse
            // Only a response with a non-empty status message is parsed, here straight into an
            // ItemDiscount from ItemQueryRs.
            if (false == String.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(response, QBConstants.STATUSMESSAGE_TAG)))
            {
                XmlSerializer ser = new XmlSerializer(typeof(ItemDiscount));
                XmlReader reader = QbXmlUtils.GetXMLReader(response, "ItemQueryRs");
                itemDiscount = reader == null ? null : (ItemDiscount)ser.Deserialize(reader.ReadSubtree());
                if (itemDiscount != null)
                {
                    context.ImportType = ImportType.UPDATE;
                    LOG.Debug(LogMessage.DEBUG_UPDATING, new object[] { itemDiscountEntity.Name, itemDiscountEntity.RowNumber });
                }
            }

            // A null itemDiscount is passed when nothing was found; a positive result throws and
            // the row is not built.
            if (CheckAndAlertDuplicateList(job.JobContext, itemDiscount))
            {
                LOG.Debug(LogMessage.DEBUG_DUPLICATE_ROWNOORIGINALVALUE_EXCEPTION, new object[] { itemDiscountEntity.RowNumber });
                throw new DuplicateEntityException();
            }

            // The found item is updated in place; otherwise a new one is made.
            itemDiscount = itemDiscount ?? new ItemDiscount();
            itemDiscount.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            itemDiscount.Account = FieldAccountBuilder.GetField(job, context.Init(itemDiscountEntity.Account, null, FieldConstants.INCOME_ACCOUNT, true));
            // Without a resolved account ListID, Name and Parent are left as they were, and any
            // account error stays in the context to be thrown below.
            if (itemDiscount.Account != null && !String.IsNullOrEmpty(itemDiscount.Account.ListID))
            {
                context.AccountRef = itemDiscount.Account.ListID;
                RefField fqn = CreateFqnEntity(job, context.Init(itemDiscountEntity.Name), EntityType.ItemDiscount);
                itemDiscount.Name = fqn.Name;
                itemDiscount.Parent = fqn.Parent;
            }
            itemDiscount.BarCode = FieldBarCodeBuilder.GetField(context, itemDiscountEntity.BarCode, itemDiscountEntity.AssignEvenIfUsed, itemDiscountEntity.AllowOverride);
            itemDiscount.Class = FieldClassBuilder.GetField(job, context.Init(itemDiscountEntity.Class));
            itemDiscount.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(itemDiscountEntity.SalesTax));
            itemDiscount.ItemDesc = itemDiscountEntity.ItemDesc;
            itemDiscount.DiscountRate = BuilderUtils.NumberTrim(itemDiscountEntity.DiscountRate);
            // The percent is used only when the trimmed flat rate comes out empty; when a rate is
            // present, the row's percent is not applied.
            if (string.IsNullOrEmpty(itemDiscount.DiscountRate))
                itemDiscount.DiscountRatePercent = BuilderUtils.PositiveNumberTrim(itemDiscountEntity.DiscountRatePercent);
            itemDiscount.CustomFields = CustomFieldBuilder.GetListCustomField(job, itemDiscountEntity.CustomFields, itemDiscount.RequestId);

            if (context.Warnings?.Count > 0)
                (itemDiscountEntity.Warnings = itemDiscountEntity.Warnings ?? new List<ErrorMessage>()).AddRange(context.Warnings);

            // Any collected error, such as a missing name, stops the row here with one
            // ImportException carrying all of them.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessage.DEBUG_INVALID_IMPORT_RECORD_ONLY_EXECUTION_ERROR, new object[] { itemDiscountEntity.RowNumber, context.ExecutionErrors?.Count });
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(LogMessage.DEBUG_ROW_IN_BATCH_IS_BUILT, new object[] { itemDiscountEntity.RowNumber });

            return itemDiscount;
        }     
    }
}
