/*
 * Builds one invoice for import from a group of parsed rows. The first row supplies the header
 * fields, and the whole group goes to the line builders. GetQBEntity can first look up an existing
 * invoice by transaction id, by reference number, or by date and customer, and it deserializes the
 * XML reply. It then rejects a duplicate, starts a new invoice, or reuses the found one for an
 * update. Addresses, customer, lines and header fields are filled by field builders that share one
 * BuilderContext, which gathers warnings and errors. Warnings are copied onto the header row, and
 * any collected error aborts the build with an ImportException.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace ImportService.Builder.Transaction
{
    class InvoiceBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(InvoiceBuilder));

        /// <summary>
        /// Returns the built invoice. It throws ImportInterruptedException when the job is stopped,
        /// DuplicateEntityException when the duplicate check reports a match, and ImportException
        /// when any field builder recorded an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }

            // The list must be non-empty and its first element must be an InvoiceEntity. That row
            // supplies the header values, and its trimmed Number is written back so the lookup and
            // RefNumber use the trimmed form.
            InvoiceEntity invoiceEntity = (InvoiceEntity)priverioEntities[0];
            invoiceEntity.Number = BuilderUtils.TrimActual(invoiceEntity.Number);
            LOG.Debug("processing invoice number ={0}, row no={1} from request {2}", invoiceEntity.Number, invoiceEntity.RowNumber, messageId);
            ImportSetting importSetting = job.JobContext.ImportSetting;

            //duplicate check
            Invoice retInvoice = null;

            // Stays null for a new invoice. It is set to ImportType.ALL when an existing invoice
            // is updated, and it is then handed to the builder context.
            string ifImportType = null;

            // The lookup runs only when CheckForUpdate returns a non-empty string. Otherwise
            // retInvoice stays null and a new invoice is started.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.Invoice, invoiceEntity)))
            {
                bool idMatch = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool refNoMatch = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;

                // TXN_ID searches by Id and BY_REF_NO by the trimmed Number. Any other strategy
                // searches by invoice date, read with the configured date format, together with
                // the customer.
                string xmlString = idMatch ? FindTxnById(EntityName.Invoice, invoiceEntity.Id) : refNoMatch ? 
                    FindTxnByRefNo(EntityName.Invoice, invoiceEntity.Number) : 
                    FindTxnByDateAndEntity(EntityName.Invoice, invoiceEntity.InvoiceDate, importSetting.DateFormat, 
                    invoiceEntity.Customer, null);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(InvoiceResponse));
                XmlReader reader = GetXMLReader(xmlString, ResponseElement.INVOICERET, ResponseElement.INVOICERET);
                // A null reader, meaning the reply lacks the expected element, is handled the same
                // as finding nothing.
                InvoiceResponse invoiceResponse = reader != null ? (InvoiceResponse)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;

                if (invoiceResponse?.Entities?.Count > 0)
                {
                    // Several invoices can come back, and the one matching this row's customer and
                    // date is preferred. If none matches, the first result is used. For example, a
                    // ref-number search that returns invoices for two customers picks the one for
                    // this row's customer.
                    retInvoice = invoiceResponse.Entities.Find(inv => inv.Equals(invoiceEntity.Customer, invoiceEntity.InvoiceDate, importSetting.DateFormat));
                    
                    if (retInvoice == null)
                    {
                        retInvoice = invoiceResponse.Entities[0];
                    }
                }

                if (CheckAndAlertDuplicate(job.JobContext, retInvoice))
                {
                    LOG.Debug("Duplicate record, row no = {0}", invoiceEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new invoice is started when the DUPLICATE strategy is set or nothing was found.
            // Otherwise the found invoice is updated in place.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || retInvoice == null)
            {
                LOG.Debug("Insert record, row no = {0}", invoiceEntity.RowNumber);
                retInvoice = new Invoice();
                retInvoice.RefNumber = invoiceEntity.Number;
            }
            else
            {
                LOG.Debug("{0} record, row no = {1}", ImportType.UPDATE, invoiceEntity.RowNumber);
                ifImportType = ImportType.ALL;

                // On update, an empty Number keeps the existing reference number instead of
                // blanking it.
                if (!string.IsNullOrEmpty(invoiceEntity.Number))
                {
                    retInvoice.RefNumber = invoiceEntity.Number;
                }
            }

            // Registers the rows under a request id, which is later passed to CustomFieldBuilder.
            retInvoice.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            FieldAddr fieldBillAddr = new FieldAddr(
                invoiceEntity.BillingAddressLine1,
                invoiceEntity.BillingAddressLine2,
                invoiceEntity.BillingAddressLine3,
                invoiceEntity.BillingAddressLine4,
                invoiceEntity.BillingAddressLine5,
                invoiceEntity.BillingAddressCity,
                invoiceEntity.BillingAddressState,
                invoiceEntity.BillingAddressCountry,
                invoiceEntity.BillingAddressPostalCode
                );

            retInvoice.BillAddr = fieldBillAddr;

            FieldAddr fieldShipAddr = new FieldAddr(
                invoiceEntity.ShippingAddressLine1,
                invoiceEntity.ShippingAddressLine2,
                invoiceEntity.ShippingAddressLine3,
                invoiceEntity.ShippingAddressLine4,
                invoiceEntity.ShippingAddressLine5,
                invoiceEntity.ShippingAddressCity,
                invoiceEntity.ShippingAddressState,
                invoiceEntity.ShippingAddressCountry,
                invoiceEntity.ShippingAddressPostalCode
                );

            retInvoice.ShipAddr = fieldShipAddr;

            // One context is shared by every field builder below and collects their warnings and
            // errors. Because of this, all fields are attempted before the errors are checked at
            // the end.
            BuilderContext context = new BuilderContext(invoiceEntity.Customer, invoiceEntity.Number, fieldBillAddr, true)
            { LineNumber = invoiceEntity.RowNumber };

            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(invoiceEntity.IsTaxIncluded);

            context.ImportType = ifImportType;

            retInvoice.Customer = Field.FieldCustomerBuilder.GetField(
                job,
                context.InitEntity(
                    invoiceEntity.Currency,
                    fieldShipAddr,
                    invoiceEntity.Email,
                    invoiceEntity.Phone,
                    Field.FieldCustomerBuilder.DEFAULT_FIELD_NAME,
                    true)
                );

            // In APPEND mode with existing lines, the new lines are added after them and the
            // customer argument is null. Otherwise the lines are replaced and any group lines are
            // cleared.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND && retInvoice.SalesLines != null)
            {
                retInvoice.SalesLines.AddRange(Field.SalesLineBuilder.GetField(job, priverioEntities, context, null));
            }
            else
            {
                retInvoice.SalesLines = Field.SalesLineBuilder.GetField(job, priverioEntities, context, retInvoice.Customer);
                retInvoice.SalesGroupLines = null;
            }

            List<SalesLine> shippingSalesLines = Field.FieldShippingDiscountBuilder.GetField(job, priverioEntities, context);

            // Shipping and discount lines are added only when a line list exists; when SalesLines
            // is null they are dropped.
            if (shippingSalesLines != null && shippingSalesLines.Count > 0 && retInvoice.SalesLines != null)
            {
                retInvoice.SalesLines.AddRange(shippingSalesLines);
            }

            retInvoice.Class = Field.FieldClassBuilder.GetField(job, context.Init(invoiceEntity.ClassName));
            retInvoice.ARAccount = Field.FieldAccountBuilder.GetField(job, context.Init(invoiceEntity.ArName));
            retInvoice.Template = Field.FieldTemplateBuilder.GetField(job, context.Init(invoiceEntity.Template));

            retInvoice.TxnDate = invoiceEntity.InvoiceDate;

            // A sales order reference is looked up by its ref number. When found, its TxnID links
            // the invoice to it. When not found, no link is set and no error is recorded.
            if (!string.IsNullOrEmpty(invoiceEntity.SalesOrder))
            {
                string xmlSalesOrder = FindTxnByRefNo(EntityName.SALESORDER, invoiceEntity.SalesOrder);
                XmlSerializer xmlSOSerializer = new XmlSerializer(typeof(SalesOrder));
                XmlReader soRedaer = GetXMLReader(xmlSalesOrder, "SalesOrderQueryRs", ResponseElement.SALESORDERRET);
                SalesOrder so = soRedaer != null ? (SalesOrder)xmlSOSerializer.Deserialize(soRedaer.ReadSubtree()) : null;

                if (so != null)
                {
                    retInvoice.LinkToTxnID = so.TxnID;
                }
            }

            retInvoice.IsPending = invoiceEntity.Status;
            retInvoice.IsFinanceCharge = invoiceEntity.IsFinanceCharge;
            retInvoice.PONumber = invoiceEntity.PONumber;
            retInvoice.Terms = Field.FieldTermsBuilder.GetField(job, context.Init(invoiceEntity.Terms));
            retInvoice.DueDate = invoiceEntity.DueDate;
            retInvoice.SalesRep = Field.FieldSalesRepBuilder.GetField(job, context.Init(invoiceEntity.SalesRep));
            retInvoice.FOB = invoiceEntity.FOB;
            retInvoice.ShipDate = invoiceEntity.ShipDate;
            retInvoice.ShipMethod = Field.FieldShipMethodBuilder.GetField(job, context.Init(invoiceEntity.ShippingMethod));
            retInvoice.ItemSalesTax = Field.FieldItemSalesTaxBuilder.GetField(job, context.Init(invoiceEntity.ItemSalesTax));
            retInvoice.Memo = invoiceEntity.Memo;
            retInvoice.CustomerMsg = Field.FieldCustomerMsgBuilder.GetField(job, context.Init(invoiceEntity.CustomerMsg));
            retInvoice.IsToBePrinted = EnumConverterHelper.BooleanString(invoiceEntity.EnablePrinting);
            retInvoice.IsToBeEmailed = EnumConverterHelper.BooleanString(invoiceEntity.EnableEmail);
            retInvoice.CustomerSalesTaxCode = Field.FieldSalesTaxCodeBuilder.GetField(job, context.Init(invoiceEntity.CustomerSalesTax));
            retInvoice.Other = invoiceEntity.Other;
            retInvoice.CustomFields = Field.CustomFieldBuilder.GetField(job, invoiceEntity.CustomFields, retInvoice.RequestId);

            retInvoice.ExchangeRate = invoiceEntity.ExchangeRate;
            retInvoice.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(invoiceEntity.IsTaxIncluded);
            // The row's warnings list is created on first use, and the context's warnings are then
            // appended to it.
            if (context.Warnings?.Count > 0)
            {
                (invoiceEntity.Warnings ?? (invoiceEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }
            // Errors are raised only after every field has been built, so a single exception
            // carries all collected errors.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("processing invoice in row {0} has build error {1}", invoiceEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Finished the invoice in row {0}", invoiceEntity.RowNumber);
            return retInvoice;
        }
    }
}
