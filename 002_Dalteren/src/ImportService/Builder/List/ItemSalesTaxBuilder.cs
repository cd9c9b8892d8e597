/*
 * Builds one sales-tax item request from the first imported row. The existing item is found
 * through FetchEntityByRegex, updated if returned, and otherwise created fresh. Each field value
 * is passed through a shared BuilderContext that gathers errors and warnings. Warnings are copied
 * onto the row, and then every collected error is thrown together as one ImportException.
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
    internal class ItemSalesTaxBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemSalesTaxBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // The stop flag is checked first, so a cancelled job reads no row and performs no
            // lookup.
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            var entity = (ItemSalesTaxEntity)priverioEntities[0];

            LOG.Debug("{Id}, Row:{RowNumber}, RequestId:{RequestId}", entity.Name, entity.RowNumber, messageId);

            ItemSalesTax record = null;

            var context = new BuilderContext(entity.RowNumber) { LineNumber = entity.RowNumber };

            if (string.IsNullOrEmpty(entity.Name))
            {
                // A missing name is recorded, not thrown, so processing continues and later field
                // errors are reported along with it.
                context.CreateAndAddError(Constants.ItemSalesTaxNotNull, ErrorConstants.errors[Constants.ItemSalesTaxNotNull], Constants.Memo, true);
                LOG.Debug("{Row} Validation failed. Id is missing", entity.RowNumber);
            }

            context.Init(entity.Name);

            // The lookup reads the name set on the context by the Init call just above, so that
            // call must come first.
            var qbResponse = FieldEntityRefBuilder.FetchEntityByRegex(context, EntityType.ItemSalesTax, null);

            // Deserialize response from endpoint
            if (!string.IsNullOrEmpty(QbXmlUtils.ProcessResponseForTag(qbResponse, BaseFieldType.MessageResponse)))
            {
                var serializer = new XmlSerializer(typeof(ItemSalesTax));
                var xmlReader = QbXmlUtils.GetXMLReader(qbResponse, BaseFieldType.ItemSalesTaxRet);
                // Without an ItemSalesTaxRet element, record stays null and the row is built as a
                // new item.
                record = xmlReader == null ? null : (ItemSalesTax)serializer.Deserialize(xmlReader.ReadSubtree());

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
                // The duplicate check runs even for a null record, and a true result stops the row
                // before a request id is registered.
                throw new DuplicateEntityException();
            }

            record = record ?? new ItemSalesTax();

            record.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            record.Name = entity.Name;
            record.BarCode = FieldBarCodeBuilder.GetField(context, entity.BarCodeValue, (bool)entity.AssignEvenIfUsed, (bool)entity.AllowOverride);
            record.Class = FieldClassBuilder.GetField(job, context.Init(entity.Class));

            record.ItemDescription = entity.ItemDesc;
            record.TaxRate = BuilderUtils.NumberTrim(entity.TaxRate);
            // The vendor is resolved with the TaxVendor expected type, and the context is
            // re-initialised with that value first.
            record.TaxVendor = FieldVendorBuilder.GetField(job, context.Init(entity.TaxVendor, null, ExpectedReceivedType.TaxVendor, true));

            // System warnings
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Alert all errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Row:{RowNumber} Error Count:{ExecutionErrorsCount}", entity.RowNumber, context.ExecutionErrors?.Count);
                // Any collected error rejects the row, so the record built above is never returned
                // in that case.
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("{Row} Success", entity.RowNumber);
            return record;
        }
    }
}
