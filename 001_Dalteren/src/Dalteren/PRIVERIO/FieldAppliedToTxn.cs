/*
 * Maps one transaction that a payment or credit is applied to onto XML elements through
 * XmlSerializer. It carries the transaction type, remaining balance, amount, discount with its
 * account and class refs, linked transactions and credits to set, alongside the members inherited
 * from TxnEntity.
 */
using System.Collections.Generic;
using System.Xml.Serialization;   
 
namespace Dalteren.PRIVERIO
{
	public class FieldAppliedToTxn:TxnEntity
	{
		[XmlElement(ElementName="TxnType")]public string TxnType{get;set;}
			
		[XmlElement(ElementName="BalanceRemaining")]public string BalanceRemainingAmount{get;set;}
			
		[XmlElement(ElementName="Amount")]public string Amount{get;set;}
			
		[XmlElement(ElementName="DiscountAmount")]public string DiscountAmount{get;set;}
			
		[XmlElement(ElementName="DiscountAccountRef")]public FieldRefEntity DiscountAccount{get;set;}
			
		[XmlElement(ElementName="DiscountClassRef")]public FieldRefEntity DiscountClass{get;set;}
			
		/// <summary>
		/// Each list entry is written as its own repeated LinkedTxn element with no wrapper, and a
		/// null list writes nothing.
		/// </summary>
		[XmlElement(ElementName="LinkedTxn")]public List<LinkedTxn> LinkedTxns{get;set;}
			
		[XmlElement(ElementName="SetCredit")]public List<FieldSetCredit> SetCredits{get;set;}
					
		/// <summary>
		/// XmlIgnore keeps this value in memory only; it is never read from or written to XML.
		/// </summary>
		[XmlIgnore]public string UseMacroId{get;set;}
			public FieldAppliedToTxn()
		{
			// SetCredits starts empty so callers can add to it directly, while LinkedTxns stays
			// null until assigned.
			this.SetCredits = new List<FieldSetCredit>();
		}
	}
}
