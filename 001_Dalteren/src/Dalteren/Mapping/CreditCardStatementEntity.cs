/*
 * Holds one credit card transaction as plain text fields on a PurchaseLineEntity and reports its
 * kind through a fixed EntityType value. Every property is an unvalidated auto-property, so
 * parsing dates, amounts or rates falls to whoever reads them.
 */
using log4net;
using Dalteren.PRIVERIO;
using System;
using System.Xml.Serialization;

namespace Dalteren.Mapping
{
    /// <summary>
    /// 用于描述用信用卡消费的实体。
    /// </summary>
    [Serializable]
    public class CreditCardStatementEntity : PurchaseLineEntity
    {
        #region Properties

        /// <summary>
        /// 获取或设置信用卡交易的日期。
        /// </summary>
        public string TxnDate
        {
            // Kept as a string, so no date format is enforced; it stays null until assigned.
            get;
            set;
        }

        /// <summary>
        /// 获取或设置付出款项的信用卡名称。
        /// </summary>
        public string CardAccount
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置收到款项的供应商。
        /// </summary>
        public string Payee
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易金额。
        /// </summary>
        public string Amount
        {
            // Amount, rate, debit and credit are strings too, so a value such as "12.50" is kept
            // exactly as given and never checked against the others.
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易的币种。
        /// </summary>
        public string Currency
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易的汇率。
        /// </summary>
        public string ExchangeRate
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易的借方金额。
        /// </summary>
        public string Debit
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易的贷方金额。
        /// </summary>
        public string Credit
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置交易的备注。
        /// </summary>
        public string Memo
        {
            get;
            set;
        }
        #endregion

        #region CommonEntityMember
        /// <summary>
        /// 获取当前分录的业务类型。
        /// </summary>
        public override EntityType GetEntityType()
        {
            // The result is the same for every instance whatever its fields hold, so callers can
            // tell this entry's kind without inspecting them.
            return EntityType.CreditCardStatement;
        }
        #endregion

    }
}
