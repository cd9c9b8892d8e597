/*
 * Holds one employee record as a flat set of text values plus a nested custom-fields object, for
 * use wherever a PRIVERIOEntity is expected. Every property reads and writes its own private
 * backing field directly, so values go in and come out unchanged, with no parsing, trimming,
 * defaulting or cross-field updates. The only logic is in the constructor, which gives each new
 * instance a fresh CustomFieldsEntity, and in GetEntityType, which reports the fixed Employee kind
 * through the base class's virtual call. Callers may set properties in any order, because no
 * property depends on another being set first.
 */
using System;
using System.Diagnostics;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{

	/// <summary>
	/// Marked serializable so that formatters which honour SerializableAttribute copy every private
	/// field, including the nested customFields member. Such formatters also need
	/// CustomFieldsEntity to be serializable, or serialization fails at runtime. They record
	/// members by field name, so renaming a field stops earlier serialized data from mapping onto
	/// it.
	/// </summary>
	[Serializable()]
	public class EmployeeEntity : PRIVERIOEntity
	{

		/// <summary>
		/// Each backing field is hidden from the debugger, so variable windows list each value
		/// once, under its public property, instead of twice. This changes only what debuggers
		/// display; it has no effect on serialization or reflection.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fullName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string isActive;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string sublevel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string salutation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string firstName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string middleName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string lastName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string jobTitle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string supervisor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string department;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string description;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string targetBonus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressLine1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressLine2;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressLine3;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressCity;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressState;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressCountry;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeAddressPostalCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string printAs;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string phone;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string mobile;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string pager;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string pagerPIN;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string altPhone;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ssn;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string email;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string additionalContactName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string additionalContactValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string additionalContactRelation;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string employeeType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string partOrFullTime;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string exempt;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string keyEmployee;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string gender;

		/// <summary>
		/// Dates are held as text, and the class imposes no format on them. Ordering them or doing
		/// arithmetic needs the caller to parse them first. Comparing raw strings orders them
		/// character by character, so a value beginning with "10" sorts before one beginning with
		/// "9".
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string hiredDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string originalHiredDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string adjustedServiceDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string releasedDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string birthDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string maritalStatus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string usCitizen;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string ethnicity;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string disabled;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string disabilityDesc;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string onFile;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string workAuthExpireDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string usVeteran;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string militaryStatus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string accountNumber;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string notes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string additionalNotes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string billingRate;

		/// <summary>
		/// This is the only member that is not a string. The constructor fills it, but the setter
		/// replaces it with whatever is assigned.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CustomFieldsEntity customFields;

		/// <summary>
		/// Stored independently of FirstName, MiddleName and LastName. Setting the parts does not
		/// rebuild this value, and setting this value does not split it into parts. A caller that
		/// changes one must update the others itself if they are to agree.
		/// </summary>
		public string FullName
		{
			get
			{
				return this.fullName;
			}
			set
			{
				this.fullName = value;
			}
		}

		/// <summary>
		/// Held as text rather than as a bool, so whatever marker the data source uses is kept
		/// exactly as given, and the class never interprets it. Exempt, KeyEmployee, USCitizen,
		/// Disabled and USVeteran pass through in the same way.
		/// </summary>
		public string IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}

		public string Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		public string Sublevel
		{
			get
			{
				return this.sublevel;
			}
			set
			{
				this.sublevel = value;
			}
		}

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

		public string Supervisor
		{
			get
			{
				return this.supervisor;
			}
			set
			{
				this.supervisor = value;
			}
		}

		public string Department
		{
			get
			{
				return this.department;
			}
			set
			{
				this.department = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		/// <summary>
		/// This value and BillingRate are kept as text, with no number format, currency or rounding
		/// applied. A caller doing arithmetic must parse them and must handle empty or non-numeric
		/// content.
		/// </summary>
		public string TargetBonus
		{
			get
			{
				return this.targetBonus;
			}
			set
			{
				this.targetBonus = value;
			}
		}

		/// <summary>
		/// The address is split across three free-text lines plus city, state, country and postal
		/// code. None of these is required, and any line never assigned stays null.
		/// </summary>
		public string EmployeeAddressLine1
		{
			get
			{
				return this.employeeAddressLine1;
			}
			set
			{
				this.employeeAddressLine1 = value;
			}
		}

		public string EmployeeAddressLine2
		{
			get
			{
				return this.employeeAddressLine2;
			}
			set
			{
				this.employeeAddressLine2 = value;
			}
		}

		public string EmployeeAddressLine3
		{
			get
			{
				return this.employeeAddressLine3;
			}
			set
			{
				this.employeeAddressLine3 = value;
			}
		}

		public string EmployeeAddressCity
		{
			get
			{
				return this.employeeAddressCity;
			}
			set
			{
				this.employeeAddressCity = value;
			}
		}

		public string EmployeeAddressState
		{
			get
			{
				return this.employeeAddressState;
			}
			set
			{
				this.employeeAddressState = value;
			}
		}

		public string EmployeeAddressCountry
		{
			get
			{
				return this.employeeAddressCountry;
			}
			set
			{
				this.employeeAddressCountry = value;
			}
		}

		public string EmployeeAddressPostalCode
		{
			get
			{
				return this.employeeAddressPostalCode;
			}
			set
			{
				this.employeeAddressPostalCode = value;
			}
		}

		/// <summary>
		/// Independent of FullName and of the name parts, since nothing derives this value from
		/// them.
		/// </summary>
		public string PrintAs
		{
			get
			{
				return this.printAs;
			}
			set
			{
				this.printAs = value;
			}
		}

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

		public string Mobile
		{
			get
			{
				return this.mobile;
			}
			set
			{
				this.mobile = value;
			}
		}

		public string Pager
		{
			get
			{
				return this.pager;
			}
			set
			{
				this.pager = value;
			}
		}

		public string PagerPIN
		{
			get
			{
				return this.pagerPIN;
			}
			set
			{
				this.pagerPIN = value;
			}
		}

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

		public string SSN
		{
			get
			{
				return this.ssn;
			}
			set
			{
				this.ssn = value;
			}
		}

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

		public string AdditionalContactName
		{
			get
			{
				return this.additionalContactName;
			}
			set
			{
				this.additionalContactName = value;
			}
		}

		public string AdditionalContactValue
		{
			get
			{
				return this.additionalContactValue;
			}
			set
			{
				this.additionalContactValue = value;
			}
		}

		public string AdditionalContactRelation
		{
			get
			{
				return this.additionalContactRelation;
			}
			set
			{
				this.additionalContactRelation = value;
			}
		}

		/// <summary>
		/// Categories are free text, and no list of allowed values is enforced here. Two spellings
		/// of the same category are therefore stored as distinct values.
		/// </summary>
		public string EmployeeType
		{
			get
			{
				return this.employeeType;
			}
			set
			{
				this.employeeType = value;
			}
		}

		public string PartOrFullTime
		{
			get
			{
				return this.partOrFullTime;
			}
			set
			{
				this.partOrFullTime = value;
			}
		}

		public string Exempt
		{
			get
			{
				return this.exempt;
			}
			set
			{
				this.exempt = value;
			}
		}

		public string KeyEmployee
		{
			get
			{
				return this.keyEmployee;
			}
			set
			{
				this.keyEmployee = value;
			}
		}

		public string Gender
		{
			get
			{
				return this.gender;
			}
			set
			{
				this.gender = value;
			}
		}

		public string HiredDate
		{
			get
			{
				return this.hiredDate;
			}
			set
			{
				this.hiredDate = value;
			}
		}

		public string OriginalHiredDate
		{
			get
			{
				return this.originalHiredDate;
			}
			set
			{
				this.originalHiredDate = value;
			}
		}

		public string AdjustedServiceDate
		{
			get
			{
				return this.adjustedServiceDate;
			}
			set
			{
				this.adjustedServiceDate = value;
			}
		}

		public string ReleasedDate
		{
			get
			{
				return this.releasedDate;
			}
			set
			{
				this.releasedDate = value;
			}
		}

		public string BirthDate
		{
			get
			{
				return this.birthDate;
			}
			set
			{
				this.birthDate = value;
			}
		}

		public string MaritalStatus
		{
			get
			{
				return this.maritalStatus;
			}
			set
			{
				this.maritalStatus = value;
			}
		}

		public string USCitizen
		{
			get
			{
				return this.usCitizen;
			}
			set
			{
				this.usCitizen = value;
			}
		}

		public string Ethnicity
		{
			get
			{
				return this.ethnicity;
			}
			set
			{
				this.ethnicity = value;
			}
		}

		public string Disabled
		{
			get
			{
				return this.disabled;
			}
			set
			{
				this.disabled = value;
			}
		}

		public string DisabilityDesc
		{
			get
			{
				return this.disabilityDesc;
			}
			set
			{
				this.disabilityDesc = value;
			}
		}

		public string OnFile
		{
			get
			{
				return this.onFile;
			}
			set
			{
				this.onFile = value;
			}
		}

		public string WorkAuthExpireDate
		{
			get
			{
				return this.workAuthExpireDate;
			}
			set
			{
				this.workAuthExpireDate = value;
			}
		}

		public string USVeteran
		{
			get
			{
				return this.usVeteran;
			}
			set
			{
				this.usVeteran = value;
			}
		}

		public string MilitaryStatus
		{
			get
			{
				return this.militaryStatus;
			}
			set
			{
				this.militaryStatus = value;
			}
		}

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

		public string AdditionalNotes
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

		public string BillingRate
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

		/// <summary>
		/// The getter returns the stored member as it is and does not create one on demand. Only
		/// the constructor supplies an initial value.
		/// </summary>
		public CustomFieldsEntity CustomFields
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
		/// Every string property starts out null rather than empty, because only CustomFields is
		/// assigned here. Code that reads FirstName, for example, on a freshly constructed instance
		/// must allow for null.
		/// </summary>
		public EmployeeEntity()
		{
			// Filled here so that a newly constructed instance has a custom-fields object ready to
			// use. Formatters that honour SerializableAttribute rebuild instances without running
			// this constructor. A deserialized entity therefore carries whatever customFields
			// value was serialized, not a new one from this line.
			this.CustomFields = new CustomFieldsEntity();
		}

		/// <summary>
		/// Returns the same constant on every call, whatever the field values are. Because it
		/// overrides the base member, a caller holding a PRIVERIOEntity reference gets Employee for
		/// this class without a type test or cast.
		/// </summary>
		public override EntityType GetEntityType()
		{
			return EntityType.Employee;
		}

	}
}
