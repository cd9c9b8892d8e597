/*
 * Builds one vendor credit request from a group of imported rows. GetQBEntity reads header values
 * from the first row and may find an existing credit by Id, ref number, or date and vendor. It
 * then builds or replaces expense account and item lines from all rows through one BuilderContext.
 * Missing lines and failed lookups become execution errors that end the call with an
 * ImportException, while warnings are copied onto the first row.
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

	internal class VendorCreditBuilder : PRIVERIOBuilder
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(VendorCreditBuilder));

		public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
		{
			if (job.IsStopped)
			{
				// job is stopped by user, do not continue
				throw new ImportInterruptedException();
			}
			VendorCreditEntity vendorCreditEntity = (VendorCreditEntity) priverioEntities[0];
			// The trimmed number is written back so the lookup, the logs and RefNumber share it.
			vendorCreditEntity.Number = BuilderUtils.TrimActual(vendorCreditEntity.Number);
			LOG.Debug(
				"( ͡° ͜ʖ ͡°)╭∩╮ ( ͡ಠ ʖ̯ ͡ಠ)  Processing VendorCredit {0} on row {1}. MessageID: {2}",
				vendorCreditEntity.Number,
				vendorCreditEntity.RowNumber,
				messageId);
			ImportSetting importSetting = (job.JobContext).ImportSetting;

			VendorCredit qbVendorCredit = null;
			string importType = null;

			// The lookup runs only when CheckForUpdate returns a non-empty string; otherwise
			// qbVendorCredit stays null and a new credit is always built.
			if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.VendorCredit, vendorCreditEntity)))
			{
				bool hasValueID = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
				bool byRefNo = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
				// TXN_ID searches by Id and BY_REF_NO by number; any other strategy searches by
				// transaction date and the row's vendor value.
				string res = hasValueID ? FindTxnById(QBEntityType.VENDOR_CREDIT, vendorCreditEntity.Id)
					: byRefNo ? FindTxnByRefNo(QBEntityType.VENDOR_CREDIT, vendorCreditEntity.Number)
					: FindTxnByDateAndEntity(
						QBEntityType.VENDOR_CREDIT,
						vendorCreditEntity.TxnDate,
						importSetting.DateFormat,
						vendorCreditEntity.Vendor, null);

				XmlSerializer xmlSerializer = new XmlSerializer(typeof(VendorCredit));
				XmlReader reader = GetXMLReader(res, PRIVERIOEntity.D_I_DALTEREN_ENVELOPE, PRIVERIOEntity.D_I_QUERY_RESPONSE);
				qbVendorCredit = (reader != null) ? (VendorCredit)xmlSerializer.Deserialize(reader.ReadSubtree()) : null;
				if (CheckAndAlertDuplicate(job.JobContext, qbVendorCredit))
				{
					LOG.Debug(
						"  ¯\\_(ツ)_/¯  This record is duplicated and will not be imported. Row: {0}",
						vendorCreditEntity.RowNumber);
					throw new DuplicateEntityException();
				}
			}
			// A new credit is built under NO_INSERT or when nothing matched; a match under any
			// other strategy is updated.
			if (importSetting.InsertStrategy == InsertStrategy.NO_INSERT || qbVendorCredit == null)
			{
				LOG.Debug(
					"(ｵಠ‿ʖ‿ಠ)ｵ This record will be imported as a new transaction. Row: {0}",
					vendorCreditEntity.RowNumber);
				qbVendorCredit = new VendorCredit();
				qbVendorCredit.RefNumber = vendorCreditEntity.Number;
			}
			else
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ This record will update an existing {0} on row {1}.",
					"VendorCredit",
					vendorCreditEntity.RowNumber);
				importType = TYPE_UPDATE;
			}

			qbVendorCredit.RequestId = AddToRequestMap(job, priverioEntities, messageId);

			BuilderContext context = new BuilderContext(vendorCreditEntity.Number, false) { LineNumber = vendorCreditEntity.RowNumber };
			// The tax setting goes on the context before the line builders run, since they receive
			// this same context.
			context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(vendorCreditEntity.IsTaxIncluded);
			context.ImportType = importType;

			CheckOperationSupported(EntityType.VendorCredit, context);

			// The vendor is required, and its lookup also receives the row's currency, email and
			// phone.
			qbVendorCredit.Vendor = FieldVendorBuilder.GetField(job, context.Init(vendorCreditEntity.Vendor, null, "", false).InitEntity(vendorCreditEntity.Currency, null, vendorCreditEntity.Email, vendorCreditEntity.Phone, FieldVendorBuilder.VENDOR, true));
			// APPEND keeps the matched credit's lines and adds the new ones; otherwise both line
			// lists are rebuilt from all rows and any item group lines are dropped.
			if (importSetting.InsertStrategy == InsertStrategy.APPEND)
			{
				qbVendorCredit.ExpenseAccountLines = qbVendorCredit.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
				qbVendorCredit.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context));
				qbVendorCredit.ExpenseItemLines = qbVendorCredit.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
				qbVendorCredit.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context));
			}
			else
			{
				qbVendorCredit.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context);
				qbVendorCredit.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context);
				qbVendorCredit.ExpenseItemGroupLines = null;
			}
			// If either list is null, the lifted sum is null and the comparison is false, so this
			// fires only when both lists exist and both are empty. Error 1663 lists the account
			// and item names found in the rows, joined by commas; 1662 is used when none are
			// found.
			if (qbVendorCredit.ExpenseAccountLines?.Count + qbVendorCredit.ExpenseItemLines?.Count < 1)
			{
				List<string> accountAndItemNames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
				if (accountAndItemNames?.Count > 0)
				{
					String msg = string.Format(ErrorConstants.errors["1663"], 
										string.Join(",", accountAndItemNames));
					context.CreateAndAddError("1663", msg);
				}
				else
				{
					context.CreateAndAddError("1662", ErrorConstants.errors["1662"]);
				}
			}
			qbVendorCredit.APAccount = FieldAccountBuilder.GetField(job, context.Init(vendorCreditEntity.APAccount, null, "", false));
			qbVendorCredit.TxnDate = vendorCreditEntity.TxnDate;
			// Credit amount, exchange rate and open amount are copied as given, without trimming.
			qbVendorCredit.CreditAmount = vendorCreditEntity.CreditAmount;
			qbVendorCredit.ExchangeRate = vendorCreditEntity.ExchangeRate;
			qbVendorCredit.OpenAmount = vendorCreditEntity.OpenAmount;
			qbVendorCredit.Memo = vendorCreditEntity.Memo;
			qbVendorCredit.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(vendorCreditEntity.IsTaxIncluded);
			qbVendorCredit.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(vendorCreditEntity.VendorSalesTaxCode, null, "", false));

			// Throw exception when there is 1 or more errors
			if (context.Warnings?.Count > 0)
			{
				vendorCreditEntity.Warnings = vendorCreditEntity.Warnings ?? new List<ErrorMessage>();
				vendorCreditEntity.Warnings.AddRange(context.Warnings);
			}
			// Every error gathered from the vendor, lines, accounts and tax code is thrown at
			// once.
			if (context.ExecutionErrors?.Count > 0)
			{
				LOG.Debug(
					"(ﾉಥ益ಥ)ﾉ this record failed with Row: {0}, error count: {1}",
					vendorCreditEntity.RowNumber,
					context.ExecutionErrors?.Count);
				throw new ImportException(context.ExecutionErrors);
			}

			LOG.Debug(
				"<( ^◡^)> - Ending PRIVERIO line from Import Service for DC: {0}",
				vendorCreditEntity.RowNumber);

			return qbVendorCredit;
		}
	}
}
