/*
 * Maps one account-based expense line of a transaction onto XML elements. The account, customer,
 * class, sales rep and tax code are FieldRefEntity objects, and any left null are omitted from the
 * output.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
 
namespace Dalteren.PRIVERIO
{
	public class FieldExpenseAccountLine
	{
		[XmlElement(ElementName="TxnLineID")]public string TxnLineID{get;set;}
			
		[XmlElement(ElementName="AccountRef")]public FieldRefEntity ExpenseAccount{get;set;}
			
		/// <summary>
		/// Because this is a string, the text is written exactly as set, with no numeric
		/// formatting.
		/// </summary>
		[XmlElement(ElementName="Amount")]public string Amount{get;set;}
			
		[XmlElement(ElementName="Memo")]public string Memo{get;set;}
			
		[XmlElement(ElementName="CustomerRef")]public FieldRefEntity Customer{get;set;}
			
		[XmlElement(ElementName="ClassRef")]public FieldRefEntity Class{get;set;}
			
		[XmlElement(ElementName="BillableStatus")]public string BillableStatus{get;set;}
			
		[XmlElement(ElementName="SalesRepRef")]public FieldRefEntity SalesRep{get;set;}
			
		/// <summary>
		/// Each custom field becomes its own repeated DataExtRet element. XmlSerializer writes
		/// elements in declaration order, so this one comes before SalesTaxCodeRef.
		/// </summary>
		[XmlElement(ElementName="DataExtRet")]public List<CustomField> CustomFields{get;set;}
			
		[XmlElement(ElementName="SalesTaxCodeRef")]public FieldRefEntity SalesTaxCode{get;set;}
			
	}
}
