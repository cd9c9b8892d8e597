/*
 * Holds one vendor record as a flat set of string properties plus a nested CustomFieldsEntity, and
 * reports itself as EntityType.Vendor through its GetEntityType override of PRIVERIOEntity. The
 * constructor creates the custom-field container up front, while every other field starts as null
 * until a caller assigns it. Each property reads or writes its own private field directly, with no
 * validation, trimming or conversion, so numeric, date and flag values go in and come out as text
 * exactly as they were set. No call order is required after construction; properties can be read
 * or written in any sequence.
 */
using System;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;



namespace Dalteren.Mapping
{
    /// <summary>
    /// Formatters that honor this attribute work on the private fields, not the properties, so
    /// renaming or retyping a field changes the serialized shape, and the nested custom-field
    /// object has to be serializable as well.
    /// </summary>
    [Serializable()]
    public class VendorEntity : PRIVERIOEntity 
    {
        /// <summary>
        /// Constructing the vendor always yields a non-null CustomFields container, so callers can
        /// add custom values right away without a null check. Nothing else is initialized here.
        /// </summary>
        public VendorEntity()
        {
            // This is the only field given a starting value; every string field below remains null
            // until its setter runs. An empty string and null are therefore different states that
            // a reader of this object may meet.
            CustomFields = new CustomFieldsEntity();
        }
        /// <summary>
        /// Each of these fields backs exactly one public property of the same meaning. Assignment
        /// happens only through those setters or through the constructor, and no member here reads
        /// one field to fill another.
        /// </summary>
        private string fullName;
        private string isActive;
        private string parent;
        private string sublevel;
        private string vendorClass;
        private string companyName;
        private string salutation;
        private string firstName;
        private string middleName;
        private string lastName;
        private string jobTitle;
        private string vendorAddressLine1;
        private string vendorAddressLine2;
        private string vendorAddressLine3;
        private string vendorAddressCity;
        private string vendorAddressState;
        private string vendorAddressCountry;
        private string vendorAddressPostalCode;
        private string shipAddressLine1;
        private string shipAddressLine2;
        private string shipAddressLine3;
        private string shipAddressCity;
        private string shipAddressState;
        private string shipAddressCountry;
        private string shipAddressPostalCode;
        private string phone;
        private string altPhone;
        private string fax;
        private string email;
        private string cc;
        private string contact;
        private string altContact;
        private string nameOnCheck;
        private string accountNumber;
        private string notes;
        private string additionalNotes;
        private string vendorType;
        private string terms;
        private string creditLimit;
        private string vendorTaxIdent;
        private string isVendorEligibleFor1099;
        private string balance;
        /// <summary>
        /// This field backs the Currency property. Unlike its neighbours it is capitalized, so a
        /// search for the property's backing field has to use this exact spelling.
        /// </summary>
        private string VendorCurrency;
        private string openBalance;
        private string openBalanceDate;
        private string billingRate;
        private string prefillAccount;
        /// <summary>
        /// Backs the CustomFields property. It is set by the constructor, but the public setter can
        /// later replace it with another instance or with null.
        /// </summary>
        private CustomFieldsEntity customFields;
        private string salesTaxCode;
        private string mobile;
        private string other1;
        private string other2;
        /// <summary>
        /// The override returns a fixed value on every call and depends on no instance state, so it
        /// identifies the kind of record even when every property is still null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.Vendor;
        }
        /// <summary>
        /// Each accessor below is marked NoInlining, so the JIT keeps every get and set as a real
        /// method call. They show up as their own frames in stack traces and profilers, and
        /// behaviour stays the same if a body is later given more logic.
        /// </summary>
        public string FullName 
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return fullName;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                fullName = value;
            }
        }
        /// <summary>
        /// The active flag is stored as text, not as a bool. Whatever string the caller passes,
        /// whether "true", "1" or an empty string, is kept verbatim, so any interpretation of it
        /// has to be done by the code that reads it.
        /// </summary>
        public string IsActive 
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return isActive;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                isActive = value;
            }
        }
        /// <summary>
        /// Parent and Sublevel are plain strings with no link to another VendorEntity instance.
        /// This class does not resolve or check any hierarchy they may describe.
        /// </summary>
        public string Parent
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return parent;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                parent = value;
            }
        }
        public string Sublevel
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return sublevel;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                sublevel = value;
            }
        }
        /// <summary>
        /// The property is exposed as Class but stored in vendorClass, because class is a reserved
        /// word in C# and cannot be used as a field name without an @ prefix.
        /// </summary>
        public string Class
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return vendorClass;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                vendorClass = value;
            }
        }
        /// <summary>
        /// The company and personal name parts are stored separately from FullName, and nothing
        /// here derives one from the others. Setting FirstName and LastName leaves FullName
        /// unchanged, and the reverse holds as well.
        /// </summary>
        public string CompanyName
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return companyName;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                companyName = value;
            }
        }
        public string Salutation
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return salutation;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                salutation = value;
            }
        }
        public string FirstName
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return firstName;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                firstName = value;
            }
        }
        public string MiddleName
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return middleName;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                middleName = value;
            }
        }
        public string LastName
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return lastName;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                lastName = value;
            }
        }
        public string JobTitle
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return jobTitle;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                jobTitle = value;
            }
        }
        /// <summary>
        /// The vendor address is split into three lines plus city, state, country and postal code,
        /// each stored as an independent string. None of these parts is validated or normalized
        /// here.
        /// </summary>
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
        /// The shipping address has its own fields, and nothing in this class copies from the
        /// vendor address. If a caller fills in only the vendor address, every shipping part is
        /// still null.
        /// </summary>
        public string ShipAddressLine1
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressLine1;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressLine1 = value;
            }
        }
        public string ShipAddressLine2
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressLine2;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressLine2 = value;
            }
        }
        public string ShipAddressLine3
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressLine3;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressLine3 = value;
            }
        }
        public string ShipAddressCity
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressCity;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressCity = value;
            }
        }
        public string ShipAddressState
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressState;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressState = value;
            }
        }
        public string ShipAddressCountry
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressCountry;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressCountry = value;
            }
        }
        public string ShipAddressPostalCode
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return shipAddressPostalCode;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                shipAddressPostalCode = value;
            }
        }
        /// <summary>
        /// The contact channels, Phone, AltPhone, Fax, Email, Cc and Mobile, are stored without
        /// format checks. A value such as "555 0100" keeps its spaces exactly as given.
        /// </summary>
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
        public string AltPhone
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return altPhone;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                altPhone = value;
            }
        }
        public string Fax
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return fax;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                fax = value;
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
        public string Cc
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return cc;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                cc = value;
            }
        }
        public string Contact
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return contact;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                contact = value;
            }
        }
        public string AltContact
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return altContact;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                altContact = value;
            }
        }
        public string NameOnCheck
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return nameOnCheck;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                nameOnCheck = value;
            }
        }
        /// <summary>
        /// The account number is held as a string, so leading zeros survive; "00123" stays five
        /// characters, where a numeric type would drop them.
        /// </summary>
        public string AccountNumber
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return accountNumber;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                accountNumber = value;
            }
        }
        /// <summary>
        /// Notes and AdditionalNotes are separate fields with no length limit applied here. Setting
        /// one has no effect on the other.
        /// </summary>
        public string Notes
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return notes;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                notes = value;
            }
        }
        public string AdditionalNotes
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return additionalNotes;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                additionalNotes = value;
            }
        }
        public string VendorType
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return vendorType;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                vendorType = value;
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
        /// <summary>
        /// The credit limit is text, so if callers compare two limits without parsing them, they
        /// compare characters: ordinally, "900" sorts after "1000" because '9' is greater than '1'.
        /// Convert the value to a number before doing arithmetic or ordering.
        /// </summary>
        public string CreditLimit
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return creditLimit;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                creditLimit = value;
            }
        }
        public string VendorTaxIdent
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return vendorTaxIdent;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                vendorTaxIdent = value;
            }
        }
        /// <summary>
        /// This eligibility flag is text, just like IsActive, and this class neither parses it nor
        /// enforces any value set for it.
        /// </summary>
        public string IsVendorEligibleFor1099
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return isVendorEligibleFor1099;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                isVendorEligibleFor1099 = value;
            }
        }
        /// <summary>
        /// Balance, OpenBalance and BillingRate are amounts stored as strings. No culture is
        /// applied here, so whether "1,234.50" or "1.234,50" is meaningful depends entirely on the
        /// code that later parses it.
        /// </summary>
        public string Balance
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return balance;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                balance = value;
            }
        }
        /// <summary>
        /// Reads and writes the VendorCurrency field. The value is not checked against any list of
        /// currency codes.
        /// </summary>
        public string Currency
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return VendorCurrency;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                VendorCurrency = value;
            }
        }
        public string OpenBalance
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return openBalance;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                openBalance = value;
            }
        }
        /// <summary>
        /// The opening-balance date is a string, not a DateTime. Its format is whatever the caller
        /// supplies, and parsing has to name the expected format for the result to be stable across
        /// cultures.
        /// </summary>
        public string OpenBalanceDate
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return openBalanceDate;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                openBalanceDate = value;
            }
        }
        public string BillingRate
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return billingRate;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                billingRate = value;
            }
        }
        public string PrefillAccount
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return prefillAccount;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                prefillAccount = value;
            }
        }
        /// <summary>
        /// Unlike the other properties, this one returns a reference to a shared mutable object.
        /// Changing the returned instance changes this vendor's custom fields without any call to
        /// the setter.
        /// </summary>
        public CustomFieldsEntity CustomFields
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return customFields;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                // Assigning null here removes the container that the constructor set up. After
                // that, code that assumes CustomFields is non-null will throw a
                // NullReferenceException when it dereferences it.
                customFields = value;
            }
        }
        /// <summary>
        /// The sales tax code is stored as a plain string, and nothing here looks it up or checks
        /// it against any tax table.
        /// </summary>
        public string SalesTaxCode
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return salesTaxCode;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                salesTaxCode = value;
            }
        }
        public string Mobile
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return mobile;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                mobile = value;
            }
        }
        /// <summary>
        /// Other1 and Other2 are free-form text slots with the same pass-through behaviour as the
        /// rest of the class. They are stored apart from CustomFields and never merged with it.
        /// </summary>
        public string Other1
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return other1;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                other1 = value;
            }
        }
        public string Other2
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            get
            {
                return other2;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
			
            set
            {
                other2 = value;
            }
        }
    }
}
