namespace Dalteren.Common
{
    /// <summary>
    /// The shared constants that the services, the host connection and the import read.
    /// </summary>
    public static class Constants
    {
        /// <summary>The qbXML date-time form of the modified-date filters of list queries.</summary>
        public const string DATE_FORMAT_WITH_TIME = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>What QBSessionManager.OpenQBConnection returns once a session is open.</summary>
        public const string QB_CONN_STATUS_OPEN = "OK";

        /// <summary>The session status the schedule executors compare OpenQBConnection's answer with.</summary>
        public const string QB_SESSION_OPEN = QB_CONN_STATUS_OPEN;
        /// <summary>Also the name of the folder that a scheduled import moves a good file to.</summary>
        public const string MESSAGE_SUCCESS = "Success";
        public const string MESSAGE_ERROR_IMPORT_CANCELLED = "The import was cancelled before this record was sent.";
        public const string MESSAGE_ERROR_IMPORT_FAILED = "This record was not imported.";
        /// <summary>{0} is the error message, {1} the line number.</summary>
        public const string LINE_NUMBER_CONSTANT = "{0} (line {1})";
        public const string SOURCE = "CSV";

        /// <summary>Argument keys of the console importer: log file or folder, root folder, data file.</summary>
        public const string PARAM_NAME_LOGIN_FILE_PATH = "l";
        public const string PARAM_NAME_ROOT_FOLDER_PATH = "f";
        public const string PARAM_NAME_DALTEREN_FILE = "d";
        /// <summary>The middle part of the console's log file name.</summary>
        public const string FILE_NAME_TRANSACTION = "Transactions";
        /// <summary>{0} is the time, {1} the message.</summary>
        public const string MESSAGE_LOG_FORMAT = "{0} : {1}";

        /// <summary>The line keywords and column names the IIF parser reads and writes.</summary>
        public static class IIF
        {
            public const string Comma = ",";
            public const string Tab = "\t";
            public const string Transaction = "!TRNS";
            public const string Trns = "!SPL";
            public const string TransHeader = "TRNS";
            public const string ListHeader = "SPL";
            public const string EndTrns = "ENDTRNS";
            /// <summary>{0} is a list keyword below, e.g. "!ACCNT" heads the ACCNT lines.</summary>
            public const string ListHeaderData = "!{0}";
            public const string Account = "ACCNT";
            public const string Class = "CLASS";
            public const string Customer = "CUST";
            public const string Employee = "EMP";
            public const string Vendor = "VEND";
            public const string OtherName = "OTHERNAME";
            public const string PriceLevel = "PRICELEVEL";
            /// <summary>TRNS columns keep their names; SPL columns get the prefix, e.g. "SPL_AMOUNT".</summary>
            public const string TransactionHeader = "{0}";
            public const string TrnsHeader = "SPL_{0}";
            public const string SKIPCOLUMN = "Number";
            public const string EMPTYHEADER = "Field-Name";
            public const string CLASS = "CLASS";
            public const string Amount = "SPL_AMOUNT";
            public const string DOCNUM = "SPL_DOCNUM";
            public const string DESCRIPTION = "SPL_MEMO";
            public const string Terms = "SPL_TERMS";
            public const string DONOTPRINT = "SPL_TOPRINT";
            public const string HideValue = "N";
            public const string NEGAMT = "NEGAMT";
        }

        public static class CSV
        {
            /// <summary>The one sheet name of a file without sheets.</summary>
            public const string FileName = "Sheet1";
        }
    

