/*
 * Describes one purchase line as an abstract, serializable set of auto-properties with no logic of
 * its own. Item-line fields such as item, site, rate, quantity and amount sit beside expense
 * fields, most prefixed Exp, so one type holds both groups. Every value except the custom fields
 * is a string, and nothing here converts or checks them.
 */
using System;


namespace Dalteren.Mapping
{
	/// <summary>
	/// Every property type, CustomFieldsEntity included, must itself be serializable for this
	/// attribute to hold across the object.
	/// </summary>
	[Serializable]
	public abstract class PurchaseLineEntity : PRIVERIOEntity
	{
		public string Item
		{
			get;
			set;
		}

		public string InventorySite
		{
			get;
			set;
		}

		public string InventorySiteLocation
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		/// <summary>
		/// Rate, Quantity and LineAmount are independent strings, and nothing here keeps LineAmount
		/// equal to Rate times Quantity.
		/// </summary>
		public string Rate
		{
			get;
			set;
		}

		public string Quantity
		{
			get;
			set;
		}

		public string LineAmount
		{
			get;
			set;
		}

		public string LineSalesTaxCode
		{
			get;
			set;
		}

		public string LineClass
		{
			get;
			set;
		}

		public string LineCustomer
		{
			get;
			set;
		}

		public string LineBillableStatus
		{
			get;
			set;
		}

		public string LineSalesRep
		{
			get;
			set;
		}

		public string SerialNumber
		{
			get;
			set;
		}

		public string LotNumber
		{
			get;
			set;
		}

		public string UnitOfMeasure
		{
			get;
			set;
		}

		public string ManufacturerPartNumber
		{
			get;
			set;
		}

		public string ServiceDate
		{
			get;
			set;
		}

		/// <summary>
		/// This is the only non-string property, and it stays null until something assigns it.
		/// </summary>
		public CustomFieldsEntity CustomFields
		{
			get;
			set;
		}

		/// <summary>
		/// The expense group starts here and mirrors the line group, but no code links the two
		/// groups.
		/// </summary>
		public string Account
		{
			get;
			set;
		}

		public string ExpAmount
		{
			get;
			set;
		}

		public string ExpMemo
		{
			get;
			set;
		}

		public string ExpCustomer
		{
			get;
			set;
		}

		public string ExpBillableStatus
		{
			get;
			set;
		}

		public string ExpSalesRep
		{
			get;
			set;
		}

		public string ExpClass
		{
			get;
			set;
		}

		public string ExpSalesTaxCode
		{
			get;
			set;
		}

		public string Other1
		{
			get;
			set;
		}

		public string Other2
		{
			get;
			set;
		}

		public string IsTaxIncluded
		{
			get;
			set;
		}

		public string VendorSalesTaxCode
		{
			get;
			set;
		}
	}
}
