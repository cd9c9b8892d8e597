/*
 * Holds one credit memo's header data (customer, billing and shipping addresses, terms, currency,
 * tax, totals and a card entity) as settable properties on top of what SalesLineEntity provides.
 * The constructor attaches an empty custom-fields object, Clone returns a shallow copy, and
 * GetEntityType tags the instance as a credit memo.
 */
using System;

namespace Dalteren.Mapping
{
	[Serializable]
	public class CreditMemoEntity : SalesLineEntity, ICloneable
	{
		public string Customer
		{
			set;
			get;
		}

		public string CustomerAccountNumber
		{
			get;
			set;
		}

		public string TxnClass
		{
			get;
			set;
		}

		public string ARAccount
		{
			get;
			set;
		}

		public string Template
		{
			get;
			set;
		}

		/// <summary>
		/// Dates, flags and amounts such as this one, IsPending and TotalAmount are kept as plain
		/// strings, and this class neither parses nor checks their format.
		/// </summary>
		public string TxnDate
		{
			get;
			set;
		}

		public string BillAddressLine1
		{
			get;
			set;
		}

		public string BillAddressLine2
		{
			get;
			set;
		}

		public string BillAddressLine3
		{
			get;
			set;
		}

		public string BillAddressCity
		{
			get;
			set;
		}

		public string BillAddressState
		{
			get;
			set;
		}

		public string BillAddressCountry
		{
			get;
			set;
		}

		public string BillAddressPostalCode
		{
			get;
			set;
		}

		public string ShipAddressLine1
		{
			get;
			set;
		}

		public string ShipAddressLine2
		{
			get;
			set;
		}

		public string ShipAddressLine3
		{
			get;
			set;
		}

		public string ShipAddressCity
		{
			get;
			set;
		}

		public string ShipAddressState
		{
			get;
			set;
		}

		public string ShipAddressCountry
		{
			get;
			set;
		}

		public string ShipAddressPostalCode
		{
			get;
			set;
		}

		public string IsPending
		{
			get;
			set;
		}

		public string PONumber
		{
			get;
			set;
		}

		public string Terms
		{
			get;
			set;
		}

		public string DueDate
		{
			get;
			set;
		}

		public string SalesRep
		{
			get;
			set;
		}

		public string FOB
		{
			get;
			set;
		}

		public string ShipDate
		{
			get;
			set;
		}

		public string ShipMethod
		{
			get;
			set;
		}

		public string ItemSalesTax
		{
			get;
			set;
		}

		public string Currency
		{
			get;
			set;
		}

		public string ExchangeRate
		{
			get;
			set;
		}

		public string AmountInHomeCurrency
		{
			get;
			set;
		}

		public string Memo
		{
			get;
			set;
		}

		public string CustomerMsg
		{
			get;
			set;
		}

		public string IsToBePrinted
		{
			get;
			set;
		}

		public string IsToBeEmailed
		{
			get;
			set;
		}

		public string EmailAddr
		{
			get;
			set;
		}

		public string CustomerSalesTaxCode
		{
			get;
			set;
		}

		public string Other
		{
			get;
			set;
		}

		public string TotalTax
		{
			get;
			set;
		}

		public string TaxPersentage
		{
			get;
			set;
		}

		public string TotalAmount
		{
			get;
			set;
		}

		public string Phone
		{
			get;
			set;
		}

		public CreditCardEnity CreditCardEnity
		{
			get;
			set;
		}

		/// <summary>
		/// Each new instance gets its own CustomFieldsEntity, so callers can fill custom fields
		/// without a null check. A copy made by Clone does not get a new one.
		/// </summary>
		public CreditMemoEntity()
		{
			base.CustomFields = new CustomFieldsEntity();
		}

		/// <summary>
		/// MemberwiseClone copies every field, base ones included, by value. Members holding
		/// objects, such as CustomFields and CreditCardEnity, stay shared with the original.
		/// </summary>
		public object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// Returns the fixed CreditMemo value, whatever the property contents.
		/// </summary>
		public override PRIVERIO.EntityType GetEntityType()
		{
			return PRIVERIO.EntityType.CreditMemo;
		}
	}
}
