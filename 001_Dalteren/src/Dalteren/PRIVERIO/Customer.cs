/*
 * Maps one customer record to and from XML through XmlSerializer, with each public property bound
 * to a named child element of a "CustomerRet" root. Every property is a plain get/set over its own
 * private field, with no checks, defaults or conversions, so values round-trip exactly as text or
 * as nested field objects. Reference-style values such as terms, class, currency and sales rep are
 * held as FieldRefEntity objects, addresses as FieldAddr, and the extra contacts as a list. Two
 * opening-balance properties are excluded from XML and exist only on the object.
 */
using System.Xml.Serialization;
using PRIVERIO.QuickBooks.Field;

namespace Dalteren.PRIVERIO
{
	/// <summary>
	/// XmlRoot fixes the root element name, so reading expects a "CustomerRet" element and writing
	/// produces one whatever the class is called; members inherited from ListEntity are serialized
	/// alongside these.
	/// </summary>
	[XmlRoot("CustomerRet")]
	public class Customer : ListEntity
	{
		/// <summary>
		/// Each private field backs exactly one property below and is only touched by that
		/// property, so all fields start as null until a setter or the serializer fills them.
		/// </summary>
		private FieldRefEntity _class;

		private string _companyName;

		private string _salutation;

		private string _firstName;

		private string _middleName;

		private string _lastName;

		private string _jobTitle;

		private FieldAddr _billAddr;

		private FieldAddr _shipAddr;

		private FieldAddr _shipToAddr;

		private string _phone;

		private string _altPhone;

		private string _fax;

		private string _email;

		private string _cc;

		private string _mobile;

		private string _other1;

		private string _other2;

		private string _contact;

		private string _altContact;

		/// <summary>
		/// Left null until assigned: this class never creates the list, so code adding contacts
		/// must check for null or assign a list first.
		/// </summary>
		private System.Collections.Generic.List<FieldContact> _additionalContact;

		private FieldRefEntity _customerType;

		private FieldRefEntity _terms;

		private FieldRefEntity _salesRep;

		/// <summary>
		/// The two opening-balance fields are reachable only through their XmlIgnore properties, so
		/// values set here never reach or come from XML.
		/// </summary>
		private string _openBalance;

		private string _openBalanceDate;

		private string _balance;

		private string _totalBalance;

		private FieldRefEntity _salesTaxCode;

		private FieldRefEntity _itemSalesTax;

		private string _resaleNumber;

		private string _accountNumber;

		private string _creditLimit;

		private FieldRefEntity _paymentMethod;

		private string _jobStatus;

		private string _jobStartDate;

		private string _jobProjectedEndDate;

		private string _jobEndDate;

		private string _jobDesc;

		private FieldRefEntity _jobType;

		private string _notes;

		private FieldAdditionalNotes _additionalNotes;

		private string _preferredDeliveryMethod;

		private FieldRefEntity _priceLevel;

		private string _taxRegistrationNumber;

		private FieldRefEntity _currency;

		private CreditCardTxnInputInfo _creditCardInfo;

		/// <summary>
		/// The property name and element name differ (Class versus "ClassRef"), so code that
		/// searches the XML must use the element name, not the property name.
		/// </summary>
		[XmlElement(ElementName = "ClassRef")]
		public FieldRefEntity Class
		{
			get
			{
				return _class;
			}
			set
			{
				_class = value;
			}
		}

		[XmlElement(ElementName = "CompanyName")]
		public string CompanyName
		{
			get
			{
				return _companyName;
			}
			set
			{
				_companyName = value;
			}
		}

		[XmlElement(ElementName = "Salutation")]
		public string Salutation
		{
			get
			{
				return _salutation;
			}
			set
			{
				_salutation = value;
			}
		}

		[XmlElement(ElementName = "FirstName")]
		public string FirstName
		{
			get
			{
				return _firstName;
			}
			set
			{
				_firstName = value;
			}
		}

		[XmlElement(ElementName = "MiddleName")]
		public string MiddleName
		{
			get
			{
				return _middleName;
			}
			set
			{
				_middleName = value;
			}
		}

		[XmlElement(ElementName = "LastName")]
		public string LastName
		{
			get
			{
				return _lastName;
			}
			set
			{
				_lastName = value;
			}
		}

		[XmlElement(ElementName = "JobTitle")]
		public string JobTitle
		{
			get
			{
				return _jobTitle;
			}
			set
			{
				_jobTitle = value;
			}
		}

		/// <summary>
		/// Element names here are "BillAddress" and "ShipAddress", not the property names, so
		/// renaming the property does not change the XML but editing the attribute does.
		/// </summary>
		[XmlElement(ElementName = "BillAddress")]
		public FieldAddr BillAddr
		{
			get
			{
				return _billAddr;
			}
			set
			{
				_billAddr = value;
			}
		}

