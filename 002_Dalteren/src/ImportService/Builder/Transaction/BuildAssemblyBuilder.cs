/*
 * Builds one build-assembly transaction from the first entity of a row group, either new or
 * updating an existing one. When an update check returns a value, an existing transaction is
 * looked up by TxnID under the TXN_ID strategy, and by reference number otherwise. It is then
 * deserialized and checked for duplicates. The insert strategy decides whether that match is
 * updated or a new transaction is created. The item, site and location are then resolved through
 * one shared BuilderContext, and its errors are thrown together after all fields are set.
 */
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using ImportService.Helper;

namespace ImportService.Builder.Transaction {
    class BuildAssemblyBuilder : PRIVERIOBuilder {
        static JobLogger LOG = JobLogger.getLogger(typeof(BuildAssemblyBuilder));

public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities) {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only element 0 is read here. The whole list is still passed to AddToRequestMap
            // below.
            BuildAssemblyEntity buildAssemblyEntity = (BuildAssemblyEntity)priverioEntities[0];

            buildAssemblyEntity.Number = BuilderUtils.TrimActual(buildAssemblyEntity.Number);
            LOG.Debug("Starting ... {0}, {1}, {2}", buildAssemblyEntity.Number, buildAssemblyEntity.RowNumber, messageId);

            ImportSetting importSettings = job.JobContext.ImportSetting;

            BuildAssembly buildAssembly = null;
            string importType = null;

            if (!String.IsNullOrEmpty(CheckForUpdate(job, EntityType.BuildAssembly, buildAssemblyEntity))) {
                bool findByTxnID = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool findByRefNo = importSettings.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;

                // Unlike the bill-payment builder, there is no date-based fallback. Any strategy
                // other than TXN_ID searches by reference number.
                string filter = findByTxnID ? FindTxnById("BuildAssembly" + QBConstants.QBWC_FILTER_ID_PATH, buildAssemblyEntity.Id) : FindTxnByRefNo("BuildAssembly" + QBConstants.QBWC_FILTER_ID_PATH, buildAssemblyEntity.Number);

                var serializer = new XmlSerializer(typeof(BuildAssembly));
                XmlReader reader = GetXMLReader( filter, "BuildAssembly/Result", "BuildAssemblyRet");
                // A null reader means no match, so the code below creates a new transaction.
                buildAssembly = reader != null? ((BuildAssembly)serializer.Deserialize(reader.ReadSubtree())) : null;

                if (PRIVERIOBuilder.CheckAndAlertDuplicate(job.JobContext, buildAssembly)) {
                    LOG.Debug("Duplicated-entity-found row[{0}]", buildAssemblyEntity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // DUPLICATE always creates a new transaction, even when a match exists.
            if (importSettings.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.DUPLICATE || buildAssembly == null) {
                LOG.Debug("Creating-new-txn row[{0}] ...", buildAssemblyEntity.RowNumber);
                buildAssembly = new BuildAssembly();
                buildAssembly.RefNumber = buildAssemblyEntity.Number;
            } else {
                LOG.Debug("Updating-existing-txn[{0}] row[{1}] ...", QBConstants.QBC_ID_TAG, buildAssemblyEntity.RowNumber);
                // importType is recorded only on the update path and is passed into the
                // BuilderContext, so the field builders below run in update mode.
                importType = QBConstants.QBC_ID_TAG;
                // An empty incoming number keeps the existing RefNumber.
                if (!String.IsNullOrEmpty(buildAssemblyEntity.Number)) buildAssembly.RefNumber = buildAssemblyEntity.Number;
            }
            buildAssembly.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            BuilderContext builderContext = new BuilderContext {
                ImportType = importType
            };
            buildAssembly.ItemInventoryAssembly = FieldItemBuilder.GetExistingField(job, builderContext.Init(buildAssemblyEntity.ItemInventoryAssembly, null, QBConstants.QBC_INVENTASSEMBLYITEMADD_SHORTNAME, true));
            buildAssembly.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init( buildAssemblyEntity.InventorySite));
            // The location lookup is given the raw site name from the entity, not the resolved
            // site.
            buildAssembly.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(buildAssemblyEntity.InventorySiteLocation), buildAssemblyEntity.InventorySite);
            buildAssembly.SerialNumber = buildAssemblyEntity.SerialNumber;
            buildAssembly.LotNumber = buildAssemblyEntity.LotNumber;
            buildAssembly.ExpirationDateForSerialLotNumber = buildAssemblyEntity.ExpirationDateForSerialLotNumber;
            buildAssembly.TxnDate = buildAssemblyEntity.TxnDate;
            buildAssembly.Memo = buildAssemblyEntity.Memo;
            // The quantity is trimmed as text and not converted to a number here.
            buildAssembly.QuantityToBuild = BuilderUtils.NumberTrim(buildAssemblyEntity.QuantityToBuild);
            buildAssembly.MarkPendingIfRequired = EnumConverterHelper.BooleanString( buildAssemblyEntity.MarkPendingIfRequired);
            buildAssembly.RemovePending = EnumConverterHelper.BooleanString( buildAssemblyEntity.RemovePending);

            // Warnings are kept on the entity even when the errors below cause a throw.
            if (builderContext.Warnings?.Count > 0) (buildAssemblyEntity.Warnings ?? (buildAssemblyEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            if (builderContext.ExecutionErrors?.Count > 0) {
                LOG.Debug("Errors-found row[{0}] size[{1}]",  buildAssemblyEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Done .. {0} ", buildAssemblyEntity.RowNumber);
            return buildAssembly;
        }
    }
}
