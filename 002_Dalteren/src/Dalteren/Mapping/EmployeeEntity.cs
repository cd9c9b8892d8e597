/*
 * Holds one employee record as flat string properties plus a nested custom-field object, built on
 * the PRIVERIOEntity base. Every value, including dates, yes/no flags, rates and bonus amounts, is
 * kept as text, so any parsing or validation happens outside this class. The constructor starts
 * CustomFields as an empty object, and the GetEntityType override reports Employee for code that
 * holds the entity through its base type.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// For formatter-based runtime serialization, the base class and CustomFieldsEntity must be
    /// serializable as well, since they are part of this object's graph.
    /// </summary>
    [Serializable]
    public class EmployeeEntity : PRIVERIOEntity
    {
        public EmployeeEntity()
        {
            // Gives CustomFields an empty holder so it is not null right after construction; the
            // public setter can still replace it, null included.
            CustomFields = new CustomFieldsEntity();
        }

        #region PRIVERIO Mappings

        public string FullName { get; set; }
        /// <summary>
        /// A flag kept as text rather than bool; no format such as true/false or Y/N is enforced
        /// here.
        /// </summary>
        public string IsActive { get; set; }
        public string Parent { get; set; }
        public string Sublevel { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string JobTitle { get; set; }
        public string Supervisor { get; set; }
        public string Department { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A monetary value kept as a string, like BillingRate, so arithmetic needs parsing first.
        /// </summary>
        public string TargetBonus { get; set; }
        public string EmployeeAddressLine1 { get; set; }
        public string EmployeeAddressLine2 { get; set; }
        public string EmployeeAddressLine3 { get; set; }
        public string EmployeeAddressCity { get; set; }
        public string EmployeeAddressState { get; set; }
        public string EmployeeAddressCountry { get; set; }
        public string EmployeeAddressPostalCode { get; set; }
        public string PrintAs { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Pager { get; set; }
        public string PagerPIN { get; set; }
        public string AltPhone { get; set; }
        public string Fax { get; set; }
        public string SSN { get; set; }
        public string Email { get; set; }
        public string AdditionalContactName { get; set; }
        public string AdditionalContactValue { get; set; }
        public string AdditionalContactRelation { get; set; }
        public string EmployeeType { get; set; }
        public string PartOrFullTime { get; set; }
        public string Exempt { get; set; }
        public string KeyEmployee { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// Dates here and below are plain strings; this class neither parses nor checks their
        /// format.
        /// </summary>
        public string HiredDate { get; set; }
        public string OriginalHiredDate { get; set; }
        public string AdjustedServiceDate { get; set; }
        public string ReleasedDate { get; set; }
        public string BirthDate { get; set; }
        public string MaritalStatus { get; set; }
        public string USCitizen { get; set; }
        public string Ethnicity { get; set; }
        public string Disabled { get; set; }
        public string DisabilityDesc { get; set; }
        public string OnFile { get; set; }
        public string WorkAuthExpireDate { get; set; }
        public string USVeteran { get; set; }
        public string MilitaryStatus { get; set; }
        public string AccountNumber { get; set; }
        public string Notes { get; set; }
        public string AdditionalNotes { get; set; }
        public string BillingRate { get; set; }
        public CustomFieldsEntity CustomFields { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the entity type.
        /// </summary>
        /// <returns>Returns the entity type</returns>
        public override EntityType GetEntityType()
        {
            // Returns the same constant for every instance, whatever its property values.
            return EntityType.Employee;
        }

        #endregion
    }
}
