/*
 * Builds the XML request element for one time-tracking entry. A null TxnID selects an add request
 * and any other value selects a modify request. Its flat list of fields is appended in a fixed
 * order under a single body element, with no line items. The element is returned unattached, so
 * the caller must insert it into xmlDoc.
 */
using System.Xml;

using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
  class TimeTrackingTransformer : XMLTransformer
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(TimeTrackingTransformer));

    public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
    {
      // The cast throws InvalidCastException for any other entity type.
      TimeTracking timeTracking = (TimeTracking)qbEntity;
      bool addRq = timeTracking.TxnID == null;

      LOG.Debug("build request for time tracking #{0} reqID {1}, isAdd {2}",
                new object[] { timeTracking.RefNumber, timeTracking.RequestId, addRq });

      XmlElement requestElement = xmlDoc.CreateElement(addRq ? "TimeTrackingAddRq" : "TimeTrackingModRq");
      requestElement.SetAttribute("requestID", timeTracking.RequestId);
      XmlElement TimeTrackingAdd = xmlDoc.CreateElement(addRq ? "TimeTrackingAdd" : "TimeTrackingMod");
      // The body is attached first and filled afterwards; the call order below sets the order of
      // the child elements.
      requestElement.AppendChild(TimeTrackingAdd);
      AppendStringWoCheck(xmlDoc, TimeTrackingAdd, "TxnID", timeTracking.TxnID, 1, job);
      AppendStringWoCheck(xmlDoc, TimeTrackingAdd, "EditSequence", timeTracking.EditSequence, 1, job);
      AppendDate(xmlDoc, TimeTrackingAdd, "TxnDate", timeTracking.TxnDate, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "EntityRef", timeTracking.Entity, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "CustomerRef", timeTracking.Customer, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "ItemServiceRef", timeTracking.ItemService, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "Duration", timeTracking.Duration, 13, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "ClassRef", timeTracking.Class, 1, job);
      AppendRef(xmlDoc, TimeTrackingAdd, "PayrollItemWageRef", timeTracking.PayrollItemWage, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "Notes", timeTracking.Notes, 4095, 1, job);
      AppendString(xmlDoc, TimeTrackingAdd, "BillableStatus", timeTracking.BillableStatus, 13, 6, job);
      // IsBillable goes through the same length-checked string path as the other text fields, not
      // the unchecked one used for TxnID.
      AppendString(xmlDoc, TimeTrackingAdd, "IsBillable", timeTracking.IsBillable, 13, 1, job);

      // RefNumber is only logged here; no RefNumber element is written for a time-tracking
      // request.
      LOG.Debug("successfully built request for time tracking #{0}", new object[] { timeTracking.RefNumber});

      return requestElement;
    }
  }
}
