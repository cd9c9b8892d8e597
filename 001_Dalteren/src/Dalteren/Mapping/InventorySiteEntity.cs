/*
 * Holds one inventory site record as a plain data object in which every field, including the
 * active flag, is kept as a string. Properties read and write their backing fields directly with
 * no validation, so the class carries data between its callers and enforces nothing about format
 * or consistency. The site address is held twice, once as separate line, city, state, postal code
 * and country fields and once as five block lines, and nothing links the two sets. GetEntityType
 * reports the site kind to code that handles the record through its base class.
 */
using System;
using System.Windows;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Serialization writes all of these string fields as they are, null values included.
    /// </summary>
    [Serializable()]
    public class InventorySiteEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Every field starts as null, because the constructor sets nothing, and stays null until
        /// its property is assigned.
        /// </summary>
        private string _parentSite;
        private string _description;
        private string _contact;
        private string _phone;
        private string _fax;
        private string _email;
        /// <summary>
        /// These structured address fields and the block lines below are stored independently, so
        /// setting SiteAddressLine1 leaves SiteAddressBlockLine1 untouched, and the two may
        /// disagree.
        /// </summary>
        private string _siteAddressLine1;
        private string _siteAddressLine2;
        private string _siteAddressLine3;
        private string _siteAddressLine4;
        private string _siteAddressLine5;
        private string _siteAddressLineCity;
        private string _siteAddressLineState;
        private string _siteAddressLinePostalCode;
        private string _siteAddressLineCountry;
        /// <summary>
        /// The block lines are separate storage with no link to the structured fields above, so
        /// callers decide which set they fill and which they read.
        /// </summary>
        private string _siteAddressBlockLine1;
        private string _siteAddressBlockLine2;
        private string _siteAddressBlockLine3;
        private string _siteAddressBlockLine4;
        private string _siteAddressBlockLine5;
        /// <summary>
        /// The active state is text rather than a bool, and no conversion happens here, so null,
        /// empty or any other string is stored unchanged and each reader decides how to interpret
        /// it.
        /// </summary>
        private string _isActive;

        #region properties

        public string ParentSite
        {
            get { return this._parentSite; }
            set { this._parentSite = value; }
        }
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        public string Contact
        {
            get { return this._contact; }
            set { this._contact = value; }
        }
        public string Phone
        {
            get { return this._phone; }
            set { this._phone = value; }
        }
        public string Fax
        {
            get { return this._fax; }
            set { this._fax = value; }
        }
        public string Email
        {
            get { return this._email; }
            set { this._email = value; }
        }
        public string SiteAddressLine1
        {
            get { return this._siteAddressLine1; }
            set { this._siteAddressLine1 = value; }
        }
        public string SiteAddressLine2
        {
            get { return this._siteAddressLine2; }
            set { this._siteAddressLine2 = value; }
        }
        public string SiteAddressLine3
        {
            get { return this._siteAddressLine3; }
            set { this._siteAddressLine3 = value; }
        }
        public string SiteAddressLine4
        {
            get { return this._siteAddressLine4; }
            set { this._siteAddressLine4 = value; }
        }
        public string SiteAddressLine5
        {
            get { return this._siteAddressLine5; }
            set { this._siteAddressLine5 = value; }
        }
        public string SiteAddressLineCity
        {
            get { return this._siteAddressLineCity; }
            set { this._siteAddressLineCity = value; }
        }
        public string SiteAddressLineState
        {
            get { return this._siteAddressLineState; }
            set { this._siteAddressLineState = value; }
        }
        public string SiteAddressLinePostalCode
        {
            get { return this._siteAddressLinePostalCode; }
            set { this._siteAddressLinePostalCode = value; }
        }
        public string SiteAddressLineCountry
        {
            get { return this._siteAddressLineCountry; }
            set { this._siteAddressLineCountry = value; }
        }
        public string SiteAddressBlockLine1
        {
            get { return this._siteAddressBlockLine1; }
            set { this._siteAddressBlockLine1 = value; }
        }
        public string SiteAddressBlockLine2
        {
            get { return this._siteAddressBlockLine2; }
            set { this._siteAddressBlockLine2 = value; }
        }
        public string SiteAddressBlockLine3
        {
            get { return this._siteAddressBlockLine3; }
            set { this._siteAddressBlockLine3 = value; }
        }
        public string SiteAddressBlockLine4
        {
            get { return this._siteAddressBlockLine4; }
            set { this._siteAddressBlockLine4 = value; }
        }
        public string SiteAddressBlockLine5
        {
            get { return this._siteAddressBlockLine5; }
            set { this._siteAddressBlockLine5 = value; }
        }
        public string IsActive
        {
            get { return this._isActive; }
            set { this._isActive = value; }
        }
        #endregion

        /// <summary>
        /// The returned kind must match this class, because callers working through PRIVERIOEntity use
        /// it to decide how to treat the record.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return Dalteren.PRIVERIO.EntityType.InventorySite;
        }

        /// <summary>
        /// Unlike InventoryAdjustmentEntity, this class has no nested object to create, so a new
        /// instance has every property null. It also offers no Clone, so copies must be made field
        /// by field.
        /// </summary>
        public InventorySiteEntity()
        {
        }
    }
}