        // Read by the import.
        public const string ASSET_ACCOUNT = "AssetAccount";
        public static class AccountTypes
        {
            public const string ACCOUNT_PAYABLE = "AccountsPayable";
            public const string FIXED_ASSET = "FixedAsset";
            public const string NON_POSTING = "NonPosting";
            public const string OTHER_ASSET = "OtherAsset";
        }
        public const string AddOperation = "AddOperation";
        public const string BUSINESS_USE_LABEL = "Old";
        public const string BUSINESS_USE_VALUE = "old";
        public const string CODE_INVENTORY = "inventory";
        public const string CODE_ITEM = "item";
        public const string CODE_NON_INVENTORY = "noninventory";
        public const string CODE_SERVICE = "service";
        public const string COGS_ACCOUNT = "CogsAccount";
        public const string DUPLICATE_ENTITY_MSG = "DUPLICATE_ENTITY_MSG";
        public const string DefaultErrorCode = "DefaultErrorCode";
        public const string ERR_MISSING_ATTRIBUTE = "ERROR466";
        public const string ERR_MISSING_REQD_FIELD = "ERROR475";
        public static class Fields
        {
            public const string ITEM_FIXED_ASSET_IMPORT_TYPE = "ItemFixedAssetImportType";
            public const string ITEM_GROUP_IMPORT_TYPE = "ItemGroupImportType";
            public const string ITEM_PAYMENT_IMPORT_TYPE = "ItemPaymentImportType";
            public const string ITEM_SALES_TAX_IMPORT_TYPE = "ItemSalesTaxImportType";
        }
        public const string IMPORT_SPL = "ALL";
        public const string INCOME_ACCOUNT = "IncomeAccount";
        public const string ITEM_FIXED_ASSET_XML_REF = "ItemFixedAssetRet";
        public const string ITEM_GROUP_XML_REF = "ItemGroupRet";
        public const string ITEM_PAYMENT_XML_REF = "ItemPaymentRet";
        public const string ITEM_SALES_TAX_XML_REF = "ItemSalesTaxRet";
        public const string ImportInterruptedException = "ImportInterruptedException";
        public const string MSG_DETAIL = "MsgDetail";
        public const string MSG_TAX_INCLUSIVE_ON = "MsgTaxInclusiveOn";
        public const string NAME = "NAME";
        public const string NEW_ID = "NewID";
        public const string NOT_SUPPORTED = "NOT_SUPPORTED";
        public const string NameDelimiter = ", ";
        public const string PERSONAL_USE_LABEL = "New";
        public static class QBValue
        {
            public const int SIZE_1 = 1;
            public const int SIZE_11 = 11;
            public const int SIZE_13 = 13;
            public const int SIZE_15 = 15;
            public const int SIZE_29 = 29;
            public const int SIZE_3 = 3;
            public const int SIZE_4095 = 4095;
        }
        public const string QBXMLMSGSRQ = "/QBXML/QBXMLMsgsRq/*";
        public const string QB_ERROR = "QB_ERROR";
        public const string QUICKBOOKS_CONNECTION_TERMINATED_ERROR = "QUICKBOOKS_CONNECTION_TERMINATED_ERROR";
        public const string QUICKBOOKS_CONNECTION_TERMINATED_ERRORMESSAGE = "QUICKBOOKS_CONNECTION_TERMINATED_ERRORMESSAGE";
        public const string QUICKBOOKS_CONNECTION_TERMINATED_MESSAGE = "QuickbooksConnectionTerminatedMessage";
        public const string QUICKBOOKS_NOT_RESPONDING_ERROR = "QUICKBOOKS_NOT_RESPONDING_ERROR";
        public const string QUICKBOOKS_NOT_RESPONDING_ERRORMESSAGE = "QUICKBOOKS_NOT_RESPONDING_ERRORMESSAGE";
        public const string REGX_ONLY_ALPHABET = "[^a-z]";
        public const string RESPONSE = "ListID";
        public const string RS_TAG = "ListID";
        public const string STR_NA = "ALL";
        public const string TransferTxnRet = "TransferTxnRet";
        public const string TypeNewLine = "\n";
        public const string TypeUpdate = "TypeUpdate";
        public const string UpdateOperation = "UpdateOperation";
        public const string VendorCreditTxnRet = "VendorCreditTxnRet";
        public const string VendorIsActive = "VendorIsActive";

        /// <summary>The external import hook watches the file QboImportFileToken + TempFileExtention ("ExternalImport.txt").</summary>
        public const string QboImportFileToken = "ExternalImport";
        public const string TempFileExtention = ".txt";

        /// <summary>The field a query filter narrows by (read by the migration processors).</summary>
        public enum ENTITYFILTERCRITERIATYPE
        {
            ListID
        }

        /// <summary>The host's TxnType names of linked transactions.</summary>
        public enum QBTransactionType
        {
            SalesReceipt
        }

        /// <summary>The [Description] of an enum value, or its name when it has none.</summary>
        public static string GetDescription(this System.Enum value)
        {
            System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
            System.ComponentModel.DescriptionAttribute attribute = field == null ? null
                : (System.ComponentModel.DescriptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return attribute == null ? value.ToString() : attribute.Description;
        }

        public static string Description(this System.Enum value)
        {
            return GetDescription(value);
        }
    }
}
