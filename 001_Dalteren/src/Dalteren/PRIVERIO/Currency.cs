using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    //<CurrencyRet>
    //<ListID >80000005 - 1234739954 </ListID>
    //<TimeCreated > 2017 - 07 - 24T03: 26:21 - 07:00 </TimeCreated>
    //<TimeModified > 2017 - 07 - 24T03: 26:21 - 07:00 </TimeModified>
    //<Name > CAD </Name>
    //<IsActive > true </IsActive>
    //<CurrencyCode > CAD </CurrencyCode>
    //<ExchangeRate > 1.3081898568</ExchangeRate>
    //<AsOfDate > 2017 - 07 - 24 </AsOfDate>
    //</ CurrencyRet >
    [XmlRoot(ElementName = "CurrencyRet")]
    public class Currency : ListEntity
    {
        /// <summary>
        /// Currency code text, for example "CAD" in the sample above.
        /// </summary>
        [XmlElement(ElementName = "CurrencyCode")]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Kept as a string so the exchange rate keeps its full text precision, such as
        /// "1.3081898568" in the sample above. Callers must parse it for arithmetic.
        /// </summary>
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Date the exchange rate applies to, kept as raw text without date parsing.
        /// </summary>
        [XmlElement(ElementName = "AsOfDate")]
        public string AsOfDate { get; set; }
    }
}
