/*
 * Carries item and inventory preference values as a plain data holder: every property wraps one
 * private field, and its setter stores the value with no validation or side effects. Flags start
 * false and the text values start null until a caller fills them. No property depends on another,
 * so they can be assigned in any order.
 */
namespace Dalteren.PRIVERIO
{
    public class ItemsAndInventoryPreferences
    {
        bool EnhancedInventoryReceivingEnabledField;
        public bool EnhancedInventoryReceivingEnabled
        {
            get
            {
                return  EnhancedInventoryReceivingEnabledField;
            }
            set
            {
                this.EnhancedInventoryReceivingEnabledField = value;
            }
        }

        /// <summary>
        /// Kept as text rather than a bool, so any string, including null or empty, is accepted and
        /// readers get back exactly the string that was set.
        /// </summary>
        string IsTrackingSerialOrLotNumberField;
        public string IsTrackingSerialOrLotNumber
        {
            get
            {
                return IsTrackingSerialOrLotNumberField;
            }
            set
            {
                this.IsTrackingSerialOrLotNumberField = value;
            }
        }


        bool IsInventoryExpirationDateEnabledField;
        public bool IsInventoryExpirationDateEnabled
        {
            get
            {
                return IsInventoryExpirationDateEnabledField;
            }
            set
            {
                this.IsInventoryExpirationDateEnabledField = value;
            }
        }

        /// <summary>
        /// The four tracking switches are independent fields: setting one leaves the others
        /// unchanged, and none of them is tied to IsTrackingSerialOrLotNumber here.
        /// </summary>
        bool isTrackingOnSalesTransactionsEnabledField;
        public bool isTrackingOnSalesTransactionsEnabled
        {
            get
            {
                return isTrackingOnSalesTransactionsEnabledField;
            }
            set
            {
                this.isTrackingOnSalesTransactionsEnabledField = value;
            }
        }

        bool isTrackingOnPurchaseTransactionsEnabledField;
        public bool isTrackingOnPurchaseTransactionsEnabled
        {
            get
            {
                return isTrackingOnPurchaseTransactionsEnabledField;
            }
            set
            {
                this.isTrackingOnPurchaseTransactionsEnabledField = value;
            }
        }

        bool isTrackingOnInventoryAdjustmentEnabledField;
        public bool isTrackingOnInventoryAdjustmentEnabled
        {
            get
            {
                return isTrackingOnInventoryAdjustmentEnabledField;
            }
            set
            {
                this.isTrackingOnInventoryAdjustmentEnabledField = value;
            }
        }

        bool isTrackingOnBuildAssemblyEnabledField;
        public bool isTrackingOnBuildAssemblyEnabled
        {
            get
            {
                return isTrackingOnBuildAssemblyEnabledField;
            }
            set
            {
                this.isTrackingOnBuildAssemblyEnabledField = value;
            }
        }

        /// <summary>
        /// FIFOEnabled and FIFOEffectiveDate are separate fields, so turning the flag on does not
        /// set a date, and the date can stay null while the flag is true.
        /// </summary>
        bool FIFOEnabledField;
        public bool FIFOEnabled
        {
            get
            {
                return FIFOEnabledField;
            }
            set
            {
                this.FIFOEnabledField = value;
            }
        }

        /// <summary>
        /// The date is held as an unparsed string, so no format or range is checked on assignment,
        /// and a malformed value is returned unchanged.
        /// </summary>
        string FIFOEffectiveDateField;
        public string FIFOEffectiveDate
        {
            get
            {
                return  FIFOEffectiveDateField;
            }
            set
            {
                this.FIFOEffectiveDateField = value;
            }
        }

        bool IsRSBEnabledField;
        public bool IsRSBEnabled
        {
            get
            {
                return IsRSBEnabledField;
            }
            set
            {
                this.IsRSBEnabledField = value;
            }
        }
        bool IsBarcodeEnabledField;
        public bool IsBarcodeEnabled
        {
            get
            {
                return IsBarcodeEnabledField;
            }
            set
            {
                this.IsBarcodeEnabledField = value;
            }
        }
    }
}
