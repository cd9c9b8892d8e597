/*
 * Maps a deposit record to and from XML through XmlSerializer. Deposit binds the DepositRet root,
 * the account, currency and total fields, an optional cash-back entry and repeated deposit lines;
 * members not declared here are inherited from TxnEntity. CashBack is the nested cash-back record.
 * Amounts and rates stay raw strings with no parsing.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRootAttribute(ElementName = "DepositRet")]
    public class Deposit : TxnEntity
    {
        #region Structure
        FieldRefEntity depositToAccount;
        string memo;
        string depositTotal;
        FieldRefEntity currency;
        string exchangeRate;

        string depositTotalInHomeCurrency;

        CashBack cashBackInfo;
        List<DepositLine> depositLines;
        #endregion

        #region Properties
        [XmlElement(ElementName = "DepositToAccountRef")]
        public FieldRefEntity DepositToAccount
        {
            get { return depositToAccount; }
            set { depositToAccount = value; }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        [XmlElement(ElementName = "DepositTotal")]
        public string DepositTotal
        {
            get { return depositTotal; }
            set { depositTotal = value; }
        }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }

        [XmlElement(ElementName = "DepositTotalInHomeCurrency")]
        public string DepositTotalInHomeCurrency
        {
            get { return depositTotalInHomeCurrency; }
            set { depositTotalInHomeCurrency = value; }
        }

        /// <summary>
        /// The property shares its name with its type CashBack, which C# allows; the XML element is
        /// CashBackInfoRet, and a null value means the element is left out when writing.
        /// </summary>
        [XmlElement(ElementName = "CashBackInfoRet")]
        public CashBack CashBack
        {
            get { return cashBackInfo; }
            set { cashBackInfo = value; }
        }

        /// <summary>
        /// Each deposit line is a separate DepositLineRet element directly under DepositRet, with
        /// no wrapping list element.
        /// </summary>
        [XmlElement(ElementName = "DepositLineRet")]
        public List<DepositLine> DepositLines
        {
            get { return depositLines; }
            set { depositLines = value; }
        }
        #endregion
    }

    /// <summary>
    /// XmlSerializer builds this through the implicit public parameterless constructor, then fills
    /// each property from its child element inside CashBackInfoRet.
    /// </summary>
    public class CashBack
    {
        #region Structure
        string txnLineID;
        FieldRefEntity account;
        string memo;
        string amount;
        #endregion

        #region Properties
        [XmlElement(ElementName = "TxnLineID")]
        public string TxnLineID
        {
            get { return txnLineID; }
            set { txnLineID = value; }
        }

        [XmlElement(ElementName = "AccountRef")]
        public FieldRefEntity Account
        {
            get { return account; }
            set { account = value; }
        }

        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        /// <summary>
        /// Amount keeps the XML text as given, so numeric format and culture handling are up to the
        /// caller.
        /// </summary>
        [XmlElement(ElementName = "Amount")]
        public string Amount
        {
            get { return amount; }
            set { amount = value; }
        }
        #endregion
    }
}
