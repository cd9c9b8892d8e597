using System.Xml;

using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
  /// <summary>
  /// Builds one transfer add or modify request element.
  /// </summary>
  class TransferTransformer : XMLTransformer
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(TransferTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
    {
      Transfer obj = (Transfer)qbEntity;
      // A null TxnID makes this an add; any other value produces a modify request for that record.
      bool addRq = obj.TxnID == null;

      LOG.Debug("build request for transfer #{0} reqID {1}, isAdd {2}",
                new object[] { obj.RefNumber, obj.RequestId, addRq });

      XmlElement requestElement = xmlDoc.CreateElement(addRq ? "TransferAddRq" : "TransferModRq");
      requestElement.SetAttribute("requestID", @obj.RequestId);
      XmlElement TransferAdd = xmlDoc.CreateElement(addRq ? "TransferAdd" : "TransferMod");
      requestElement.AppendChild(TransferAdd);
      // Element order follows the request schema; the from and to account refs must stay in this
      // order.
      AppendStringWoCheck(xmlDoc, TransferAdd, "TxnID", @obj.TxnID, 1, job);
      AppendStringWoCheck(xmlDoc, TransferAdd, "EditSequence", @obj.EditSequence, 1, job);
      AppendDate(xmlDoc, TransferAdd, "TxnDate", obj.TxnDate, 1, job);
      AppendRef(xmlDoc, TransferAdd, "TransferFromAccountRef", obj.TransferFromAccount, 1, job);
      AppendRef(xmlDoc, TransferAdd, "TransferToAccountRef", obj.TransferToAccount, 1, job);
      AppendRef(xmlDoc, TransferAdd, "ClassRef", obj.Class, 1, job);
      AppendAmount(xmlDoc, TransferAdd, "Amount", obj.Amount, 1, job);
      AppendString(xmlDoc, TransferAdd, "Memo", obj.Memo, 4095, 1, job);

      LOG.Debug("successfully built request for transfer #{0}", new object[] { obj.RefNumber});

      return requestElement;
    }
  }
}
