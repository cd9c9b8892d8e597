/*
 * Builds one invoice transaction from a group of parsed import rows: the first row supplies the
 * header and the whole group becomes the sales lines. When CheckForUpdate returns a non-empty
 * value, an existing invoice is looked up using the configured find strategy and checked for
 * duplicates. The matched invoice is then updated in place, or a new one is created. A single
 * BuilderContext is shared by every field builder, which report warnings and errors into it;
 * warnings are copied to the entity and any error aborts the build with an ImportException once
 * all fields have been tried.
 */
using System;
using System.Collections.Generic;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using System.Xml.Serialization;
using System.Xml;
using ImportService.Helper;
using ImportService.PRIVERIO;
using ImportService.Builder.Field;
using Dalteren.Common;
using System.Runtime.CompilerServices;

namespace ImportService.Builder.Transaction
{
    class InvoiceBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InvoiceBuilder));
        #region GetQBEntity

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any lookup, so a stopped job throws ImportInterruptedException
            // without querying or building anything.
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // The first row is the header, so the list must be non-empty and start with an
            // InvoiceEntity or the cast throws; the full list is passed later to the line
            // builders.
            InvoiceEntity invoiceEntity = (InvoiceEntity)priverioEntities[0];

            invoiceEntity.Number = BuilderUtils.TrimActual(invoiceEntity.Number);
            LOG.Debug("Invoice #{0}, Line #[{1}] Process start for Invoice rowNumber: {2}", invoiceEntity.Number, invoiceEntity.RowNumber, messageId);
            ImportSetting importSetting = job.JobContext.ImportSetting;

            Dalteren.PRIVERIO.Invoice invoice = null;
            String importType = null;
            // A lookup runs only when CheckForUpdate returns a non-empty string; otherwise invoice
            // stays null and the code below always inserts.
            if (!String.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.Invoice, invoiceEntity)))
            {
                string responseTxt;
                // TXN_ID searches by the row's Id and BY_REF_NO by its Number; any other strategy
                // falls back to searching by invoice date and customer.
                bool findByTxnId = (importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID);
                bool findByRefNo = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                if (findByTxnId)
                    responseTxt = FindTxnById(PRIVERIOBuilder.INVOICE_QUERY_RQ, invoiceEntity.Id);
                else if (findByRefNo)
                    responseTxt = FindTxnByRefNo(PRIVERIOBuilder.INVOICE_QUERY_RQ, invoiceEntity.Number);
                else
                    responseTxt = FindTxnByDateAndEntity(PRIVERIOBuilder.INVOICE_QUERY_RQ, invoiceEntity.InvoiceDate, importSetting.DateFormat, invoiceEntity.Customer, null);

                XmlSerializer serializer = new XmlSerializer(typeof(InvoiceResponse));

                XmlReader reader = PRIVERIOBuilder.GetXMLReader(responseTxt, PRIVERIOBuilder.RS_ELEMENT, PRIVERIOBuilder.INVOICE_RET);
                // A null reader means no matching element was found, so response stays null and
                // the invoice is treated as new.
                InvoiceResponse response = (reader != null) ? (InvoiceResponse)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (response != null && response.Entities != null && response.Entities.Count > 0)
                {
                    // When several invoices come back, the one matching both customer and date is
                    // preferred, and otherwise the first returned is used, so a date-and-customer
                    // search never yields null once anything is returned.
                    invoice = response.Entities.Find(inv => inv.Equals(invoiceEntity.Customer, invoiceEntity.InvoiceDate, importSetting.DateFormat));
                    invoice = (invoice == null) ? response.Entities[0] : invoice;
                }
                // Runs even when invoice is null; a true result stops this invoice with
                // DuplicateEntityException before anything is added to the request map.
                if (CheckAndAlertDuplicate(job.JobContext, invoice))
                {
                    LOG.Debug("Invoice inserted as duplicate for Invoice #[{0}]", invoiceEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }
            // APPEND_OVERWRITE always builds a fresh invoice even if a match was found; with any
            // other strategy a found invoice is edited in place and importType is set to "Update"
            // for the field builders.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND_OVERWRITE || invoice == null)
            {
                LOG.Debug("Invoice insert has started for Invoice #[{0}]", invoiceEntity.RowNumber);
                invoice = new Dalteren.PRIVERIO.Invoice();
                invoice.RefNumber = invoiceEntity.Number;
            }
            else
            {
                LOG.Debug("Invoice update has started for Invoice #[{0}]", invoiceEntity.RowNumber);
                importType = "Update";
                // On update an empty Number leaves the found invoice's RefNumber unchanged instead
                // of clearing it.
                if (!String.IsNullOrEmpty(invoiceEntity.Number))
                    invoice.RefNumber = invoiceEntity.Number;
            }
            // The RequestId links this invoice to its rows in the job's request map and is also
            // passed to CustomFieldBuilder below.
            invoice.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            FieldAddr fieldBillAddr = new FieldAddr(invoiceEntity.BillingAddressLine1, invoiceEntity.BillingAddressLine2, invoiceEntity.BillingAddressLine3, invoiceEntity.BillingAddressLine4, invoiceEntity.BillingAddressLine5, invoiceEntity.BillingAddressCity, invoiceEntity.BillingAddressState, invoiceEntity.BillingAddressCountry, invoiceEntity.BillingAddressPostalCode);
            invoice.BillAddr = fieldBillAddr;

            FieldAddr fieldShipAddr = new FieldAddr(invoiceEntity.ShippingAddressLine1, invoiceEntity.ShippingAddressLine2, invoiceEntity.ShippingAddressLine3, invoiceEntity.ShippingAddressLine4, invoiceEntity.ShippingAddressLine5, invoiceEntity.ShippingAddressCity, invoiceEntity.ShippingAddressState, invoiceEntity.ShippingAddressCountry, invoiceEntity.ShippingAddressPostalCode);
            invoice.ShipAddr = fieldShipAddr;

            //Begin Field builder
            BuilderContext builderContext = new BuilderContext(invoiceEntity.Customer, invoiceEntity.Number, fieldBillAddr, true);
            // The context built above carries customer, number and bill address to every field
            // builder; Init is called with each field's source value before each builder, so the
            // same context collects warnings and errors for the whole invoice.
            builderContext.LineNumber = invoiceEntity.RowNumber;
            builderContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(invoiceEntity.IsTaxIncluded);
            builderContext.ImportType = importType;

            // The customer is resolved first because the resolved value is handed to
            // SalesLineBuilder when lines are replaced.
            invoice.Customer = FieldCustomerBuilder.GetField(job, builderContext.InitEntity(invoiceEntity.Currency, fieldShipAddr, invoiceEntity.Email, invoiceEntity.Phone, PreferencesConstant.ALLOW_IMPORT_OF_INVOICE, true));

            // With APPEND and an invoice that already has lines, the new lines are added after
            // them and no customer is passed; otherwise the lines are replaced and SalesGroupLines
            // is cleared.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND && invoice.SalesLines != null)
            {
                invoice.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, builderContext, null));
            }
            else
            {
                invoice.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, builderContext, invoice.Customer);
                invoice.SalesGroupLines = null;
            }
            List<SalesLine> salesLine = FieldShippingDiscountBuilder.GetField(job, priverioEntities, builderContext);
            // Shipping and discount lines are appended only when SalesLines exists, so they are
            // dropped if the line builder returned null.
            if (salesLine != null && salesLine.Count > 0 && invoice.SalesLines != null)
                invoice.SalesLines.AddRange(salesLine);

            invoice.Class = FieldClassBuilder.GetField(job, builderContext.Init(invoiceEntity.ClassName));
            invoice.ARAccount = FieldAccountBuilder.GetField(job, builderContext.Init(invoiceEntity.ArName));
            invoice.Template = FieldTemplateBuilder.GetField(job, builderContext.Init(invoiceEntity.Template));
            invoice.TxnDate = invoiceEntity.InvoiceDate;
            // The sales order is looked up by its reference number; if none is found, LinkToTxnID
            // is left unset and no error is recorded.
            if (!String.IsNullOrEmpty(invoiceEntity.SalesOrder))
            {
                string responseTxtSalesOrder = FindTxnByRefNo(PRIVERIOBuilder.SO_QUERY_RQ, invoiceEntity.SalesOrder);
                XmlSerializer soSerializer = new XmlSerializer(typeof(SalesOrder));

                XmlReader soReader = PRIVERIOBuilder.GetXMLReader(responseTxtSalesOrder, PRIVERIOBuilder.RS_ELEMENT, PRIVERIOBuilder.SO_RET);
                SalesOrder salesOrderResp = (soReader != null) ? (Dalteren.PRIVERIO.SalesOrder)soSerializer.Deserialize(soReader.ReadSubtree()) : null;
                if (salesOrderResp != null)
                    invoice.LinkToTxnID = salesOrderResp.TxnID;
            }

            invoice.IsPending = invoiceEntity.Status;
            invoice.IsFinanceCharge = invoiceEntity.IsFinanceCharge;
            invoice.PONumber = invoiceEntity.PONumber;
            invoice.Terms = FieldTermsBuilder.GetField(job, builderContext.Init(invoiceEntity.Terms));
            invoice.DueDate = invoiceEntity.DueDate;
            invoice.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(invoiceEntity.SalesRep));
            invoice.FOB = invoiceEntity.FOB;
            invoice.ShipDate = invoiceEntity.ShipDate;
            invoice.ShipMethod = FieldShipMethodBuilder.GetField(job, builderContext.Init(invoiceEntity.ShippingMethod));
            invoice.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(invoiceEntity.ItemSalesTax));
            invoice.Memo = invoiceEntity.Memo;
            invoice.CustomerMsg = FieldCustomerMsgBuilder.GetField(job, builderContext.Init(invoiceEntity.CustomerMsg));
            invoice.IsToBePrinted = EnumConverterHelper.BooleanString(invoiceEntity.EnablePrinting);
            invoice.IsToBeEmailed = EnumConverterHelper.BooleanString(invoiceEntity.EnableEmail);
            invoice.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(invoiceEntity.CustomerSalesTax));
            invoice.Other = invoiceEntity.Other;
            invoice.CustomFields = CustomFieldBuilder.GetField(job, invoiceEntity.CustomFields,invoice.RequestId);
            invoice.ExchangeRate = invoiceEntity.ExchangeRate;
            invoice.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(invoiceEntity.IsTaxIncluded);
            // Warnings are copied onto the entity, creating its list if needed, before the error
            // check so they are kept even when the invoice fails.
            if (builderContext.Warnings != null && builderContext.Warnings.Count > 0)
            {
                invoiceEntity.Warnings = invoiceEntity.Warnings == null ? new List<ErrorMessage>() : invoiceEntity.Warnings;
                invoiceEntity.Warnings.AddRange(builderContext.Warnings);
            }
            // Errors are checked only after every field has been built, so all problems for the
            // invoice are reported together in one ImportException.
            if (builderContext.ExecutionErrors != null && builderContext.ExecutionErrors.Count > 0)
            {
                LOG.Debug("Invoice not inserted because of validation errors for Invoice #[{0}]. Error count - [{1}]", invoiceEntity.RowNumber, (builderContext.ExecutionErrors != null) ? builderContext.ExecutionErrors.Count : 0);
                throw new ImportException(builderContext.ExecutionErrors);
            }
            LOG.Debug("Invoice insertion has completed for Invoice #[{0}]", invoiceEntity.RowNumber);
            //End Field builder
            return invoice;
        }

        #endregion  //GetQBEntity
    }
}
