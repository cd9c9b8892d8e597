/*
 * Builds one Check from a group of imported rows, either as a new transaction or as a change to an
 * existing one. GetQBEntity takes header values from the first row and may look up a matching
 * Check, then chooses between creating and modifying. It fills the payee, expense lines, bank
 * account and other fields through the field builders. One BuilderContext is shared by those
 * builders: its warnings are copied onto the source row, and any execution errors end the call
 * with an ImportException.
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
    /// Holds no instance state; all the work is in the static GetQBEntity, which uses lookup and
    /// request-map helpers from PRIVERIOBuilder.
    /// </summary>
    class CheckBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(CheckBuilder));
        /// <summary>
        /// priverioEntities must have at least one element, and the first must be a CheckEntity.
        /// That element supplies the header fields, while the whole list goes to the line builders.
        /// The call returns the filled Check or throws when the job is stopped, a duplicate is
        /// found or errors were recorded.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            var entity = (CheckEntity)priverioEntities[0];
            // Trimmed before the lookup, so the by-reference search and RefNumber both use the
            // trimmed value.
            entity.Number = BuilderUtils.TrimActual(entity.Number);
            LOG.Debug("Creating Check for {0}, Excel Row:{1}, Message ID:{2}",entity.Number, entity.RowNumber, messageId);

            ImportSetting setting = job.JobContext.ImportSetting;
            Check priverio = null;
            String importType = null;
            
            // The lookup runs only when CheckForUpdate returns a non-empty value; otherwise priverio
            // stays null and a new Check is built.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, EntityType.Check, entity)))
            {
                var isIdLookup = setting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                var isRefNoLookup = setting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by entity.Id and BY_REF_NO by the trimmed Number. Any other
                // strategy searches by TxnDate plus Payee, passing the setting's DateFormat.
                var lookupResponse = isIdLookup ? FindTxnById("CheckQueryRq", entity.Id) :
                    isRefNoLookup ? FindTxnByRefNo("CheckQueryRq", entity.Number) : FindTxnByDateAndEntity("CheckQueryRq", entity.TxnDate, setting.DateFormat, entity.Payee, null);

                var serializer = new XmlSerializer(typeof(Check));
                XmlReader reader = GetXMLReader(lookupResponse, "CheckQueryRs", "CheckRet");
                // A null reader leaves priverio null, and the null later selects the create path.
                priverio = reader != null ? (Check)serializer.Deserialize(reader.ReadSubtree()) : null;

                // Also runs when nothing was found; a true result abandons this whole row group.
                if (CheckAndAlertDuplicate(job.JobContext, priverio))
                {
                    LOG.Debug("Skipping the trasaction adding at {0} since it already exists.", entity.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // DUPLICATE always builds a fresh Check, so any match found above is discarded.
            if (InsertStrategy.DUPLICATE == setting.InsertStrategy || priverio == null)
            {
                LOG.Debug("Creating new Check transaction at {0}", entity.RowNumber);
                priverio = new Check();
            }
            else
            {
                LOG.Debug("Adding things on top of the existing {0} at {1}", "transaction", entity.RowNumber);
                // Stays null on the create path, so only a modification carries TxnMod into the
                // context.
                importType = "TxnMod";
            }

            // Set on both paths, so a modified Check takes the row's Number even when that Number
            // is empty.
            priverio.RefNumber = entity.Number;
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            var addressPriverio = new FieldAddr(entity.AddressLine1, entity.AddressLine2, entity.AddressLine3, null, entity.AddressCity, entity.AddressState, entity.AddressCountry, entity.AddressPostalCode);
            priverio.Address = addressPriverio;

            // The same address object is stored on the Check and given to the context that every
            // field builder below receives.
            var context = new ImportService.PRIVERIO.BuilderContext(entity.Payee, entity.Number, addressPriverio)
            {
                LineNumber = entity.RowNumber
            };
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(entity.IsTaxIncluded);
            context.ImportType = importType;
            // Called after ImportType is set, so it receives a context that already says whether
            // this is a TxnMod.
            CheckOperationSupported(EntityType.Check, context);

            priverio.Payee = FieldNameEntityBuilder.GetField(job, context.InitEntity(entity.Currency), EntityType.None);

            // APPEND keeps the lines already on a fetched Check and adds the new ones. A new Check
            // starts with null lists, so they are created first.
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

            // This is lifted nullable addition: if either list is null, the sum is null and the
            // comparison is false, so no error is added. Two empty lists give 0 + 0 = 0, which
            // adds the error.
            if ((priverio.ExpenseAccountLines?.Count + priverio.ExpenseItemLines?.Count) < 1)
            {
                var names = BuilderUtils.FetchAccountNItemNames(priverioEntities);
                // When the rows yield names, they are joined with NameDelimiter into the
                // required-field message; with none, the generic missing-attribute error is used.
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

            priverio.Account = FieldAccountBuilder.GetField(job, context.Init(entity.BankAccount, null, "check.Account", true));
            priverio.TxnDate = entity.TxnDate;
            priverio.ExchangeRate = entity.ExchangeRate;
            priverio.Memo = entity.Memo;
            priverio.IsToBePrinted = EnumConverterHelper.BooleanString(entity.IsToBePrinted);
            priverio.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(entity.IsTaxIncluded);
            priverio.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(entity.VendorSalesTaxCode));

            // Warnings are kept on the source row even when the call succeeds; the row's list is
            // created on first use.
            if (context.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(context.Warnings);
            }

            // Errors gathered on the context during all the steps above are raised together here,
            // after every field has been attempted.
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Skipping the transaction adding at {0} since it contains execution errors and count is {1}.", entity.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug("Check created, Excel Row:{0}", entity.RowNumber);
            return priverio;
        }
    }
}
