/*
 * Carries default values for items: type, income, expense, asset and cost-of-goods accounts, asset
 * quantity as text, and tax code.
 */
using System;

namespace Dalteren.PRIVERIO {
    [Serializable]
    public class ItemSettings {
        public ItemType DefaultItemType { get; set; }
        public string DefaultIncomeAccount { get; set; }
        public string DefaultExpenseAccount { get; set; }
        public string DefaultAssetAccount { get; set; }
        public string DefaultCOGSAccount { get; set; }
        public string DefaultAssetQuantity { get; set; }
        public string DefaultTaxCode { get; set; }
    }
}
