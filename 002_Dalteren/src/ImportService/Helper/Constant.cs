/*
 * Names and texts used to read host responses and to build custom-field requests. They cover the
 * response node, the names of its status, message and requestID attributes, and status values that
 * are compared as text. The nested STR class holds the data-extension element names.
 * PROCESSED_METRIC is a composite format string with three arguments.
 */
namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class Constant
    {
        public const string APPLICATIONERRORDETAILXMLNAME = "APPLICATIONERRORDETAILXMLNAME";
        public const string APPROVALSTATUSMESSAGE = "errorCode";
        public const string EMPTY_ERROR_MESSAGE = "Other error occurred";
        public const string ERROR_ATTTRIBUTE_NAME = "statusMessage";
        public const string ITEMRECEIPT = "Itemreceipt";
        public const string PENDINGAPP = "warning";
        public const string PENDINGAPPROVALERROR = "Processing warning response for ContentId {}:{}";
        /// <summary>
        /// {0} is the processed count, {1} the successes and {2} the failures, so 10, 8 and 2 give
        /// "job processed count:10 SuccessCount:8 FailureCount:2".
        /// </summary>
        public const string PROCESSED_METRIC = "job processed count:{0} SuccessCount:{1} FailureCount:{2}";
        public const string PURCHASEORDER = "Purchaseorder";
        /// <summary>
        /// QBXMLMsgsRs is the qbXML element that holds the replies.
        /// </summary>
        public const string RESPONSE_NODE_NAME = "QBXMLMsgsRs";
        /// <summary>
        /// qbXML copies the requestID attribute from a request onto its reply, which links each
        /// reply back to the request that carried it.
        /// </summary>
        public const string ROW_NUMBER_ATTRIBUTENAME = "requestID";
        /// <summary>
        /// Paired with SUCCESS below: a statusCode attribute with the text "0" marks success.
        /// </summary>
        public const string STATUS_ATTRIBUTE_NAME = "statusCode";
        public static class STR
        {
            public const string DataExtDefAdd = "DataExtAdd";
            public const string DataExtDefMod = "DataExtMod";
            public const string DataExtName = "DataExtName";
            /// <summary>
            /// DataExtOwnerID, OwnerID and ownerID all hold the same text, "OwnerID".
            /// </summary>
            public const string DataExtOwnerID = "OwnerID";
            /// <summary>
            /// The owner ID value as text, for use with the OwnerID element.
            /// </summary>
            public const string DataExtOwnerIDValue = "0";
            public const string DataExtValue = "DataExtValue";
            /// <summary>
            /// InsertRequest and ModRequest name the request wrappers that contain DataExtAdd and
            /// DataExtMod.
            /// </summary>
            public const string InsertRequest = "DataExtAddRq";
            public const string ListDataExtType = "ListDataExtType";
            public const string ListEntityType = "ListEntityType";
            public const string ListID = "ListID";
            public const string ModRequest = "DataExtModRq";
            public const string OwnerID = "OwnerID";
            public const string TxnDataExtType = "TxnDataExtType";
            public const string TxnLineDataExt = "TxnLineDataExt";
            public const string ZeroGUIDPrefix = "{";
            public const string ownerID = "OwnerID";
            public const string requestID = "requestID";
        }
        /// <summary>
        /// Compared as a string, not as a number.
        /// </summary>
        public const string SUCCESS = "0";
    }
}
