/*
 * Holds one purchase line as plain fields exposed through matching get/set properties. It is meant
 * to be subclassed, since the class is abstract and only derived types can call its constructor.
 * Two groups of values sit side by side: item-line fields (Item through ServiceDate) and expense
 * fields (Account and the Exp* set). No code ties the groups together or decides which one is
 * filled, so both can hold data at once. Apart from CustomFields, every value is a string with no
 * parsing, validation or calculation between fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Dalteren.PRIVERIO;


namespace Dalteren.Mapping
{
    /// <summary>
    /// [Serializable] is not inherited, so each concrete subclass needs its own attribute.
    /// CustomFieldsEntity must also be serializable, or serializing a line that has a CustomFields
    /// value fails.
    /// </summary>
    [Serializable]
    public abstract class PurchaseLineEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Debugger display for these backing fields is turned off, so a watch window lists each
        /// value once, through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string item;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string inventorySite;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string inventorySiteLocation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;
        /// <summary>
        /// Rate, quantity and lineAmount are stored separately and never recomputed. Setting Rate
        /// to "2.50" and Quantity to "4" leaves LineAmount at whatever was last assigned, not
        /// "10.00", so a caller that changes one must update the others itself.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string quantity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineAmount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineSalesTaxCode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineClass;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineCustomer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineBillableStatus;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lineSalesRep;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serialNumber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lotNumber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string unitOfMeasure;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string manufacturerPartNumber;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string serviceDate;
        /// <summary>
        /// CustomFieldsEntity is the only field that is not a string. The property keeps exactly
        /// the value it is given and returns it unchanged, with no copy made here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity customFields;
        /// <summary>
        /// Account starts the expense group. Its fields mirror the item-line ones (customer,
        /// billable status, sales rep, class, sales tax code), but the two groups are separate
        /// storage. Writing ExpCustomer does not change LineCustomer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string account;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expAmount;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expMemo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expCustomer;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expBillableStatus;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expSalesRep;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expClass;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string expSalesTaxCode;
        /// <summary>
        /// Other1 and other2 are free text slots with no rule attached; the class stores whatever
        /// is set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string other1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string other2;
        /// <summary>
        /// A yes/no style value is kept as text, so callers choose and parse the representation;
        /// null and empty are both possible.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string isTaxIncluded;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vendorSalesTaxCode;

        /// <summary>
        /// NoInlining on each accessor keeps it a separate call that the JIT will not inline into
        /// the caller; the accessor only reads or writes the backing field.
        /// </summary>
        public string Item
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => item;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => item = value;
        }

        public string InventorySite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => inventorySite;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => inventorySite = value;
        }

        public string InventorySiteLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => inventorySiteLocation;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => inventorySiteLocation = value;
        }

        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => description;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => description = value;
        }

        /// <summary>
        /// The value passes through untouched: no trimming, number formatting or culture handling,
        /// so "1,5" and "1.5" are stored as different strings.
        /// </summary>
        public string Rate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => rate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => rate = value;
        }

        public string Quantity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => quantity;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => quantity = value;
        }

        public string LineAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineAmount;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineAmount = value;
        }

        public string LineSalesTaxCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineSalesTaxCode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineSalesTaxCode = value;
        }

        public string LineClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineClass;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineClass = value;
        }

        public string LineCustomer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineCustomer;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineCustomer = value;
        }

        public string LineBillableStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineBillableStatus;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineBillableStatus = value;
        }

        public string LineSalesRep
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lineSalesRep;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lineSalesRep = value;
        }

        public string SerialNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => serialNumber;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => serialNumber = value;
        }

        public string LotNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => lotNumber;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => lotNumber = value;
        }

        public string UnitOfMeasure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => unitOfMeasure;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => unitOfMeasure = value;
        }

        public string ManufacturerPartNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => manufacturerPartNumber;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => manufacturerPartNumber = value;
        }

        /// <summary>
        /// A date held as a string is not parsed, so any format, or an invalid date, is accepted
        /// and returned as it was set.
        /// </summary>
        public string ServiceDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => serviceDate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => serviceDate = value;
        }

        /// <summary>
        /// The getter returns the stored value, so a caller reading CustomFields works with the
        /// value this line holds, not a copy made by this class.
        /// </summary>
        public CustomFieldsEntity CustomFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => customFields;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => customFields = value;
        }

        public string Account
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => account;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => account = value;
        }

        public string ExpAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expAmount;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expAmount = value;
        }

        public string ExpMemo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expMemo;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expMemo = value;
        }

        public string ExpCustomer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expCustomer;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expCustomer = value;
        }

        public string ExpBillableStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expBillableStatus;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expBillableStatus = value;
        }

        public string ExpSalesRep
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expSalesRep;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expSalesRep = value;
        }

        public string ExpClass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expClass;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expClass = value;
        }

        public string ExpSalesTaxCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => expSalesTaxCode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => expSalesTaxCode = value;
        }

        public string Other1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => other1;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => other1 = value;
        }

        public string Other2
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => other2;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => other2 = value;
        }

        /// <summary>
        /// The property reads and writes the text flag as is; a value such as "true" has no effect
        /// on ExpAmount or LineAmount in this class.
        /// </summary>
        public string IsTaxIncluded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isTaxIncluded;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => isTaxIncluded = value;
        }

        public string VendorSalesTaxCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => vendorSalesTaxCode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => vendorSalesTaxCode = value;
        }
        /// <summary>
        /// Being protected, this constructor can only run as part of creating a derived instance.
        /// Every field starts as null, including CustomFields, until a setter assigns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected PurchaseLineEntity() { }
    }
}
