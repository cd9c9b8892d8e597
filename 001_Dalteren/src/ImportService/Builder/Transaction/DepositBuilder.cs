/*
 * Builds a Deposit request object from one group of parsed deposit rows, for insert or update.
 * Header fields come from the first entity, while each entity in the list becomes one deposit
 * line. An existing deposit is looked up by TxnID, or by date and the ReceivedFrom name. It is
 * reused unless the insert strategy is DUPLICATE. A shared BuilderContext gathers warnings, which
 * are copied to the first entity, and execution errors, which fail the row.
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
  internal class DepositBuilder : PRIVERIOBuilder
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof (DepositBuilder));

    /// <summary>
    /// Throws ImportInterruptedException when stopped, DuplicateEntityException on a duplicate, and
    /// ImportException when field builders recorded errors. The list must be non-empty, and every
    /// element must be a DepositEntity because the line loop casts each one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static QBEntity GetQBEntity(
      ImportJob job,
      string messageId,
      List<PRIVERIOEntity> priverioEntities)
    {
      if (job.IsStopped)
        throw new ImportInterruptedException();
      DepositEntity depositEntity = (DepositEntity) priverioEntities[0];
      // Trimmed on the entity so RefNumber and the log use the same value.
      depositEntity.Number = BuilderUtils.TrimActual(depositEntity.Number);
      LOG.Debug("Build Deposit QBEntity for data - RefNumber  : {0}, RowNumber : {1} MessageId - {2}", depositEntity.Number, depositEntity.RowNumber, messageId);
      ImportSetting importSetting = job.JobContext.ImportSetting;
      Deposit deposit = null;
      string importType = null;
      if (!string.IsNullOrEmpty(PRIVERIOBuilder.CheckForUpdate(job, EntityType.Deposit, depositEntity)))
      {
        bool findByTxnId = importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID;
        // No reference-number strategy exists here. Anything other than TXN_ID searches by TxnDate
        // and the first row's ReceivedFrom.
        string xmlString = findByTxnId ? PRIVERIOBuilder.FindTxnById("DepositQueryRq", depositEntity.Id) : PRIVERIOBuilder.FindTxnByDateAndEntity("DepositQueryRq", depositEntity.TxnDate, importSetting.DateFormat, depositEntity.ReceivedFrom);
        XmlSerializer xmlSerializer = new XmlSerializer(typeof (Deposit));
        System.Xml.XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(xmlString, "DepositQueryRs", "DepositRet");
        // A missing DepositRet leaves deposit null, which sends the row down the insert branch.
        deposit = xmlReader != null ? (Deposit) xmlSerializer.Deserialize(xmlReader.ReadSubtree()) : null;
        if (PRIVERIOBuilder.CheckAndAlertDuplicate(job.JobContext, deposit))
        {
          LOG.Debug("Skipping Duplicate transaction at Row Number -> {0}", depositEntity.RowNumber);
          throw new DuplicateEntityException();
        }
      }
      // DUPLICATE always builds a new deposit. Otherwise a fetched one is updated and importType
      // is set to UPDATE for the context.
      if (importSetting.InsertStrategy == InsertStrategy.DUPLICATE || deposit == null)
      {
        LOG.Debug(LogMessages.BUILD_INSERT, depositEntity.RowNumber);
        deposit = new Deposit()
        {
          RefNumber = depositEntity.Number
        };
      }
      else
      {
        LOG.Debug(LogMessages.BUILD_UPDATE, "ListId", depositEntity.RowNumber);
        importType = "UPDATE";
      }
      deposit.RequestId = PRIVERIOBuilder.AddToRequestMap(job, priverioEntities, messageId);
      deposit.TxnDate = depositEntity.TxnDate;
      // The context is built from the reference number alone, with no customer or address, unlike
      // the sales transaction builders.
      BuilderContext builderContext = new BuilderContext(depositEntity.Number, false)
      {
        LineNumber = depositEntity.RowNumber,
        ImportType = importType
      };
      DepositBuilder.CheckOperationSupported(EntityType.Deposit, builderContext);
      deposit.DepositToAccount = FieldAccountBuilder.GetField(job, builderContext.Init(depositEntity.DepositToAccount, "DepositToAccount", "DepositToAccount", true));
      deposit.Currency = FieldCurrencyBuilder.GetField(job, builderContext.Init(depositEntity.Currency));
      // The exchange rate on the row wins. Otherwise the resolved currency's ExgRate is used, or
      // null.
      string exchangeRate = depositEntity.ExchangeRate;
      if (exchangeRate == null)
      {
        Dalteren.PRIVERIO.FieldRefEntity currency = deposit.Currency;
        exchangeRate = currency != null ? currency.ExgRate : null;
      }
      deposit.ExchangeRate = exchangeRate;
      deposit.Memo = depositEntity.Memo;
      Dalteren.PRIVERIO.FieldRefEntity cashBackAccount = FieldAccountBuilder.GetField(job, builderContext.Init(depositEntity.CashBackAccount));
      // CashBack is created only when the account resolves to a record with a ListID. Otherwise
      // the row's cash-back memo and amount are ignored.
      if (cashBackAccount != null && !string.IsNullOrEmpty(cashBackAccount.ListID))
      {
        deposit.CashBack = new Dalteren.PRIVERIO.CashBack();
        deposit.CashBack.Account = cashBackAccount;
        deposit.CashBack.Memo = depositEntity.CashBackMemo;
        deposit.CashBack.Amount = BuilderUtils.NumberTrim(depositEntity.CashBackAmount);
      }
      List<DepositLine> depositLineList = new List<DepositLine>();
      // Each entity, including the first, produces one line. A row with PaymentTxnID only links
      // the existing payment and skips account, amount and the other fields. If the payment is not
      // found, the line is still added with nothing set.
      foreach (DepositEntity lineEntity in priverioEntities)
      {
        DepositLine depositLine = new DepositLine();
        if (!string.IsNullOrEmpty(lineEntity.PaymentTxnID))
        {
          Dalteren.PRIVERIO.LinkedTxn linkedPayment = FieldLinkedTxnBuilder.GetLinkedPayment(job, builderContext.InitLinkTxn(lineEntity.PaymentTxnID));
          if (linkedPayment != null)
            depositLine.PaymentTxnID = linkedPayment.TxnID;
        }
        else
        {
          depositLine.Account = FieldAccountBuilder.GetField(job, builderContext.Init(lineEntity.DepositFromAccount, (string) null, "DepositFromAccount", true));
          depositLine.Amount = BuilderUtils.NumberTrim(lineEntity.Amount);
          depositLine.CheckNumber = lineEntity.CheckNumber;
          depositLine.Class = FieldClassBuilder.GetField(job, builderContext.Init(lineEntity.TxnClass));
          depositLine.Entity = FieldNameEntityBuilder.GetField(job, builderContext.Init(lineEntity.ReceivedFrom), EntityType.None);
          depositLine.Memo = lineEntity.LineMemo;
          depositLine.PaymentMethod = FieldPaymentMethodBuilder.GetField(job, builderContext.Init(lineEntity.PaymentMethod));
        }
        depositLineList.Add(depositLine);
      }
      // APPEND keeps a fetched deposit's lines and adds the new ones after them. In every other
      // case the new list replaces them.
      if (importSetting.InsertStrategy == InsertStrategy.APPEND && deposit.DepositLines != null && depositLineList != null)
        deposit.DepositLines.AddRange(depositLineList);
      else if (depositLineList != null)
        deposit.DepositLines = depositLineList;
      // Warnings go onto the first entity, whose list is created if absent, without failing the
      // row.
      int? count = builderContext.Warnings?.Count;
      if (count > 0)
        (depositEntity.Warnings ?? (depositEntity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
      count = builderContext.ExecutionErrors?.Count;
      // Any execution error from any line or header field fails the whole deposit here.
      if (count > 0)
      {
        LOG.Debug("Build AddInventorySites failed for entity RowNumber: {0} with errorCount: {1}", depositEntity.RowNumber, builderContext.ExecutionErrors?.Count);
        throw new ImportException(builderContext.ExecutionErrors);
      }
      LOG.Debug("Build DepositBuilder Ending for RowNumber {0}", depositEntity.RowNumber);
      return deposit;
    }
  }
}
