/*
 * Holds one customer record as a flat set of string properties plus two nested objects, a credit
 * card entity and a custom fields entity. It derives from PRIVERIOEntity and reports its kind
 * through GetEntityType, so code holding the base type can tell it is a customer without a type
 * check. Nothing here validates or converts values; callers fill and read the properties directly.
 */
namespace Dalteren.Mapping
{
    using Dalteren.PRIVERIO;
    using System;

    /// <summary>
    /// The attribute marks the class for serializers that require it; the two nested objects are
    /// part of the same object graph.
    /// </summary>
    [Serializable]
    public class CustomerEntity : PRIVERIOEntity
    {
        public CustomerEntity()
        {
            // Both nested objects are created here so a new instance never starts with them null,
            // and callers can set their fields straight away; the public setters can still replace
            // them with null later.
            this.CreditCardEnity = new CreditCardEnity();
            CustomFields = new CustomFieldsEntity();
        }

        public string AccountNumber { get; set; }

        public string AltContact { get; set; }

        public string AltPhone { get; set; }

        /// <summary>
        /// The billing address is split into three lines plus city, state, postal code and country,
        /// and the two shipping groups below repeat this pattern.
        /// </summary>
        public string BillAddressCity { get; set; }

        public string BillAddressCountry { get; set; }

        public string BillAddressLine1 { get; set; }

        public string BillAddressLine2 { get; set; }

        public string BillAddressLine3 { get; set; }

        public string BillAddressPostalCode { get; set; }

        public string BillAddressState { get; set; }

        public string Cc { get; set; }

        public string Class { get; set; }

        public string CompanyName { get; set; }

        public string Contact { get; set; }

        public CreditCardEnity CreditCardEnity { get; set; }

        /// <summary>
        /// Amounts are kept as text, so an empty or non-numeric value is accepted and any parsing
        /// is left to the caller.
        /// </summary>
        public string CreditLimit { get; set; }

        public string Currency { get; set; }

        public string CustomerType { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// The result is the fixed value EntityType.Customer, whatever the properties hold.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.Customer;
        }

        /// <summary>
        /// Kept as a string rather than a bool, so any text is accepted.
        /// </summary>
        public string IsActive { get; set; }

        public string ItemSalesTax { get; set; }

        public string JobDesc { get; set; }

        public string JobType { get; set; }

        /// <summary>
        /// Job dates are plain strings with no format enforced.
        /// </summary>
        public string JobEndDate { get; set; }

        public string JobProjectedEndDate { get; set; }

        public string JobStartDate { get; set; }

        public string JobStatus { get; set; }

        public string JobTitle { get; set; }

        public string Mobile { get; set; }

        public string Notes { get; set; }

        public string AdditionalNotes { get; set; }

        public string OpenBalance { get; set; }

        public string OpenBalanceDate { get; set; }

        public string Other1 { get; set; }

        public string Other2 { get; set; }

        public string Parent { get; set; }

        public string PaymentMethod { get; set; }

        public string PreferredDeliveryMethod { get; set; }

        public string PriceLevel { get; set; }

        public string Salutation { get; set; }

        public string ShipAddressCity { get; set; }

        public string ShipAddressCountry { get; set; }

        public string ShipAddressLine1 { get; set; }

        public string ShipAddressLine2 { get; set; }

        public string ShipAddressLine3 { get; set; }

        public string ShipAddressPostalCode { get; set; }

        public string ShipAddressState { get; set; }

        /// <summary>
        /// This second shipping group is stored apart from the ShipAddress fields above, and the
        /// two groups can be set independently.
        /// </summary>
        public string ShipAddressToCity { get; set; }

        public string ShipAddressToCountry { get; set; }

        public string ShipAddressToLine1 { get; set; }

        public string ShipAddressToLine2 { get; set; }

        public string ShipAddressToLine3 { get; set; }

        public string ShipAddressToPostalCode { get; set; }

        public string ShipAddressToState { get; set; }

        public string TaxRegistrationNumber { get; set; }

        public string Terms { get; set; }

        public string SalesRep { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Balance and TotalBalance are separate fields, and no relation between them is computed
        /// or checked here.
        /// </summary>
        public string Balance { get; set; }

        public string TotalBalance { get; set; }

        public string SalesTax { get; set; }

        public string ResaleNumber { get; set; }

        public string Phone { get; set; }

        public string Sublevel { get; set; }

        public CustomFieldsEntity CustomFields { get; set; }
    }
}
