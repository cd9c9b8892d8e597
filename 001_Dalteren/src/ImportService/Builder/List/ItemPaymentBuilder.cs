/*
 * Maps one payment-item row onto a new payment item or onto one already stored under the same
 * name. The steps run in a fixed order: stop check, name check, lookup by name, duplicate check,
 * request id, then field mapping and custom fields. Finally warnings are copied onto the entity
 * and all collected errors are thrown as one ImportException.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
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
    /// <summary>
    /// Builds one payment item from the first row of the group; other rows in priverioEntities are
    /// ignored except for the request map.
    /// </summary>
    class ItemPaymentBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemPaymentBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Aborting here avoids lookups and request-map entries for a stopped job.
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            LOG.Debug(LogMessageCode.BUILDING_ENTITY, ((ItemPaymentEntity)priverioEntities[0]).Name, ((ItemPaymentEntity)priverioEntities[0]).RowNumber, messageId);
            ItemPayment itemPayment = null;
            BuilderContext builderContext = new BuilderContext();
            ItemPaymentEntity itemPaymentEnt = (ItemPaymentEntity)priverioEntities[0];
            builderContext.LineNumber  = itemPaymentEnt.RowNumber;
            
            // A missing name is recorded, but the build continues so that other field errors in
            // the row are reported with it.
            if (string.IsNullOrEmpty(itemPaymentEnt.Name))
            {
                builderContext.CreateAndAddError("name", ErrorConstants.errors["name"], ErrorConstants.REQUIRED_FIELD, true);
                LOG.Debug(LogMessageCode.ROW_IS_THE_PARENT_OF_ALL_SUBSEQUENT_CHILD_ROWS, itemPaymentEnt.RowNumber);
            }
            

            builderContext.Init(itemPaymentEnt.Name, null, "", false);
            string query = FieldEntityRefBuilder.FetchEntityFromQuickBooks(builderContext, EntityType.ItemPayment);
            // No match leaves itemPayment null, and so does a null reader, so a new item is
            // created below.
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(query, Constants.RS_TAG)))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ItemPayment));
                XmlReader reader = QbXmlUtils.GetXMLReader(query, Constants.ITEM_PAYMENT_XML_REF);
                itemPayment = (reader != null) ? (ItemPayment)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (itemPayment != null)
                {
                    builderContext.ImportType = Constants.Fields.ITEM_PAYMENT_IMPORT_TYPE;
                    LOG.Debug(LogMessageCode.ITEM_ALREADY_EXIST_INQBO, itemPaymentEnt.Name, itemPaymentEnt.RowNumber);
                }

            }

            // Runs with the fetched item or null; a duplicate row ends here before a request id is
            // assigned.
            if (CheckAndAlertDuplicateList(job.JobContext, itemPayment))
            {
                LOG.Debug(LogMessageCode.ROW_ALREADY_PRESENT_NO_ACTION_REQUIRED, itemPaymentEnt.RowNumber);
                throw new DuplicateEntityException();
            }

            // A fetched item is updated in place, keeping any properties not set below.
            itemPayment = itemPayment ?? new ItemPayment();
            itemPayment.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            itemPayment.Name = itemPaymentEnt.Name;
            itemPayment.BarCode = FieldBarCodeBuilder.GetField(builderContext, itemPaymentEnt.BarCodeValue, itemPaymentEnt.AssignEvenIfUsed, itemPaymentEnt.AllowOverride);
            // Init is given each field's value before its lookup; errors and warnings from all
            // lookups collect in this one context, which is checked once at the end.
            itemPayment.Class = FieldClassBuilder.GetField(job, builderContext.Init(itemPaymentEnt.Class, null, "", false));
            itemPayment.ItemDesc = itemPaymentEnt.ItemDesc;
            itemPayment.DepositToAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemPaymentEnt.DepositToAccount, null, "", false));
            itemPayment.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, builderContext.Init(itemPaymentEnt.PaymentMethod, null, "", false));
            
            // Needs RequestId, so it must stay after the AddToRequestMap call.
            itemPayment.CustomFields = CustomFieldBuilder.GetListCustomField(job, itemPaymentEnt.CustomFields, itemPayment.RequestId);

            // Copied before the error check, so warnings stay on the entity even when the row is
            // rejected.
            if (builderContext.Warnings?.Count > 0)
            {
                (itemPaymentEnt.Warnings ?? (itemPaymentEnt.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // Any error from the name check or a field lookup rejects the row here.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(LogMessageCode.SKIPPING_ROW, itemPaymentEnt.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug(LogMessageCode.PRIVERIO_ENTITY_BUILD_SUCCESS, itemPaymentEnt.RowNumber);

            return itemPayment;
        }

    }
}
