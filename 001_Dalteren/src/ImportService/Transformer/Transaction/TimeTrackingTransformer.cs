using System.Xml;

using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
  /// <summary>
  /// Builds one time tracking add or modify request element.
  /// </summary>
  class TimeTrackingTransformer : XMLTransformer
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(TimeTrackingTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
    {
      TimeTracking obj = (TimeTracking)qbEntity;
      // A null TxnID makes this an add; otherwise TxnID and EditSequence identify the record being
      // modified.
      bool addRq = obj.TxnID == null;

      LOG.Debug("build request for time tracking #{0} reqID {1}, isAdd {2}",
                new object[] { obj.RefNumber, obj.RequestId, addRq });

      XmlElement requestElement = xmlDoc.CreateElement(addRq ? "TimeTrackingAddRq" : "TimeTrackingModRq");
      requestElement.SetAttribute("requestID", @obj.RequestId);
      XmlElement TimeTrackingAdd = xmlDoc.CreateElement(addRq ? "TimeTrackingAdd" : "TimeTrackingMod");
      requestElement.AppendChild(TimeTrackingAdd);
      // Fields are appended in schema order, so keep TxnID and EditSequence first and add new
      // fields in their schema position.
      AppendStringWoCheck(xmlDoc, TimeTrackingAdd, "TxnID", @obj.TxnID, 1, job);
      AppendStringWoCheck(xmlDoc, TimeTrackingAdd, "EditSequence", @obj.EditSequence, 1, job);
      AppendDate(xmlDoc, TimeTrackingAdd, "TxnDate", obj.TxnDate, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "EntityRef", obj.Entity, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "CustomerRef", obj.Customer, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "ItemServiceRef", obj.ItemService, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "Duration", obj.Duration, 13, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "ClassRef", obj.Class, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "PayrollItemWageRef", obj.PayrollItemWage, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "Notes", obj.Notes, 4095, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "BillableStatus", obj.BillableStatus, 13, 6, job);
      AppendString(xmlDoc, TimeTrackingAdd, "IsBillable", obj.IsBillable, 13, 1, job);

      LOG.Debug("successfully built request for time tracking #{0}", new object[] { obj.RefNumber});

      return requestElement;
    }
  }
}
