/*
 * Holds one note and its identifier, read and written as Note and NoteID elements.
 */
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
   public class FieldAdditionalNotes {

      /// <summary>
      /// XmlSerializer needs this parameterless constructor.
      /// </summary>
      public FieldAdditionalNotes() { }

      public FieldAdditionalNotes(string note)
      {
         this.Note = note;
      }

      [XmlElement(ElementName = "Note")]
      public string Note { get; set; }

      [XmlElement(ElementName = "NoteID")]
      public string NoteId { get; set; }

   }
}
