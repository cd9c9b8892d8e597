/*
 * Maps a deposit record to and from XML through XmlSerializer. Deposit carries the target account,
 * a memo, totals in transaction and home currency, one cash-back block and the repeated deposit
 * lines. CashBack holds the contents of that cash-back block. Amounts and rates are kept as the
 * raw element text, so callers must parse them.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The root element must be named DepositRet for this type to deserialize directly.
    /// </summary>
    [XmlRootAttribute("DepositRet")]
    public class Deposit : TxnEntity
    {
        private Dalteren.PRIVERIO.FieldRefEntity depositToAccountField;

        private string memoField;

        /// <summary>
        /// DepositTotal and DepositTotalInHomeCurrency are separate texts, and nothing here derives
        /// one from the other through ExchangeRate.
        /// </summary>
        private string depositTotalField;

        private Dalteren.PRIVERIO.FieldRefEntity currencyField;

        private string exchangeRateField;

        private string depositTotalInHomeCurrencyField;

        /// <summary>
        /// A single CashBackInfoRet element maps to one CashBack object. If the element is absent
        /// the field stays null, and a null value writes no element.
        /// </summary>
        private CashBack cashBackField;

        /// <summary>
        /// Each DepositLineRet element directly under the root becomes one entry, and entries keep
        /// their document order.
        /// </summary>
        private List<DepositLine> depositLineField;

        [XmlElement(ElementName = "DepositToAccountRef")]
        public Dalteren.PRIVERIO.FieldRefEntity DepositToAccount
        {
            get
            {
                return this.depositToAccountField;
            }
            set
            {
                this.depositToAccountField = value;
            }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get
            {
                return this.memoField;
            }
            set
            {
                this.memoField = value;
            }
        }

        [XmlElement(ElementName = "DepositTotal")]
        public string DepositTotal
        {
            get
            {
                return this.depositTotalField;
            }
            set
            {
                this.depositTotalField = value;
            }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public Dalteren.PRIVERIO.FieldRefEntity Currency
        {
            get
            {
                return this.currencyField;
            }
            set
            {
                this.currencyField = value;
            }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get
            {
                return this.exchangeRateField;
            }
            set
            {
                this.exchangeRateField = value;
            }
        }

        [XmlElement(ElementName = "DepositTotalInHomeCurrency")]
        public string DepositTotalInHomeCurrency
        {
            get
            {
                return this.depositTotalInHomeCurrencyField;
            }
            set
            {
                this.depositTotalInHomeCurrencyField = value;
            }
        }

        [XmlElement(ElementName = "CashBackInfoRet")]
        public CashBack CashBack
        {
            get
            {
                return this.cashBackField;
            }
            set
            {
                this.cashBackField = value;
            }
        }

        [XmlElement(ElementName = "DepositLineRet")]
        public List<DepositLine> DepositLines
        {
            get
            {
                return this.depositLineField;
            }
            set
            {
                this.depositLineField = value;
            }
        }
    }

    /// <summary>
    /// CashBack has no XmlRoot attribute, so it is read as the content of CashBackInfoRet inside a
    /// deposit. If serialized on its own, its root element would take the type name CashBack.
    /// </summary>
    public class CashBack
    {
        /// <summary>
        /// The line ID is stored as text and is not checked or parsed here.
        /// </summary>
        private string txnLineIDField;

        private FieldRefEntity accountField;

        private string memoField;

        /// <summary>
        /// Amount holds raw text, like the deposit totals, so converting it to a number is left to
        /// the caller.
        /// </summary>
        private string amountField;

        /// <summary>
        /// XmlElementAttribute is the same attribute written as XmlElement in Deposit, spelled out
        /// in full, so the mapping works the same way.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TxnLineID")]
        public string TxnLineID
        {
            get
            {
                return this.txnLineIDField;
            }
            set
            {
                this.txnLineIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AccountRef")]
        public FieldRefEntity Account
        {
            get
            {
                return this.accountField;
            }
            set
            {
                this.accountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Memo")]
        public string Memo
        {
            get
            {
                return this.memoField;
            }
            set
            {
                this.memoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Amount")]
        public string Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }
    }
}
