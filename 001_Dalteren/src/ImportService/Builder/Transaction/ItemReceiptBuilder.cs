/*
 * Turns the rows of one item receipt into a single outgoing ItemReceipt object, taking the first
 * row as the header and handing the whole row list to the expense line builders. When
 * CheckForUpdate returns a non-empty value, an existing receipt is looked up, deserialized and
 * checked for duplicates before it may be reused. The receipt may also be linked to a purchase
 * order found by its ref number, and the build records an error when it has neither lines nor such
 * a link. Warnings from the shared BuilderContext are copied to the header row, and any gathered
 * errors are thrown together at the end.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class ItemReceiptBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(ItemReceiptBuilder));

        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            // The first row supplies the header values; an empty list fails on the index and a row
            // of another type fails the cast.
            ItemReceiptEntity itemReceipt = (ItemReceiptEntity)priverioEntities[0];
            // The trimmed number is written back onto the row, so the log, the ref-number lookup
            // and RefNumber all use the trimmed value.
            itemReceipt.Number = BuilderUtils.TrimActual(itemReceipt.Number);
            LOG.Debug("Building QBEntity with TxnNumber='{0}', RowNumber='{1}', MessageId='{2}'", itemReceipt.Number, itemReceipt.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            ItemReceipt existingItemReceipt = null;
            string importType = null;
            // Only a non-empty CheckForUpdate result triggers a lookup; otherwise a new receipt is
            // built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.ItemReceipt, itemReceipt)))
            {
                bool isFindByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindByRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by Id and BY_REF_NO by Number; any other strategy uses the
                // transaction date, formatted with DateFormat, together with the vendor.
                var findTxnResponse = isFindByTxnId ? FindTxnById("ItemReceiptQueryRq", itemReceipt.Id) :
                    isFindByRefNumber ? FindTxnByRefNo("ItemReceiptQueryRq", itemReceipt.Number) : FindTxnByDateAndEntity("ItemReceiptQueryRq", itemReceipt.TxnDate, importSetting.DateFormat, itemReceipt.Vendor);

                XmlSerializer findTxnSerializer = new XmlSerializer(typeof(ItemReceipt));
                var existingTxnReader = GetXMLReader(findTxnResponse, "ItemReceiptQueryRs", "ItemReceiptRet");
                // A null reader means no match, so existingItemReceipt stays null and the create
                // branch is taken.
                existingItemReceipt = existingTxnReader != null ? (ItemReceipt)findTxnSerializer.Deserialize(existingTxnReader.ReadSubtree()) : null;
                if (CheckAndAlertDuplicate(job.JobContext, existingItemReceipt))
                {
                    LOG.Debug("Duplicate error, Due to RowNumber='{0}'", itemReceipt.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new receipt is built under DUPLICATE, even if a match exists, or when none was
            // found; otherwise the found receipt is reused and marked UPDATE.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || existingItemReceipt == null)
            {
                LOG.Debug("Creating new ItemReceipt, Due to RowNumber='{0}'", itemReceipt.RowNumber);
                existingItemReceipt = new ItemReceipt() { RefNumber = itemReceipt.Number };
            }
            else
            {
                LOG.Debug("Updating existing ItemReceipt with TxnID='{0}', Due to RowNumber='{1}'", existingItemReceipt.TxnID, itemReceipt.RowNumber);
                importType = ImportType.UPDATE;
            }
            
            // The id returned by AddToRequestMap for these rows and messageId is stamped on the
            // outgoing object.
            existingItemReceipt.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            existingItemReceipt.TxnDate = itemReceipt.TxnDate;

            var builderContext = new BuilderContext(itemReceipt.Number) { LineNumber = itemReceipt.RowNumber };
            // Set before the line builders run, because they receive this same context.
            builderContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(itemReceipt.IsTaxIncluded);
            builderContext.ImportType = importType;

            // The vendor is mandatory and is resolved together with the header row's currency,
            // email and phone.
            existingItemReceipt.Vendor = Field.FieldVendorBuilder.GetField(job, builderContext.Init(itemReceipt.Vendor).InitEntity(itemReceipt.Currency, email: itemReceipt.Email, phone: itemReceipt.Phone, fieldName: null, isMandatory: true));
            // Under APPEND a found receipt keeps its account and item lines, and the newly built
            // ones are added after them; otherwise both lists are replaced by what the builders
            // return.
            if (importSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                existingItemReceipt.ExpenseAccountLines = existingItemReceipt.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
                existingItemReceipt.ExpenseAccountLines.AddRange(Field.FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, builderContext));
                existingItemReceipt.ExpenseItemLines = existingItemReceipt.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
                existingItemReceipt.ExpenseItemLines.AddRange(Field.FieldExpenseItemLineBuilder.GetField(job, priverioEntities, builderContext));
            }
            else
            {
                existingItemReceipt.ExpenseAccountLines = Field.FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, builderContext);
                existingItemReceipt.ExpenseItemLines = Field.FieldExpenseItemLineBuilder.GetField(job, priverioEntities, builderContext);
            }

            // The purchase order is always looked up by ref number, whatever FindTxnStrategy is;
            // if none is found, LinkToTxnID is left unchanged.
            if (!string.IsNullOrEmpty(itemReceipt.PurchaseOrder))
            {
                var chargefindTxnResponse = FindTxnByRefNo("PurchaseOrderQueryRq", itemReceipt.PurchaseOrder);
                XmlSerializer chargeFindTxnSerializer = new XmlSerializer(typeof(PurchaseOrder));
                var chargeExistingTxnReader = GetXMLReader(chargefindTxnResponse, "PurchaseOrderQueryRs", "PurchaseOrderRet");
                var existingChargeTxn = chargeExistingTxnReader != null ? (PurchaseOrder)chargeFindTxnSerializer.Deserialize(chargeExistingTxnReader.ReadSubtree()) : null;

                if (existingChargeTxn != null)
                {
                    existingItemReceipt.LinkToTxnID = existingChargeTxn.TxnID;
                }
            }

            // Example: 0 account lines plus 0 item lines and no linked order records
            // ITEM_RECEIPT_LINE_NOT_FOUND. If either list is null, the lifted sum is null, the
            // comparison is false and no error is recorded.
            if ((existingItemReceipt.ExpenseAccountLines?.Count + existingItemReceipt.ExpenseItemLines?.Count) < 1 && existingItemReceipt.LinkToTxnID is null)
            {
                builderContext.CreateAndAddError(MessageCode.ITEM_RECEIPT_LINE_NOT_FOUND, ErrorConstants.errors[MessageCode.ITEM_RECEIPT_LINE_NOT_FOUND]);
            }

            // These fields are resolved after the line check, so errors they raise join the same
            // context and are thrown together with it.
            existingItemReceipt.APAccount = Field.FieldAccountBuilder.GetField(job, builderContext.Init(itemReceipt.APAccount));
            existingItemReceipt.ExchangeRate = itemReceipt.ExchangeRate;
            existingItemReceipt.Memo = itemReceipt.Memo;
            existingItemReceipt.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(itemReceipt.IsTaxIncluded);
            existingItemReceipt.SalesTaxCode = Field.FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(itemReceipt.VendorSalesTaxCode));

            // Warnings are copied to the header row before the error check, so they survive a
            // failed build.
            if (builderContext.Warnings?.Count > 0)
            {
                (itemReceipt.Warnings ?? (itemReceipt.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // All errors gathered in the context, including the missing-line error, are raised
            // here in one ImportException.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Execution error, Due to RowNumber='{0}', ErrorsCount={1}", itemReceipt.RowNumber, builderContext?.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully built QBEntity, Due to RowNumber='{0}'", itemReceipt.RowNumber);
            return existingItemReceipt;
        }       
    }
}
