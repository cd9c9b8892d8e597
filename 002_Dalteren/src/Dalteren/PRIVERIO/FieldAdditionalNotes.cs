/*
 * Wraps a single Note element for XML; XmlSerializer creates instances through the empty
 * constructor.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldAdditionalNotes
    {
        [XmlElement(ElementName = "Note")]
        public string Note { get; set; }

        public FieldAdditionalNotes()
        {

        }
        public FieldAdditionalNotes(string note)
        {
            this.Note = note;
        }
    }
}
