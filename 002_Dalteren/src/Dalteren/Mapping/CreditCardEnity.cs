/*
 * Carries card details and the outcome of a card transaction as plain strings. Unlike the entities
 * beside it, it does not derive from PurchaseLineEntity and has no GetEntityType.
 */
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class CreditCardEnity
	{
	    public string CreditCardNumber { get; set; }

	    public string ExpirationMonth { get; set; }

	    public string ExpirationYear { get; set; }

	    public string NameOnCard { get; set; }

	    public string CreditCardAddress { get; set; }

	    public string TransactionMode { get; set; }

	    public string CreditCardPostalCode { get; set; }

	    /// <summary>
	    /// This class only stores the result, message and status fields; it does not set any of
	    /// them itself.
	    /// </summary>
	    public string ResultCode { get; set; }

	    public string ResultMessage { get; set; }

	    public string CreditCardTransID { get; set; }

	    public string MerchantAccountNumber { get; set; }

	    public string AuthorizationCode { get; set; }

	    public string PaymentStatus { get; set; }

	    public string TxnAuthorizationTime { get; set; }
	}
}
