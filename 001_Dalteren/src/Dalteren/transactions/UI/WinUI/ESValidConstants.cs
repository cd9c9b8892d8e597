namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// The entity names of the online migration and backup lists, as ESConstants.ConvertToEntity
    /// reads them. Both kinds of bill payment are exported by the one BillPayment processor.
    /// </summary>
    public static class ESValidConstants
    {
        public static string OBJ_ACCOUNT = "Account";
        public static string OBJ_XST_CUSTOMER = "Customer";
        public static string OBJ_XST_VENDOR = "Vendor";
        public static string OBJ_XST_INVOICE = "Invoice";
        public static string OBJ_XST_BILL = "Bill";
        public static string OBJ_XST_ITEM = "Item";
        public static string OBJ_XST_JOURNALENTRY = "JournalEntry";
        public static string OBJ_XST_BILLPAYMENTCHEQUE = "BillPayment";
        public static string OBJ_XST_BILLPAYMENTCREDITCARD = "BillPayment";
        public static string OBJ_XST_DEPOSIT = "Deposit";
    }
}
