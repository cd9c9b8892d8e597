/*
 * Holds one received-payment record as string properties plus two nested entities, one for custom
 * fields and one for card details, and reports its kind to the PRIVERIOEntity base through
 * GetEntityType. No property parses, validates or relates values: amounts, the exchange rate and
 * the transaction date are kept as whatever text a caller assigns. The constructor fills both
 * nested entities, so a new instance starts with neither of them null. Clone makes a shallow copy
 * that shares those nested entities with the original.
 */
namespace Dalteren.Mapping
{
  /// <summary>
  /// Marked serializable so the entity can be copied or persisted whole, which requires PRIVERIOEntity
  /// and both nested entity types to be serializable as well; a non-serializable member makes
  /// serialization throw at run time.
  /// </summary>
  [System.Serializable]
  public class ReceivePaymentEntity : PRIVERIOEntity, System.ICloneable
  {
    /// <summary>
    /// The DebuggerBrowsable Never attribute on each backing field hides it from debugger variable
    /// windows, so only the matching public property shows there; the fields themselves behave
    /// normally.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customerAccountNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string arAccount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string txnDate;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string txnType;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string amount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string totalAmount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string currency;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string exchangeRate;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string amountInHomeCurrency;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string paymentMethod;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string depositToAccount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string invoiceNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string txnID;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string discountAccount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string discountAmount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string discountClass;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string checkNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string journalNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string chargeNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string memo;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Dalteren.Mapping.CustomFieldsEntity customFields;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Dalteren.Mapping.CreditCardEnity creditCardEnity;
    
    /// <summary>
    /// Assigns through the property setters rather than the fields, so any logic later added to
    /// those setters also runs at construction. Because both nested entities exist from the start,
    /// callers can write to CustomFields or CreditCardEnity at once. They become null only if a
    /// caller assigns null.
    /// </summary>
    public ReceivePaymentEntity()
    {
      this.CustomFields = new Dalteren.Mapping.CustomFieldsEntity();
      this.CreditCardEnity = new Dalteren.Mapping.CreditCardEnity();
    }
    
    /// <summary>
    /// Like every string property in this class, this accessor pair stores and returns the value
    /// unchanged. There is no trimming, null check or validation, so null and empty strings are
    /// kept exactly as given.
    /// </summary>
    public string Customer
    {
      get
      {
        return this.customer;
      }
      set
      {
        this.customer = value;
      }
    }
    
    public string CustomerAccountNumber
    {
      get
      {
        return this.customerAccountNumber;
      }
      set
      {
        this.customerAccountNumber = value;
      }
    }
    
    public string ARAccount
    {
      get
      {
        return this.arAccount;
      }
      set
      {
        this.arAccount = value;
      }
    }
    
    public string TxnDate
    {
      get
      {
        return this.txnDate;
      }
      set
      {
        this.txnDate = value;
      }
    }
    
    public string TxnType
    {
      get
      {
        return this.txnType;
      }
      set
      {
        this.txnType = value;
      }
    }
    
    /// <summary>
    /// Amount, TotalAmount and AmountInHomeCurrency are independent strings, and nothing here
    /// computes one from another. For example, after setting Amount to "100" and ExchangeRate to
    /// "1.2", AmountInHomeCurrency is still null until a caller sets it.
    /// </summary>
    public string Amount
    {
      get
      {
        return this.amount;
      }
      set
      {
        this.amount = value;
      }
    }
    
    public string TotalAmount
    {
      get
      {
        return this.totalAmount;
      }
      set
      {
        this.totalAmount = value;
      }
    }
    
    public string Currency
    {
      get
      {
        return this.currency;
      }
      set
      {
        this.currency = value;
      }
    }
    
    /// <summary>
    /// Kept as text like the amounts, so no numeric range or format is enforced on the rate.
    /// </summary>
    public string ExchangeRate
    {
      get
      {
        return this.exchangeRate;
      }
      set
      {
        this.exchangeRate = value;
      }
    }
    
    public string AmountInHomeCurrency
    {
      get
      {
        return this.amountInHomeCurrency;
      }
      set
      {
        this.amountInHomeCurrency = value;
      }
    }
    
    public string PaymentMethod
    {
      get
      {
        return this.paymentMethod;
      }
      set
      {
        this.paymentMethod = value;
      }
    }
    
    public string DepositToAccount
    {
      get
      {
        return this.depositToAccount;
      }
      set
      {
        this.depositToAccount = value;
      }
    }
    
    public string InvoiceNumber
    {
      get
      {
        return this.invoiceNumber;
      }
      set
      {
        this.invoiceNumber = value;
      }
    }
    
    public string TxnID
    {
      get
      {
        return this.txnID;
      }
      set
      {
        this.txnID = value;
      }
    }
    
    public string DiscountAccount
    {
      get
      {
        return this.discountAccount;
      }
      set
      {
        this.discountAccount = value;
      }
    }
    
    public string DiscountAmount
    {
      get
      {
        return this.discountAmount;
      }
      set
      {
        this.discountAmount = value;
      }
    }
    
    public string DiscountClass
    {
      get
      {
        return this.discountClass;
      }
      set
      {
        this.discountClass = value;
      }
    }
    
    public string CheckNumber
    {
      get
      {
        return this.checkNumber;
      }
      set
      {
        this.checkNumber = value;
      }
    }
    
    public string JournalNumber
    {
      get
      {
        return this.journalNumber;
      }
      set
      {
        this.journalNumber = value;
      }
    }
    
    public string ChargeNumber
    {
      get
      {
        return this.chargeNumber;
      }
      set
      {
        this.chargeNumber = value;
      }
    }
    
    public string Memo
    {
      get
      {
        return this.memo;
      }
      set
      {
        this.memo = value;
      }
    }
    
    /// <summary>
    /// The setter replaces the whole nested entity and accepts null. After null is assigned,
    /// reading any member through this property throws a NullReferenceException.
    /// </summary>
    public Dalteren.Mapping.CustomFieldsEntity CustomFields
    {
      get
      {
        return this.customFields;
      }
      set
      {
        this.customFields = value;
      }
    }
    
    /// <summary>
    /// The setter behaves like the one on CustomFields: it swaps the whole card entity and accepts
    /// null, which removes the non-null default the constructor set up.
    /// </summary>
    public Dalteren.Mapping.CreditCardEnity CreditCardEnity
    {
      get
      {
        return this.creditCardEnity;
      }
      set
      {
        this.creditCardEnity = value;
      }
    }
    
    /// <summary>
    /// MemberwiseClone copies each field, including those declared in PRIVERIOEntity, one level
    /// deep. The string fields are immutable, so reassigning them on the copy leaves the original
    /// untouched. customFields and creditCardEnity are references, though, so the clone and the
    /// original share the same nested objects. Changing a card detail through one shows through the
    /// other, while assigning a new nested entity to one does not affect the other.
    /// </summary>
    public object Clone()
    {
      return this.MemberwiseClone();
    }
    
    /// <summary>
    /// Tells callers working with the PRIVERIOEntity base which kind of record this is; it must stay
    /// ReceivePayment, or the entity will be handled as a different transaction type.
    /// </summary>
    public override Dalteren.PRIVERIO.EntityType GetEntityType()
    {
      return Dalteren.PRIVERIO.EntityType.ReceivePayment;
    }
  }
}
