/*
 * Maps a DataExtRet XML element onto properties through XmlSerializer attributes that name each
 * element explicitly. DefMacroID, LinkedEntityID and RequestId are skipped by the serializer and
 * exist only in memory.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
   [XmlRoot(ElementName = "DataExtRet")]
   public class CustomField : QBEntity
   {
      [XmlElement(ElementName = "OwnerID")]
      public string OwnerID { get; set; }

      [XmlElement(ElementName = "DataExtID")]
      public string FieldID { get; set; }

      [XmlElement(ElementName = "DataExtName")]
      public string Name { get; set; }

      [XmlElement(ElementName = "DataExtType")]
      public String FieldType { get; set; }

      /// <summary>
      /// Because XmlElement sits on a list, each entry is written as its own repeated
      /// AssignToObject element with no wrapping element.
      /// </summary>
      [XmlElement(ElementName = "AssignToObject")]
      public List<string> AssignToObject { get; set; }

      [XmlElement(ElementName = "DataExtValue")]
      public String FieldValue { get; set; }

      [XmlElement(ElementName = "DataExtFormatString")]
      public String FieldFormateString { get; set; }

      [XmlIgnore]
      public String DefMacroID { get; set; }

      [XmlIgnore]
      public String LinkedEntityID { get; set; }

      [XmlIgnore]
      public String RequestId { get; set; }

      /// <summary>
      /// With no attribute, this nested list is still serialized, under its property name.
      /// </summary>
      public List<CustomField> CustomFields { get; set; }

   }
}
