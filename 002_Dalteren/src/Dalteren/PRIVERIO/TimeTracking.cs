/*
 * Binds a TimeTrackingRet XML element to a time entry, on top of the shared transaction fields.
 * The entry records the worker, customer, service item, duration, class, payroll wage item, notes
 * and billing state. Its one method matches an entry against a name and a date given as text.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("TimeTrackingRet")]
    public class TimeTracking : TxnEntity
    {
        /// <summary>
        /// True only when four things hold: txnStrDate parses exactly in dateFormat with the
        /// current culture (the provider is null), TxnDate parses with the invariant culture, both
        /// fall on the same day with times ignored, and Entity is set with a FullName equal to
        /// entity by ordinal comparison. A null Entity or either parse failing gives false.
        /// </summary>
        public bool Equals(string entity, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            DateTime ownDate;
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate))
                if (DateTime.TryParse(TxnDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out ownDate)
                    && ownDate.Date.Equals(txnDate.Date) && Entity != null && Entity.FullName == entity)
                    return true;
            return false;
        }


        [XmlElement(ElementName = "EntityRef")]
        public FieldRefEntity Entity { get; set; }

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        [XmlElement(ElementName = "ItemServiceRef")]
        public FieldRefEntity ItemService { get; set; }

        [XmlElement(ElementName = "Duration")]
        public String Duration { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "PayrollItemWageRef")]
        public FieldRefEntity PayrollItemWage { get; set; }

        [XmlElement(ElementName = "Notes")]
        public string Notes { get; set; }

        [XmlElement(ElementName = "BillableStatus")]
        public String BillableStatus { get; set; }

        [XmlElement(ElementName = "IsBillable")]
        public String IsBillable { get; set; }

        [XmlElement(ElementName = "IsBilled")]
        public String IsBilled { get; set; }
    }
}
