/*
 * Holds one bill payment record as a flat set of text values and derives from PRIVERIOEntity, so
 * it can be handled through that base type. Every field is a string behind a plain property pair,
 * so amounts, dates, rates and flags go in and come out exactly as written, with no parsing,
 * defaulting or checks. GetEntityType reports the BillPayment kind, so code holding the base type
 * can branch on it without a type test. Clone makes a shallow copy of the whole record, which is
 * enough for the string fields declared here because strings cannot be changed in place.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
	/// <summary>
	/// Marked Serializable so the runtime's field-based serializers write every field below, hidden
	/// ones included. Renaming or retyping a field changes that stored shape, and the base class
	/// must also be serializable for this to work.
	/// </summary>
	[Serializable]
	public class BillPaymentEntity : PRIVERIOEntity
	{
		/// <summary>
		/// Each backing field carries DebuggerBrowsableState.Never, so debugger watch windows hide
		/// it and show only the matching property. This holds for every field down to
		/// vendorCreditAmount, and any field that is never set reads back as null.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string payee;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string payeeAccountNumber;

		/// <summary>
		/// Kept as text rather than DateTime, so no date format is enforced here; whatever string
		/// is assigned to TxnDate is what gets stored and serialized.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string txnDate;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string apAccount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string paymentMethod;

		/// <summary>
		/// Stored as text like every other amount here. TotalAmount and Amount are independent
		/// fields, and nothing in this class adds them up or compares them.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string totalAmount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string creditCardAccount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string bankAccount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string currency;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string exchangeRate;

		/// <summary>
		/// Not computed from amount and exchangeRate: setting amount "100" with rate "1.5" produces
		/// no "150" here, so the home-currency figure is only what a caller sets.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string amountInHomeCurrency;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string memo;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string billNumber;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string amount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string balanceRemainingAmount;

		/// <summary>
		/// A flag held as a string rather than a bool, so any text, or null, is accepted. Reading
		/// it as true or false is left to the code that consumes it.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string isToBePrinted;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string discountAmount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string discountAccount;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string discountClass;

		/// <summary>
		/// The address parts are separate free-text fields with no combined form, and an unset line
		/// simply reads back as null.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressLine1;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressLine2;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressLine3;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressCity;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressState;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressCountry;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string addressPostalCode;

		/// <summary>
		/// Identifier text kept alongside billNumber; this class neither links the two nor checks
		/// that either is present.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string billTxnID;

		/// <summary>
		/// Paired by name with vendorCreditAmount, but each is set on its own, so one can hold a
		/// value while the other is still null.
		/// </summary>
		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string vendorCreditNo;

		[CompilerGenerated]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string vendorCreditAmount;

		/// <summary>
		/// Like every property below, the getter returns the backing field unchanged, and the
		/// setter stores the value without trimming, validation or change notification. NoInlining
		/// keeps each accessor a real method call rather than letting the JIT inline it.
		/// </summary>
		public string Payee
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return payee;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				payee = value;
			}
		}

		public string PayeeAccountNumber
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return payeeAccountNumber;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				payeeAccountNumber = value;
			}
		}

		public string TxnDate
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return txnDate;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				txnDate = value;
			}
		}

		public string APAccount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return apAccount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				apAccount = value;
			}
		}

		public string PaymentMethod
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return paymentMethod;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				paymentMethod = value;
			}
		}

		public string TotalAmount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return totalAmount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				totalAmount = value;
			}
		}

		public string CreditCardAccount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return creditCardAccount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				creditCardAccount = value;
			}
		}

		public string BankAccount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return bankAccount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				bankAccount = value;
			}
		}

		public string Currency
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return currency;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currency = value;
			}
		}

		public string ExchangeRate
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return exchangeRate;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				exchangeRate = value;
			}
		}

		public string AmountInHomeCurrency
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return amountInHomeCurrency;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amountInHomeCurrency = value;
			}
		}

		public string Memo
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return memo;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				memo = value;
			}
		}

		public string BillNumber
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return billNumber;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				billNumber = value;
			}
		}

		public string Amount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return amount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				amount = value;
			}
		}

		public string BalanceRemainingAmount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return balanceRemainingAmount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				balanceRemainingAmount = value;
			}
		}

		/// <summary>
		/// Callers interpret this text themselves; assigning "true" and then "True" stores two
		/// different strings.
		/// </summary>
		public string IsToBePrinted
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isToBePrinted;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isToBePrinted = value;
			}
		}

		public string DiscountAmount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return discountAmount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				discountAmount = value;
			}
		}

		public string DiscountAccount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return discountAccount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				discountAccount = value;
			}
		}

		public string DiscountClass
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return discountClass;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				discountClass = value;
			}
		}

		public string AddressLine1
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressLine1;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressLine1 = value;
			}
		}

		public string AddressLine2
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressLine2;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressLine2 = value;
			}
		}

		public string AddressLine3
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressLine3;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressLine3 = value;
			}
		}

		public string AddressCity
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressCity;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressCity = value;
			}
		}

		public string AddressState
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressState;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressState = value;
			}
		}

		public string AddressCountry
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressCountry;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressCountry = value;
			}
		}

		public string AddressPostalCode
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return addressPostalCode;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				addressPostalCode = value;
			}
		}

		public string BillTxnID
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return billTxnID;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				billTxnID = value;
			}
		}

		public string VendorCreditNo
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return vendorCreditNo;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vendorCreditNo = value;
			}
		}

		public string VendorCreditAmount
		{
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return vendorCreditAmount;
			}
			[CompilerGenerated]
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				vendorCreditAmount = value;
			}
		}

		/// <summary>
		/// Returns a fixed kind whatever the fields hold, so even a freshly built record with every
		/// field null reports BillPayment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override EntityType GetEntityType()
		{
			return EntityType.BillPayment;
		}

		/// <summary>
		/// Makes a shallow copy through MemberwiseClone and returns it as object, so callers cast
		/// it back to BillPaymentEntity. Fields inherited from PRIVERIOEntity are copied the same
		/// way, so any mutable object they reference would be shared by the original and the copy.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			// Example: after var c = (BillPaymentEntity)e.Clone(), setting c.Memo = "b" leaves
			// e.Memo at its old value "a". The copy's field is reassigned to a new string; the
			// string both records shared is not altered.
			return MemberwiseClone();
		}
	}
}
