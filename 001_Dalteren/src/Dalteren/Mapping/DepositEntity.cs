/*
 * Represents one deposit transaction as a flat row of string-valued fields plus a custom-fields
 * object. It identifies itself as a deposit through the base class's GetEntityType override. Clone
 * produces a shallow copy, so the copy shares the original's CustomFields instance.
 */
using System;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Serializable covers every field, so CustomFieldsEntity and PRIVERIOEntity must also be
    /// serializable for binary serialization of this row to succeed.
    /// </summary>
    [Serializable]
    public class DepositEntity : PRIVERIOEntity, ICloneable
    {
        public DepositEntity()
        {
            // Gives each new row an empty custom-fields object, so CustomFields is non-null unless
            // a caller later assigns null.
            this.CustomFields = new CustomFieldsEntity();
        }

        /// <summary>
        /// Dates, amounts, rates and totals are all kept as strings with no parsing or validation
        /// here, so they hold whatever text the caller assigns.
        /// </summary>
        private string _depositToAccount;
        private string _txnDate;
        private string _memo;
        private string _depositTotal;
        private string _amount;
        private string _currency;
        private string _exchangeRate;
        private string _depositTotalInHomeCurrency;
        private string _paymentTxnID;
        private string _depositFromAccount;
        private string _receivedFrom;
        private string _lineMemo;
        private string _txnClass;
        private string _checkNumber;
        private string _cashBackAccount;
        private string _cashBackAmount;
        private string _cashBackMemo;
        private string _paymentMethod;
        /// <summary>
        /// Unlike the string fields, this is a mutable reference type, which matters when rows are
        /// cloned.
        /// </summary>
        private CustomFieldsEntity _customFields;

        public string DepositToAccount { get => _depositToAccount; set => _depositToAccount = value; }
        public string TxnDate { get => _txnDate; set => _txnDate = value; }
        public string Memo { get => _memo; set => _memo = value; }
        public string DepositTotal { get => _depositTotal; set => _depositTotal = value; }
        public string Amount { get => _amount; set => _amount = value; }
        public string Currency { get => _currency; set => _currency = value; }
        public string ExchangeRate { get => _exchangeRate; set => _exchangeRate = value; }
        public string DepositTotalInHomeCurrency { get => _depositTotalInHomeCurrency; set => _depositTotalInHomeCurrency = value; }
        public string PaymentTxnID { get => _paymentTxnID; set => _paymentTxnID = value; }
        public string DepositFromAccount { get => _depositFromAccount; set => _depositFromAccount = value; }
        public string ReceivedFrom { get => _receivedFrom; set => _receivedFrom = value; }
        public string LineMemo { get => _lineMemo; set => _lineMemo = value; }
        public string TxnClass { get => _txnClass; set => _txnClass = value; }
        public string CheckNumber { get => _checkNumber; set => _checkNumber = value; }
        public string CashBackAccount { get => _cashBackAccount; set => _cashBackAccount = value; }
        public string CashBackAmount { get => _cashBackAmount; set => _cashBackAmount = value; }
        public string CashBackMemo { get => _cashBackMemo; set => _cashBackMemo = value; }
        public string PaymentMethod { get => _paymentMethod; set => _paymentMethod = value; }
        public CustomFieldsEntity CustomFields { get => _customFields; set => _customFields = value; }

        /// <summary>
        /// MemberwiseClone copies field references. The shared strings are immutable, but the clone
        /// and original point at the same CustomFieldsEntity, so editing its contents through one
        /// shows up in the other until one side assigns a new instance.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Returns a fixed tag so code holding a PRIVERIOEntity can tell this row is a deposit.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Deposit;
        }
    }
}
