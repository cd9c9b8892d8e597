using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Root element is HostRet, not HostInfo; deserializing other roots fails.
    /// </summary>
    [XmlRoot("HostRet")]
    public class HostInfo
    {
        /// <summary>
        /// Contains the name of the QuickBooks Accounting product that the QBXMLRP2.RequestProcessor2
        /// object is using.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Contains the externally-visible major version number of the QuickBooks Accounting system
        /// which the OSR object is currently running under.
        /// </summary>
        public string MajorVersion { get; set; }

        /// <summary>
        /// Contains the externally-visible minor version number of the QuickBooks Accounting system
        /// which the OSR object is currently running under.
        /// </summary>
        public string MinorVersion { get; set; }

        /// <summary>
        /// Contains the name of the country for which the QuickBooks Accounting Product that is currently
        /// using the Data Services is designed.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Contains a list of release-version pairs which represent all the supported versions of the
        /// QuickBooks Accounting product currently running on the user machine.
        /// </summary>
        [XmlElement("SupportedQBXMLVersion")]
        public List<string> SupportedQBXMLVersion { get; set; }

        /// <summary>
        /// Contains a Boolean value which indicates whether or not the QuickBooks Accounting product
        /// currently using the Data Services can run in an automated mode.
        /// </summary>
        public string IsAutomaticLogin { get; set; }

        /// <summary>
        /// Contains the mode in which the QuickBooks Accounting product that the QBXMLRP2.RequestProcessor2
        /// object is using is currently, or most recently, running.
        /// </summary>
        public string QBFileMode { get; set; }
    }
}
