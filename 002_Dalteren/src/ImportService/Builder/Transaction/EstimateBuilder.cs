/*
 * Builds an estimate request object from one group of rows, taking the header from the first row
 * and handing all rows to the sales line builder. When the update check reports a match, the
 * existing estimate is found by TxnID, reference number, or date and customer. It is then either
 * rejected as a duplicate or reused for modification. A single BuilderContext travels through the
 * customer, line and field builders and gathers warnings and errors. At the end the warnings are
 * attached to the first row, and any error aborts with ImportException.
 */
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class EstimateBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(EstimateBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Stops before any lookup when the job has been halted.
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row is treated as the header; an empty list or a row of another type
            // throws here.
            EstimateEntity entity = (EstimateEntity)priverioEntities[0];
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("<== Create new Estimate {0} at row: {1} for messageID: {2}", entity.Number, entity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;
            Estimate estimate = null;
            string importType = null;

            // Only a non-empty remark triggers the search for a stored estimate; otherwise a new
            // one is built.
            string duplicateRemarks = CheckForUpdate(job, EntityType.Estimate, entity);
            if (!string.IsNullOrEmpty(duplicateRemarks))
            {
                bool byTxnID = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSettings.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by the row's Id, BY_REF_NO by the trimmed Number, and any other
                // strategy by transaction date plus customer.
                string qbXMLMsg = byTxnID ?
                    FindTxnById(Lists.Estimate, entity.Id) :
                    (byRefNumber ?
                        FindTxnByRefNo(Lists.Estimate, entity.Number) :
                        FindTxnByDateAndEntity(Lists.Estimate, entity.TxnDate, importSettings.DateFormat, entity.Customer, null));
                XmlSerializer serializer = new XmlSerializer(typeof(Estimate));
                XmlReader reader = GetXMLReader(qbXMLMsg, Fields.EstimateRet._tagName, Fields.EstimateRet.TxnID.tagName);
                // A null reader means no EstimateRet with a TxnID was returned, so estimate stays
                // null and the add path follows.
                estimate = reader != null ? (Estimate)serializer.Deserialize(reader.ReadSubtree()) : null;

                // A duplicate ends this group before a request id is registered.
                if (CheckAndAlertDuplicate(job.JobContext, estimate))
                {
                    LOG.Debug("<== Found A duplcate, Ignore to import this entity. row number: {0}", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A fresh estimate is built when the setting is INSERT or nothing was found, and only
            // then is RefNumber taken from the row. Otherwise UPDATE is recorded for the field
            // builders.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.INSERT
                || estimate == null)
            {
                LOG.Debug("<== Attempting to new EstimateAdd entity. rowNumber: {0}", entity.RowNumber);
                estimate = new Estimate();
                estimate.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("<== Attempting to {0} EstimateMod entity. rowNumber: {1}", Strings.UPDATE, entity.RowNumber);
                importType = Strings.UPDATE;
            }

            // The request id links the object to its rows and is reused for custom fields below.
            estimate.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            FieldAddr liveBillAddr = new FieldAddr(
                entity.BillAddressLine1,
                entity.BillAddressLine2,
                entity.BillAddressLine3,
                null,
                entity.BillAddressCity,
                entity.BillAddressState,
                entity.BillAddressCountry,
                entity.BillAddressPostalCode);
            estimate.BillAddr = liveBillAddr;

            FieldAddr liveShipAddr = new FieldAddr(
                entity.ShipAddressLine1,
                entity.ShipAddressLine2,
                entity.ShipAddressLine3,
                null,
                entity.ShipAddressCity,
                entity.ShipAddressState,
                entity.ShipAddressCountry,
                entity.ShipAddressPostalCode);
            estimate.ShipAddr = liveShipAddr;

            BuilderContext context = new BuilderContext(entity.Customer, entity.Number, liveBillAddr, false) { LineNumber = entity.RowNumber };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = importType;

            // The context is first pointed at the customer name and given currency, ship address,
            // email and phone, and only then passed on its own to the customer builder.
            context.Init(entity.Customer).InitEntity(entity.Currency, liveShipAddr, entity.Email, entity.Phone, Strings.ESTIMATE, true);
            estimate.Customer = FieldCustomerBuilder.GetField(job, context);

            // Under APPEND, when a fetched estimate has lines, the new lines follow them: 1 stored
            // line plus lines from 2 rows gives 3. Otherwise the lines are replaced and stored
            // group lines are dropped.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.APPEND && estimate.SalesLines != null)
            {
                estimate.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                estimate.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, context);
                estimate.SalesGroupLines = null;
            }

            // Shipping and discount lines are added only when a sales line list exists.
            List<Dalteren.PRIVERIO.SalesLine> discountLines = FieldShippingDiscountBuilder.GetField(job, priverioEntities, context);
            if (discountLines != null && discountLines.Count > 0 && estimate.SalesLines != null)
                estimate.SalesLines.AddRange(discountLines);

            estimate.Class = Field.FieldClassBuilder.GetField(job, context.Init(entity.TxnClass));
            estimate.Template = Field.FieldTemplateBuilder.GetField(job, context.Init(entity.Template));
            estimate.TxnDate = entity.TxnDate;
            // Flags from the sheet are converted to boolean strings rather than copied as text.
            estimate.IsActive = EnumConverterHelper.BooleanString(entity.IsActive);
            estimate.PONumber = entity.PONumber;
            estimate.Terms = Field.FieldTermsBuilder.GetField(job, context.Init(entity.Terms));
            estimate.DueDate = entity.DueDate;
            estimate.SalesRep = Field.FieldSalesRepBuilder.GetField(job, context.Init(entity.SalesRep));
            estimate.FOB = entity.FOB;
            estimate.ItemSalesTax = Field.FieldItemSalesTaxBuilder.GetField(job, context.Init(entity.ItemSalesTax));
            estimate.Memo = entity.Memo;
            estimate.CustomerMsg = Field.FieldCustomerMsgBuilder.GetField(job, context.Init(entity.CustomerMsg));
            estimate.IsToBeEmailed = EnumConverterHelper.BooleanString(entity.IsToBeEmailed);
            estimate.CustomerSalesTaxCode = Builder.Field.FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.CustomerSalesTaxCode));
            estimate.Other = entity.Other;
            // The rate is copied as given, with no fallback to a currency rate, unlike credit
            // memos and deposits.
            estimate.ExchangeRate = entity.ExchangeRate;
            estimate.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            // Custom fields are keyed by the request id set above, so that id must be assigned
            // first.
            estimate.CustomFields = CustomFieldBuilder.GetField(job, entity.CustomFields, estimate.RequestId);

            // Warnings are kept on the header row even when the estimate is returned.
            if (context.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            // Any error from any builder fails the whole estimate; nothing partial is returned.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("==> Failed Import for rowNumber: {0} with errorCount: {1}", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("==> Success Import for rowNumber: {0}", entity.RowNumber);
            return estimate;
        }

    }
}
