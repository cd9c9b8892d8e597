/*
 * Builds pieces of qbXML request documents. ContructXMLHead writes the XML declaration, a qbxml
 * processing instruction carrying QBSessionManager.MaxVersion, the QBXML root and a QBXMLMsgsRq
 * element, and returns that element so callers can append requests to it. The other two methods
 * create elements holding text, but they do not attach the returned element to the document; the
 * caller must do that. ContructXMLHead needs an empty document, because an XmlDocument accepts
 * only one declaration and one root element.
 */
using Dalteren.PRIVERIO;
using System.Xml;
using System.Net;



using Dalteren.Common;
using System.Runtime.CompilerServices;
using QBService;

namespace ImportService.Helper
{
    public class XmlHelper
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(XmlHelper));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement ContructXMLHead(XmlDocument doc, string messageId)
        {
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The qbXML version requested in the document comes from QBSessionManager.MaxVersion.
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + QBSessionManager.MaxVersion + "\""));
            XmlElement xmlRoot = doc.CreateElement("QBXML");
            doc.AppendChild(xmlRoot);
            XmlElement xmlRequestMsg = doc.CreateElement("QBXMLMsgsRq");
            xmlRoot.AppendChild(xmlRequestMsg);
            // With continueOnError, a failing request does not stop the ones after it.
            xmlRequestMsg.SetAttribute("onError", "continueOnError");
            return xmlRequestMsg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, string refName, string tagName,
            string tagVal)
        {
            // Returns a refName parent holding one tagName child. For example, ("CustomerRef",
            // "FullName", "Sample") gives <CustomerRef><FullName>Sample</FullName></CustomerRef>,
            // which the caller still has to append.
            XmlElement head = xmlDoc.CreateElement(refName);
            XmlElement xmlName = xmlDoc.CreateElement(tagName);
            // The value is assigned to InnerText, which escapes it when the document is written.
            xmlName.InnerText = tagVal;
            head.AppendChild(xmlName);
            return head;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
        {
            // Creates a single element with tagVal as its escaped text content; the element is
            // returned unattached.
            XmlElement xmlElement = xmlDoc.CreateElement(tagName);
            xmlElement.InnerText = tagVal;
            return xmlElement;
        }
    }
}
