/*
 * Builds one inventory assembly build from the first imported row. It creates a new build, or,
 * when CheckForUpdate asks for it, updates a build found by transaction id or ref number. Field
 * builders record problems in a BuilderContext; its warnings are copied to the row, and any errors
 * are thrown together as one ImportException.
 */
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Builder.Field;
using System.Data.SqlTypes;
using System;

namespace ImportService.Builder.Transaction
{
    class BuildAssemblyBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(BuildAssemblyBuilder));

        /// <summary>
        /// Returns the built BuildAssembly, or throws ImportInterruptedException,
        /// DuplicateEntityException or ImportException. Only priverioEntities[0] supplies field
        /// values, but all rows go to AddToRequestMap.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            BuildAssemblyEntity entity = (BuildAssemblyEntity)priverioEntities[0];
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("[{0}], Line[{1}], Start, RequestId[{2}]", entity.Number, entity.RowNumber, messageId);
            ImportSetting setting = job.JobContext.ImportSetting;
            BuildAssembly entry = null;
            string insertType = null;
            // Only when CheckForUpdate returns a non-empty string is an existing build searched
            // for.
            if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.BuildAssembly, entity)))
            {
                bool isTxnId = setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isRefNo = setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // Unlike bill payments, there is no date-based search: every strategy other than
                // TXN_ID searches by ref number.
                string query = isTxnId ? FindTxnById(Constants.QB_BUILD_ASSEMBLY + Constants.ITEM_BUILD_ASSEMBLY,
                    entity.Id)
                    : FindTxnByRefNo(Constants.QB_BUILD_ASSEMBLY + Constants.ITEM_BUILD_ASSEMBLY,
                        entity.Number);

                XmlSerializer serializer = new XmlSerializer(typeof(BuildAssembly));
                XmlReader reader = GetXMLReader(query, Constants.ITEM_BUILD_ASSEMBLY_RS, Constants.ITEM_BUILD_ASSEMBLY_RET);
                // A null reader means nothing was found, so entry stays null and the insert path
                // follows.
                entry = (reader == null) ? null : (BuildAssembly)serializer.Deserialize(reader.ReadSubtree());
                if (CheckAndAlertDuplicate(job.JobContext, entry))
                {
                    LOG.Debug("Line[{0}], Skip because of duplicate entry in QB", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // In update mode the found build is kept. RefNumber is replaced only when the row
            // supplies one, so a blank number keeps the existing one.
            if (InsertStrategy.INSERT_ALWAYS == job.JobContext.ImportSetting.InsertStrategy || entry == null)
            {
                LOG.Debug("Line[{0}], Insert new entity always or can not find an existing entity in QB", entity.RowNumber);
                entry = new BuildAssembly();
                entry.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("Line[{0}], [{1}]",
                    Constants.UPDATE, entity.RowNumber);
                insertType = Constants.UPDATE;
                if (!string.IsNullOrEmpty(entity.Number))
                    entry.RefNumber = entity.Number;
            }
            entry.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);

            // The context is created without a key after the lookup. Its ImportType stays null for
            // inserts and is UPDATE for updates.
            var ctx = new BuilderContext();
            ctx.ImportType = insertType;

            // The assembly item is required. It is resolved through GetExistingField, unlike the
            // optional site and location.
            entry.ItemInventoryAssembly = FieldItemBuilder.GetExistingField(job, ctx.Init(entity.ItemInventoryAssembly, null, Constants.ITEM_INVENTORY_ASSEMBLY_F, required: true));
            entry.InventorySite = FieldInventorySiteBuilder.GetField(job, ctx.Init(entity.InventorySite, required: false));
            // The location is resolved with the row's raw site value as well.
            entry.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, ctx.Init(entity.InventorySiteLocation, required: false), entity.InventorySite);
            entry.SerialNumber = entity.SerialNumber;
            entry.LotNumber = entity.LotNumber;
            entry.ExpirationDateForSerialLotNumber = entity.ExpirationDateForSerialLotNumber;
            entry.TxnDate = entity.TxnDate;
            entry.Memo = entity.Memo;
            entry.QuantityToBuild = BuilderUtils.NumberTrim(entity.QuantityToBuild);
            entry.MarkPendingIfRequired = EnumConverterHelper.BooleanString(entity.MarkPendingIfRequired);
            entry.RemovePending = EnumConverterHelper.BooleanString(entity.RemovePending);
            // Warnings are copied to the row before the error check, so they are kept even when
            // the build fails.
            if (ctx.Warnings?.Count > 0)
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(ctx.Warnings);
            if (ctx.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Line[{0}], Caught Exceptions during building Entity. TotalErrorCount[{1}]", entity.RowNumber, ctx.ExecutionErrors?.Count);
                throw new ImportException(ctx.ExecutionErrors);
            }
            LOG.Debug("Line[{0}], Finish building Entity.", entity.RowNumber);            
            return entry;
        }
    }
}
