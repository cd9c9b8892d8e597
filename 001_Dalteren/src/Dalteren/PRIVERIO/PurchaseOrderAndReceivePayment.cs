/*
 * Maps two kinds of accounting transaction records, purchase orders and received payments, to
 * classes that XmlSerializer fills from XML; both derive from TxnEntity. Each private field backs
 * one public property, and the property's XmlElementAttribute string names the element it binds
 * to, so a reference or string property whose element is absent stays null. Repeated sibling
 * elements, such as linked transactions and line items, collect into List properties. Each class
 * also adds an Equals overload that finds a record by a party name and a date string. It parses
 * the date with a format the caller supplies and passes the result to IsOnDay from the base type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO {
    /// <summary>
    /// Maps a PurchaseOrderRet element from the accounting system's XML. Amounts, dates and flags
    /// are kept as strings, so XmlSerializer loads them as raw text and a value in an unexpected
    /// format does not stop the record from loading.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PurchaseOrderRet")]
    public class PurchaseOrder : TxnEntity {
        /// <summary>
        /// XmlSerializer ignores private fields. It reads and writes these only through the public
        /// properties below, so a field with no matching property would never be filled or written.
        /// </summary>
        private FieldRefEntity vendorField;

        private FieldRefEntity classField;

        private FieldRefEntity inventorySiteField;

        private FieldRefEntity shipToEntityField;

        private FieldRefEntity templateField;

        private FieldAddr vendorAddressField;

        private FieldAddr shipAddrField;

        private FieldRefEntity termsField;

        /// <summary>
        /// Holds whatever text the DueDate element carried. Nothing checks it here, so code that
        /// sorts or compares due dates must first parse them with a known format, the way Equals
        /// parses its own date argument.
        /// </summary>
        private string dueDateField;

        private string expectedDateField;

        private FieldRefEntity shipMethodField;

        private string fobField;

        private string totalAmountField;

        private FieldRefEntity currencyField;

        private string exchangeRateField;

        private string amountInHomeCurrencyField;

        /// <summary>
        /// Like the other Is... fields, this holds the element text as it was. bool.Parse accepts
        /// "true" or "false" in any letter case but throws on "1" or "0", so callers that convert
        /// it must handle both forms.
        /// </summary>
        private string isManuallyClosedField;

        private string isFullyReceivedField;

        private string memoField;

        private string vendorMsgField;

        private string isToBePrintedField;

        private string isToBeEmailedField;

        /// <summary>
        /// Free-text columns read straight from the Other1 and Other2 elements. This class gives
        /// them no meaning and applies no length or format rule.
        /// </summary>
        private string other1Field;

        private string other2Field;

        private System.Collections.Generic.List<LinkedTxn> linkedTxnsField;

        /// <summary>
        /// Line items have their own class, while the group lines in the next field reuse
        /// SalesGroupLine. Code that walks every line of a purchase order must therefore handle two
        /// different element types.
        /// </summary>
        private System.Collections.Generic.List<PurchaseOrderFieldExpenseItemLine> expenseItemLinesField;

        private System.Collections.Generic.List<SalesGroupLine> expenseItemGroupLinesField;

        private FieldRefEntity salesTaxCodeField;

        private string isTaxIncludedField;
        
        /// <summary>
        /// Reference properties drop the Ref suffix of their elements, so VendorRef becomes Vendor.
        /// The attribute string does the binding: a property can be renamed without effect, but
        /// changing the string breaks the mapping.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("VendorRef")]
        public FieldRefEntity Vendor {
            // NoInlining only stops the JIT from inlining the accessor. XmlSerializer still sees
            // an ordinary property, and the attribute changes nothing about which element binds.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.vendorField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The setter stores the reference as given, with no copy and no check. A null
                // assigned here is exactly what Equals later reads through FullName.
                this.vendorField = value;
            }
        }

        /// <summary>
        /// Class with a capital C is an ordinary identifier and does not clash with the lowercase
        /// class keyword, so callers can use it without an @ prefix.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ClassRef")]
        public FieldRefEntity Class {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.classField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.classField = value;
            }
        }

        /// <summary>
        /// Inventory site, ship-to entity and template follow the same Ref pattern. Each stays null
        /// when its element is missing from the record, so callers must check for null before
        /// reading any member.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("InventorySiteRef")]
        public FieldRefEntity InventorySite {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.inventorySiteField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.inventorySiteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ShipToEntityRef")]
        public FieldRefEntity ShipToEntity {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.shipToEntityField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.shipToEntityField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("TemplateRef")]
        public FieldRefEntity Template {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.templateField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.templateField = value;
            }
        }

        /// <summary>
        /// VendorAddress and ShipAddress both deserialize into FieldAddr, but only this one uses
        /// the same name for the element and the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("VendorAddress")]
        public FieldAddr VendorAddress {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.vendorAddressField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.vendorAddressField = value;
            }
        }

        /// <summary>
        /// The XML element is ShipAddress, while the property is ShipAddr. The attribute string,
        /// not the property name, must match the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ShipAddress")]
        public FieldAddr ShipAddr {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.shipAddrField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.shipAddrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("TermsRef")]
        public FieldRefEntity Terms {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.termsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.termsField = value;
            }
        }

        /// <summary>
        /// Kept as text rather than DateTime, so a malformed value loads without error. A
        /// two-digit-month format such as MM rejects a single-digit month, so the format used for
        /// parsing must match how the text was written.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DueDate")]
        public string DueDate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.dueDateField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.dueDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ExpectedDate")]
        public string ExpectedDate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.expectedDateField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.expectedDateField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ShipMethodRef")]
        public FieldRefEntity ShipMethod {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.shipMethodField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.shipMethodField = value;
            }
        }

        /// <summary>
        /// XML element names are case-sensitive. The attribute must stay "FOB" exactly; an element
        /// spelled Fob would not bind, and the property would stay null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("FOB")]
        public string FOB {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.fobField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.fobField = value;
            }
        }

        /// <summary>
        /// Comparing two totals as strings orders them by character, not by value. "9.00" sorts
        /// after "10.00" because '9' is greater than '1', so parse before ranking or summing.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TotalAmount")]
        public string TotalAmount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.totalAmountField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.totalAmountField = value;
            }
        }

        /// <summary>
        /// Currency and ExchangeRate are independent elements. Nothing here requires a rate when a
        /// currency is present, or the reverse.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CurrencyRef")]
        public FieldRefEntity Currency {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.currencyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.currencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ExchangeRate")]
        public string ExchangeRate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.exchangeRateField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.exchangeRateField = value;
            }
        }

        /// <summary>
        /// The XML element is TotalAmountInHomeCurrency, while the property name drops the "Total".
        /// Keep the attribute string if the property is renamed.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.amountInHomeCurrencyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.amountInHomeCurrencyField = value;
            }
        }

        /// <summary>
        /// The flag is kept as the text from the XML, not a bool, so callers compare strings.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IsManuallyClosed")]
        public string IsManuallyClosed {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isManuallyClosedField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isManuallyClosedField = value;
            }
        }

        /// <summary>
        /// A record that lacks this element leaves the property null, which is different from any
        /// text value. Code that checks for a particular string must treat null as its own case.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IsFullyReceived")]
        public string IsFullyReceived {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isFullyReceivedField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isFullyReceivedField = value;
            }
        }

        /// <summary>
        /// An element that is present but empty, such as &lt;Memo/&gt;, yields an empty string,
        /// while an absent element leaves null. Callers that need to tell "no memo" from "blank
        /// memo" can use this difference.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Memo")]
        public string Memo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.memoField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.memoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("VendorMsg")]
        public string VendorMsg {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.vendorMsgField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.vendorMsgField = value;
            }
        }

        /// <summary>
        /// IsToBePrinted and IsToBeEmailed are separate raw flags. Either can hold any text, and
        /// neither is checked against the other.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IsToBePrinted")]
        public string IsToBePrinted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isToBePrintedField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isToBePrintedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("IsToBeEmailed")]
        public string IsToBeEmailed {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isToBeEmailedField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isToBeEmailedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Other1")]
        public string Other1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.other1Field;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.other1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Other2")]
        public string Other2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.other2Field;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.other2Field = value;
            }
        }

        /// <summary>
        /// LinkedTxn appears once per linked transaction as repeated siblings with no wrapper. The
        /// list keeps their document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LinkedTxn")]
        public System.Collections.Generic.List<LinkedTxn> LinkedTxns {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.linkedTxnsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The setter keeps the caller's list object itself. Later changes the caller makes
                // to that list appear through this property, and the reverse also holds.
                this.linkedTxnsField = value;
            }
        }

        /// <summary>
        /// The element name is PurchaseOrderLineRet, not the property name. Each line is a sibling
        /// element with no wrapper, and XmlSerializer collects them in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderLineRet")]
        public System.Collections.Generic.List<PurchaseOrderFieldExpenseItemLine> ExpenseItemLines {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.expenseItemLinesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.expenseItemLinesField = value;
            }
        }
        
        /// <summary>
        /// Group lines come from PurchaseOrderLineGroupRet and reuse SalesGroupLine. Renaming the
        /// attribute would make group lines on purchase orders deserialize as empty.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PurchaseOrderLineGroupRet")]
        public System.Collections.Generic.List<SalesGroupLine> ExpenseItemGroupLines
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.expenseItemGroupLinesField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.expenseItemGroupLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.salesTaxCodeField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.salesTaxCodeField = value;
            }
        }

        /// <summary>
        /// Kept as raw text like the other flags. Callers parse or compare it themselves.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IsTaxIncluded")]
        public string IsTaxIncluded
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isTaxIncludedField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isTaxIncludedField = value;
            }
        }


        /// <summary>
        /// This overload does not override object.Equals. Collections, Contains and dictionary
        /// lookups still use reference equality unless they call it directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(string vendor, string txnStrDate, string dateFormat) {
            // The && chain means date is read only after TryParseExact returns true. On failure it
            // holds DateTime's default value, and IsOnDay never receives it.
            DateTime date;
            // The && operators short-circuit. A date that fails to parse returns false before
            // TxnDate or Vendor is read. Vendor must be non-null once the date matches, because
            // FullName is read from it without a check. The name test uses ==, an ordinal
            // comparison that is case-sensitive, so "Acme" does not match "ACME". The null
            // provider means the current culture's month names and separators apply.
            // DateTimeStyles.None rejects leading or trailing spaces. A null or empty txnStrDate
            // returns false.
            if(DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out date) && IsOnDay(date) && Vendor.FullName == vendor) {
                return true;
            }
            // Reached when the parse fails, the day differs or the name differs. A null vendor
            // argument matches a Vendor whose FullName is also null, because string == treats two
            // nulls as equal. An empty string matches only an empty FullName.
            return false;
        }
    }

    /// <summary>
    /// Maps a ReceivePaymentRet element. As with PurchaseOrder, numeric and flag fields stay
    /// strings, and any conversion is left to the caller.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ReceivePaymentRet")]
    public class ReceivePayment : TxnEntity {
        private FieldRefEntity customerField;

        private FieldRefEntity arAccountField;

        /// <summary>
        /// Payment amounts are strings too. The same parsing step is needed before any arithmetic,
        /// and a comma-decimal culture would misread a dotted value unless an explicit culture is
        /// used.
        /// </summary>
        private string totalAmountField;

        private FieldRefEntity currencyField;

        private string exchangeRateField;

        private string amountInHomeCurrencyField;

        private FieldRefEntity paymentMethodField;

        private FieldRefEntity depositToAccountField;

        /// <summary>
        /// A payment has two separate lists: LinkedTxn references here and AppliedToTxnRet records
        /// further down. They map to different types and bind to different element names.
        /// </summary>
        private System.Collections.Generic.List<LinkedTxn> linkedTxnsField;

        private string memoField;

        /// <summary>
        /// Uses the fully qualified global:: type name, so this CreditCardTxnInfo resolves outside
        /// the Dalteren.PRIVERIO namespace.
        /// </summary>
        private global::PRIVERIO.QuickBooks.Field.CreditCardTxnInfo creditCardTxnInfoField;

        /// <summary>
        /// Raw text of the auto-apply flag, with the same null and text cases as the purchase order
        /// flags.
        /// </summary>
        private string isAutoApplyField;

        private System.Collections.Generic.List<FieldAppliedToTxn> appliedToTxnsField;
        
        /// <summary>
        /// The payment's party is the customer reference. Equals reads its FullName once the date
        /// has matched, so a payment without CustomerRef throws there instead of returning false.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CustomerRef")]
        public FieldRefEntity Customer {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.customerField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.customerField = value;
            }
        }
        
        /// <summary>
        /// The uppercase AR appears in both the element name and the property name. The property
        /// keeps the uppercase but drops the Ref suffix, like the other references.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ARAccountRef")]
        public FieldRefEntity ARAccount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.arAccountField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.arAccountField = value;
            }
        }

        /// <summary>
        /// Same element name as PurchaseOrder.TotalAmount but declared separately here. Changing
        /// one mapping leaves the other class untouched.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TotalAmount")]
        public string TotalAmount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.totalAmountField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.totalAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("CurrencyRef")]
        public FieldRefEntity Currency {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.currencyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.currencyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ExchangeRate")]
        public string ExchangeRate {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.exchangeRateField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.exchangeRateField = value;
            }
        }

        /// <summary>
        /// Maps TotalAmountInHomeCurrency. The property name differs from the element, so the
        /// attribute string is what binds it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.amountInHomeCurrencyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.amountInHomeCurrencyField = value;
            }
        }

        /// <summary>
        /// Payment method and deposit account follow the Ref pattern and stay null when their
        /// elements are absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("PaymentMethodRef")]
        public FieldRefEntity PaymentMethod {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.paymentMethodField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.paymentMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DepositToAccountRef")]
        public FieldRefEntity DepositToAccount {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.depositToAccountField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.depositToAccountField = value;
            }
        }

        /// <summary>
        /// Repeated LinkedTxn siblings with no wrapper element. The list follows their order in the
        /// XML, as on purchase orders.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("LinkedTxn")]
        public System.Collections.Generic.List<LinkedTxn> LinkedTxns {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.linkedTxnsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Stores the caller's list reference as it is, so the caller and this object share
                // one list.
                this.linkedTxnsField = value;
            }
        }

        /// <summary>
        /// Absent gives null and an empty element gives an empty string, the same distinction as
        /// PurchaseOrder.Memo.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Memo")]
        public string Memo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.memoField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.memoField = value;
            }
        }

        /// <summary>
        /// Bound to the CreditCardTxnInfo element. The global:: prefix makes the type resolve from
        /// the root namespace, not from Dalteren.PRIVERIO.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CreditCardTxnInfo")]
        public global::PRIVERIO.QuickBooks.Field.CreditCardTxnInfo CreditCardTxnInfo {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.creditCardTxnInfoField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.creditCardTxnInfoField = value;
            }
        }

        /// <summary>
        /// Raw text of the IsAutoApply flag. It is not converted to bool during deserialization.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("IsAutoApply")]
        public string IsAutoApply {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.isAutoApplyField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.isAutoApplyField = value;
            }
        }

        /// <summary>
        /// Each applied invoice is a separate AppliedToTxnRet sibling element. Renaming this string
        /// would leave the list unfilled without raising an error.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AppliedToTxnRet")]
        public System.Collections.Generic.List<FieldAppliedToTxn> AppliedToTxns {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.appliedToTxnsField;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.appliedToTxnsField = value;
            }
        }

        /// <summary>
        /// Same matching rule as PurchaseOrder.Equals, applied to Customer instead of Vendor. It is
        /// also an overload and not an override of object.Equals.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            // Exact parsing rejects any extra text. A string that carries a time part fails
            // against a date-only format, so callers must pass the same format the date string was
            // written with.
            DateTime date;
            // Short-circuit order matters here too. Customer is read only after the date has
            // parsed and matched, and at that point it must be non-null. The name test is ordinal
            // and case-sensitive, and the date must match format exactly under the current
            // culture.
            if (DateTime.TryParseExact(txnStrDate, dateFormat, null, System.Globalization.DateTimeStyles.None, out date) && IsOnDay(date) && Customer.FullName == customer)
            {
                // Reached only when all three tests pass: the string parses exactly, IsOnDay
                // accepts the parsed date, and the customer name matches ordinally.
                return true;
            }
            // A null customer argument matches a Customer whose FullName is null, since == treats
            // two null strings as equal. Any parse failure or mismatch lands here without
            // throwing.
            return false;
        }
    }
}
