/*
 * Converts statement-charge rows into one StatementCharge request object whose fields come from
 * the first row alone; further rows add no fields, though the whole list is passed to
 * AddToRequestMap. An existing charge is looked up only when CheckForUpdate returns a non-empty
 * value, and it is reused unless the insert strategy is NEW. Customer is resolved as a required
 * field. Quantity, rate and amount pass through NumberTrim, and unit of measure is copied only
 * when the job context enables it. Errors gathered in the BuilderContext abort the conversion.
 */
using ImportService;
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class StatementChargeBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(StatementChargeBuilder));

        /// <summary>
        /// Transform PRIVERIO entity into Quickbooks PRIVERIO entity
        /// </summary>
        /// <param name="job"></param>
        /// <param name="priverioEntities"></param>
        /// <returns></returns>
        ////////////////////////////////////////////////////////////////////////////////////////////////////
        public static QBEntity GetQBEntity(ImportJob job, String messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportService.Helper.ImportInterruptedException();
            // Every field is read from this first row. An empty list or a row of another type
            // throws here.
            StatementChargeEntity statementChargeEntity = (StatementChargeEntity)priverioEntities[0];
            LOG.Debug("convert {0} (line {1}, messageId {2}) to Dalteren PRIVERIO Entity", statementChargeEntity.Number, statementChargeEntity.RowNumber, messageId);

            ImportSetting importSetting = job.JobContext.ImportSetting;
            StatementCharge qbEntity = null; ;
            String importType = null;

            // Without a non-empty result from CheckForUpdate, qbEntity stays null and a new charge
            // is built.
            if (!String.IsNullOrEmpty(CheckForUpdate(job, Dalteren.PRIVERIO.EntityType.Charge, statementChargeEntity)))
            {
                bool byId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
                bool byRefNumber = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
                // TXN_ID searches by Id and BY_REF_NO by Number. Any other strategy searches by
                // date plus the customer.
                String strNode = byId ? FindTxnById("ChargeQueryRs", statementChargeEntity.Id) : byRefNumber ? FindTxnByRefNo("ChargeQueryRs", statementChargeEntity.Number) : FindTxnByDateAndEntity("ChargeQueryRs", statementChargeEntity.TxnDate, importSetting.DateFormat, statementChargeEntity.Customer);
                
                var xmlSerializer = new XmlSerializer(typeof(StatementCharge));
   
                var subtreeReader = GetXMLReader(strNode, "ChargeQueryRs", "ChargeRet");

                // A null reader leaves qbEntity null, forcing the create branch.
                qbEntity = subtreeReader != null ? (StatementCharge)xmlSerializer.Deserialize(subtreeReader.ReadSubtree()) : null;

                // check duplication alert
                if (CheckAndAlertDuplicate(job.JobContext, qbEntity))
                {
                    LOG.Debug("Skip the whole entity at line '{0}' due to EXCLUDE_DUPLICATES", statementChargeEntity.RowNumber);
                    // The whole group is skipped before a request id is assigned.
                    throw new ImportService.Helper.DuplicateEntityException();
                }
            }

            // NEW always builds a fresh charge. Otherwise a found charge is modified and keeps its
            // own RefNumber.
            if (importSetting.InsertStrategy == InsertStrategy.NEW || qbEntity == null)
            {
                LOG.Debug("Create new Statement Charge Group member line at {0}", statementChargeEntity.RowNumber);
                qbEntity = new StatementCharge();
                qbEntity.RefNumber = statementChargeEntity.Number;
            }
            else
            {
                LOG.Debug("{0} Statement Charge Group member line at {1}", UserActionConstants.STR_UPDATE, statementChargeEntity.RowNumber);
                importType = ErrorConstants.OperationConstants.UPDATE;
            }
            // Registered for both new and reused charges once the duplicate check has passed.
            qbEntity.RequestId = AddToRequestMap(job, priverioEntities, messageId);

			// Getup the verification context fo Synch & Dtgen & Validation
            var builderContext = new ImportService.PRIVERIO.BuilderContext(statementChargeEntity.Number) { LineNumber = statementChargeEntity.RowNumber };
            // Set before the field builders run, since each of them receives this context.
            builderContext.ImportType = importType;

			
            //Customer
            qbEntity.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(statementChargeEntity.Customer, null, "Customer", true));
            //Transaction Date
            qbEntity.TxnDate = statementChargeEntity.TxnDate;
            //Description
            qbEntity.Description = statementChargeEntity.Description;
            //Unit of Measure
            if (job.JobContext.IsUnitOfMeasureEnabled) qbEntity.UnitOfMeasure = statementChargeEntity.UnitOfMeasure;
            //Item
            qbEntity.Item = FieldItemBuilder.GetField(job, builderContext.Init(statementChargeEntity.Item));
            //Quantity
            qbEntity.Quantity = statementChargeEntity.Quantity.NumberTrim();
            //Rate
            qbEntity.Rate = statementChargeEntity.Rate.NumberTrim();
            //Amount
            qbEntity.Amount = statementChargeEntity.Amount.NumberTrim();
            //Receivable Account
            qbEntity.ARAccount = FieldAccountBuilder.GetField(job, builderContext.Init(statementChargeEntity.ARAccount));
            //Class
            qbEntity.Class = FieldClassBuilder.GetField(job, builderContext.Init(statementChargeEntity.Class));
            //Inventory Site
            qbEntity.InventorySite = FieldInventorySiteBuilder.GetField(job, builderContext.Init(statementChargeEntity.InventorySite));
            //Inventory Site Location
            qbEntity.InventorySiteLocation = FieldInventorySiteLocationBuilder.GetField(job, builderContext.Init(statementChargeEntity.InventorySiteLocation), statementChargeEntity.InventorySite);
            //Billed Date
            qbEntity.BilledDate = statementChargeEntity.BilledDate;
            //Due Date
            qbEntity.DueDate = statementChargeEntity.DueDate;

            // Warnings are appended to the first row's list, which is created if it was null.
            if (builderContext.Warnings?.Count > 0) (statementChargeEntity.Warnings ?? (statementChargeEntity.Warnings = new List<Dalteren.Mapping.ErrorMessage>())).AddRange(builderContext.Warnings);
            // Errors from every field lookup are gathered first, so one exception reports them
            // all.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                // Logs the count of errors only.
                LOG.Debug("Errors found for Statement Charge entity at line '{0}' :\r\n{1}", statementChargeEntity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportService.Helper.ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("Successfully conversion of Statement Charge entity at line '{0}' ", statementChargeEntity.RowNumber);
            // Reached only when the context holds no execution errors.
            return qbEntity;
        }
    }
}
