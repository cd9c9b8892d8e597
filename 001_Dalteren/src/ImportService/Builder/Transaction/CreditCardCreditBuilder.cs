/*
 * Turns one group of imported rows into a credit-card credit request object, using the first row
 * for header fields and every row for expense lines. When CheckForUpdate gives a non-empty result,
 * it finds an existing credit by Id, ref number, or date and payee, then deserializes it. A
 * duplicate aborts the build. REPLACE or no match produces a new object; otherwise the found
 * credit is updated. One BuilderContext collects warnings, which are copied onto the first row,
 * and errors, which are thrown together at the end. Unlike the charge builder, it neither trims
 * Number nor logs the build start, insert, errors or completion.
 */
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
	/// Builds a credit-card credit from the rows in priverioEntities; the first row holds the header
	/// fields and all rows feed the expense lines.
	/// </summary>
	internal class CreditCardCreditBuilder : PRIVERIOBuilder
	{
		/// <summary>
		/// Static logger shared by every call; here it is used only for the duplicate and update
		/// entries.
		/// </summary>
		private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardCreditBuilder));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities)
		{
			// The stop flag is checked first, so an interrupted job does no lookup or registration
			// for this group.
			if (job.IsStopped)
			{
				throw new ImportInterruptedException();
			}
			// The first element must exist and be a CreditCardCreditEntity, or the index or the
			// cast throws; Number is used as given, untrimmed.
			Dalteren.Mapping.CreditCardCreditEntity creditCardCreditEntity = (Dalteren.Mapping.CreditCardCreditEntity)priverioEntities[0];
			ImportSetting importSetting = job.JobContext.ImportSetting;
			CreditCardCredit creditCardCredit = null;
			string strImportType = null;
			// No lookup runs unless CheckForUpdate returns a non-empty string, in which case the
			// credit is always inserted new.
			if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.CreditCardCredit, creditCardCreditEntity)))
			{
				bool checkTxnIdStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
				bool checkRefNoStrategy = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
				// TXN_ID searches by Id, BY_REF_NO by the untrimmed Number, and any other strategy
				// by TxnDate (with DateFormat) and Payee.
				string queryResponse = (checkTxnIdStrategy ? PRIVERIOBuilder.FindTxnById(EntityType.CreditCardCredit, creditCardCreditEntity.Id) : ((!checkRefNoStrategy) ? PRIVERIOBuilder.FindTxnByDateAndEntity(EntityType.CreditCardCredit, creditCardCreditEntity.TxnDate, importSetting.DateFormat, creditCardCreditEntity.Payee) : PRIVERIOBuilder.FindTxnByRefNo(EntityType.CreditCardCredit, creditCardCreditEntity.Number)));
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(CreditCardCredit));
				XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(queryResponse);
				// A null reader means no match; creditCardCredit stays null and the insert branch
				// is taken.
				creditCardCredit = ((xmlReader == null) ? null : ((CreditCardCredit)xmlSerializer.Deserialize(xmlReader.ReadSubtree())));
				// The duplicate check precedes AddToRequestMap, so a rejected group is never
				// entered in the request map.
				if (CheckAndAlertDuplicate(job.JobContext, creditCardCredit))
				{
					LOG.Debug(PRIVERIOLogMessages.DUPLICATE, creditCardCreditEntity.RowNumber);
					throw new DuplicateEntityException();
				}
			}
			// REPLACE always creates a fresh object, even when a match was found; only a match
			// under another strategy is updated in place.
			if (importSetting.InsertStrategy == InsertStrategy.REPLACE || creditCardCredit == null)
			{
				creditCardCredit = new CreditCardCredit();
				creditCardCredit.RefNumber = creditCardCreditEntity.Number;
			}
			else
			{
				// The update log entry carries the label "Check" for this type too.
				LOG.Debug(PRIVERIOLogMessages.UPDATING, "Check", creditCardCreditEntity.RowNumber);
				strImportType = QBOperationType.UPDATE;
				// On update a null or empty Number keeps the found credit's RefNumber rather than
				// clearing it.
				if (!string.IsNullOrEmpty(creditCardCreditEntity.Number))
				{
					creditCardCredit.RefNumber = creditCardCreditEntity.Number;
				}
			}
			creditCardCredit.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
			// The context starts from Number only; the payee is set later through Init when the
			// payee field is resolved.
			BuilderContext pContext = new BuilderContext(creditCardCreditEntity.Number)
			{
				LineNumber = creditCardCreditEntity.RowNumber
			};
			// Tax mode and ImportType are set before CheckOperationSupported so it sees both on
			// the context.
			pContext.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(creditCardCreditEntity.IsTaxIncluded);
			pContext.ImportType = strImportType;
			PRIVERIOBuilder.CheckOperationSupported(EntityType.CreditCardCredit, pContext);
			creditCardCredit.Payee = FieldNameEntityBuilder.GetField(job, pContext.Init(creditCardCreditEntity.Payee).InitEntity(creditCardCreditEntity.Currency), EntityType.None);
			// APPEND adds the new lines to those already on the found credit; on a fresh object ??
			// first replaces the null lists.
			if (importSetting.InsertStrategy == InsertStrategy.APPEND)
			{
				creditCardCredit.ExpenseAccountLines = creditCardCredit.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
				creditCardCredit.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext));
				creditCardCredit.ExpenseItemLines = creditCardCredit.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
				creditCardCredit.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext));
			}
			else
			{
				creditCardCredit.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, pContext);
				creditCardCredit.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, pContext);
			}
			// Lifted int? addition: if either list is null the sum is null and null < 1 is false,
			// so only two non-null lists totalling 0 add an error.
			int? lineCount = creditCardCredit.ExpenseAccountLines?.Count + creditCardCredit.ExpenseItemLines?.Count;
			if (lineCount < 1)
			{
				List<string> accountAndItemNames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
				// When the rows name accounts or items that produced no lines, ERROR475 lists them
				// one per line; otherwise ERROR466 is added.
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
			creditCardCredit.TxnDate = creditCardCreditEntity.TxnDate;
			// The shared context is re-initialised for each field, so errors build up; the card
			// account is resolved with nullable: true.
			creditCardCredit.Account = FieldAccountBuilder.GetField(job, pContext.Init(creditCardCreditEntity.CreditCardAccount, null, EntityType.None, nullable: true));
			creditCardCredit.ExchangeRate = creditCardCreditEntity.ExchangeRate;
			creditCardCredit.Memo = creditCardCreditEntity.Memo;
			creditCardCredit.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(creditCardCreditEntity.IsTaxIncluded);
			creditCardCredit.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, pContext.Init(creditCardCreditEntity.VendorSalesTaxCode));
			// Warnings are copied to the first row before the error check, so they survive even
			// when the build then throws.
			if (pContext.Warnings?.Count > 0)
			{
				(creditCardCreditEntity.Warnings ?? (creditCardCreditEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(pContext.Warnings);
			}
			// All errors collected across the field builders are thrown at once, after every field
			// has been tried.
			if (pContext.ExecutionErrors?.Count > 0)
			{
				throw new ImportException(pContext.ExecutionErrors);
			}
			return creditCardCredit;
		}
	}
}
