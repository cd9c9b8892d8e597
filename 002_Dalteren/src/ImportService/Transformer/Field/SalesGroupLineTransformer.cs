/*
 * Builds a sales group line element holding the line ID, ItemGroupRef, quantity and the line's
 * custom fields, for the caller to attach.
 */
using Dalteren.Common;
using System.Xml;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class SalesGroupLineTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesGroupLineTransformer));
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, SalesGroupLine salesGroupLine)
        {
            var salesLine = xmlDoc.CreateElement(elementName);
            // Unlike the other line builders here, the ID is passed as stored with no "-1"
            // substitution, and custom fields are appended unconditionally.
            AppendStringWoCheck(xmlDoc, salesLine, "TxnLineID", salesGroupLine.TxnLineID, 1, job, VALUE_CANNOT_NULL);
            AppendRef(xmlDoc, salesLine, "ItemGroupRef", salesGroupLine.Item, 1, job, VALUE_CANNOT_NULL);
            AppendNumber(xmlDoc, salesLine, "Quantity", salesGroupLine.Quantity.ToString(), 1, job, VALUE_CANNOT_NULL);
            FieldCFTransformer.AppendCF(job, xmlDoc, salesLine, salesGroupLine.CustomFields);
            return salesLine;
        }
    }
}
