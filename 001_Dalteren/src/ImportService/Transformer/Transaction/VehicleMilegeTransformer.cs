/*
 * Builds a vehicle mileage add or modify request element from one mileage entity for an import
 * job. A null TxnID selects the add tag names. The ID and edit sequence, the four references, trip
 * dates, distance, notes and billable status are then appended under the inner element. That
 * element sits inside the returned root, which carries the requestID attribute.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
    class VehicleMilegeTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(VehicleMilegeTransformer));


        public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // The cast throws InvalidCastException if the caller passes any other entity type.
            VehicleMilege VehicleMilege = (VehicleMilege)qbEntity;
            // Only a null TxnID counts as new; an empty string still gives a modify request.
            bool addRq = VehicleMilege.TxnID == null;
            LOG.Debug("Start building xml for VehicleMilege {0}. RequestID:{1}, addRq:{2}", VehicleMilege.RefNumber, VehicleMilege.RequestId, addRq);
            XmlElement rootElement = xmlDoc.CreateElement(addRq ? "VehicleMileageAddRq" : "VehicleMileageModRq");

            rootElement.SetAttribute("requestID", VehicleMilege.RequestId);
            XmlElement VehicleMilegeAdd = xmlDoc.CreateElement(addRq ? "VehicleMileageAdd" : "VehicleMileageMod");
            rootElement.AppendChild(VehicleMilegeAdd);

            AppendStringWoCheck(xmlDoc, VehicleMilegeAdd, "TxnID", VehicleMilege.TxnID, 1, job);//Max length 36
            AppendStringWoCheck(xmlDoc, VehicleMilegeAdd, "EditSequence", VehicleMilege.EditSequence, 1, job);//Max length 16

            AppendRef(xmlDoc, VehicleMilegeAdd, "VehicleRef", VehicleMilege.Vehicle, 1, job);//Max length 31
            AppendRef(xmlDoc, VehicleMilegeAdd, "CustomerRef", VehicleMilege.Customer, 1, job);//Max length 31
            AppendRef(xmlDoc, VehicleMilegeAdd, "ItemRef", VehicleMilege.Item, 3, job);//Max length 31
            AppendRef(xmlDoc, VehicleMilegeAdd, "ClassRef", VehicleMilege.Class, 1, job);//Max length 31

            AppendDate(xmlDoc, VehicleMilegeAdd, "TripStartDate", VehicleMilege.TripStartDate, 1, job);//Max length 10
            AppendDate(xmlDoc, VehicleMilegeAdd, "TripEndDate", VehicleMilege.TripEndDate, 1, job);//Max length 10
            // Distance is sent one way or the other. A non-empty TotalMiles, say "120", is written
            // alone and both odometer values are ignored. When TotalMiles is null or empty,
            // OdometerStart and OdometerEnd are written instead, whatever they hold.
            if (!string.IsNullOrEmpty(VehicleMilege.TotalMiles))
            {
                AppendNumber(xmlDoc, VehicleMilegeAdd, "TotalMiles", VehicleMilege.TotalMiles, 1, job);//Max length 38,6
            }
            else
            {
                AppendNumber(xmlDoc, VehicleMilegeAdd, "OdometerStart", VehicleMilege.OdometerStart, 1, job);//Max length 38,6
                AppendNumber(xmlDoc, VehicleMilegeAdd, "OdometerEnd", VehicleMilege.OdometerEnd, 1, job);//Max length 38,6
            }

            AppendString(xmlDoc, VehicleMilegeAdd, "Notes", VehicleMilege.Notes, 4095, 1, job); //Max length 4095
            AppendString(xmlDoc, VehicleMilegeAdd, "BillableStatus", VehicleMilege.BillableStatus, 13, 1, job); //Max length 13

            LOG.Debug("Finished building xml for VehicleMilege {0}", VehicleMilege.RefNumber);
            return rootElement;

        }
    }
}
