/*
 * Holds one entity record that XmlSerializer reads from or writes to XML, with identifiers, names,
 * prices, addresses, units, price levels and custom data. Several text values are split into two
 * members. A public member carries the XML element name and keeps the text exactly as read or
 * assigned. An XmlIgnore wrapper returns that text in lowercase, so a round trip keeps the
 * original case while code reading the wrapper compares in lowercase. The Trimmed properties build
 * on the lowercase wrappers, and members such as Id, IsGroup, EntityType, NameNumber and ItemType
 * never appear in the XML and are set only by code.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Dalteren.PRIVERIO
{
    public class GenericEntityDetail
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// deserializing, so this one must stay even though it is empty.
        /// </summary>
        public GenericEntityDetail()
        {

        }

        /// <summary>
        /// Only ListID is set, so the reference members stay null, Id is 0 and IsGroup is false
        /// until something else fills them.
        /// </summary>
        public GenericEntityDetail(string listId)
        {
            this.ListID = listId;
        }

        /// <summary>
        /// Name and FullName go through their wrapper setters, so the backing members keep the
        /// caller's casing and only the getters lowercase it.
        /// </summary>
        public GenericEntityDetail(string listId,string entityType, string name, string fullName, string txnId = null)
        {
            this.ListID = listId;
            this.EntityType = entityType;
            this.Name = name;
            this.FullName = fullName;
            // txnId defaults to null, so a caller passing four arguments builds a record with no
            // transaction id.
            this.TxnID = txnId;
        }

        /// <summary>
        /// Excluded from XML, so it stays 0 after deserialization unless code assigns it.
        /// </summary>
        [XmlIgnore]
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// ObjRef名
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Name")]
        public string _name { get; set; }

        /// <summary>
        /// Reading returns the backing _name lowercased (for example "ABC-01" reads as "abc-01"),
        /// and writing stores the value unchanged; a null name reads as null rather than throwing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string Name
        {
            get { return this._name?.ToLower(); }
            set
            {
                this._name = value;
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string TrimmedName
        {
            // Works on the already lowercased Name and removes every occurrence of
            // Common.PERCENTTAGE, so the result is both lowercase and free of that text; null
            // stays null.
            get { return this.Name?.Replace(Common.PERCENTTAGE, ""); }
            set
            {
                this.Name?.Replace(Common.PERCENTTAGE, "");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string TrimmedFullName
        {
            // Same as TrimmedName but over FullName, so it also starts from the lowercased
            // _fullName.
            get { return this.FullName?.Replace(Common.PERCENTTAGE, ""); }
            set
            {
                this.FullName?.Replace(Common.PERCENTTAGE, "");
            }
        }

        /// <summary>
        /// firstName
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "FirstName")]
        public string _firstName { get; set; }
        [System.Xml.Serialization.XmlIgnore]
        public string FirstName
        {
            // Lowercases on read like Name, while the serialized _firstName keeps the original
            // case.
            get { return this._firstName?.ToLower(); }
            set
            {
                this._firstName = value;
            }
        }
        /// <summary>
        /// 列表中顯示的名稱(Name 加上 Name 的繼承路徑)
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FullName { get { return this._fullName?.ToLower(); } set { this._fullName = value; } }

        /// <summary>
        /// A public field rather than a property, which XmlSerializer still writes and reads as the
        /// FullName element, so the XML carries the unlowered text.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "FullName")]
        public string _fullName;

        /// <summary>
        /// ListID
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ListID")]
        public string ListID { get; set; }

        /// <summary>
        /// 是否启用(QuickBooks中Boolean型) true:启用 false:未启用
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "IsActive")]
        public string IsActive { get; set; }

        /// <summary>
        /// 采购或者销售(带明细)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesOrPurchase")]
        public FieldSalesOrPurchase SalesOrPurchase { get; set; }

        /// <summary>
        /// 采购和销售(不带明细)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesAndPurchase")]
        public FieldSalesAndPurchase SalesAndPurchase { get; set; }

        /// <summary>
        /// 销售价格
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesPrice")]
        public string SalesPrice { get; set; }

        /// <summary>
        /// 采购成本
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PurchaseCost")]
        public string PurchaseCost { get; set; }
        /// <summary>
        /// 物料销售描述
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesDesc")]
        public string SalesDesc { get; set; }

        /// <summary>
        /// Unlike the name-like fields, TxnID has no lowercase wrapper, so its value is read and
        /// compared exactly as stored.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "TxnID")]
        public string TxnID { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "RefNumber")]
        public string _refNumber { get; set; }
        /// <summary>
        /// Reading returns _refNumber lowercased, and writing stores the value as given, matching
        /// the pattern of Name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string RefNumber
        {
            get { return this._refNumber?.ToLower(); }
            set
            {
                this._refNumber = value;
            }
        }

        /// <summary>
        /// 是否群组
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsGroup { get; set; }

        /// <summary>
        /// 物料类型
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string EntityType { get; set; }

        /// <summary>
        /// 价格等级参考对象
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PriceLevelRef")]
        public FieldRefEntity PriceLevelRef { get; set; }

        /// <summary>
        /// 自定义字段
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "DataExtRet")]
        public List<DataExtRet> DataExtRet { get; set; }

        /// <summary>
        /// 价格等级类型(FixedPercentage 和 PerItem)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PriceLevelType")]
        public string PriceLevelType { get; set; }

        /// <summary>
        /// 价格等级数值(如 5.0,7.0,9.0,...)
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PriceLevelFixedPercentage")]
        public string PriceLevelFixedPercentage { get; set; }

        /// <summary>
        /// 单独物料价格等级对象
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "PriceLevelPerItemRet")]
        public List<PriceLevelPerItem> PriceLevelPerItem { get; set; }

        /// <summary>
        /// 汇率
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Email")]
        public string EmailAddr { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "CompanyName")]
        public string _companyName { get; set; }

        /// <summary>
        /// Reading returns _companyName lowercased, so two company names that differ only in case
        /// read as equal through this property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string CompanyName
        {
            get { return this._companyName?.ToLower(); }
            set
            {
                this._companyName = value;
            }
        }
        /// <summary>
        /// 描述
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Desc")]
        public string Desc { get; set; }

        /// <summary>
        /// Neither this property nor its private backing field takes part in XML, because
        /// XmlSerializer only handles public members and this property is marked XmlIgnore. It is
        /// filled only by code and always reads back in lowercase.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string CustomFieldValue
        {
            get { return this._customFieldValue?.ToLower(); }
            set
            {
                this._customFieldValue = value;
            }
        }
        /// <summary>
        /// Holds the value exactly as assigned; only the CustomFieldValue getter lowercases it.
        /// </summary>
        private string _customFieldValue;


        /// <summary>
        /// 账单地址BillAddr
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "BillAddress")]
        public FieldAddr BillAddr { get; set; }

        /// <summary>
        /// 再售号
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "ResaleNumber")]
        public string _resaleNumber { get; set; }

        /// <summary>
        /// Reading returns _resaleNumber lowercased, and writing stores the value unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ResaleNumber
        {
            get { return this._resaleNumber?.ToLower(); }
            set
            {
                this._resaleNumber = value;
            }
        }
        /// <summary>
        /// 供应商对象地址
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "VendorAddress")]
        public FieldAddr VendorAddr { get; set; }

        /// <summary>
        /// 账户号码
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "AccountNumber")]
        public string _accountNumber { get; set; }

        /// <summary>
        /// Reading returns _accountNumber lowercased, and writing stores the value unchanged, so
        /// the XML keeps the original case.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string AccountNumber
        {
            get { return this._accountNumber?.ToLower(); }
            set
            {
                this._accountNumber = value;
            }
        }


        /// <summary>
        /// 供应商税号
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "VendorTaxIdent")]
        public string _vendorTaxIndent { get; set; }

        /// <summary>
        /// Wraps _vendorTaxIndent, which serializes as the VendorTaxIdent element; reading
        /// lowercases it and writing stores the value unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string VendorTaxIndent
        {
            get { return this._vendorTaxIndent?.ToLower(); }
            set
            {
                this._vendorTaxIndent = value;
            }
        }
        /// <summary>
        /// 库存位置
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }


        /// <summary>
        /// 销售代表Ref
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesRepEntityRef")]
        public FieldRefEntity SalesRepEntity { get; set; }
        /// <summary>
        /// 销售税码Ref
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCodeRef { get; set; }


        /// <summary>
        /// Excluded from XML, so it is null after deserialization until code assigns it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string NameNumber { get; set; }

        /// <summary>
        /// Reading returns _initial lowercased and writing stores the value as given. Because this
        /// property has no XmlIgnore attribute, XmlSerializer also treats it as an element named
        /// InitialStr alongside the Initial element written from _initial.
        /// </summary>
        public string InitialStr
        {
            get { return this._initial?.ToLower(); }
            set
            {
                this._initial = value;
            }
        }
        /// <summary>
        /// Serialized as the Initial element and kept in its original case; InitialStr is the
        /// lowercase view over it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "Initial")]
        public string _initial { get; set; }

        /// <summary>
        /// BaseUnit
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "BaseUnit")]
        public Unit BaseUnit { get; set; }

        /// <summary>
        /// OtherUnit
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName = "RelatedUnit")]
        public List<Unit> RelatedUnit { get; set; }


        /// <summary>
        /// Excluded from XML, so it is null after deserialization and is set only by code.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string ItemType { get; set; }
    }
}
