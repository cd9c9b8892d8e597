/*
 * Carries a bar code value with its AssignEvenIfUsed and AllowOverride flags as XML elements; the
 * flags are plain strings, not booleans.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldBarCode
    {
        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue { get; set; }
        [XmlElement(ElementName = "AssignEvenIfUsed")]
        public string AssignEvenIfUsed { get; set; }
        [XmlElement(ElementName = "AllowOverride")]
        public string AllowOverride { get; set; }

        public FieldBarCode()
        {

        }
    }
}
