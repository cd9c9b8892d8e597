/*
 * Models a check for XmlSerializer under the root element CheckRet, with each private field
 * backing one property whose XmlElement attribute fixes its element name. Besides the header
 * values, it carries two addresses, linked transactions and three kinds of expense lines, and each
 * list is read as repeated sibling elements. Equals links a check to a payee name and a date
 * string via IsOnDay from TxnEntity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// 支票
    /// </summary>
    [XmlRoot("CheckRet")]
    public class Check : TxnEntity
    {
        /// <summary>
        /// Unlike BillPayment, which keeps three separate account references, a check names a
        /// single paying account under AccountRef.
        /// </summary>
        private FieldRefEntity account;

        private FieldRefEntity payee;

        /// <summary>
        /// Amount stays a string, so whatever text the Amount element holds is kept verbatim.
        /// Compare or total it only after parsing.
        /// </summary>
        private string amount;

        private FieldRefEntity currency;

        private string exchangeRate;
        private string amountInHomeCurrency;
        private string memo;

        private FieldAddr address;

        /// <summary>
        /// Address and AddressBlock share the FieldAddr type but map to separate elements, so each
        /// is filled only from its own element and the two may differ or one may be null.
        /// </summary>
        private FieldAddr addressBlock;

        /// <summary>
        /// Every property here has XmlElement and none is XmlIgnore, so all of these lists are both
        /// read and written. Each LinkedTxn element becomes one list entry, in document order, with
        /// no wrapping element around them.
        /// </summary>
        private List<LinkedTxn> linkedTxns;
        private List<FieldExpenseAccountLine> expenseAccountLines;

        private List<FieldExpenseItemLine> expenseItemLines;

        /// <summary>
        /// Item group lines reuse the SalesGroupLine type under the ItemGroupLineRet element, so
        /// any change to SalesGroupLine also changes what is read and written here.
        /// </summary>
        private List<SalesGroupLine> expenseItemGroupLines;

        /// <summary>
        /// IsToBePrinted and IsTaxIncluded are strings, so the element text is kept as given rather
        /// than parsed as a bool. A test against a literal must match that text exactly, case
        /// included.
        /// </summary>
        private string isToBePrinted;

        private FieldRefEntity salesTaxCode;
        private string isTaxIncluded;

        /// <summary>
        /// 付款账户
        /// </summary>
        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account
        {
            get => account;
            set => account = value;
        }

        /// <summary>
        /// 收款单位
        /// </summary>
        [XmlElement(ElementName = "PayeeEntityRef")]
        public FieldRefEntity Payee
        {
            get => payee;
            set => payee = value;
        }

        /// <summary>
        /// 金额
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount
        {
            get => amount;
            set => amount = value;
        }

        /// <summary>
        /// 外汇币种
        /// </summary>
        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get => currency;
            set => currency = value;
        }

        /// <summary>
        /// 外汇汇率
        /// </summary>
        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get => exchangeRate;
            set => exchangeRate = value;
        }

        /// <summary>
        /// 本位币金额
        /// </summary>
        [XmlElement(ElementName = "AmountInHomeCurrency")]
        public string AmountInHomeCurrency
        {
            get => amountInHomeCurrency;
            set => amountInHomeCurrency = value;
        }

        /// <summary>
        /// 备忘录
        /// </summary>
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get => memo;
            set => memo = value;
        }

        /// <summary>
        /// 地址
        /// </summary>
        [XmlElement(ElementName = "Address")]
        public FieldAddr Address
        {
            get => address;
            set => address = value;
        }

        /// <summary>
        /// 收款单位的地址和邮箱
        /// </summary>
        [XmlElement(ElementName = "AddressBlock")]
        public FieldAddr AddressBlock
        {
            get => addressBlock;
            set => addressBlock = value;
        }

        /// <summary>
        /// 链接到此支票付款的交易 LinkedTxn
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns
        {
            get => linkedTxns;
            set => linkedTxns = value;
        }

        /// <summary>
        /// 费用账户
        /// </summary>
        [XmlElement(ElementName = "ExpenseLineRet")]
        public List<FieldExpenseAccountLine> ExpenseAccountLines
        {
            get => expenseAccountLines;
            set => expenseAccountLines = value;
        }

        /// <summary>
        /// 支出项目
        /// </summary>
        [XmlElement(ElementName = "ItemLineRet")]
        public List<FieldExpenseItemLine> ExpenseItemLines
        {
            get => expenseItemLines;
            set => expenseItemLines = value;
        }

        /// <summary>
        /// 商品组
        /// </summary>
        [XmlElement(ElementName = "ItemGroupLineRet")]
        public List<SalesGroupLine> ExpenseItemGroupLines
        {
            get => expenseItemGroupLines;
            set => expenseItemGroupLines = value;
        }

        /// <summary>
        /// 是否应当打印支票
        /// </summary>
        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted
        {
            get => isToBePrinted;
            set => isToBePrinted = value;
        }

        /// <summary>
        /// 销售税代码
        /// </summary>
        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get => salesTaxCode;
            set => salesTaxCode = value;
        }

        /// <summary>
        /// 是否含税
        /// </summary>
        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded
        {
            get => isTaxIncluded;
            set => isTaxIncluded = value;
        }

        /// <summary>
        /// Same matching rule as the bill payment: parse the date, then compare it with the day of
        /// TxnDate and the payee full name ordinally.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            // Operands are checked left to right, and && stops at the first false. A parse failure
            // returns false without touching Payee. A parsed day that IsOnDay accepts leads to a
            // read of Payee.FullName, so a null Payee throws there. A null payee argument matches
            // only a null FullName.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out DateTime date) &&
                IsOnDay(date) && Payee.FullName == payee) return true;
            return false;
        }
    }
}
