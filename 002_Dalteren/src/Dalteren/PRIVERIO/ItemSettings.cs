/*
 * Holds per-item defaults as a serializable settings bag: seven private fields, each read and
 * written unchanged through a matching property, with no validation. An ImportSetting keeps one of
 * these by reference, so an instance shared with a clone changes for both. Unset, DefaultItemType
 * is the ItemType member with value zero and every string is null; DefaultAssetQuantity is kept as
 * text and never parsed here.
 */
using System;

namespace Dalteren.PRIVERIO
{
    [Serializable]
    public class ItemSettings
    {
        private ItemType defaultItemType;

        private string defaultIncomeAccount;

        private string defaultExpenseAccount;

        private string defaultAssetAccount;

        private string defaultCOGSAccount;

        private string defaultAssetQuantity;

        private string defaultTaxCode;

        public ItemType DefaultItemType
        {
            get { return defaultItemType; }
            set { defaultItemType = value; }
        }

        public string DefaultIncomeAccount
        {
            get { return defaultIncomeAccount; }
            set { defaultIncomeAccount = value; }
        }

        public string DefaultExpenseAccount
        {
            get { return defaultExpenseAccount; }
            set { defaultExpenseAccount = value; }
        }

        public string DefaultAssetAccount
        {
            get { return defaultAssetAccount; }
            set { defaultAssetAccount = value; }
        }

        public string DefaultCOGSAccount
        {
            get { return defaultCOGSAccount; }
            set { defaultCOGSAccount = value; }
        }

        public string DefaultAssetQuantity
        {
            get { return defaultAssetQuantity; }
            set { defaultAssetQuantity = value; }
        }

        public string DefaultTaxCode
        {
            get { return defaultTaxCode; }
            set { defaultTaxCode = value; }
        }
    }
}
