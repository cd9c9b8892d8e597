/*
 * Holds a bar code value and two flags as plain string XML elements, written exactly as given.
 */
using System.Xml.Serialization;
 
namespace Dalteren.PRIVERIO
{
	public class FieldBarCode
	{
		[XmlElement(ElementName="BarCodeValue")]public string BarCodeValue{get;set;}
			
		[XmlElement(ElementName="AssignEvenIfUsed")]public string AssignEvenIfUsed{get;set;}
			
		[XmlElement(ElementName="AllowOverride")]public string AllowOverride{get;set;}
			
	}
}
