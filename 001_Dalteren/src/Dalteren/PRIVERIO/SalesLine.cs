/*
 * Maps one sales line element to and from XML through XmlSerializer, which pairs each property
 * with the element named in its attribute. Values are held as raw strings, so amounts, quantities
 * and dates are neither parsed nor checked here. An element missing from the input leaves its
 * property at its default. Reference elements such as ItemRef or ClassRef bind to nested types.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class SalesLine
    {
        /// <summary>
        /// XmlSerializer matches element names case-sensitively, so the attribute string, not the
        /// property name, must equal the XML tag.
        /// </summary>
        [XmlElement("TxnLineID")]
        public string TxnLineID { get; set; }

        [XmlElement("ItemRef")]
        public FieldItem Item { get; set; }

        [XmlElement("Desc")]
        public string Description { get; set; }

        /// <summary>
        /// Quantity, Rate and Amount stay text, so number format and culture are the caller's
        /// concern.
        /// </summary>
        [XmlElement("Quantity")]
        public string Quantity { get; set; }

        [XmlElement("Rate")]
        public string Rate { get; set; }

        [XmlElement("RatePercent")]
        public string RatePercent { get; set; }

        [XmlElement("PriceLevelRef")]
        public FieldRefEntity PriceLevel { get; set; }

        [XmlElement("SerialNumber")]
        public string SerialNo { get; set; }

        [XmlElement("LotNumber")]
        public string LotNo { get; set; }

        [XmlElement("ClassRef")]
        public FieldRefEntity FieldClass { get; set; }

        [XmlElement("Amount")]
        public string Amount { get; set; }

        [XmlElement("ServiceDate")]
        public string ServiceDate { get; set; }

        [XmlElement("SalesTaxCodeRef")]
        public FieldRefEntity FieldSalesTaxCode { get; set; }

        [XmlElement("Other1")]
        public string Other1 { get; set; }

        [XmlElement("Other2")]
        public string Other2 { get; set; }

        /// <summary>
        /// Here the property name differs from the element: renaming the property keeps binding,
        /// but editing the attribute string breaks it.
        /// </summary>
        [XmlElement("MarkupRate")]
        public string MarkupPrice { get; set; }

        [XmlElement("MarkupRatePercent")]
        public string MarkupPercent { get; set; }

        [XmlElement("UnitOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [XmlElement("InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        [XmlElement("InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        /// <summary>
        /// Fully qualified because this type lives outside the Dalteren.PRIVERIO namespace.
        /// </summary>
        [XmlElement("CreditCardTxnInfo")]
        public global::PRIVERIO.QuickBooks.Field.CreditCardTxnInfo CreditCardTxnInfo { get; set; }

        /// <summary>
        /// Custom fields created in QuickBooks to track and categorize customer activity.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<CustomField> CustomFields { get; set; }
    }
}
