/*
 * Models the host description that arrives under a HostRet element, for use with XmlSerializer.
 * The XmlRoot attribute matches that root name, and every other property maps to a child element
 * of the same name. Each value is kept as the raw text that was read, and members the XML lacks
 * stay null.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("HostRet")]
    public class HostInfo
    {
        private string productName;
        private string vMajor;
        private string vMinor;
        private string country;
        private List<string> supportedQBXMLVersion;
        private string isAutomaticLogin;
        private string qbFileMode;

        /// <summary>
        /// Element names come from the property names, not the fields, so vMajor is read from
        /// MajorVersion and vMinor from MinorVersion.
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        public string MajorVersion
        {
            get { return vMajor; }
            set { vMajor = value; }
        }
        public string MinorVersion
        {
            get { return vMinor; }
            set { vMinor = value; }
        }
        public string Country
        {
            get { return country; }
            set { country = value; }
        }
        /// <summary>
        /// XmlElement on a list flattens it: each repeated SupportedQBXMLVersion sibling becomes
        /// one string entry, with no wrapper element around them.
        /// </summary>
        [XmlElement("SupportedQBXMLVersion")]
        public List<string> SupportedQBXMLVersion
        {
            get { return supportedQBXMLVersion; }
            set { supportedQBXMLVersion = value; }
        }
        public string IsAutomaticLogin
        {
            get { return isAutomaticLogin; }
            set { isAutomaticLogin = value; }
        }
        public string QBFileMode
        {
            get { return qbFileMode; }
            set { qbFileMode = value; }
        }
    }
}
