/*
 * Holds a postal address whose properties XmlSerializer writes as Addr1 to Addr5, City, State,
 * PostalCode, Country and Note elements. Two convenience constructors fill the address lines, but
 * neither sets AddrNote or CustomFields, and CustomFields is left out of XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
   /// <summary>
   /// Class addressinfo to Maintain Addressinfo
   /// </summary>
   public class FieldAddr : QBEntity
   {
      /// <summary>
      /// XmlSerializer needs this constructor, because it creates the object first and then sets
      /// its properties.
      /// </summary>
      public FieldAddr() { }

      /// <summary>
      /// The parameters put country before postal code, unlike the property order, so callers must
      /// pass them in that order.
      /// </summary>
      public FieldAddr(String AddrLine1, String AddrLine2, String AddrLine3, 
         String AddrLine4, String AddrLine5, string AddrCity,String AddrState,
         String AddrCountry,String AddrPostalCode) {
         this.AddrLine1 = AddrLine1;
         this.AddrLine2 = AddrLine2;
         this.AddrLine3 = AddrLine3;
         this.AddrLine4 = AddrLine4;
         this.AddrLine5 = AddrLine5;
         this.AddrCity = AddrCity;
         this.AddrState = AddrState;
         this.AddrPostalCode = AddrPostalCode;
         this.AddrCountry = AddrCountry;
      }

      /// <summary>
      /// Works like the nine-argument form but has no fifth line, so AddrLine5 stays null and
      /// XmlSerializer omits its Addr5 element.
      /// </summary>
      public FieldAddr(String AddrLine1, String AddrLine2, String AddrLine3,
        String AddrLine4, string AddrCity, String AddrState,
         String AddrCountry, String AddrPostalCode)
      {
         this.AddrLine1 = AddrLine1;
         this.AddrLine2 = AddrLine2;
         this.AddrLine3 = AddrLine3;
         this.AddrLine4 = AddrLine4;
         this.AddrCity = AddrCity;
         this.AddrState = AddrState;
         this.AddrPostalCode = AddrPostalCode;
         this.AddrCountry = AddrCountry;
      }

      [XmlElement(ElementName = "Addr1")]
      public String AddrLine1 { get; set; }

      [XmlElement(ElementName = "Addr2")]
      public String AddrLine2 { get; set; }

      [XmlElement(ElementName = "Addr3")]
      public String AddrLine3 { get; set; }

      [XmlElement(ElementName = "Addr4")]
      public String AddrLine4 { get; set; }

      [XmlElement(ElementName = "Addr5")]
      public String AddrLine5 { get; set; }

      [XmlElement(ElementName = "City")]
      public String AddrCity { get; set; }

      [XmlElement(ElementName = "State")]
      public String AddrState { get; set; }

      [XmlElement(ElementName = "PostalCode")]
      public String AddrPostalCode { get; set; }

      [XmlElement(ElementName = "Country")]
      public String AddrCountry { get; set; }

      [XmlElement(ElementName = "Note")]
      public String AddrNote { get; set; }

      /// <summary>
      /// XmlIgnore keeps this out of XML, unlike the CustomFields list on CustomField.
      /// </summary>
      [XmlIgnore]
      public List<CustomField> CustomFields { get; set; }
   }
}
