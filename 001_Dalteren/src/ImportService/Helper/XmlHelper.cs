/*
 * Builds qbXML request documents with System.Xml. ContructXMLHead writes the declaration and a
 * qbxml processing instruction carrying the session's MaxVersion. It then adds the QBXML root and
 * a QBXMLMsgsRq element set to continue on error, and returns that element for callers to append
 * requests to. It must run on an empty document, since XmlDocument allows only one root element.
 * The other helpers create detached elements for callers to attach.
 */
using System.Xml;
using Dalteren.Common;

namespace ImportService.Helper
{
  public class XmlHelper
  {
    private static JobLogger LOG = JobLogger.getLogger(typeof(XmlHelper));

    public static XmlElement ContructXMLHead(XmlDocument doc, string messageId)
    {
      //Build the head
      doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
      //Build: <?qbxml version="..."?>
      doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + QBService.QBSessionManager.MaxVersion + "\""));
      //Build: <QBXML>
      var root = doc.CreateElement("QBXML");
      doc.AppendChild(root);
      //Build: <QBXMLMsgsRq>
      XmlElement xmlElement = doc.CreateElement("QBXMLMsgsRq");
      root.AppendChild(xmlElement);
      //Build: <QBXMLMsgsRq onError="continueOnError">
      xmlElement.SetAttribute("onError", "continueOnError");
      return xmlElement;
    }

    public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, string refName, string tagName, string tagVal)
    {
      // The parent is returned with the child inside it; neither is attached to the document.
      var refElement = xmlDoc.CreateElement(refName);
      var tagElement = xmlDoc.CreateElement(tagName);
      // The value is assigned to InnerText, which escapes it when the document is written.
      tagElement.InnerText = tagVal;
      refElement.AppendChild(tagElement);
      return refElement;
    }

    public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
    {
      var xmlElement = xmlDoc.CreateElement(tagName);
      xmlElement.InnerText = tagVal;
      return xmlElement;
    }
  }
}
