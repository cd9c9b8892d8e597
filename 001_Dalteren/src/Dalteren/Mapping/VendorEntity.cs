#pragma warning disable
namespace Dalteren.Mapping
{
  using System;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using System.Xml.Serialization;
  using Dalteren;
  using Dalteren.PRIVERIO;

  /// <summary>
  /// Serializable lets runtime formatters that honour this attribute copy the private fields below
  /// by their field names, so renaming a field such as vendorClass changes the stored shape even
  /// when the public property name stays the same.
  /// </summary>
  [Serializable]
  public class VendorEntity : PRIVERIOEntity
  {
    /// <summary>
    /// Every backing field carries DebuggerBrowsable Never, which hides it from debugger variable
    /// windows, so each value shows once through its property instead of twice.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string fullName;

    /// <summary>
    /// Held as text, not a bool: the setter neither parses nor normalizes it, so "true", "True" and
    /// "1" remain three distinct values.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isActive;

    /// <summary>
    /// Only a string is kept here; no reference to another VendorEntity object is held or resolved
    /// by this class.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string parent;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string sublevel;

    /// <summary>
    /// Backing field for the property named Class, so a search for a field called class will not
    /// find it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorClass;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string companyName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string salutation;

    /// <summary>
    /// The three name parts are stored on their own; nothing here combines them into fullName or
    /// splits fullName back into them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string firstName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string middleName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lastName;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string jobTitle;

    /// <summary>
    /// The vendor address fields and the ship address fields below are two independent sets, and
    /// writing one set never copies into the other.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressLine3;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressCity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressCountry;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorAddressPostalCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressLine1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressLine2;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressLine3;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressCity;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressState;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressCountry;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string shipAddressPostalCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string phone;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string altPhone;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string fax;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string email;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string cc;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string contact;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string altContact;

    /// <summary>
    /// Kept apart from companyName and fullName with no fallback, so it stays null until a caller
    /// sets it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string nameOnCheck;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string accountNumber;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string notes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string additionalNotes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string terms;

    /// <summary>
    /// Monetary and limit values in this class are strings, so no number format, culture or
    /// rounding is applied when they are set or read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string creditLimit;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string vendorTaxIdent;

    /// <summary>
    /// A text flag like isActive; any string or null is accepted as is.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isVendorEligibleFor1099;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string balance;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string currency;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string openBalance;

    /// <summary>
    /// The date is kept as text, so its format is fixed only by whoever writes it, and nothing here
    /// checks that it is a valid date.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string openBalanceDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string billingRate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string prefillAccount;

    /// <summary>
    /// The only field that is not a string; it holds a reference, so code that reads CustomFields
    /// and edits the returned object changes this record directly.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CustomFieldsEntity customFields;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string salesTaxCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string mobile;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string other1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string other2;

    /// <summary>
    /// NoInlining on the constructor keeps it as a separate call that the JIT compiler will not
    /// fold into the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public VendorEntity()
    {
      // Without this line CustomFields would start as null, and callers that dereference it
      // straight after construction would meet a null reference; going through the setter has the
      // same effect as writing the field.
      this.CustomFields = new CustomFieldsEntity();
    }

    /// <summary>
    /// FullName is stored on its own and is not derived from FirstName, MiddleName or LastName, so
    /// changing those leaves it as it was.
    /// </summary>
    public string FullName
    {
      // Every accessor in this class carries NoInlining, so each get and set stays a real method
      // call that a breakpoint, stack trace or profiler can see, at the cost of a call per access.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.fullName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.fullName = value;
      }
    }

