/*
 * Turns a list of custom fields into DataExt child elements under a given parent, one per field.
 * Each element carries the fixed type STRTYPE with the field's name and value. The line
 * transformers call it after their other appends.
 */
using Dalteren.Common;
using System.Collections.Generic;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class FieldCFTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCFTransformer));
        public static XmlElement AppendCF(ImportJob job, XmlDocument xmlDoc, XmlElement parentNode, List<CustomField> customFields)
        {
            // A null list leaves the parent untouched; otherwise the elements go to the end of the
            // parent in list order.
            customFields?.ForEach(customField =>
            {
                var customFieldElement = xmlDoc.CreateElement("DataExt");
                AppendStringWoCheck(xmlDoc, customFieldElement, "DataExtType", "STRTYPE", 1, job, VALUE_CANNOT_NULL);
                AppendStringWoCheck(xmlDoc, customFieldElement, "DataExtName", customField.Name, 1, job, VALUE_CANNOT_NULL);
                AppendStringWoCheck(xmlDoc, customFieldElement, "DataExtValue", customField.FieldValue, 1, job, VALUE_CANNOT_NULL);
                parentNode.AppendChild(customFieldElement);
            });
            return parentNode;
        }
    }
}
