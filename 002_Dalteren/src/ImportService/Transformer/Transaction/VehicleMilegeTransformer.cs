/*
 * Builds a vehicle mileage add or modify request element from a VehicleMilege entity for the
 * caller's XmlDocument. A null TxnID selects the add form, and both the request and inner element
 * names follow that choice. The inner element then receives the transaction keys, references, trip
 * dates, mileage, notes and billing status through the inherited Append helpers, each given the
 * job. The request element is returned unattached.
 */
using System;
using Dalteren.PRIVERIO;
using System.Xml;
using Dalteren.Common;

namespace ImportService.Transformer.Transaction
{
	class VehicleMilegeTransformer : XMLTransformer
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(VehicleMilegeTransformer));

		public static XmlElement  BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			VehicleMilege m_VehicleMilege = (VehicleMilege)qbEntity;
			bool addRq = m_VehicleMilege.TxnID==null;

			LOG.Debug("Build Bill {0} RequestId = {1} with addRq = {2}", m_VehicleMilege.RefNumber, m_VehicleMilege.RequestId, addRq);

			/* Build QBXML */

			XmlElement bodyOfRq = xmlDoc.CreateElement(addRq?"VehicleMileageAddRq":"VehicleMileageModRq");
			bodyOfRq.SetAttribute("requestID", m_VehicleMilege.RequestId);
			XmlElement vehicleMileage = xmlDoc.CreateElement(addRq?"VehicleMileageAdd":"VehicleMileageMod");
			bodyOfRq.AppendChild(vehicleMileage);

			// TxnID and EditSequence are passed along even on add requests, where TxnID is null.
			AppendStringWoCheck(xmlDoc, vehicleMileage, "TxnID", m_VehicleMilege.TxnID , 1, job);
			AppendStringWoCheck(xmlDoc, vehicleMileage, "EditSequence", m_VehicleMilege.EditSequence ,1, job);
			AppendRef(xmlDoc, vehicleMileage, "VehicleRef", m_VehicleMilege.Vehicle, 1, job);
			AppendRef(xmlDoc, vehicleMileage, "CustomerRef", m_VehicleMilege.Customer, 1, job);
			AppendRef(xmlDoc, vehicleMileage, "ItemRef", m_VehicleMilege.Item, 3, job);
			AppendRef(xmlDoc, vehicleMileage, "ClassRef", m_VehicleMilege.Class, 1, job);
			AppendDate(xmlDoc, vehicleMileage, "TripStartDate", m_VehicleMilege.TripStartDate, 1, job);
			AppendDate(xmlDoc, vehicleMileage, "TripEndDate", m_VehicleMilege.TripEndDate, 1, job);
			// Mileage is sent only one way: a non-empty TotalMiles is written alone and both
			// odometer readings are left out. For example, a TotalMiles of "" or null falls
			// through to OdometerStart and OdometerEnd instead.
			if (!String.IsNullOrEmpty(m_VehicleMilege.TotalMiles))
				AppendNumber(xmlDoc, vehicleMileage, "TotalMiles", m_VehicleMilege.TotalMiles, 1, job);
			else
			{
				AppendNumber(xmlDoc, vehicleMileage, "OdometerStart", m_VehicleMilege.OdometerStart, 1, job);
				AppendNumber(xmlDoc, vehicleMileage, "OdometerEnd", m_VehicleMilege.OdometerEnd, 1, job);
			}
			AppendString(xmlDoc, vehicleMileage, "Notes", m_VehicleMilege.Notes, 4095, 1, job);
			AppendString(xmlDoc, vehicleMileage, "BillableStatus", m_VehicleMilege.BillableStatus, 13, 1, job);

			LOG.Debug("Done Build Bill {0}", m_VehicleMilege.RefNumber);

			return bodyOfRq;
		}
	}
}
