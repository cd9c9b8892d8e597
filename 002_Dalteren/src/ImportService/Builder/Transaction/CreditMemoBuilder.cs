/*
 * Builds a credit memo request object from one group of parsed rows that share a message id. The
 * first row supplies the header values, and the whole list goes to the line builders. When the
 * update check reports a match, the stored memo is fetched as XML and deserialized, then either
 * rejected as a duplicate or reused for modification. Every field builder receives the same
 * BuilderContext, which collects warnings and errors across the whole build. At the end the
 * warnings are copied onto the first row, and any collected error aborts with ImportException
 * instead of returning a partly built memo.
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
    class CreditMemoBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditMemoBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any lookup, so a stopped job sends no further queries for this group.
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row is the header: an empty list throws here, and a row of another entity
            // type fails the cast.
            CreditMemoEntity entity = (CreditMemoEntity)priverioEntities[0];
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("<== Create new CreditMemo {0} at row: {1} for messageID: {2}", entity.Number, entity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;
            CreditMemo creditMemo = null;
            string importType = null;

            // A non-empty remark means an existing transaction should be searched for; a null or
            // empty one skips the lookup, so a new memo is built.
            string duplicateRemarks = CheckForUpdate(job, EntityType.CreditMemo, entity);
            if (!string.IsNullOrEmpty(duplicateRemarks))
            {
                bool byTxnID = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSettings.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // The search key follows the setting: TXN_ID uses the row's Id, BY_REF_NO uses the
                // trimmed Number, and any other strategy matches on transaction date plus
                // customer.
                string qbXMLMsg = byTxnID ?
                    FindTxnById(Lists.CreditMemo, entity.Id) :
                    (byRefNumber ?
                        FindTxnByRefNo(Lists.CreditMemo, entity.Number) :
                        FindTxnByDateAndEntity(Lists.CreditMemo, entity.TxnDate, importSettings.DateFormat, entity.Customer, null));
                XmlSerializer serializer = new XmlSerializer(typeof(CreditMemo));
                XmlReader reader = GetXMLReader(qbXMLMsg, Fields.CreditMemoRet._tagName, Fields.CreditMemoRet.TxnID.tagName);
                // A null reader (no CreditMemoRet element with a TxnID) leaves creditMemo null,
                // which later forces the add path even under an update strategy.
                creditMemo = reader != null ? (CreditMemo)serializer.Deserialize(reader.ReadSubtree()) : null;

                // A found memo that counts as a duplicate ends this group here, before a request
                // id is registered or any field lookup runs.
                if (CheckAndAlertDuplicate(job.JobContext, creditMemo))
                {
                    LOG.Debug("<== Found A duplcate, Ignore to import this entity. row number: {0}", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A fresh memo is built when the setting is INSERT or nothing was found. Only a fresh
            // memo gets RefNumber from the row, so an update keeps the stored number. Otherwise
            // UPDATE is recorded and later passed to the field builders through the context.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.INSERT
                || creditMemo == null)
            {
                LOG.Debug("<== Attempting to new CreditMemoAdd entity. rowNumber: {0}", entity.RowNumber);
                creditMemo = new CreditMemo();
                creditMemo.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("<== Attempting to {0} CreditMemoMod entity. rowNumber: {1}", Strings.UPDATE, entity.RowNumber);
                importType = Strings.UPDATE;
            }

            // The request id ties this object back to its source rows; CustomFieldBuilder reuses
            // it further down.
            creditMemo.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            FieldAddr liveBillAddr = new FieldAddr(
                entity.BillAddressLine1,
                entity.BillAddressLine2,
                entity.BillAddressLine3,
                null,
                entity.BillAddressCity,
                entity.BillAddressState,
                entity.BillAddressCountry,
                entity.BillAddressPostalCode);
            creditMemo.BillAddr = liveBillAddr;

            FieldAddr liveShipAddr = new FieldAddr(
                entity.ShipAddressLine1,
                entity.ShipAddressLine2,
                entity.ShipAddressLine3,
                null,
                entity.ShipAddressCity,
                entity.ShipAddressState,
                entity.ShipAddressCountry,
                entity.ShipAddressPostalCode);
            creditMemo.ShipAddr = liveShipAddr;

            // Customer, number and bill address seed the context, and LineNumber carries the
            // header row number into later messages.
            BuilderContext context = new BuilderContext(entity.Customer, entity.Number, liveBillAddr, true) { LineNumber = entity.RowNumber };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = importType;

            // InitEntity adds currency, ship address, email and phone to the context before the
            // customer reference is resolved.
            creditMemo.Customer = Field.FieldCustomerBuilder.GetField(job,
                context.InitEntity(entity.Currency, liveShipAddr, entity.EmailAddr, entity.Phone, Strings.CREDIT_MEMO, true));
            // Under APPEND, when a fetched memo already has lines, the new ones are added after
            // them: 2 stored lines plus lines from 3 rows gives 5. In every other case the lines
            // are replaced and stored item group lines are dropped.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.APPEND && creditMemo.SalesLines != null)
            {
                creditMemo.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                creditMemo.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, context);
                creditMemo.SalesItemGroupLines = null;
            }

            // Shipping and discount lines are added only when a sales line list exists to hold
            // them.
            List<Dalteren.PRIVERIO.SalesLine> discountLines = FieldShippingDiscountBuilder.GetField(job, priverioEntities, context);
            if (discountLines != null && discountLines.Count > 0 && creditMemo.SalesLines != null)
                creditMemo.SalesLines.AddRange(discountLines);

            creditMemo.Class = Field.FieldClassBuilder.GetField(job, context.Init(entity.TxnClass));
            creditMemo.ARAccount = Field.FieldAccountBuilder.GetField(job, context.Init(entity.ARAccount));
            creditMemo.Template = Field.FieldTemplateBuilder.GetField(job, context.Init(entity.Template));
            creditMemo.TxnDate = entity.TxnDate;
            creditMemo.IsPending = EnumConverterHelper.BooleanString(entity.IsPending);
            creditMemo.PONumber = entity.PONumber;
            creditMemo.Terms = Field.FieldTermsBuilder.GetField(job, context.Init(entity.Terms));
            creditMemo.DueDate = entity.DueDate;
            creditMemo.SalesRep = Field.FieldSalesRepBuilder.GetField(job, context.Init(entity.SalesRep));
            creditMemo.FOB = entity.FOB;
            creditMemo.ShipDate = entity.ShipDate;
            creditMemo.ShipMethod = Field.FieldShipMethodBuilder.GetField(job, context.Init(entity.ShipMethod));
            creditMemo.ItemSalesTax = Field.FieldItemSalesTaxBuilder.GetField(job, context.Init(entity.ItemSalesTax));
            creditMemo.Memo = entity.Memo;
            // A null email on the row falls back to the email on the resolved customer reference,
            // and stays null if that reference is null.
            creditMemo.EmailAddr = entity.EmailAddr ?? creditMemo.Customer?.EmailAddr;
            creditMemo.CustomerMsg = Field.FieldCustomerMsgBuilder.GetField(job, context.Init(entity.CustomerMsg));
            creditMemo.IsToBePrinted = EnumConverterHelper.BooleanString(entity.IsToBePrinted);
            creditMemo.IsToBeEmailed = EnumConverterHelper.BooleanString(entity.IsToBeEmailed);
            creditMemo.CustomerSalesTaxCode = Builder.Field.FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.CustomerSalesTaxCode));
            creditMemo.Other = entity.Other;
            // A null rate on the row falls back to the exchange rate on the memo's Currency, if
            // that is present.
            creditMemo.ExchangeRate = entity.ExchangeRate ?? creditMemo.Currency?.ExgRate;
            creditMemo.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            creditMemo.CustomFields = CustomFieldBuilder.GetField(job, entity.CustomFields, creditMemo.RequestId);

            // Warnings are stored on the header row even when the build succeeds, so they can be
            // reported alongside a successful import.
            if (context.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            // An error from any field builder fails the whole memo; no partial object is returned.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("==> Failed Import for rowNumber: {0} with errorCount: {1}", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("==> Success Import for rowNumber: {0}", entity.RowNumber);
            return creditMemo;
        }

    }
}
