/*
 * Models a credit card charge for XmlSerializer under the root element CreditCardChargeRet, with
 * one private field behind each property and the XmlElement name on the property deciding the XML
 * element. Its shape matches Check except that it has no addresses, linked transactions or print
 * flag. Its Equals overload applies the same payee-and-date match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// 信用卡消费
    /// </summary>
    [XmlRoot("CreditCardChargeRet")]
    public class CreditCardCharge : TxnEntity
    {
        /// <summary>
        /// This field is read from AccountRef, the element name Check also uses, so both types bind
        /// the same XML shape for their account.
        /// </summary>
        private FieldRefEntity account;

        private FieldRefEntity payee;

        /// <summary>
        /// The amount is element text kept as a string. No numeric check happens on
        /// deserialization, so malformed text is stored rather than rejected.
        /// </summary>
        private string amount;

        private FieldRefEntity currency;

        private string exchangeRate;
        private string amountInHomeCurrency;
        private string memo;
        /// <summary>
        /// Each ExpenseLineRet, ItemLineRet and ItemGroupLineRet element adds one entry to its list
        /// in document order, because these lists carry XmlElement with no wrapper element.
        /// </summary>
        private List<FieldExpenseAccountLine> expenseAccountLines;

        private List<FieldExpenseItemLine> expenseItemLines;

        private List<SalesGroupLine> expenseItemGroupLines;

        /// <summary>
        /// IsTaxIncluded is a string, so no bool conversion takes place and unexpected text is kept
        /// rather than rejected. The tax code reference is stored as read from SalesTaxCodeRef.
        /// </summary>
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
        /// This overloads rather than overrides object.Equals, so only direct calls with three
        /// strings use this match. For example, with dateFormat yyyyMMdd an eight-digit input
        /// parses, but the same digits with separators fail. The method then returns false before
        /// IsOnDay or Payee are evaluated.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            // The current culture applies because the provider is null. Bad input returns false.
            // TxnDate must fall on the parsed day; a time of day is ignored. Payee must be set when
            // the dates match.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out DateTime date) &&
                IsOnDay(date) && Payee.FullName == payee) return true;
            return false;
        }
    }
}
