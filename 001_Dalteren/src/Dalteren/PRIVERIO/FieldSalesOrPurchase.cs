/*
 * Holds the single-account pricing block of an item, in contrast to the split block in
 * FieldSalesAndPurchase, with each property mapped to an XML element. Price and PricePercent are
 * separate optional strings. Nothing here decides between them, so the caller chooses which one to
 * fill.
 */
using Dalteren.PRIVERIO;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldSalesOrPurchase
    {
        public FieldSalesOrPurchase()
        {
        }

        string price;
        [XmlElement(ElementName = "Price")]
        public string Price
        {
            get { return price; }
            set { price = value; }
        }

        string pricePercent;
        [XmlElement(ElementName = "PricePercent")]
        public string PricePercent
        {
            get { return pricePercent; }
            set { pricePercent = value; }
        }

        /// <summary>
        /// This is a nested reference, and only its Name, FullName, ListID and IsActive children
        /// are serialized.
        /// </summary>
        FieldRefEntity account;
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account
        {
            get { return account; }
            set { account = value; }
        }

        /// <summary>
        /// The XML element name is Desc, not Description.
        /// </summary>
        string description;
        [XmlElement(ElementName = "Desc")]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        string applyAccountRefToExistingTxn;
        [XmlElement(ElementName = "ApplyAccountRefToExistingTxns")]
        public string ApplyAccountRefToExistingTxns
        {
            get { return applyAccountRefToExistingTxn; }
            set { applyAccountRefToExistingTxn = value; }
        }
    }
}
