/*
 * Builds one CreditCardCharge from a group of imported rows, either as a new transaction or as a
 * change to a fetched one. The flow is the same as for a Check: an optional lookup, a duplicate
 * check, the create-or-modify choice, then the field builders sharing one BuilderContext. No
 * address is built here. On the modify path, the stored RefNumber is kept unless the row supplies
 * a Number. Warnings go back to the source row, and recorded errors end the call with an
 * ImportException.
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
    /// Holds no instance state; GetQBEntity is the only entry point and relies on helpers from
    /// PRIVERIOBuilder.
    /// </summary>
    class CreditCardChargeBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CreditCardChargeBuilder));

        /// <summary>
        /// The first element of priverioEntities must be a CreditCardChargeEntity and supplies the
        /// header values. The full list feeds the expense-line builders.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked before any lookup, so a stopped job does no further work for this group.
            if (job.IsStopped) throw new ImportInterruptedException();
            var entity = (CreditCardChargeEntity)priverioEntities[0];
            // The trimmed Number is used for logging, for the BY_REF_NO lookup and for RefNumber.
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("Creating CreditCardCharge for {0}, Excel Row:{1}, Message ID:{2}", entity.Number, entity.RowNumber, messageId);

            ImportSetting setting = job.JobContext.ImportSetting;
            CreditCardCharge priverio = null;
            String importType = null;

            if (!String.IsNullOrEmpty(CheckForUpdate(job, EntityType.CreditCardCharge, entity)))
            {
                var isIdLookup = setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                var isRefNoLookup = setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // The strategy picks the search key: transaction id, reference number, or
                // transaction date with payee.
                var lookupResponse = isIdLookup ? FindTxnById("CreditCardChargeQueryRq", entity.Id) :
                    isRefNoLookup ? FindTxnByRefNo("CreditCardChargeQueryRq", entity.Number) : FindTxnByDateAndEntity("CreditCardChargeQueryRq", entity.TxnDate, setting.DateFormat, entity.Payee, null);

                var serializer = new XmlSerializer(typeof(CreditCardCharge));
                XmlReader reader = GetXMLReader(lookupResponse, "CreditCardChargeQueryRs", "CreditCardChargeRet");
                // When no reader is returned, priverio stays null and the create path follows.
                priverio = reader != null ? (CreditCardCharge)serializer.Deserialize(reader.ReadSubtree()) : null;

                // Called even when nothing was found; a true result stops this row group with
                // DuplicateEntityException.
                if (CheckAndAlertDuplicate(job.JobContext, priverio))
                {
                    LOG.Debug("Skipping the trasaction adding at {0} since it already exists.", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // Under DUPLICATE a fetched charge is ignored and a new one is built.
            if (InsertStrategy.DUPLICATE == setting.InsertStrategy || priverio == null)
            {
                LOG.Debug("Creating new CreditCardCharge transaction at {0}", entity.RowNumber);
                priverio = new CreditCardCharge();
                priverio.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("Adding things on top of the existing {0} at {1}", "transaction", entity.RowNumber);
                importType = "TxnMod";
                // An empty Number leaves the fetched RefNumber unchanged; for example, an empty
                // cell keeps the stored reference instead of clearing it.
                if (!String.IsNullOrEmpty(entity.Number)) priverio.RefNumber = entity.Number;
            }

            // Assigned after the create-or-modify choice, so it lands on whichever object is
            // returned.
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            // Only the Number is given to the context here; the payee value is supplied later
            // through Init.
            var context = new ImportService.PRIVERIO.BuilderContext(entity.Number)
            {
                LineNumber = entity.RowNumber
            };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = importType;
            // ImportType is already on the context when it is passed here.
            CheckOperationSupported(EntityType.CreditCardCharge, context);

            // Init sets the payee value and InitEntity the currency on the shared context before
            // the name builder runs.
            priverio.Payee = FieldNameEntityBuilder.GetField(job, context.Init(entity.Payee).InitEntity(entity.Currency), EntityType.None);

            // APPEND adds the new lines to those of a fetched charge, creating the lists when they
            // are null. Other strategies replace the lines outright.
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

            // If either list is null, the nullable sum is null and this test is false. Two empty
            // lists give 0, which adds an error.
            if ((priverio.ExpenseAccountLines?.Count + priverio.ExpenseItemLines?.Count) < 1)
            {
                var names = BuilderUtils.FetchAccountNItemNames(priverioEntities);
                // Any names from the rows are joined with NameDelimiter into the required-field
                // message; with no names, the missing-attribute error is used instead.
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
            // The context is reinitialised with the credit card account before the account builder
            // runs.
            priverio.Account = FieldAccountBuilder.GetField(job, context.Init(entity.CreditCardAccount, null, "creditCardCharge.Account", true));
            priverio.ExchangeRate = entity.ExchangeRate;
            priverio.Memo = entity.Memo;
            priverio.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            priverio.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.VendorSalesTaxCode));

            // The row's warning list is created on first use, so warnings survive a successful
            // build.
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Every error recorded on the context above, including the missing-line error, is
            // raised at once here.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Skipping the trasaction adding at {0} since it contains execution errors and count is {1}.", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug("CreditCardCharge created, Excel Row:{0}", entity.RowNumber);
            return priverio;
        }
    }
}
