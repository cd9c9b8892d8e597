/*
 * Binds a VehicleMileageRet XML element to a mileage trip: vehicle, customer, item, class, trip
 * dates, odometer readings, miles, notes and billing amounts, all kept as raw text. Its one method
 * matches a trip against a vehicle name and a date given as text.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("VehicleMileageRet")]
    public class VehicleMilege : TxnEntity
    {
        /// <summary>
        /// True only when txnStrDate parses exactly in dateFormat with the current culture, TxnDate
        /// parses with the invariant culture onto the same day, and Vehicle's FullName equals
        /// vehicle by ordinal comparison. A null Vehicle or either parse failing gives false.
        /// </summary>
        public bool Equals(string vehicle, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            DateTime ownDate;
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate))
                if (DateTime.TryParse(TxnDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out ownDate)
                    && ownDate.Date.Equals(txnDate.Date) && Vehicle != null && Vehicle.FullName == vehicle)
                    return true;
            return false;
        }

        [XmlElement(ElementName = "VehicleRef")]
        public FieldRefEntity Vehicle { get; set; }

        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { get; set; }

        /// <summary>
        /// Item is typed FieldItem, unlike the other references here, which use FieldRefEntity.
        /// </summary>
        [XmlElement(ElementName = "ItemRef")]
        public FieldItem Item { get; set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { get; set; }

        [XmlElement(ElementName = "TripStartDate")]
        public string TripStartDate { get; set; }

        [XmlElement(ElementName = "TripEndDate")]
        public string TripEndDate { get; set; }

        [XmlElement(ElementName = "OdometerStart")]
        public string OdometerStart { get; set; }

        [XmlElement(ElementName = "OdometerEnd")]
        public string OdometerEnd { get; set; }

        /// <summary>
        /// TotalMiles is stored as given; nothing here checks it against OdometerEnd minus
        /// OdometerStart.
        /// </summary>
        [XmlElement(ElementName = "TotalMiles")]
        public string TotalMiles { get; set; }

        [XmlElement(ElementName = "Notes")]
        public string Notes { get; set; }

        [XmlElement(ElementName = "BillableStatus")]
        public string BillableStatus { get; set; }

        [XmlElement(ElementName = "StandardMileageRate")]
        public string StandardMileageRate { get; set; }

        [XmlElement(ElementName = "StandardMileageTotalAmount")]
        public string StandardMileageTotalAmount { get; set; }

        [XmlElement(ElementName = "BillableRate")]
        public string BillableRate { get; set; }

        [XmlElement(ElementName = "BillableAmount")]
        public string BillableAmount { get; set; }
    }
}
