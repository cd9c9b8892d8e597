/*
 * Models a vendor credit as a purchase line plus vendor, currency and amount fields, all held as
 * strings, and reports the VendorCredit entity type.
 */
using Dalteren.PRIVERIO;
using System;
namespace Dalteren.Mapping
{
    [Serializable]
    public class VendorCreditEntity : PurchaseLineEntity, ICloneable
    {
        public string Vendor { get; set; }

        public string VendorAccountNumber { get; set; }

        public string VendorTaxId { get; set; }

        public string APAccount { get; set; }

        public string TxnDate { get; set; }

        public string CreditAmount { get; set; }

        public string Currency { get; set; }

        public string ExchangeRate { get; set; }

        public string AmountInHomeCurrency { get; set; }

        public string Memo { get; set; }

        public string OpenAmount { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        #region CLONEABLE_IMPLEMENTATION
        /// <summary>
        /// MemberwiseClone makes a shallow copy and skips the constructor, so the clone shares the
        /// original's CustomFields object. Changing custom fields through one instance shows
        /// through the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Each instance built with new starts with its own CustomFieldsEntity instead of null.
        /// </summary>
        public VendorCreditEntity()
        {
            CustomFields = new CustomFieldsEntity();
        }

        #endregion
        public override EntityType GetEntityType()
        {
            return EntityType.VendorCredit;
        }
    }
}
