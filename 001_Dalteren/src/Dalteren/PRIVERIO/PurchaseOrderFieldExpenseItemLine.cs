/*
 * Extends FieldExpenseItemLine with purchase order values, each mapped to its own XML element. The
 * C# names and XML names differ in places.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class PurchaseOrderFieldExpenseItemLine : FieldExpenseItemLine
    {
        public PurchaseOrderFieldExpenseItemLine()
        {
        }

        /// <summary>
        /// This value is written under the element Rate, not ProductRate.
        /// </summary>
        string productRate;
        [XmlElement(ElementName = "Rate")]
        public string ProductRate
        {
            get { return productRate; }
            set { productRate = value; }
        }

        /// <summary>
        /// The element is ManufacturerPartNumber, even though the property is named
        /// ManufacturePartNo.
        /// </summary>
        string manufacturePartNo;
        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturePartNo
        {
            get { return manufacturePartNo; }
            set { manufacturePartNo = value; }
        }

        /// <summary>
        /// Other1 and Other2 are free-text strings, and this class sets no format rule for them.
        /// </summary>
        string other1;
        [XmlElement(ElementName = "Other1")]
        public string Other1
        {
            get { return other1; }
            set { other1 = value; }
        }

        string other2;
        [XmlElement(ElementName = "Other2")]
        public string Other2
        {
            get { return other2; }
            set { other2 = value; }
        }
    }
}
