/*
 * Holds one invoice record that the XmlSerializer reads from and writes to an InvoiceRet element,
 * with each property bound to one child element by its XmlElement name. Almost every member is a
 * plain get/set pair over a private field, so the object only carries data and does no checking or
 * conversion of its own. References to other records are FieldRefEntity values and addresses are
 * FieldAddr values. Amounts, dates and flags are kept as the raw element text. Line items, line
 * groups and linked transactions arrive as lists of repeated elements, and the one piece of logic
 * is an Equals overload that matches the invoice against a customer name and a date string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// 发票单
    /// </summary>
    [XmlRoot(ElementName = "InvoiceRet")]
    public class Invoice : TxnEntity
    {

        #region 属性

        /// <summary>
        /// Customer reference whose FullName is read by Equals, so a match test throws if this is
        /// null by the time the date comparison has passed.
        /// </summary>
        private FieldRefEntity customer;

        /// <summary>
        /// 客户
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        /// <summary>
        /// Backing field for Class; the @ prefix lets the keyword class serve as an identifier.
        /// </summary>
        private FieldRefEntity @class;

        /// <summary>
        /// 类型
        /// </summary>
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get { return @class; }
            set { @class = value; }
        }

        private FieldRefEntity currency;

        /// <summary>
        /// 货币类型
        /// </summary>
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        private FieldRefEntity arAccount;

        /// <summary>
        /// 资产账户
        /// </summary>
        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount
        {
            get { return arAccount; }
            set { arAccount = value; }
        }

        private FieldRefEntity template;

        /// <summary>
        /// 模板
        /// </summary>
        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template
        {
            get { return template; }
            set { template = value; }
        }

        /// <summary>
        /// BillAddr and ShipAddr are separate objects bound to BillAddress and ShipAddress, and
        /// neither is filled from the other when one is missing.
        /// </summary>
        private FieldAddr billAddr;

        /// <summary>
        /// 账单地址
        /// </summary>
        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr
        {
            get { return billAddr; }
            set { billAddr = value; }
        }

        private FieldAddr shipAddr;

        /// <summary>
        /// 送货地址
        /// </summary>
        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr
        {
            get { return shipAddr; }
            set { shipAddr = value; }
        }

        /// <summary>
        /// Flags such as IsPending are stored as string rather than bool, so the serializer never
        /// rejects or normalises their text and callers must interpret the value themselves.
        /// </summary>
        private string isPending;

        /// <summary>
        /// 是否挂账
        /// </summary>
        [XmlElement(ElementName = "IsPending")]
        public string IsPending
        {
            get { return isPending; }
            set { isPending = value; }
        }

        private string isFinanceCharge;

        /// <summary>
        /// 是否欠费付款
        /// </summary>
        [XmlElement(ElementName = "IsFinanceCharge")]
        public string IsFinanceCharge
        {
            get { return isFinanceCharge; }
            set { isFinanceCharge = value; }
        }

        private string pONumber;

        /// <summary>
        /// 客户的采购单号
        /// </summary>
        [XmlElement(ElementName = "PONumber")]
        public string PONumber
        {
            get { return pONumber; }
            set { pONumber = value; }
        }

        private FieldRefEntity terms;

        /// <summary>
        /// 付款条件
        /// </summary>
        [XmlElement(ElementName = "TermsRef")]
        public FieldRefEntity Terms
        {
            get { return terms; }
            set { terms = value; }
        }

        /// <summary>
        /// DueDate, like ShipDate, keeps the element text exactly as received; no date parsing
        /// happens for these fields, unlike the transaction date handled in Equals.
        /// </summary>
        private string dueDate;

        /// <summary>
        /// 到期日
        /// </summary>
        [XmlElement(ElementName = "DueDate")]
        public string DueDate
        {
            get { return dueDate; }
            set { dueDate = value; }
        }

        private FieldRefEntity salesRep;

        /// <summary>
        /// 销售员
        /// </summary>
        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep
        {
            get { return salesRep; }
            set { salesRep = value; }
        }

        private string fOB;

        /// <summary>
        /// 离岸价
        /// </summary>
        [XmlElement(ElementName = "FOB")]
        public string FOB
        {
            get { return fOB; }
            set { fOB = value; }
        }

        private string other;

        /// <summary>
        /// 其它条款  
        /// </summary>
        [XmlElement(ElementName = "Other")]
        public string Other
        {
            get { return other; }
            set { other = value; }
        }

        /// <summary>
        /// AppliedAmount and BalanceRemaining hold amounts as text, so any sum or comparison needs
        /// the caller to convert them and to choose a culture for the decimal separator.
        /// </summary>
        private string appliedAmount;
        /// <summary>
        /// 已冲抵金额
        /// </summary>
        [XmlElement(ElementName = "AppliedAmount")]
        public string AppliedAmount
        {
            get { return appliedAmount; }
            set { appliedAmount = value; }
        }

        /// <summary>
        /// Backing field for BalanceRemaining; the XML element name comes from the attribute on the
        /// property, not from this field's name.
        /// </summary>
        private string bakanceRemaining;

        /// <summary>
        /// 剩余金额
        /// </summary>
        [XmlElement(ElementName = "BalanceRemaining")]
        public string BalanceRemaining
        {
            get { return bakanceRemaining; }
            set { bakanceRemaining = value; }
        }

        private string shipDate;

        /// <summary>
        /// 交货日期
        /// </summary>
        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate
        {
            get { return shipDate; }
            set { shipDate = value; }
        }

        private FieldRefEntity shipMethod;

        /// <summary>
        /// 交货方式
        /// </summary>
        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod
        {
            get { return shipMethod; }
            set { shipMethod = value; }
        }

        /// <summary>
        /// The property below is declared new, so it hides an inherited member of the same name:
        /// code that holds the object as a TxnEntity reaches the base member, while code that holds
        /// an Invoice reaches this field.
        /// </summary>
        private FieldRefEntity itemSalesTax;

        /// <summary>
        /// 税项
        /// </summary>
        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public new FieldRefEntity ItemSalesTax
        {
            get { return itemSalesTax; }
            set { itemSalesTax = value; }
        }

        private string memo;
        /// <summary>
        /// 备注  
        /// </summary>
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        private FieldRefEntity customerMsg;

        /// <summary>
        /// 客户消息  
        /// </summary>
        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg
        {
            get { return customerMsg; }
            set { customerMsg = value; }
        }

        private string isToBePrinted;
        /// <summary>
        /// 是否被打印  
        /// </summary>
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get { return isToBePrinted; }
            set { isToBePrinted = value; }
        }

        private string isToBeEmailed;
        /// <summary>
        /// 是否被Email  
        /// </summary>
        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed
        {
            get { return isToBeEmailed; }
            set { isToBeEmailed = value; }
        }

        private string linkToTxnID;

        /// <summary>
        /// 外部单据ID
        /// </summary>
        [XmlElement(ElementName = "LinkToTxnID")]
        public string LinkToTxnID
        {
            get { return linkToTxnID; }
            set { linkToTxnID = value; }
        }

        private FieldRefEntity customerSalesTaxCode;
        /// <summary>
        /// 客户默认销售税代码  
        /// </summary>
        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode
        {
            get { return customerSalesTaxCode; }
            set { customerSalesTaxCode = value; }
        }

        private string exchangeRate;

        /// <summary>
        /// 汇率
        /// </summary>
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }

        /// <summary>
        /// SubTotal is bound to Subtotal and TotalTax to SalesTaxTotal, so the C# names differ from
        /// the XML names, and a search for the XML name must look at the attribute text.
        /// </summary>
        private string subTotal;

        /// <summary>
        /// 总价（源货币）
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public string SubTotal
        {
            get { return subTotal; }
            set { subTotal = value; }
        }


        private string totalTax;
        /// <summary>
        /// 销售税总额 
        /// </summary>
        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax
        {
            get { return totalTax; }
            set { totalTax = value; }
        }

        /// <summary>
        /// The percentage is kept as text, so no range or format check is applied to it here.
        /// </summary>
        private string taxPersentage;
        /// <summary>
        /// 销售税百分比 
        /// </summary>
        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPersentage
        {
            get { return taxPersentage; }
            set { taxPersentage = value; }
        }

        /// <summary>
        /// ExternalID maps to the ExternalGUID element, and its text is not validated as a GUID.
        /// </summary>
        private string externalID;
        /// <summary>
        /// 外部ID
        /// </summary>
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalID
        {
            get { return externalID; }
            set { externalID = value; }
        }

        /// <summary>
        /// Because XmlElement is placed on a list, each LinkedTxn child appears directly under
        /// InvoiceRet as a repeated element, with no wrapper element around the group.
        /// </summary>
        private List<LinkedTxn> linkedTxns;
        /// <summary>
        /// QB Transactions
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get { return linkedTxns; }
            set { linkedTxns = value; }
        }

        /// <summary>
        /// SalesLines receives every InvoiceLineRet element and SalesGroupLines every
        /// InvoiceLineGroupRet element, so plain lines and grouped lines end up in two separate
        /// lists and the interleaving between them in the XML is not kept.
        /// </summary>
        private List<SalesLine> salesLines;
        /// <summary>
        /// 货物明细
        /// </summary>
        [XmlElement(ElementName = "InvoiceLineRet")]
        public List<SalesLine> SalesLines
        {
            get { return salesLines; }
            set { salesLines = value; }
        }


        private List<SalesGroupLine> salesGroupLines;
        /// <summary>
        /// 货物集合
        /// </summary>
        [XmlElement(ElementName = "InvoiceLineGroupRet")]
        public List<SalesGroupLine> SalesGroupLines
        {
            get { return salesGroupLines; }
            set { salesGroupLines = value; }
        }

        /// <summary>
        /// Stored as the element text like the other flags; the property and element share the name
        /// IsTaxIncluded.
        /// </summary>
        private string isTaxIncluded;

        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get { return isTaxIncluded; }
            set { isTaxIncluded = value; }
        }
        #endregion

        /// <summary>
        /// This is an overload taking three strings, not an override of object.Equals, so
        /// collections, dictionaries and calls through object never reach it. The three checks run
        /// left to right and stop at the first failure. For example, a txnStrDate of "5/3" checked
        /// against the format "yyyy-MM-dd" fails to parse, so the result is false without IsOnDay
        /// or the customer being read.
        /// </summary>
        public bool Equals(String customer, String txnStrDate, String dateFormat)
        {
            DateTime txnDate;
            // The parse runs first, so on a failed parse (null, empty or wrong format) the other
            // checks are skipped and the result is false. The null provider means the current
            // culture's format info. TxnDate is read with the invariant culture and only the date
            // parts are compared. Customer must not be null once the date matches, or this throws.
            // FullName is compared with ==, which is ordinal and case-sensitive, so "Acme" does
            // not match "acme".
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out txnDate) && IsOnDay(txnDate) && this.Customer.FullName == customer)
                return true;
            // Reached when the parse fails, the day differs or the customer name differs.
            return false;
        }
    }
}
