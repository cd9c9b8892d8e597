/*
 * Holds request, element and attribute names as string constants. NUMBER holds TxnID, the same
 * text as TagNames.TXNID. REQUESTID holds requestID, the text that QBXMLConstants.Rqid,
 * TagNames.REQUESTID and QBEntityTags.TAG_REQUEST_ID share.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBConstants
    {
        public const string GENERAL_JOURNAL_ADD = "GeneralJournalAdd";
        public const string NAME = "Name";
        public const string NUMBER = "TxnID";
        public const string QBC_BANKACCOUNTREF_SHORTNAME = "QbcBankaccountrefShortname";
        public const string QBC_BILL = "QbcBill";
        public const string QBC_BILLPAYMENTITEMADD_SHORTNAME = "QbcBillpaymentitemaddShortname";
        public const string QBC_CUST_REF_LIST_ID_TAG = "QbcCustRefListID";
        public const string QBC_ID_TAG = "QbcID";
        public const string QBC_INVENTASSEMBLYITEMADD_SHORTNAME = "QbcInventassemblyitemaddShortname";
        public const string QBNE_CUSTOMER = "QbneCustomer";
        public const string QBWC_FILTER_ID_PATH = "QueryRq";
        public const string REQUESTID = "requestID";
        public const string STATUSMESSAGE_TAG = "ListID";
    }
}
