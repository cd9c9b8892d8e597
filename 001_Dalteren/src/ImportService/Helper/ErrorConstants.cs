/*
 * Maps the error codes that import steps report to the English text shown for them, and carries
 * reported errors out of an import as an exception. The keys mix numbered string codes, named
 * constants declared in this class, fixed identifier strings and constants from other classes. The
 * values are either plain sentences or format templates with {0} and {1} placeholders that a
 * caller fills with string.Format. Nothing here looks up errors itself: ImportException only
 * stores the ExecutionError objects its caller gives it or builds from the code, message and
 * element passed in. ENTITY_NAMES separately gives display names for a few entity types.
 */
using System;
using System.Collections.Generic;

namespace ImportService.Helper
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly. Every member
    /// is static or const, so it is used through the type name and never needs an instance.
    /// </summary>
    class ErrorConstants
    {
        /// <summary>
        /// Built once, in the type initializer, before the class is first used. The collection
        /// initializer calls Add for each entry, so a repeated key throws ArgumentException during
        /// type initialization, and that surfaces as TypeInitializationException on the first use
        /// of any ErrorConstants member. A clash between a literal here and a constant from another
        /// class with the same value counts as a repeat. The default comparer is ordinal and
        /// case-sensitive, so "name" and "Name" are different keys. Reading an unknown code with
        /// the indexer throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        internal static Dictionary<string, string> errors = new Dictionary<string, string>()
        {
            { "", "" },
            { "400", ErrorConstantDescriptionNames.BAD_REQUEST },
            { "404", ErrorConstantDescriptionNames.OBJECT_NAME_REQUIRED },
            { "401", ErrorConstantDescriptionNames.OBJECT_ID_REQUIRED },
            { "500", ErrorConstantDescriptionNames.FIELD_LEVEL_OPERATION_FAILED },
            { "4000", ErrorConstantDescriptionNames.APPLICATION_IS_NOT_IN_PRODUCTION_MODE },
            { "4001", ErrorConstantDescriptionNames.DATE_FOR_3_INCLUDES_INCORRECT_FORMAT },
            { "4002", ErrorConstantDescriptionNames.ADDRESS_ID_REQUIRED },
            { "4003", ErrorConstantDescriptionNames.ADDRESS_NOT_FOUND },
            { "4004", ErrorConstantDescriptionNames.ADDRESS_DETAILS_REQUIRED },
            { "4005", ErrorConstantDescriptionNames.ADDRESS_1_IS_REQUIRED },
            { "4006", ErrorConstantDescriptionNames.ADDRESS_LINE_1_IS_REQUIRED },
            { "4007", ErrorConstantDescriptionNames.ADDRESS_LINE_2_IS_REQUIRED },
            { "4008", ErrorConstantDescriptionNames.ADDRESS_LINE_3_IS_REQUIRED },
            { "4009", ErrorConstantDescriptionNames.ADDRESS_DETAILS_ARE_NOT_VALID },
            { "4010", ErrorConstantDescriptionNames.ADDRESS_RECORD_DELETION_FAILED },
            { "4500", ErrorConstantDescriptionNames.ATTACHMENT_AUTHENTICATION_FAILED },
            { "4501", ErrorConstantDescriptionNames.ATTACHMENT_ID_NOT_FOUND },
            { "4502", ErrorConstantDescriptionNames.IMMUTABLE_PROPERTY },
            { "4503", ErrorConstantDescriptionNames.PARAMETER_VALUE_VALIDATION_FAILED },
            { "4504", ErrorConstantDescriptionNames.READ_ONLY_ATTACHMENT },
            { "4505", ErrorConstantDescriptionNames.TEMP_ATTACHMENT_ID_ANOTATION_ISSUE },
            { "4506", ErrorConstantDescriptionNames.OPERATION_IS_NOT_SUPPORTED_ROLLED_BACK },
            { "5000", ErrorConstantDescriptionNames.EMPLOYEE_NOT_FOUND },
            { "5001", ErrorConstantDescriptionNames.EMPLOYEE_ID_AND_EMPLOYEE_CUSTOMPOINTER_ARE_BOTH_PROVIDED },
            { "5002", ErrorConstantDescriptionNames.EMPLOYEE_ID_PROVIDED },
            { "5003", ErrorConstantDescriptionNames.EMPLOYEE_NAME_NOT_FOUND },
            { "5004", ErrorConstantDescriptionNames.EMPLOYEE_NUMBER_NOT_FOUND },
            { "5005", ErrorConstantDescriptionNames.EMPLOYEE_REFERENCE_NOT_FOUND },
            { "5006", ErrorConstantDescriptionNames.EMPLOYEE_NAME_EMPLOYEE_NUMBER_AND_REFERENCE_ID_ARE_NOT_PROVIDED },
            { "5007", ErrorConstantDescriptionNames.EMPLOYEE_NAME_IS_REQUIRED },
            { "5008", ErrorConstantDescriptionNames.EMPLOYEENUMBER_SHOULD_BE_UNIQUE },
            { "5009", ErrorConstantDescriptionNames.EMPLOYEE_REFERENCE_SHOULD_BE_UNIQUE },
            { "5010", ErrorConstantDescriptionNames.EMPLOYEE_ID_NOT_FOUND },
            { "5011", ErrorConstantDescriptionNames.EMPLOYEE_NAME_NOT_FOUND },
            { "5012", ErrorConstantDescriptionNames.EMPLOYEENUMBER_NOT_FOUND },
            { "5013", ErrorConstantDescriptionNames.EMPLOYEE_REFERENCE_NOT_FOUND },
            { "5014", ErrorConstantDescriptionNames.EMPLOYEE_NAME_EMPLOYEE_NUMBER_AND_REFERENCE_ID_ARE_MISSING },
            { "5015", ErrorConstantDescriptionNames.EMPLOYEE_SHOULD_BE_ACTIVE },
            { "5500", ErrorConstantDescriptionNames.CONTEXT_IDENTIFIED_FROM_AUTH_TOKEN_AND_BODY_DOES_NOT_MATCH },
            { "5501", ErrorConstantDescriptionNames.CONTEXT_NOT_IDENTIFIED_FROM_AUTH_TOKEN_AND_REQUEST_BODY },
            { "8000", ErrorConstantDescriptionNames.CUSTOMFIELD_CANNOT_BE_EMPTY },
            { "8001", ErrorConstantDescriptionNames.CUSTOMFIELDNAME_IS_MANDATORY },
            { "8002", ErrorConstantDescriptionNames.CUSTOMFIELDNAME_CANOT_BE_EMPTY },
            { "8003", ErrorConstantDescriptionNames.CUSTOMFIELD_ONLY_SUPPORTED_FOR_THE_FOLLOWING_OBJECTS },
            { "8004", ErrorConstantDescriptionNames.CUSTOMFIELD_VALUE_IS_MANDATORY_FOR_THE_SELECTED_CUSTOM_FIELD },
            { "8005", ErrorConstantDescriptionNames.CUSTOMFIELD_NOT_FOUND },
            { "8006", ErrorConstantDescriptionNames.CUSTOMFIELD_ID_RECORD_NOT_FOUND },
            { "8007", ErrorConstantDescriptionNames.CUSTOMFIELD_ATTRIBUTE_DROPDOWN_OBJECT },
            { "8008", ErrorConstantDescriptionNames.CUSTOMFIELD_ATTRIBUTE_CURRENT_DATE_OBJECT },
            { "8009", ErrorConstantDescriptionNames.CUSTOMFIELD_ATTRIBUTE_PREVIOUS_DATE_OBJECT },
            { "8010", ErrorConstantDescriptionNames.CUSTOMFIELD_ATTRIBUTE_CURRENCY_OBJECT },
            { "8011", ErrorConstantDescriptionNames.CUSTOMFIELD_ATTRIBUTE_NUMBER_OBJECT },
            { "8012", ErrorConstantDescriptionNames.DATE_FOR_CUSTOMFIELD_INCLUDE_FORMAT_NOT_CORRECT },
            { "8013", ErrorConstantDescriptionNames.VALUE_IS_NOT_FOUND_IN_THE_DROPDOWN_LIST },
            { "8014", ErrorConstantDescriptionNames.ATTRIBUTE_NUMBER_IS_INCORRECT },
            { "8015", ErrorConstantDescriptionNames.CUSTOMFIELD_CANOT_BE_AMONG_THE_SELECTED_OBJECTS },
            { "8016", ErrorConstantDescriptionNames.THE_SELECTED_CUSTOMFIELD_IS_MANDATORY },
            { "8017", ErrorConstantDescriptionNames.CUSTOMFIELD_CONFIGURATION_FOR_THE_SELECTED_CUSTOMFIELD_IS_NOT_DONE },
            { "8018", ErrorConstantDescriptionNames.CUSTOMFIELD_NAME_IS_NOT_FOUND },
            { "8019", ErrorConstantDescriptionNames.CUSTOMFIELD_NOT_ALLOWED_520 },
            { "8500", ErrorConstantDescriptionNames.CUSTOM_FIELD_NOT_FOUND },
            { "8501", ErrorConstantDescriptionNames.FIELD_CANNOT_BE_EMPTY },
            { "8503", ErrorConstantDescriptionNames.CUSTOM_FIELD_IS_MANDATORY },
            { "8504", ErrorConstantDescriptionNames.CUSTOM_FIELD_KEY_REQUIRED },
            { "8505", ErrorConstantDescriptionNames.CURRENCY_VALUE_SHOULD_CONTAIN_ISOCODE_AND_VALUE },
            { "8506", ErrorConstantDescriptionNames.CURRENCY_VALUE_SHOULD_BE_A_DECIMAL },
            { "8507", ErrorConstantDescriptionNames.FIELDNAME_IS_INCORRECT },
            { "8508", ErrorConstantDescriptionNames.FIELDNAME_IS_MANDATORY },
            { "8509", ErrorConstantDescriptionNames.INCOMPATIBLE_FIELD_VALUE },
            { "8510", ErrorConstantDescriptionNames.OBJECT_NAME_INCLUDE },
            { "8511", ErrorConstantDescriptionNames.OBJECT_NAME_READ_ALL },
            { "8512", ErrorConstantDescriptionNames.OBJECT_NAME_IS_INCORRECT },
            { "8513", ErrorConstantDescriptionNames.RECORD_VALUE_SHOULD_BE_INTEGER },
            { "8514", ErrorConstantDescriptionNames.RECORD_VALUE_SHOULD_BE_DECIMAL },
            { "8515", ErrorConstantDescriptionNames.RECORD_IS_NOT_FOUND },
            { "8516", ErrorConstantDescriptionNames.CUSTOM_FIELD_DOES_NOT_SUPPORT_THIS_VALUE },
            { "8517", ErrorConstantDescriptionNames.INCOMPATIBLE_FIELD_VALUE },
            { "8518", ErrorConstantDescriptionNames.CUSTOMFIELD_REQUIRED_ON_TRANSLATION_FILE },
            { "9000", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_ID_REQUIRED },
            { "9001", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_ID_WRONG_FORMAT },
            { "9002", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_NOT_FOUND },
            { "9003", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_DETAIL_REQUIRED },
            { "9004", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_GROUP_ID_REQUIRED },
            { "9005", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_GROUP_ID_NOT_FOUND },
            { "9006", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_GROUP_ID_READ_ONLY },
            { "9007", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_PRINCIPAL_ID_NOT_FOUND },
            { "9008", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_PRINCIPAL_ID_READ_ONLY },
            { "9009", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_PRINCIPAL_ID_REQUIRED },
            { "9010", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_MODIFIED_DATE_REQUIRED },
            { "9011", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_MODIFIED_DATE_READ_ONLY },
            { "9012", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_MODIFIED_DATE_ERROR },
            { "9013", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_STATUS_REQUIRED },
            { "9014", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_STATUS_READ_ONLY },
            { "9015", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_IMAGE_REQUIRED },
            { "9016", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_UPLOAD_COPY_APP_ERROR },
            { "9017", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_IMAGE_ALREADY_CLAIMED },
            { "9018", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_IMAGE_NOT_VERIFIED },
            { "9019", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_IMAGE_EXPORTED },
            { "9020", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_ADD_REMARKS },
            { "9021", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_ADD_REMARKS_READ_ONLY },
            { "9022", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_APPROVE_INACCESSIBLE },
            { "9023", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_CLAIMED_READ_ONLY },
            { "9024", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_NOT_VERIFIED },
            { "9025", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_UN_MODIFIED_OBJECT },
            { "9026", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_SP_NOT_FOUND },
            { "9027", ErrorConstantDescriptionNames.EXPENSE_RECEIPT_SP_PRINCIPAL_ID_MISSING },
            { "9500", ErrorConstantDescriptionNames.EXPENSECATEGORY_NOT_FOUND },
            { "9501", ErrorConstantDescriptionNames.EXPENSECATEGORY_DEACTIVATED },
            { "9502", ErrorConstantDescriptionNames.EXPENSECATEGORY_NAME_MISSING_INCOMPLETE_INFORMATION },
            { "9505", ErrorConstantDescriptionNames.EXPENSECATEGORY_NAME_MISSING_INCOMPLETE_INFORMATION },
            { "10000", ErrorConstantDescriptionNames.EXPENSEPAYMENTTYPE_NOT_FOUND },
            { "10001", ErrorConstantDescriptionNames.EXPENSEPAYMENTTYPE_NAME_NOT_PROVIDED },
            { "10002", ErrorConstantDescriptionNames.EXPENSEPAYMENTTYPE_DEACTIVATED },
            { "10500", ErrorConstantDescriptionNames.FIXEDVALUELIST_NOT_FOUND },
            { "10501", ErrorConstantDescriptionNames.FIXEDVALUELIST_OBJECTNAME_MISSING },
            { "10502", ErrorConstantDescriptionNames.FIXEDVALUELIST_FIELDNAME_MISSING_INCOMPLETE_INFORMATION },
            { "11000", ErrorConstantDescriptionNames.FIXEDVALUELIST_ID_NOT_FOUND },
            { "11500", ErrorConstantDescriptionNames.GRANT_NOT_FOUND },
            { "11501", ErrorConstantDescriptionNames.PROJECT_ASSIGNMENT_INVALID_ID },
            { "11503", ErrorConstantDescriptionNames.HOUR_TYPE_IS_MANDATORY },
            { "11504", ErrorConstantDescriptionNames.CLASSIFICATION_IS_MANDATORY },
            { "11505", ErrorConstantDescriptionNames.REPORTING_CLASSIFICATION_NOT_ALLOWED },
            { "11506", ErrorConstantDescriptionNames.PROJECT_IS_MANDATORY },
            { "11507", ErrorConstantDescriptionNames.PROJECT_ASSIGNMENT_REQUIRED },
            { "11508", ErrorConstantDescriptionNames.REPORTINGCLASSIFICATION_NOT_FOUND },
            { "11509", ErrorConstantDescriptionNames.HOURTYPE_NOT_FOUND },
            { "11510", ErrorConstantDescriptionNames.PROJECTASSIGNMENT_NOT_FOUND },
            { "11511", ErrorConstantDescriptionNames.REPORTINGCLASSIFICATION_NAME_NOT_FOUND },
            { "11512", ErrorConstantDescriptionNames.HOURTYPE_NAME_NOT_FOUND },
            { "11513", ErrorConstantDescriptionNames.HOUR_TYPE_OR_REPORTING_CLASSIFICATION_MANDATORY },
            { "11514", ErrorConstantDescriptionNames.GROUPEDPROJECTREPORTINGCLASSIFICATION_NOT_FOUND },
            { "11515", ErrorConstantDescriptionNames.WORKERGROUPID_NT_FOUND },
            { "12000", ErrorConstantDescriptionNames.EXCHANGERATE_NOT_FOUND },
            { "12500", ErrorConstantDescriptionNames.CURRENCY_NOT_FOUND },
            { "12501", ErrorConstantDescriptionNames.EXCHANGERATE_NOT_FOUND_NAME },
            { "12503", ErrorConstantDescriptionNames.EXCHANGERATE_NOT_FOUND_ISOCODE },
            { "12505", ErrorConstantDescriptionNames.CURRENCY_IDS_SHOULD_BE_UNIQUE },
            { "13000", ErrorConstantDescriptionNames.IMAGE_NOT_FOUND },
            { "13001", ErrorConstantDescriptionNames.IMAGE_NOT_FOUND },
            { "13500", ErrorConstantDescriptionNames.INTERNALLABOR_NOT_FOUND },
            { "14000", ErrorConstantDescriptionNames.INTERNAL_ORGANIZATION_ID_IS_REQUIRED },
            { "14003", ErrorConstantDescriptionNames.INTERNAL_NAME_IS_REQUIRED },
            { "14501", ErrorConstantDescriptionNames.IOP_NAME_EXISTS },
            { "14503", ErrorConstantDescriptionNames.LISTIOP_NAME_NOT_FOUND },
            { "14504", ErrorConstantDescriptionNames.LISTIOP_KEY_REQUIRED },
            { "15000", ErrorConstantDescriptionNames.ORGANIZATION_ID_NOT_FOUND },
            { ACCOUNT_NOT_FOUND, "Account not found." },
            { ACCOUNT_PARAMETER_MISSING, "Account is missing." },
            { AMOUNT_MISSING, "Amount is missing." },
            { CLASS_NAME_MANDATORY_BUT_NOT_PROVIDED, "Class name is mandatory but not provided." },
            { ENTITY_ATTRIBUTES_MISSING, "Credit, debit or expense amount is missing." },
            { ERROR_IS_1022, "Payroll item is missing." },
            { ERROR_IS_1023, "Payroll item not found." },
            { ERROR_IS_1026, "Name is missing." },
            { ERROR_IS_1027, "Name not found." },
            { ERROR_IS_1032, "{0} '{1}' not found; the field is left empty." },
            { ERR_AMOUNT_MISSING, "Amount is missing." },
            { ERR_ITEM_SALES_TAX_REQUIRED, "Item sales tax is required." },
            { ERR_MAP_INCOMEACCT, "Income account not found." },
            { ERR_MAP_TAXCODE, "Sales tax code not found." },
            { ERR_TOTAL_DEBIT_CREDIT, "Total credit {0} does not equal total debit {1}." },
            { FIELD_MANDATORY, "Name is mandatory but not provided." },
            { INVALID_ITEM, "Item '{0}' is not valid." },
            { ITEMS, "At least one item line is required." },
            { ITEM_SALES_TAX_GROUP_NAME_MANDATORY_BUT_NOT_PROVIDED, "Sales tax group name is mandatory but not provided." },
            { LINKED_BILL_NOT_FOUND, "No linked bill found." },
            { OTHERNAME_NAME_MANDATORY_BUT_NOT_PROVIDED, "Other name is mandatory but not provided." },
            { PRICE_LEVEL_NAME_MANDATORY_BUT_NOT_PROVIDED, "Price level name is mandatory but not provided." },
            { PRICE_LEVEL_PER_ITEM_ADJUST_PERCENTAGE_RELATIVETO_OR_CUSTOM_PRICE_NOT_PROVIDED, "Adjust percentage with adjust relative to, or a custom price, is required." },
            { PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST, "Item '{0}' does not exist." },
            { Status_Item_Add_Error, "Item could not be added: " },
            { Status_Item_Not_Found, "Item '{0}' not found." },
            { Status_Missing_Field, "Required field is missing." },
            { VENDOR_IS_EMPTY, "Vendor name is empty." },
            { WARN_COULD_NT_FIND_OR_CREATE, "Could not find or create {0} '{1}'." },
            { "name", "Name is required." },
            { "PurchaseInfo", "Purchase information is not valid." },
            { ErrorCodes.MANDATORY_FIELD, "Required field is missing." },
            { ErrorCodes.ENTITY_LOOKUP_FAILED, "Not found in the company file" },
            { ErrorCodes.CUSTOMER_CREATE_FAILED, "Customer could not be created" },
            { "83e5866e3bd8ff74e9783d6471bbf4fe", "Account name is missing" },
            { "83270a29ee79848e8b02a0b80cc1ce41", "Account not found" },
            { "23de029eff944bc8d98ca8be98b0d74d", "{0} '{1}' not found." },
            { "priverio.EntityRef.Missing", "{0} '{1}' not found." },
            { WarningId.W69006_FailedToFetchWarning, "Could not fetch {0} '{1}'; the field is left empty." },
            { "ERROR_DATE_VALUE_EMPTY", " date value is empty." },
            { "ERROR_COLUMN_TYPE_INVALID", " column has a value of the wrong type." },
            { "100001", "Linked invoice number is missing." },
            { "100002", "Linked invoice not found." },
            { "124002", "No open invoice found for the customer." },
            { "100004", "Linked bill not found." },
            { "101001", "No open bill found for the vendor" },
            { "100007", "Linked transaction not found or its number is missing." },
            { "100010", "Linked check not found." },
            { "100019", "Linked check number is missing." },
            { "100021", "Linked charge not found." },
            { "100020", "Linked charge number is missing." },
            { "100012", "Linked payment not found." },
            { "100013", "Linked payment number is missing." },
            { IMPORT_CONSTANTS.ERROR_NOT_IN_SYSTEM, "{0} '{1}' is not in the company file." },
            { "4306", "Customer name is required." },
            { "90354", "Item '{0}' is not in the company file." },
            { "10074", "Total credit {0} does not equal total debit {1}." },
            { "10108", "A journal line needs a debit or a credit amount." },
            { "37b6934b4a3d99d31933dcbbc2c427f4", "Currency '{0}' is not in the company file." },
            { "4300", "Account name is required." },
            { "4301", "Account type is required." },
            { "4302", "Account type is not valid." },
            { "601", "Total miles, or odometer start and end, are required." },
            { "88642", "At least one item line is required." },
            { "88802", "No item line could be built for: {0}." },
            { "90542", "{0} '{1}' is not in the company file." },
            { "a84dd62ae280b06878f9ac7a2ba905d4", "{0} '{1}' is not in the company file." },
            { "fa320d606307a13762fb65102208eea8", "Account '{0}' is not in the company file." },
            { "e89b268185eeb76405b1b1677ba5896e", "Employee name is missing" },
            { "890595bea5e4b3d4baadca832d052543", "Employee not found" },
            { "Error_ExpenseAccountLine_Empty", "At least one expense or item line is required." },
            { "Error_Expense_account_is_missing", "Expense account is missing." },
            { "Error_Something_is_missing", "Debit or credit amount is missing." },
            { "Error_lines_cannotbe_empty", "No line could be built for: {0}." },
            { "INVENTORYSITENAME_EMPTY", "Inventory site name is required." },
            { "ITEMINVENTORYASSEMBLYNAME_EMPTY", "Assembly item name is required." },
            { "priverio.Item.IncomeAccount.ExpenseAccount.Missing", "Income account and expense account are required." },
            { "priverio.Item.Missing", "Item '{0}' not found." },
            { "CustomerException", "The customer could not be found or created." },
            { "EntityIDNotFoundException", "No record with this ID is in the company file." },
            { "LoginNotAvaliableException", "No login is available for the company file." },
            { IMPORT_CONSTANTS.ERROR_UNKOWN_VENDOR, "Vendor name is missing." },
            { IMPORT_CONSTANTS.ERROR_UNKOWN_VENDOR_FOR_EDIT, "Vendor not found." },
            { ImportConstants.INVALID_QUANTITY, "Quantity is not valid." },
            { MessageCode.ITEM_RECEIPT_LINE_NOT_FOUND, "At least one item receipt line is required." },
            { Dalteren.Common.Constants.NAME, "Name is required." },
            { Dalteren.Common.Constants.ERR_MISSING_ATTRIBUTE, "At least one expense or item line is required." },
            { Dalteren.Common.Constants.ERR_MISSING_REQD_FIELD, "These accounts or items were not found: {0}." },
            { Dalteren.Common.Constants.DefaultErrorCode + 22, "At least one expense or item line is required." },
            { Dalteren.Common.Constants.DefaultErrorCode + 24, "These accounts or items were not found:\n{0}" },
            { Dalteren.Common.Constants.DUPLICATE_ENTITY_MSG, " already exists in the company file." },
            { Dalteren.Common.Constants.NOT_SUPPORTED, " is not supported by this version of the company file." },
            { Dalteren.Common.Constants.QB_ERROR, "The connection to the company file was closed; the import stopped." }
        };

        // Codes the builders report, each with its text in errors above.
        internal const string ACCOUNT_NOT_FOUND = "ACCOUNT_NOT_FOUND";
        /// <summary>
        /// Because these are const, the compiler writes their values straight into the errors
        /// initializer above, so declaring them after the dictionary does no harm. A static
        /// readonly field declared here instead would still be null when the initializer ran, and
        /// Add would throw ArgumentNullException for that key. Each constant's value, not its name,
        /// is what errors stores as the key. Renaming a constant leaves the key unchanged, but
        /// changing its value changes the key. A value that matches another key throws at type
        /// initialization.
        /// </summary>
        internal const string ACCOUNT_PARAMETER_MISSING = "ACCOUNT_PARAMETER_MISSING";
        /// <summary>
        /// AMOUNT_MISSING and ERR_AMOUNT_MISSING are separate keys with the same text. More than
        /// one code can map to one text: 5003 and 5011, 13000 and 13001, 9502 and 9505, and 8509
        /// and 8517 also share theirs. A message therefore does not identify the code that produced
        /// it. Compare codes, not texts.
        /// </summary>
        internal const string AMOUNT_MISSING = "AMOUNT_MISSING";
        internal const string CLASS_NAME_MANDATORY_BUT_NOT_PROVIDED = "CLASS_NAME_MANDATORY_BUT_NOT_PROVIDED";
        internal const string ENTITY_ATTRIBUTES_MISSING = "ENTITY_ATTRIBUTES_MISSING";
        /// <summary>
        /// This value is the number 1022 as a string, not the constant's name. A lookup with the
        /// literal "1022" and a lookup with ERROR_IS_1022 reach the same entry. Adding a numbered
        /// literal "1022" to errors would collide with it and throw at type initialization. The
        /// same holds for the 1023, 1026 and 1027 constants below.
        /// </summary>
        internal const string ERROR_IS_1022 = "1022";
        internal const string ERROR_IS_1023 = "1023";
        internal const string ERROR_IS_1026 = "1026";
        internal const string ERROR_IS_1027 = "1027";
        /// <summary>
        /// Its text has two placeholders, a kind first and a value second. For example,
        /// string.Format(errors[ERROR_IS_1032], "Class", "Retail") gives "Class 'Retail' not found;
        /// the field is left empty." Passing only one argument makes string.Format throw
        /// FormatException, because {1} has nothing to take.
        /// </summary>
        internal const string ERROR_IS_1032 = "1032";
        internal const string ERR_AMOUNT_MISSING = "ERR_AMOUNT_MISSING";
        internal const string ERR_ITEM_SALES_TAX_REQUIRED = "ERR_ITEM_SALES_TAX_REQUIRED";
        internal const string ERR_MAP_INCOMEACCT = "ERR_MAP_INCOMEACCT";
        internal const string ERR_MAP_TAXCODE = "ERR_MAP_TAXCODE";
        /// <summary>
        /// The template takes the credit total as {0} and the debit total as {1}. With 100 and 90
        /// it reads "Total credit 100 does not equal total debit 90." The numbered key "10074"
        /// carries the same text with the same argument order. Either code can be formatted the
        /// same way.
        /// </summary>
        internal const string ERR_TOTAL_DEBIT_CREDIT = "ERR_TOTAL_DEBIT_CREDIT";
        internal const string FIELD_MANDATORY = "FIELD_MANDATORY";
        /// <summary>
        /// This template has a single placeholder. string.Format(errors[INVALID_ITEM], "Widget")
        /// gives "Item 'Widget' is not valid." Both Status_Item_Not_Found and
        /// PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST take one item name the same way.
        /// </summary>
        internal const string INVALID_ITEM = "INVALID_ITEM";
        /// <summary>
        /// The value "ITEMS" is a key of its own. The numbered key "88642" maps to the same text,
        /// "At least one item line is required."
        /// </summary>
        internal const string ITEMS = "ITEMS";
        internal const string ITEM_SALES_TAX_GROUP_NAME_MANDATORY_BUT_NOT_PROVIDED = "ITEM_SALES_TAX_GROUP_NAME_MANDATORY_BUT_NOT_PROVIDED";
        internal const string LINKED_BILL_NOT_FOUND = "LINKED_BILL_NOT_FOUND";
        internal const string OTHERNAME_NAME_MANDATORY_BUT_NOT_PROVIDED = "OTHERNAME_NAME_MANDATORY_BUT_NOT_PROVIDED";
        internal const string PRICE_LEVEL_NAME_MANDATORY_BUT_NOT_PROVIDED = "PRICE_LEVEL_NAME_MANDATORY_BUT_NOT_PROVIDED";
        /// <summary>
        /// The longest key in the table. It is matched exactly and case-sensitively like every
        /// other key, so a caller has to pass this constant rather than retype the string.
        /// </summary>
        internal const string PRICE_LEVEL_PER_ITEM_ADJUST_PERCENTAGE_RELATIVETO_OR_CUSTOM_PRICE_NOT_PROVIDED = "PRICE_LEVEL_PER_ITEM_ADJUST_PERCENTAGE_RELATIVETO_OR_CUSTOM_PRICE_NOT_PROVIDED";
        internal const string PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST = "PRICE_LEVEL_PER_ITEM_ITEM_DOES_NOT_EXIST";
        /// <summary>
        /// Its text ends with a colon and a space and has no placeholder. Any detail must therefore
        /// be appended to the looked-up string rather than passed to string.Format. Formatting it
        /// with arguments returns the text unchanged, because there is no {0} to fill.
        /// </summary>
        internal const string Status_Item_Add_Error = "Status_Item_Add_Error";
        internal const string Status_Item_Not_Found = "Status_Item_Not_Found";
        internal const string Status_Missing_Field = "Status_Missing_Field";
        internal const string VENDOR_IS_EMPTY = "VENDOR_IS_EMPTY";
        /// <summary>
        /// Takes the kind of record as {0} and its name as {1}. For example, "Vendor" and "Acme"
        /// give "Could not find or create Vendor 'Acme'."
        /// </summary>
        internal const string WARN_COULD_NT_FIND_OR_CREATE = "WARN_COULD_NT_FIND_OR_CREATE";
        /// <summary>
        /// Two constants on one declaration. Status_R3210 holds the number 3210 as a string. Unlike
        /// the constants above, neither of these two values has an entry in errors.
        /// </summary>
        internal const string Status_R3210 = "3210", HAS_NO_ACCOUNT = "HAS_NO_ACCOUNT";
        // Element names the builders report an error against.
        internal const string REQUIRED_FIELD = "Name", INVALID_INPUT_FORMAT = "PurchaseInfo", ITEM_MANDATORY_BUT_NOT_PROVIDED = "Item", LIST_ITEM_SALES_TAX_MANDATORY_BUT_NOT_PROVIDED = "ItemSalesTax";
        /// <summary>
        /// Maps four EntityType values to the wording used for them in messages, such as "Unit of
        /// measure set" for UnitOfMeasureSet. Any other EntityType is absent, so the indexer throws
        /// KeyNotFoundException for it while TryGetValue returns false. Like errors, it is a
        /// mutable static dictionary filled once in the type initializer.
        /// </summary>
        internal static Dictionary<Dalteren.PRIVERIO.EntityType, string> ENTITY_NAMES = new Dictionary<Dalteren.PRIVERIO.EntityType, string>()
        {
            { Dalteren.PRIVERIO.EntityType.Template, "Template" }, { Dalteren.PRIVERIO.EntityType.Terms, "Terms" },
            { Dalteren.PRIVERIO.EntityType.UnitOfMeasureSet, "Unit of measure set" }, { Dalteren.PRIVERIO.EntityType.Vehicle, "Vehicle" }
        };
    }

    /// <summary>
    /// Public, so code outside the assembly can catch it, but both constructors are internal, so
    /// only this assembly can throw it. The errors travel in ExecutionErrors rather than in the
    /// base Exception's message. Neither constructor passes text to the base class.
    /// </summary>
    public class ImportException : Exception
    {
        /// <summary>
        /// Backing store for ExecutionErrors. It stays null until a constructor or the setter
        /// assigns it.
        /// </summary>
        List<Dalteren.PRIVERIO.ExecutionError> ges;

        /// <summary>
        /// Wraps errors the caller has already collected. The first constructor does not check for
        /// null, so passing null leaves ExecutionErrors null.
        /// </summary>
        internal ImportException(List<Dalteren.PRIVERIO.ExecutionError> executionErrors)
        {
            // Stores the caller's list reference, not a copy, because List is a reference type.
            // Errors the caller adds to that list afterwards also show up in the exception.
            ExecutionErrors = executionErrors;
        }

        /// <summary>
        /// Short form for throwing a single error. The arguments go to CreateAndAddError in the
        /// same order, code, message, element.
        /// </summary>
        internal ImportException(string errorCode, string message, string element)
        {
            // The base Exception constructor without arguments has already run by this point, so
            // only the error list is set here.
            CreateAndAddError(errorCode, message, element);
        }

        /// <summary>
        /// Internal, so only code in this assembly can read or replace the errors. An outside
        /// catcher sees the exception type but not this list.
        /// </summary>
        internal List<Dalteren.PRIVERIO.ExecutionError> ExecutionErrors
        {
            // Returns the list itself, so a caller that adds to or removes from it changes what
            // the exception carries.
            get { return ges; }
            // Replaces the whole list. Assigning null makes later reads return null.
            set { ges = value; }
        }

        /// <summary>
        /// Turns one code, message and element into an ExecutionError and makes it the exception's
        /// only error. For example, CreateAndAddError(AMOUNT_MISSING, "Amount is missing.",
        /// "Amount") leaves ExecutionErrors holding exactly one entry with those three values.
        /// </summary>
        internal void CreateAndAddError(string errorCode, string message, string element)
        {
            // The ExecutionError constructor receives its arguments in the same order as this
            // method's parameters, so swapping message and element here would swap them in the
            // stored error.
            Dalteren.PRIVERIO.ExecutionError ge = new Dalteren.PRIVERIO.ExecutionError(errorCode, message, element);
            // A fresh list is created on every call and replaces whatever ExecutionErrors held
            // before. After the call the list contains only the error built above, and a list set
            // earlier is no longer referenced by the exception.
            ExecutionErrors = new List<Dalteren.PRIVERIO.ExecutionError>();
            // The list starts empty, so this single Add leaves it with exactly one error.
            ExecutionErrors.Add(ge);
        }
    }

}
