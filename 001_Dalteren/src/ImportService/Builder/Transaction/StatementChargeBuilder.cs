/*
 * Turns one statement charge row into a single outgoing StatementCharge object. Only the first row
 * is read for field values, while the whole list is passed to AddToRequestMap. When CheckForUpdate
 * returns a non-empty value, an existing charge is looked up by the configured strategy,
 * deserialized and checked for duplicates before it may be reused. Fields are then resolved
 * through the Field builders on one shared BuilderContext, whose warnings are copied onto the row
 * and whose errors are thrown together at the end.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace ImportService.Builder.Transaction
{
    class StatementChargeBuilder : PRIVERIOBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(StatementChargeBuilder));
        
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Checked first, so a stopped job makes no lookups.
            if (job.IsStopped) throw new ImportInterruptedException();
            // An empty list fails here on the index, and a row of another type fails the cast.
            StatementChargeEntity statementCharge = (StatementChargeEntity)priverioEntities[0];
            LOG.Debug("Building QBEntity with TxnNumber='{0}', RowNumber='{1}', MessageId='{2}'",
                statementCharge.Number, statementCharge.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            StatementCharge existingStatementCharge = null;
            string importType = null;
            // Only a non-empty CheckForUpdate result triggers a lookup; otherwise a new charge is
            // built.
            if (!string.IsNullOrEmpty(CheckForUpdate(job, EntityType.Charge, statementCharge)))
            {
                bool isFindByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool isFindByRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by Id and BY_REF_NO by Number; any other strategy uses the
                // transaction date, formatted with DateFormat, together with the customer.
                var findTxnResponse = isFindByTxnId ? FindTxnById("ChargeQueryRq", statementCharge.Id) :
                    isFindByRefNumber ? FindTxnByRefNo("ChargeQueryRq", statementCharge.Number) : FindTxnByDateAndEntity("ChargeQueryRq", statementCharge.TxnDate, importSetting.DateFormat, statementCharge.Customer);

                XmlSerializer findTxnSerializer = new XmlSerializer(typeof(StatementCharge));
                var existingTxnReader = GetXMLReader(findTxnResponse, "ChargeQueryRs", "ChargeRet");
                // A null reader means no match, which leads to the create branch below.
                existingStatementCharge = existingTxnReader != null ? (StatementCharge)findTxnSerializer.Deserialize(existingTxnReader.ReadSubtree()) : null;
                if (CheckAndAlertDuplicate(job.JobContext, existingStatementCharge))
                {
                    LOG.Debug("Duplicate error, Due to RowNumber='{0}'", statementCharge.RowNumber);
                    throw new DuplicateEntityException();
                }
            }

            // A new charge is built under DUPLICATE, even if a match exists, or when none was
            // found; otherwise the found charge is reused and marked UPDATE.
            if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || existingStatementCharge == null)
            {
                LOG.Debug("Creating new Charge, Due to RowNumber='{0}'", statementCharge.RowNumber);
                existingStatementCharge = new StatementCharge() { RefNumber = statementCharge.Number };
            }
            else
            {
                LOG.Debug("Updating existing Charge with TxnID='{0}', Due to RowNumber='{1}'", existingStatementCharge.TxnID, statementCharge.RowNumber);
                importType = ImportType.UPDATE;
            }

            // The id returned by AddToRequestMap for the rows and messageId is stamped on the
            // outgoing object.
            existingStatementCharge.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            var builderContext = new BuilderContext(statementCharge.Number) { LineNumber = statementCharge.RowNumber };
            builderContext.ImportType = importType;

            // The customer is mandatory and is reported under the field name "Customer".
            existingStatementCharge.Customer = Field.FieldCustomerBuilder.GetField(job, builderContext.Init(statementCharge.Customer, null, "Customer", true));
            existingStatementCharge.TxnDate = statementCharge.TxnDate;
            existingStatementCharge.Description = statementCharge.Description;
            // Unit of measure is copied only when the job context has it enabled; otherwise the
            // property keeps whatever value it already had.
            if (job.JobContext.IsUnitOfMeasureEnabled)
            {
                existingStatementCharge.UnitOfMeasure = statementCharge.UnitOfMeasure;
            }
            existingStatementCharge.Item = Field.FieldItemBuilder.GetField(job, builderContext.Init(statementCharge.Item));
            // Quantity, rate and amount all pass through NumberTrim before they are set.
            existingStatementCharge.Quantity = BuilderUtils.NumberTrim(statementCharge.Quantity);
            existingStatementCharge.Rate = BuilderUtils.NumberTrim(statementCharge.Rate);
            existingStatementCharge.Amount = BuilderUtils.NumberTrim(statementCharge.Amount);
            existingStatementCharge.ARAccount = Field.FieldAccountBuilder.GetField(job, builderContext.Init(statementCharge.ARAccount));
            existingStatementCharge.Class = Field.FieldClassBuilder.GetField(job, builderContext.Init(statementCharge.Class));
            existingStatementCharge.InventorySite = Field.FieldInventorySiteBuilder.GetField(job, builderContext.Init(statementCharge.InventorySite));
            // The location is resolved against the row's InventorySite.
            existingStatementCharge.InventorySiteLocation = Field.FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(statementCharge.InventorySiteLocation), statementCharge.InventorySite);
            existingStatementCharge.BilledDate = statementCharge.BilledDate;
            existingStatementCharge.DueDate = statementCharge.DueDate;

            // Warnings are copied to the row before the error check, so they survive a failed
            // build.
            if (builderContext.Warnings?.Count > 0)
            {
                (statementCharge.Warnings ?? (statementCharge.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }

            // All errors gathered by the field builders are raised together in one
            // ImportException.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("Execution error, Due to RowNumber='{0}', ErrorsCount={1}", statementCharge.RowNumber, builderContext?.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully built QBEntity, Due to RowNumber='{0}'", statementCharge.RowNumber);
            return existingStatementCharge;
        }
    }
}
