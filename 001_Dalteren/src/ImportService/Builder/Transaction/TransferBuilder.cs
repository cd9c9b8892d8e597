/*
 * Builds one Transfer request from the first imported row. GetQBEntity searches for an existing
 * transfer by Id or by date and rejects flagged duplicates. It then fills either a new or the
 * matched transfer with bank accounts, class, amount, memo and date through a shared
 * BuilderContext. It throws ImportException if any lookup recorded errors.
 */
namespace ImportService.Builder.Transaction
{
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Serialization;
	using ImportService.Builder.Field;
	using ImportService.PRIVERIO;
	using ImportService.Helper;
	using Dalteren.PRIVERIO;
	using Dalteren.Common;
	using Dalteren.Mapping;

	internal class TransferBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(TransferBuilder));

		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				// job is stopped by user, do not continue
				throw new ImportInterruptedException();
			}
			// Fields come only from this first row; the whole list is passed only to
			// AddToRequestMap.
			TransferEntity transferEntity = (TransferEntity) priverioEntities[0];
			LOG.Debug(
				"( ͡° ͜ʖ ͡°)╭∩╮ ( ͡ಠ ʖ̯ ͡ಠ)  Processing Transfer {0} on row {1}. MessageID: {2}",
				transferEntity.Number,
				transferEntity.RowNumber,
				messageId);
			ImportSetting importSetting = (job.JobContext).ImportSetting;

			Transfer qbTransfer = null;
			string importType = null;

			// The Id search is used only with the TXN_ID strategy and a non-empty Id; otherwise it
			// searches by transaction date, passing null for the last two arguments.
			string res = (importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(transferEntity.Id))
				? FindTxnById(QBEntityType.TRANSFER, transferEntity.Id)
				: FindTxnByDateAndEntity(QBEntityType.TRANSFER, transferEntity.TxnDate, importSetting.DateFormat, null, null);

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(Transfer));
			XmlReader reader = GetXMLReader(res, PRIVERIOEntity.D_I_DALTEREN_ENVELOPE, PRIVERIOEntity.D_I_QUERY_RESPONSE);
			qbTransfer = (reader != null) ? (Transfer)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;
			if (CheckAndAlertDuplicate(job.JobContext, qbTransfer))
			{
				LOG.Debug(
					"  ¯\\_(ツ)_/¯  This record is duplicated and will not be imported. Row: {0}",
					transferEntity.RowNumber);
				throw new DuplicateEntityException();
			}
			// A new transfer is built under NO_INSERT or when nothing matched; any other strategy
			// with a match updates the found transfer.
			if (importSetting.InsertStrategy == InsertStrategy.NO_INSERT || qbTransfer == null)
			{
				LOG.Debug(
					"(ｵಠ‿ʖ‿ಠ)ｵ This record will be imported as a new transaction. Row: {0}",
					transferEntity.RowNumber);
				qbTransfer = new Transfer();
				qbTransfer.RefNumber = transferEntity.Number;
			}
			else
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ This record will update an existing {0} on row {1}.",
					"Transfer",
					transferEntity.RowNumber);
				importType = TYPE_UPDATE;
			}

			qbTransfer.RequestId = AddToRequestMap(job, priverioEntities, messageId);

			// This context is keyed by the row number rather than by the transfer number.
			BuilderContext context = new BuilderContext(transferEntity.RowNumber, false) { LineNumber = transferEntity.RowNumber };
			context.ImportType = importType;

			CheckOperationSupported(EntityType.Transfer, context);

			// Both accounts are resolved as required BANK accounts, while the class below is
			// optional.
			qbTransfer.TransferFromAccount = FieldAccountBuilder.GetField(job, context.Init(transferEntity.TransferFromAccount, null, FieldAccountBuilder.BANK, true));
			qbTransfer.TransferToAccount = FieldAccountBuilder.GetField(job, context.Init(transferEntity.TransferToAccount, null, FieldAccountBuilder.BANK, true));

			qbTransfer.Class = FieldClassBuilder.GetField(job, context.Init(transferEntity.Class, null, "", false));

			// The amount goes through NumberTrim, unlike the memo and date, which are copied as
			// given.
			qbTransfer.Amount = BuilderUtils.NumberTrim(transferEntity.Amount);

			qbTransfer.Memo = transferEntity.Memo;
			qbTransfer.TxnDate = transferEntity.TxnDate;

			// Warnings stay on the row and do not stop the build; only the execution errors below
			// do.
			if (context.Warnings?.Count > 0)
			{
				transferEntity.Warnings = transferEntity.Warnings ?? new List<ErrorMessage>();
				transferEntity.Warnings.AddRange(context.Warnings);
			}
			// Throw exception when there is 1 or more errors
			if (context.ExecutionErrors?.Count > 0)
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ this record failed with Row: {0}, error count: {1}",
					transferEntity.RowNumber,
					context.ExecutionErrors?.Count);
				throw new ImportException(context.ExecutionErrors);
			}

			LOG.Debug(
				"<( ^◡^)> - Ending PRIVERIO line from Import Service for DC: {0}",
				transferEntity.RowNumber);

			return qbTransfer;
		}
	}
}
