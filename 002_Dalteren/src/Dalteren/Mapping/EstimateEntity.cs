/*
 * Holds the header of an estimate, such as customer, billing and shipping addresses, dates,
 * totals, currency and contact details, as plain strings on top of the line data inherited from
 * SalesLineEntity. Each private field is wrapped by a public property whose getter and setter
 * store and return the value unchanged. There is no parsing, trimming or validation, so any format
 * rules belong to whoever fills or reads the object. The constructor gives every new instance its
 * own CustomFieldsEntity, Clone makes a shallow copy, and GetEntityType reports
 * EntityType.Estimate so code holding the base type can tell estimates apart.
 */
namespace Dalteren.Mapping
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using Dalteren.PRIVERIO;
    
    
    /// <summary>
    /// The Serializable attribute lets runtime serializers that honor it copy the private backing
    /// fields directly. The public parameterless constructor and public read-write string
    /// properties are also the shape XmlSerializer needs to round-trip the object. ICloneable is
    /// satisfied by Clone below.
    /// </summary>
    [System.SerializableAttribute()]
    public class EstimateEntity : SalesLineEntity, System.ICloneable
    {
        
        /// <summary>
        /// Every backing field carries DebuggerBrowsable Never, so debugger windows show only the
        /// public properties and not each value twice. All fields start as null and stay null until
        /// their property is set, because nothing in this class supplies defaults.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customer;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customerAccountNumber;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string arAccount;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string txnClass;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string template;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string txnDate;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressLine1;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressLine2;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressLine3;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressLine4;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressLine5;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressCity;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressState;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressCountry;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string billAddressPostalCode;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressLine1;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressLine2;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressLine3;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressLine4;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressLine5;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressCity;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressState;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressCountry;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipAddressPostalCode;
        
        /// <summary>
        /// Flags such as this one and isToBeEmailed are kept as text rather than bool. An unset
        /// value (null) therefore stays distinct from an explicit false, and whatever spelling the
        /// source uses passes through untouched.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string isActive;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string poNumber;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string terms;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string shipDate;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string dueDate;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string salesRep;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string fob;
        
        /// <summary>
        /// The money values (subtotal, itemSalesTax, totalTax, totalAmount, amountInHomeCurrency)
        /// and exchangeRate are plain strings, and this class never computes one from another. For
        /// example, a subtotal of "100" and a totalTax of "8" do not make totalAmount "108" unless
        /// the caller sets it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string subtotal;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string itemSalesTax;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string currency;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string exchangeRate;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string amountInHomeCurrency;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string memo;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customerMsg;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string isToBeEmailed;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string customerSalesTaxCode;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string other;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string totalTax;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string taxPersentage;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string totalAmount;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string email;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string phone;

        /// <summary>
        /// Each instance starts with a fresh CustomFieldsEntity in the inherited CustomFields
        /// member, so callers can read or fill custom fields right after construction without a
        /// null check.
        /// </summary>
        public EstimateEntity()
        {
            // This runs after the base constructor, so it replaces any value the base class may
            // have placed in CustomFields.
            this.CustomFields = new CustomFieldsEntity();
        }
        
        /// <summary>
        /// Stores the customer value exactly as given, accepting both null and empty strings.
        /// Nothing links it to CustomerAccountNumber, so the two can disagree if they are set
        /// separately.
        /// </summary>
        public string Customer
        {
            get
            {
                return this.customer;
            }
            set
            {
                this.customer = value;
            }
        }
        
        /// <summary>
        /// Kept as a string, so formatting such as leading zeros or separators in the account
        /// number is preserved exactly.
        /// </summary>
        public string CustomerAccountNumber
        {
            get
            {
                return this.customerAccountNumber;
            }
            set
            {
                this.customerAccountNumber = value;
            }
        }
        
        /// <summary>
        /// Stored as given, independent of Customer; nothing here checks that the account exists.
        /// </summary>
        public string ARAccount
        {
            get
            {
                return this.arAccount;
            }
            set
            {
                this.arAccount = value;
            }
        }
        
        /// <summary>
        /// Like Template below, this is a text reference that is only carried through; null and
        /// empty are both kept as set.
        /// </summary>
        public string TxnClass
        {
            get
            {
                return this.txnClass;
            }
            set
            {
                this.txnClass = value;
            }
        }
        
        public string Template
        {
            get
            {
                return this.template;
            }
            set
            {
                this.template = value;
            }
        }

        /// <summary>
        /// Dates (TxnDate, ShipDate, DueDate) are strings with no format check, so any ordering or
        /// date arithmetic must parse them first. DueDate is not derived here from TxnDate and
        /// Terms.
        /// </summary>
        public string TxnDate
        {
            get
            {
                return this.txnDate;
            }
            set
            {
                this.txnDate = value;
            }
        }
        
        /// <summary>
        /// The billing address is split into five free lines plus city, state, country and postal
        /// code. Each part is independent, so an unused line simply stays null.
        /// </summary>
        public string BillAddressLine1
        {
            get
            {
                return this.billAddressLine1;
            }
            set
            {
                this.billAddressLine1 = value;
            }
        }
        
        public string BillAddressLine2
        {
            get
            {
                return this.billAddressLine2;
            }
            set
            {
                this.billAddressLine2 = value;
            }
        }
        
        public string BillAddressLine3
        {
            get
            {
                return this.billAddressLine3;
            }
            set
            {
                this.billAddressLine3 = value;
            }
        }
        
        public string BillAddressLine4
        {
            get
            {
                return this.billAddressLine4;
            }
            set
            {
                this.billAddressLine4 = value;
            }
        }
        
        public string BillAddressLine5
        {
            get
            {
                return this.billAddressLine5;
            }
            set
            {
                this.billAddressLine5 = value;
            }
        }
        
        public string BillAddressCity
        {
            get
            {
                return this.billAddressCity;
            }
            set
            {
                this.billAddressCity = value;
            }
        }
        
        public string BillAddressState
        {
            get
            {
                return this.billAddressState;
            }
            set
            {
                this.billAddressState = value;
            }
        }
        
        public string BillAddressCountry
        {
            get
            {
                return this.billAddressCountry;
            }
            set
            {
                this.billAddressCountry = value;
            }
        }
        
        public string BillAddressPostalCode
        {
            get
            {
                return this.billAddressPostalCode;
            }
            set
            {
                this.billAddressPostalCode = value;
            }
        }
        
        /// <summary>
        /// The shipping address mirrors the billing layout field for field but is stored
        /// separately. Setting one never copies to the other, so a ship-to that equals the bill-to
        /// has to be filled twice.
        /// </summary>
        public string ShipAddressLine1
        {
            get
            {
                return this.shipAddressLine1;
            }
            set
            {
                this.shipAddressLine1 = value;
            }
        }
        
        public string ShipAddressLine2
        {
            get
            {
                return this.shipAddressLine2;
            }
            set
            {
                this.shipAddressLine2 = value;
            }
        }
        
        public string ShipAddressLine3
        {
            get
            {
                return this.shipAddressLine3;
            }
            set
            {
                this.shipAddressLine3 = value;
            }
        }
        
        public string ShipAddressLine4
        {
            get
            {
                return this.shipAddressLine4;
            }
            set
            {
                this.shipAddressLine4 = value;
            }
        }
        
        public string ShipAddressLine5
        {
            get
            {
                return this.shipAddressLine5;
            }
            set
            {
                this.shipAddressLine5 = value;
            }
        }
        
        public string ShipAddressCity
        {
            get
            {
                return this.shipAddressCity;
            }
            set
            {
                this.shipAddressCity = value;
            }
        }
        
        public string ShipAddressState
        {
            get
            {
                return this.shipAddressState;
            }
            set
            {
                this.shipAddressState = value;
            }
        }
        
        public string ShipAddressCountry
        {
            get
            {
                return this.shipAddressCountry;
            }
            set
            {
                this.shipAddressCountry = value;
            }
        }
        
        public string ShipAddressPostalCode
        {
            get
            {
                return this.shipAddressPostalCode;
            }
            set
            {
                this.shipAddressPostalCode = value;
            }
        }
        
        public string IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                this.isActive = value;
            }
        }
        
        /// <summary>
        /// Held verbatim, so leading zeros or letters in a purchase order number survive, which a
        /// numeric type would lose.
        /// </summary>
        public string PONumber
        {
            get
            {
                return this.poNumber;
            }
            set
            {
                this.poNumber = value;
            }
        }
        
        /// <summary>
        /// Terms is text only; it does not drive DueDate or any total in this class.
        /// </summary>
        public string Terms
        {
            get
            {
                return this.terms;
            }
            set
            {
                this.terms = value;
            }
        }
        
        public string ShipDate
        {
            get
            {
                return this.shipDate;
            }
            set
            {
                this.shipDate = value;
            }
        }

        public string DueDate
        {
            get
            {
                return this.dueDate;
            }
            set
            {
                this.dueDate = value;
            }
        }
        
        public string SalesRep
        {
            get
            {
                return this.salesRep;
            }
            set
            {
                this.salesRep = value;
            }
        }
        
        public string FOB
        {
            get
            {
                return this.fob;
            }
            set
            {
                this.fob = value;
            }
        }
        
        public string Subtotal
        {
            get
            {
                return this.subtotal;
            }
            set
            {
                this.subtotal = value;
            }
        }
        
        public string ItemSalesTax
        {
            get
            {
                return this.itemSalesTax;
            }
            set
            {
                this.itemSalesTax = value;
            }
        }
        
        public string Currency
        {
            get
            {
                return this.currency;
            }
            set
            {
                this.currency = value;
            }
        }
        
        /// <summary>
        /// Stored as text along with Currency and AmountInHomeCurrency, and no conversion happens
        /// here. AmountInHomeCurrency is whatever the caller set, not TotalAmount multiplied by
        /// this rate.
        /// </summary>
        public string ExchangeRate
        {
            get
            {
                return this.exchangeRate;
            }
            set
            {
                this.exchangeRate = value;
            }
        }
        
        public string AmountInHomeCurrency
        {
            get
            {
                return this.amountInHomeCurrency;
            }
            set
            {
                this.amountInHomeCurrency = value;
            }
        }
        
        /// <summary>
        /// Memo and CustomerMsg are separate free-text fields, no length limit is enforced here,
        /// and either may hold null.
        /// </summary>
        public string Memo
        {
            get
            {
                return this.memo;
            }
            set
            {
                this.memo = value;
            }
        }
        
        public string CustomerMsg
        {
            get
            {
                return this.customerMsg;
            }
            set
            {
                this.customerMsg = value;
            }
        }
        
        /// <summary>
        /// Only records the flag; nothing in this class reads Email or acts on this value.
        /// </summary>
        public string IsToBeEmailed
        {
            get
            {
                return this.isToBeEmailed;
            }
            set
            {
                this.isToBeEmailed = value;
            }
        }
        
        /// <summary>
        /// Stored without lookup, and it has no effect on TotalTax or TaxPersentage inside this
        /// class.
        /// </summary>
        public string CustomerSalesTaxCode
        {
            get
            {
                return this.customerSalesTaxCode;
            }
            set
            {
                this.customerSalesTaxCode = value;
            }
        }
        
        /// <summary>
        /// Free text passed through unchanged, like every other property here.
        /// </summary>
        public string Other
        {
            get
            {
                return this.other;
            }
            set
            {
                this.other = value;
            }
        }
        
        public string TotalTax
        {
            get
            {
                return this.totalTax;
            }
            set
            {
                this.totalTax = value;
            }
        }
        
        /// <summary>
        /// Held as a string like the other tax values, and TotalTax is not derived from it. A rate
        /// of "8" over a subtotal of "100" still leaves TotalTax null unless it is set.
        /// </summary>
        public string TaxPersentage
        {
            get
            {
                return this.taxPersentage;
            }
            set
            {
                this.taxPersentage = value;
            }
        }
        
        public string TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
            }
        }
        
        /// <summary>
        /// Email and Phone are stored without format checks, so any text, including null or an
        /// empty string, is kept exactly as given.
        /// </summary>
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }
        
        public string Phone
        {
            get
            {
                return this.phone;
            }
            set
            {
                this.phone = value;
            }
        }

        /// <summary>
        /// Returns a shallow copy through MemberwiseClone, typed as object per ICloneable, so
        /// callers must cast it back to EstimateEntity. Sharing the string fields is harmless
        /// because strings are immutable. Reference-typed members, which would include the
        /// CustomFields object when CustomFieldsEntity is a class, end up shared, so changing one
        /// through the copy also changes it on the original.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies fields without running any constructor, so the copy does not
            // receive a new CustomFieldsEntity of its own.
            return this.MemberwiseClone();
        }
        
        /// <summary>
        /// Overrides the base method so code working through SalesLineEntity can branch on the
        /// entity kind. This class always answers EntityType.Estimate, whatever its fields hold.
        /// </summary>
        public override Dalteren.PRIVERIO.EntityType GetEntityType()
        {
            return Dalteren.PRIVERIO.EntityType.Estimate;
        }
    }
}
