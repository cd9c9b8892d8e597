/*
 * Builds a standalone contact element with a contactName and a contactValue child; the element is
 * created from xmlDoc but not attached, so the caller must append the returned node itself.
 */
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Field
{
    class FieldContactTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldContactTransformer));
        
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldContact contact)
        {
            var mainElem = xmlDoc.CreateElement(elementName);

            AppendString(xmlDoc, mainElem, "contactName", contact.ContactName, 40, 1, job);
            AppendString(xmlDoc, mainElem, "contactValue", contact.ContactValue, 255, 1, job);

            return mainElem;
        }
    }
}
