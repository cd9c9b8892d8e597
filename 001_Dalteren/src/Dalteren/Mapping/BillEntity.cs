/*
 * Holds one vendor bill as a flat record that extends the purchase-line entity with the vendor's
 * identity and address, accounts-payable account, dates, terms, payment status, amounts and
 * currency, purchase order, linked payment and contact details. Every value except the
 * linked-transaction flag is kept as a string exactly as assigned, and no accessor parses, trims
 * or validates anything, so format rules must be enforced by whoever fills or reads the object.
 * The constructor gives each instance its own custom-fields container, Clone makes a shallow copy,
 * and GetEntityType reports the Bill kind so code holding the base type can tell bills apart.
 */
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping;

/// <summary>
/// Field-based serializers copy the private backing fields below rather than the properties, so
/// renaming a field changes the serialized shape even when the public property name stays the same.
/// </summary>
[Serializable]
public class BillEntity : PurchaseLineEntity, ICloneable
{
    /// <summary>
    /// Each backing field is hidden from the debugger's variable view, so inspecting an instance
    /// shows the public properties only and not every value twice.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAccountNumber;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorTaxId;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine3;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine4;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine5;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressCity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressCountry;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressPostalCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string apAccount;

    /// <summary>
    /// Both dates are plain strings, so ordering or comparing them as text only matches calendar
    /// order if every writer uses one sortable format; nothing here converts them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string txnDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string dueDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string terms;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string memo;

    /// <summary>
    /// Paid status is text rather than a bool, so readers cannot assume only two values and must
    /// handle null or empty when the source gave none.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isPaid;

    /// <summary>
    /// The amounts, balance and exchange rate are strings too; arithmetic such as deriving a
    /// home-currency amount from an amount and a rate is not done here and needs parsing by the
    /// caller.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string openAmount;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string currentBalance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string currency;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string exchangeRate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string amountInHomeCurrency;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string purchaseOrder;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string linkedTxnBillPaymentNo;

    /// <summary>
    /// The only non-string field; it defaults to false, so a bill whose source never sets it reads
    /// as having no linked transactions.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasLinkedTxns;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string email;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string phone;

    /// <summary>
    /// A new bill starts with every string field null and the flag false; the only work done is
    /// attaching a custom-fields container.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BillEntity()
    {
        // Assigning a fresh container per instance means callers can add custom fields right after
        // construction without a null check, and two new bills never share one container.
        base.CustomFields = new CustomFieldsEntity();
    }

    /// <summary>
    /// Like every property in this class, this is a bare get and set with no checks, so null, empty
    /// and untrimmed values are stored and returned unchanged.
    /// </summary>
    public string Vendor
    {
        // NoInlining keeps each accessor a real method call at run time instead of letting the JIT
        // fold it into the caller.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendor;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendor = value;
        }
    }

    public string VendorAccountNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAccountNumber;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAccountNumber = value;
        }
    }

    public string VendorTaxId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorTaxId;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorTaxId = value;
        }
    }

    public string VendorAddressLine1
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressLine1;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressLine1 = value;
        }
    }

    public string VendorAddressLine2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressLine2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressLine2 = value;
        }
    }

    public string VendorAddressLine3
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressLine3;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressLine3 = value;
        }
    }

    public string VendorAddressLine4
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressLine4;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressLine4 = value;
        }
    }

    public string VendorAddressLine5
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressLine5;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressLine5 = value;
        }
    }

    public string VendorAddressCity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressCity;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressCity = value;
        }
    }

    public string VendorAddressState
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressState;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressState = value;
        }
    }

    public string VendorAddressCountry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressCountry;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressCountry = value;
        }
    }

    public string VendorAddressPostalCode
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return vendorAddressPostalCode;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            vendorAddressPostalCode = value;
        }
    }

    /// <summary>
    /// Stores the accounts-payable account as free text; nothing here checks that the account
    /// exists.
    /// </summary>
    public string APAccount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return apAccount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            apAccount = value;
        }
    }

    public string TxnDate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return txnDate;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            txnDate = value;
        }
    }

    public string DueDate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return dueDate;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            dueDate = value;
        }
    }

    public string Terms
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return terms;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            terms = value;
        }
    }

    public string Memo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return memo;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            memo = value;
        }
    }

    /// <summary>
    /// Paid status and the open amount or balance are set independently, so nothing here keeps them
    /// consistent with each other.
    /// </summary>
    public string IsPaid
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return isPaid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            isPaid = value;
        }
    }

    public string OpenAmount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return openAmount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            openAmount = value;
        }
    }

    public string CurrentBalance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return currentBalance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            currentBalance = value;
        }
    }

    public string Currency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return currency;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            currency = value;
        }
    }

    /// <summary>
    /// No rule ties currency, rate and home-currency amount together; a caller can set any one
    /// without the others.
    /// </summary>
    public string ExchangeRate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return exchangeRate;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            exchangeRate = value;
        }
    }

    public string AmountInHomeCurrency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return amountInHomeCurrency;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            amountInHomeCurrency = value;
        }
    }

    public string PurchaseOrder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return purchaseOrder;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            purchaseOrder = value;
        }
    }

    /// <summary>
    /// This single string can record one linked payment number, while HasLinkedTxns is a separate
    /// flag that is never updated from it, so the two can disagree.
    /// </summary>
    public string LinkedTxnBillPaymentNo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return linkedTxnBillPaymentNo;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            linkedTxnBillPaymentNo = value;
        }
    }

    public bool HasLinkedTxns
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return hasLinkedTxns;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            hasLinkedTxns = value;
        }
    }

    public string Email
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return email;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            email = value;
        }
    }

    public string Phone
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return phone;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            phone = value;
        }
    }

    /// <summary>
    /// Returns object, so callers must cast the result back to BillEntity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Clone()
    {
        // MemberwiseClone copies every field, including the inherited ones, but only the
        // references for reference-type fields. Example: setting clone.Vendor to a new name leaves
        // the original untouched, because the clone's field is reassigned. Changing the contents
        // of clone.CustomFields is also seen through the original, because both refer to the same
        // container.
        return MemberwiseClone();
    }

    /// <summary>
    /// Overrides the base type's hook so code that only has a PurchaseLineEntity reference can
    /// branch on the Bill kind without a type check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override EntityType GetEntityType()
    {
        // A constant, so every instance of this class reports Bill whatever its field values are.
        return EntityType.Bill;
    }
}
