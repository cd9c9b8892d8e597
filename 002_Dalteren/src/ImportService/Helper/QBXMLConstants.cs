namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBXMLConstants
    {
        public const string AccountNumber = "AccountNumber";
        public const string AdditionalContactRef = "AdditionalContactRef";
        public const string AdditionalNoteAdd = "AdditionalNoteAdd";
        public const string AdditionalNoteAddRs = "AdditionalNoteAddRs";
        public const string AdjustedServiceDate = "AdjustedServiceDate";
        public const string BillingRateRef = "BillingRateRef";
        public const string Contact = "Contact";
        public const string Description = "Description";
        public const string DisabilityDesc = "DisabilityDesc";
        public const string Disabled = "Disabled";
        public const string EditSequenceValue = "EditSequence";
        public const string EmployeeAdd = "EmployeeAdd";
        public const string EmployeeAddRq = "EmployeeAddRq";
        public const string EmployeeAddress = "EmployeeAddress";
        public const string EmployeeHiredDate = "EmployeeHiredDate";
        public const string EmployeeMod = "EmployeeMod";
        public const string EmployeeModifyRq = "EmployeeModifyRq";
        public const string EmployeeReleasedDate = "EmployeeReleasedDate";
        public const string Ethnicity = "Ethnicity";
        public const string Exempt = "Exempt";
        public const string Gender = "Gender";
        public const string InventorySiteAdd = "InventorySiteAdd";
        public const string InventorySiteAddRq = "InventorySiteAddRq";
        public const string InventorySiteMod = "InventorySiteMod";
        public const string InventorySiteModifyRq = "InventorySiteModifyRq";
        public const string IsActive = "IsActive";
        public const string KeyEmployee = "KeyEmployee";
        public const string ListID = "ListID";
        public const string MilitaryStatus = "MilitaryStatus";
        public const string Mobile = "Mobile";
        public const string Name = "Name";
        public const string NameAddrAltPhone = "NameAddrAltPhone";
        public const string NameAddrBirthDate = "NameAddrBirthDate";
        public const string NameAddrDepartment = "NameAddrDepartment";
        public const string NameAddrDescription = "NameAddrDescription";
        public const string NameAddrEmail = "NameAddrEmail";
        public const string NameAddrEmployeeType = "NameAddrEmployeeType";
        public const string NameAddrFax = "NameAddrFax";
        public const string NameAddrFirstName = "NameAddrFirstName";
        public const string NameAddrJobTitle = "NameAddrJobTitle";
        public const string NameAddrLastName = "NameAddrLastName";
        public const string NameAddrMiddleName = "NameAddrMiddleName";
        public const string NameAddrPhone = "NameAddrPhone";
        public const string NameAddrSSN = "NameAddrSSN";
        public const string NameAddrSalutation = "NameAddrSalutation";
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
        public const string Rqid = "requestID";
        public const string SiteAddressBlock = "SiteAddressBlock";
        public const string SupervisorRef = "SupervisorRef";
        public const string TargetBonus = "TargetBonus";
        public const string USCitizen = "USCitizen";
        public const string USVeteran = "USVeteran";
        public const string UtcDateTime = "UtcDateTime";
        public const string WorkAuthExpireDate = "WorkAuthExpireDate";
    }
}
