/*
 * Turns the rows of one inventory adjustment into a single outgoing InventoryAdjustment object,
 * taking the first row as the header and every row, the first included, as a line. When
 * CheckForUpdate returns a non-empty value, an existing transaction is looked up by the configured
 * strategy, deserialized from the query response and checked for duplicates before it may be
 * reused. Header fields and lines are then resolved through the Field builders, which all share
 * one BuilderContext that gathers warnings and errors. Warnings are copied onto the header row,
 * and any gathered errors are thrown together as an ImportException at the end.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class InventoryAdjustmentBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(InventoryAdjustmentBuilder));

        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers, so it always runs as
        /// its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work, so a stopped job makes no lookups and builds nothing.
            if (job.IsStopped) throw new ImportInterruptedException();
            // The first row supplies every header value; an empty list fails here on the index,
            // and a row of another entity type fails the cast.
            InventoryAdjustmentEntity inventoryAdjustment = (InventoryAdjustmentEntity)priverioEntities[0];
            LOG.Debug("Building QBEntity with TxnNumber='{0}', RowNumber='{1}', MessageId='{2}'",
                inventoryAdjustment.Number, inventoryAdjustment.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            InventoryAdjustment existingInventoryAdjustment = null;
            string importType = null;
            // A non-empty result from CheckForUpdate is the only path that queries for an existing
            // transaction; otherwise existingInventoryAdjustment stays null and a new object is
            // built below.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.InventoryAdjustment, inventoryAdjustment)))
            {
                bool isFindByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindByRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by Id and BY_REF_NO by Number; any other strategy falls back to
                // the transaction date, formatted with DateFormat, together with the customer.
                var findTxnResponse = isFindByTxnId ? FindTxnById("InventoryAdjustmentQueryRq", inventoryAdjustment.Id) :
                    isFindByRefNumber ? FindTxnByRefNo("InventoryAdjustmentQueryRq", inventoryAdjustment.Number) : FindTxnByDateAndEntity("InventoryAdjustmentQueryRq", inventoryAdjustment.TxnDate, importSetting.DateFormat, inventoryAdjustment.Customer);

                XmlSerializer findTxnSerializer = new XmlSerializer(typeof(InventoryAdjustment));
                var existingTxnReader = GetXMLReader(findTxnResponse, "InventoryAdjustmentQueryRs", "InventoryAdjustmentRet");
                // A null reader means no match, so existingInventoryAdjustment stays null and the
                // create branch below is taken.
                existingInventoryAdjustment = existingTxnReader != null ? (InventoryAdjustment)findTxnSerializer.Deserialize(existingTxnReader.ReadSubtree()) : null;
                // A duplicate stops this build with DuplicateEntityException before any field is
                // resolved.
                if (CheckAndAlertDuplicate(job.JobContext, existingInventoryAdjustment))
                {
                    LOG.Debug("Duplicate error, Due to RowNumber='{0}'", inventoryAdjustment.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new object is built when the strategy is INSERT, even if a match was found, or
            // when nothing was found; only otherwise is the found object reused and marked MODIFY.
            if (importSetting.InsertStrategy == InsertStrategy.INSERT || existingInventoryAdjustment == null)
            {
                LOG.Debug("Creating new InventoryAdjustment, Due to RowNumber='{0}'", inventoryAdjustment.RowNumber);
                existingInventoryAdjustment = new InventoryAdjustment() { RefNumber = inventoryAdjustment.Number };
            }
            else
            {
                LOG.Debug("Updating existing InventoryAdjustment with TxnID='{0}', Due to RowNumber='{1}'", existingInventoryAdjustment.TxnID, inventoryAdjustment.RowNumber);
                importType = PRIVERIOConstants.MODIFY;
            }

            // The id returned by AddToRequestMap, which is given the job, all rows and messageId,
            // is stamped on the outgoing object.
            existingInventoryAdjustment.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            existingInventoryAdjustment.TxnDate = inventoryAdjustment.TxnDate;

            var builderContext = new BuilderContext(inventoryAdjustment.Number) { LineNumber = inventoryAdjustment.RowNumber };
            // ImportType is set before CheckOperationSupported runs, because that check receives
            // this context.
            builderContext.ImportType = importType;

            CheckOperationSupported(EntityType.InventoryAdjustment, builderContext);

            existingInventoryAdjustment.Customer = Field.FieldCustomerBuilder.GetField(job, builderContext.Init(inventoryAdjustment.Customer));
            existingInventoryAdjustment.Class = Field.FieldClassBuilder.GetField(job, builderContext.Init(inventoryAdjustment.Class));
            // Account is the only mandatory header field here; the other header fields are
            // resolved without that flag.
            existingInventoryAdjustment.Account = Field.FieldAccountBuilder.GetField(job, builderContext.Init(inventoryAdjustment.Account, null, null, isFieldMandatory: true));
            existingInventoryAdjustment.Memo = inventoryAdjustment.Memo;

            existingInventoryAdjustment.InventorySite = Field.FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventoryAdjustment.InventorySite));

            // Under APPEND a found object keeps its lines and the new ones are added after them;
            // in every other case the list starts empty. Example: an existing adjustment with 2
            // lines, updated by 3 rows under APPEND, ends with 5 lines.
            existingInventoryAdjustment.InventoryAdjustmentLine = importSetting.InsertStrategy == InsertStrategy.APPEND && existingInventoryAdjustment.InventoryAdjustmentLine != null ? existingInventoryAdjustment.InventoryAdjustmentLine : new List<InventoryAdjustmentLine>();
            foreach (InventoryAdjustmentEntity invAdjs in priverioEntities)
            {
                // Each row's own RowNumber goes into SubLineNumber, so messages raised while
                // resolving that row's fields point at it.
                builderContext.SubLineNumber = invAdjs.RowNumber;
                InventoryAdjustmentLine inventoryAdjustmentLine = new InventoryAdjustmentLine();
                // The location is resolved against the header row's InventorySite, not against a
                // site on the line row.
                inventoryAdjustmentLine.InventorySiteLocation = Field.FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(invAdjs.InventorySiteLocation), inventoryAdjustment.InventorySite);
                inventoryAdjustmentLine.Item = Field.FieldItemBuilder.GetField(job, builderContext.Init(invAdjs.Item, null, null, isFieldMandatory: true));
                inventoryAdjustmentLine.SerialNumber = invAdjs.SerialNumber;
                inventoryAdjustmentLine.LotNumber = invAdjs.LotNumber;
                inventoryAdjustmentLine.NewQuantity = invAdjs.NewQuantity;
                inventoryAdjustmentLine.QuantityDifference = invAdjs.QuantityDifference;
                inventoryAdjustmentLine.AddSerialNumber = invAdjs.AddSerialNumber;
                inventoryAdjustmentLine.RemoveSerialNumber = invAdjs.RemoveSerialNumber;
                inventoryAdjustmentLine.NewValue = invAdjs.NewValue;
                inventoryAdjustmentLine.ValueDifference = invAdjs.ValueDifference;
                // CountAdjustment is filled from the row's LotCount.
                inventoryAdjustmentLine.CountAdjustment = invAdjs.LotCount;
                inventoryAdjustmentLine.ExpirationDateForSerialLotNumber = invAdjs.ExpirationDate;
                existingInventoryAdjustment.InventoryAdjustmentLine.Add(inventoryAdjustmentLine);
            }

            // Warnings are copied to the header row before the error check, so they stay on it
            // even when the build then throws.
            if (builderContext.Warnings?.Count > 0)
            {
                (inventoryAdjustment.Warnings ?? (inventoryAdjustment.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }

            // Errors gathered in the context by the field builders are raised here in one
            // ImportException, so a caller sees all of them at once.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Execution error, Due to RowNumber='{0}', ErrorsCount={1}", inventoryAdjustment.RowNumber, builderContext?.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully built QBEntity, Due to RowNumber='{0}'", inventoryAdjustment.RowNumber);
            return existingInventoryAdjustment;
        }
    }
}
