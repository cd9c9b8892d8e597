/*
 * Builds a transfer from the first TransferEntity in the group. An existing transfer is always
 * searched for: by id when the TXN_ID strategy is set and the row has an id, otherwise by
 * transaction date. A found transfer is checked for duplicates and then updated, unless the
 * DUPLICATE strategy is set or nothing was found, in which case a new transfer is created. The
 * from-account, to-account, class, amount, memo and date are filled through one shared
 * BuilderContext; warnings are copied back to the row and errors are thrown as one
 * ImportException.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Newtonsoft.Json;
using System;
using Dalteren.Common;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

using PRIVERIOEnume = Dalteren.PRIVERIO;
using Common = Dalteren.Common;
using Mapping = Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    class TransferBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(TransferBuilder));

        public static PRIVERIOEnume.QBEntity GetQBEntity(ImportJob job, string messageId, List<Mapping.PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Only the first entity feeds the transfer. The whole list is passed only to
            // AddToRequestMap.
            Mapping.TransferEntity txn = (Mapping.TransferEntity)priverioEntities[0];
            LOG.Debug("VehicleMilege Builder, Number {0},  Row {1},  Message {2}", txn.Number, txn.RowNumber, messageId);

            var setting = job.JobContext.ImportSetting;
            // A blank Id falls back to the date search even under TXN_ID. The null entity argument
            // means the date search is not narrowed by any name.
            var txns = setting.FindTxnStrategy == PRIVERIOEnume.FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(txn.Id)
                ? FindTxnById("TransferQueryRq", txn.Id)
                : FindTxnByDateAndEntity("TransferQueryRq", txn.TxnDate, setting.DateFormat, null);

            XmlSerializer parser = new XmlSerializer(typeof(PRIVERIOEnume.Transfer));
            var reader = GetXMLReader(txns, "TransferQueryRs", "TransferRet");
            // A null reader means no existing transfer was found, which leaves priverio null and forces
            // the insert branch below.
            PRIVERIOEnume.Transfer priverio = reader == null ? null : (PRIVERIOEnume.Transfer)parser.Deserialize(reader.ReadSubtree());
           
            // Duplicates are rejected before the insert or update choice, whatever the insert
            // strategy.
            if (CheckAndAlertDuplicate(job.JobContext, priverio))
            {
                LOG.Debug("Entity is duplicated, no insert or update {0}", txn.RowNumber);
                throw new DuplicateEntityException();
            }

            //insert
            string importType = null;
            // DUPLICATE always creates a new transfer, even when a match was found. importType
            // then stays null and the row counts as an insert.
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.DUPLICATE || priverio == null)
            {
                LOG.Debug("To insert VehicleMilege {0}", txn.RowNumber);
                priverio = new PRIVERIOEnume.Transfer();
                priverio.RefNumber = txn.Number;
            }
            else //update
            {
                LOG.Debug("To update VehicleMilege {0}", txn.RowNumber);
                importType = Constants.TypeUpdate;
            }

            // The RequestId links the built transfer to its entry in job.RequestMap.
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            //validate and build priverio
            BuilderContext context = new BuilderContext(txn.RowNumber) { LineNumber = txn.RowNumber };
            // The import type is set on the context before CheckOperationSupported, which receives
            // that context.
            context.ImportType = importType;
            CheckOperationSupported(PRIVERIOEnume.EntityType.Transfer, context);

            // Both accounts are looked up with the required flag set, while the class is looked up
            // with it cleared.
            priverio.TransferFromAccount = FieldAccountBuilder.GetField(job, context.Init(txn.TransferFromAccount, null, null, true));
            priverio.TransferToAccount = FieldAccountBuilder.GetField(job, context.Init(txn.TransferToAccount, null, null, true));
            priverio.Class = FieldClassBuilder.GetField(job, context.Init(txn.Class, null, "", false));
            priverio.Amount = BuilderUtils.NumberTrim(txn.Amount);
            priverio.Memo = txn.Memo;
            priverio.TxnDate = txn.TxnDate;

            //if there is any warning, append it to the import entity
            if (context.Warnings?.Count > 0)
            {
                (txn.Warnings ??= new List<Mapping.ErrorMessage>()).AddRange(context.Warnings);
            }

            //validation error in builder, throw exception
            if (context.ExecutionErrors?.Count > 0)
            {
                // Warnings are copied onto the row before this throw, so they survive a failed
                // build.
                LOG.Debug("Has {1} errors in the Bill Builder {0}", txn.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Bill Builder success {0}", txn.RowNumber);
            return priverio;
        }
    }
}
