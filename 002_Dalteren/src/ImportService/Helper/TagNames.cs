/*
 * Holds element and attribute names for estimate and invoice add and modify requests and their
 * lines. Several constants share one text: BILLADDR_IN_ESTIMATE and BILLADDR_IN_INVOICE both hold
 * BillAddress, and the two SHIPADDR constants both hold ShipAddress. Code that must tell these
 * apart has to do it by context, not by value. Each const is copied into its callers at compile
 * time.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class TagNames
    {
        public const string BILLADDR_IN_ESTIMATE = "BillAddress";
        public const string BILLADDR_IN_INVOICE = "BillAddress";
        public const string CLASS = "ClassRef";
        public const string CUSTOMER = "CustomerRef";
        public const string CUSTOMERMSG = "CustomerMsgRef";
        public const string CUSTOMERSALESTAXCODE = "CustomerSalesTaxCodeRef";
        public const string DUEDATE = "DueDate";
        public const string EDITSEQUENCE = "EditSequence";
        public const string ESTIMATEGROUP_LINE_ADD = "EstimateLineGroupAdd";
        public const string ESTIMATEGROUP_LINE_MOD = "EstimateLineGroupMod";
        public const string ESTIMATE_ADD = "EstimateAdd";
        /// <summary>
        /// ESTIMATE_ADD_RQ and INVOICE_ADD_RQ name the request elements that wrap ESTIMATE_ADD and
        /// INVOICE_ADD, with REQUESTID as their attribute. The Mod forms pair up the same way.
        /// </summary>
        public const string ESTIMATE_ADD_RQ = "EstimateAddRq";
        public const string ESTIMATE_LINE_ADD = "EstimateLineAdd";
        public const string ESTIMATE_LINE_MOD = "EstimateLineMod";
        /// <summary>
        /// In qbXML a Mod element names its transaction by TXNID and carries the EDITSEQUENCE it
        /// was read with.
        /// </summary>
        public const string ESTIMATE_MOD = "EstimateMod";
        public const string ESTIMATE_MOD_RQ = "EstimateModRq";
        public const string EXCHANGERATE = "ExchangeRate";
        public const string FOB = "FOB";
        public const string INVOICEGROUP_LINE_ADD = "InvoiceLineGroupAdd";
        public const string INVOICEGROUP_LINE_MOD = "InvoiceLineGroupMod";
        public const string INVOICE_ADD = "InvoiceAdd";
        public const string INVOICE_ADD_RQ = "InvoiceAddRq";
        public const string INVOICE_ARACCOUNTREF = "ARAccountRef";
        public const string INVOICE_LINE_ADD = "InvoiceLineAdd";
        public const string INVOICE_LINE_MOD = "InvoiceLineMod";
        public const string INVOICE_MOD = "InvoiceMod";
        public const string INVOICE_MOD_RQ = "InvoiceModRq";
        public const string ISACTIVE = "IsActive";
        public const string ISFINANCECHARGE = "IsFinanceCharge";
        public const string ISPENDING = "IsPending";
        public const string ISTAXINCLUDED = "IsTaxIncluded";
        public const string ISTOBEEMAILED = "IsToBeEmailed";
        public const string ISTOBEPRINTED = "IsToBePrinted";
        public const string ITEMSALESTAX = "ItemSalesTaxRef";
        public const string LINKTOTXNID = "LinkToTxnID";
        public const string MEMO = "Memo";
        public const string METADATA = "optIDKey";
        public const string METADATA_NOTTOSYNC = "CustomField";
        public const string OTHER = "Other";
        public const string PENDING_FOR_REF_NUMBER = "RefNumber";
        public const string PONUMBER = "PONumber";
        public const string REQUESTID = "requestID";
        public const string SALESREP = "SalesRepRef";
        public const string SHIPADDR_IN_ESTIMATE = "ShipAddress";
        public const string SHIPADDR_IN_INVOICE = "ShipAddress";
        public const string SHIPDATE = "ShipDate";
        public const string SHIPMETHODREF = "ShipMethodRef";
        public const string TEMPLATE = "TemplateRef";
        public const string TERMS = "TermsRef";
        public const string TXNDATE = "TxnDate";
        /// <summary>
        /// TXNID holds the same TxnID text as QBConstants.NUMBER.
        /// </summary>
        public const string TXNID = "TxnID";
    }
}
