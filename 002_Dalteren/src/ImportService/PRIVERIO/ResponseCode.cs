/*
 * Base for QBXML response elements, mapping the requestID, statusCode, statusSeverity and
 * statusMessage attributes to string properties inherited by TxnAddRs and DataExtRs.
 */
using System.Xml.Serialization;

namespace ImportService.PRIVERIO
{
    public class ResponseCode
    {
        [XmlAttribute(AttributeName = "requestID")]
        public string RequestID { get; set; }

        /// <summary>
        /// Status values stay raw strings, so numeric checks must parse them first.
        /// </summary>
        [XmlAttribute(AttributeName = "statusCode")]
        public string StatusCode { get; set; }

        [XmlAttribute(AttributeName = "statusSeverity")]
        public string StatusSeverity { get; set; }

        [XmlAttribute(AttributeName = "statusMessage")]
        public string StatusMessage { get; set; }
    }
}
