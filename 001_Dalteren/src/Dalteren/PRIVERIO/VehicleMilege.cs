/*
 * Holds one vehicle mileage transaction read from or written to XML with the root
 * VehicleMileageRet, extending the shared transaction entity. Each property is a plain
 * pass-through to its field, bound by XmlSerializer to the element named in its attribute, so
 * renaming a property changes nothing in the XML but changing an ElementName does. Only the Equals
 * overload holds logic: it tells whether the record belongs to a given vehicle on a given day.
 */
using System;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlSerializer needs this class to be public with a parameterless constructor, here the
    /// implicit one.
    /// </summary>
    [XmlRoot("VehicleMileageRet")]
    public class VehicleMilege : TxnEntity
    {
        private FieldRefEntity vehicle;
        private FieldRefEntity customer;
        private FieldItem item;
        /// <summary>
        /// Underscore prefix because class is a C# keyword; the public property is named Class and
        /// maps to ClassRef.
        /// </summary>
        private FieldRefEntity _class;
        /// <summary>
        /// Dates, odometer readings, miles, rates and amounts are kept as raw element text; nothing
        /// here parses or checks them, so TotalMiles is not derived from the two odometer values.
        /// </summary>
        private string tripStartDate;
        private string tripEndDate;
        private string odometerStart;
        private string odometerEnd;
        private string totalMiles;
        private string notes;
        private string billableStatus;
        private string standardMileageRate;
        private string standardMileageTotalAmount;
        private string billableRate;
        private string billableAmount;

        [XmlElement(ElementName = "VehicleRef")]
        public FieldRefEntity Vehicle
        {
            get { return vehicle; }
            set { vehicle = value; }
        }

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        [XmlElement(ElementName = "ItemRef")]
        public FieldItem Item
        {
            get { return item; }
            set { item = value; }
        }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return _class; }
            set { _class = value; }
        }

        [XmlElement(ElementName = "TripStartDate")]
        public string TripStartDate
        {
            get { return tripStartDate; }
            set { tripStartDate = value; }
        }

        [XmlElement(ElementName = "TripEndDate")]
        public string TripEndDate
        {
            get { return tripEndDate; }
            set { tripEndDate = value; }
        }

        [XmlElement(ElementName = "OdometerStart")]
        public string OdometerStart
        {
            get { return odometerStart; }
            set { odometerStart = value; }
        }

        [XmlElement(ElementName = "OdometerEnd")]
        public string OdometerEnd
        {
            get { return odometerEnd; }
            set { odometerEnd = value; }
        }

        [XmlElement(ElementName = "TotalMiles")]
        public string TotalMiles
        {
            get { return totalMiles; }
            set { totalMiles = value; }
        }

        [XmlElement(ElementName = "Notes")]
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus
        {
            get { return billableStatus; }
            set { billableStatus = value; }
        }

        [XmlElement(ElementName = "StandardMileageRate")]
        public string StandardMileageRate
        {
            get { return standardMileageRate; }
            set { standardMileageRate = value; }
        }

        [XmlElement(ElementName = "StandardMileageTotalAmount")]
        public string StandardMileageTotalAmount
        {
            get { return standardMileageTotalAmount; }
            set { standardMileageTotalAmount = value; }
        }

        [XmlElement(ElementName = "BillableRate")]
        public string BillableRate
        {
            get { return billableRate; }
            set { billableRate = value; }
        }

        [XmlElement(ElementName = "BillableAmount")]
        public string BillableAmount
        {
            get { return billableAmount; }
            set { billableAmount = value; }
        }

        /// <summary>
        /// Determined function to compare particular Vehicle mileage with date and vehicle
        /// </summary>
        /// <param name="vehicle"></param>
        /// <param name="txnStrDate"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public bool Equals(string vehicle, string txnStrDate, string dateFormat)
        {
            // Matches a record when txnStrDate parses with exactly dateFormat, equals TxnDate, and
            // the vehicle full name matches case-sensitively. A null or unparsable date, or one in
            // another format, gives false; a null provider means the current culture. TxnDate is
            // read with the invariant culture and only the date parts are compared.
            DateTime dtIndex;
            // The && order matters: a bad date stops evaluation before Vehicle is touched, while a
            // good date with a null Vehicle throws. With dateFormat "MM/dd/yyyy", text written as
            // year-month-day fails the exact parse and returns false. This overload takes three
            // strings and does not override object.Equals, so collection lookups and equality
            // checks will not call it.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out dtIndex) &&
                IsOnDay(dtIndex) &&
                this.Vehicle.FullName == vehicle)
                return true;
            else
                return false;
        }
    }
}
