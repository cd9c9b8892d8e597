/*
 * Maps an employee record to and from XML through XmlSerializer, with each public property bound
 * to one child element named by its XmlElement attribute. Every value is held either as raw text
 * or as a nested Field* object. No parsing, validation or conversion happens here, so dates,
 * yes/no flags and amounts come through exactly as they appear in the XML. The backing fields
 * start as null, which is what a property reads as after deserializing XML that lacks its element.
 * These members are added to whatever ListEntity supplies.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot names the element only when an Employee is the top-level object being serialized.
    /// When it is nested inside another serialized type, that outer member's own attributes decide
    /// the element name.
    /// </summary>
    [XmlRoot(ElementName="EmployeeRet")] 
    public class Employee : ListEntity
    {
        /// <summary>
        /// Each field backs one property below. XmlSerializer reads and writes through the public
        /// properties, not these fields, so a new element needs both a field and an attributed
        /// property.
        /// </summary>
        private string salutation = null;
        private string firstName = null;
        private string middleName = null;
        private string lastName = null;
        private string jobTitle = null;
        /// <summary>
        /// Holds the nested SupervisorRef element as a FieldRefEntity object rather than as text.
        /// </summary>
        private FieldRefEntity supervisor = null;
        private string department = null;
        private string description = null;
        /// <summary>
        /// Kept as a string, so a bonus amount is never checked as a number in this class.
        /// </summary>
        private string targetBonus = null;
        /// <summary>
        /// The nested EmployeeAddress element is deserialized into a FieldAddr object instead of
        /// flat strings.
        /// </summary>
        private FieldAddr employeeAddress = null;
        private string printAs = null;
        private string phone = null;
        private string mobile = null;
        private string pager = null;
        private string pagerPIN = null;
        private string altPhone = null;
        private string fax = null;
        private string ssn = null;
        private string email = null;
        /// <summary>
        /// Filled from repeated AdditionalContactRef elements; see the AdditionalContacts property
        /// for how they are laid out.
        /// </summary>
        private List<FieldContact> additionalContacts = null;
        private string employeeType = null;
        private string partOrFullTime = null;
        private string exempt = null;
        private string keyEmployee = null;
        private string gender = null;
        /// <summary>
        /// The date fields from here through workAuthExpireDate are stored as unparsed strings, so
        /// any comparison or arithmetic on them must parse them first.
        /// </summary>
        private string hiredDate = null;
        private string originalHiredDate = null;
        private string adjustedServiceDate = null;
        private string releasedDate = null;
        private string birthDate = null;
        /// <summary>
        /// Flag-like values such as these are strings too, so whatever text the XML holds is kept
        /// as is and no boolean meaning is enforced.
        /// </summary>
        private string usCitizen = null;
        private string ethnicity = null;
        private string disabled = null;
        private string disabilityDesc = null;
        private string onFile = null;
        private string workAuthExpireDate = null;
        private string usVeteran = null;
        private string militaryStatus = null;
        private string accountNumber = null;
        private string notes = null;
        private FieldAdditionalNotes additionalNotes = null;
        private FieldRefEntity billingRate = null;

        /// <summary>
        /// Property names matter only to C#; the XML element name comes from ElementName. Renaming
        /// a property keeps the XML the same, while changing ElementName changes what is read and
        /// written.
        /// </summary>
        [XmlElement(ElementName="Salutation")] 
        public string Salutation
        {
            // A null value here means no Salutation element is written when serializing, because
            // XmlSerializer skips null members that are not marked nullable.
            get { return salutation; }
            set { salutation = value; }
        }
        [XmlElement(ElementName="FirstName")] 
        public string FirstName
        {
            get { return firstName; }
            set { firstName = value; }
        }
        [XmlElement(ElementName="MiddleName")] 
        public string MiddleName
        {
            get { return middleName; }
            set { middleName = value; }
        }
        [XmlElement(ElementName="LastName")] 
        public string LastName
        {
            get { return lastName; }
            set { lastName = value; }
        }
        [XmlElement(ElementName="JobTitle")] 
        public string JobTitle
        {
            get { return jobTitle; }
            set { jobTitle = value; }
        }
        /// <summary>
        /// The element name carries a Ref suffix that the property name drops, so XML must use
        /// SupervisorRef.
        /// </summary>
        [XmlElement(ElementName="SupervisorRef")] 
        public FieldRefEntity Supervisor
        {
            get { return supervisor; }
            set { supervisor = value; }
        }
        [XmlElement(ElementName="Department")] 
        public string Department
        {
            get { return department; }
            set { department = value; }
        }
        [XmlElement(ElementName="Description")] 
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        [XmlElement(ElementName="TargetBonus")] 
        public string TargetBonus
        {
            get { return targetBonus; }
            set { targetBonus = value; }
        }
        [XmlElement(ElementName="EmployeeAddress")] 
        public FieldAddr EmployeeAddress
        {
            get { return employeeAddress; }
            set { employeeAddress = value; }
        }
        [XmlElement(ElementName="PrintAs")] 
        public string PrintAs
        {
            get { return printAs; }
            set { printAs = value; }
        }
        [XmlElement(ElementName="Phone")] 
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        [XmlElement(ElementName="Mobile")] 
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }
        [XmlElement(ElementName="Pager")] 
        public string Pager
        {
            get { return pager; }
            set { pager = value; }
        }
        [XmlElement(ElementName="PagerPIN")] 
        public string PagerPIN
        {
            get { return pagerPIN; }
            set { pagerPIN = value; }
        }
        [XmlElement(ElementName="AltPhone")] 
        public string AltPhone
        {
            get { return altPhone; }
            set { altPhone = value; }
        }
        [XmlElement(ElementName="Fax")] 
        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }
        /// <summary>
        /// The value passes through as plain text, with no masking or formatting in this class.
        /// </summary>
        [XmlElement(ElementName="SSN")] 
        public string SSN
        {
            get { return ssn; }
            set { ssn = value; }
        }
        [XmlElement(ElementName="Email")] 
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        /// <summary>
        /// Because XmlElement sits on a list, each contact is written as its own
        /// AdditionalContactRef sibling with no wrapping container element. For example, two
        /// contacts give two AdditionalContactRef elements directly under EmployeeRet.
        /// </summary>
        [XmlElement(ElementName="AdditionalContactRef")] 
        public List<FieldContact> AdditionalContacts
        {
            get { return additionalContacts; }
            set { additionalContacts = value; }
        }
        [XmlElement(ElementName="EmployeeType")] 
        public string EmployeeType
        {
            get { return employeeType; }
            set { employeeType = value; }
        }
        [XmlElement(ElementName="PartOrFullTime")] 
        public string PartOrFullTime
        {
            get { return partOrFullTime; }
            set { partOrFullTime = value; }
        }
        [XmlElement(ElementName="Exempt")] 
        public string Exempt
        {
            get { return exempt; }
            set { exempt = value; }
        }
        [XmlElement(ElementName="KeyEmployee")] 
        public string KeyEmployee
        {
            get { return keyEmployee; }
            set { keyEmployee = value; }
        }
        [XmlElement(ElementName="Gender")] 
        public string Gender
        {
            get { return gender; }
            set { gender = value; }
        }
        [XmlElement(ElementName="HiredDate")] 
        public string HiredDate
        {
            get { return hiredDate; }
            set { hiredDate = value; }
        }
        /// <summary>
        /// The element is OriginalHireDate while the property is OriginalHiredDate. XML that uses
        /// OriginalHiredDate as the element name would not fill this property.
        /// </summary>
        [XmlElement(ElementName="OriginalHireDate")] 
        public string OriginalHiredDate
        {
            get { return originalHiredDate; }
            set { originalHiredDate = value; }
        }
        [XmlElement(ElementName="AdjustedServiceDate")] 
        public string AdjustedServiceDate
        {
            get { return adjustedServiceDate; }
            set { adjustedServiceDate = value; }
        }
        [XmlElement(ElementName="ReleasedDate")] 
        public string ReleasedDate
        {
            get { return releasedDate; }
            set { releasedDate = value; }
        }
        [XmlElement(ElementName="BirthDate")] 
        public string BirthDate
        {
            get { return birthDate; }
            set { birthDate = value; }
        }
        [XmlElement(ElementName="USCitizen")] 
        public string USCitizen
        {
            get { return usCitizen; }
            set { usCitizen = value; }
        }
        [XmlElement(ElementName="Ethnicity")] 
        public string Ethnicity
        {
            get { return ethnicity; }
            set { ethnicity = value; }
        }
        [XmlElement(ElementName="Disabled")] 
        public string Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }
        [XmlElement(ElementName="DisabilityDesc")] 
        public string DisabilityDesc
        {
            get { return disabilityDesc; }
            set { disabilityDesc = value; }
        }
        [XmlElement(ElementName="OnFile")] 
        public string OnFile
        {
            get { return onFile; }
            set { onFile = value; }
        }
        [XmlElement(ElementName="WorkAuthExpireDate")] 
        public string WorkAuthExpireDate
        {
            get { return workAuthExpireDate; }
            set { workAuthExpireDate = value; }
        }
        [XmlElement(ElementName="USVeteran")] 
        public string USVeteran
        {
            get { return usVeteran; }
            set { usVeteran = value; }
        }
        [XmlElement(ElementName="MilitaryStatus")] 
        public string MilitaryStatus
        {
            get { return militaryStatus; }
            set { militaryStatus = value; }
        }
        [XmlElement(ElementName="AccountNumber")] 
        public string AccountNumber
        {
            get { return accountNumber; }
            set { accountNumber = value; }
        }
        [XmlElement(ElementName="Notes")] 
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        /// <summary>
        /// Unlike the other nested elements, this element name ends in Ret, and it maps to a
        /// FieldAdditionalNotes object.
        /// </summary>
        [XmlElement(ElementName="AdditionalNotesRet")] 
        public FieldAdditionalNotes AdditionalNotes
        {
            get { return additionalNotes; }
            set { additionalNotes = value; }
        }
        /// <summary>
        /// BillingRateRef is read into a FieldRefEntity, the same type used for SupervisorRef, so
        /// both references share one shape.
        /// </summary>
        [XmlElement(ElementName="BillingRateRef")] 
        public FieldRefEntity BillingRate
        {
            get { return billingRate; }
            set { billingRate = value; }
        }
    }
}
