using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class InvoiceEntity : SalesLineEntity, ICloneable
    {
        /// <summary>
        /// Every other field starts as null. An unmapped value stays null rather than empty until a
        /// mapping assigns it.
        /// </summary>
        public InvoiceEntity()
        {
            // CustomFields is set here because the base type does not set it in the code shown.
            // Without this line, callers that read CustomFields right after construction would get
            // null.
            CustomFields = new CustomFieldsEntity();
        }

        #region QuickBooks

        private string customer;
        public string Customer
        {
            get { return customer; }
            // Setting the same value again still raises a change notice, because the setter does
            // not compare the old value with the new one.
            set { customer = value; OnPropertyChanged("Customer"); }
        }

        /// <summary>
        /// InvoiceDate and InvoiceDate1 read and write the same backing field. Only this wrapper
        /// raises a change notice, so a value assigned through InvoiceDate1 reaches bindings only
        /// after something else raises "InvoiceDate".
        /// </summary>
        public string InvoiceDate
        {
            // The getter forwards to InvoiceDate1 rather than the field, so both names always
            // return the same value.
            get { return InvoiceDate1; }
            // The name passed here must match the property name exactly, or bound views will not
            // refresh.
            set { InvoiceDate1 = value; OnPropertyChanged("InvoiceDate"); }
        }

        /// <summary>
        /// The backing field productAmount is declared further down in the Sage section. Both this
        /// property and the Sage mapping share it, so moving the field does not change behaviour.
        /// </summary>
        public string ProductAmount
        {
            get { return productAmount; }
            set
            {
                productAmount = value;
                OnPropertyChanged("ProductAmount");
            }
        }

        /// <summary>
        /// This is an auto-property with no change notice, so bound views do not see updates to it.
        /// </summary>
        public string CustomerAccountNumber
        {
            get;
            set;
        }

        #endregion QuickBooks

        #region Sage Intacct

        /// <summary>
        /// This is the only Sage field that raises a change notice. The other Sage properties are
        /// plain fields and are not observed by bindings.
        /// </summary>
        private string salesRep;

        /// <summary>
        /// [Sage] required if the company has sales rep enabled
        /// </summary>
        public string SalesRep
        {
            get { return salesRep; }
            set { salesRep = value; OnPropertyChanged("SalesRep"); }
        }

        private string invoiceDate;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string InvoiceDate1
        {
            get { return invoiceDate; }
            set { invoiceDate = value; }
        }

        private string dueDate;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string DueDate
        {
            get { return dueDate; }
            set { dueDate = value; }
        }

        private string shipDate;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShipDate
        {
            get { return shipDate; }
            set { shipDate = value; }
        }

        private string shippingMethod;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingMethod
        {
            get { return shippingMethod; }
            set { shippingMethod = value; }
        }

        private string productAmount;

        private string customerSalesTax;

        /// <summary>
        /// [Sage] paid sales tax
        /// </summary>
        public string CustomerSalesTax
        {
            get { return customerSalesTax; }
            set { customerSalesTax = value; }
        }

        private string memo;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }

        private string note;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        private string className;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        private string arName;

        /// <summary>
        /// [Sage] required if Accounts Receivable Group Accounts is turned on
        /// </summary>
        public string ArName
        {
            get { return arName; }
            set { arName = value; }
        }

        private string template;

        /// <summary>
        /// [Sage] required if the company has more than one template
        /// </summary>
        public string Template
        {
            get { return template; }
            set { template = value; }
        }

        private string invoiceNumber;

        // billing address

        private string billingAddressLine1;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressLine1
        {
            get { return billingAddressLine1; }
            set { billingAddressLine1 = value; }
        }

        private string billingAddressLine2;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressLine2
        {
            get { return billingAddressLine2; }
            set { billingAddressLine2 = value; }
        }

        private string billingAddressLine3;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressLine3
        {
            get { return billingAddressLine3; }
            set { billingAddressLine3 = value; }
        }

        private string billingAddressLine4;

        /// <summary>
        /// [Sage] used to hold any additional information such as Attention: or Suite information
        /// </summary>
        public string BillingAddressLine4
        {
            get { return billingAddressLine4; }
            set { billingAddressLine4 = value; }
        }

        private string billingAddressLine5;

        /// <summary>
        /// [Sage] used to hold any additional information such as Attention: or Suite information
        /// </summary>
        public string BillingAddressLine5
        {
            get { return billingAddressLine5; }
            set { billingAddressLine5 = value; }
        }

        private string billingAddressCity;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressCity
        {
            get { return billingAddressCity; }
            set { billingAddressCity = value; }
        }

        private string billingAddressState;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressState
        {
            get { return billingAddressState; }
            set { billingAddressState = value; }
        }

        private string billingAddressPostalCode;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string BillingAddressPostalCode
        {
            get { return billingAddressPostalCode; }
            set { billingAddressPostalCode = value; }
        }

        /// <summary>
        /// The summary marks this field as required under multicurrency, but nothing here checks
        /// it. The consumer has to validate it before submitting.
        /// </summary>
        private string billingAddressCountry;

        /// <summary>
        /// [Sage] required if the company has multicurrency enabled
        /// </summary>
        public string BillingAddressCountry
        {
            get { return billingAddressCountry; }
            set { billingAddressCountry = value; }
        }

        /// <summary>
        /// This note is meant for an address where some but not all of the required fields are
        /// filled in. Nothing in this class enforces that.
        /// </summary>
        private string billingAddressNote;

        /// <summary>
        /// [Sage] if one of the required Address fields are filled in, but not all, custom
        /// </summary>
        public string BillingAddressNote
        {
            get { return billingAddressNote; }
            set { billingAddressNote = value; }
        }

        // shipping address

        private string shippingAddressLine1;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressLine1
        {
            get { return shippingAddressLine1; }
            set { shippingAddressLine1 = value; }
        }

        private string shippingAddressLine2;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressLine2
        {
            get { return shippingAddressLine2; }
            set { shippingAddressLine2 = value; }
        }

        private string shippingAddressLine3;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressLine3
        {
            get { return shippingAddressLine3; }
            set { shippingAddressLine3 = value; }
        }

        private string shippingAddressLine4;

        /// <summary>
        /// [Sage] used to hold any additional information such as Attention: or Suite information
        /// </summary>
        public string ShippingAddressLine4
        {
            get { return shippingAddressLine4; }
            set { shippingAddressLine4 = value; }
        }

        private string shippingAddressLine5;

        /// <summary>
        /// [Sage] used to hold any additional information such as Attention: or Suite information
        /// </summary>
        public string ShippingAddressLine5
        {
            get { return shippingAddressLine5; }
            set { shippingAddressLine5 = value; }
        }

        private string shippingAddressCity;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressCity
        {
            get { return shippingAddressCity; }
            set { shippingAddressCity = value; }
        }

        private string shippingAddressState;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressState
        {
            get { return shippingAddressState; }
            set { shippingAddressState = value; }
        }

        private string shippingAddressPostalCode;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ShippingAddressPostalCode
        {
            get { return shippingAddressPostalCode; }
            set { shippingAddressPostalCode = value; }
        }

        private string shippingAddressCountry;

        /// <summary>
        /// [Sage] required if the company has multicurrency enabled
        /// </summary>
        public string ShippingAddressCountry
        {
            get { return shippingAddressCountry; }
            set { shippingAddressCountry = value; }
        }

        private string shippingAddressNote;

        /// <summary>
        /// [Sage] if one of the required Address fields are filled in, but not all, custom
        /// </summary>
        public string ShippingAddressNote
        {
            get { return shippingAddressNote; }
            set { shippingAddressNote = value; }
        }

        /// <summary>
        /// Status is kept as free text. Neither the setter nor anything else in this class checks
        /// it against the values listed below, so a misspelt status reaches the import unchanged.
        /// </summary>
        private string status;

        /// <summary>
        /// [Sage] valid values - WAITING_APPROVAL, REJECTED, PENDING, UPLOADED, PAYMENT, POST, CANCELED, EDIT
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// This field holds the text "true" or "false" rather than a bool, and it is null when
        /// unmapped. Code that reads it must parse it and treat null as not set.
        /// </summary>
        private string enablePrinting;

        /// <summary>
        /// [Sage] valid values - true, false
        /// </summary>
        public string EnablePrinting
        {
            get { return enablePrinting; }
            set { enablePrinting = value; }
        }

        /// <summary>
        /// This uses the same string convention as EnablePrinting: text rather than a bool, and
        /// null when unmapped.
        /// </summary>
        private string enableEmail;

        /// <summary>
        /// [Sage] valid values - true, false
        /// </summary>
        public string EnableEmail
        {
            get { return enableEmail; }
            set { enableEmail = value; }
        }

        private string terms;

        /// <summary>
        /// [Sage, QuickBooks]
        /// </summary>
        public string Terms
        {
            get { return terms; }
            set { terms = value; }
        }

        /// <summary>
        /// The rate is kept as text. Any numeric conversion and culture handling happen wherever
        /// the value is consumed.
        /// </summary>
        private string exchangeRate;

        /// <summary>
        /// [Sage] same as the currency exchange rate
        /// </summary>
        public string ExchangeRate
        {
            get { return exchangeRate; }
            set { exchangeRate = value; }
        }

        private string externalId;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string ExternalId
        {
            get { return externalId; }
            set { externalId = value; }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Shallow copy
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies each field as it stands, so reference-typed members,
            // including whatever CustomFields holds if it is a class, end up shared between the
            // original and the copy. Changing a nested object through either one changes it for
            // both. Only the string fields and value fields can be reassigned independently.
            return MemberwiseClone();
        }

        #endregion

        #region Tax

        /// <summary>
        /// Tax and amount values are strings. A value such as "12.50" passes through as text, and
        /// arithmetic needs explicit parsing by the caller.
        /// </summary>
        private string totalTax;

        /// <summary>
        /// [Sage, QuickBooks] grand total
        /// </summary>
        public string TotalTax
        {
            get { return totalTax; }
            set { totalTax = value; }
        }

        private string taxPersentage;

        /// <summary>
        /// [Sage, QuickBooks]
        /// </summary>
        public string TaxPersentage
        {
            get { return taxPersentage; }
            set { taxPersentage = value; }
        }

        #endregion

        #region Amount

        /// <summary>
        /// The total is stored as given and is not derived from ProductAmount or TotalTax in this
        /// class, so those fields can disagree.
        /// </summary>
        private string totalAmount;

        /// <summary>
        /// [Sage, QuickBooks]
        /// </summary>
        public string TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; }
        }

        #endregion

        #region More

        private string salesOrder;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string SalesOrder
        {
            get { return salesOrder; }
            set { salesOrder = value; }
        }

        private string currency;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string Currency
        {
            get { return currency; }
            set { currency = value; }
        }

        private string linkedTxnPaymentNo;

        /// <summary>
        /// [Sage, QuickBooks]
        /// </summary>
        public string LinkedTxnPaymentNo
        {
            get { return linkedTxnPaymentNo; }
            set { linkedTxnPaymentNo = value; }
        }

        /// <summary>
        /// This is a flag kept as a string. No parsing or validation happens in this class.
        /// </summary>
        private string isFinanceCharge;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string IsFinanceCharge
        {
            get { return isFinanceCharge; }
            set { isFinanceCharge = value; }
        }

        private string pONumber;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string PONumber
        {
            get { return pONumber; }
            set { pONumber = value; }
        }

        private string fOB;

        /// <summary>
        /// [Sage]
        /// </summary>
        public string FOB
        {
            get { return fOB; }
            set { fOB = value; }
        }

        #endregion

        private string itemSalesTax;

        /// <summary>
        /// [QuickBooks] company's sales tax
        /// </summary>
        public string ItemSalesTax
        {
            // This uses expression-bodied accessors, which behave the same as the block-bodied
            // ones used elsewhere.
            get => itemSalesTax;
            set => itemSalesTax = value;
        }

        private string customerMsg;

        /// <summary>
        /// [QuickBooks]
        /// </summary>
        public string CustomerMsg
        {
            get { return customerMsg; }
            set { customerMsg = value; }
        }

        /// <summary>
        /// Other, Email and Phone are plain fields with no change notice.
        /// </summary>
        private string other;
        private string email;
        private string phone;

        /// <summary>
        /// [QuickBooks]
        /// </summary>
        public string Other
        {
            get { return other; }
            set { other = value; }
        }

        /// <summary>
        /// [QuickBooks]
        /// </summary>
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        /// <summary>
        /// [QuickBooks]
        /// </summary>
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }

        /// <summary>
        /// The mapping pipeline uses this override to tell invoices apart from the other entity
        /// types that share SalesLineEntity.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Invoice;
        }
    }
}