		[XmlElement(ElementName = "ShipAddress")]
		public FieldAddr ShipAddr
		{
			get
			{
				return _shipAddr;
			}
			set
			{
				_shipAddr = value;
			}
		}

		[XmlElement(ElementName = "ShipToAddress")]
		public FieldAddr ShipToAddr
		{
			get
			{
				return _shipToAddr;
			}
			set
			{
				_shipToAddr = value;
			}
		}

		[XmlElement(ElementName = "Phone")]
		public string Phone
		{
			get
			{
				return _phone;
			}
			set
			{
				_phone = value;
			}
		}

		[XmlElement(ElementName = "AltPhone")]
		public string AltPhone
		{
			get
			{
				return _altPhone;
			}
			set
			{
				_altPhone = value;
			}
		}

		[XmlElement(ElementName = "Fax")]
		public string Fax
		{
			get
			{
				return _fax;
			}
			set
			{
				_fax = value;
			}
		}

		[XmlElement(ElementName = "Email")]
		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
			}
		}

		[XmlElement(ElementName = "Cc")]
		public string Cc
		{
			get
			{
				return _cc;
			}
			set
			{
				_cc = value;
			}
		}

		[XmlElement(ElementName = "Mobile")]
		public string Mobile
		{
			get
			{
				return _mobile;
			}
			set
			{
				_mobile = value;
			}
		}

		[XmlElement(ElementName = "Other1")]
		public string Other1
		{
			get
			{
				return _other1;
			}
			set
			{
				_other1 = value;
			}
		}

		[XmlElement(ElementName = "Other2")]
		public string Other2
		{
			get
			{
				return _other2;
			}
			set
			{
				_other2 = value;
			}
		}

		[XmlElement(ElementName = "Contact")]
		public string Contact
		{
			get
			{
				return _contact;
			}
			set
			{
				_contact = value;
			}
		}

		[XmlElement(ElementName = "AltContact")]
		public string AltContact
		{
			get
			{
				return _altContact;
			}
			set
			{
				_altContact = value;
			}
		}

		/// <summary>
		/// XmlElement on a list with no XmlArray writes each FieldContact as its own repeated
		/// "AdditionalContactRef" element directly under the root, with no wrapping element;
		/// reading gathers all such elements back into one list.
		/// </summary>
		[XmlElement(ElementName = "AdditionalContactRef")]
		public System.Collections.Generic.List<FieldContact> AdditionalContact
		{
			get
			{
				return _additionalContact;
			}
			set
			{
				_additionalContact = value;
			}
		}

		[XmlElement(ElementName = "CustomerTypeRef")]
		public FieldRefEntity CustomerType
		{
			get
			{
				return _customerType;
			}
			set
			{
				_customerType = value;
			}
		}

		[XmlElement(ElementName = "TermsRef")]
		public FieldRefEntity Terms
		{
			get
			{
				return _terms;
			}
			set
			{
				_terms = value;
			}
		}

		[XmlElement(ElementName = "SalesRepRef")]
		public FieldRefEntity SalesRep
		{
			get
			{
				return _salesRep;
			}
			set
			{
				_salesRep = value;
			}
		}

		/// <summary>
		/// XmlIgnore keeps XmlSerializer from writing this property and from filling it while
		/// reading, even when the XML contains a matching element.
		/// </summary>
		[XmlIgnore]
		public string OpenBalance
		{
			get
			{
				return _openBalance;
			}
			set
			{
				_openBalance = value;
			}
		}

		[XmlIgnore]
		public string OpenBalanceDate
		{
			get
			{
				return _openBalanceDate;
			}
			set
			{
				_openBalanceDate = value;
			}
		}

		/// <summary>
		/// Amounts are kept as strings, so no number parsing or rounding happens here; for example
		/// a Balance of "1250.00" is written back as "1250.00", and arithmetic needs an explicit
		/// parse by the caller.
		/// </summary>
		[XmlElement(ElementName = "Balance")]
		public string Balance
		{
			get
			{
				return _balance;
			}
			set
			{
				_balance = value;
			}
		}

		[XmlElement(ElementName = "TotalBalance")]
		public string TotalBalance
		{
			get
			{
				return _totalBalance;
			}
			set
			{
				_totalBalance = value;
			}
		}

		[XmlElement(ElementName = "SalesTaxCodeRef")]
		public FieldRefEntity SalesTaxCode
		{
			get
			{
				return _salesTaxCode;
			}
			set
			{
				_salesTaxCode = value;
			}
		}

		[XmlElement(ElementName = "ItemSalesTaxRef")]
		public FieldRefEntity ItemSalesTax
		{
			get
			{
				return _itemSalesTax;
			}
			set
			{
				_itemSalesTax = value;
			}
		}

		[XmlElement(ElementName = "ResaleNumber")]
		public string ResaleNumber
		{
			get
			{
				return _resaleNumber;
			}
			set
			{
				_resaleNumber = value;
			}
		}

		[XmlElement(ElementName = "AccountNumber")]
		public string AccountNumber
		{
			get
			{
				return _accountNumber;
			}
			set
			{
				_accountNumber = value;
			}
		}

		[XmlElement(ElementName = "CreditLimit")]
		public string CreditLimit
		{
			get
			{
				return _creditLimit;
			}
			set
			{
				_creditLimit = value;
			}
		}

		/// <summary>
		/// The element is "PreferredPaymentMethodRef" even though the property is called
		/// PaymentMethod; both names must be kept in mind when mapping data.
		/// </summary>
		[XmlElement(ElementName = "PreferredPaymentMethodRef")]
		public FieldRefEntity PaymentMethod
		{
			get
			{
				return _paymentMethod;
			}
			set
			{
				_paymentMethod = value;
			}
		}

		[XmlElement(ElementName = "JobStatus")]
		public string JobStatus
		{
			get
			{
				return _jobStatus;
			}
			set
			{
				_jobStatus = value;
			}
		}

		/// <summary>
		/// Job dates are plain strings, so the serializer applies no date format or validation and
		/// the stored text is whatever was read or assigned.
		/// </summary>
		[XmlElement(ElementName = "JobStartDate")]
		public string JobStartDate
		{
			get
			{
				return _jobStartDate;
			}
			set
			{
				_jobStartDate = value;
			}
		}

		[XmlElement(ElementName = "JobProjectedEndDate")]
		public string JobProjectedEndDate
		{
			get
			{
				return _jobProjectedEndDate;
			}
			set
			{
				_jobProjectedEndDate = value;
			}
		}

		[XmlElement(ElementName = "JobEndDate")]
		public string JobEndDate
		{
			get
			{
				return _jobEndDate;
			}
			set
			{
				_jobEndDate = value;
			}
		}

		[XmlElement(ElementName = "JobDesc")]
		public string JobDesc
		{
			get
			{
				return _jobDesc;
			}
			set
			{
				_jobDesc = value;
			}
		}

		[XmlElement(ElementName = "JobTypeRef")]
		public FieldRefEntity JobType
		{
			get
			{
				return _jobType;
			}
			set
			{
				_jobType = value;
			}
		}

		[XmlElement(ElementName = "Notes")]
		public string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
			}
		}

		/// <summary>
		/// The element name ends in "Ret" unlike the other references, so the XML must use
		/// "AdditionalNotesRet" for this value to bind.
		/// </summary>
		[XmlElement(ElementName = "AdditionalNotesRet")]
		public FieldAdditionalNotes AdditionalNotes
		{
			get
			{
				return _additionalNotes;
			}
			set
			{
				_additionalNotes = value;
			}
		}

		[XmlElement(ElementName = "PreferredDeliveryMethod")]
		public string PreferredDeliveryMethod
		{
			get
			{
				return _preferredDeliveryMethod;
			}
			set
			{
				_preferredDeliveryMethod = value;
			}
		}

		[XmlElement(ElementName = "PriceLevelRef")]
		public FieldRefEntity PriceLevel
		{
			get
			{
				return _priceLevel;
			}
			set
			{
				_priceLevel = value;
			}
		}

		[XmlElement(ElementName = "TaxRegistrationNumber")]
		public string TaxRegistrationNumber
		{
			get
			{
				return _taxRegistrationNumber;
			}
			set
			{
				_taxRegistrationNumber = value;
			}
		}

		[XmlElement(ElementName = "CurrencyRef")]
		public FieldRefEntity Currency
		{
			get
			{
				return _currency;
			}
			set
			{
				_currency = value;
			}
		}

		/// <summary>
		/// Holds a nested CreditCardTxnInputInfo object that is serialized as a child element tree
		/// under "CreditCardInfo" when it is not null.
		/// </summary>
		[XmlElement(ElementName = "CreditCardInfo")]
		public CreditCardTxnInputInfo CreditCardInfo
		{
			get
			{
				return _creditCardInfo;
			}
			set
			{
				_creditCardInfo = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the object before
		/// setting properties while reading, so removing this constructor breaks deserialization.
		/// </summary>
		public Customer()
		{
		}
	}
}
