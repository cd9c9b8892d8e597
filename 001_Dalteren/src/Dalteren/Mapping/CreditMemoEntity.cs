/*
 * Holds the header values of a credit memo, adding them to what SalesLineEntity provides, and
 * reports itself as a credit memo through GetEntityType. Each private field is reached only
 * through its matching public property, whose getter and setter just read or write the field with
 * no parsing, trimming or validation, so null stays null and malformed dates or amounts are stored
 * unchanged. The constructor gives the object a fresh CustomFieldsEntity, Clone makes a
 * field-by-field shallow copy, and [Serializable] lets runtime formatters persist all fields,
 * private ones included, along with the referenced credit card object.
 */
using System;
namespace Dalteren.Mapping;

/// <summary>
/// Runtime formatters that honor this attribute write the private fields directly rather than going
/// through the properties, so renaming a field changes the serialized data even though the public
/// API stays the same, and data written under the old name no longer maps onto it.
/// </summary>
[Serializable]
public class CreditMemoEntity : SalesLineEntity, ICloneable
{
    /// <summary>
    /// Like every field in this class, customer starts as null. DebuggerBrowsable(Never) hides the
    /// field from debugger variable windows, so while debugging the public property is the only
    /// view of the value.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customerAccountNumber;
    /// <summary>
    /// The classification, receivables account and template fields are free text, and nothing here
    /// checks them against any list, so any string, empty or null, is kept as given.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string txnClass;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string arAccount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string template;
    /// <summary>
    /// The transaction date is a string, not a DateTime, so its format is whatever the setter
    /// received; if two dates were ever compared as text, "9/1" would sort after "10/1", because
    /// '9' is greater than '1'.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string txnDate;
    /// <summary>
    /// The billing address is split into three free-form lines plus city, state, country and postal
    /// code. These are seven separate strings with no combined form, and each can be null
    /// independently of the others.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressLine1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressLine2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressLine3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressCity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressState;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressCountry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string billAddressPostalCode;
    /// <summary>
    /// The shipping address mirrors the billing fields, but nothing copies billing values into
    /// shipping, so a memo given only a billing address leaves all seven ship fields null.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressLine1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressLine2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressLine3;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressCity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressState;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressCountry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipAddressPostalCode;
    /// <summary>
    /// This flag is stored as a string rather than a bool, so its truth value depends on how
    /// readers interpret text such as "true", "Y" or "1"; this class performs no conversion.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string isPending;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string poNumber;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string terms;
    /// <summary>
    /// The due date and ship date are strings like txnDate, and no rule here ties them to txnDate,
    /// so a due date earlier than the transaction date is stored as given.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string dueDate;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string salesRep;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string fob;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipDate;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string shipMethod;
    /// <summary>
    /// The item sales tax and the customer sales tax code later in the class are independent
    /// strings; setting one never fills or checks the other.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string itemSalesTax;
    /// <summary>
    /// Currency, exchange rate and home-currency amount are unrelated strings here. With a total of
    /// "100" and a rate of "1.25", the home amount does not become 125; it stays whatever was last
    /// assigned.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string currency;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string exchangeRate;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string amountInHomeCurrency;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string memo;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customerMsg;
    /// <summary>
    /// The print and email flags are text, like isPending. Setting isToBeEmailed to a true-looking
    /// value does not require emailAddr to be filled, so both can disagree without any error.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string isToBePrinted;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string isToBeEmailed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string emailAddr;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string customerSalesTaxCode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string other;
    /// <summary>
    /// The totals are not derived from each other. A totalAmount of "200" and a taxPersentage of
    /// "5" never yield a totalTax of "10" anywhere in this class, so a caller that changes one must
    /// update the others itself.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string totalTax;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string taxPersentage;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string totalAmount;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private string phone;
    /// <summary>
    /// This is the only field not typed string, and it stays null until assigned. Clone copies its
    /// value as it is, so if CreditCardEnity is a class, the original and the clone point at the
    /// same card object.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CreditCardEnity creditCardEnity;
    /// <summary>
    /// The constructor initializes only CustomFields, so every field declared in this class starts
    /// null. NoInlining, here and on every accessor, stops the JIT from inlining these calls; it
    /// affects stack traces and profiling but not the values returned.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public CreditMemoEntity() { CustomFields = new CustomFieldsEntity(); }
    /// <summary>
    /// Each accessor passes straight through: the getter returns the field and the setter
    /// overwrites it with no null check, trimming or change notification, so assigning the same
    /// value twice has no extra effect.
    /// </summary>
    public string Customer { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return customer; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { customer = value; } }
    public string CustomerAccountNumber { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return customerAccountNumber; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { customerAccountNumber = value; } }
    public string TxnClass { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return txnClass; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { txnClass = value; } }
    /// <summary>
    /// ARAccount keeps the account as text; no lookup or existence check happens on assignment.
    /// </summary>
    public string ARAccount { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return arAccount; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { arAccount = value; } }
    public string Template { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return template; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { template = value; } }
    /// <summary>
    /// TxnDate returns the exact string stored, so an empty string and null remain distinguishable
    /// to callers.
    /// </summary>
    public string TxnDate { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return txnDate; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { txnDate = value; } }
    public string BillAddressLine1 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressLine1; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressLine1 = value; } }
    public string BillAddressLine2 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressLine2; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressLine2 = value; } }
    public string BillAddressLine3 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressLine3; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressLine3 = value; } }
    public string BillAddressCity { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressCity; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressCity = value; } }
    public string BillAddressState { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressState; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressState = value; } }
    public string BillAddressCountry { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressCountry; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressCountry = value; } }
    public string BillAddressPostalCode { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return billAddressPostalCode; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { billAddressPostalCode = value; } }
    public string ShipAddressLine1 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressLine1; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressLine1 = value; } }
    public string ShipAddressLine2 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressLine2; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressLine2 = value; } }
    public string ShipAddressLine3 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressLine3; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressLine3 = value; } }
    public string ShipAddressCity { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressCity; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressCity = value; } }
    public string ShipAddressState { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressState; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressState = value; } }
    public string ShipAddressCountry { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressCountry; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressCountry = value; } }
    public string ShipAddressPostalCode { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipAddressPostalCode; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipAddressPostalCode = value; } }
    /// <summary>
    /// IsPending returns the raw text; a caller that needs a bool must convert it and decide how
    /// null or empty counts.
    /// </summary>
    public string IsPending { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return isPending; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { isPending = value; } }
    /// <summary>
    /// PONumber is kept as text, so leading zeros such as "00123" survive unchanged.
    /// </summary>
    public string PONumber { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return poNumber; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { poNumber = value; } }
    public string Terms { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return terms; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { terms = value; } }
    public string DueDate { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return dueDate; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { dueDate = value; } }
    public string SalesRep { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return salesRep; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { salesRep = value; } }
    public string FOB { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return fob; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { fob = value; } }
    public string ShipDate { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipDate; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipDate = value; } }
    public string ShipMethod { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return shipMethod; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { shipMethod = value; } }
    public string ItemSalesTax { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return itemSalesTax; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { itemSalesTax = value; } }
    public string Currency { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return currency; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { currency = value; } }
    /// <summary>
    /// ExchangeRate is stored as text, so the decimal separator depends on whoever set it; "1,25"
    /// and "1.25" are both accepted here.
    /// </summary>
    public string ExchangeRate { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return exchangeRate; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { exchangeRate = value; } }
    public string AmountInHomeCurrency { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return amountInHomeCurrency; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { amountInHomeCurrency = value; } }
    public string Memo { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return memo; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { memo = value; } }
    /// <summary>
    /// CustomerMsg and Memo are separate fields; writing one never copies into the other.
    /// </summary>
    public string CustomerMsg { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return customerMsg; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { customerMsg = value; } }
    public string IsToBePrinted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return isToBePrinted; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { isToBePrinted = value; } }
    public string IsToBeEmailed { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return isToBeEmailed; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { isToBeEmailed = value; } }
    public string EmailAddr { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return emailAddr; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { emailAddr = value; } }
    public string CustomerSalesTaxCode { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return customerSalesTaxCode; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { customerSalesTaxCode = value; } }
    public string Other { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return other; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { other = value; } }
    public string TotalTax { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return totalTax; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { totalTax = value; } }
    /// <summary>
    /// The property keeps the spelling TaxPersentage, so any lookup by property name has to use
    /// that exact spelling.
    /// </summary>
    public string TaxPersentage { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return taxPersentage; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { taxPersentage = value; } }
    public string TotalAmount { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return totalAmount; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { totalAmount = value; } }
    /// <summary>
    /// Phone is a single free-text string with no formatting applied.
    /// </summary>
    public string Phone { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return phone; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { phone = value; } }
    /// <summary>
    /// The setter accepts null, which detaches any card from this memo. The getter returns the
    /// stored value itself, so if it is an object, changes made through it show in this memo and in
    /// any clone that shares it.
    /// </summary>
    public CreditCardEnity CreditCardEnity { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return creditCardEnity; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { creditCardEnity = value; } }
    /// <summary>
    /// MemberwiseClone creates an object of the same runtime type without running a constructor,
    /// and copies every field, including those inherited from SalesLineEntity. Sharing string
    /// fields has no visible effect because strings are immutable. A field holding a mutable
    /// object, such as CustomFields or the credit card when those are classes, ends up referenced
    /// by both copies, so editing it through the clone also changes the original. The result is
    /// typed object, so callers must cast it back.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object Clone() { object clone = MemberwiseClone(); return clone; }
    /// <summary>
    /// This returns the fixed EntityType.CreditMemo value whatever the fields contain, so an empty
    /// memo and a fully filled one report the same type. A subclass that does not override this
    /// again also reports CreditMemo.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override Dalteren.PRIVERIO.EntityType GetEntityType() { Dalteren.PRIVERIO.EntityType entityType = Dalteren.PRIVERIO.EntityType.CreditMemo; return entityType; }
}
