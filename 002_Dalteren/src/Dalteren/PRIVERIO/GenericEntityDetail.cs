/*
 * Describes one entity record of any kind, filled by XmlSerializer from XML elements. Several
 * elements bind to underscore-prefixed raw members, and a paired XmlIgnore property returns the
 * same text lower-cased. Comparisons made through those properties therefore ignore case, while
 * the raw members keep the text as it was read. Members marked XmlIgnore, such as Id, IsGroup,
 * EntityType, NameNumber and ItemType, are never filled from XML and get their values only from
 * code.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class GenericEntityDetail
    {

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public GenericEntityDetail() { }

        public GenericEntityDetail(string listId)
        {
            this.ListID = listId;
        }

        /// <summary>
        /// Name and FullName are set through their properties, so the raw text is stored and is
        /// only lower-cased when read back; txnId stays null when the caller omits it.
        /// </summary>
        public GenericEntityDetail(string listId,string entityType, string name, string fullName, string txnId = null)
        {
            this.ListID = listId;
            this.EntityType = entityType;
            this.Name = name;
            this.FullName = fullName;
            this.TxnID = txnId;
        }


        [XmlIgnore]
        public int Id { get; set; }

        /// <summary>
        /// Holds the Name element text unchanged; Name returns it lower-cased, so a stored "ACME
        /// Corp" reads back as "acme corp".
        /// </summary>
        [XmlElement(ElementName = "Name")]
        public string _name { get; set; }

        [XmlIgnore]
        public string Name { get { return _name?.ToLower(); } set { this._name = value; } }

        /// <summary>
        /// Removes every occurrence of AppConstants.Colon from the already lower-cased Name, and
        /// yields null when Name is null.
        /// </summary>
        [XmlIgnore]
        public string TrimmedName { get { return Name?.Replace(AppConstants.Colon, ""); } set
            {
                var colonRemoved = Name?.Replace(AppConstants.Colon, "");
            } }


        /// <summary>
        /// Applies the same AppConstants.Colon removal as TrimmedName, but to the lower-cased
        /// FullName.
        /// </summary>
        [XmlIgnore]
        public string TrimmedFullName { get { return FullName?.Replace(AppConstants.Colon, ""); } set
            {
                var colonRemoved = FullName?.Replace(AppConstants.Colon, "");
            }
        }

        [XmlElement(ElementName = "FirstName")]
        public string _firstName { get; set; }

        [XmlIgnore]
        public string FirstName { get { return _firstName?.ToLower(); } set { this._firstName = value; } }

        /// <summary>
        /// This is a public field rather than a property, and XmlSerializer still binds it to the
        /// FullName element.
        /// </summary>
        [XmlElement(ElementName = "FullName")]
        public string _fullName;

        [XmlIgnore]
        public string FullName { get { return this._fullName?.ToLower(); } set { this._fullName = value; } }

        [XmlElement(ElementName = "ListID")]
        public string ListID { get; set; }

        [XmlElement(ElementName = "IsActive")]
        public string IsActive { get; set; }

        [XmlElement(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase { get; set; }

        [XmlElement(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase { get; set; }


        /// <summary>
        /// Prices and costs stay as the element's raw text; nothing in this class parses or
        /// validates them.
        /// </summary>
        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice { get; set; }

        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost { get; set; }

        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDesc { get; set; }

        [XmlElement(ElementName = "TxnID")]
        public string TxnID { get; set; }

        [XmlElement(ElementName = "RefNumber")]
        public string _refNumber { get; set; }

        [XmlIgnore]
        public string RefNumber { get { return _refNumber?.ToLower(); } set { this._refNumber = value; } }

        [XmlIgnore]
        public bool IsGroup { get; set; }

        [XmlIgnore]
        public string EntityType { get; set; }

        [XmlElement(ElementName = "PriceLevelRef")]
        public FieldRefEntity PriceLevelRef { get; set; }

        /// <summary>
        /// XmlElement on a list maps each repeated DataExtRet element directly under the record to
        /// one entry, with no wrapping element around them.
        /// </summary>
        [XmlElement(ElementName = "DataExtRet")]
        public List<DataExtRet> DataExtRet { get; set; }

        [XmlElement(ElementName = "PriceLevelType")]
        public string PriceLevelType { get; set; }

        [XmlElement(ElementName = "PriceLevelFixedPercentage")]
        public string PriceLevelFixedPercentage { get; set; }

        /// <summary>
        /// Each PriceLevelPerItemRet element becomes one PriceLevelPerItem entry.
        /// </summary>
        [XmlElement(ElementName = "PriceLevelPerItemRet")]
        public List<PriceLevelPerItem> PriceLevelPerItem { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Bound to the Email element even though the property is named EmailAddr; BillAddress and
        /// VendorAddress below are renamed the same way.
        /// </summary>
        [XmlElement(ElementName = "Email")]
        public string EmailAddr { get; set; }


        [XmlElement(ElementName = "CompanyName")]
        public string _companyName { get; set; }

        [XmlIgnore]
        public string CompanyName { get { return this._companyName?.ToLower(); } set { this._companyName = value; } }

        [XmlElement(ElementName = "Desc")]
        public string Desc { get; set; }

        /// <summary>
        /// Its backing field is private, so XmlSerializer never fills it; the value comes only from
        /// code and reads back lower-cased.
        /// </summary>
        [XmlIgnore]
        public string CustomFieldValue { get { return this._customFieldValue?.ToLower(); } set { this._customFieldValue = value; } }

        private string _customFieldValue;

        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr { get; set; }

        [XmlElement(ElementName = "ResaleNumber")]
        public string _resaleNumber { get; set; }

        [XmlIgnore]
        public string ResaleNumber
        { get { return _resaleNumber?.ToLower(); } set { this._resaleNumber = value; } }


        [XmlElement(ElementName = "VendorAddress")]
        public FieldAddr VendorAddr { get; set; }

        [XmlElement(ElementName = "AccountNumber")]
        public string _accountNumber { get; set; }

        [XmlIgnore]
        public string AccountNumber { get { return _accountNumber?.ToLower(); } set { this._accountNumber = value; } }

        /// <summary>
        /// The VendorTaxIdent element binds to _vendorTaxIndent, and VendorTaxIndent returns that
        /// text lower-cased.
        /// </summary>
        [XmlElement(ElementName = "VendorTaxIdent")]
        public string _vendorTaxIndent { get; set; }

        [XmlIgnore]
        public string VendorTaxIndent { get { return _vendorTaxIndent?.ToLower(); } set { this._vendorTaxIndent = value; } }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        [XmlElement(ElementName = "SalesRepEntityRef")]
        public FieldRefEntity SalesRepEntity { get; set; }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCodeRef { get; set; }

        [XmlIgnore]
        public string NameNumber { get; set; }

        [XmlElement(ElementName = "Initial")]
        public string _initial { get; set; }

        /// <summary>
        /// Returns the Initial element text lower-cased, or null when that element was absent.
        /// </summary>
        public string InitialStr { get { return _initial?.ToLower(); } set { this._initial = value; } }




        [XmlElement(ElementName = "BaseUnit")]
        public Unit BaseUnit { get; set; }

        /// <summary>
        /// Each RelatedUnit element becomes one Unit entry, kept alongside the single BaseUnit.
        /// </summary>
        [XmlElement(ElementName = "RelatedUnit")]
        public List<Unit> RelatedUnit { get; set; }

        [XmlIgnore]
        public string ItemType { get; set; }
    }
}
