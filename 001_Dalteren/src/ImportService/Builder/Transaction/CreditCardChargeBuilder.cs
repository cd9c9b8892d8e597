/*
 * Turns one group of imported rows into a credit-card charge request object, using the first row
 * for header fields and all rows for expense lines. When CheckForUpdate returns a non-empty value,
 * it looks up an existing charge by Id, ref number, or date and payee, then deserializes it. A
 * duplicate match aborts the build. A REPLACE strategy, or finding no match, produces a new
 * object; otherwise the found charge is updated. Fields are resolved through one shared
 * BuilderContext, which collects warnings (copied onto the first row) and errors. The errors are
 * thrown together at the end.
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
	/// Builds a credit-card charge from the rows in priverioEntities; the first row holds the header
	/// fields and all rows feed the expense lines.
	/// </summary>
	internal class CreditCardChargeBuilder : PRIVERIOBuilder
	{
		/// <summary>
		/// One static logger serves every call; entries are distinguished by row number and
		/// messageId.
		/// </summary>
		private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardChargeBuilder));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
		{
			// Checking the stop flag first means an interrupted job issues no lookup and registers
			// no request for this group.
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			// The list must be non-empty and its first element a CreditCardChargeEntity, or the
			// index or the cast throws.
			Dalteren.Mapping.CreditCardChargeEntity creditCardChargeEntity = (Dalteren.Mapping.CreditCardChargeEntity)priverioEntities[0];
			// Number is trimmed in place, so the ref-number lookup, RefNumber and the context all
			// use the trimmed value.
			creditCardChargeEntity.Number = BuilderUtils.TrimActual(creditCardChargeEntity.Number);
			LOG.Debug(PRIVERIOLogMessages.BUILDING, creditCardChargeEntity.Number, creditCardChargeEntity.RowNumber, messageId);
			ImportSetting importSetting = job.JobContext.ImportSetting;
			CreditCardCharge creditCardCharge = null;
			string strImportType = null;
			// Without a non-empty CheckForUpdate result no lookup happens and the charge is always
			// inserted new.
			if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.CreditCardCharge, creditCardChargeEntity)))
			{
				bool checkTxnIdStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
				bool checkRefNoStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
				// TXN_ID searches by Id, BY_REF_NO by Number, and every other strategy by TxnDate
				// parsed with DateFormat plus Payee.
				string queryResponse = (checkTxnIdStrategy ? PRIVERIOBuilder.FindTxnById(EntityType.CreditCardCharge, creditCardChargeEntity.Id) : ((!checkRefNoStrategy) ? PRIVERIOBuilder.FindTxnByDateAndEntity(EntityType.CreditCardCharge, creditCardChargeEntity.TxnDate, importSetting.DateFormat, creditCardChargeEntity.Payee) : PRIVERIOBuilder.FindTxnByRefNo(EntityType.CreditCardCharge, creditCardChargeEntity.Number)));
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(CreditCardCharge));
				XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(queryResponse);
				// A null reader leaves creditCardCharge null, which sends the flow to the insert
				// branch below.
				creditCardCharge = ((xmlReader == null) ? null : ((CreditCardCharge)xmlSerializer.Deserialize(xmlReader.ReadSubtree())));
				// Throwing before AddToRequestMap keeps duplicate rows out of the request map for
				// messageId.
				if (CheckAndAlertDuplicate(job.JobContext, creditCardCharge))
				{
					LOG.Debug(PRIVERIOLogMessages.DUPLICATE, creditCardChargeEntity.RowNumber);
					throw new DuplicateEntityException();
				}
			}
			// REPLACE builds a fresh object even when a match was found, so nothing from the found
			// charge is carried over.
			if (importSetting.InsertStrategy == InsertStrategy.REPLACE || creditCardCharge == null)
			{
				LOG.Debug(PRIVERIOLogMessages.INSERTING, creditCardChargeEntity.RowNumber);
				creditCardCharge = new CreditCardCharge();
				creditCardCharge.RefNumber = creditCardChargeEntity.Number;
			}
			else
			{
				// The update log entry is tagged "Check" here, so update logs for this type carry
				// that label.
				LOG.Debug(PRIVERIOLogMessages.UPDATING, "Check", creditCardChargeEntity.RowNumber);
				strImportType = QBOperationType.UPDATE;
				// On update an empty Number leaves the found charge's RefNumber unchanged; a
				// non-empty one overwrites it.
				if (!string.IsNullOrEmpty(creditCardChargeEntity.Number))
				{
					creditCardCharge.RefNumber = creditCardChargeEntity.Number;
				}
			}
			creditCardCharge.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
			// This context is created from Number alone, without payee or address; the payee is
			// supplied later through Init.
			BuilderContext pContext = new BuilderContext(creditCardChargeEntity.Number)
			{
				LineNumber = creditCardChargeEntity.RowNumber
			};
			// Tax mode and ImportType must be on the context before CheckOperationSupported, which
			// receives it.
			pContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(creditCardChargeEntity.IsTaxIncluded);
			pContext.ImportType = strImportType;
			PRIVERIOBuilder.CheckOperationSupported(EntityType.CreditCardCharge, pContext);
			// Init then InitEntity prepare the context with the payee and currency before the
			// payee field is resolved.
			creditCardCharge.Payee = FieldNameEntityBuilder.GetField(job, pContext.Init(creditCardChargeEntity.Payee).InitEntity(creditCardChargeEntity.Currency), EntityType.None);
			// With APPEND the found charge's existing lines are kept and new ones added; null
			// lists on a fresh object are created by ?? first.
			if (importSetting.InsertStrategy == InsertStrategy.APPEND)
			{
				creditCardCharge.ExpenseAccountLines = creditCardCharge.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
				creditCardCharge.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext));
				creditCardCharge.ExpenseItemLines = creditCardCharge.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
				creditCardCharge.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext));
			}
			else
			{
				creditCardCharge.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext);
				creditCardCharge.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext);
			}
			// The sum is int?, so a null list makes lineCount null and null < 1 is false; for
			// example 0 + 0 triggers an error but null + 0 does not.
			int? lineCount = creditCardCharge.ExpenseAccountLines?.Count + creditCardCharge.ExpenseItemLines?.Count;
			if (lineCount < 1)
			{
				List<string> accountAndItemNames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
				// Named accounts or items that produced no lines give ERROR475 with the names
				// joined by newlines; otherwise ERROR466.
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
			creditCardCharge.TxnDate = creditCardChargeEntity.TxnDate;
			// Re-initialising the shared context per field lets errors pile up; the card account
			// is resolved with nullable: true.
			creditCardCharge.Account = FieldAccountBuilder.GetField(job, pContext.Init(creditCardChargeEntity.CreditCardAccount, null, EntityType.None, nullable: true));
			creditCardCharge.ExchangeRate = creditCardChargeEntity.ExchangeRate;
			creditCardCharge.Memo = creditCardChargeEntity.Memo;
			creditCardCharge.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(creditCardChargeEntity.IsTaxIncluded);
			creditCardCharge.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, pContext.Init(creditCardChargeEntity.VendorSalesTaxCode));
			// Warnings are copied to the first row before errors are checked, so they are kept
			// whether or not the build then throws.
			if (pContext.Warnings?.Count > 0)
			{
				(creditCardChargeEntity.Warnings ?? (creditCardChargeEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(pContext.Warnings);
			}
			// All errors from every field builder are raised in one ImportException after all
			// fields have been attempted.
			if (pContext.ExecutionErrors?.Count > 0)
			{
				LOG.Debug(PRIVERIOLogMessages.ERROR_BUILDING, creditCardChargeEntity.RowNumber, pContext.ExecutionErrors?.Count);
				throw new ImportException(pContext.ExecutionErrors);
			}
			LOG.Debug(PRIVERIOLogMessages.BUILT, creditCardChargeEntity.RowNumber);
			return creditCardCharge;
		}
	}
}
