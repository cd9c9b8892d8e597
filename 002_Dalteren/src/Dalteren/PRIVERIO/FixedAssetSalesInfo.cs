/*
 * Holds the four sale details of a fixed asset as plain strings, each mapped by XmlSerializer to a
 * same-named XML element, and is nested inside ItemFixedAsset. No value is parsed or checked, so
 * dates and amounts pass through as whatever text they arrive as.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FixedAssetSalesInfo
    {
        private string _salesDesc;

        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDesc
        {
            get { return this._salesDesc; }
            set { this._salesDesc = value; }
        }

        private string _salesDate;

        [XmlElement(ElementName = "SalesDate")]
        public string SalesDate
        {
            get { return this._salesDate; }
            set { this._salesDate = value; }
        }

        private string _salesPrice;

        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice
        {
            get { return this._salesPrice; }
            set { this._salesPrice = value; }
        }

        private string _salesExpense;

        [XmlElement(ElementName = "SalesExpense")]
        public string SalesExpense
        {
            get { return this._salesExpense; }
            set { this._salesExpense = value; }
        }

        /// <summary>
        /// Kept explicit because XmlSerializer needs a public parameterless constructor, and
        /// declaring the four-argument one below removes the default.
        /// </summary>
        public FixedAssetSalesInfo() { }

        public FixedAssetSalesInfo(string salesDesc, string salesDate, string salesPrice, string salesExpense)
        {
            this.SalesDesc = salesDesc;
            this.SalesDate = salesDate;
            this.SalesPrice = salesPrice;
            this.SalesExpense = salesExpense;
        }
    }
}
