/*
 * Holds sales tax preference values: three FieldRefEntity references to default tax items and
 * codes, a PaySalesTax text value and three yes/no flags. Each property reads and writes its own
 * private field without checks, so references and text stay null and flags stay false until
 * assigned.
 */
namespace Dalteren.PRIVERIO
{
    public class SalesTaxPreferences
    {
        FieldRefEntity DefaultItemSalesTaxRefField;
        public FieldRefEntity DefaultItemSalesTaxRef
        {
            get
            {
                return DefaultItemSalesTaxRefField;
            }
            set
            {
                this.DefaultItemSalesTaxRefField = value;
            }
        }

        /// <summary>
        /// Stored as text exactly as assigned, and no set of allowed values is enforced here.
        /// </summary>
        string PaySalesTaxField;
        public string PaySalesTax
        {
            get
            {
                return PaySalesTaxField;
            }
            set
            {
                this.PaySalesTaxField = value;
            }
        }
        /// <summary>
        /// Taxable and non-taxable defaults live in separate fields, so a caller setting both makes
        /// two assignments, and either one may be left unset.
        /// </summary>
        FieldRefEntity DefaultTaxableSalesTaxCodeRefField;
        public FieldRefEntity DefaultTaxableSalesTaxCodeRef
        {
            get
            {
                return DefaultTaxableSalesTaxCodeRefField;
            }
            set
            {
                this.DefaultTaxableSalesTaxCodeRefField = value;
            }
        }

        FieldRefEntity DefaultNonTaxableSalesTaxCodeRefField;
        public FieldRefEntity DefaultNonTaxableSalesTaxCodeRef
        {
            get
            {
                return DefaultNonTaxableSalesTaxCodeRefField;
            }
            set
            {
                this.DefaultNonTaxableSalesTaxCodeRefField = value;
            }
        }

        /// <summary>
        /// The three flags are independent: setting one does not change the others or the stored
        /// references.
        /// </summary>
        bool IsUsingVendorTaxCodeField;
        public bool IsUsingVendorTaxCode
        {
            get
            {
                return IsUsingVendorTaxCodeField;
            }
            set
            {
                this.IsUsingVendorTaxCodeField = value;
            }
        }

        bool IsUsingCustomerTaxCodeField;
        public bool IsUsingCustomerTaxCode
        {
            get
            {
                return IsUsingCustomerTaxCodeField;
            }
            set
            {
                this.IsUsingCustomerTaxCodeField = value;
            }
        }

        bool IsUsingAmountsIncludeTaxField;
        public bool IsUsingAmountsIncludeTax
        {
            get
            {
                return IsUsingAmountsIncludeTaxField;
            }
            set
            {
                this.IsUsingAmountsIncludeTaxField = value;
            }
        }
    }
}