    /// <summary>
    /// Returns the stored text exactly as set; an unset record gives null, not a default of active
    /// or inactive.
    /// </summary>
    public string IsActive
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.isActive;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.isActive = value;
      }
    }

    /// <summary>
    /// Reading or writing Parent only moves the string; assigning a name here neither links nor
    /// checks any other record.
    /// </summary>
    public string Parent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.parent;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.parent = value;
      }
    }

    public string Sublevel
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.sublevel;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.sublevel = value;
      }
    }

    /// <summary>
    /// The property is named Class while its field is vendorClass; both names refer to the same
    /// stored value.
    /// </summary>
    public string Class
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorClass;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorClass = value;
      }
    }

    public string CompanyName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.companyName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.companyName = value;
      }
    }

    public string Salutation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.salutation;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.salutation = value;
      }
    }

    public string FirstName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.firstName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.firstName = value;
      }
    }

    public string MiddleName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.middleName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.middleName = value;
      }
    }

    public string LastName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.lastName;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.lastName = value;
      }
    }

    public string JobTitle
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.jobTitle;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.jobTitle = value;
      }
    }

    /// <summary>
    /// Setting these vendor address properties has no effect on the ShipAddress properties, and the
    /// reverse holds too.
    /// </summary>
    public string VendorAddressLine1
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressLine1;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressLine1 = value;
      }
    }

    public string VendorAddressLine2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressLine2;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressLine2 = value;
      }
    }

    public string VendorAddressLine3
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressLine3;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressLine3 = value;
      }
    }

    public string VendorAddressCity
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressCity;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressCity = value;
      }
    }

    public string VendorAddressState
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressState;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressState = value;
      }
    }

    public string VendorAddressCountry
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressCountry;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressCountry = value;
      }
    }

    public string VendorAddressPostalCode
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorAddressPostalCode;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorAddressPostalCode = value;
      }
    }

    /// <summary>
    /// The ship address has its own city, state, country and postal code fields, so a record can
    /// hold two full addresses at once.
    /// </summary>
    public string ShipAddressLine1
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressLine1;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressLine1 = value;
      }
    }

    public string ShipAddressLine2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressLine2;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressLine2 = value;
      }
    }

    public string ShipAddressLine3
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressLine3;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressLine3 = value;
      }
    }

    public string ShipAddressCity
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressCity;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressCity = value;
      }
    }

    public string ShipAddressState
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressState;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressState = value;
      }
    }

    public string ShipAddressCountry
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressCountry;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressCountry = value;
      }
    }

    public string ShipAddressPostalCode
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.shipAddressPostalCode;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.shipAddressPostalCode = value;
      }
    }

    /// <summary>
    /// Phone, AltPhone, Fax and Mobile are plain strings with no format or digit check, so any
    /// text, including an empty string, is stored.
    /// </summary>
    public string Phone
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.phone;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.phone = value;
      }
    }

    public string AltPhone
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.altPhone;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.altPhone = value;
      }
    }

    public string Fax
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.fax;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.fax = value;
      }
    }

    /// <summary>
    /// Email and Cc are free text; neither setter checks for an address shape or splits a list.
    /// </summary>
    public string Email
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.email;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.email = value;
      }
    }

    public string Cc
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.cc;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.cc = value;
      }
    }

    public string Contact
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.contact;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.contact = value;
      }
    }

    public string AltContact
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.altContact;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.altContact = value;
      }
    }

    public string NameOnCheck
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.nameOnCheck;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.nameOnCheck = value;
      }
    }

    /// <summary>
    /// Kept as a string, so leading zeros in an account number survive a set and get unchanged.
    /// </summary>
    public string AccountNumber
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.accountNumber;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.accountNumber = value;
      }
    }

    public string Notes
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.notes;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.notes = value;
      }
    }

    public string AdditionalNotes
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.additionalNotes;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.additionalNotes = value;
      }
    }

    public string VendorType
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorType;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorType = value;
      }
    }

    public string Terms
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.terms;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.terms = value;
      }
    }

    /// <summary>
    /// A string like Balance and OpenBalance, so an empty value and a zero value stay distinct and
    /// no comparison with Balance is made here.
    /// </summary>
    public string CreditLimit
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.creditLimit;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.creditLimit = value;
      }
    }

    public string VendorTaxIdent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.vendorTaxIdent;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.vendorTaxIdent = value;
      }
    }

    /// <summary>
    /// The setter stores whatever text is given; it is not turned into a bool, so the same value
    /// can be spelled many ways.
    /// </summary>
    public string IsVendorEligibleFor1099
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.isVendorEligibleFor1099;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.isVendorEligibleFor1099 = value;
      }
    }

    public string Balance
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.balance;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.balance = value;
      }
    }

    public string Currency
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.currency;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.currency = value;
      }
    }

    public string OpenBalance
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.openBalance;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.openBalance = value;
      }
    }

    /// <summary>
    /// No culture is applied when this date text is set or read; it is returned character for
    /// character.
    /// </summary>
    public string OpenBalanceDate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.openBalanceDate;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.openBalanceDate = value;
      }
    }

    public string BillingRate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.billingRate;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.billingRate = value;
      }
    }

    public string PrefillAccount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.prefillAccount;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.prefillAccount = value;
      }
    }

    /// <summary>
    /// Callers usually get the instance made in the constructor, but the setter accepts any
    /// reference, null included, and replaces it without copying.
    /// </summary>
    public CustomFieldsEntity CustomFields
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.customFields;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Assigning null here undoes the default set in the constructor, after which any
        // dereference of CustomFields meets null.
        this.customFields = value;
      }
    }

    public string SalesTaxCode
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.salesTaxCode;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.salesTaxCode = value;
      }
    }

    public string Mobile
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.mobile;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.mobile = value;
      }
    }

    /// <summary>
    /// Other1 and Other2 are untyped spare text slots with the same plain get and set as every
    /// other string property.
    /// </summary>
    public string Other1
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.other1;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.other1 = value;
      }
    }

    public string Other2
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.other2;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.other2 = value;
      }
    }

    /// <summary>
    /// The mapping layer uses this value to tell a vendor record from the other PRIVERIOEntity kinds. It
    /// is always Vendor, whatever the field values are, so a record can never report itself as a
    /// customer or other entity.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override EntityType GetEntityType()
    {
      // The value is a literal and reads no field, so a record made by the constructor, filled by
      // a caller or restored by a formatter reports the same kind.
      return EntityType.Vendor;
    }
  }
}
