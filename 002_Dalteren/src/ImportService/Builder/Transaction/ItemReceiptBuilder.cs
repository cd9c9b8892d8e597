/*
 * Converts a group of item-receipt rows into one ItemReceipt request object. The first row
 * supplies the header, with its number trimmed first. The whole list is handed to the
 * expense-account and expense-item line builders. An existing receipt is looked up only when
 * CheckForUpdate returns a non-empty value, and it is reused unless the insert strategy is NEW. A
 * purchase order named in the header is found by reference number and linked by its TxnID. A
 * receipt with no lines and no linked order gets an error, and any error in the shared
 * BuilderContext aborts with an ImportException.
 */
using ImportService;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class ItemReceiptBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(ItemReceiptBuilder));

        /// <summary>
        /// Transform PRIVERIO entity into Quickbooks PRIVERIO entity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportService.Helper.ImportInterruptedException();
            ItemReceiptEntity itemReceiptEntity = (ItemReceiptEntity)priverioEntities[0];
            // Trimmed before logging and lookup, so the BY_REF_NO search and a new RefNumber both
            // use the trimmed value.
            itemReceiptEntity.Number = itemReceiptEntity.Number.TrimActual();
            LOG.Debug("convert {0} (line {1}, messageId {2}) to Dalteren PRIVERIO Entity", itemReceiptEntity.Number, itemReceiptEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            ItemReceipt qbEntity = null; ;
            String importType = null;

            // The lookup runs only when CheckForUpdate returns a non-empty string; otherwise a new
            // receipt is always built.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, Dalteren.PRIVERIO.EntityType.ItemReceipt, itemReceiptEntity)))
            {
                bool byId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by Id and BY_REF_NO by the trimmed Number. Any other strategy
                // searches by transaction date plus the vendor.
                String strNode = byId ? FindTxnById("ItemReceiptQueryRs", itemReceiptEntity.Id) : byRefNumber ? FindTxnByRefNo("ItemReceiptQueryRs", itemReceiptEntity.Number) : FindTxnByDateAndEntity("ItemReceiptQueryRs", itemReceiptEntity.TxnDate, importSetting.DateFormat, itemReceiptEntity.Vendor);

                var xmlSerializer = new XmlSerializer(typeof(ItemReceipt));

                var subtreeReader = GetXMLReader(strNode, "ItemReceiptQueryRs", "ItemReceiptRet");

                // A null reader means no match was found and leaves qbEntity null.
                qbEntity = subtreeReader != null ? (ItemReceipt)xmlSerializer.Deserialize(subtreeReader.ReadSubtree()) : null;

                // check duplication alert
                if (CheckAndAlertDuplicate(job.JobContext, qbEntity))
                {
                    LOG.Debug("Skip the whole entity at line '{0}' due to EXCLUDE_DUPLICATES", itemReceiptEntity.RowNumber);
                    // The whole group is skipped before a request id is registered.
                    throw new ImportService.Helper.DuplicateEntityException();
                }
            }

            // In this builder NEW, not DUPLICATE, forces a fresh object. Otherwise a found receipt
            // is modified and keeps its RefNumber.
            if (importSetting.InsertStrategy == InsertStrategy.NEW || qbEntity == null)
            {
                LOG.Debug("Create new Item Receipt Group member line at {0}", itemReceiptEntity.RowNumber);
                qbEntity = new ItemReceipt();
                qbEntity.RefNumber = itemReceiptEntity.Number;
            }
            else
            {
                LOG.Debug("{0} Item Receipt Group member line at {1}", UserActionConstants.STR_UPDATE, itemReceiptEntity.RowNumber);
                // Stored on the context so that the field builders know the receipt is being
                // modified.
                importType = ErrorConstants.OperationConstants.UPDATE;
            }
            // Registered for both new and reused receipts once the duplicate check has passed.
            qbEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            qbEntity.TxnDate = itemReceiptEntity.TxnDate;

            // Getup the verification context fo Synch & Dtgen & Validation
            var builderContext = new ImportService.PRIVERIO.BuilderContext(itemReceiptEntity.Number) { LineNumber = itemReceiptEntity.RowNumber };
            // Derived from the first row's IsTaxIncluded and set before the line builders run,
            // because they receive this same context.
            builderContext.GlobalTaxCalculation = itemReceiptEntity.IsTaxIncluded.GetGlobalTaxCalculation();
            builderContext.ImportType = importType;

			
            //Vendor
            qbEntity.Vendor = FieldVendorBuilder.GetField(job, builderContext.Init(itemReceiptEntity.Vendor).InitEntity(itemReceiptEntity.Currency, null, itemReceiptEntity.Email, itemReceiptEntity.Phone, "LedgerCurrency", true));
            //Item Receipt Line and Group Lines
            if (importSetting.InsertStrategy == InsertStrategy.APPEND)
            {
                // Under APPEND, lines already on a found receipt are kept and the new rows' lines
                // are added after them. A null list is replaced first so that AddRange has a
                // target.
                qbEntity.ExpenseAccountLines = qbEntity.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
                qbEntity.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, builderContext));
                qbEntity.ExpenseItemLines = qbEntity.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
                qbEntity.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, builderContext));

            }
            else
            {
                // Any other strategy replaces both line lists with those built from the rows.
                qbEntity.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, builderContext);
                qbEntity.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, builderContext);
            }
            //Link to Purchase Order
            if (!String.IsNullOrEmpty(itemReceiptEntity.PurchaseOrder))
            {
                // The purchase order is always searched by reference number, whatever
                // FindTxnStrategy is set to.
                String poStrNode = FindTxnByRefNo("PurchaseOrderQueryRs", itemReceiptEntity.PurchaseOrder);
                var poXmlSerializer = new XmlSerializer(typeof(PurchaseOrder));
                var poSubtreeReader = GetXMLReader(poStrNode, "PurchaseOrderQueryRs", "PurchaseOrderRet");
                var po = poSubtreeReader != null ? (PurchaseOrder)poXmlSerializer.Deserialize(poSubtreeReader.ReadSubtree()) : null;
                // When no order matches, LinkToTxnID stays unset and no error is raised here. The
                // check that follows then needs at least one line.
                if (po != null) qbEntity.LinkToTxnID = po.TxnID;
            }
            //Lines or a linked Purchase Order are required
            if (qbEntity.ExpenseAccountLines?.Count + qbEntity.ExpenseItemLines?.Count < 1 && qbEntity.LinkToTxnID == null) builderContext.CreateAndAddError("ItemReceiptLinesRequired", ErrorConstants.errors["ItemReceiptLinesRequired"], "", true);
            //AP Account
            qbEntity.APAccount = FieldAccountBuilder.GetField(job, builderContext.Init(itemReceiptEntity.APAccount));
            //Exchange Rate
            qbEntity.ExchangeRate = itemReceiptEntity.ExchangeRate;
            //Memo
            qbEntity.Memo = itemReceiptEntity.Memo;
            //Is Tax Included?
            qbEntity.IsTaxIncluded = itemReceiptEntity.IsTaxIncluded.BooleanStringForTaxIncluded();
            //Vendor Tax Code
            qbEntity.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(itemReceiptEntity.VendorSalesTaxCode));

            // Warnings are kept on the first row and do not stop conversion.
            if (builderContext.Warnings?.Count > 0) (itemReceiptEntity.Warnings ?? (itemReceiptEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(builderContext.Warnings);
            // Includes the lines-or-purchase-order error added above, so a receipt with neither is
            // rejected here.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Errors found for Item Receipt entity at line '{0}' :\r\n{1}", itemReceiptEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                // Carries every collected error, not only the first.
                throw new ImportService.Helper.ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully conversion of Item Receipt entity at line '{0}' ", itemReceiptEntity.RowNumber);
            // Reached only when the context holds no execution errors.
            return qbEntity;
        }
    }
}
