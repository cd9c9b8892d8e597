/*
 * Builds qbXML request documents. ContructXMLHead writes the XML declaration, a qbxml processing
 * instruction carrying QBSessionManager.MaxVersion, and the QBXML/QBXMLMsgsRq elements, then
 * returns QBXMLMsgsRq for callers to append requests to. It needs an empty document, because
 * XmlDocument throws when a second declaration or root element is appended. The other two helpers
 * create text-valued elements.
 */
using System.Xml;
using Dalteren.Common;
using System.Runtime.CompilerServices;
using DeleteService.Controller;
using DeleteService.Helper;

namespace DeleteService.Helper
{
    public class XmlHelper
    {

        private static SystemLogger LOG = SystemLogger.getLogger(typeof(XmlHelper));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement ContructXMLHead(XmlDocument doc, string messageId)
        {
            // XML version and encoding
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + QBService.QBSessionManager.MaxVersion + "\""));
            XmlElement qbXML = doc.CreateElement("QBXML");
            doc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = doc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            // continueOnError makes the server go on with the remaining requests after one fails,
            // so the reply holds a status per request.
            qbXMLMsgsRq.SetAttribute("onError", "continueOnError");
            if (!string.IsNullOrEmpty(messageId))
            {
            }
            return qbXMLMsgsRq;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, string refName, string tagName, string tagVal)
        {
            // The returned element wraps a single child tag. Like every element from
            // CreateElement, it is not yet in the document tree until the caller appends it.
            XmlElement refElement = xmlDoc.CreateElement(refName);
            XmlElement tagElement = xmlDoc.CreateElement(tagName);
            tagElement.InnerText = tagVal;
            // append to list ref
            refElement.AppendChild(tagElement);
            return refElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
        {
            XmlElement tagElement = xmlDoc.CreateElement(tagName);
            // InnerText escapes markup characters, so ids and type names go in as plain text.
            tagElement.InnerText = tagVal;
            return tagElement;
        }
    }
}
