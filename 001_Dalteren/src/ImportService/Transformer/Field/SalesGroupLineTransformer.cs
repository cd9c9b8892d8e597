/*
 * Builds a sales group line element holding the line ID, the item group reference, the quantity
 * and the line's custom fields.
 */
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Field
{
    class SalesGroupLineTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesGroupLineTransformer));
        
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string elementName, SalesGroupLine salesGroupLine)
        {
            var itemSalesTaxGroupLineElem = xmlDoc.CreateElement(elementName);
            // TxnLineID is written as given, with no TXN_LINE_ID_ZERO fallback, and custom fields
            // are appended on every call since this method has no add/modify flag.
            AppendStringWoCheck(xmlDoc, itemSalesTaxGroupLineElem, "TxnLineID", salesGroupLine.TxnLineID, 1, job);
            AppendRef(xmlDoc, itemSalesTaxGroupLineElem, "ItemGroupRef", salesGroupLine.Item, 1, job);
            AppendNumber(xmlDoc, itemSalesTaxGroupLineElem, "Quantity", salesGroupLine.Quantity.ToString(), 1, job);
            FieldCFTransformer.AppendCF(job, xmlDoc, itemSalesTaxGroupLineElem, salesGroupLine.CustomFields);
            return itemSalesTaxGroupLineElem;
        }
    }
}
