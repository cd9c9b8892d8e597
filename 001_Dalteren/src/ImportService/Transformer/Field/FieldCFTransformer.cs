/*
 * Turns a list of custom fields into FieldCF child elements under a given parent, for the line
 * transformers that build expense and sales group lines.
 */
using System.Collections.Generic;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Field
{
    class FieldCFTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldCFTransformer));
        
        public static XmlElement AppendCF(ImportJob job, XmlDocument xmlDoc, XmlElement parentNode, List<CustomField> customFields)
        {
            // A null list is skipped by the null-conditional call, so the parent comes back
            // unchanged; each entry yields one FieldCF whose type is always "0".
            customFields?.ForEach(customField =>
            {
				var fieldCfElem = xmlDoc.CreateElement("FieldCF");
                AppendStringWoCheck(xmlDoc, fieldCfElem, "type", "0", 1, job);
                AppendStringWoCheck(xmlDoc, fieldCfElem, "name", customField.Name, 1, job);
                AppendStringWoCheck(xmlDoc, fieldCfElem, "fieldValue", customField.FieldValue, 1, job);
				parentNode.AppendChild(fieldCfElem);
            });
            return parentNode;
        }
    }
}
