/*
 * Holds one statement charge as plain string fields plus a custom-fields object, and reports
 * itself as a Charge through the PRIVERIOEntity GetEntityType override. The Serializable attribute
 * marks instances for .NET serialization.
 */
using System;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable]
    public class StatementChargeEntity : PRIVERIOEntity
    {
        #region Public Properties

        /// <summary>
        /// Every value, including dates, quantities and money, is stored as raw text, with no
        /// parsing or validation here.
        /// </summary>
        public string Customer { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string TxnDate { get; set; }
        public string Item { get; set; }
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string Amount { get; set; }
        public string BalanceRemaining { get; set; }
        public string Description { get; set; }
        public string ARAccount { get; set; }
        public string Class { get; set; }
        public string BilledDate { get; set; }
        public string DueDate { get; set; }
        public string InventorySite { get; set; }
        public string InventorySiteLocation { get; set; }
        public string UnitOfMeasure { get; set; }
        /// <summary>
        /// The constructor fills this in, so it stays non-null unless a caller sets it to null.
        /// </summary>
        public CustomFieldsEntity CustomFields { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Always returns Charge, so callers can tell this subclass apart from other PRIVERIOEntity
        /// types.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Charge;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creating CustomFields up front lets callers add to it without a null check.
        /// </summary>
        public StatementChargeEntity()
        {
            //Create the Custom Fields Object
            CustomFields = new CustomFieldsEntity();
        }

        #endregion
    }
}
