/*
 * Builds one XML element, named by the caller, from a sales line of an import job, and returns it
 * without attaching it to the document. The content depends on three things: whether the line's
 * item is a group, whether the call is an add or a modify, and whether the element name is one of
 * the two order and cash-sale line adds. Group lines get a short set of children. Every other line
 * gets the full set, in a fixed order. Custom fields are written only on an add.
 */
using System;
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace ImportService.Transformer.Field
{
    class SalesLineTransformer : XMLTransformer
    {
        private static readonly JobLogger LOG = JobLogger.getLogger(typeof(SalesLineTransformer));

        /// <summary>
        /// The salesLine passed in is changed here: on a modify, an empty TxnLineID is replaced by
        /// "-1", which marks a new line.
        /// </summary>
        public static System.Xml.XmlElement BuildElement(ImportJob job, System.Xml.XmlDocument xmlDoc, String elementName, SalesLine salesLine, bool isAdd)
        {
            System.Xml.XmlElement salesLineElement = xmlDoc.CreateElement(elementName);

            // A null Item is not a group, so the line is built by the full branch below.
            if (salesLine.Item != null && salesLine.Item.isGroup)
            {
                // For example, on a modify with TxnLineID "" the line is sent as "-1". On an add
                // the value is kept as it is, even when it is empty.
                salesLine.TxnLineID = (!isAdd && String.IsNullOrEmpty(salesLine.TxnLineID)) ? "-1" : salesLine.TxnLineID;
                AppendStringWoCheck(xmlDoc, salesLineElement, "TxnLineID", salesLine.TxnLineID, 1, job, Constants.IMPORT_SPL);

                AppendRef(xmlDoc, salesLineElement, "ItemGroupRef", salesLine.Item, 1, job, Constants.IMPORT_SPL);
                // A null Quantity on a group line is sent as "1". An empty string is passed on
                // unchanged.
                AppendNumber(xmlDoc, salesLineElement, "Quantity", salesLine.Quantity != null ? salesLine.Quantity.ToString() : "1", 1, job, Constants.IMPORT_SPL);

                if (isAdd)
                {
                    // Custom fields go only into add requests, here and in the full branch.
                    FieldCFTransformer.AppendCF(job, xmlDoc, salesLineElement, salesLine.CustomFields);
                }
            }
            else
            {
                salesLine.TxnLineID = (!isAdd && String.IsNullOrEmpty(salesLine.TxnLineID)) ? "-1" : salesLine.TxnLineID;
                AppendStringWoCheck(xmlDoc, salesLineElement, "TxnLineID", salesLine.TxnLineID, 1, job, Constants.IMPORT_SPL);

                AppendRef(xmlDoc, salesLineElement, "ItemRef", salesLine.Item, 1, job, Constants.IMPORT_SPL);
                AppendString(xmlDoc, salesLineElement, "Desc", salesLine.Description, 4095, 1, job, Constants.IMPORT_SPL);
                AppendNumber(xmlDoc, salesLineElement, "Quantity", salesLine.Quantity, 1, job, Constants.IMPORT_SPL);
                AppendString(xmlDoc, salesLineElement, "UnitOfMeasure", salesLine.UnitOfMeasure, 31, 7, job, Constants.IMPORT_SPL);

                // For the two order and cash-sale line adds, PriceLevelRef is skipped here and
                // written further down, after the markup fields. Those two element names always
                // reach RatePercent or Rate at this point. For example, an ItemSalesOrderLineAdd
                // with a price level and RatePercent "10" gets RatePercent here and PriceLevelRef
                // later.
                if (salesLine.PriceLevel != null && elementName != "ItemSalesOrderLineAdd" && elementName != "ItemCashSaleLineAdd")
                {
                    AppendRef(xmlDoc, salesLineElement, "PriceLevelRef", salesLine.PriceLevel, 4, job, Constants.IMPORT_SPL);
                }
                else if (!String.IsNullOrEmpty(salesLine.RatePercent))
                {
                    // RatePercent takes precedence over Rate. At this point only one of
                    // PriceLevelRef, RatePercent or Rate is written.
                    AppendNumber(xmlDoc, salesLineElement, "RatePercent", salesLine.RatePercent, 1, job, Constants.IMPORT_SPL);
                }
                else
                {
                    AppendNumber(xmlDoc, salesLineElement, "Rate", salesLine.Rate, 1, job, Constants.IMPORT_SPL);
                }

                AppendRef(xmlDoc, salesLineElement, "ClassRef", salesLine.FieldClass, 1, job, Constants.IMPORT_SPL);
                //if QTY or RATE is missing, send the Amount.
                if (String.IsNullOrEmpty(salesLine.Quantity) || String.IsNullOrEmpty(salesLine.Rate))
                {
                    // For example, Quantity "2" with an empty Rate sends Amount. Quantity "2" with
                    // Rate "5" does not.
                    AppendAmount(xmlDoc, salesLineElement, "Amount", salesLine.Amount, 1, job, Constants.IMPORT_SPL);
                }

                AppendRef(xmlDoc, salesLineElement, "InventorySiteRef", salesLine.InventorySite, 10, job, Constants.IMPORT_SPL);
                AppendNameRef(xmlDoc, salesLineElement, "InventorySiteLocationRef", salesLine.InventorySiteLocation, 12, job, Constants.IMPORT_SPL);

                if (!String.IsNullOrEmpty(salesLine.SerialNo))
                {
                    // SerialNumber and LotNumber never appear together. An empty SerialNo always
                    // leads to LotNumber, even when LotNo is empty too.
                    AppendString(xmlDoc, salesLineElement, "SerialNumber", salesLine.SerialNo, 4095, 1, job, Constants.IMPORT_SPL);
                }
                else
                {
                    AppendString(xmlDoc, salesLineElement, "LotNumber", salesLine.LotNo, 40, 1, job, Constants.IMPORT_SPL);
                }

                AppendDate(xmlDoc, salesLineElement, "ServiceDate", salesLine.ServiceDate, 1, job, Constants.IMPORT_SPL);

                AppendRef(xmlDoc, salesLineElement, "SalesTaxCodeRef", salesLine.FieldSalesTaxCode, 1, job, Constants.IMPORT_SPL);

                //If the entity is ItemSalesOrderLineAdd or ItemCashSaleLineAdd, then only append either of the following fields.
                //     * 1. MarkupPercent
                //     * 2. MarkupPrice
                //     * (but not both in the same node)
                if (elementName == "ItemSalesOrderLineAdd" || elementName == "ItemCashSaleLineAdd")
                {
                    if (!string.IsNullOrEmpty(salesLine.MarkupPrice))
                    {
                        // When both markup values are set, MarkupPrice wins and MarkupPercent is
                        // dropped.
                        AppendNumber(xmlDoc, salesLineElement, "MarkupPrice", salesLine.MarkupPrice, 1, job, Constants.IMPORT_SPL);
                    }
                    else
                    {
                        AppendNumber(xmlDoc, salesLineElement, "MarkupPercent", salesLine.MarkupPercent, 1, job, Constants.IMPORT_SPL);
                    }
                }

                if (salesLine.PriceLevel != null)
                {
                    // This is the second place PriceLevelRef can appear. It covers only the
                    // element names that were excluded earlier, so the reference is written at
                    // most once.
                    if (elementName == "ItemSalesOrderLineAdd" || elementName == "ItemCashSaleLineAdd")
                    {
                        AppendRef(xmlDoc, salesLineElement, "PriceLevelRef", salesLine.PriceLevel, 4, job, Constants.IMPORT_SPL);
                    }
                }

                AppendString(xmlDoc, salesLineElement, "Other1", salesLine.Other1, 29, 6, job, Constants.IMPORT_SPL);
                AppendString(xmlDoc, salesLineElement, "Other2", salesLine.Other2, 29, 6, job, Constants.IMPORT_SPL);

                if (isAdd)
                {
                    FieldCFTransformer.AppendCF(job, xmlDoc, salesLineElement, salesLine.CustomFields);
                }
            }
            // The element belongs to xmlDoc but has no parent yet, so the caller must append it.
            return salesLineElement;
        }
    }
}
