namespace ExportService.Mapper
{
    /// <summary>
    /// Fixed texts TxnMapper writes into export rows or looks up by.
    /// </summary>
    public static class ConstantHelper
    {
        public const string PaymentMethodCheck = "Check";
        public const string PaymentMethodCreditCard = "CreditCard";
        public const string RemoveString = "Removed";
        public const string NegativeOperator = "-";
        public const string USCountryName = "US";
        public const string TaxCode = "SalesTaxCode";
    }
}
