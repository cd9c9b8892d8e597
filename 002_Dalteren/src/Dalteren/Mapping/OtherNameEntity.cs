/*
 * Carries a name record as plain strings: name parts, parent and sublevel, a four-line address
 * with city, state, country and postal code, phone numbers, fax, email, contacts, account number
 * and notes. Beyond these properties its only behaviour is GetEntityType, which reports OtherName
 * so code handling the base entity type can tell these records apart.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class OtherNameEntity : PRIVERIOEntity
    {
        public String FullName { get; set; }
        /// <summary>
        /// Like every property here, this flag is held as text rather than a bool, so any parsing
        /// or formatting is left to the code that reads or writes it.
        /// </summary>
        public String IsActive { get; set; }
        public String Parent { get; set; }
        public String Sublevel { get; set; }
        public String CompanyName { get; set; }
        public String Salutation { get; set; }
        public String FirstName { get; set; }
        public String MiddleName { get; set; }
        public String LastName { get; set; }
        public String AddressLine1 { get; set; }
        public String AddressLine2 { get; set; }
        public String AddressLine3 { get; set; }
        public String AddressLine4 { get; set; }
        public String AddressCity { get; set; }
        public String AddressState { get; set; }
        public String AddressCountry { get; set; }
        public String AddressPostalCode { get; set; }
        public String Phone { get; set; }
        public String AltPhone { get; set; }
        public String Fax { get; set; }
        public String Email { get; set; }
        public String Contact { get; set; }
        public String AltContact { get; set; }
        public String AccountNumber { get; set; }
        public String Notes { get; set; }

        #region PRIVERIOEntity Overrides

        /// <summary>
        /// Return the Entity Type of this class
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.OtherName;
        }
        #endregion
    }
}
