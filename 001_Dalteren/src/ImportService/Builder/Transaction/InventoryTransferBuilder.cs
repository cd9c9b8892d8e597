/*
 * Turns the rows of one inventory transfer into a single outgoing InventoryTransfer object, taking
 * the first row as the header and every row as a transfer line. When CheckForUpdate returns a
 * non-empty value, an existing transfer is looked up by the configured strategy, deserialized and
 * checked for duplicates before it may be reused. The from and to sites are resolved on the
 * header, and each line resolves its from and to locations against those header sites. Warnings
 * gathered in the shared BuilderContext are copied onto the header row, and any gathered errors
 * are thrown together at the end.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class InventoryTransferBuilder : PRIVERIOBuilder
    {
        /// <summary>
        /// The new modifier hides any inherited LOG, so messages from this class are logged under
        /// its own type.
        /// </summary>
        private static new JobLogger LOG = JobLogger.getLogger(typeof(InventoryTransferBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked first, so a stopped job makes no lookups.
            if (job.IsStopped) throw new ImportInterruptedException();
            // The first row supplies all header values; an empty list fails on the index and a row
            // of another type fails the cast.
            InventoryTransferEntity inventoryTransfer = (InventoryTransferEntity)priverioEntities[0];
            LOG.Debug("Building QBEntity with TxnNumber='{0}', RowNumber='{1}', MessageId='{2}'",
                inventoryTransfer.Number, inventoryTransfer.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            InventoryTransfer existingInventoryTransfer = null;
            string importType = null;
            // Only a non-empty CheckForUpdate result triggers a lookup; otherwise
            // existingInventoryTransfer stays null and a new transfer is built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.TransferInventory, inventoryTransfer)))
            {
                bool isFindByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindByRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // A transfer has no entity, so the date-based fallback passes none, as
                // TransferBuilder does.
                var findTxnResponse = isFindByTxnId ? FindTxnById(PRIVERIOConstants.TRANSFER_INVENTORY_QUERY, inventoryTransfer.Id) :
                    isFindByRefNumber ? FindTxnByRefNo(PRIVERIOConstants.TRANSFER_INVENTORY_QUERY, inventoryTransfer.Number) : FindTxnByDateAndEntity(PRIVERIOConstants.TRANSFER_INVENTORY_QUERY, inventoryTransfer.TxnDate, importSetting.DateFormat, null);

                XmlSerializer findTxnSerializer = new XmlSerializer(typeof(InventoryTransfer));
                var existingTxnReader = GetXMLReader(findTxnResponse, "TransferInventoryQueryRs", "TransferInventoryRet");
                // A null reader means no match was returned, which leads to the create branch
                // below.
                existingInventoryTransfer = existingTxnReader != null ? (InventoryTransfer)findTxnSerializer.Deserialize(existingTxnReader.ReadSubtree()) : null;
                // A duplicate ends the build with DuplicateEntityException before any field is
                // resolved.
                if (CheckAndAlertDuplicate(job.JobContext, existingInventoryTransfer))
                {
                    LOG.Debug("Duplicate error, Due to RowNumber='{0}'", inventoryTransfer.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new transfer is built under INSERT, even if a match exists, or when none was
            // found; otherwise the found one is reused and marked MODIFY.
            if (importSetting.InsertStrategy == InsertStrategy.INSERT || existingInventoryTransfer == null)
            {
                LOG.Debug("Creating new TransferInventory, Due to RowNumber='{0}'", inventoryTransfer.RowNumber);
                existingInventoryTransfer = new InventoryTransfer() { RefNumber = inventoryTransfer.Number };
            }
            else
            {
                LOG.Debug("Updating existing TransferInventory with TxnID='{0}', Due to RowNumber='{1}'", existingInventoryTransfer.TxnID, inventoryTransfer.RowNumber);
                importType = PRIVERIOConstants.MODIFY;
            }

            // The id returned by AddToRequestMap for these rows and messageId is stamped on the
            // outgoing object.
            existingInventoryTransfer.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            var builderContext = new BuilderContext(inventoryTransfer.Number) { LineNumber = inventoryTransfer.RowNumber };
            builderContext.ImportType = importType;

            // Runs after ImportType is set, because the check receives this context.
            CheckOperationSupported(EntityType.TransferInventory, builderContext);

            existingInventoryTransfer.TxnDate = inventoryTransfer.TxnDate;
            // Both sites are mandatory and carry their own field names, so a message can tell the
            // from site apart from the to site.
            existingInventoryTransfer.FromInventorySite = Field.FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventoryTransfer.FromInventorySite, null, PRIVERIOConstants.FROM_INVENTORY_SITE, true));
            existingInventoryTransfer.ToInventorySite = Field.FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventoryTransfer.ToInventorySite, null, PRIVERIOConstants.TO_INVENTORY_SITE, true));
            existingInventoryTransfer.Memo = inventoryTransfer.Memo;
            // Under APPEND a found transfer keeps its lines and new ones follow; otherwise the
            // list starts empty. Example: 1 existing line plus 2 rows under APPEND gives 3 lines.
            existingInventoryTransfer.InventoryTransferLine = importSetting.InsertStrategy == InsertStrategy.APPEND && existingInventoryTransfer.InventoryTransferLine != null ? existingInventoryTransfer.InventoryTransferLine : new List<InventoryTransferLine>();
            foreach (InventoryTransferEntity invEntry in priverioEntities)
            {
                InventoryTransferLine inventoryTransferLine = new InventoryTransferLine();
                // Each location is resolved against the matching header site, so a from location
                // is looked up under the from site and a to location under the to site.
                inventoryTransferLine.FromInventorySiteLocation = Field.FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(invEntry.FromInventorySiteLocation), inventoryTransfer.FromInventorySite);
                inventoryTransferLine.ToInventorySiteLocation = Field.FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(invEntry.ToInventorySiteLocation), inventoryTransfer.ToInventorySite);
                inventoryTransferLine.Item = Field.FieldItemBuilder.GetField(job, builderContext.Init(invEntry.Item));
                inventoryTransferLine.SerialNumber = invEntry.SerialNumber;
                // A lot number is sent only when the line has no serial number. Example: serial
                // "S1" with lot "L1" sends only the serial; an empty serial with lot "L1" sends
                // the lot.
                if (string.IsNullOrEmpty(inventoryTransferLine.SerialNumber))
                {
                    inventoryTransferLine.LotNumber = invEntry.LotNumber;
                }
                inventoryTransferLine.QuantityTransferred = invEntry.QuantityTransferred;
                existingInventoryTransfer.InventoryTransferLine.Add(inventoryTransferLine);
            }

            // Warnings are copied to the header row before the error check, so they survive a
            // failed build.
            if (builderContext.Warnings?.Count > 0) 
            {
                (inventoryTransfer.Warnings ?? (inventoryTransfer.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }
            // All errors gathered by the field builders are raised together in one
            // ImportException.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Execution error, Due to RowNumber='{0}', ErrorsCount={1}", inventoryTransfer.RowNumber, builderContext?.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully built QBEntity, Due to RowNumber='{0}'", inventoryTransfer.RowNumber);
            return existingInventoryTransfer;
        }
    }
}
