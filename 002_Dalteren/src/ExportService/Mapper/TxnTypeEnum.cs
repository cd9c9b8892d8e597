namespace ExportService.Mapper
{
    /// <summary>
    /// The TxnType names the host writes on a LinkedTxn, which TxnMapper compares as text.
    /// </summary>
    public static class TxnTypeEnum
    {
        public const string Payment = "ReceivePayment";
        public const string BillPaymentCheck = "BillPaymentCheck";
        public const string Charge = "Charge";
        public const string CreditCardCharge = "CreditCardCharge";
        public const string CreditCardCredit = "CreditCardCredit";
        public const string VendorCredit = "VendorCredit";
        public const string PurchaseOrderReceipt = "ItemReceipt";
        public const string Invoice = "Invoice";
        public const string Journal = "JournalEntry";
    }
}
