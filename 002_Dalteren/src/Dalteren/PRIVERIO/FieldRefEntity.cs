/*
 * Carries a referenced record for XML serialization, keeping its name, full name, list ID and
 * active flag as raw strings. The other five members are marked XmlIgnore, so they never appear in
 * written XML and are not filled when XML is read.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
  public class FieldRefEntity : QBEntity
  {
    string _Name;
    string _FullName;
    string _ListID;
    string _IsActive;
    List<CustomField> _CustomFields;
    string _EmailAddr;
    string _PriceLevelRef;
    string _ExgRate;
    FieldAddr _Addr;

    [XmlElement(ElementName = "Name")]
    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    [XmlElement(ElementName = "FullName")]
    public string FullName
    {
      get { return _FullName; }
      set { _FullName = value; }
    }

    [XmlElement(ElementName = "ListID")]
    public string ListID
    {
      get { return _ListID; }
      set { _ListID = value; }
    }

    /// <summary>
    /// Kept as a string, so the element's text is stored unchanged. No boolean parsing or
    /// validation happens here.
    /// </summary>
    [XmlElement(ElementName = "IsActive")]
    public string IsActive
    {
      get { return _IsActive; }
      set { _IsActive = value; }
    }

    /// <summary>
    /// This field has no initializer and is marked XmlIgnore, so it stays null after
    /// deserialization until code assigns it. Callers must check it before iterating.
    /// </summary>
    [XmlIgnore]
    public List<CustomField> CustomFields
    {
      get { return _CustomFields; }
      set { _CustomFields = value; }
    }

    [XmlIgnore]
    public string EmailAddr
    {
      get { return _EmailAddr; }
      set { _EmailAddr = value; }
    }

    [XmlIgnore]
    public string PriceLevelRef
    {
      get { return _PriceLevelRef; }
      set { _PriceLevelRef = value; }
    }

    [XmlIgnore]
    public string ExgRate
    {
      get { return _ExgRate; }
      set { _ExgRate = value; }
    }

    [XmlIgnore]
    public FieldAddr Addr
    {
      get { return _Addr; }
      set { _Addr = value; }
    }
  }
}
