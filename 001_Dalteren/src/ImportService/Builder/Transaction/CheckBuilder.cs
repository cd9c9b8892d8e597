/*
 * Turns one group of imported rows into a cheque request object. The first row supplies the header
 * fields, and every row in the list is passed to the expense-line builders. If CheckForUpdate
 * reports an update, an existing cheque is looked up using the configured find strategy and
 * deserialized from the query response; otherwise a new one is created. Field builders share one
 * BuilderContext, which gathers warnings and errors as each field is resolved. Warnings are copied
 * onto the first row, and any errors are thrown together only after all fields have been
 * attempted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Serialization;
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Builder.Transaction
{
	/// <summary>
	/// Builds a cheque from the rows in priverioEntities; the first row carries the header fields and
	/// all rows feed the expense lines.
	/// </summary>
	internal class CheckBuilder : PRIVERIOBuilder
	{
		/// <summary>
		/// One static logger serves every call; log lines are told apart by the row number and
		/// messageId passed in.
		/// </summary>
		private static JobLogger LOG = JobLogger.getLogger(typeof(CheckBuilder));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
		{
			// The stop flag is checked before any work, so an interrupted job never queries,
			// registers or builds anything for this group.
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			// An empty list throws here on the index, and a first row of another entity type fails
			// the cast; only this row's header values are read below.
			Dalteren.Mapping.CheckEntity checkEntity = (Dalteren.Mapping.CheckEntity)priverioEntities[0];
			// The trimmed Number is written back onto the entity, so the log, the ref-number
			// lookup, RefNumber and the context all see the trimmed value.
			checkEntity.Number = BuilderUtils.TrimActual(checkEntity.Number);
			LOG.Debug(PRIVERIOLogMessages.BUILDING, checkEntity.Number, checkEntity.RowNumber, messageId);
			ImportSetting importSetting = job.JobContext.ImportSetting;
			Check check = null;
			string strImportType = null;
			// The lookup runs only when CheckForUpdate returns a non-empty string; otherwise check
			// stays null and falls through to a plain insert.
			if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.Check, checkEntity)))
			{
				bool checkTxnIdStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
				bool checkRefNoStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
				// TXN_ID finds by Id, BY_REF_NO finds by Number, and any other strategy finds by
				// TxnDate (read with the setting's DateFormat) together with Payee.
				string queryResponse = (checkTxnIdStrategy ? PRIVERIOBuilder.FindTxnById(EntityType.Check, checkEntity.Id) : ((!checkRefNoStrategy) ? PRIVERIOBuilder.FindTxnByDateAndEntity(EntityType.Check, checkEntity.TxnDate, importSetting.DateFormat, checkEntity.Payee) : PRIVERIOBuilder.FindTxnByRefNo(EntityType.Check, checkEntity.Number)));
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(Check));
				XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(queryResponse);
				// A null reader means nothing was found, so check stays null and the code below
				// takes the insert branch.
				check = ((xmlReader == null) ? null : ((Check)xmlSerializer.Deserialize(xmlReader.ReadSubtree())));
				// A duplicate aborts before AddToRequestMap, so the rejected rows are never
				// registered under messageId.
				if (CheckAndAlertDuplicate(job.JobContext, check))
				{
					LOG.Debug(PRIVERIOLogMessages.DUPLICATE, checkEntity.RowNumber);
					throw new DuplicateEntityException();
				}
			}
			// REPLACE discards any cheque that was found and starts a fresh object; only a found
			// cheque under another strategy is edited in place and marked UPDATE.
			if (importSetting.InsertStrategy == InsertStrategy.REPLACE || check == null)
			{
				LOG.Debug(PRIVERIOLogMessages.INSERTING, checkEntity.RowNumber);
				check = new Check();
			}
			else
			{
				LOG.Debug(PRIVERIOLogMessages.UPDATING, "Check", checkEntity.RowNumber);
				strImportType = QBOperationType.UPDATE;
			}
			// RefNumber is assigned on both paths, including when Number is empty.
			check.RefNumber = checkEntity.Number;
			check.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
			// The fourth address line is always null; the same FieldAddr instance goes to the
			// cheque and to the context.
			FieldAddr address = new FieldAddr(checkEntity.AddressLine1, checkEntity.AddressLine2, checkEntity.AddressLine3, null, checkEntity.AddressCity, checkEntity.AddressState, checkEntity.AddressCountry, checkEntity.AddressPostalCode);
			check.Address = address;
			BuilderContext pContext = new BuilderContext(checkEntity.Payee, checkEntity.Number, address)
			{
				LineNumber = checkEntity.RowNumber
			};
			// Tax and import-type settings are placed on the context before
			// CheckOperationSupported, which receives that context.
			pContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(checkEntity.IsTaxIncluded);
			pContext.ImportType = strImportType;
			PRIVERIOBuilder.CheckOperationSupported(EntityType.Check, pContext);
			check.Payee = FieldNameEntityBuilder.GetField(job, pContext.InitEntity(checkEntity.Currency), EntityType.None);
			// APPEND keeps the lines already on the found cheque and adds the new ones; on a fresh
			// object the lists start null, so ?? creates them first.
			if (importSetting.InsertStrategy == InsertStrategy.APPEND)
			{
				check.ExpenseAccountLines = check.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
				check.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext));
				check.ExpenseItemLines = check.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
				check.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext));
			}
			else
			{
				check.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext);
				check.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext);
			}
			// Lifted int? addition: 0 + 0 gives 0 and raises an error, but if either list is null
			// the sum is null, null < 1 is false, and no error is added.
			int? lineCount = check.ExpenseAccountLines?.Count + check.ExpenseItemLines?.Count;
			if (lineCount < 1)
			{
				List<string> accountAndItemNames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
				// If the rows name accounts or items but no lines were produced, ERROR475 lists
				// those names one per line; otherwise the generic ERROR466 is used.
				if (accountAndItemNames?.Count > 0)
				{
					string errorMsg = string.Format(ErrorConstants.errors["ERROR475"], string.Join("\n", accountAndItemNames));
					pContext.CreateAndAddError("ERROR475", errorMsg);
				}
				else
				{
					pContext.CreateAndAddError("ERROR466", ErrorConstants.errors["ERROR466"]);
				}
			}
			// The same context is re-initialised for each field, so errors keep accumulating
			// across fields; the bank account is resolved with nullable: true.
			check.Account = FieldAccountBuilder.GetField(job, pContext.Init(checkEntity.BankAccount, null, EntityType.None, nullable: true));
			check.TxnDate = checkEntity.TxnDate;
			check.ExchangeRate = checkEntity.ExchangeRate;
			check.Memo = checkEntity.Memo;
			check.IsToBePrinted = EnumConverterHelper.BooleanString(checkEntity.IsToBePrinted);
			check.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(checkEntity.IsTaxIncluded);
			check.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, pContext.Init(checkEntity.VendorSalesTaxCode));
			// Warnings are attached to the first row before the error check, so they stay with the
			// row even when the build then fails.
			if (pContext.Warnings?.Count > 0)
			{
				(checkEntity.Warnings ?? (checkEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(pContext.Warnings);
			}
			// All errors gathered by every field builder are thrown in one ImportException, so a
			// single pass reports every problem for the group.
			if (pContext.ExecutionErrors?.Count > 0)
			{
				LOG.Debug(PRIVERIOLogMessages.ERROR_BUILDING, checkEntity.RowNumber, pContext.ExecutionErrors?.Count);
				throw new ImportException(pContext.ExecutionErrors);
			}
			LOG.Debug(PRIVERIOLogMessages.BUILT, checkEntity.RowNumber);
			return check;
		}
	}
}
