/*
 * Maps a purchase order response element, PurchaseOrderRet, onto an object through XmlSerializer
 * attributes. It adds vendor, address, amount, flag and line fields to what TxnEntity carries.
 * Amounts, dates and flags are kept as the raw element text and are not parsed. Equals lets a
 * caller pick out an order by vendor full name and a transaction date given as text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO {
	/// <summary>
	/// XmlRoot takes effect only when a PurchaseOrder is the root being serialized; when this type
	/// sits inside another object, the parent's element name is used instead.
	/// </summary>
	[XmlRoot("PurchaseOrderRet")]
	public class PurchaseOrder : TxnEntity {
		[XmlElement(ElementName = "VendorRef")]
		public FieldRefEntity Vendor { get; set; }

		[XmlElement(ElementName = "ClassRef")]
		public FieldRefEntity Class { get; set; }

		[XmlElement(ElementName = "InventorySiteRef")]
		public FieldRefEntity InventorySite { get; set; }

		[XmlElement(ElementName = "ShipToEntityRef")]
		public FieldRefEntity ShipToEntity { get; set; }

		[XmlElement(ElementName = "TemplateRef")]
		public FieldRefEntity Template { get; set; }

		[XmlElement(ElementName = "VendorAddress")]
		public FieldAddr VendorAddress { get; set; }

		[XmlElement(ElementName = "ShipAddress")]
		public FieldAddr ShipAddr { get; set; }

		[XmlElement(ElementName = "TermsRef")]
		public FieldRefEntity Terms { get; set; }

		/// <summary>
		/// DueDate and ExpectedDate stay as text, so any ordering or comparison on them is by
		/// string unless the caller parses them.
		/// </summary>
		[XmlElement(ElementName = "DueDate")]
		public string DueDate { get; set; }

		[XmlElement(ElementName = "ExpectedDate")]
		public string ExpectedDate { get; set; }

		[XmlElement(ElementName = "ShipMethodRef")]
		public FieldRefEntity ShipMethod { get; set; }

		[XmlElement(ElementName = "FOB")]
		public string FOB { get; set; }

		[XmlElement(ElementName = "TotalAmount")]
		public string TotalAmount { get; set; }

		[XmlElement(ElementName = "CurrencyRef")]
		public FieldRefEntity Currency { get; set; }

		[XmlElement(ElementName = "ExchangeRate")]
		public string ExchangeRate { get; set; }

		[XmlElement(ElementName = "TotalAmountInHomeCurrency")]
		public string AmountInHomeCurrency { get; set; }

		[XmlElement(ElementName = "IsManuallyClosed")]
		public string IsManuallyClosed { get; set; }

		[XmlElement(ElementName = "IsFullyReceived")]
		public string IsFullyReceived { get; set; }

		[XmlElement(ElementName = "Memo")]
		public string Memo { get; set; }

		[XmlElement(ElementName = "VendorMsg")]
		public string VendorMsg { get; set; }

		[XmlElement(ElementName = "IsToBePrinted")]
		public string IsToBePrinted { get; set; }

		[XmlElement(ElementName = "IsToBeEmailed")]
		public string IsToBeEmailed { get; set; }

		[XmlElement(ElementName = "Other1")]
		public string Other1 { get; set; }

		[XmlElement(ElementName = "Other2")]
		public string Other2 { get; set; }

		/// <summary>
		/// XmlElement on a collection makes each item an inline repeated sibling element with no
		/// wrapper element around the list.
		/// </summary>
		[XmlElement(ElementName = "LinkedTxn")]
		public List<LinkedTxn> LinkedTxns { get; set; }

		/// <summary>
		/// Plain lines and group lines go into two separate lists, so their order relative to each
		/// other in the XML is not kept.
		/// </summary>
		[XmlElement(ElementName = "PurchaseOrderLineRet")]
		public List<PurchaseOrderFieldExpenseItemLine> ExpenseItemLines { get; set; }

		[XmlElement(ElementName = "PurchaseOrderLineGroupRet")]
		public List<SalesGroupLine> ExpenseItemGroupLines { get; set; }

		[XmlElement(ElementName = "SalesTaxCodeRef")]
		public FieldRefEntity SalesTaxCode { get; set; }

		[XmlElement(ElementName = "IsTaxIncluded")]
		public string IsTaxIncluded { get; set; }

		/// <summary>
		/// Returns true only when all three checks pass in turn. The text must parse with exactly
		/// dateFormat, using the current culture and allowing no surrounding whitespace. The parsed
		/// value must equal TxnDate. Vendor.FullName must equal vendor under case-sensitive ordinal
		/// comparison. For example, with format yyyy-MM-dd, text written with slashes fails the
		/// parse, so the method returns false without looking at the vendor.
		/// </summary>
		public new bool Equals( string vendor, string txnStrDate, string dateFormat ) {
			DateTime dt; if (DateTime.TryParseExact( txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out dt ))
				if (TxnDate.Equals( dt ))
					if (Vendor.FullName==vendor)
						return true;

			return false;
		}
	}
}
