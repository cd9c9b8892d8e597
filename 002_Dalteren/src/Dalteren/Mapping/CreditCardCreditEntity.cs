/*
 * Holds one credit card credit as plain string fields, with no parsing or checks, and reports its
 * kind as CreditCardCredit through GetEntityType so code that works on PurchaseLineEntity can tell
 * it apart.
 */
using System;

namespace Dalteren.Mapping
{
    [Serializable]
	public class CreditCardCreditEntity : PurchaseLineEntity, ICloneable
	{
		
		public string CreditCardAccount { get; set; }

		public string Payee { get; set; }

		public string PayeeAccountNumber { get; set; }

		public string TxnDate { get; set; }

		public string TxnAmount { get; set; }

		public string Currency { get; set; }

		public string ExchangeRate { get; set; }

		public string AmountInHomeCurrency { get; set; }

		public string Memo { get; set; }

		public string VendorTaxId { get; set; }

	    public CreditCardCreditEntity()
	    {
	        // CustomFields comes from the base class and starts as an empty entity, so it is not
	        // null right after construction.
	        CustomFields = new CustomFieldsEntity();
	    }

        public object Clone()
		{
			// MemberwiseClone makes a shallow copy, so the clone shares the same CustomFields
			// object and a change to one shows in the other.
			return MemberwiseClone();
		}

        public override PRIVERIO.EntityType GetEntityType()
        {
            return PRIVERIO.EntityType.CreditCardCredit;
        }
	}
}
