/*
 * Maps one item-based expense line onto XML elements: item, description, quantity, cost, class,
 * customer, amount, tax code, billable status, service date, inventory site and location, a linked
 * transaction, sales rep, custom fields, serial and lot numbers, and unit of measure. There is no
 * constructor or logic. XmlSerializer writes the elements in declaration order, so moving a
 * property changes the order of the output.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
 
namespace Dalteren.PRIVERIO
{
	public class FieldExpenseItemLine
	{
		[XmlElement(ElementName="TxnLineID")]public string TxnLineID{get;set;}
			
		[XmlElement(ElementName="ItemRef")]public FieldItem Item{get;set;}
			
		[XmlElement(ElementName="Desc")]public string Description{get;set;}
			
		[XmlElement(ElementName="Quantity")]public string Quantity{get;set;}
			
		/// <summary>
		/// The property is named Rate, but it reads and writes the Cost element.
		/// </summary>
		[XmlElement(ElementName="Cost")]public string Rate{get;set;}
			
		[XmlElement(ElementName="ClassRef")]public FieldRefEntity FieldClass{get;set;}
			
		[XmlElement(ElementName="CustomerRef")]public FieldRefEntity Customer{get;set;}
			
		[XmlElement(ElementName="Amount")]public string Amount{get;set;}
			
		[XmlElement(ElementName="SalesTaxCodeRef")]public FieldRefEntity SalesTaxCode{get;set;}
			
		[XmlElement(ElementName="BillableStatus")]public string BillableStatus{get;set;}
			
		/// <summary>
		/// This is a plain string, so no date parsing or formatting happens here.
		/// </summary>
		[XmlElement(ElementName="ServiceDate")]public string ServiceDate{get;set;}
			
		[XmlElement(ElementName="InventorySiteRef")]public FieldRefEntity InventorySite{get;set;}
			
		[XmlElement(ElementName="InventorySiteLocationRef")]public FieldRefEntity InventorySiteLocation{get;set;}
			
		/// <summary>
		/// Unlike the list in FieldAppliedToTxn, this holds a single LinkedTxn object.
		/// </summary>
		[XmlElement(ElementName="LinkToTxn")]public LinkedTxn LinkToTxn{get;set;}
			
		[XmlElement(ElementName="SalesRepRef")]public FieldRefEntity SalesRep{get;set;}
			
		/// <summary>
		/// Each entry is written as a repeated DataExtRet element, and a null list writes none.
		/// </summary>
		[XmlElement(ElementName="DataExtRet")]public List<CustomField> CustomFields{get;set;}
			
		/// <summary>
		/// SerialNo and LotNo map to the SerialNumber and LotNumber elements.
		/// </summary>
		[XmlElement(ElementName="SerialNumber")]public string SerialNo{get;set;}
			
		[XmlElement(ElementName="LotNumber")]public string LotNo{get;set;}
			
		[XmlElement(ElementName="UnitOfMeasure")]public string UnitOfMeasure{get;set;}
			
	}
}
