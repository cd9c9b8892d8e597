/*
 * Turns the rows of one sales receipt into a SalesReceipt request object, reusing a matching
 * receipt when the import settings call for an update. The order of steps is as follows: an
 * optional lookup and duplicate check, then the choice between a new object and the found one,
 * then request registration, and then field resolution through one shared BuilderContext. The
 * sales lines are followed by any shipping or discount lines built from the same rows. Payment
 * details such as check number, payment method and deposit account are also resolved. Warnings
 * gathered by the context are copied onto the header row, and any recorded execution error aborts
 * the build.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ImportService.PRIVERIO;
using ImportService.Builder.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    /// <summary>
    /// A static-only builder; the unqualified lookup, XML reader and request-map helpers it calls
    /// come from PRIVERIOBuilder.
    /// </summary>
    class SalesReceiptBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesReceiptBuilder));

        /// <summary>
        /// Returns the built receipt or throws. ImportInterruptedException is thrown for a stopped
        /// job, DuplicateEntityException for a flagged duplicate, and ImportException for collected
        /// field errors. Element 0 must be a SalesReceiptEntity.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            var thisEntity = (SalesReceiptEntity)priverioEntities[0];
            // Trimming happens before the lookup, so BY_REF_NO searches with the trimmed number
            // and a new receipt stores it as RefNumber.
            thisEntity.Number = BuilderUtils.TrimActual(thisEntity.Number);

            LOG.Debug(Globals.BUILDER_BUILD_SALESRECEIPT, thisEntity.Number, thisEntity.RowNumber, messageId);

            var mode = job.JobContext.ImportSetting;

            SalesReceipt salesReceipt = null;
            string importType = null;
            // check for duplicate
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.SalesReceipt, thisEntity)))
            {
                bool isTxnId = mode.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isTxnRefNumber = mode.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by the row's Id and BY_REF_NO by its number. Every other
                // strategy searches by transaction date in the configured DateFormat plus the
                // customer.
                string source = isTxnId ? FindTxnById(Globals.TRANS_SALES_RECEIPT, thisEntity.Id) : isTxnRefNumber ? FindTxnByRefNo(Globals.TRANS_SALES_RECEIPT, thisEntity.Number) : FindTxnByDateAndEntity(Globals.TRANS_SALES_RECEIPT, thisEntity.TxnDate, mode.DateFormat, thisEntity.Customer);
                XmlSerializer serializer = new XmlSerializer(typeof(SalesReceipt));
                var reader = GetXMLReader(source, "SalesReceiptQueryRs", "SalesReceiptRet");
                // A null reader means no match was found, which forces the insert path below.
                salesReceipt = reader != null ? (SalesReceipt)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (CheckAndAlertDuplicate(job.JobContext, salesReceipt))
                {
                    LOG.Debug(Globals.BUILDER_DUPLICATE_LOG, thisEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // ADD builds a new receipt even when a match was found. Other strategies update the
            // match, and importType tells the field builders so through the context.
            if (mode.InsertStrategy == InsertStrategy.ADD || salesReceipt == null)
            {
                LOG.Debug(Globals.BUILDER_INSERT_LOG, thisEntity.RowNumber);
                salesReceipt = new SalesReceipt();
                salesReceipt.RefNumber = thisEntity.Number;
            }
            else
            {
                LOG.Debug(Globals.BUILDER_UPDATE_LOG, "Sales", thisEntity.RowNumber);
                importType = Globals.QB_IMPORT_TYPE_UPDATE;
            }

            // The request is registered before any field is built, so the RequestId exists when
            // CustomFieldBuilder receives it near the end.
            salesReceipt.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // set header data into entity
            var billAddr = new FieldAddr(thisEntity.BillAddressLine1,
                thisEntity.BillAddressLine2,
                thisEntity.BillAddressLine3,
                null,
                thisEntity.BillAddressCity, thisEntity.BillAddressState, thisEntity.BillAddressCountry, thisEntity.BillAddressPostalCode);
            salesReceipt.BillAddr = billAddr;

            var shipAddr = new FieldAddr(thisEntity.ShipAddressLine1,
                thisEntity.ShipAddressLine2,
                thisEntity.ShipAddressLine3,
                null,
                thisEntity.ShipAddressCity, thisEntity.ShipAddressState, thisEntity.ShipAddressCountry, thisEntity.ShipAddressPostalCode);
            salesReceipt.ShipAddr = shipAddr;

            // Unlike the sales order builder, this passes an extra true argument to the
            // BuilderContext constructor.
            var context = new BuilderContext(thisEntity.Customer, thisEntity.Number, billAddr, true) { LineNumber = thisEntity.RowNumber };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(thisEntity.IsTaxIncluded);
            context.ImportType = importType;
            // InitEntity is applied directly to the new context with no prior Init call, and the
            // customer lookup reads the currency, ship address, email and phone set there.
            salesReceipt.Customer = FieldCustomerBuilder.GetField(job, context.InitEntity(thisEntity.Currency, shipAddr, thisEntity.Email, thisEntity.Phone, Globals.SALESLINE_ENTITY_MODE_CUSTOMER, true));

            // New lines are appended only when a reused receipt already has lines. Otherwise the
            // lines are replaced and any item group lines are dropped.
            if (mode.InsertStrategy == InsertStrategy.APPEND && salesReceipt.SalesLines != null)
                salesReceipt.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, context));
            else
            {
                salesReceipt.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, context, salesReceipt.Customer);
                salesReceipt.SalesItemGroupLines = null;
            }
            // These lines are built from the same rows and context after the sales lines, so their
            // problems join the same Warnings and ExecutionErrors lists.
            var shippingDiscount = FieldShippingDiscountBuilder.GetField(job, priverioEntities, context);
            // They are appended only when the builder returned at least one line and SalesLines is
            // not null. They always follow the sales lines, in both the append and replace
            // branches.
            if (shippingDiscount != null && shippingDiscount.Count > 0 && salesReceipt.SalesLines != null)
                salesReceipt.SalesLines.AddRange(shippingDiscount);

            // Every Init below re-points the one shared context at a new value before its lookup.
            salesReceipt.Class = FieldClassBuilder.GetField(job, context.Init(thisEntity.TxnClass));
            salesReceipt.Template = FieldTemplateBuilder.GetField(job, context.Init(thisEntity.Template));
            salesReceipt.TxnDate = thisEntity.TxnDate;

            // sales receipt
            salesReceipt.IsPending = EnumConverterHelper.BooleanString(thisEntity.IsPending);
            salesReceipt.CheckNumber = thisEntity.CheckNumber;
            // The payment method is resolved like the other reference fields, while CheckNumber
            // above is copied unchanged.
            salesReceipt.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, context.Init(thisEntity.PaymentMethod));

            salesReceipt.DueDate = thisEntity.DueDate;
            salesReceipt.SalesRep = FieldSalesRepBuilder.GetField(job, context.Init(thisEntity.SalesRep));
            salesReceipt.FOB = thisEntity.FOB;
            salesReceipt.ShipDate = thisEntity.ShipDate;
            salesReceipt.ShipMethod = FieldShipMethodBuilder.GetField(job, context.Init(thisEntity.ShipMethod));
            salesReceipt.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, context.Init(thisEntity.ItemSalesTax));
            salesReceipt.TotalAmount = thisEntity.TotalAmount;
            salesReceipt.Memo = thisEntity.Memo;
            salesReceipt.CustomerMsg = FieldCustomerMsgBuilder.GetField(job, context.Init(thisEntity.CustomerMsg));
            salesReceipt.IsToBePrinted = EnumConverterHelper.BooleanString(thisEntity.IsToBePrinted);
            salesReceipt.IsToBeEmailed = EnumConverterHelper.BooleanString(thisEntity.IsToBeEmailed);
            salesReceipt.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(thisEntity.CustomerSalesTaxCode));
            // The deposit account goes through FieldAccountBuilder with the same context, so a
            // failed lookup here also blocks the whole receipt.
            salesReceipt.DepositToAccount = FieldAccountBuilder.GetField(job, context.Init(thisEntity.DepositToAccount));

            salesReceipt.ExchangeRate = thisEntity.ExchangeRate;
            salesReceipt.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(thisEntity.IsTaxIncluded);
            salesReceipt.Other = thisEntity.Other;

            // Built from the row's CustomFields and linked to the RequestId set above.
            salesReceipt.CustomFields = CustomFieldBuilder.GetField(job, thisEntity.CustomFields, salesReceipt.RequestId);

            // adding any validation warning messages to entity's warnings
            if (context.Warnings?.Count > 0)
            {
                // Warnings are kept on the row even when the error check below throws.
                if (thisEntity.Warnings == null)
                    thisEntity.Warnings = new List<ErrorMessage>();
                thisEntity.Warnings.AddRange(context.Warnings);
            }

            // throw exception if any errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(Globals.BUILDER_NO_ENTITY_BUILT_LOG, thisEntity.RowNumber, context.ExecutionErrors?.Count);
                // All errors recorded by any lookup are reported together, and nothing is
                // returned.
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(Globals.BUILDER_COMPLETED_LOG, thisEntity.RowNumber);
            return salesReceipt;
        }
    }
}
