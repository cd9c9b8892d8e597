/*
 * Holds a contact name and value, with an optional relation, as XML elements. The empty
 * constructor is the one XmlSerializer uses to create instances when reading.
 */
using System.Xml.Serialization;
 
namespace Dalteren.PRIVERIO
{
	public class FieldContact
	{
		[XmlElement(ElementName="ContactName")]public string ContactName{get;set;}
			
		[XmlElement(ElementName="ContactValue")]public string ContactValue{get;set;}
			
		[XmlElement(ElementName="Relation")]public string Relation{get;set;}
			
		public FieldContact() { }
		public FieldContact(string contactName, string contactValue, string relation)
		{
			ContactName = contactName;
			ContactValue = contactValue;
			Relation = relation;
		}
		/// <summary>
		/// Relation stays null here, so XmlSerializer leaves its element out.
		/// </summary>
		public FieldContact(string contactName, string contactValue)
		{
			ContactName = contactName;
			ContactValue = contactValue;
		}
	}
}
