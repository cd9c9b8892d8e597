/*
 * Builds one CreditCardCredit from a group of imported rows, following the same steps as the
 * charge builder. These are an optional lookup of an existing credit, a duplicate check, the
 * create-or-modify choice, then the field builders sharing one BuilderContext. Unlike the Check
 * and charge builders, it does not trim Number before the lookup or before setting RefNumber.
 * Warnings return to the source row, and recorded errors end the call with an ImportException.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace ImportService.Builder.Transaction
{
    /// <summary>
    /// Holds no instance state; GetQBEntity does all the work, using lookup and request-map helpers
    /// from PRIVERIOBuilder.
    /// </summary>
    class CreditCardCreditBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardCreditBuilder));

        /// <summary>
        /// Expects the first element to be a CreditCardCreditEntity holding the header values; the
        /// whole list goes to the line builders.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            // Number is used as given, so surrounding spaces reach both the BY_REF_NO search and
            // RefNumber.
            var entity = (CreditCardCreditEntity)priverioEntities[0];
            ImportSetting setting = job.JobContext.ImportSetting;
            CreditCardCredit priverio = null;
            String importType = null;

            if (!String.IsNullOrEmpty(CheckForUpdate(job, EntityType.CreditCardCredit, entity)))
            {
                var isIdLookup = setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                var isRefNoLookup = setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by entity.Id, BY_REF_NO by Number, and any other strategy by
                // TxnDate with Payee and the configured DateFormat.
                var lookupResponse = isIdLookup ? FindTxnById("CreditCardCreditQueryRq", entity.Id) :
                    isRefNoLookup ? FindTxnByRefNo("CreditCardCreditQueryRq", entity.Number) : FindTxnByDateAndEntity("CreditCardCreditQueryRq", entity.TxnDate, setting.DateFormat, entity.Payee, null);

                var serializer = new XmlSerializer(typeof(CreditCardCredit));
                XmlReader reader = GetXMLReader(lookupResponse, "CreditCardCreditQueryRs", "CreditCardCreditRet");
                // A null reader means no existing credit, and the create path follows.
                priverio = reader != null ? (CreditCardCredit)serializer.Deserialize(reader.ReadSubtree()) : null;

                // A true result stops this row group with DuplicateEntityException before anything
                // is built.
                if (CheckAndAlertDuplicate(job.JobContext, priverio))
                {
                    LOG.Debug("Skipping the trasaction adding at {0} since it already exists.", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // DUPLICATE forces a new credit even when a match was fetched.
            if (InsertStrategy.DUPLICATE == setting.InsertStrategy || priverio == null)
            {
                priverio = new CreditCardCredit();
                priverio.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("Adding things on top of the existing {0} at {1}", "transaction", entity.RowNumber);
                importType = "TxnMod";
                // On modification, an empty Number keeps the fetched RefNumber.
                if (!String.IsNullOrEmpty(entity.Number)) priverio.RefNumber = entity.Number;
            }
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // The context starts with the Number only; the payee is supplied later through Init.
            var context = new ImportService.PRIVERIO.BuilderContext(entity.Number)
            {
                LineNumber = entity.RowNumber
            };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = importType;
            // Receives the context after ImportType is set, so it can tell a new credit from a
            // TxnMod.
            CheckOperationSupported(EntityType.CreditCardCredit, context);

            priverio.Payee = FieldNameEntityBuilder.GetField(job, context.Init(entity.Payee).InitEntity(entity.Currency), EntityType.None);

            // APPEND keeps lines already on a fetched credit and adds the new ones, creating the
            // lists when they are null. Otherwise the lines are replaced.
            if (setting.InsertStrategy == InsertStrategy.APPEND)
            {
                priverio.ExpenseAccountLines = priverio.ExpenseAccountLines ?? new List<FieldExpenseAccountLine>();
                priverio.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context));
                priverio.ExpenseItemLines = priverio.ExpenseItemLines ?? new List<FieldExpenseItemLine>();
                priverio.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                priverio.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context);
                priverio.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context);
            }

            // Null plus a count gives null, so this test is false unless both lists exist. With
            // two empty lists, 0 + 0 = 0 adds an error.
            if ((priverio.ExpenseAccountLines?.Count + priverio.ExpenseItemLines?.Count) < 1)
            {
                var names = BuilderUtils.FetchAccountNItemNames(priverioEntities);
                // Names from the rows are joined with NameDelimiter into the required-field
                // message; without names, the missing-attribute error is used.
                if (names?.Count > 0)
                {
                    String errorMsg = String.Format(ErrorConstants.errors[Constants.ERR_MISSING_REQD_FIELD], String.Join(Constants.NameDelimiter, names));
                    context.CreateAndAddError(Constants.ERR_MISSING_REQD_FIELD, errorMsg, "", true);
                }
                else
                {
                    context.CreateAndAddError(Constants.ERR_MISSING_ATTRIBUTE, ErrorConstants.errors[Constants.ERR_MISSING_ATTRIBUTE], "", true);
                }
            }

            priverio.TxnDate = entity.TxnDate;
            // The shared context is reinitialised with the credit card account before this builder
            // runs.
            priverio.Account = FieldAccountBuilder.GetField(job, context.Init(entity.CreditCardAccount, null, "creditCardCharge.Account", true));
            priverio.ExchangeRate = entity.ExchangeRate;
            priverio.Memo = entity.Memo;
            priverio.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            priverio.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.VendorSalesTaxCode));

            // Warnings are copied to the source row, whose list is created on first use.
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // All errors recorded on the context are raised together, after every field has been
            // attempted.
            if (context.ExecutionErrors?.Count > 0)
            {
                throw new ImportException(context.ExecutionErrors);
            }
            return priverio;
        }
    }
}
