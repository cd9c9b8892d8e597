/*
 * Builds a CreditMemo request object from one group of parsed credit-memo rows, either as a new
 * transaction or by updating one fetched from the company file. Header fields come from the first
 * entity. The whole list goes to the sales line and shipping/discount builders. When
 * CheckForUpdate returns a value, an existing memo is queried, deserialized and checked for
 * duplicates. One BuilderContext is then re-initialized before each field builder and collects
 * their warnings and errors, which are moved to the entity or thrown at the end.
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
  internal class CreditMemoBuilder : PRIVERIOBuilder
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof (CreditMemoBuilder));

    /// <summary>
    /// Returns the filled CreditMemo, or throws ImportInterruptedException when the job is stopped,
    /// DuplicateEntityException when the lookup finds a duplicate, or ImportException when any
    /// field builder recorded execution errors. priverioEntities must hold at least one element,
    /// and index 0 must be a CreditMemoEntity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static QBEntity GetQBEntity(
      ImportJob job,
      string messageId,
      List<PRIVERIOEntity> priverioEntities)
    {
      // Checked before any lookup or request mapping, so a stopped job does no further work for
      // this row.
      if (job.IsStopped)
        throw new ImportInterruptedException();
      CreditMemoEntity creditMemoEntity = (CreditMemoEntity) priverioEntities[0];
      // Number is trimmed on the entity itself, so the log, the reference-number lookup and
      // RefNumber all see the trimmed value.
      creditMemoEntity.Number = BuilderUtils.TrimActual(creditMemoEntity.Number);
      LOG.Debug("Build CreditMemo QBEntity for data - RefNumber  : {0}, RowNumber : {1} MessageId - {2}", creditMemoEntity.Number, creditMemoEntity.RowNumber, messageId);
      ImportSetting importSetting = job.JobContext.ImportSetting;
      CreditMemo creditMemo = null;
      string importType = null;
      // A null or empty result skips the lookup entirely, which leaves creditMemo null and forces
      // the insert branch below.
      if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.CreditMemo, creditMemoEntity)))
      {
        bool findByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
        bool findByRefNo = importSetting.FindTxnStrategy == FindTxnStrategy.BY_REF_NO;
        // TXN_ID queries by the entity Id and BY_REF_NO by the trimmed Number. Any other strategy
        // searches by TxnDate, read with the configured DateFormat, together with the customer.
        string xmlString = findByTxnId ? PRIVERIOBuilder.FindTxnById("CreditMemoQueryRq", creditMemoEntity.Id) : (findByRefNo ? PRIVERIOBuilder.FindTxnByRefNo("CreditMemoQueryRq", creditMemoEntity.Number) : PRIVERIOBuilder.FindTxnByDateAndEntity("CreditMemoQueryRq", creditMemoEntity.TxnDate, importSetting.DateFormat, creditMemoEntity.Customer));
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (CreditMemo));
        System.Xml.XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(xmlString, "CreditMemoQueryRs", "CreditMemoRet");
        // A null reader means no CreditMemoRet came back, so creditMemo stays null and the row is
        // built as new.
        creditMemo = xmlReader != null ? (CreditMemo) xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
        // The duplicate check runs even when nothing was found, and a hit aborts the row by
        // exception rather than returning.
        if (PRIVERIOBuilder.CheckAndAlertDuplicate(job.JobContext, creditMemo))
        {
          LOG.Debug("Skipping Duplicate transaction at Row Number -> {0}", creditMemoEntity.RowNumber);
          throw new DuplicateEntityException();
        }
      }
      // DUPLICATE discards any fetched memo and builds a fresh one. Otherwise the fetched memo is
      // modified in place, and importType becomes UPDATE so the context knows.
      if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || creditMemo == null)
      {
        LOG.Debug(LogMessages.BUILD_INSERT, creditMemoEntity.RowNumber);
        creditMemo = new CreditMemo()
        {
          RefNumber = creditMemoEntity.Number
        };
      }
      else
      {
        LOG.Debug(LogMessages.BUILD_UPDATE, "ListId", creditMemoEntity.RowNumber);
        importType = "UPDATE";
      }
      // Assigned on both paths; the same RequestId later keys the custom fields.
      creditMemo.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
      creditMemo.BillAddr = new Dalteren.PRIVERIO.FieldAddr(creditMemoEntity.BillAddressLine1, creditMemoEntity.BillAddressLine2, creditMemoEntity.BillAddressLine3, (string) null, creditMemoEntity.BillAddressCity, creditMemoEntity.BillAddressState, creditMemoEntity.BillAddressCountry, creditMemoEntity.BillAddressPostalCode);
      creditMemo.ShipAddr = new Dalteren.PRIVERIO.FieldAddr(creditMemoEntity.ShipAddressLine1, creditMemoEntity.ShipAddressLine2, creditMemoEntity.ShipAddressLine3, (string) null, creditMemoEntity.ShipAddressCity, creditMemoEntity.ShipAddressState, creditMemoEntity.ShipAddressCountry, creditMemoEntity.ShipAddressPostalCode);
      // The context's tax mode is derived from IsTaxIncluded.
      BuilderContext builderContext = new BuilderContext(creditMemoEntity.Customer, creditMemoEntity.Number, (QBEntity) creditMemo.BillAddr, true)
      {
        LineNumber = creditMemoEntity.RowNumber,
        GlobalTaxCalculation = EnumConverterHelper.GetGlobalTaxCalculation(creditMemoEntity.IsTaxIncluded),
        ImportType = importType
      };
      // InitEntity adds currency, ship address, email and phone so the customer builder has those
      // details along with the customer name.
      creditMemo.Customer = FieldCustomerBuilder.GetField(job, builderContext.InitEntity(creditMemoEntity.Currency, creditMemo.ShipAddr, creditMemoEntity.EmailAddr, creditMemoEntity.Phone));
      // Only APPEND on a fetched memo that already has lines keeps them and adds the new ones
      // after. Every other case replaces the lines and clears the item group lines.
      if (importSetting.InsertStrategy == InsertStrategy.APPEND && creditMemo.SalesLines != null)
        creditMemo.SalesLines.AddRange(SalesLineBuilder.GetField(job, priverioEntities, builderContext));
      else
      {
        creditMemo.SalesLines = SalesLineBuilder.GetField(job, priverioEntities, builderContext, (FieldRefEntity) null);
        creditMemo.SalesItemGroupLines = null;
      }
      List<SalesLine> shippingDiscountLines = FieldShippingDiscountBuilder.GetField(job, priverioEntities, builderContext);
      // These lines are added only when SalesLines is non-null, so they are dropped if the line
      // builder returned null.
      if (shippingDiscountLines != null && shippingDiscountLines.Count > 0 && creditMemo.SalesLines != null)
        creditMemo.SalesLines.AddRange(shippingDiscountLines);
      creditMemo.Class = FieldClassBuilder.GetField(job, builderContext.Init(creditMemoEntity.TxnClass));
      creditMemo.ARAccount = FieldAccountBuilder.GetField(job, builderContext.Init(creditMemoEntity.ARAccount));
      creditMemo.Template = FieldTemplateBuilder.GetField(job, builderContext.Init(creditMemoEntity.Template));
      creditMemo.TxnDate = creditMemoEntity.TxnDate;
      creditMemo.IsPending = EnumConverterHelper.BooleanString(creditMemoEntity.IsPending);
      creditMemo.PONumber = creditMemoEntity.PONumber;
      creditMemo.Terms = FieldTermsBuilder.GetField(job, builderContext.Init(creditMemoEntity.Terms));
      creditMemo.DueDate = creditMemoEntity.DueDate;
      creditMemo.SalesRep = FieldSalesRepBuilder.GetField(job, builderContext.Init(creditMemoEntity.SalesRep));
      creditMemo.FOB = creditMemoEntity.FOB;
      creditMemo.ShipDate = creditMemoEntity.ShipDate;
      creditMemo.ShipMethod = FieldShipMethodBuilder.GetField(job, builderContext.Init(creditMemoEntity.ShipMethod));
      creditMemo.ItemSalesTax = FieldItemSalesTaxBuilder.GetField(job, builderContext.Init(creditMemoEntity.ItemSalesTax));
      creditMemo.Memo = creditMemoEntity.Memo;
      // An email on the row wins. Otherwise the resolved customer's email is used, and it stays
      // null if neither exists.
      string emailAddr = creditMemoEntity.EmailAddr;
      if (emailAddr == null)
      {
        Dalteren.PRIVERIO.FieldRefEntity customer = creditMemo.Customer;
        emailAddr = customer != null ? customer.EmailAddr : null;
      }
      creditMemo.EmailAddr = emailAddr;
      creditMemo.CustomerMsg = FieldCustomerMsgBuilder.GetField(job, builderContext.Init(creditMemoEntity.CustomerMsg));
      creditMemo.IsToBePrinted = EnumConverterHelper.BooleanString(creditMemoEntity.IsToBePrinted);
      creditMemo.IsToBeEmailed = EnumConverterHelper.BooleanString(creditMemoEntity.IsToBeEmailed);
      creditMemo.CustomerSalesTaxCode = FieldSalesTaxCodeBuilder.GetField(job, builderContext.Init(creditMemoEntity.CustomerSalesTaxCode));
      creditMemo.Other = creditMemoEntity.Other;
      // Same fallback for the rate: the row's value first, then ExgRate from the memo's Currency
      // reference.
      string exchangeRate = creditMemoEntity.ExchangeRate;
      if (exchangeRate == null)
      {
        Dalteren.PRIVERIO.FieldRefEntity currency = creditMemo.Currency;
        exchangeRate = currency != null ? currency.ExgRate : null;
      }
      creditMemo.ExchangeRate = exchangeRate;
      creditMemo.IsTaxIncluded = EnumConverterHelper.BooleanStringForTaxIncluded(creditMemoEntity.IsTaxIncluded);
      creditMemo.CustomFields = CustomFieldBuilder.GetField(job, creditMemoEntity.CustomFields, creditMemo.RequestId);
      // Warnings are copied onto the entity, whose list is created on first use. The row still
      // succeeds.
      int? count = builderContext.Warnings?.Count;
      if (count > 0)
        (creditMemoEntity.Warnings ?? (creditMemoEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
      count = builderContext.ExecutionErrors?.Count;
      // Errors are checked only after every field has been attempted, so one exception reports all
      // of the row's errors together.
      if (count > 0)
      {
        LOG.Debug("Build AddInventorySites failed for entity RowNumber: {0} with errorCount: {1}", creditMemoEntity.RowNumber, builderContext.ExecutionErrors?.Count);
        throw new ImportException(builderContext.ExecutionErrors);
      }
      LOG.Debug("Build CreditMemoBuilder Ending for RowNumber {0}", creditMemoEntity.RowNumber);
      return creditMemo;
    }
  }
}
