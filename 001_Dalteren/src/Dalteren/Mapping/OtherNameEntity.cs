/*
 * Holds one OtherName record as flat text fields: identity and hierarchy values, a company name,
 * individual name parts, a four-line address and contact details, each reached through a get/set
 * property. GetEntityType tags the record for shared PRIVERIOEntity code. The Serializable
 * attribute makes the fields part of the object's serialized form, so renaming a field changes
 * what gets written.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Name entity mapping to PRIVERIO base entities.
    /// </summary>
    [Serializable]
    public class OtherNameEntity : PRIVERIOEntity 
    {
        #region Member Variables
 
        /// <summary>
        /// Every field, including flags such as isActive, is a string that is never parsed, so it
        /// holds exactly the text a caller set and stays null until assigned.
        /// </summary>
        string fullName;
        string isActive;
        string parent;
        string sublevel;

        // Company values 
        string companyName;

        // Individual values
        string salutation;
        /// <summary>
        /// The name parts are stored apart from fullName and nothing here builds fullName from
        /// them, so changing FirstName or LastName leaves FullName as it was.
        /// </summary>
        string firstName;
        string middleName;
        string lastName;

        // Address values
        string addressLine1;
        /// <summary>
        /// The four address lines are independent slots with no ordering rule, so an empty
        /// AddressLine2 does not pull AddressLine3 up.
        /// </summary>
        string addressLine2;
        string addressLine3;
        string addressLine4;
        string addressCity;
        string addressState;
        string addressCountry;
        string addressPostalCode;

        // Contact values
        string phone;
        string altPhone;
        string fax;
        string email;
        string contact;
        string altContact;
        /// <summary>
        /// accountNumber is plain text, so leading zeros or letters survive unchanged.
        /// </summary>
        string accountNumber;
        string notes;

        #endregion

        #region Properties

        /// <summary>
        /// Each property reads and writes its field directly with no checks, so null, empty or very
        /// long values are accepted and no property affects another.
        /// </summary>
        public string FullName { get { return this.fullName; } set { this.fullName = value; } }
        public string IsActive { get { return this.isActive; } set { this.isActive = value; } }
        public string Parent { get { return this.parent; } set { this.parent = value; } }
        public string Sublevel { get { return this.sublevel; } set { this.sublevel = value; } }
        public string CompanyName { get { return this.companyName; } set { this.companyName = value; } }
        public string Salutation { get { return this.salutation; } set { this.salutation = value; } }
        public string FirstName { get { return this.firstName; } set { this.firstName = value; } }
        public string MiddleName { get { return this.middleName; } set { this.middleName = value; } }
        public string LastName { get { return this.lastName; } set { this.lastName = value; } }
        public string AddressLine1 { get { return this.addressLine1; } set { this.addressLine1 = value; } }
        public string AddressLine2 { get { return this.addressLine2; } set { this.addressLine2 = value; } }
        public string AddressLine3 { get { return this.addressLine3; } set { this.addressLine3 = value; } }
        public string AddressLine4 { get { return this.addressLine4; } set { this.addressLine4 = value; } }
        public string AddressCity { get { return this.addressCity; } set { this.addressCity = value; } }
        public string AddressState { get { return this.addressState; } set { this.addressState = value; } }
        public string AddressCountry { get { return this.addressCountry; } set { this.addressCountry = value; } }
        public string AddressPostalCode { get { return this.addressPostalCode; } set { this.addressPostalCode = value; } }
        public string Phone { get { return this.phone; } set { this.phone = value; } }
        public string AltPhone { get { return this.altPhone; } set { this.altPhone = value; } }
        public string Fax { get { return this.fax; } set { this.fax = value; } }
        public string Email { get { return this.email; } set { this.email = value; } }
        public string Contact { get { return this.contact; } set { this.contact = value; } }
        public string AltContact { get { return this.altContact; } set { this.altContact = value; } }
        public string AccountNumber { get { return this.accountNumber; } set { this.accountNumber = value; } }
        public string Notes { get { return this.notes; } set { this.notes = value; } }

        #endregion

        #region Methods
        /// <summary>
        /// Reports this record as an OtherName so shared PRIVERIOEntity handling can tell it apart from
        /// other record kinds.
        /// </summary>
        public override EntityType GetEntityType()
        {
            // The same constant is returned for every instance, whatever its fields hold.
            return EntityType.OtherName ;
        }
        #endregion
    }
}
