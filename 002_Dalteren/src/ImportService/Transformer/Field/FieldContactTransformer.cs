/*
 * Builds one contact element, named by the caller, with a ContactName and a ContactValue child
 * taken from the given contact.
 */
using Dalteren.Common;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldContactTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldContactTransformer));
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, FieldContact contact)
        {
            // The element is created by the document but not inserted, so the caller must attach
            // the returned node.
            var contactElement = xmlDoc.CreateElement(elementName);
            AppendString(xmlDoc, contactElement, "ContactName", contact.ContactName, 40, 1, job, VALUE_CANNOT_NULL);
            AppendString(xmlDoc, contactElement, "ContactValue", contact.ContactValue, 255, 1, job, VALUE_CANNOT_NULL);
            return contactElement;
        }
    }
}
