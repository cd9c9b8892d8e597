/*
 * Builds one payment-item request from the first imported row, editing the item found by that name
 * or creating a new one. Field values pass one at a time through a shared BuilderContext. Its
 * collected errors are thrown together as a single ImportException after all fields are built.
 * Warnings are attached to the row entity before that check, so they stay with it even when the
 * row fails.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.Builder.List
{
    internal class ItemPaymentBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemPaymentBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // The stop flag is checked before anything else, so a cancelled job performs no
            // lookup.
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            var entity = (ItemPaymentEntity)priverioEntities[0];

            LOG.Debug("{Id}, Row:{RowNumber}, RequestId:{RequestId}", entity.Name, entity.RowNumber, messageId);

            ItemPayment record = null;

            var context = new BuilderContext(entity.RowNumber) { LineNumber = entity.RowNumber };

            if (string.IsNullOrEmpty(entity.Name))
            {
                // A missing name is recorded rather than thrown, so the lookup still runs and
                // later field errors are gathered with it.
                context.CreateAndAddError(Constants.ItemPaymentNotNull, ErrorConstants.errors[Constants.ItemPaymentNotNull], Constants.Memo, true);
                LOG.Debug("{Row} Validation failed. Id is missing", entity.RowNumber);
            }

            context.Init(entity.Name);

            var qbResponse = FieldEntityRefBuilder.FetchEntityFromQuickBooks(context, EntityType.ItemPayment);

            // Deserialize response from endpoint
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(qbResponse, BaseFieldType.MessageResponse)))
            {
                var serializer = new XmlSerializer(typeof(ItemPayment));
                var xmlReader = QbXmlUtils.GetXMLReader(qbResponse, BaseFieldType.ItemPaymentRet);
                // Without an ItemPaymentRet element, record stays null and a new item is built
                // below.
                record = xmlReader == null ? null : (ItemPayment)serializer.Deserialize(xmlReader.ReadSubtree());

                //update as update
                if (record != null)
                {
                    context.ImportType = Constants.UpdateType; // Update record
                    LOG.Debug("{Id}, record Found: {RowNumber}", entity.Name, entity.RowNumber);
                }
            }

            // Alert user if duplicated record and specific alert level setting
            if (CheckAndAlertDuplicateList(job.JobContext, record))
            {
                LOG.Debug("Row:{RowNumber} Validation failed. Duplicate list found with the same name in deactive status", entity.RowNumber);
                // The duplicate check runs even when record is null, and a true result stops the
                // row before its request id is registered.
                throw new DuplicateEntityException();
            }

            record = record ?? new ItemPayment();

            // The request id set here is passed to the custom field builder further down, so this
            // order must be kept.
            record.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            record.Name = entity.Name;
            record.BarCode = FieldBarCodeBuilder.GetField(context, entity.BarCodeValue, (bool)entity.AssignEvenIfUsed, (bool)entity.AllowOverride);
            record.Class = FieldClassBuilder.GetField(job, context.Init(entity.Class));

            record.ItemDesc = entity.ItemDesc;
            // Init is called again for each reference field, so each builder receives the context
            // set to its own value.
            record.DepositToAccount = FieldAccountBuilder.GetField(job, context.Init(entity.DepositToAccount));
            record.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, context.Init(entity.PaymentMethod));

            record.CustomFields = CustomFieldBuilder.GetListCustomField(job, entity.CustomFields, record.RequestId);

            // System warnings
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Alert all errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Row:{RowNumber} Error Count:{ExecutionErrorsCount}", entity.RowNumber, context.ExecutionErrors?.Count);
                // Any collected error rejects the row and the built record is not returned.
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("{Row} Success", entity.RowNumber);
            return record;
        }
    }
}
