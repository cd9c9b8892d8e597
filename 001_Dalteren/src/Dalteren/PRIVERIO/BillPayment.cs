/*
 * Maps a bill payment record read from XML onto properties, keeping amounts, rates and flags as
 * raw text, and offers a test that matches a record by payee name and transaction day. It sets no
 * XML root element name of its own; the check and credit-card subclasses supply one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class BillPayment : TxnEntity
    {
        [XmlElement(ElementName = "PayeeEntityRef")]
        public FieldRefEntity Payee { get; set; }

        /// <summary>
        /// XmlSerializer skips this property, so it is never read from or written to the XML and
        /// holds only what code assigns.
        /// </summary>
        [XmlIgnore]
        public string PaymentMethod { get; set; }

        [XmlElement(ElementName = "APAccountRef")]
        public FieldRefEntity APAccount { get; set; }

        [XmlElement(ElementName = "BankAccountRef")]
        public FieldRefEntity BankAccount { get; set; }

        [XmlElement(ElementName = "CreditCardAccountRef")]
        public FieldRefEntity CreditCardAccount { get; set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { get; set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { get; set; }

        [XmlElement(ElementName = "AmountInHomeCurrency")]
        public string AmountInHomeCurrency { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "Amount")]
        public string TotalAmount { get; set; }

        [XmlElement(ElementName = "Address")]
        public FieldAddr Address { get; set; }

        /// <summary>
        /// With no wrapper element, each repeated AppliedToTxnRet child becomes one entry in this
        /// list.
        /// </summary>
        [XmlElement(ElementName = "AppliedToTxnRet")]
        public List<FieldAppliedToTxn> AppliedToTxns { get; set; }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { get; set; }



        /// <summary>
        /// This is an overload, not an override of object.Equals. It parses the date text with the
        /// caller's exact format and the current culture, since the provider is null, then requires
        /// IsOnDay and an exact payee name match.
        /// </summary>
        public bool Equals(string payee, string txnStrDate, string dateFormat)
        {
            DateTime txnDate;
            bool isValid = DateTime.TryParseExact(
              txnStrDate,
              dateFormat,
              null,
              DateTimeStyles.None,
              out txnDate);
            // Because of short-circuit order, Payee is read only after both date checks pass, so
            // Payee must be set on any record whose day matches.
            if (isValid && IsOnDay(txnDate) &&
                 Payee.FullName == payee)
                return true;
            return false;
        }
    }
}
