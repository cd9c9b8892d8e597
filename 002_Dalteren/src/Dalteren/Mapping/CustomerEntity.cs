/*
 * Holds one customer record as a flat set of text values plus two nested objects, one of custom
 * fields and one of card details, and identifies itself to the PRIVERIOEntity base as the customer
 * kind of entity. Each private field has exactly one public property that reads or writes it
 * directly. No property parses, validates or derives anything, so a value comes back exactly as it
 * was set, including null. The constructor is the only place that sets a default: it creates the
 * two nested objects, while every text field starts as null. GetEntityType returns a fixed tag
 * that does not depend on any field.
 */
using System;
using System.Diagnostics;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// With this attribute, runtime serializers that honor it copy every instance field, including
    /// the hidden private ones. Those serializers follow the customFields and creditCardEnity
    /// references too, so CustomFieldsEntity and CreditCardEnity must also be serializable or
    /// serializing a customer fails.
    /// </summary>
    [Serializable]
    public class CustomerEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Every backing field carries this attribute, which keeps it out of debugger variable
        /// windows. Each value is then shown once, under its public property, rather than twice.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fullName;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string isActive;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string parent;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sublevel;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customerClass;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string companyName;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string salutation;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string firstName;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string middleName;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string lastName;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressLine1;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressLine2;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressLine3;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressCity;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressState;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressCountry;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billAddressPostalCode;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressLine1;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressLine2;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressLine3;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressCity;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressState;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressCountry;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressPostalCode;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToLine1;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToLine2;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToLine3;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToCity;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToState;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToCountry;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string shipAddressToPostalCode;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string phone;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string altPhone;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fax;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string email;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cc;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string contact;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string altContact;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customerType;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string terms;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string salesRep;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string balance;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string totalBalance;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string salesTax;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string itemSalesTax;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string resaleNumber;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string accountNumber;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string creditLimit;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string paymentMethod;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string preferredDeliveryMethod;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobStatus;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobStartDate;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobProjectedEndDate;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobEndDate;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobDesc;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobType;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string notes;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string additionalNotes;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currency;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string openBalance;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string openBalanceDate;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string jobTitle;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string priceLevel;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string taxRegistrationNumber;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string mobile;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string other1;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string other2;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity customFields;
        [System.Diagnostics.DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CreditCardEnity creditCardEnity;

        /// <summary>
        /// Builds an empty customer whose two nested objects already exist, so callers can set card
        /// details or custom fields straight away without a null check. Every string field is still
        /// null at this point.
        /// </summary>
        public CustomerEntity()
        {
            // Goes through the property setter, which only assigns the field. The two assignments
            // in this constructor do not depend on each other, so their order does not matter.
            this.CreditCardEnity = new CreditCardEnity();
            CustomFields = new CustomFieldsEntity();
        }

        /// <summary>
        /// Returns whatever was last stored, or null if nothing was. Setting FirstName or LastName
        /// does not change this value.
        /// </summary>
        public string FullName {
            get { return fullName; }
            set { fullName = value; }
        }

        public string IsActive {
            get { return isActive; }
            set { isActive = value; }
        }

        public string Parent {
            get { return parent; }
            set { parent = value; }
        }

        public string Sublevel {
            get { return sublevel; }
            set { sublevel = value; }
        }

        /// <summary>
        /// Exposes the customerClass field. This is the only property whose name differs from its
        /// field by more than the first letter's case.
        /// </summary>
        public string Class {
            get { return customerClass; }
            set { customerClass = value; }
        }

        public string CompanyName {
            get { return companyName; }
            set { companyName = value; }
        }

        public string Salutation {
            get { return salutation; }
            set { salutation = value; }
        }

        public string FirstName {
            get { return firstName; }
            set { firstName = value; }
        }

        public string MiddleName {
            get { return middleName; }
            set { middleName = value; }
        }

        public string LastName {
            get { return lastName; }
            set { lastName = value; }
        }

        /// <summary>
        /// The seven BillAddress properties form one address. Nothing copies them into the ship
        /// address groups, so a customer with identical addresses needs both groups set.
        /// </summary>
        public string BillAddressLine1 {
            get { return billAddressLine1; }
            set { billAddressLine1 = value; }
        }

        public string BillAddressLine2 {
            get { return billAddressLine2; }
            set { billAddressLine2 = value; }
        }

        public string BillAddressLine3 {
            get { return billAddressLine3; }
            set { billAddressLine3 = value; }
        }

        public string BillAddressCity {
            get { return billAddressCity; }
            set { billAddressCity = value; }
        }

        public string BillAddressState {
            get { return billAddressState; }
            set { billAddressState = value; }
        }

        public string BillAddressCountry {
            get { return billAddressCountry; }
            set { billAddressCountry = value; }
        }

        public string BillAddressPostalCode {
            get { return billAddressPostalCode; }
            set { billAddressPostalCode = value; }
        }

        /// <summary>
        /// Ship address values are stored separately from the bill address. Leaving them null does
        /// not fall back to the bill address here.
        /// </summary>
        public string ShipAddressLine1 {
            get { return shipAddressLine1; }
            set { shipAddressLine1 = value; }
        }

        public string ShipAddressLine2 {
            get { return shipAddressLine2; }
            set { shipAddressLine2 = value; }
        }

        public string ShipAddressLine3 {
            get { return shipAddressLine3; }
            set { shipAddressLine3 = value; }
        }

        public string ShipAddressCity {
            get { return shipAddressCity; }
            set { shipAddressCity = value; }
        }

        public string ShipAddressState {
            get { return shipAddressState; }
            set { shipAddressState = value; }
        }

        public string ShipAddressCountry {
            get { return shipAddressCountry; }
            set { shipAddressCountry = value; }
        }

        public string ShipAddressPostalCode {
            get { return shipAddressPostalCode; }
            set { shipAddressPostalCode = value; }
        }

        /// <summary>
        /// The ShipAddressTo properties mirror the ShipAddress ones field for field, but they are
        /// backed by different fields.
        /// </summary>
        public string ShipAddressToLine1 {
            get { return shipAddressToLine1; }
            set { shipAddressToLine1 = value; }
        }

        public string ShipAddressToLine2 {
            get { return shipAddressToLine2; }
            set { shipAddressToLine2 = value; }
        }

        public string ShipAddressToLine3 {
            get { return shipAddressToLine3; }
            set { shipAddressToLine3 = value; }
        }

        public string ShipAddressToCity {
            get { return shipAddressToCity; }
            set { shipAddressToCity = value; }
        }

        public string ShipAddressToState {
            get { return shipAddressToState; }
            set { shipAddressToState = value; }
        }

        public string ShipAddressToCountry {
            get { return shipAddressToCountry; }
            set { shipAddressToCountry = value; }
        }

        public string ShipAddressToPostalCode {
            get { return shipAddressToPostalCode; }
            set { shipAddressToPostalCode = value; }
        }

        /// <summary>
        /// Phone, AltPhone, Fax and Mobile accept any text. No digit or length rule is applied.
        /// </summary>
        public string Phone {
            get { return phone; }
            set { phone = value; }
        }

        public string AltPhone {
            get { return altPhone; }
            set { altPhone = value; }
        }

        public string Fax {
            get { return fax; }
            set { fax = value; }
        }

        /// <summary>
        /// Email and Cc are plain strings. A list of several addresses in one value is stored as
        /// given, without splitting or checking.
        /// </summary>
        public string Email {
            get { return email; }
            set { email = value; }
        }

        public string Cc {
            get { return cc; }
            set { cc = value; }
        }

        public string Contact {
            get { return contact; }
            set { contact = value; }
        }

        public string AltContact {
            get { return altContact; }
            set { altContact = value; }
        }

        public string CustomerType {
            get { return customerType; }
            set { customerType = value; }
        }

        public string Terms {
            get { return terms; }
            set { terms = value; }
        }

        public string SalesRep {
            get { return salesRep; }
            set { salesRep = value; }
        }

        /// <summary>
        /// Balance, TotalBalance and OpenBalance are three independent values. None is computed
        /// from another, so keeping them consistent is up to whoever sets them.
        /// </summary>
        public string Balance {
            get { return balance; }
            set { balance = value; }
        }

        public string TotalBalance {
            get { return totalBalance; }
            set { totalBalance = value; }
        }

        public string SalesTax {
            get { return salesTax; }
            set { salesTax = value; }
        }

        public string ItemSalesTax {
            get { return itemSalesTax; }
            set { itemSalesTax = value; }
        }

        public string ResaleNumber {
            get { return resaleNumber; }
            set { resaleNumber = value; }
        }

        public string AccountNumber {
            get { return accountNumber; }
            set { accountNumber = value; }
        }

        /// <summary>
        /// Because the limit is text, comparing it with a balance requires the caller to parse both
        /// values first. A non-numeric value is stored without complaint.
        /// </summary>
        public string CreditLimit {
            get { return creditLimit; }
            set { creditLimit = value; }
        }

        public string PaymentMethod {
            get { return paymentMethod; }
            set { paymentMethod = value; }
        }

        public string PreferredDeliveryMethod {
            get { return preferredDeliveryMethod; }
            set { preferredDeliveryMethod = value; }
        }

        public string JobStatus {
            get { return jobStatus; }
            set { jobStatus = value; }
        }

        /// <summary>
        /// JobStartDate, JobProjectedEndDate and JobEndDate are not compared with each other. An
        /// end date earlier than the start date is accepted.
        /// </summary>
        public string JobStartDate {
            get { return jobStartDate; }
            set { jobStartDate = value; }
        }

        public string JobProjectedEndDate {
            get { return jobProjectedEndDate; }
            set { jobProjectedEndDate = value; }
        }

        public string JobEndDate {
            get { return jobEndDate; }
            set { jobEndDate = value; }
        }

        public string JobDesc {
            get { return jobDesc; }
            set { jobDesc = value; }
        }

        public string JobType {
            get { return jobType; }
            set { jobType = value; }
        }

        public string Notes {
            get { return notes; }
            set { notes = value; }
        }

        public string AdditionalNotes {
            get { return additionalNotes; }
            set { additionalNotes = value; }
        }

        /// <summary>
        /// Currency is free text. Nothing ties it to the money fields or converts between them.
        /// </summary>
        public string Currency {
            get { return currency; }
            set { currency = value; }
        }

        public string OpenBalance {
            get { return openBalance; }
            set { openBalance = value; }
        }

        /// <summary>
        /// Stored as text like the other dates, so its format depends on the caller and can differ
        /// from the job dates.
        /// </summary>
        public string OpenBalanceDate {
            get { return openBalanceDate; }
            set { openBalanceDate = value; }
        }

        public string JobTitle {
            get { return jobTitle; }
            set { jobTitle = value; }
        }

        public string PriceLevel {
            get { return priceLevel; }
            set { priceLevel = value; }
        }

        public string TaxRegistrationNumber {
            get { return taxRegistrationNumber; }
            set { taxRegistrationNumber = value; }
        }

        public string Mobile {
            get { return mobile; }
            set { mobile = value; }
        }

        /// <summary>
        /// Other1 and Other2 are general-purpose text slots with no rule attached. They are
        /// separate from the values held in CustomFields.
        /// </summary>
        public string Other1 {
            get { return other1; }
            set { other1 = value; }
        }

        public string Other2 {
            get { return other2; }
            set { other2 = value; }
        }

        /// <summary>
        /// Assigning here discards the instance the constructor created. Assigning null is allowed,
        /// so code that reads CustomFields after a set cannot assume it is non-null.
        /// </summary>
        public CustomFieldsEntity CustomFields {
            get { return customFields; }
            set { customFields = value; }
        }

        /// <summary>
        /// The property has the same name as its type. Inside this class, the bare name
        /// CreditCardEnity therefore refers to the property in member access, which is why the
        /// constructor writes it through this.
        /// </summary>
        public CreditCardEnity CreditCardEnity {
            get { return creditCardEnity; }
            set { creditCardEnity = value; }
        }

        /// <summary>
        /// Overrides the base member with a constant, so an empty customer and a fully filled one
        /// report the same EntityType.Customer. The result never depends on the state of any field.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Customer;
        }
    }
}
