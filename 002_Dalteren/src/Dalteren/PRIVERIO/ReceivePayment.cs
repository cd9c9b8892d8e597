/*
 * Maps a received payment element, ReceivePaymentRet, onto an object through XmlSerializer
 * attributes. It holds the customer, account, amount and payment method references, along with the
 * transactions the payment is applied to. Equals picks out a payment by customer full name and a
 * transaction date given as text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;

namespace Dalteren.PRIVERIO {
	[XmlRoot("ReceivePaymentRet")]
	public class ReceivePayment : TxnEntity {
		[XmlElement(ElementName = "CustomerRef")]
		public FieldRefEntity Customer { get; set; }

		[XmlElement(ElementName = "ARAccountRef")]
		public FieldRefEntity ARAccount { get; set; }

		[XmlElement(ElementName = "TotalAmount")]
		public string TotalAmount { get; set; }

		[XmlElement(ElementName = "CurrencyRef")]
		public FieldRefEntity Currency { get; set; }

		[XmlElement(ElementName = "ExchangeRate")]
		public string ExchangeRate { get; set; }

		[XmlElement(ElementName = "TotalAmountInHomeCurrency")]
		public string AmountInHomeCurrency { get; set; }

		[XmlElement(ElementName = "PaymentMethodRef")]
		public FieldRefEntity PaymentMethod { get; set; }

		[XmlElement(ElementName = "DepositToAccountRef")]
		public FieldRefEntity DepositToAccount { get; set; }

		[XmlElement(ElementName = "LinkedTxn")]
		public List<LinkedTxn> LinkedTxns { get; set; }

		[XmlElement(ElementName = "Memo")]
		public string Memo { get; set; }

		[XmlElement(ElementName = "CreditCardTxnInfo")]
		public CreditCardTxnInfo CreditCardTxnInfo { get; set; }

		[XmlElement(ElementName = "IsAutoApply")]
		public string IsAutoApply { get; set; }

		/// <summary>
		/// Each AppliedToTxnRet child element becomes one list item, in document order, with no
		/// wrapper element around them.
		/// </summary>
		[XmlElement(ElementName = "AppliedToTxnRet")]
		public List<FieldAppliedToTxn> AppliedToTxns { get; set; }

		/// <summary>
		/// Works like the purchase order match but on Customer.FullName. The text must parse with
		/// exactly dateFormat, the result must equal TxnDate, and the name must match
		/// case-sensitively. A failure at any step returns false.
		/// </summary>
		public new bool Equals( string customer, string txnStrDate, string dateFormat ) {
			DateTime dt; if (DateTime.TryParseExact( txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out dt ))
				if (TxnDate.Equals( dt ))
					if (Customer.FullName==customer)
						return true;

			return false;
		}
	}
}
