/*
 * Builds a Bill from the rows of one group, either as a new bill or by updating one that already
 * exists. When CheckForUpdate returns a value, the existing bill is queried by transaction id,
 * reference number, or date plus vendor, following FindTxnStrategy, then deserialised and checked
 * for duplication. A NEW insert strategy or a missing match produces a fresh Bill instead. Vendor,
 * expense lines, purchase-order link, accounts, terms and tax code are then filled through the
 * Field*Builder helpers, which share one BuilderContext. Warnings go back to the first entity, and
 * any execution error raises ImportException instead of returning the bill.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    internal class BillBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BillBuilder));

        /// <exception cref="ImportInterruptedException">Case I : Thrown when Import Interrupted process triggered</exception>
        /// <exception cref="ImportException">ImportException</exception>
        /// <exception cref="DuplicateEntityException">DuplicateEntityException</exception>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
            {
                throw new ImportInterruptedException();
            }
            // Header values are read from the first entity only; the whole list is passed on to
            // the line builders.
            var billEntity = (BillEntity)priverioEntities[0];
            // The number is trimmed before it serves both as the query key and as RefNumber.
            billEntity.Number = BuilderUtils.TrimActual(billEntity.Number);
            LOG.Debug("Building bill for {0}, row {1}, Message Id : {2}", billEntity.Number, billEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            Bill existingBill = null;
            String importType = null;

            // A null or empty result skips the lookup entirely, leaving existingBill null so that
            // a new bill is built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.Bill, billEntity)))
            {
                var isFindTxnByQbId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                var isFindTxnByRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;

                // TXN_ID queries by billEntity.Id, BY_REF_NO queries by the trimmed number, and
                // any other strategy queries by TxnDate, formatted with the configured DateFormat,
                // together with the vendor name.
                string response = isFindTxnByQbId ? FindTxnById("BillQueryRq", billEntity.Id) :
                    (isFindTxnByRefNumber ? FindTxnByRefNo("BillQueryRq", billEntity.Number) : FindTxnByDateAndEntity("BillQueryRq", billEntity.TxnDate, importSetting.DateFormat, billEntity.Vendor));

                XmlSerializer serializer = new XmlSerializer(typeof(BillResponse));
                var reader = GetXMLReader(response, "BillQueryRs", "BillQueryRs");
                // A null reader means the response held no BillQueryRs element, which is treated
                // as no match.
                BillResponse billResponse = reader != null ? (BillResponse)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (billResponse?.Entities?.Count > 0)
                {
                    // A returned bill matching both vendor and date is preferred; otherwise the
                    // first result is taken.
                    existingBill = billResponse.Entities.Find(en => en.Equals(billEntity.Vendor, billEntity.TxnDate, importSetting.DateFormat)) ?? billResponse.Entities[0];
                }
                // Duplicate detection runs even when existingBill is null; if it reports a
                // duplicate, DuplicateEntityException stops the build.
                if (CheckAndAlertDuplicate(job.JobContext, existingBill))
                {
                    LOG.Debug("Found duplicate bill record, row {0}", billEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            Bill bill;
            // The NEW strategy always creates a bill, even when a matching one was found.
            if (job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.NEW || existingBill == null)
            {
                LOG.Debug("Insert strategy is new, or no matching txn exists, create query for bill, row {0}", billEntity.RowNumber);
                bill = new Bill();
                bill.RefNumber = billEntity.Number;
            }
            else
            {
                LOG.Debug("Insert strategy is {0}, create update query for bill, row {1}", nameof(job.JobContext.ImportSetting.InsertStrategy), billEntity.RowNumber);
                // This value is handed to the context below, so the field builders run in
                // update-append mode.
                importType = PRIVERIOEntity.IMPORT_TYPE_UPDATE_APPEND;

                bill = existingBill;
                // An empty number keeps the existing bill's RefNumber.
                if (!string.IsNullOrEmpty(billEntity.Number))
                {
                    bill.RefNumber = billEntity.Number;
                }
            }

            bill.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            var vendorAddress = new FieldAddr(billEntity.VendorAddressLine1, billEntity.VendorAddressLine2, billEntity.VendorAddressLine3,
                billEntity.VendorAddressLine4, billEntity.VendorAddressLine5, billEntity.VendorAddressCity,
                billEntity.VendorAddressState, billEntity.VendorAddressCountry, billEntity.VendorAddressPostalCode);
            
            bill.VendorAddress = vendorAddress;

            Vendor vendorDetail = new Vendor();
            vendorDetail.VendorAddr = vendorAddress;
            vendorDetail.AccountNumber = billEntity.VendorAccountNumber;
            vendorDetail.Name = billEntity.Vendor;

            // The context carries the vendor name, bill number and address for the field builders,
            // and it collects their warnings and errors.
            BuilderContext context = new BuilderContext(billEntity.Vendor, billEntity.Number, vendorAddress, true);
            context.LineNumber = billEntity.RowNumber;
            // The tax-calculation mode is set on the context before the line builders are called.
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(billEntity.IsTaxIncluded);
            context.ImportType = importType;
            bill.Vendor = FieldVendorBuilder.GetField(job, context.InitEntity(
                billEntity.Currency, null, billEntity.Email, billEntity.Phone, "Vendor", true));

            // APPEND keeps the lines already on the existing bill and adds the new ones after
            // them; every other strategy replaces the lines.
            if (job.JobContext.ImportSetting?.InsertStrategy == InsertStrategy.APPEND)
            {
                bill.ExpenseAccountLines = bill.ExpenseAccountLines != null ? bill.ExpenseAccountLines : new List<FieldExpenseAccountLine>();
                bill.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context));

                bill.ExpenseItemLines = bill.ExpenseItemLines != null ? bill.ExpenseItemLines : new List<FieldExpenseItemLine>();
                bill.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                bill.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context);
                bill.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context);
            }

            // If either list is null, the lifted sum is null and the comparison is false, so no
            // error is added. With both lists present and empty, the error names any account or
            // item names found on the rows.
            if ((bill.ExpenseAccountLines?.Count + bill.ExpenseItemLines?.Count) < 1)
            {
                List<string> accAndItemNames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
                if (accAndItemNames?.Count > 0)
                {
                    string message = String.Format(ErrorConstants.errors[ErrorConstants.EXP_ACCOUNT_AND_ITEM_NOT_FOUND], String.Join(", ", accAndItemNames));
                    context.CreateAndAddError(ErrorConstants.EXP_ACCOUNT_AND_ITEM_NOT_FOUND, message, "", true);
                }
                else
                {
                    context.CreateAndAddError(ErrorConstants.EXP_ACCOUNT_AND_ITEM_EMPTY, ErrorConstants.errors[ErrorConstants.EXP_ACCOUNT_AND_ITEM_EMPTY], "", true);
                }
            }

            if (!String.IsNullOrEmpty(billEntity.PurchaseOrder))
            {
                // The purchase order is looked up by its reference number. When it is found, its
                // TxnID links the bill; otherwise LinkToTxnID is left unset.
                string response = FindTxnByRefNo("PurchaseOrderQueryRq", billEntity.PurchaseOrder);
                XmlSerializer serializer = new XmlSerializer(typeof(PurchaseOrder));
                var reader = GetXMLReader(response, "PurchaseOrderQueryRs", "PurchaseOrderRet");
                PurchaseOrder purchaseOrder = reader != null ? (PurchaseOrder)serializer.Deserialize(reader.ReadSubtree()) : null;
                if (purchaseOrder != null)
                {
                    bill.LinkToTxnID = purchaseOrder.TxnID;
                }
            }

            bill.APAccount = FieldAccountBuilder.GetField(job, context.Init(
                billEntity.APAccount, null, "", false));

            bill.TxnDate = billEntity.TxnDate;
            bill.DueDate = billEntity.DueDate;
            bill.ExchangeRate = billEntity.ExchangeRate;
            bill.AmountInHomeCurrency = billEntity.AmountInHomeCurrency;
            bill.Terms = FieldTermsBuilder.GetField(job, context.Init(billEntity.Terms, null, "", false));
            bill.Memo = billEntity.Memo;
            // Both the tax flag and the mode stored on the context earlier come from the same
            // IsTaxIncluded text.
            bill.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(billEntity.IsTaxIncluded);
            bill.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(billEntity.VendorSalesTaxCode, null, "", false));

            // Warnings are copied onto the first entity, with its list created if it is null, so
            // they are kept whether or not the build succeeds.
            if (context.Warnings?.Count > 0)
            {
                (billEntity.Warnings ?? (billEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Errors from every field builder are raised together only here, after all fields have
            // been attempted.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Error occured during Bill bulid, row {0}, errors {1}", billEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Successfully built Bill, row {0}", billEntity.RowNumber);
            return bill;
        }
    }
}
