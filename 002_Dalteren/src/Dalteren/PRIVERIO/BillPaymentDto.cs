/*
 * Models a bill payment for XmlSerializer: each private field backs one public property, and the
 * XmlElement attribute on that property sets the element name that is read or written.
 * BillPaymentCheck and BillPaymentCreditCard add nothing but their XmlRoot names, so both payment
 * kinds share every field and differ in XML only by root element. The Equals overload matches a
 * payment to a payee name and a date string through IsOnDay, which is inherited from TxnEntity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// 账单付款 可以选择银行转账、现金或支票来支付部分或全部未付账单
    /// </summary>
    public class BillPayment : TxnEntity
    {
        private FieldRefEntity payee;
        /// <summary>
        /// PaymentMethod is marked XmlIgnore, so the serializer neither writes nor fills this
        /// field. It stays null after deserialization unless code sets it. In XML, the choice
        /// between check and credit card shows only in the root element of the subclass used.
        /// </summary>
        private string paymentMethod;
        private FieldRefEntity apAccount;
        private FieldRefEntity bankAccount;
        private FieldRefEntity creditCardAccount;

        private FieldRefEntity currency;

        /// <summary>
        /// The rate and both amounts are kept as raw strings, so the serializer copies the element
        /// text as is, with no numeric parsing or culture formatting. Any arithmetic must parse
        /// them first.
        /// </summary>
        private string exchangeRate;
        private string amountInHomeCurrency;
        private string memo;

        /// <summary>
        /// This field is serialized under the element name Amount, not TotalAmount, so renaming the
        /// property leaves the XML unchanged.
        /// </summary>
        private string totalAmount;

        private FieldAddr address;

        /// <summary>
        /// Because the list carries XmlElement rather than XmlArray, each applied transaction is a
        /// repeated AppliedToTxnRet sibling with no wrapping element.
        /// </summary>
        private List<FieldAppliedToTxn> appliedToTxns;

        private string isToBePrinted;

        /// <summary>
        /// 供应商
        /// </summary>
        [XmlElement(ElementName = "PayeeEntityRef")]
        public FieldRefEntity Payee
        {
            get => payee;
            set => payee = value;
        }

        /// <summary>
        /// 付款方式 Check(支票)或 CreditCard(信用卡) 两者必选其一
        /// </summary>
        [XmlIgnore]
        public string PaymentMethod
        {
            get => paymentMethod;
            set => paymentMethod = value;
        }

        /// <summary>
        /// 应付账款账户
        /// </summary>
        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount
        {
            get => apAccount;
            set => apAccount = value;
        }

        /// <summary>
        /// 银行账户
        /// </summary>
        [XmlElement(ElementName = "BankAccountRef")]
        public FieldRefEntity BankAccount
        {
            get => bankAccount;
            set => bankAccount = value;
        }

        /// <summary>
        /// 信用卡账户
        /// </summary>
        [XmlElement(ElementName = "CreditCardAccountRef")]
        public FieldRefEntity CreditCardAccount
        {
            get => creditCardAccount;
            set => creditCardAccount = value;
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
        /// 支付金额
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string TotalAmount
        {
            get => totalAmount;
            set => totalAmount = value;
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
        /// 应用到账单支付的交易
        /// </summary>
        [XmlElement(ElementName = "AppliedToTxnRet")]
        public List<FieldAppliedToTxn> AppliedToTxns
        {
            get => appliedToTxns;
            set => appliedToTxns = value;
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
        /// This is an overload taking three strings, not an override of object.Equals, so
        /// collections, Contains and == on BillPayment still compare references. The result is true
        /// only when the date parses, IsOnDay accepts it and the payee full name matches. The
        /// &amp;&amp; operator stops at the first failure, so Payee is read only after the date
        /// checks pass, and it must be non-null then.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            // With DateTimeStyles.None the text must fit dateFormat exactly, with no leading or
            // trailing whitespace, or the method returns false. The name comparison is
            // case-sensitive, so ABC and abc do not match.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, DateTimeStyles.None, out DateTime date) &&
                IsOnDay(date) && Payee.FullName == payee) return true;
            return false;
        }
    }

    /// <summary>
    /// 支票付款
    /// </summary>
    [XmlRoot("BillPaymentCheckRet")]
    public class BillPaymentCheck : BillPayment
    {
    }

    /// <summary>
    /// 信用卡付款
    /// </summary>
    [XmlRoot("BillPaymentCreditCardRet")]
    public class BillPaymentCreditCard : BillPayment
    {
    }
}
