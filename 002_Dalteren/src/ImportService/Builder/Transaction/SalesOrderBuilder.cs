/*
 * Turns the rows of one sales order into a SalesOrder request object. Depending on the import
 * settings, it either starts a new order or reuses a matching one found by query. When an update
 * check asks for it, a lookup runs: the matching transaction is deserialized from the query
 * response XML, and the build stops if that match is flagged as a duplicate. The first list
 * element is cast to SalesOrderEntity and supplies every header field, while the whole list goes
 * to the request map and the sales line builder. One BuilderContext is re-pointed at each field
 * lookup. Its warnings and execution errors are examined only after all fields are set.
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
    internal class SalesOrderBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesOrderBuilder));

        /// <summary>
        /// Returns the built order or throws. ImportInterruptedException is thrown when the job is
        /// stopped, DuplicateEntityException on a flagged duplicate, and ImportException when any
        /// field lookup recorded execution errors. An empty list fails when element 0 is read.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();

            var thisEntity = (SalesOrderEntity)priverioEntities[0];
            // The number is trimmed in place on the row before logging and lookup, so a
            // reference-number search and a new RefNumber both use the trimmed value.
            thisEntity.Number = BuilderUtils.TrimActual(thisEntity.Number);

            LOG.Debug(Globals.BUILDER_BUILD_SALESORDER, thisEntity.Number, thisEntity.RowNumber, messageId);

            var mode = job.JobContext.ImportSetting;

            SalesOrder salesOrder = null;
            string importType = null;
            // check for duplicate
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.SalesOrder, thisEntity)))
            {
                bool isTxnId = mode.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isTxnRefNumber = mode.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by the row's Id and BY_REF_NO by its number. Any other strategy
                // searches by transaction date, using the configured DateFormat, together with the
                // customer.
                string source = isTxnId ? FindTxnById(Globals.TRANS_SALES_ORDER, thisEntity.Id) : isTxnRefNumber ? FindTxnByRefNo(Globals.TRANS_SALES_ORDER, thisEntity.Number) : FindTxnByDateAndEntity(Globals.TRANS_SALES_ORDER, thisEntity.TxnDate, mode.DateFormat, thisEntity.Customer);
                XmlSerializer serializer = new XmlSerializer(typeof(SalesOrder));
                var reader = GetXMLReader(source, "SalesOrderQueryRs", "SalesOrderRet");
                // A null reader leaves salesOrder null, which sends the code down the insert path
                // below.
                salesOrder = reader != null ? (SalesOrder)serializer.Deserialize(reader.ReadSubtree()) : null;

                // Runs only when a lookup happened, so a row without an update check never raises
                // DuplicateEntityException here.
                if (CheckAndAlertDuplicate(job.JobContext, salesOrder))
                {
                    LOG.Debug(Globals.BUILDER_DUPLICATE_LOG, thisEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // ADD always starts a fresh order and discards any match found above. Other strategies
            // keep the match and mark the context as an update through importType.
            if (mode.InsertStrategy == InsertStrategy.ADD || salesOrder == null)
            {
                LOG.Debug(Globals.BUILDER_INSERT_LOG, thisEntity.RowNumber);
                salesOrder = new SalesOrder();
                salesOrder.RefNumber = thisEntity.Number;
            }
            else
            {
                LOG.Debug(Globals.BUILDER_UPDATE_LOG, "Sales", thisEntity.RowNumber);
                importType = Globals.QB_IMPORT_TYPE_UPDATE;
            }

            // The request is registered before any field is built, so the RequestId is already set
            // when it is handed to CustomFieldBuilder further down.
            salesOrder.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // set header data into entity
            var billAddr = new FieldAddr(thisEntity.BillAddressLine1,
                thisEntity.BillAddressLine2,
                thisEntity.BillAddressLine3,
                null,
                thisEntity.BillAddressCity, thisEntity.BillAddressState, thisEntity.BillAddressCountry, thisEntity.BillAddressPostalCode);
            salesOrder.BillAddr = billAddr;

            var shipAddr = new FieldAddr(thisEntity.ShipAddressLine1,
                thisEntity.ShipAddressLine2,
                thisEntity.ShipAddressLine3,
                null,
                thisEntity.ShipAddressCity, thisEntity.ShipAddressState, thisEntity.ShipAddressCountry, thisEntity.ShipAddressPostalCode);
            salesOrder.ShipAddr = shipAddr;

            var context = new BuilderContext(thisEntity.Customer, thisEntity.Number, billAddr) { LineNumber = thisEntity.RowNumber };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(thisEntity.IsTaxIncluded);
            context.ImportType = importType;
            // Init with the customer followed by InitEntity with currency, ship address, email and
            // phone prepares the context for the customer lookup on the next line.
            context.Init(thisEntity.Customer)
                .InitEntity(thisEntity.Currency, shipAddr, thisEntity.Email, thisEntity.Phone, Globals.SALESLINE_ENTITY_MODE_CUSTOMER, true);
            salesOrder.Customer = FieldCustomerBuilder.GetField(job, context);

            // Appending keeps a reused order's existing lines and adds the new ones after them. A
            // fresh order, or a reused one with no lines, takes the else branch and gets its lines
            // replaced.
            if (mode.InsertStrategy == InsertStrategy.APPEND && salesOrder.SalesLines != null)
                salesOrder.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, context));
            else
            {
                salesOrder.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, context, salesOrder.Customer);
                // This is cleared so that a replaced line set carries no item group lines over
                // from a reused order.
                salesOrder.SalesItemGroupLines = null;
            }

            // Each Init re-points the same context object, so problems from every lookup below
            // land in the Warnings and ExecutionErrors lists checked at the end.
            salesOrder.Class = FieldClassBuilder.GetField(job, context.Init(thisEntity.TxnClass));
            salesOrder.Template = FieldTemplateBuilder.GetField(job, context.Init(thisEntity.Template));
            salesOrder.TxnDate = thisEntity.TxnDate;
            salesOrder.PONumber = thisEntity.PONumber;
            salesOrder.DueDate = thisEntity.DueDate;
            salesOrder.Terms = FieldTermsBuilder.GetField(job, context.Init(thisEntity.Terms));

            salesOrder.TotalAmount = thisEntity.TotalAmount;
            salesOrder.SalesRep = FieldSalesRepBuilder.GetField(job, context.Init(thisEntity.SalesRep));
            salesOrder.FOB = thisEntity.FOB;
            salesOrder.ShipDate = thisEntity.ShipDate;
            salesOrder.ShipMethod = FieldShipMethodBuilder.GetField(job, context.Init(thisEntity.ShipMethod));
            salesOrder.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, context.Init(thisEntity.ItemSalesTax));
            salesOrder.Memo = thisEntity.Memo;
            salesOrder.Other = thisEntity.Other;
            salesOrder.CustomerMsg = FieldCustomerMsgBuilder.GetField(job, context.Init(thisEntity.CustomerMsg));
            salesOrder.IsToBePrinted = EnumConverterHelper.BooleanString(thisEntity.IsToBePrinted);
            salesOrder.IsToBeEmailed = EnumConverterHelper.BooleanString(thisEntity.IsToBeEmailed);
            salesOrder.IsManuallyClosed = EnumConverterHelper.BooleanString(thisEntity.IsManuallyClosed);
            salesOrder.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(thisEntity.CustomerSalesTaxCode));
            salesOrder.ExchangeRate = thisEntity.ExchangeRate;
            salesOrder.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(thisEntity.IsTaxIncluded);

            // Custom fields come from the row's CustomFields and are tied to the RequestId
            // registered above rather than passed through the context.
            salesOrder.CustomFields = CustomFieldBuilder.GetField(job, thisEntity.CustomFields, salesOrder.RequestId);

            // adding any validation warning messages to entity's warnings
            if (context.Warnings?.Count > 0)
            {
                // Warnings are copied onto the row even when errors follow, so the caller can
                // still see them after the throw below.
                if (thisEntity.Warnings == null)
                    thisEntity.Warnings = new List<ErrorMessage>();
                thisEntity.Warnings.AddRange(context.Warnings);
            }

            // throw exception if any errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(Globals.BUILDER_NO_ENTITY_BUILT_LOG, thisEntity.RowNumber, context.ExecutionErrors?.Count);
                // When any error was recorded, no object is returned; all collected errors travel
                // together in one ImportException.
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(Globals.BUILDER_COMPLETED_LOG, thisEntity.RowNumber);
            return salesOrder;
        }

    }
}
