/*
 * Holds the element names for employee and inventory site add and modify requests, with the name,
 * address, note and status fields inside them. In qbXML an ...Rq element wraps the entity element
 * of the same stem and carries requestID as an attribute, so EmployeeAddRq wraps EmployeeAdd and
 * InventorySiteModRq wraps InventorySiteMod. A Mod element names its record by ListID and carries
 * the EditSequence it was last read with.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBXMLConstants
    {
        public const string AccountNumber = "AccountNumber";
        public const string AdditionalContactRef = "AdditionalContactRef";
        public const string AdditionalNoteAdd = "AdditionalNotes";
        public const string AdditionalNoteAddRs = "AdditionalNotesMod";
        public const string AdjustedServiceDate = "AdjustedServiceDate";
        public const string BillingRateRef = "BillingRateRef";
        public const string Contact = "Contact";
        /// <summary>
        /// Description holds SiteDesc, while NameAddrDescription further down holds Description, so
        /// the two are not interchangeable.
        /// </summary>
        public const string Description = "SiteDesc";
        public const string DisabilityDesc = "DisabilityDesc";
        public const string Disabled = "Disabled";
        /// <summary>
        /// EditSequenceValue holds the element name EditSequence, not a sequence value itself.
        /// </summary>
        public const string EditSequenceValue = "EditSequence";
        public const string EmployeeAdd = "EmployeeAdd";
        public const string EmployeeAddRq = "EmployeeAddRq";
        public const string EmployeeAddress = "EmployeeAddress";
        public const string EmployeeHiredDate = "HiredDate";
        public const string EmployeeMod = "EmployeeMod";
        /// <summary>
        /// The constant's name says Modify, but its text is EmployeeModRq, and only the text ends
        /// up in the XML.
        /// </summary>
        public const string EmployeeModifyRq = "EmployeeModRq";
        public const string EmployeeReleasedDate = "ReleasedDate";
        public const string Ethnicity = "Ethnicity";
        public const string Exempt = "Exempt";
        public const string Gender = "Gender";
        public const string InventorySiteAdd = "InventorySiteAdd";
        public const string InventorySiteAddRq = "InventorySiteAddRq";
        public const string InventorySiteMod = "InventorySiteMod";
        /// <summary>
        /// The same holds for the site: the text here is InventorySiteModRq.
        /// </summary>
        public const string InventorySiteModifyRq = "InventorySiteModRq";
        public const string IsActive = "IsActive";
        public const string KeyEmployee = "KeyEmployee";
        public const string ListID = "ListID";
        public const string MilitaryStatus = "MilitaryStatus";
        public const string Mobile = "Mobile";
        public const string Name = "Name";
        public const string NameAddrAltPhone = "AltPhone";
        public const string NameAddrBirthDate = "BirthDate";
        public const string NameAddrDepartment = "Department";
        public const string NameAddrDescription = "Description";
        public const string NameAddrEmail = "Email";
        public const string NameAddrEmployeeType = "EmployeeType";
        public const string NameAddrFax = "Fax";
        public const string NameAddrFirstName = "FirstName";
        public const string NameAddrJobTitle = "JobTitle";
        public const string NameAddrLastName = "LastName";
        public const string NameAddrMiddleName = "MiddleName";
        public const string NameAddrPhone = "Phone";
        public const string NameAddrSSN = "SSN";
        public const string NameAddrSalutation = "Salutation";
        public const string Note = "Note";
        public const string NoteDate = "NoteDate";
        public const string Notes = "Notes";
        public const string OnFile = "OnFile";
        public const string OriginalHireDate = "OriginalHireDate";
        public const string Pager = "Pager";
        public const string PagerPIN = "PagerPIN";
        public const string ParentSiteRef = "ParentSiteRef";
        public const string PartOrFullTime = "PartOrFullTime";
        public const string PrintAs = "PrintAs";
        /// <summary>
        /// Rqid holds requestID, the same text as TagNames.REQUESTID and QBConstants.REQUESTID.
        /// </summary>
        public const string Rqid = "requestID";
        public const string SiteAddressBlock = "SiteAddress";
        public const string SupervisorRef = "SupervisorRef";
        public const string TargetBonus = "TargetBonus";
        public const string USCitizen = "USCitizen";
        public const string USVeteran = "USVeteran";
        public const string UtcDateTime = "UtcDateTime";
        public const string WorkAuthExpireDate = "WorkAuthExpireDate";
    }
}
