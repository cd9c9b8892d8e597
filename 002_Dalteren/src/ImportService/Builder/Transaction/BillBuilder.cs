/*
 * Builds a Bill from the rows of one bill: the first row supplies the header fields, and all rows
 * feed the expense account and item lines. When CheckForUpdate reports an existing bill, that bill
 * is looked up in the way set by FindTxnStrategy and deserialized from the XML response. The
 * lookup result is then either rejected as a duplicate, reused for an update, or ignored so that a
 * new Bill is created. Vendor, lines, linked purchase order, AP account, terms and tax code are
 * then resolved through field builders sharing one BuilderContext. Warnings go to the first row,
 * and any recorded error ends in an ImportException.
 */
using ImportService.PRIVERIO;
using Helper = ImportService.Helper;
using Dalteren.PRIVERIO;
using Common = Dalteren.Common;
using Builder = ImportService.Builder;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class BillBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(BillBuilder));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new Helper.ImportInterruptedException();

            BillEntity billEntity = (BillEntity)priverioEntities[0];
            // The number is trimmed before it is used for logging, for the ref-number lookup and
            // as RefNumber.
            billEntity.Number = Helper.BuilderUtils.TrimActual(billEntity.Number);
            LOG.Debug("Bill[Id={0},RownNumber={1},MessageId={2}]", billEntity.Number, billEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;

            Bill bill = null;
            string importType = null;
            // A non-empty result from CheckForUpdate is the only trigger for searching for an
            // existing bill.
            bool isex = !string.IsNullOrEmpty(CheckForUpdate(job, EntityType.Bill, billEntity));
            if (isex)
            {
                // TXN_ID searches by the row's Id and BY_REF_NO by its Number. Any other strategy
                // searches by transaction date and vendor name.
                string resultXML = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID ? FindTxnById("BillQueryRq", billEntity.Id) :
                importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO ? FindTxnByRefNo("BillQueryRq", billEntity.Number) :
                FindTxnByDateAndEntity("BillQueryRq", billEntity.TxnDate, importSetting.DateFormat, billEntity.Vendor, null);

                XmlSerializer deserializer = new XmlSerializer(typeof(BillResponse));

                // A null reader leaves bill null, so the row falls through to creating a new bill.
                XmlReader reader = GetXMLReader(resultXML, "BillQueryRs", "BillQueryRs");
                BillResponse billResponse = reader == null ? null : (BillResponse)deserializer.Deserialize(reader.ReadSubtree());
                // The entity matching both vendor and date is preferred. Otherwise the first
                // returned bill is taken.
                if (billResponse?.Entities?.Count > 0)
                    bill = billResponse.Entities.Find(en => en.Equals(billEntity.Vendor, billEntity.TxnDate, importSetting.DateFormat)) ?? billResponse.Entities[0];
                // When this reports a duplicate, the row is skipped by throwing, before any
                // request id is registered.
                if (CheckAndAlertDuplicate(job.JobContext, bill))
                {
                    LOG.Debug("Skipping to import the Bill Transaction from row {0} because it already exist.", billEntity.RowNumber);
                    throw new Helper.DuplicateEntityException();
                }
            }

            // The DUPLICATE strategy creates a new bill even when one was found. Otherwise a found
            // bill is updated in place, and "Update" is passed to the field builders through the
            // context.
            if (job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.DUPLICATE || bill == null)
            {
                LOG.Debug("Import Bill Transactions using create strategy; Row number: {0}", billEntity.RowNumber);
                bill = new Bill
                {
                    RefNumber = billEntity.Number
                };
            }
            else
            {
                LOG.Debug("Import Bill Transactions using {0} strategy; Row number: {1}", "update", billEntity.RowNumber);
                importType = "Update";
                // An empty row number keeps the existing bill's RefNumber.
                if (!String.IsNullOrEmpty(billEntity.Number))
                    bill.RefNumber = billEntity.Number;
            }

            bill.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            FieldAddr fieldAddr = new FieldAddr(billEntity.VendorAddressLine1,
                billEntity.VendorAddressLine2, billEntity.VendorAddressLine3, billEntity.VendorAddressLine4,
                billEntity.VendorAddressLine5, billEntity.VendorAddressCity, billEntity.VendorAddressState,
                billEntity.VendorAddressCountry, billEntity.VendorAddressPostalCode);
            bill.VendorAddress = fieldAddr;

            // The vendor details from the row, the vendor name and the bill number are handed to
            // the context, so the vendor builder below can use them.
            Vendor vendor = new Vendor { VendorAddr = fieldAddr, AccountNumber = billEntity.VendorAccountNumber, Name = billEntity.Vendor };
            BuilderContext context = new BuilderContext(billEntity.Vendor, billEntity.Number, vendor)
            {
                LineNumber = billEntity.RowNumber
            };

            // IsTaxIncluded is read twice: once here for the context's tax calculation, and again
            // later as the bill's own flag.
            context.GlobalTaxCalculation = Helper.EnumConverterHelper.GetGlobalTaxCalculation(billEntity.IsTaxIncluded);

            context.ImportType = importType;

            bill.Vendor = Builder.Field.FieldVendorBuilder.GetField(job, context.InitEntity(billEntity.Currency, null, billEntity.Email,
                billEntity.Phone, "Vendor", true));

            // APPEND keeps the lines already on the found bill and adds the new ones. Any other
            // strategy replaces them. For a new bill, the lists start null, hence the fallback to
            // empty lists.
            if (job.JobContext.ImportSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                bill.ExpenseAccountLines = bill.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
                bill.ExpenseAccountLines.AddRange(Builder.Field.FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context));

                bill.ExpenseItemLines = bill.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
                bill.ExpenseItemLines.AddRange(Builder.Field.FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                bill.ExpenseAccountLines = Builder.Field.FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context);
                bill.ExpenseItemLines = Builder.Field.FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context);
            }

            // If either list is null, the sum is null and the comparison is false. So this error
            // is raised only when both lists exist and hold no lines.
            if (bill.ExpenseAccountLines?.Count + bill.ExpenseItemLines?.Count < 1)
            {
                // When the rows name accounts or items that produced no lines, the message lists
                // those names, for example "Rent,Fuel". Otherwise a generic empty-lines error is
                // used.
                List<string> items = Helper.BuilderUtils.FetchAccountNItemNames(priverioEntities);
                if (items?.Count > 0)
                {
                    string msg = string.Format(Helper.ErrorConstants.errors["Error_lines_cannotbe_empty"], string.Join(",", items)); ;
                    context.CreateAndAddError("Error_lines_cannotbe_empty", msg, "", true);
                }
                else
                    context.CreateAndAddError("Error_ExpenseAccountLine_Empty", Helper.ErrorConstants.errors["Error_ExpenseAccountLine_Empty"], "", true);
            }

            if (!string.IsNullOrEmpty(billEntity.PurchaseOrder))
            {
                // The purchase order is found by its ref number. If none is found, the bill is
                // simply left unlinked without an error.
                string resultXML = FindTxnByRefNo("PurchaseOrderQueryRq", billEntity.PurchaseOrder);
                XmlSerializer deserializer = new XmlSerializer(typeof(PurchaseOrder));

                XmlReader reader = GetXMLReader(resultXML, "PurchaseOrderQueryRs", "PurchaseOrderRet");
                PurchaseOrder purchaseOrder = reader == null ? null : (PurchaseOrder)deserializer.Deserialize(reader.ReadSubtree());
                if (purchaseOrder != null)
                    bill.LinkToTxnID = purchaseOrder.TxnID;
            }
            bill.APAccount = Builder.Field.FieldAccountBuilder.GetField(job, context.Init(billEntity.APAccount, null, "", false));
            bill.TxnDate = billEntity.TxnDate;
            bill.DueDate = billEntity.DueDate;
            bill.ExchangeRate = billEntity.ExchangeRate;
            bill.AmountInHomeCurrency = billEntity.AmountInHomeCurrency;
            bill.Terms = Builder.Field.FieldTermsBuilder.GetField(job, context.Init(billEntity.Terms, null, "", false));
            bill.Memo = billEntity.Memo;
            bill.IsTaxIncluded = Helper.EnumConverterHelper.BooleanStringForTaxIncluded(billEntity.IsTaxIncluded);
            bill.SalesTaxCode = Builder.Field.FieldSalesTaxCodeBuilder.GetField(job, context.Init(billEntity.VendorSalesTaxCode, null, "", false));

            if (context.Warnings?.Count > 0)
                (billEntity.Warnings ?? (billEntity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);

            // Errors from every field builder are thrown together here, after the row's warnings
            // have been saved.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Error while building for Bill row {0}\r\nerrors: {1}", billEntity.RowNumber, context.ExecutionErrors?.Count);
                throw new Helper.ImportException(context.ExecutionErrors);
            }
            LOG.Debug("Built Bill for row {0}", billEntity.RowNumber);

            return bill;
        }
    }
}
