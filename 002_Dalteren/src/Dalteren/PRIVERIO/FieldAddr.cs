/*
 * Holds an address as Addr1 to Addr5, City, State, PostalCode, Country and Note elements for
 * XmlSerializer. Two constructors let a caller fill it in one call. XmlSerializer uses the empty
 * constructor when reading. Properties left null are not written as elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldAddr : QBEntity
    {
        [XmlElement(ElementName = "Addr1")]
        public string AddrLine1 { get; set; }
        [XmlElement(ElementName = "Addr2")]
        public string AddrLine2 { get; set; }
        [XmlElement(ElementName = "Addr3")]
        public string AddrLine3 { get; set; }
        [XmlElement(ElementName = "Addr4")]
        public string AddrLine4 { get; set; }
        [XmlElement(ElementName = "Addr5")]
        public string AddrLine5 { get; set; }
        [XmlElement(ElementName = "City")]
        public string AddrCity { get; set; }
        [XmlElement(ElementName = "State")]
        public string AddrState { get; set; }
        [XmlElement(ElementName = "PostalCode")]
        public string AddrPostalCode { get; set; }
        [XmlElement(ElementName = "Country")]
        public string AddrCountry { get; set; }
        [XmlElement(ElementName = "Note")]
        public string AddrNote { get; set; }
        /// <summary>
        /// This list is kept out of the XML and never set in this class, so it stays null until a
        /// caller assigns it.
        /// </summary>
        [XmlIgnore]
        public List<CustomField> CustomFields { get; set; }

        public FieldAddr()
        {

        }
        /// <summary>
        /// Country comes before postal code in the parameters, unlike the property order. AddrLine5
        /// and AddrNote stay null, so those elements are left out when writing.
        /// </summary>
        public FieldAddr(string AddrLine1, string AddrLine2, string AddrLine3, string AddrLine4, string AddrCity, string AddrState, string AddrCountry, string AddrPostalCode)
        {
            this.AddrLine1 = AddrLine1;
            this.AddrLine2 = AddrLine2;
            this.AddrLine3 = AddrLine3;
            this.AddrLine4 = AddrLine4;
            this.AddrCity = AddrCity;
            this.AddrState = AddrState;
            this.AddrPostalCode = AddrPostalCode;
            this.AddrCountry = AddrCountry;
        }
        /// <summary>
        /// Works like the eight-argument form but also sets AddrLine5; AddrNote still stays null.
        /// </summary>
        public FieldAddr(string AddrLine1, string AddrLine2, string AddrLine3, string AddrLine4, string AddrLine5, string AddrCity, string AddrState, string AddrCountry, string AddrPostalCode)
        {
            this.AddrLine1 = AddrLine1;
            this.AddrLine2 = AddrLine2;
            this.AddrLine3 = AddrLine3;
            this.AddrLine4 = AddrLine4;
            this.AddrLine5 = AddrLine5;
            this.AddrCity = AddrCity;
            this.AddrState = AddrState;
            this.AddrPostalCode = AddrPostalCode;
            this.AddrCountry = AddrCountry;
        }
    }
}
