using System;
using System.Windows;

using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Holds one ledger account as read for import. Every field, including status, balances and
    /// dates, is kept as a string, so no parsing or range check happens here and any value, empty
    /// or null, passes through unchanged until a later step converts it. Marked serializable so
    /// instances can be copied or persisted as a whole.
    /// </summary>
    [Serializable]
    public class AccountEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Name of the account
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Full name of the account
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Account Active status
        /// </summary>
        public string IsActive { get; set; }

        /// <summary>
        /// Parent account name
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        /// Account sublevel
        /// </summary>
        public string Sublevel { get; set; }

        /// <summary>
        /// Account Type
        /// </summary>
        public string AccountType { get; set; }

        /// <summary>
        /// Special Account type
        /// </summary>
        public string SpecialAccountType { get; set; }

        /// <summary>
        /// Account Number
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Bank Number
        /// </summary>
        public string BankNumber { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Open Balance
        /// </summary>
        public string OpenBalance { get; set; }

        /// <summary>
        /// Open Balance date
        /// </summary>
        public string OpenBalanceDate { get; set; }

        /// <summary>
        /// Balance
        /// </summary>
        public string Balance { get; set; }

        /// <summary>
        /// Total Balance
        /// </summary>
        public string TotalBalance { get; set; }

        /// <summary>
        /// Currency
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Tax Line
        /// </summary>
        public string TaxLine { get; set; }

        /// <summary>
        /// Sales Tax Code
        /// </summary>
        public string SalesTaxCode { get; set; }

        /// <summary>
        /// Get the entity type
        /// </summary>
        public override EntityType GetEntityType()
        {
            // Tells shared code derived from the base entity which kind of record this is, so
            // account rows are routed to account handling rather than any other type.
            return EntityType.Account;
        }
    }
}
