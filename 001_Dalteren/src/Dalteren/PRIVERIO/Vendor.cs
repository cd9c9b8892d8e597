/*
 * Maps a vendor record to and from an XML element named VendorRet through XmlSerializer, on top of
 * whatever members ListEntity contributes. Each property is a plain pass-through to a private
 * field, with XmlElement fixing its element name, so renaming a property does not change the XML
 * but changing an ElementName does. Amounts, the credit limit and the 1099 flag are held as raw
 * strings, which leaves any parsing to callers. Nested references, addresses, contacts and notes
 * are delegated to the FieldRefEntity, FieldAddr, FieldContact and FieldAdditionalNotes types.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlSerializer writes inherited ListEntity members before the ones declared here, and writes
    /// these in declaration order, so moving a property changes the order of elements in the
    /// output.
    /// </summary>
    [XmlRoot("VendorRet")]
    public class Vendor : ListEntity
    {
        /// <summary>
        /// Holds the ClassRef element; the property is named Class, which matches neither the
        /// element name nor the field name, so a search by element name has to look at the
        /// attribute rather than the property.
        /// </summary>
        private FieldRefEntity classRef;

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get
            {
                return this.classRef;
            }
            set
            {
                this.classRef = value;
            }
        }

        /// <summary>
        /// The company name, name parts and title map one to one onto same-named elements; null
        /// ones are omitted when serializing, so a round trip of a partial record does not add
        /// empty elements.
        /// </summary>
        private string companyName;

        [XmlElement(ElementName = "CompanyName")]
        public string CompanyName
        {
            get
            {
                return this.companyName;
            }
            set
            {
                this.companyName = value;
            }
        }

        private string salutation;

        [XmlElement(ElementName = "Salutation")]
        public string Salutation
        {
            get
            {
                return this.salutation;
            }
            set
            {
                this.salutation = value;
            }
        }

        private string firstName;

        [XmlElement(ElementName = "FirstName")]
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            set
            {
                this.firstName = value;
            }
        }

        private string middleName;

        [XmlElement(ElementName = "MiddleName")]
        public string MiddleName
        {
            get
            {
                return this.middleName;
            }
            set
            {
                this.middleName = value;
            }
        }

        private string lastName;

        [XmlElement(ElementName = "LastName")]
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            set
            {
                this.lastName = value;
            }
        }

        private string jobTitle;

        [XmlElement(ElementName = "JobTitle")]
        public string JobTitle
        {
            get
            {
                return this.jobTitle;
            }
            set
            {
                this.jobTitle = value;
            }
        }

        private FieldAddr vendorAddr;

        /// <summary>
        /// The element is VendorAddress, not the property name VendorAddr; the mapping rests solely
        /// on this attribute.
        /// </summary>
        [XmlElement(ElementName = "VendorAddress")]
        public FieldAddr VendorAddr
        {
            get
            {
                return this.vendorAddr;
            }
            set
            {
                this.vendorAddr = value;
            }
        }

        private FieldAddr shipAddr;

        /// <summary>
        /// Uses the same FieldAddr type as the vendor address, so a change to that type's layout
        /// alters both elements.
        /// </summary>
        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr
        {
            get
            {
                return this.shipAddr;
            }
            set
            {
                this.shipAddr = value;
            }
        }

        /// <summary>
        /// Phone, AltPhone, Fax, Email and Cc are unvalidated text; any string, including an empty
        /// one, is accepted and written back as is.
        /// </summary>
        private string phone;

        [XmlElement(ElementName = "Phone")]
        public string Phone
        {
            get
            {
                return this.phone;
            }
            set
            {
                this.phone = value;
            }
        }

        private string altPhone;

        [XmlElement(ElementName = "AltPhone")]
        public string AltPhone
        {
            get
            {
                return this.altPhone;
            }
            set
            {
                this.altPhone = value;
            }
        }

        private string fax;

        [XmlElement(ElementName = "Fax")]
        public string Fax
        {
            get
            {
                return this.fax;
            }
            set
            {
                this.fax = value;
            }
        }

        private string email;

        [XmlElement(ElementName = "Email")]
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }

        private string cc;

        [XmlElement(ElementName = "Cc")]
        public string Cc
        {
            get
            {
                return this.cc;
            }
            set
            {
                this.cc = value;
            }
        }

        private string contact;

        [XmlElement(ElementName = "Contact")]
        public string Contact
        {
            get
            {
                return this.contact;
            }
            set
            {
                this.contact = value;
            }
        }

        private string altContact;

        [XmlElement(ElementName = "AltContact")]
        public string AltContact
        {
            get
            {
                return this.altContact;
            }
            set
            {
                this.altContact = value;
            }
        }

        /// <summary>
        /// A List marked with XmlElement has no wrapper element: each entry is a repeated
        /// AdditionalContactRef sibling directly under VendorRet, so three contacts give three
        /// AdditionalContactRef elements in a row.
        /// </summary>
        private List<FieldContact> additionalContacts;

        /// <summary>
        /// When the list is null or empty on output, no AdditionalContactRef elements are written
        /// at all.
        /// </summary>
        [XmlElement(ElementName = "AdditionalContactRef")]
        public List<FieldContact> AdditionalContacts
        {
            get
            {
                return this.additionalContacts;
            }
            set
            {
                this.additionalContacts = value;
            }
        }

        /// <summary>
        /// NameOnCheck, AccountNumber and Notes are plain strings with no length or format rules in
        /// this class.
        /// </summary>
        private string nameOnCheck;

        [XmlElement(ElementName = "NameOnCheck")]
        public string NameOnCheck
        {
            get
            {
                return this.nameOnCheck;
            }
            set
            {
                this.nameOnCheck = value;
            }
        }

        private string accountNumber;

        [XmlElement(ElementName = "AccountNumber")]
        public string AccountNumber
        {
            get
            {
                return this.accountNumber;
            }
            set
            {
                this.accountNumber = value;
            }
        }

        private string notes;

        [XmlElement(ElementName = "Notes")]
        public string Notes
        {
            get
            {
                return this.notes;
            }
            set
            {
                this.notes = value;
            }
        }

        /// <summary>
        /// Holds a single FieldAdditionalNotes object for AdditionalNotesRet, unlike the contact
        /// list above, which holds many.
        /// </summary>
        private FieldAdditionalNotes additionalNotes;

        [XmlElement(ElementName = "AdditionalNotesRet")]
        public FieldAdditionalNotes AdditionalNotes
        {
            get
            {
                return this.additionalNotes;
            }
            set
            {
                this.additionalNotes = value;
            }
        }

        /// <summary>
        /// VendorType, Terms, Currency, BillingRate, PrefillAccount and SalesTaxCode reuse
        /// FieldRefEntity just as Class does, each told apart only by its element name.
        /// </summary>
        private FieldRefEntity vendorType;

        [XmlElement(ElementName = "VendorTypeRef")]
        public FieldRefEntity VendorType
        {
            get
            {
                return this.vendorType;
            }
            set
            {
                this.vendorType = value;
            }
        }

        private FieldRefEntity terms;

        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get
            {
                return this.terms;
            }
            set
            {
                this.terms = value;
            }
        }

        /// <summary>
        /// Stored as text, so the serializer does not reject a malformed number; a caller comparing
        /// against this limit has to parse it, and an absent element leaves it null.
        /// </summary>
        private string creditLimit;

        [XmlElement(ElementName = "CreditLimit")]
        public string CreditLimit
        {
            get
            {
                return this.creditLimit;
            }
            set
            {
                this.creditLimit = value;
            }
        }

        private string vendorTaxIdent;

        [XmlElement(ElementName = "VendorTaxIdent")]
        public string VendorTaxIdent
        {
            get
            {
                return this.vendorTaxIdent;
            }
            set
            {
                this.vendorTaxIdent = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than a bool, so any text, not just true, false, 1 or 0,
        /// deserializes without error and has to be interpreted by the caller.
        /// </summary>
        private string isVendorEligibleFor1099;

        [XmlElement(ElementName = "IsVendorEligibleFor1099")]
        public string IsVendorEligibleFor1099
        {
            get
            {
                return this.isVendorEligibleFor1099;
            }
            set
            {
                this.isVendorEligibleFor1099 = value;
            }
        }

        /// <summary>
        /// Balance is read from and written to XML, while the two open-balance properties below are
        /// not.
        /// </summary>
        private string balance;

        [XmlElement(ElementName = "Balance")]
        public string Balance
        {
            get
            {
                return this.balance;
            }
            set
            {
                this.balance = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this out of both reading and writing, so it is null after
        /// deserialization and holds only what code assigns directly; the date property below
        /// behaves the same way.
        /// </summary>
        private string openBalance;

        [XmlIgnore]
        public string OpenBalance
        {
            get
            {
                return this.openBalance;
            }
            set
            {
                this.openBalance = value;
            }
        }

        private string openBalanceDate;

        [XmlIgnore]
        public string OpenBalanceDate
        {
            get
            {
                return this.openBalanceDate;
            }
            set
            {
                this.openBalanceDate = value;
            }
        }

        private FieldRefEntity currency;

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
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

        private FieldRefEntity billingRate;

        [XmlElement(ElementName = "BillingRateRef")]
        public FieldRefEntity BillingRate
        {
            get
            {
                return this.billingRate;
            }
            set
            {
                this.billingRate = value;
            }
        }

        private FieldRefEntity prefillAccount;

        [XmlElement(ElementName = "PrefillAccountRef")]
        public FieldRefEntity PrefillAccount
        {
            get
            {
                return this.prefillAccount;
            }
            set
            {
                this.prefillAccount = value;
            }
        }

        /// <summary>
        /// Last mapped element, so on output SalesTaxCodeRef comes after PrefillAccountRef and
        /// every other element declared here.
        /// </summary>
        private FieldRefEntity salesTaxCode;

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get
            {
                return this.salesTaxCode;
            }
            set
            {
                this.salesTaxCode = value;
            }
        }

    }
}
