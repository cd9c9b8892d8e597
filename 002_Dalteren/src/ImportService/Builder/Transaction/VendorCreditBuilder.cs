/*
 * Builds a vendor credit from a group of rows. The first row gives the header values, and the
 * whole group is passed to the line builders. After an optional search for an existing credit and
 * a duplicate check, the code inserts or updates. It then resolves the vendor, fills the expense
 * account lines and expense item lines, and checks that at least one line exists before filling
 * the remaining header fields. One BuilderContext collects the warnings and errors from every
 * field builder; warnings are copied to the row, and any errors end the build with an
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
    class VendorCreditBuilder : PRIVERIOBuilder
    {
        private static Common.JobLogger LOG = Common.JobLogger.getLogger(typeof(VendorCreditBuilder));

        public static PRIVERIOEnume.QBEntity GetQBEntity(ImportJob job, string messageId, List<Mapping.PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            Mapping.VendorCreditEntity txn = (Mapping.VendorCreditEntity)priverioEntities[0];
            // The number is trimmed before it is used in the lookup and as the new RefNumber.
            txn.Number = BuilderUtils.TrimActual(txn.Number);
            LOG.Debug("Vendor Credit Builder, Number {0},  Row {1},  Message {2}", txn.Number, txn.RowNumber, messageId);

            var setting = job.JobContext.ImportSetting;
            PRIVERIOEnume.VendorCredit priverio = null;
            string importType = null;

            // The existing-record search runs only when CheckForUpdate returns a non-empty result;
            // otherwise priverio stays null and the row is always inserted.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, PRIVERIOEnume.EntityType.VendorCredit, txn)))
            {
                // There are three search modes: by Id for TXN_ID, by reference number for
                // BY_REF_NO, and otherwise by transaction date narrowed by vendor.
                var isFindById = setting.FindTxnStrategy == PRIVERIOEnume.FindTxnStrategy.TXN_ID;
                var isFindByNumber = setting.FindTxnStrategy == PRIVERIOEnume.FindTxnStrategy.BY_REF_NO;
                var txns = isFindById ? FindTxnById("VendorCreditQueryRq", txn.Id)
                    : (isFindByNumber ? FindTxnByRefNo("VendorCreditQueryRq", txn.Number)
                        : FindTxnByDateAndEntity("VendorCreditQueryRq", txn.TxnDate, setting.DateFormat, txn.Vendor));

                XmlSerializer parser = new XmlSerializer(typeof(PRIVERIOEnume.VendorCredit));
                var reader = GetXMLReader(txns, "VendorCreditQueryRs", "VendorCreditRet");
                priverio = reader == null ? null : (PRIVERIOEnume.VendorCredit)parser.Deserialize(reader.ReadSubtree());

                // The duplicate check runs only when a search ran. A duplicate stops the build
                // before any insert or update.
                if (CheckAndAlertDuplicate(job.JobContext, priverio))
                {
                    LOG.Debug("Entity is duplicated, no insert or update {0}", txn.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            //insert
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.DUPLICATE || priverio == null)
            {
                // DUPLICATE, or no match found, creates a new credit with importType left null.
                LOG.Debug("To insert Vendor Credit {0}", txn.RowNumber);
                priverio = new PRIVERIOEnume.VendorCredit();
                priverio.RefNumber = txn.Number;
            }
            else //update
            {
                LOG.Debug("To update Vendor Credit {0}", txn.RowNumber);
                importType = Constants.TypeUpdate;
            }

            // The RequestId links this credit to its entry in job.RequestMap.
            priverio.RequestId = AddToRequestMap(job, priverioEntities, messageId);

            //validate and build priverio
            BuilderContext context = new BuilderContext(txn.Number) { LineNumber = txn.RowNumber };
            // The tax calculation mode is set before the line builders run, and they receive this
            // same context.
            context.GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(txn.IsTaxIncluded);

            context.ImportType = importType;
            CheckOperationSupported(PRIVERIOEnume.EntityType.VendorCredit, context);

            // The row's currency, email and phone are attached to the vendor lookup through
            // InitEntity, along with the active-vendor setting.
            priverio.Vendor = FieldVendorBuilder.GetField(job,
                context.Init(txn.Vendor, null, "", false).InitEntity(txn.Currency, null, txn.Email, txn.Phone, Constants.VendorIsActive, true));

            // Under APPEND, new lines are added to the existing lists, which are created when
            // missing. Existing item group lines are left as they were.
            if (setting.InsertStrategy == PRIVERIOEnume.InsertStrategy.APPEND)
            {
                priverio.ExpenseAccountLines ??= new List<PRIVERIOEnume.FieldExpenseAccountLine>();
                priverio.ExpenseAccountLines.AddRange(FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context));

                priverio.ExpenseItemLines ??= new List<PRIVERIOEnume.FieldExpenseItemLine>();
                priverio.ExpenseItemLines.AddRange(FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context));
            }
            else
            {
                // Any other strategy replaces both line lists and clears the item group lines.
                priverio.ExpenseAccountLines = FieldExpenseAccountLineBuilder.GetField(job, priverioEntities, context);
                priverio.ExpenseItemLines = FieldExpenseItemLineBuilder.GetField(job, priverioEntities, context);
                priverio.ExpenseItemGroupLines = null;
            }

            //txn requires at least one line
            if ((priverio.ExpenseAccountLines?.Count ?? 0) + (priverio.ExpenseItemLines?.Count ?? 0) < 1)
            {
                // When account or item names are present in the rows, the error lists them, joined
                // by the newline constant. Otherwise a generic no-line error is raised. Example:
                // names "Fuel" and "Tools" appear as two lines in the message.
                var linenames = BuilderUtils.FetchAccountNItemNames(priverioEntities);
                if (linenames?.Count > 0)
                {
                    string errorMsg = string.Format(ErrorConstants.errors[Constants.DefaultErrorCode + 24], string.Join(Constants.TypeNewLine, linenames));
                    context.CreateAndAddError(Constants.DefaultErrorCode + 24, errorMsg);
                }
                else
                {
                    context.CreateAndAddError(Constants.DefaultErrorCode + 22, ErrorConstants.errors[Constants.DefaultErrorCode + 22]);
                }
            }

            // The AP account and sales tax code are looked up with the required flag cleared.
            priverio.APAccount = FieldAccountBuilder.GetField(job, context.Init(txn.APAccount, null, "", false));
            priverio.TxnDate = txn.TxnDate;
            // These amounts and the rate are copied straight from the row without conversion here.
            priverio.CreditAmount = txn.CreditAmount;
            priverio.ExchangeRate = txn.ExchangeRate;
            priverio.OpenAmount = txn.OpenAmount;
            priverio.Memo = txn.Memo;
            priverio.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(txn.IsTaxIncluded);
            priverio.SalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, context.Init(txn.VendorSalesTaxCode, null, "", false));

            //if there is any warning, append it to the import entity
            if (context.Warnings?.Count > 0)
            {
                (txn.Warnings ??= new List<Mapping.ErrorMessage>()).AddRange(context.Warnings);
            }

            //validation error in builder, throw exception
            if (context.ExecutionErrors?.Count > 0)
            {
                // Warnings are copied before this throw, so they are kept on the row even when the
                // build fails.
                LOG.Debug("Has {1} errors in the Vendor Credit Builder {0}", txn.RowNumber, context.ExecutionErrors?.Count);
                throw new ImportException(context.ExecutionErrors);
            }

            LOG.Debug("Vendor Credit Builder success {0}", txn.RowNumber);
            return priverio;
        }
    }
}
