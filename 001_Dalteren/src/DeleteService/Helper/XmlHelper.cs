/*
 * Builds the QBXML request that OrchestrateImport sends. ContructXMLHead writes the declaration,
 * version instruction and envelope into an empty document and returns the message-set element. The
 * caller then appends one request per record to that element.
 */
using Dalteren.Common;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DeleteService.Helper
{
    public class XmlHelper
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(XmlHelper));
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement ContructXMLHead(XmlDocument doc, string messageId)
        {
            // The declaration goes in first, so this must run on an empty document. XmlDocument
            // allows only one root element, so a second call on the same document throws.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // The version is taken from QBSessionManager.MaxVersion when the head is built.
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + QBService.QBSessionManager.MaxVersion + "\""));
            var qbXML = doc.CreateElement("QBXML");
            doc.AppendChild(qbXML);
            var qbXMLMsgsRq = doc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            // With stopOnError, requests after a failing one in the same message set get no
            // processing.
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            return qbXMLMsgsRq;
        }

        /// <summary>
        /// Returns a refName element wrapping a single tagName child. The result is not attached to
        /// the document, so the caller must append it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, string refName, string tagName, string tagVal)
        {
            var xmlElement = xmlDoc.CreateElement(refName);
            var xmlElementName = xmlDoc.CreateElement(tagName);
            xmlElementName.InnerText = tagVal;
            xmlElement.AppendChild(xmlElementName);

            return xmlElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
        {
            var xmlElementName = xmlDoc.CreateElement(tagName);
            xmlElementName.InnerText = tagVal;
            return xmlElementName;
        }
    }
}
