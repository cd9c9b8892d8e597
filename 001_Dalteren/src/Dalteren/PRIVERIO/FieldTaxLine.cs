/*
 * Pairs a tax line ID and name; without attributes, XmlSerializer uses the property names as
 * element names.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldTaxLine
    {

        public string TaxLineId
        {
            get;
            set;
        }

        public string TaxLineName
        {
            get;
            set;
        }

    }
}
