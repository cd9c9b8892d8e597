/*
 * Builds the XML request element for one account transfer, as an add request when TxnID is null
 * and a modify request otherwise. Both accounts, class, amount and memo are appended in a fixed
 * order under one body element. The caller receives the element unattached.
 */
using System.Xml;

using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
  class TransferTransformer : XMLTransformer
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(TransferTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
    {
      // The cast throws InvalidCastException if a different entity type is passed.
      Transfer transfer = (Transfer)qbEntity;
      bool addRq = transfer.TxnID == null;

      LOG.Debug("build request for transfer #{0} reqID {1}, isAdd {2}",
                new object[] { transfer.RefNumber, transfer.RequestId, addRq });

      XmlElement requestElement = xmlDoc.CreateElement(addRq ? "TransferAddRq" : "TransferModRq");
      requestElement.SetAttribute("requestID", transfer.RequestId);
      XmlElement TransferAdd = xmlDoc.CreateElement(addRq ? "TransferAdd" : "TransferMod");
      requestElement.AppendChild(TransferAdd);
      AppendStringWoCheck(xmlDoc, TransferAdd, "TxnID", transfer.TxnID, 1, job);
      AppendStringWoCheck(xmlDoc, TransferAdd, "EditSequence", transfer.EditSequence, 1, job);
      AppendDate(xmlDoc, TransferAdd, "TxnDate", transfer.TxnDate, 1, job);
      AppendRef(xmlDoc, TransferAdd, "TransferFromAccountRef", transfer.TransferFromAccount, 1, job);
      AppendRef(xmlDoc, TransferAdd, "TransferToAccountRef", transfer.TransferToAccount, 1, job);
      AppendRef(xmlDoc, TransferAdd, "ClassRef", transfer.Class, 1, job);
      // Amount goes through AppendAmount instead of a length-checked string call, unlike the text
      // fields around it.
      AppendAmount(xmlDoc, TransferAdd, "Amount", transfer.Amount, 1, job);
      AppendString(xmlDoc, TransferAdd, "Memo", transfer.Memo, 4095, 1, job);

      // RefNumber appears only in the log; the request itself carries no RefNumber element.
      LOG.Debug("successfully built request for transfer #{0}", new object[] { transfer.RefNumber});

      return requestElement;
    }
  }
}
