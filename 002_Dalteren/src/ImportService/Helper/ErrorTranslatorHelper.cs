/*
 * Converts a raw error message from an import request into a list of ExecutionError objects.
 * TranslateError strips "(ErrCode:N)" markers and double quotes, then tries a fixed order of
 * tests: the unsupported-feature phrase, the object-processing phrase, the unbalanced journal
 * entry phrase, a date out of range, and finally the first errorStore key that occurs in the text.
 * Table entries are string arrays read by GetExecutionError: index 1 is a code looked up in
 * ErrorConstants.errors, index 2 is the message used when that code has no template, and index 0
 * becomes the third ExecutionError argument. Each branch adds at most one error, and the fallback
 * adds one only when nothing matched, so a returned list holds exactly one error.
 */
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ImportService.Helper
{
    class ErrorTranslatorHelper
    {
        /// <summary>
        /// Codes "300" and "302" put the builder's FieldName in front of the template with no
        /// separator, while every other code puts a space and the builder's Name after the
        /// template.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string CreateErrorMsg(BuilderContext builderContext, string errorCode)
        {
            if (errorCode == "300" || errorCode == "302")
                return builderContext.FieldName + ErrorConstants.errors[errorCode];
            else
                return ErrorConstants.errors[errorCode] + " " + builderContext.Name;
        }

        /// <summary>
        /// This text is both a substring test in TranslateError and a key of errorStore, which the
        /// default case of the entity switch looks up directly.
        /// </summary>
        private static string FEATURE_NOT_SUPPORTED = "This Feature is not supported in this Version of the company file.";
        /// <summary>
        /// Like FEATURE_NOT_SUPPORTED, this text serves as a phrase test and as an errorStore key.
        /// </summary>
        private static string MULTIPLE_AR_AP = "There was an error when processing an object";
        /// <summary>
        /// Besides being matched, this text is the message used when the request has no validation
        /// message of its own.
        /// </summary>
        private static string JE_NOT_BALANCED = "This journal entry is invalid: The transaction amounts do not add up to zero.";

        /// <summary>
        /// Keys are matched as substrings of the cleaned message, so a short key such as "20" also
        /// matches a message containing "1205". The two phrase keys can never be reached by that
        /// loop, because any message containing them is handled by an earlier branch. A third
        /// element is read only when the code in element 1 has no entry in ErrorConstants.errors.
        /// </summary>
        private static Dictionary<string, string[]> errorStore = new Dictionary<string, string[]>{
                { "-6132", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.MultipleOrNoInstancesAreFound} },
                { "10007", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.AccountingPeriodError} },
                { "80040438", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.AccountingPeriodError} },
                { "130", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.AccountingPeriodError} },
                { "80040400", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.RestrictedAccess} },
                { "80040413", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.ObjectIsInUse} },
                { "-3200", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.ObjectIsInUse} },
                { "3270", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.FeatureNotSupported} },
                { "-3176", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.FeatureNotSupported} },
                { "80040423", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.BankingIssue} },
                { "80040420", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.BankingIssue} },
                { "20", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.CustomField} },
                { "400", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.BillingError1} },
                { "80040557", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.BillingError2} },
                { "10370", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.VendorNameCustomerNamePass} },
                { "10170", new string[] {"", DalteRenTransactionConstants.ExecutionErrorCode.TaxAdjustedNotBalanced} },
                { FEATURE_NOT_SUPPORTED, new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.QBVersionNeeded } },
                { "3372", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.QBVersionNeeded } },
                { "3350", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.QBVersionNeeded } },
                { "3370", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.RequestNotPermitted, "The current user does not have permission to access the requested report." } },
                { "10043", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.RequestNotPermitted, "The current user does not have permission to access the requested report." } },
                { "80040402", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.CurrentUserInvalid, "The current user is invalid. Check Internal ReadMe to fix this." } },
                { "401", new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.CustomFieldMismatch,
                                        DalteRenTransactionConstants.ExecutionErrorMessage.CustomFieldMissing } },
                { MULTIPLE_AR_AP, new string[] { "", DalteRenTransactionConstants.ExecutionErrorCode.FeatureMissing } }
            };
        /// <summary>
        /// Keyed by entity type name; both inventory item kinds map to the same error.
        /// </summary>
        private static Dictionary<string, string[]> featureNotSupported = new Dictionary<string, string[]>{
                { EntityType.ItemInventoryAssembly.ToString(), new string[] { "", EntityError.ItemRecieversNotSupported } },
                { EntityType.Item.ToString(), new string[] { "", EntityError.ItemRecieversNotSupported } }

            };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ExecutionError> TranslateError(ImportJob job, string errorMessage, string requestId = null)
        {
            // Null becomes empty so the Contains tests cannot throw. The untouched original is
            // kept for the fallback, with its ErrCode markers and quotes still in it.
            errorMessage = errorMessage ?? "";
            var orgErrorMessage = errorMessage;

            List<ExecutionError> executionErrors = new List<ExecutionError>();

            if (errorMessage.Contains("(ErrCode"))
            {
                // For example, "Save failed (ErrCode:-3200)" becomes "Save failed ". The pattern
                // requires a non-zero first digit, so "(ErrCode:0)" is left in place.
                errorMessage = Regex.Replace(errorMessage, "\\(ErrCode:-?[1-9][0-9]*\\)", "");
            }
            // Every double quote is removed before matching, so the phrase tests and the message
            // copied into an error see the text without quotes.
            errorMessage = errorMessage.Replace("\"", "");

            if (errorMessage.Contains(FEATURE_NOT_SUPPORTED))
            {
                ExecutionError executionError = null;
                // Item and ItemInventoryAssembly jobs get the entity-specific error, and all other
                // entities get the generic unsupported-feature entry.
                switch (job.JobContext.Entity)
                {
                    case EntityType.Item:
                        executionError = GetExecutionError(featureNotSupported[EntityType.Item.ToString()]);
                        break;
                    case EntityType.ItemInventoryAssembly:
                        executionError = GetExecutionError(featureNotSupported[EntityType.ItemInventoryAssembly.ToString()]);
                        break;
                    default:
                        executionError = GetExecutionError(errorStore[FEATURE_NOT_SUPPORTED]);
                        break;
                }
                executionErrors.Add(executionError);
            }
            else if (errorMessage.Contains(MULTIPLE_AR_AP))
            {
                ExecutionError executionError = null;
                // Deposits skip the template lookup: the error carries the FeatureMissing code
                // with the phrase itself as its message, and null instead of "" as the third
                // argument.
                if (job.JobContext.Entity == EntityType.Deposit)
                    executionError = new ExecutionError(DalteRenTransactionConstants.ExecutionErrorCode.FeatureMissing,
                        MULTIPLE_AR_AP, null);
                else
                    executionError = GetExecutionError(errorStore[MULTIPLE_AR_AP]);
                executionErrors.Add(executionError);
            }
            else if (errorMessage.Contains(JE_NOT_BALANCED))
            {
                // The request's own validation message, when it is non-empty, replaces the generic
                // unbalanced-entry text.
                string customMessage = job.RequestMap[requestId]?.ValidationMessage;
                if (string.IsNullOrEmpty(customMessage))
                    customMessage = JE_NOT_BALANCED;
                ExecutionError executionError = new ExecutionError(DalteRenConstants.QBErrorCode.JournalEntryTransNotBalanced,
                    customMessage, null);
                executionErrors.Add(executionError);
            }
            else if (errorMessage.Contains("Date") && errorMessage.Contains("out of range"))
            {
                string message = "Date Field is Null";
                ExecutionError executionError = new ExecutionError(DalteRenTransactionConstants.ExecutionErrorCode.DateRangeError,
                    message, null);
                executionErrors.Add(executionError);
            }
            else
            {
                // The first key found in the dictionary's enumeration order wins, and the break
                // keeps the list to a single error.
                foreach (string key in errorStore.Keys)
                {
                    if (errorMessage.Contains(key))
                    {
                        ExecutionError error = GetExecutionError(errorStore[key], job);
                        // When the code's template is empty, the cleaned message is used, so the
                        // error still carries the text that was received.
                        if (error != null && string.IsNullOrEmpty(error.Message))
                            error.Message = errorMessage;
                        executionErrors.Add(error);
                        break;
                    }
                }
            }
            // Nothing matched: the error has an empty code and the original, uncleaned message.
            if (executionErrors.Count == 0)
            {
                var error = GetExecutionError(new string[] { "", "", orgErrorMessage });
                executionErrors.Add(error);
            }

            return executionErrors;
        }

        /// <summary>
        /// Element 1 selects a template from ErrorConstants.errors. For
        /// MultipleOrNoInstancesAreFound with job custom fields that have a format string, the
        /// field names are joined with commas and formatted into the template; for example, fields
        /// named Region and Tier give "Region,Tier". Codes without a template take the message from
        /// element 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ExecutionError GetExecutionError(string[] errorParams, ImportJob importJob = null)
        {
            string errorCode = errorParams[1];
            string message = null;
            if (!string.IsNullOrEmpty(errorCode) && ErrorConstants.errors.ContainsKey(errorCode))
            {
                if (errorCode == DalteRenTransactionConstants.ExecutionErrorCode.MultipleOrNoInstancesAreFound &&
                    importJob != null && importJob.CustomFields != null)
                {
                    List<CustomField> customFields = importJob.CustomFields.FindAll(x => x.FieldFormateString != string.Empty);
                    if (customFields.Count > 0)
                        message = string.Format(ErrorConstants.errors[errorCode], string.Join(",", customFields.Select(x => x.Name)));
                    else
                        message = ErrorConstants.errors[errorCode];
                }
                else
                    message = ErrorConstants.errors[errorCode];
            }
            else
                message = errorParams[2];
            // Element 0 of the array is passed as the third constructor argument.
            return new ExecutionError(errorCode, message, errorParams[0]);
        }
    }
}
