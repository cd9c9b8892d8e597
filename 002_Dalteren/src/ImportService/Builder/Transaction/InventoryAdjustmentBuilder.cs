/*
 * Converts a group of parsed inventory-adjustment rows into one InventoryAdjustment request
 * object. The first row supplies the header fields: number, date, customer, class, account and
 * site. Every row in the list, the first included, becomes one adjustment line. When
 * CheckForUpdate returns a non-empty value, an existing adjustment is looked up and deserialized
 * from the XML reply; it is reused unless the insert strategy is DUPLICATE. All field builders
 * share one BuilderContext that gathers warnings and errors. Warnings are copied onto the first
 * row, and any error aborts the conversion with an ImportException.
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
    /// <summary>
    /// Holds no state apart from the static logger; all of the work happens in the static
    /// GetQBEntity.
    /// </summary>
    class InventoryAdjustmentBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventoryAdjustmentBuilder));

        /// <summary>
        /// Transform PRIVERIO entity into Quickbooks PRIVERIO entity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any work so that a stopped job throws ImportInterruptedException
            // instead of producing a partly built entity.
            if (job.IsStopped) throw new ImportService.Helper.ImportInterruptedException();
            // Header values come from the first row only. An empty list throws
            // ArgumentOutOfRangeException, and a row of another entity type throws
            // InvalidCastException.
            InventoryAdjustmentEntity iventoryAdjustmentEntity = (InventoryAdjustmentEntity)priverioEntities[0];
            LOG.Debug("convert {0} (line {1}, messageId {2}) to Dalteren PRIVERIO Entity", iventoryAdjustmentEntity.Number, iventoryAdjustmentEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            InventoryAdjustment qbEntity = null; ;
            // Stays null when a new transaction is built. It becomes ImportType.UPDATE only when a
            // found transaction is reused, and it is handed to the BuilderContext.
            String importType = null;

            // The lookup runs only when CheckForUpdate yields a non-empty string. Otherwise
            // qbEntity stays null and the create branch below always runs.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, Dalteren.PRIVERIO.EntityType.InventoryAdjustment, iventoryAdjustmentEntity)))
            {
                bool byId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                
                // The strategies are tested in order. TXN_ID searches by Id, BY_REF_NO searches by
                // Number, and any other strategy falls back to the transaction date plus the
                // customer.
                String strNode = byId ? FindTxnById("InventoryAdjustmentQueryRq", iventoryAdjustmentEntity.Id) : byRefNumber ? FindTxnByRefNo("InventoryAdjustmentQueryRq", iventoryAdjustmentEntity.Number) : FindTxnByDateAndEntity("InventoryAdjustmentQueryRq", iventoryAdjustmentEntity.TxnDate, importSetting.DateFormat, iventoryAdjustmentEntity.Customer);
                
                var xmlSerializer = new XmlSerializer(typeof(InventoryAdjustment));
   
                var subtreeReader = GetXMLReader(strNode, "InventoryAdjustmentQueryRs", "InventoryAdjustmentRet");

                // A null reader means the reply held no matching record, which leaves qbEntity
                // null so that a new adjustment is created below.
                qbEntity = subtreeReader != null ? (InventoryAdjustment)xmlSerializer.Deserialize(subtreeReader.ReadSubtree()) : null;

                // check duplication alert
                if (CheckAndAlertDuplicate(job.JobContext, qbEntity))
                {
                    LOG.Debug("Skip the whole entity at line '{0}' due to EXCLUDE_DUPLICATES", iventoryAdjustmentEntity.RowNumber);
                    // Throwing here skips the whole group of rows before AddToRequestMap runs, so
                    // no request id is registered for it.
                    throw new ImportService.Helper.DuplicateEntityException();
                }
            }

            // DUPLICATE creates a fresh object even when a match was found. Otherwise a found
            // adjustment is modified in place and keeps its own RefNumber.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || qbEntity == null)
            {
                LOG.Debug("Create new Inventory Adjustment Group member line at {0}", iventoryAdjustmentEntity.RowNumber);
                qbEntity = new InventoryAdjustment();
                qbEntity.RefNumber = iventoryAdjustmentEntity.Number;
            }
            else
            {
                LOG.Debug("{0} Inventory Adjustment Group member line at {1}", UserActionConstants.STR_UPDATE, iventoryAdjustmentEntity.RowNumber);
                importType = ImportType.UPDATE;
            }
            // Runs for both new and reused entities, after the duplicate check, so only groups
            // that go on to conversion are added to the request map.
            qbEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            qbEntity.TxnDate = iventoryAdjustmentEntity.TxnDate;

            // Getup the verification context fo Synch & Dtgen & Validation
            var builderContext = new ImportService.PRIVERIO.BuilderContext(iventoryAdjustmentEntity.Number) { LineNumber = iventoryAdjustmentEntity.RowNumber };
            // The import type must be on the context before CheckOperationSupported and the field
            // builders read it.
            builderContext.ImportType = importType;

            // Verify unsupported operation
            CheckOperationSupported(Dalteren.PRIVERIO.EntityType.InventoryAdjustment, builderContext);

			
            //Customer
            qbEntity.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(iventoryAdjustmentEntity.Customer));
            //Class
            qbEntity.Class = FieldClassBuilder.GetField(job, builderContext.Init(iventoryAdjustmentEntity.Class));
            //Account
            qbEntity.Account = FieldAccountBuilder.GetField(job, builderContext.Init(iventoryAdjustmentEntity.Account, null, "Account", true));
            //Memo
            qbEntity.Memo = iventoryAdjustmentEntity.Memo;
            //Inventory Site
            qbEntity.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(iventoryAdjustmentEntity.InventorySite));
            //Inventory Adjustment Line
            qbEntity.InventoryAdjustmentLine = (importSetting.InsertStrategy == InsertStrategy.APPEND && qbEntity.InventoryAdjustmentLine != null) ? qbEntity.InventoryAdjustmentLine : new List<InventoryAdjustmentLine>();

            //Inventory Adjustment Line
            foreach (InventoryAdjustmentEntity lineItem in priverioEntities)
            {
                // The shared context carries the current row number while its lookups run. The
                // header fields above were resolved before any sub-line number was set.
                builderContext.SubLineNumber = lineItem.RowNumber;
                //Inventory Adjustment Line
                InventoryAdjustmentLine lineInventoryAdjustment = new InventoryAdjustmentLine();
                //Inventory Site Location
                lineInventoryAdjustment.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(lineItem.InventorySiteLocation), iventoryAdjustmentEntity.InventorySite);
                //Item
                lineInventoryAdjustment.Item = FieldItemBuilder.GetField(job, builderContext.Init(lineItem.Item, null, "Item", true));
                //Serial Number
                lineInventoryAdjustment.SerialNumber = lineItem.SerialNumber;
                //Lot Number
                lineInventoryAdjustment.LotNumber = lineItem.LotNumber;
                //New Quantity
                lineInventoryAdjustment.NewQuantity = lineItem.NewQuantity;
                //Quantity Difference
                lineInventoryAdjustment.QuantityDifference = lineItem.QuantityDifference;
                //Add Serial No.
                lineInventoryAdjustment.AddSerialNumber = lineItem.AddSerialNumber;
                //Remove Serial No.
                lineInventoryAdjustment.RemoveSerialNumber = lineItem.RemoveSerialNumber;
                //New Value
                lineInventoryAdjustment.NewValue = lineItem.NewValue;
                //Value Difference
                lineInventoryAdjustment.ValueDifference = lineItem.ValueDifference;
                //Count Adjustment
                lineInventoryAdjustment.CountAdjustment = lineItem.LotCount;
                //Expiration Date for Serial/Lot No.
                lineInventoryAdjustment.ExpirationDateForSerialLotNumber = lineItem.ExpirationDate;
                // Under APPEND with a found adjustment, new lines follow the existing ones. In
                // every other case the list was just replaced with an empty one, so it holds only
                // these rows.
                qbEntity.InventoryAdjustmentLine.Add(lineInventoryAdjustment);
            }

            // Warnings do not stop conversion. They are appended to the first row's Warnings list,
            // which is created here if it was null.
            if (builderContext.Warnings?.Count > 0) (iventoryAdjustmentEntity.Warnings ?? (iventoryAdjustmentEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(builderContext.Warnings);
            // Errors are collected across the header and all lines before this check, so the
            // thrown ImportException reports every problem at once.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                // Logs only the number of errors; their text travels inside the exception.
                LOG.Debug("Errors found for Inventory Adjustment entity at line '{0}' :\r\n{1}", iventoryAdjustmentEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportService.Helper.ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully conversion of Inventory Adjustment entity at line '{0}' ", iventoryAdjustmentEntity.RowNumber);
            // Reached only when the context holds no execution errors.
            return qbEntity;
        }
    }
}
