/*
 * Converts a group of inventory-transfer rows into one InventoryTransfer request object. The first
 * row gives the header, and every row gives one transfer line. If CheckForUpdate returns a
 * non-empty value, an existing transfer is looked up by id, reference number or date and
 * deserialized from the XML reply; it is reused unless the insert strategy is DUPLICATE. The From
 * and To sites are resolved as required fields, and each line's locations are resolved against the
 * matching header site. Warnings in the shared BuilderContext are copied onto the first row, and
 * any execution error aborts with an ImportException.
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
    class InventoryTransferBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(InventoryTransferBuilder));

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
            // The header is read from the first row. An empty list or a row of another type throws
            // before anything is logged.
            InventoryTransferEntity inventoryTransferEntity = (InventoryTransferEntity)priverioEntities[0];
            LOG.Debug("convert {0} (line {1}, messageId {2}) to Dalteren PRIVERIO Entity", inventoryTransferEntity.Number, inventoryTransferEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            InventoryTransfer qbEntity = null; ;
            // Left null for a new transfer and set to UPDATE only when a found one is reused.
            String importType = null;

            // Without a non-empty result from CheckForUpdate no lookup happens, so qbEntity stays
            // null and a new transfer is built.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, Dalteren.PRIVERIO.EntityType.TransferInventory, inventoryTransferEntity)))
            {
                bool byId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // A transfer names no customer or vendor, so the date lookup passes no entity, as
                // TransferBuilder does.
                String strNode = byId ? FindTxnById("TransferInventoryQueryRq", inventoryTransferEntity.Id) : byRefNumber ? FindTxnByRefNo("TransferInventoryQueryRq", inventoryTransferEntity.Number) : FindTxnByDateAndEntity("TransferInventoryQueryRq", inventoryTransferEntity.TxnDate, importSetting.DateFormat, null);
                
                var xmlSerializer = new XmlSerializer(typeof(InventoryTransfer));
   
                var subtreeReader = GetXMLReader(strNode, "TransferInventoryQueryRs", "TransferInventoryRet");

                // A null reader leaves qbEntity null, which forces the create branch below.
                qbEntity = subtreeReader != null ? (InventoryTransfer)xmlSerializer.Deserialize(subtreeReader.ReadSubtree()) : null;

                // check duplication alert
                if (CheckAndAlertDuplicate(job.JobContext, qbEntity))
                {
                    LOG.Debug("Skip the whole entity at line '{0}' due to EXCLUDE_DUPLICATES", inventoryTransferEntity.RowNumber);
                    // The whole group is skipped before any request id is assigned.
                    throw new ImportService.Helper.DuplicateEntityException();
                }
            }

            // DUPLICATE always builds a new object. Otherwise a found transfer keeps its own
            // RefNumber and is modified.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || qbEntity == null)
            {
                LOG.Debug("Create new Inventory Transfer Group member line at {0}", inventoryTransferEntity.RowNumber);
                qbEntity = new InventoryTransfer();
                qbEntity.RefNumber = inventoryTransferEntity.Number;
            }
            else
            {
                LOG.Debug("{0} Inventory Transfer Group member line at {1}", UserActionConstants.STR_UPDATE, inventoryTransferEntity.RowNumber);
                importType = ImportType.UPDATE;
            }
            // Registered for both new and reused transfers, once the duplicate check has passed.
            qbEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

			// Getup the verification context fo Synch & Dtgen & Validation
            var builderContext = new ImportService.PRIVERIO.BuilderContext(inventoryTransferEntity.Number) { LineNumber = inventoryTransferEntity.RowNumber };
            // Set before CheckOperationSupported and the field builders read the context.
            builderContext.ImportType = importType;

            // Verify unsupported operation
            CheckOperationSupported(Dalteren.PRIVERIO.EntityType.TransferInventory, builderContext);

			
            //Transfer Date
            qbEntity.TxnDate = inventoryTransferEntity.TxnDate;
            //From Site
            qbEntity.FromInventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventoryTransferEntity.FromInventorySite, null, "FromSite", true));
            //To Site
            qbEntity.ToInventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(inventoryTransferEntity.ToInventorySite, null, "ToSite", true));
            //Memo
            qbEntity.Memo = inventoryTransferEntity.Memo;
            //Inventory Transfer Line
            qbEntity.InventoryTransferLine = (importSetting.InsertStrategy == InsertStrategy.APPEND && qbEntity.InventoryTransferLine != null) ? qbEntity.InventoryTransferLine : new List<InventoryTransferLine>();

            //Inventory Transfer Line
            foreach (InventoryTransferEntity lineItem in priverioEntities)
            {
                //Inventory Transfer Line
                InventoryTransferLine lineInventoryTransfer = new InventoryTransferLine();
                //From Location
                lineInventoryTransfer.FromInventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(lineItem.FromInventorySiteLocation), inventoryTransferEntity.FromInventorySite);
                //To Location
                lineInventoryTransfer.ToInventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(lineItem.ToInventorySiteLocation), inventoryTransferEntity.ToInventorySite);
                //Item
                lineInventoryTransfer.Item = FieldItemBuilder.GetField(job, builderContext.Init(lineItem.Item));
                //Serial Number
                lineInventoryTransfer.SerialNumber = lineItem.SerialNumber;
                //Lot Number
                if (String.IsNullOrEmpty(lineInventoryTransfer.SerialNumber)) lineInventoryTransfer.LotNumber = lineItem.LotNumber;
                //Quantity Transferred
                lineInventoryTransfer.QuantityTransferred = lineItem.QuantityTransferred;
                // Every row, the first included, adds one line. Both locations are resolved
                // against the header's From and To sites, not against per-row sites. LotNumber is
                // filled only when the row has no serial number, so a row carrying both sends only
                // the serial. Under APPEND with a found transfer, these lines follow the existing
                // ones.
                qbEntity.InventoryTransferLine.Add(lineInventoryTransfer);
            }

            // Non-blocking warnings go onto the first row's list, which is created if it was null.
            if (builderContext.Warnings?.Count > 0) (inventoryTransferEntity.Warnings ?? (inventoryTransferEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(builderContext.Warnings);
            // Any error from the header or from any line throws here, so nothing is returned for a
            // partly valid group.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                // Logs the error count only.
                LOG.Debug("Errors found for Inventory Transfer entity at line '{0}' :\r\n{1}", inventoryTransferEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportService.Helper.ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully conversion of Inventory Transfer entity at line '{0}' ", inventoryTransferEntity.RowNumber);
            // Reached only when no execution errors were collected.
            return qbEntity;
        }
    }
}
