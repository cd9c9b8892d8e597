/*
 * Holds the options for an import run as a flat set of private fields, each exposed through a
 * public get/set property that only stores or returns the value, with no checks or side effects.
 * Because the class and its read/write properties are public, XmlSerializer can save and load an
 * instance, writing one element per property. GenerateHeaders is kept out of that XML form. Clone
 * gives a shallow copy, so the copy's value-type options can be changed without affecting the
 * source.
 */
using System;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	/// <summary>
	/// [Serializable] enables runtime serialization, which works on the private fields rather than
	/// the properties. So generateHeaders is still captured on that path even though XmlSerializer
	/// skips it.
	/// </summary>
	[Serializable]
	public class ImportSetting
	{
		/// <summary>
		/// Nothing here is initialized, so a new instance starts with every bool false, every enum
		/// at its zero value, autoCreatedColumnsSize at 0 and every string and object reference
		/// null. When XmlSerializer loads a document that lacks an element, the matching property
		/// keeps this default.
		/// </summary>
		private bool applyTxnNoFromFile;
		private bool applyPayment;
		/// <summary>
		/// Stored exactly as supplied: null, empty or malformed format text is accepted here, and
		/// any parsing rules are left to the code that reads it.
		/// </summary>
		private string dateFormat;
		private FindTxnStrategy findTxnStrategy;
		private InsertStrategy insertStrategy;
		private ListInsertStrategy listInsertStrategy;
		private bool processEachLineSeparately;
		private bool applyNegation;
		private bool enableCustomFields;
		private bool showCreditCardFields;
		private EntityType defaultJournalNameEntity;
		private EntityType defaultDepositNameEntity;
		private EntityType defaultTimeTrackingNameEntity;
		private bool applyCustomerPriceLevel;
		/// <summary>
		/// A reference to an ItemSettings object is held here. If ItemSettings is a reference type,
		/// Clone copies only this reference, not the object it points to.
		/// </summary>
		private ItemSettings defaultItemSettings;
		private LookUpStrategy itemLookUpStrategy;
		private string findItemByCustomFieldName;
		private LookUpStrategy customerLookUpStrategy;
		private string findCustomerByCustomFieldName;
		private LookUpStrategy vendorLookUpStrategy;
		private string findVendorByCustomFieldName;
		private bool autoUpdateAddress;
		private LookUpStrategy employeeLookUpStrategy;
		private string findEmployeeByCustomFieldName;
		private LookUpStrategy accountLookUpStrategy;
		private string defaultBankAccount;
		private bool autoCreateCustomer;
		private bool autoCreateItem;
		private bool autoCreateVendor;
		private bool autoCreateAccount;
		private bool autoCreateClass;
		private bool autoCreateEmployee;
		private ValidationMode validationMode;
		private bool enableColumnBasedMultiLineMapping;
		/// <summary>
		/// An int with no range check, so zero and negative values are stored unchanged.
		/// </summary>
		private int autoCreatedColumnsSize;
		private bool generateHeaders;
		private bool enableQBOMigration;
		private LookUpStrategy taxCodeLookUpStrategy;
		private string defaultShippingItem;
		private string defaultShippingAccount;
		private string defaultDiscountItem;
		private string defaultDiscountAccount;
		private string defaultHandlingChargeItem;
		private string defaultHandlingChargeAccount;
		private string defaultTaxItem;
		private LookUpStrategy classLookUpStrategy;
		/// <summary>
		/// A plain string whose content is never parsed or compared within this class.
		/// </summary>
		private string userVersion;
		private bool skipUoMForTransactions;
		/// <summary>
		/// Every property below follows the same shape: the getter returns its backing field and
		/// the setter overwrites it. Setting a property therefore affects only that one field and
		/// never triggers other updates.
		/// </summary>
		public bool ApplyTxnNoFromFile
		{
			get
			{
				return applyTxnNoFromFile;
			}
			set
			{
				applyTxnNoFromFile = value;
			}
		}
		public bool ApplyPayment
		{
			get
			{
				return applyPayment;
			}
			set
			{
				applyPayment = value;
			}
		}
		public string DateFormat
		{
			get
			{
				return dateFormat;
			}
			set
			{
				dateFormat = value;
			}
		}
		public FindTxnStrategy FindTxnStrategy
		{
			get
			{
				return findTxnStrategy;
			}
			set
			{
				findTxnStrategy = value;
			}
		}
		public InsertStrategy InsertStrategy
		{
			get
			{
				return insertStrategy;
			}
			set
			{
				insertStrategy = value;
			}
		}
		public ListInsertStrategy ListInsertStrategy
		{
			get
			{
				return listInsertStrategy;
			}
			set
			{
				listInsertStrategy = value;
			}
		}
		public bool ProcessEachLineSeparately
		{
			get
			{
				return processEachLineSeparately;
			}
			set
			{
				processEachLineSeparately = value;
			}
		}
		public bool ApplyNegation
		{
			get
			{
				return applyNegation;
			}
			set
			{
				applyNegation = value;
			}
		}
		public bool EnableCustomFields
		{
			get
			{
				return enableCustomFields;
			}
			set
			{
				enableCustomFields = value;
			}
		}
		public bool ShowCreditCardFields
		{
			get
			{
				return showCreditCardFields;
			}
			set
			{
				showCreditCardFields = value;
			}
		}
		public EntityType DefaultJournalNameEntity
		{
			get
			{
				return defaultJournalNameEntity;
			}
			set
			{
				defaultJournalNameEntity = value;
			}
		}
		public EntityType DefaultDepositNameEntity
		{
			get
			{
				return defaultDepositNameEntity;
			}
			set
			{
				defaultDepositNameEntity = value;
			}
		}
		public EntityType DefaultTimeTrackingNameEntity
		{
			get
			{
				return defaultTimeTrackingNameEntity;
			}
			set
			{
				defaultTimeTrackingNameEntity = value;
			}
		}
		public bool ApplyCustomerPriceLevel
		{
			get
			{
				return applyCustomerPriceLevel;
			}
			set
			{
				applyCustomerPriceLevel = value;
			}
		}
		public ItemSettings DefaultItemSettings
		{
			get
			{
				return defaultItemSettings;
			}
			set
			{
				defaultItemSettings = value;
			}
		}
		public LookUpStrategy ItemLookUpStrategy
		{
			get
			{
				return itemLookUpStrategy;
			}
			set
			{
				itemLookUpStrategy = value;
			}
		}
		public string FindItemByCustomFieldName
		{
			get
			{
				return findItemByCustomFieldName;
			}
			set
			{
				findItemByCustomFieldName = value;
			}
		}
		public LookUpStrategy CustomerLookUpStrategy
		{
			get
			{
				return customerLookUpStrategy;
			}
			set
			{
				customerLookUpStrategy = value;
			}
		}
		public string FindCustomerByCustomFieldName
		{
			get
			{
				return findCustomerByCustomFieldName;
			}
			set
			{
				findCustomerByCustomFieldName = value;
			}
		}
		public LookUpStrategy VendorLookUpStrategy
		{
			get
			{
				return vendorLookUpStrategy;
			}
			set
			{
				vendorLookUpStrategy = value;
			}
		}
		public string FindVendorByCustomFieldName
		{
			get
			{
				return findVendorByCustomFieldName;
			}
			set
			{
				findVendorByCustomFieldName = value;
			}
		}
		public bool AutoUpdateAddress
		{
			get
			{
				return autoUpdateAddress;
			}
			set
			{
				autoUpdateAddress = value;
			}
		}
		public LookUpStrategy EmployeeLookUpStrategy
		{
			get
			{
				return employeeLookUpStrategy;
			}
			set
			{
				employeeLookUpStrategy = value;
			}
		}
		public string FindEmployeeByCustomFieldName
		{
			get
			{
				return findEmployeeByCustomFieldName;
			}
			set
			{
				findEmployeeByCustomFieldName = value;
			}
		}
		/// <summary>
		/// XmlSerializer uses the property name as the element name by default. Renaming this
		/// property, spelling included, would change the saved element, and settings saved under
		/// the old name would then load with the default value.
		/// </summary>
		public LookUpStrategy AccountLookUpStartegy
		{
			get
			{
				return accountLookUpStrategy;
			}
			set
			{
				accountLookUpStrategy = value;
			}
		}
		public string DefaultBankAccount
		{
			get
			{
				return defaultBankAccount;
			}
			set
			{
				defaultBankAccount = value;
			}
		}
		public bool AutoCreateCustomer
		{
			get
			{
				return autoCreateCustomer;
			}
			set
			{
				autoCreateCustomer = value;
			}
		}
		public bool AutoCreateItem
		{
			get
			{
				return autoCreateItem;
			}
			set
			{
				autoCreateItem = value;
			}
		}
		public bool AutoCreateVendor
		{
			get
			{
				return autoCreateVendor;
			}
			set
			{
				autoCreateVendor = value;
			}
		}
		public bool AutoCreateAccount
		{
			get
			{
				return autoCreateAccount;
			}
			set
			{
				autoCreateAccount = value;
			}
		}
		public bool AutoCreateClass
		{
			get
			{
				return autoCreateClass;
			}
			set
			{
				autoCreateClass = value;
			}
		}
		public bool AutoCreateEmployee
		{
			get
			{
				return autoCreateEmployee;
			}
			set
			{
				autoCreateEmployee = value;
			}
		}
		public ValidationMode ValidationMode
		{
			get
			{
				return validationMode;
			}
			set
			{
				validationMode = value;
			}
		}
		public bool EnableColumnBasedMultiLineMapping
		{
			get
			{
				return enableColumnBasedMultiLineMapping;
			}
			set
			{
				enableColumnBasedMultiLineMapping = value;
			}
		}
		/// <summary>
		/// Same backing int as above. Callers that rely on a positive size must check it
		/// themselves, because the setter stores whatever it is given.
		/// </summary>
		public int AutoCreatedColumnsSize
		{
			get
			{
				return autoCreatedColumnsSize;
			}
			set
			{
				autoCreatedColumnsSize = value;
			}
		}
		/// <summary>
		/// [XmlIgnore] makes XmlSerializer skip this property in both directions. Its value is
		/// never written to XML, and after an XML load it is always false, whatever it was when
		/// saved.
		/// </summary>
		[XmlIgnore]
		public bool GenerateHeaders
		{
			get
			{
				return generateHeaders;
			}
			set
			{
				generateHeaders = value;
			}
		}
		public bool EnableQBOMigration
		{
			get
			{
				return enableQBOMigration;
			}
			set
			{
				enableQBOMigration = value;
			}
		}
		/// <summary>
		/// Like the other LookUpStrategy properties, this holds only the enum value. Any value of
		/// the enum's underlying type can be assigned, including ones that match no named member.
		/// </summary>
		public LookUpStrategy TaxCodeLookUpStrategy
		{
			get
			{
				return taxCodeLookUpStrategy;
			}
			set
			{
				taxCodeLookUpStrategy = value;
			}
		}
		public string DefaultShippingItem
		{
			get
			{
				return defaultShippingItem;
			}
			set
			{
				defaultShippingItem = value;
			}
		}
		public string DefaultShippingAccount
		{
			get
			{
				return defaultShippingAccount;
			}
			set
			{
				defaultShippingAccount = value;
			}
		}
		public string DefaultDiscountItem
		{
			get
			{
				return defaultDiscountItem;
			}
			set
			{
				defaultDiscountItem = value;
			}
		}
		public string DefaultDiscountAccount
		{
			get
			{
				return defaultDiscountAccount;
			}
			set
			{
				defaultDiscountAccount = value;
			}
		}
		public string DefaultHandlingChargeItem
		{
			get
			{
				return defaultHandlingChargeItem;
			}
			set
			{
				defaultHandlingChargeItem = value;
			}
		}
		public string DefaultHandlingChargeAccount
		{
			get
			{
				return defaultHandlingChargeAccount;
			}
			set
			{
				defaultHandlingChargeAccount = value;
			}
		}
		public string DefaultTaxItem
		{
			get
			{
				return defaultTaxItem;
			}
			set
			{
				defaultTaxItem = value;
			}
		}
		/// <summary>
		/// The last of the lookup strategy options. It has no companion custom-field-name string,
		/// unlike the item, customer, vendor and employee strategies.
		/// </summary>
		public LookUpStrategy ClassLookUpStrategy
		{
			get
			{
				return classLookUpStrategy;
			}
			set
			{
				classLookUpStrategy = value;
			}
		}
		public string UserVersion
		{
			get
			{
				return userVersion;
			}
			set
			{
				userVersion = value;
			}
		}
		public bool SkipUoMForTransactions
		{
			get
			{
				return skipUoMForTransactions;
			}
			set
			{
				skipUoMForTransactions = value;
			}
		}
		/// <summary>
		/// Returns object, so callers must cast the result back to ImportSetting before using its
		/// properties.
		/// </summary>
		public object Clone()
		{
			// MemberwiseClone creates a new instance of the same runtime type and copies every
			// field's value as it stands. Bools, ints and enums become independent copies. The
			// strings are shared, but they are immutable, so reassigning a string on the copy
			// leaves the original unchanged. For a field of mutable reference type, such as
			// defaultItemSettings if ItemSettings is a class, both instances refer to the same
			// object, so changing that object through either instance shows in both.
			return MemberwiseClone();
		}
	}
}
