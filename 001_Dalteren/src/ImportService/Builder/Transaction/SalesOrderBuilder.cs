/*
 * Builds one sales order object from a group of imported rows, taking header values from the first
 * row and passing the whole group to the line builder. When the job settings call for an update,
 * it first looks up an existing order, deserializes it from the query response and aborts on
 * duplicates. Otherwise, or when nothing is found, a fresh order is started. One BuilderContext is
 * then passed through Init with each field's value before that field's builder runs, and it
 * collects warnings and errors from all of them.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class SalesOrderBuilder : PRIVERIOBuilder
    {
        /// <summary>
        /// Shared by every call; the builder has no other static state.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesOrderBuilder));

        /// <summary>
        /// Expects priverioEntities to be non-empty with a SalesOrderEntity first; the whole list
        /// becomes the order's lines and its request-map entry.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work so a stopped job ends at the next row group without querying
            // or building anything.
            if (job.IsStopped)
                throw new ImportInterruptedException();   

            var entity = (SalesOrderEntity)priverioEntities[0];

            // The trimmed number is what the ref-number lookup and the new order's RefNumber use.
            entity.Number = BuilderUtils.TrimActual(entity.Number);

            LOG.Debug("SalesOrderBuilder.GetQBEntity - Processing row {0} from line {1} from job.", entity.Number, entity.RowNumber, messageId);
 
            var importSettings = job.JobContext.ImportSetting;
            SalesOrder sales = null;

            string alertType = null;

            // The lookup and duplicate check run only when CheckForUpdate returns a non-empty
            // value; otherwise sales stays null and a new order is built below.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.SalesOrder, entity)))
            {
                var requestByTxnId = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                var findByRefNo = importSettings.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;

                // TXN_ID looks up by entity.Id and BY_REF_NO by the trimmed number; any other
                // strategy falls back to matching the transaction date (read with the configured
                // date format) and the customer.
                var result = requestByTxnId ? FindTxnById(EndPoint.SALES_ORDER, entity.Id) :
                    findByRefNo ? FindTxnByRefNo(EndPoint.SALES_ORDER, entity.Number) :  FindTxnByDateAndEntity(EndPoint.SALES_ORDER, 
                                                 entity.TxnDate ,importSettings.DateFormat,
                                                 entity.Customer, null);


                var xs = new XmlSerializer(typeof(SalesOrder));
                var reader = GetXMLReader(result, "SalesOrderQueryRs", "SalesOrderRet");

                // A null reader means the response held no SalesOrderRet, so sales stays null and
                // the create branch is taken.
                sales = reader != null ? (SalesOrder)xs.Deserialize(reader.ReadSubtree()) : null;

                if (CheckAndAlertDuplicate(job.JobContext, sales))
                {
                    LOG.Debug("SalesOrderBuilder.GetQBEntity - Skipping row {0} from job as it is already processed.", entity.RowNumber);
                    // Thrown before any field is built, so a duplicate adds nothing to the request
                    // map.
                    throw new DuplicateEntityException();
                }
            }

            // Under DUPLICATE a new order is created even when an existing one was found, and
            // alertType stays null, so the row is not treated as an update.
            if (importSettings.InsertStrategy == InsertStrategy.DUPLICATE || sales == null)
            {
                LOG.Debug("SalesOrderBuilder.GetQBEntity - Create new sales order from row {0} from job.", entity.RowNumber);
               
                sales = new SalesOrder();
                sales.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("SalesOrderBuilder.GetQBEntity - Updating sales order from row {0} from job.", "" ,entity.RowNumber);
                alertType = ImportType.UPDATE;
            }

            // The request id ties this order to its source rows and is passed on to the custom
            // field builder below.
            sales.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            var billAddress = new FieldAddr(entity.BillAddressLine1, entity.BillAddressLine2, entity.BillAddressLine3, null,
                            entity.BillAddressCity, entity.BillAddressState, entity.BillAddressCountry, entity.BillAddressPostalCode);

            sales.BillAddr = billAddress;

            var shipAddress = new FieldAddr(entity.ShipAddressLine1, entity.ShipAddressLine2, entity.ShipAddressLine3, null,
                entity.ShipAddressCity, entity.ShipAddressState, entity.ShipAddressCountry, entity.ShipAddressPostalCode);

            sales.ShipAddr = shipAddress;

            // The bill address and customer are handed to the context so the customer and line
            // builders can use them.
            var builderContext = new BuilderContext(entity.Customer, entity.Number, billAddress) { LineNumber = entity.RowNumber };
            builderContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            builderContext.ImportType = alertType;

            builderContext.Init(entity.Customer).InitEntity(entity.Currency,
                                shipAddress, entity.Email, entity.Phone);

            sales.Customer = FieldCustomerBuilder.GetField(job, builderContext);

            // Lines are appended only when APPEND is set and the found order already has lines;
            // otherwise they are replaced.
            if (importSettings.InsertStrategy == InsertStrategy.APPEND && sales.SalesLines != null)
            {
                sales.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, builderContext));
            }
            else
            {
                sales.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, builderContext, sales.Customer);
                // Group lines are cleared with the replaced lines, so none from the found order
                // are carried over.
                sales.SalesItemGroupLines = null;
            }

            sales.Class = FieldClassBuilder.GetField(job,
                            builderContext.Init(entity.TxnClass));

            sales.Template = FieldTemplateBuilder.GetField(job,
                                builderContext.Init(entity.Template));

            sales.TxnDate = entity.TxnDate;

            sales.PONumber = entity.PONumber;

            sales.DueDate = entity.DueDate;

            sales.Terms = FieldTermsBuilder.GetField(job,
                                            builderContext.Init(entity.Terms));

            sales.TotalAmount = entity.TotalAmount;


            sales.SalesRep = FieldSalesRepBuilder.GetField(job,
                                    builderContext.Init(entity.SalesRep));

            sales.FOB = entity.FOB;

            sales.ShipDate = entity.ShipDate;

            sales.ShipMethod = FieldShipMethodBuilder.GetField(job,
                                    builderContext.Init(entity.ShipMethod));

            sales.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job,
                                    builderContext.Init(entity.ItemSalesTax));

            sales.Memo = entity.Memo;
            sales.Other = entity.Other;

            sales.CustomerMsg = FieldCustomerMsgBuilder.GetField(job,
                                    builderContext.Init(entity.CustomerMsg));


            sales.IsToBePrinted = EnumConverterHelper.BooleanString(entity.IsToBePrinted);
            sales.IsToBeEmailed = EnumConverterHelper.BooleanString(entity.IsToBeEmailed);
            sales.IsManuallyClosed = EnumConverterHelper.BooleanString(entity.IsManuallyClosed);

            sales.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job,
                                                            builderContext.Init(entity.CustomerSalesTaxCode));

            sales.ExchangeRate = entity.ExchangeRate;

            sales.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);

            sales.CustomFields = CustomFieldBuilder.GetField(job, entity.CustomFields, sales.RequestId);

            // Warnings do not stop the row; the entity's list is created on first use and then
            // extended.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }

            // Errors are checked only after every field builder has run, so one ImportException
            // carries the errors of all fields, not just the first.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("SalesOrderBuilder.GetQBEntity - Skipping row {0}, field has execution errors: {1}", entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("SalesOrderBuilder.GetQBEntity - Processing row {0} from job is complete.", entity.RowNumber);

            return sales;
        }
    }
}
