/*
 * Converts a TimeTracking entity into one time tracking request element, using the add names when
 * TxnID is null and the modify names otherwise. BuildXML creates the outer request and inner
 * element, then appends every field in a fixed sequence through helpers from the XMLTransformer
 * base. There are no settings-dependent fields and no child lines. The returned element is created
 * in the caller's XmlDocument but left for the caller to attach.
 */
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer.Field;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using LiteDB;
using ImportService.Transformer;

namespace ImportService.Transformer.Transaction
{
	class TimeTrackingTransformer : XMLTransformer 
	{
		private static JobLogger LOG = JobLogger.getLogger(typeof(TimeTrackingTransformer));

		/* build XML for QB 
 			<TimeTrackingAddRq requestID="">
			<TimeTrackingAdd>
			<TxnID/>
			<EditSequence/>
			<TxnDate/>
			<EntityRef>
			<ListID | 
			<FullName>
			</EntityRef>
			<CustomerRef>
			<ListID | 
			<FullName>
			</CustomerRef>
			<ItemServiceRef>
			<ListID | 
			<FullName>
			</ItemServiceRef>
			<Duration/>
			<ClassRef>
			<ListID | 
			<FullName>
			</ClassRef>
			<PayrollItemWageRef>
			<ListID | 
			<FullName>
			</PayrollItemWageRef>
			<Notes/>
			<BillableStatus/>
			<IsBillable/>
 			</TimeTrackingAdd>
 			</TimeTrackingAddRq>
		 */
		public static XmlElement BuildXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
		{
			// The cast requires a TimeTracking, and the TxnID check decides both element names
			// below.
			TimeTracking timeTracking = (TimeTracking) qbEntity;
			bool addRq = timeTracking.TxnID == null;

			// RefNumber is used only in these debug lines; no RefNumber element is written for
			// time tracking.
			LOG.Debug(Messages.DEBUG_BUILDER_ENTRY_QBENTITY, timeTracking.RefNumber, timeTracking.RequestId, addRq);

			XmlElement request = xmlDoc.CreateElement(addRq ? Messages.XML_TIMETRACKING_ADDRQ : Messages.XML_TIMETRACKING_MODRQ);
			request.SetAttribute(Messages.XML_REQUESTID, timeTracking.RequestId);

			XmlElement TimeTrackingAdd = xmlDoc.CreateElement(addRq ? Messages.XML_TIMETRACKING_ADD : Messages.XML_TIMETRACKING_MOD);
			request.AppendChild(TimeTrackingAdd);
			// Calls run in the layout order shown above, so reordering them reorders the children
			// in the output.
			AppendStringWoCheck(xmlDoc, TimeTrackingAdd, Messages.XML_TXNID, timeTracking.TxnID, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendStringWoCheck(xmlDoc, TimeTrackingAdd, Messages.XML_E_SEQUENCE, timeTracking.EditSequence, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendDate(xmlDoc, TimeTrackingAdd, Messages.XML_TXNDATE, timeTracking.TxnDate, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendRef(xmlDoc, TimeTrackingAdd, Messages.XML_ENTITYREF, timeTracking.Entity, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendRef(xmlDoc, TimeTrackingAdd, Messages.XML_CUSTOMERREF, timeTracking.Customer, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendRef(xmlDoc, TimeTrackingAdd, Messages.XML_ITEMSERVICEREF, timeTracking.ItemService, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			// Duration goes through AppendString with its own max length, like Notes, rather than
			// through AppendDate or AppendAmount.
			AppendString(xmlDoc, TimeTrackingAdd, Messages.XML_DURATION, timeTracking.Duration, Messages.XML_DURATION_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendRef(xmlDoc, TimeTrackingAdd, Messages.XML_CLASSREF, timeTracking.Class, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendRef(xmlDoc, TimeTrackingAdd, Messages.XML_PAYROLLITEMWAGEREF, timeTracking.PayrollItemWage, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			AppendString(xmlDoc, TimeTrackingAdd, Messages.XML_NOTES, timeTracking.Notes, Messages.XML_NOTES_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);
			// BillableStatus is the only field here passed REQRESP_NO_ABORT; every other field
			// uses REQRESP_NOCHECK.
			AppendString(xmlDoc, TimeTrackingAdd, Messages.XML_BILLABLESTATUS, timeTracking.BillableStatus, Messages.XML_BILLABLESTATUS_MAX_LENGTH, Messages.REQRESP_NO_ABORT, job, Messages.ERR_LABEL_TimeTracking);
			AppendString(xmlDoc, TimeTrackingAdd, Messages.XML_ISBILLABLE, timeTracking.IsBillable, Messages.XML_ISBILLABLE_MAX_LENGTH, Messages.REQRESP_NOCHECK, job, Messages.ERR_LABEL_TimeTracking);

			LOG.Debug(Messages.DEBUG_BUILDER_EXIT_QBENTITY, timeTracking.RefNumber);
			return request;
		}
	}
}
