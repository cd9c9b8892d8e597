/*
 * Builds an Estimate request object from one group of parsed estimate rows, either as new or by
 * updating an estimate fetched from the company file. The lookup follows the configured strategy:
 * TxnID, reference number, or TxnDate with the customer. A fetched result is checked for
 * duplicates. One BuilderContext, seeded with customer, reference number and bill address, is
 * re-initialized before each field builder and collects their warnings and errors. Warnings end up
 * on the first entity, and any execution error aborts the row with an ImportException.
 */
using ImportService.Builder.Field;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

#nullable disable
namespace ImportService.Builder.Transaction
{
  internal class EstimateBuilder : PRIVERIOBuilder
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof (EstimateBuilder));

    /// <summary>
    /// Returns the filled Estimate. It throws ImportInterruptedException when stopped,
    /// DuplicateEntityException on a duplicate, or ImportException on builder errors. Index 0 of
    /// the list must exist and be an EstimateEntity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static QBEntity GetQBEntity(
      ImportJob job,
      string messageId,
      List<PRIVERIOEntity> priverioEntities)
    {
      if (job.IsStopped)
        throw new ImportInterruptedException();
      EstimateEntity estimateEntity = (EstimateEntity) priverioEntities[0];
      // Trimming in place means the reference-number lookup and RefNumber use the same value.
      estimateEntity.Number = BuilderUtils.TrimActual(estimateEntity.Number);
      LOG.Debug("Build Estimate QBEntity for data - RefNumber  : {0}, RowNumber : {1} MessageId - {2}", estimateEntity.Number, estimateEntity.RowNumber, messageId);
      ImportSetting importSetting = job.JobContext.ImportSetting;
      Estimate estimate = null;
      string importType = null;
      // A null or empty result skips the lookup, so estimate stays null and a new one is built.
      if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.Estimate, estimateEntity)))
      {
        bool findByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
        bool findByRefNo = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
        // TXN_ID uses the entity Id, BY_REF_NO the trimmed Number, and any other strategy uses
        // TxnDate parsed with DateFormat plus the customer.
        string xmlString = findByTxnId ? PRIVERIOBuilder.FindTxnById("EstimateQueryRq", estimateEntity.Id) : (findByRefNo ? PRIVERIOBuilder.FindTxnByRefNo("EstimateQueryRq", estimateEntity.Number) : PRIVERIOBuilder.FindTxnByDateAndEntity("EstimateQueryRq", estimateEntity.TxnDate, importSetting.DateFormat, estimateEntity.Customer));
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (Estimate));
        System.Xml.XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(xmlString, "EstimateQueryRs", "EstimateRet");
        // A null reader leaves estimate null, so the row becomes an insert.
        estimate = xmlReader != null ? (Estimate) xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
        if (PRIVERIOBuilder.CheckAndAlertDuplicate(job.JobContext, estimate))
        {
          LOG.Debug("Skipping Duplicate transaction at Row Number -> {0}", estimateEntity.RowNumber);
          throw new DuplicateEntityException();
        }
      }
      // DUPLICATE ignores any fetched estimate. Otherwise the fetched estimate is edited in place
      // and marked UPDATE.
      if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || estimate == null)
      {
        LOG.Debug(LogMessages.BUILD_INSERT, estimateEntity.RowNumber);
        estimate = new Estimate()
        {
          RefNumber = estimateEntity.Number
        };
      }
      else
      {
        LOG.Debug(LogMessages.BUILD_UPDATE, "ListId", estimateEntity.RowNumber);
        importType = "UPDATE";
      }
      // This RequestId is reused below when building custom fields.
      estimate.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
      estimate.BillAddr = new Dalteren.PRIVERIO.FieldAddr(estimateEntity.BillAddressLine1, estimateEntity.BillAddressLine2, estimateEntity.BillAddressLine3, (string) null, estimateEntity.BillAddressCity, estimateEntity.BillAddressState, estimateEntity.BillAddressCountry, estimateEntity.BillAddressPostalCode);
      estimate.ShipAddr = new Dalteren.PRIVERIO.FieldAddr(estimateEntity.ShipAddressLine1, estimateEntity.ShipAddressLine2, estimateEntity.ShipAddressLine3, (string) null, estimateEntity.ShipAddressCity, estimateEntity.ShipAddressState, estimateEntity.ShipAddressCountry, estimateEntity.ShipAddressPostalCode);
      // The context's tax mode follows IsTaxIncluded. Warnings and errors from every later builder
      // accumulate on it.
      BuilderContext builderContext = new BuilderContext(estimateEntity.Customer, estimateEntity.Number, (QBEntity) estimate.BillAddr)
      {
        LineNumber = estimateEntity.RowNumber,
        GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(estimateEntity.IsTaxIncluded),
        ImportType = importType
      };
      // The context is first reset to the customer and then loaded with currency, ship address,
      // Email and Phone. The customer builder receives that prepared context.
      builderContext.Init(estimateEntity.Customer).InitEntity(estimateEntity.Currency, estimate.ShipAddr, estimateEntity.Email, estimateEntity.Phone);
      estimate.Customer = FieldCustomerBuilder.GetField(job, builderContext);
      // Existing lines are kept only for APPEND on a fetched estimate that has lines. Otherwise
      // lines are replaced and group lines cleared.
      if (importSetting.InsertStrategy == InsertStrategy.APPEND && estimate.SalesLines != null)
        estimate.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, builderContext));
      else
      {
        estimate.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, builderContext);
        estimate.SalesGroupLines = null;
      }
      // Added only when SalesLines is non-null, so these lines are lost if the line builder
      // returned null.
      List<SalesLine> shippingDiscountLines = FieldShippingDiscountBuilder.GetField(job, priverioEntities, builderContext);
      if (shippingDiscountLines != null && shippingDiscountLines.Count > 0 && estimate.SalesLines != null)
        estimate.SalesLines.AddRange(shippingDiscountLines);
      estimate.Class = FieldClassBuilder.GetField(job, builderContext.Init(estimateEntity.TxnClass));
      estimate.Template = FieldTemplateBuilder.GetField(job, builderContext.Init(estimateEntity.Template));
      estimate.TxnDate = estimateEntity.TxnDate;
      estimate.IsActive = EnumConverterHelper.BooleanString(estimateEntity.IsActive);
      estimate.PONumber = estimateEntity.PONumber;
      estimate.Terms = FieldTermsBuilder.GetField(job, builderContext.Init(estimateEntity.Terms));
      estimate.DueDate = estimateEntity.DueDate;
      estimate.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(estimateEntity.SalesRep));
      estimate.FOB = estimateEntity.FOB;
      estimate.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(estimateEntity.ItemSalesTax));
      estimate.Memo = estimateEntity.Memo;
      estimate.CustomerMsg = FieldCustomerMsgBuilder.GetField(job, builderContext.Init(estimateEntity.CustomerMsg));
      estimate.IsToBeEmailed = EnumConverterHelper.BooleanString(estimateEntity.IsToBeEmailed);
      estimate.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(estimateEntity.CustomerSalesTaxCode));
      estimate.Other = estimateEntity.Other;
      // Copied directly with no fallback to a currency rate, so it stays null when the row has
      // none.
      estimate.ExchangeRate = estimateEntity.ExchangeRate;
      estimate.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(estimateEntity.IsTaxIncluded);
      estimate.CustomFields = CustomFieldBuilder.GetField(job, estimateEntity.CustomFields, estimate.RequestId);
      // Warnings move to the entity's list, created if needed, without failing the row.
      int? count = builderContext.Warnings?.Count;
      if (count > 0)
        (estimateEntity.Warnings ?? (estimateEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
      count = builderContext.ExecutionErrors?.Count;
      // Checked after all fields, so the exception carries every error found for the row.
      if (count > 0)
      {
        LOG.Debug("Build AddInventorySites failed for entity RowNumber: {0} with errorCount: {1}", estimateEntity.RowNumber, builderContext.ExecutionErrors?.Count);
        throw new ImportException(builderContext.ExecutionErrors);
      }
      LOG.Debug("Build EstimateBuilder Ending for RowNumber {0}", estimateEntity.RowNumber);
      return estimate;
    }
  }
}
