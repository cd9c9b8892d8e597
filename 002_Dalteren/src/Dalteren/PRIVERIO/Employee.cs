/*
 * Holds one employee record whose properties XmlSerializer fills from, and writes back to, named
 * child elements under an EmployeeRet root. Each accessor only stores or returns its backing
 * field, so nothing is parsed, checked or converted on the way in or out. Dates, yes/no flags and
 * amounts stay as whatever text the XML carried. Nested structures such as the supervisor
 * reference, the address, extra contacts and notes are held in their own field types and
 * serialized recursively, along with the public members inherited from ListEntity.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	/// <summary>
	/// XmlRoot applies only when an Employee is the top-level object given to XmlSerializer, and
	/// incoming documents must use EmployeeRet exactly, since XML names are case-sensitive. A
	/// mismatched root makes deserialization throw. When an Employee is nested in another
	/// serialized object, the containing property's element name is used instead.
	/// </summary>
	[XmlRoot( "EmployeeRet" )]
	public class Employee : ListEntity
	{
		/// <summary>
		/// Backing fields start as null, and XmlSerializer leaves out the element for any reference
		/// still null, so an Employee built in code writes only the values that were set.
		/// </summary>
		private string salutation;

		private string firstName;

		private string middleName;

		private string lastName;

		private string jobTitle;

		private FieldRefEntity supervisor;

		private string department;

		private string description;

		private string targetBonus;

		private FieldAddr employeeAddress;

		private string printAs;

		private string phone;

		private string mobile;

		private string pager;

		private string pagerPin;

		private string altPhone;

		private string fax;

		private string ssn;

		private string email;

		private List<FieldContact> additionalContacts;

		private string employeeType;

		private string partOrFullTime;

		private string exempt;

		private string keyEmployee;

		private string gender;

		private string hiredDate;

		private string originalHiredDate;

		private string adjustedServiceDate;

		private string releasedDate;

		private string birthDate;

		private string usCitizen;

		private string ethnicity;

		private string disabled;

		private string disabilityDesc;

		private string onFile;

		private string workAuthExpireDate;

		private string usVeteran;

		private string militaryStatus;

		private string accountNumber;

		private string notes;

		private FieldAdditionalNotes additionalNotes;

		private FieldRefEntity billingRate;

		/// <summary>
		/// Each ElementName is the exact tag matched on read and emitted on write; renaming the C#
		/// property does not change the XML, but changing this string changes the XML contract.
		/// </summary>
		[XmlElement( ElementName = "Salutation" )]
		public string Salutation
		{
			// NoInlining tells the JIT to keep this accessor as a separate call rather than
			// folding it into the caller; it has no effect on what gets serialized.
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return salutation;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				salutation = value;
			}
		}

		[XmlElement( ElementName = "FirstName" )]
		public string FirstName
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return firstName;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				firstName = value;
			}
		}

		[XmlElement( ElementName = "MiddleName" )]
		public string MiddleName
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return middleName;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				middleName = value;
			}
		}

		[XmlElement( ElementName = "LastName" )]
		public string LastName
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return lastName;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				lastName = value;
			}
		}

		[XmlElement( ElementName = "JobTitle" )]
		public string JobTitle
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return jobTitle;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				jobTitle = value;
			}
		}

		/// <summary>
		/// The supervisor is carried as a whole FieldRefEntity under SupervisorRef rather than as a
		/// name string, and its contents come from that type's own serialization.
		/// </summary>
		[XmlElement( ElementName = "SupervisorRef" )]
		public FieldRefEntity Supervisor
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return supervisor;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				supervisor = value;
			}
		}

		[XmlElement( ElementName = "Department" )]
		public string Department
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return department;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				department = value;
			}
		}

		[XmlElement( ElementName = "Description" )]
		public string Description
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return description;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				description = value;
			}
		}

		/// <summary>
		/// TargetBonus is text, so a value such as "5000.00" comes back as that same string with no
		/// numeric parsing or rounding; arithmetic needs the caller to parse it first.
		/// </summary>
		[XmlElement( ElementName = "TargetBonus" )]
		public string TargetBonus
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return targetBonus;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				targetBonus = value;
			}
		}

		/// <summary>
		/// EmployeeAddress stays null when the element is absent, so callers reading address parts
		/// need a null check first.
		/// </summary>
		[XmlElement( ElementName = "EmployeeAddress" )]
		public FieldAddr EmployeeAddress
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return employeeAddress;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				employeeAddress = value;
			}
		}

		[XmlElement( ElementName = "PrintAs" )]
		public string PrintAs
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return printAs;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				printAs = value;
			}
		}

		[XmlElement( ElementName = "Phone" )]
		public string Phone
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return phone;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				phone = value;
			}
		}

		[XmlElement( ElementName = "Mobile" )]
		public string Mobile
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return mobile;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				mobile = value;
			}
		}

		[XmlElement( ElementName = "Pager" )]
		public string Pager
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return pager;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				pager = value;
			}
		}

		[XmlElement( ElementName = "PagerPIN" )]
		public string PagerPIN
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return pagerPin;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				pagerPin = value;
			}
		}

		[XmlElement( ElementName = "AltPhone" )]
		public string AltPhone
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return altPhone;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				altPhone = value;
			}
		}

		[XmlElement( ElementName = "Fax" )]
		public string Fax
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return fax;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				fax = value;
			}
		}

		/// <summary>
		/// SSN is stored and written out exactly as given with no reformatting, so dashes present
		/// in the input stay in the output.
		/// </summary>
		[XmlElement( ElementName = "SSN" )]
		public string SSN
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return ssn;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				ssn = value;
			}
		}

		[XmlElement( ElementName = "Email" )]
		public string Email
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return email;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				email = value;
			}
		}

		/// <summary>
		/// XmlElement on a list means no wrapper element: each AdditionalContactRef element
		/// directly under the employee becomes one FieldContact, in document order, and writing
		/// emits one element per entry. For example, three AdditionalContactRef elements give a
		/// list with Count 3.
		/// </summary>
		[XmlElement( ElementName = "AdditionalContactRef" )]
		public List<FieldContact> AdditionalContacts
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return additionalContacts;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				additionalContacts = value;
			}
		}

		/// <summary>
		/// EmployeeType, PartOrFullTime, Exempt and KeyEmployee are raw strings, so no set of
		/// allowed values is enforced here; any text that arrives is kept and written back
		/// unchanged.
		/// </summary>
		[XmlElement( ElementName = "EmployeeType" )]
		public string EmployeeType
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return employeeType;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				employeeType = value;
			}
		}

		[XmlElement( ElementName = "PartOrFullTime" )]
		public string PartOrFullTime
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return partOrFullTime;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				partOrFullTime = value;
			}
		}

		[XmlElement( ElementName = "Exempt" )]
		public string Exempt
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return exempt;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				exempt = value;
			}
		}

		[XmlElement( ElementName = "KeyEmployee" )]
		public string KeyEmployee
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return keyEmployee;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				keyEmployee = value;
			}
		}

		[XmlElement( ElementName = "Gender" )]
		public string Gender
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return gender;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				gender = value;
			}
		}

		/// <summary>
		/// HiredDate and the date properties below are strings, not DateTime, so the date text is
		/// kept exactly as in the XML with no culture or time-zone conversion. Comparing or sorting
		/// dates needs parsing first.
		/// </summary>
		[XmlElement( ElementName = "HiredDate" )]
		public string HiredDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return hiredDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				hiredDate = value;
			}
		}

		/// <summary>
		/// The property is named OriginalHiredDate, but its element is OriginalHireDate; XML built
		/// or read by hand must use the element name.
		/// </summary>
		[XmlElement( ElementName = "OriginalHireDate" )]
		public string OriginalHiredDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return originalHiredDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				originalHiredDate = value;
			}
		}

		[XmlElement( ElementName = "AdjustedServiceDate" )]
		public string AdjustedServiceDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return adjustedServiceDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				adjustedServiceDate = value;
			}
		}

		[XmlElement( ElementName = "ReleasedDate" )]
		public string ReleasedDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return releasedDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				releasedDate = value;
			}
		}

		[XmlElement( ElementName = "BirthDate" )]
		public string BirthDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return birthDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				birthDate = value;
			}
		}

		/// <summary>
		/// USCitizen, Disabled, OnFile and USVeteran hold flag-like text. A missing element leaves
		/// null and an empty element gives an empty string, and neither is the same as false, so
		/// callers must decide how to treat both cases.
		/// </summary>
		[XmlElement( ElementName = "USCitizen" )]
		public string USCitizen
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return usCitizen;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				usCitizen = value;
			}
		}

		[XmlElement( ElementName = "Ethnicity" )]
		public string Ethnicity
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return ethnicity;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				ethnicity = value;
			}
		}

		[XmlElement( ElementName = "Disabled" )]
		public string Disabled
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return disabled;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				disabled = value;
			}
		}

		[XmlElement( ElementName = "DisabilityDesc" )]
		public string DisabilityDesc
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return disabilityDesc;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				disabilityDesc = value;
			}
		}

		[XmlElement( ElementName = "OnFile" )]
		public string OnFile
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return onFile;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				onFile = value;
			}
		}

		[XmlElement( ElementName = "WorkAuthExpireDate" )]
		public string WorkAuthExpireDate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return workAuthExpireDate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				workAuthExpireDate = value;
			}
		}

		[XmlElement( ElementName = "USVeteran" )]
		public string USVeteran
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return usVeteran;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				usVeteran = value;
			}
		}

		[XmlElement( ElementName = "MilitaryStatus" )]
		public string MilitaryStatus
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return militaryStatus;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				militaryStatus = value;
			}
		}

		[XmlElement( ElementName = "AccountNumber" )]
		public string AccountNumber
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return accountNumber;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				accountNumber = value;
			}
		}

		/// <summary>
		/// Notes is a single string element, while AdditionalNotes below holds the structured
		/// AdditionalNotesRet element; they are serialized separately, and nothing here merges
		/// them.
		/// </summary>
		[XmlElement( ElementName = "Notes" )]
		public string Notes
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return notes;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				notes = value;
			}
		}

		[XmlElement( ElementName = "AdditionalNotesRet" )]
		public FieldAdditionalNotes AdditionalNotes
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return additionalNotes;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				additionalNotes = value;
			}
		}

		/// <summary>
		/// BillingRateRef reuses FieldRefEntity, the same type as SupervisorRef, so which link a
		/// value means is known only from the element it was read from.
		/// </summary>
		[XmlElement( ElementName = "BillingRateRef" )]
		public FieldRefEntity BillingRate
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return billingRate;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				billingRate = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create the object before
		/// filling it. Adding only constructors with parameters would break deserialization. It
		/// sets nothing, so every property starts null.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public Employee()
		{
		}
	}
}
