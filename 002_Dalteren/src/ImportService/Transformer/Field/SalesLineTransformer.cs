/*
 * Turns one SalesLine into a detached XML element for an add or modify request, using the Append
 * helpers inherited from XMLTransformer. Group items get a short element: line ID, group reference
 * and quantity. Other items get the full set of line fields. The isAdd flag and the element name
 * decide which optional fields appear and in what order. The SalesLine passed in is also changed,
 * because an empty TxnLineID may be overwritten.
 */
using ImportService.Helper;
using System;
using System.Xml;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Transformer.Field
{
    /// <summary>
    /// Exposes only the static BuildElement; no instance state is kept.
    /// </summary>
    class SalesLineTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(SalesLineTransformer));

        /// <summary>
        /// elementName is the output tag, and it is also compared against the two sales-order mod
        /// names to choose fields. The element is created from xmlDoc but not inserted, so the
        /// caller must append it.
        /// </summary>
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, String elementName, SalesLine salesLine, bool isAdd)
        {
            XmlElement xmlSalesLine = xmlDoc.CreateElement(elementName);
            // A line counts as a group only when its Item is present and flagged isGroup; a null
            // Item takes the regular branch.
            if (salesLine.Item != null && salesLine.Item.isGroup)
            {
                // On modify, an empty line ID becomes DEFAULT_VALUE. On add, the ID is left as it
                // is. The assignment writes back into salesLine, so the caller's object keeps the
                // new value.
                salesLine.TxnLineID = (!isAdd && String.IsNullOrEmpty(salesLine.TxnLineID)) ? ImportConstant.DEFAULT_VALUE : salesLine.TxnLineID;
                AppendStringWoCheck(xmlDoc, xmlSalesLine, QBXmlField.FIELD_TXNLINEID, salesLine.TxnLineID, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_ITEMGROUPREF, salesLine.Item, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_QUANTITY, (salesLine.Quantity != null) ? salesLine.Quantity.ToString() : ImportConstant.EMPTY, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);

                // Custom fields are sent only on add; modify requests never carry them.
                if (isAdd)
                    FieldCFTransformer.AppendCF(job, xmlDoc, xmlSalesLine, salesLine.CustomFields);
            }
            else
            {
                salesLine.TxnLineID = (!isAdd && String.IsNullOrEmpty(salesLine.TxnLineID)) ? ImportConstant.DEFAULT_VALUE : salesLine.TxnLineID;
                AppendStringWoCheck(xmlDoc, xmlSalesLine, QBXmlField.FIELD_TXNLINEID, salesLine.TxnLineID, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_ITEMREF, salesLine.Item, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_DESCRIPTION, salesLine.Description, 4095, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_QUANTITY, salesLine.Quantity, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_UOM, salesLine.UnitOfMeasure, 31, 7, job, QBXmlField.PRE_SUPPORT_2);
                // Exactly one pricing field is written. The order of precedence is PriceLevel,
                // then RatePercent, then Rate. For the two mod element names PriceLevel is skipped
                // here even when set, so those fall through to RatePercent or Rate.
                if (salesLine.PriceLevel != null && elementName != QBXmlField.FIELD_SALES_ORDER_LINE_MOD && elementName != QBXmlField.FIELD_SALES_ORDER_LINE_GROUP_MOD)
                {
                    AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_PRICELEVELREF, salesLine.PriceLevel, (int)XMLConstant.LOCALE_USERDEFINED, job, QBXmlField.PRE_SUPPORT_2);
                }
                else if (!String.IsNullOrEmpty(salesLine.RatePercent))
                {
                    AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_RATEPERCENT, salesLine.RatePercent, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                }
                else
                {
                    AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_RATE, salesLine.Rate, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                }
                AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_CLASSREF, salesLine.FieldClass, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                // Amount is sent only when Quantity or Rate is missing. For example, Quantity "2"
                // with Rate "5" omits Amount, while Quantity "" with any Rate includes it.
                if (String.IsNullOrEmpty(salesLine.Quantity) || String.IsNullOrEmpty(salesLine.Rate))
                    AppendAmount(xmlDoc, xmlSalesLine, QBXmlField.FIELD_AMOUNT, salesLine.Amount, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_INVENTORYSITEREF, salesLine.InventorySite, XMLConstant.STR10, job, QBXmlField.PRE_SUPPORT_2);
                AppendNameRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_INVENTORYSITELOCATIONREF, salesLine.InventorySiteLocation, XMLConstant.STR12, job, QBXmlField.PRE_SUPPORT_2);
                // A non-empty serial number wins, and the lot number is written only when there is
                // no serial number.
                if (!String.IsNullOrEmpty(salesLine.SerialNo))
                    AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_SERIAL_NO, salesLine.SerialNo, 4095, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                else
                    AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_LOTNUMBER, salesLine.LotNo, QBXmlField.STR40, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendDate(xmlDoc, xmlSalesLine, QBXmlField.FIELD_SERVICEDATE, salesLine.ServiceDate, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_SALES_TAX_CODE_REF, salesLine.FieldSalesTaxCode, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                // Markup fields are written only for mod elements, with MarkupPrice taking
                // precedence over MarkupPercent.
                if (elementName == QBXmlField.FIELD_SALES_ORDER_LINE_MOD || elementName == QBXmlField.FIELD_SALES_ORDER_LINE_GROUP_MOD)
                {
                    if (!String.IsNullOrEmpty(salesLine.MarkupPrice))
                        AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_MARKUP_PRICE, salesLine.MarkupPrice, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                    else
                        AppendNumber(xmlDoc, xmlSalesLine, QBXmlField.FIELD_MARKUP_PERCENT, salesLine.MarkupPercent, (int)XMLConstant.LOCALE_ENUS, job, QBXmlField.PRE_SUPPORT_2);
                }
                // For mod elements the price level reference is written here, after the markup
                // fields, instead of in the rate choice above.
                if (salesLine.PriceLevel != null)
                    if (elementName == QBXmlField.FIELD_SALES_ORDER_LINE_MOD || elementName == QBXmlField.FIELD_SALES_ORDER_LINE_GROUP_MOD)
                        AppendRef(xmlDoc, xmlSalesLine, QBXmlField.FIELD_PRICELEVELREF, salesLine.PriceLevel, (int)XMLConstant.LOCALE_USERDEFINED, job, QBXmlField.PRE_SUPPORT_2);

                AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_OTHER1, salesLine.Other1, 29, 6, job, QBXmlField.PRE_SUPPORT_2);
                AppendString(xmlDoc, xmlSalesLine, QBXmlField.FIELD_OTHER2, salesLine.Other2, 29, 6, job, QBXmlField.PRE_SUPPORT_2);

                // As in the group branch, custom fields are appended only for add requests and
                // always come last.
                if (isAdd)
                    FieldCFTransformer.AppendCF(job, xmlDoc, xmlSalesLine, salesLine.CustomFields);
            }
            return xmlSalesLine;
        }
    }
}
