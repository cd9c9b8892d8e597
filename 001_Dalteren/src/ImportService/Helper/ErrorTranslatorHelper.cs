/*
 * Turns raw error text from import requests into ExecutionError lists, and saves and loads import
 * settings. TranslateError normalises the message and tries four fixed substring cases in order.
 * If none applies, it scans errorStore for the first key the message contains. Each path builds
 * its error through GetExecutionError, which looks up the stored code in ErrorConstants.errors or
 * falls back to the stored text. When nothing matches, the unaltered original message becomes the
 * error, so a call always returns exactly one entry. ImportConstantHelper reads and writes the
 * saved ImportSetting through the file persistence service and falls back to built-in defaults
 * when nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using ImportService.PRIVERIO;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ImportService.Helper
{
  internal class ErrorTranslatorHelper
  {
    /// <summary>
    /// These three substrings are checked against the quote-stripped message before the errorStore
    /// scan; the first two are also keys into errorStore.
    /// </summary>
    private static string FEATURE_NOT_SUPPORTED = "feature is not supported";
    private static string MULTIPLE_AR_AP = "same reference number as existed Accounts Receivable transaction or Accounts Payable transaction";
    private static string JE_NOT_BALANCED = "transaction does not balance";

    /// <summary>
    /// Maps a substring of the incoming message to a parameter array for GetExecutionError. Element
    /// 1 is tried as an ErrorConstants.errors key and otherwise used as the message text; element 0
    /// is passed as the third ExecutionError argument. Keys are plain substrings, so a short key
    /// such as BillId matches anywhere in the message.
    /// </summary>
    private static Dictionary<string, string[]> errorStore = new Dictionary<string, string[]>{
      {"Incompatible Unit of Measure Usage", new string[] {"", "The selected Unit of Measure does not match the Purchase or Sales Unit of Measure values. Please change the Unit of Measure in the Extended Product Information settings for the imported (InventoryItem) to a format that matches the imported data or the importing from Quickbooks Online */"}},
      {"Class name is too long", new string[] {"", "Maximum length of class name is 31. Please update name in QuickBooks and retry."}},
      { "Name of List Element is too long", new string[]{"","Maximum length of class name is 31. Please update name in QuickBooks and retry."} },
      {"Cannot start import before JE is imported", new string[]{"", "You have not imported the Journal Entries for each of your Bank Statements before importing your Credit Card or Bank statement."}},
      { "is more than the maximum size of", new string[]{"","The string length exceeds Quickbook Max limit"} },
      { "We did not find an existing physical unit of measure", new string[]{"","Create an UnitOfMeasure Sets with Related UnitOfMeasure(s) for 'Base Unit of Measure (eg; BOX[Relationship: 10] EACH[Multiply to Base]) in Quickbook Online or Update & Map Unit of Measure to QBD name if it exist. "}},
      {"feature is not supported", new string[] {"","This feature is currently not supported. Please contact support. We'll see if we can add it soon." }},
      { "Invalid Reference to External id", new string[]{"","Id not matching in Quickbook For Entity - TaxRate."}},
      { "This name is already used by another item. Please review your item list in QuickBooks before importing this invoice.", new string[]{"","This name is already used by another item. Please review your item list in QuickBooks before importing this invoice."}},
      { "Duplicate Name Error: ", new string[]{"","The customer/vendor/employee already exist with the same name."} },
      {"Non-Inventory cannot participate in Inventory transactions", new string[]{"","You can only use Inventory items in Purchase Orders. Please change your item to an inventory item in QuickBooks before importing this file." }},
      {"We did not find an existing unit of measure from the one we expected", new string[]{"","Create an UnitOfMeasure Sets with Related UnitOfMeasure(s) for 'Base Unit of Measure (eg; BOX[Relationship: 10] EACH[Multiply to Base]) in Quickbook Online or Update & Map Unit of Measure to QBD name if it exist."}},

      {"Reached max limit of AP - Line", new string[]{"","Reached max limit of AP - Line Per Transaction (300)."}},
      {"Reached Max limit of Item - Line", new string[]{"","Reached max limit of Item - Line Per Transaction (300)."}},
      {"Reached Max limit of Expense-Line", new string[]{"","Reached max limit of Expense - Line Per Transaction (300)."}},
      {"Invalid Class Id", new string[]{ "Class Reference(if provided) is not matching in Quickbook Online.","Class Id is not matching in Quickbook Online"}},

        {"BillId", new string[]{"","'The transaction (row) you are looking at was unable to be imported because of an invalid reference number. We only allow A-Z ,a-z ,0-9 , '@' and '&' and '/' and '#' and '.' .Please click here for help" } },

        {"InvoiceId", new string[]{"","The transaction (row) you are looking at was unable to be imported because of an invalid reference number.We allow A-Z, 0-9 and, special characters & , $ @ , ( ) @ . ‘ -’  '/' and '#'.Please click here for help." } },

        {"ReferenceNumber", new string[]{"","'The transaction (row) you are looking at was unable to be imported because of an invalid reference number.We allow A-Z, 0-9 ,special characters '. @ – &' and '#'.Please click here for help" } },

        {"Invalid Numeric", new string[]{"","The transaction (row) you are looking at was unable to be imported because of an invalid Amount.'For Deposit Import: Amount should not be empty or negative'" } },

        { MULTIPLE_AR_AP, new string[] {"", QBErrorCollection.UNABLE_TO_POST_DEPOSIT }},

        {"account is hidden", new string[]{"","'The transaction (row) you are looking at was unable to be imported because the Account Type is hidden in QuickBooks'" } },

        {"It's possible for a user list to have a duplicate element", new string[]{"","This error may have occured either because the Customer/Vendor/Employee/Account/Class/Product Name in CSV is already present in Quickbooks" } },
        {"Reached the maximum number of 999 sub-accounts for a single parent account.", new string[] {"", "The account reached the maximum number of sub-accounts" }},
        {"We did not find an existing tax group with the same item list.", new string[] {"", "You cannot create a tax group for the tax agency you have selected because the tax agency already belongs to another tax group. Tax agencies cannot belong to more than one tax group in QuickBooks." }},
        {"One or more request has(have) failed Unable to create", new string[] {"", "Unable to create item in quickbooks. Please contact our support." }},
        {"Reached the maximum allowed accounts and sub-accounts", new string[] {"", "Your QuickBooks Chart of Account can have maximum of 5,000 accounts/sub-accounts. Please reduce active number of accounts/sub-accounts to proceed" }}
    };

    /// <summary>
    /// Replaces the generic feature-not-supported entry for Item and ItemInventoryAssembly jobs;
    /// the keys are the names EntityType.ToString() produces for those two values.
    /// </summary>
    private static Dictionary<string, string[]> featureNotSupported = new Dictionary<string, string[]>{
      {"Item", new string[] {"", "Log into the Web App and select the entities you'd like to import (under new imports). Please note, Services and Non Inventory items only update their name and sales the associated sales price. The cost price, income and expense accounts are not affected for these types of items." }},
      {"ItemInventoryAssembly", new string[] {"", "Log into the Web App and select the entities you'd like to import (under new imports). Please note, Services and Non Inventory items only update their name and sales the associated sales price. The cost price, income and expense accounts are not affected for these types of items." }}
    };

    /// <summary>
    /// Builds a message from ErrorConstants.errors text and the builder context; errorCode is used
    /// directly as the lookup key.
    /// </summary>
    internal static string CreateErrorMsg(BuilderContext builderContext, string errorCode)
    {
      // For these two codes the field name comes first with no separator, e.g. FieldName "Amount"
      // followed directly by the constant text. Every other code puts the constant first and
      // appends ": " plus the context Name.
      if (errorCode == BuilderContext.ERROR_DATE_VALUE_EMPTY || errorCode == BuilderContext.ERROR_COLUMN_TYPE_INVALID)
        return builderContext.FieldName + ErrorConstants.errors[errorCode];
      return ErrorConstants.errors[errorCode] + ": " + builderContext.Name;
    }

    public static List<ExecutionError> TranslateError(ImportJob job, string errorMessage, string requestId = null)
    {
      // A null message is treated as empty so the Contains checks cannot fail on null; the
      // untouched original is kept for the fallback at the end.
      errorMessage = errorMessage ?? "";
      string orgErrorMessage = errorMessage;
      var errors = new List<ExecutionError>();

      if (errorMessage.Contains("System.Web.Http.HttpResponseException:"))
      {
        // (?s) lets the dot span line breaks, and the greedy .* removes everything up to the last
        // ErrorMessage":" so only the text after it remains.
        errorMessage = Regex.Replace(errorMessage, "(?s).*ErrorMessage\":\"", "");
      }
      // All double quotes are removed, so every later match runs on quote-free text; none of the
      // keys contain double quotes.
      errorMessage = errorMessage.Replace("\"", "");
      if (errorMessage.Contains(FEATURE_NOT_SUPPORTED))
      {
        ExecutionError error = null;
        // Item and ItemInventoryAssembly jobs get their own guidance text; every other entity
        // falls back to the generic errorStore entry.
        switch (job.JobContext.Entity)
        {
          case EntityType.Item:
            error = GetExecutionError(featureNotSupported[EntityType.Item.ToString()]);
            break;
          case EntityType.ItemInventoryAssembly:
            error = GetExecutionError(featureNotSupported[EntityType.ItemInventoryAssembly.ToString()]);
            break;
          default:
            error = GetExecutionError(errorStore[FEATURE_NOT_SUPPORTED]);
            break;
        }
        errors.Add(error);
      }
      else if (errorMessage.Contains(MULTIPLE_AR_AP))
      {
        ExecutionError error = null;
        // Deposit jobs get the deposit code with the matched substring itself as the message.
        // Other entities go through the errorStore entry, whose element 1 is that same code
        // constant, so its text comes from ErrorConstants.errors when that key exists.
        if (job.JobContext.Entity == EntityType.Deposit)
        {
          error = new ExecutionError(QBErrorCollection.UNABLE_TO_POST_DEPOSIT, MULTIPLE_AR_AP, null);
        }
        else
        {
          error = GetExecutionError(errorStore[MULTIPLE_AR_AP]);
        }
        errors.Add(error);
      }
      else if (errorMessage.Contains(JE_NOT_BALANCED))
      {
        // The validation message recorded for this requestId is preferred; the fixed text is used
        // only when it is null or empty.
        string message = job.RequestMap[requestId]?.ValidationMessage;
        if(string.IsNullOrEmpty(message))
          message = "Importing into your Quickbooks are failing because you are trying to post a negative AP transaction. Quickbooks doesn't support critain bill.com AP transactions that have a combination of bill + Payment debit and credit to Quickbooks Expense account(s). Unfortunately, you will likely need to import this AP transaction manually. We'll see if we can fix this issue in the future."; 
          ExecutionError error = new ExecutionError(QBErrorCollection.STATUS_ENTRY_NOT_BALANCED, message, null);
        errors.Add(error);
      }
      else if (errorMessage.Contains("The POST SD API call failed") && errorMessage.Contains("name of the table is too long"))
      {
        // This case needs both substrings to be present and uses its own code string rather than
        // an errorStore entry.
        var message = "Sorry. Due to a technical limitiation, your Quickbooks Payee Address (street, Number, Zip, etc) fields are too long for Payment import (Quickbooks only allows a total of 32 characters across all payee address fields). Please Shorten your Account Payable Payee address fields to 32 characters total, and import again. For example; instead of Oak Drive, 1234, use Oak DR #1, zip, Atlanta, GA (32 characters).";
        var error = new ExecutionError("GENERIC_CUSTOM_UPSERT_TOO_MANY_WHITESPACE", message, null);
        errors.Add(error);
      }
      else
      {
        // Only the first key, in the dictionary's enumeration order, that the message contains
        // produces an error; the break stops the scan, so a message holding several keys still
        // yields one error. The job is passed so the W-00024 code can list custom field names.
        foreach (var key in errorStore.Keys)
        {
          if (errorMessage.Contains(key))
          {
            var error = GetExecutionError(errorStore[key], job);
            // An empty resolved message is replaced with the normalised incoming text rather than
            // left blank.
            if (error != null && string.IsNullOrEmpty(error.Message))
            {
              error.Message = errorMessage;
            }
            errors.Add(error);
            break;
          }
        }
      }

      if (errors.Count == 0)
      {
        // Element 1 is empty, so GetExecutionError takes element 2, the original unstripped
        // message, as the text, with an empty code.
        ExecutionError error = GetExecutionError(new string[] { "", "", orgErrorMessage });
        errors.Add(error);
      }

      return errors;
    }

    /// <summary>
    /// Resolves a parameter array into an ExecutionError. Element 1 is the code; when it is a key
    /// of ErrorConstants.errors the message comes from there, otherwise from element 2 if present,
    /// else from element 1 itself. Element 0 is passed unchanged as the third constructor argument.
    /// </summary>
    private static ExecutionError GetExecutionError(string[] errorParams, ImportJob importJob = null)
    {
      string code = errorParams[1];
      string message = null;

      if (!string.IsNullOrEmpty(code) && ErrorConstants.errors.ContainsKey(code))
      {
        // The W-00024 text is used as a format string. The names of custom fields whose
        // FieldFormateString is not "invalid" are comma-joined into it: fields named Tax and Fee
        // give the argument "Tax,Fee". With no such fields the template is used as it stands.
        if (code == "W-00024" && importJob != null && importJob.CustomFields != null)
        {
          var chargeCodes = importJob.CustomFields.FindAll(x => x.FieldFormateString != "invalid" );
          if(chargeCodes.Count > 0)
            message = string.Format(ErrorConstants.errors[code], string.Join(",", chargeCodes.Select(x=> x.Name)));
          else
            message = ErrorConstants.errors[code];
        }
        else
        {
          message = ErrorConstants.errors[code];
        }
      }
      else
      {
        // Example: {"", "Text"} yields code and message both "Text"; {"", "", "Original"} yields
        // an empty code and the message "Original".
        message = errorParams.Length > 2 ? errorParams[2] : errorParams[1];
      }

      return new ExecutionError(code, message, errorParams[0]);
    }
  }

  /// <summary>
  /// Exception holding an error code and message as separate properties, set by the constructor for
  /// the catcher to read.
  /// </summary>
  public class FieldException : Exception
  {
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }

    public FieldException(string errorCode, string errorMessage)
    {
      ErrorCode = errorCode;
      ErrorMessage = errorMessage;
    }
  }

  /// <summary>
  /// Loads, defaults and saves the user's ImportSetting, stored as one file under the CSV import
  /// folder.
  /// </summary>
  public class ImportConstantHelper
  {
    private static ImportSetting GetDefaultImportSetting()
    {
      // Defaults: dates are read as MM/dd/yyyy and transactions are found by reference number.
      // Items, customers, vendors, employees, accounts and classes are auto-created and looked up
      // by full name. Processing continues on errors, and 20 columns are auto-created.
      var userDefaultImportSetting = new ImportSetting()
      {
        ApplyTxnNoFromFile = true,
        DateFormat = "MM/dd/yyyy",
        FindTxnStrategy = FindTxnStrategy.BY_REF_NO,
        InsertStrategy = InsertStrategy.DUPLICATE,
        ListInsertStrategy = ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE,
        AutoCreateItem = true,
        ItemLookUpStrategy = LookUpStrategy.FULL_NAME,
        DefaultItemSettings = new ItemSettings()
        {
          DefaultItemType = ItemType.NONE
        },
        AutoCreateCustomer = true,
        CustomerLookUpStrategy = LookUpStrategy.FULL_NAME,
        FindCustomerByCustomFieldName = CommonConstants.FindCustomerByCustomFieldName_DEFAULT,
        AutoCreateVendor = true,
        VendorLookUpStrategy = LookUpStrategy.FULL_NAME,
        FindVendorByCustomFieldName = CommonConstants.FindCustomerByCustomFieldName_DEFAULT,
        AutoCreateEmployee = true,
        EmployeeLookUpStrategy = LookUpStrategy.FULL_NAME,
        FindEmployeeByCustomFieldName = CommonConstants.FindCustomerByCustomFieldName_DEFAULT,
        ApplyCustomerPriceLevel = false,
        AutoCreateAccount = true,
        AutoCreateClass = true,
        DefaultJournalNameEntity = EntityType.BankStatement,
        DefaultDepositNameEntity = EntityType.BankStatement,
        ApplyPayment = false,
        ProcessEachLineSeparately = false,
        ApplyNegation = false,
        ValidationMode = ValidationMode.ContinueOnError,
        AutoCreatedColumnsSize = 20,
        EnableQBOMigration = false,
        TaxCodeLookUpStrategy = LookUpStrategy.FULL_NAME,
        ClassLookUpStrategy = LookUpStrategy.FULL_NAME
      };

      return userDefaultImportSetting;
    }

    public static ImportSetting GetUserImportSetting()
    {
      // Unlike GetUserSavedImportSetting, this never returns null. A null result, or a stored
      // object that is not an ImportSetting, yields the defaults, and the result is then written
      // back.
      ImportSetting userSavedImportSetting = Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(CommonConstants.Folder_CsvImport,CommonConstants.File_ImportSetting_Name, typeof(ImportSetting)) as ImportSetting;
      if (userSavedImportSetting == null)
      {
        userSavedImportSetting = GetDefaultImportSetting();
      }
      // A stored size of 0 is replaced with the same 20 that GetDefaultImportSetting uses.
      if (userSavedImportSetting.AutoCreatedColumnsSize == 0)
      {
        userSavedImportSetting.AutoCreatedColumnsSize = 20;
      }
      //resave setting.
      Dalteren.Common.ServiceFactory.FilePersistenceService.AddFile(CommonConstants.Folder_CsvImport, CommonConstants.File_ImportSetting_Name, userSavedImportSetting);
      return userSavedImportSetting;
    }
    private static List<Account> GetAccounts()
    {
      var existingAccounts = new List<Account>();
      // Only the Name field is requested and results are sorted by FullName; any exception from
      // the fetch is swallowed and an empty list is returned.
      try
      {
        var items = QBService.QBGeneralService.FetchEntityList(EntityType.Account,
          new List<string>() { "Name" });
        existingAccounts = items.Select(x => x as Account).OrderBy(y => y.FullName).ToList();
      }
      catch (Exception)
      {
      }
      return existingAccounts;
    }
    public static ImportSetting GetUserSavedImportSetting()
    {
      // Returns the stored setting as-is, or null when no ImportSetting is stored; no defaults are
      // applied.
      return Dalteren.Common.ServiceFactory.FilePersistenceService.GetFile(CommonConstants.Folder_CsvImport, CommonConstants.File_ImportSetting_Name, typeof(ImportSetting)) as ImportSetting;
    }

    public static void SaveImportSetting(ImportSetting importSetting)
    {
      // Fills a missing date format, then delegates with no callback.
      if(string.IsNullOrEmpty(importSetting.DateFormat))
        importSetting.DateFormat = "MM/dd/yyyy";
      SaveImportSetting(importSetting, null);
    }


    public static void SaveImportSetting(ImportSetting importSetting, Action action)
    {
      if (string.IsNullOrEmpty(importSetting.DateFormat))
        importSetting.DateFormat = "MM/dd/yyyy";

      // A non-empty UserVersion is passed to the session manager before the file is written; the
      // callback, if any, goes to AddFile.
      if (!string.IsNullOrEmpty(importSetting.UserVersion))
      {
        QBService.QBSessionManager.SetUserQbVersion(importSetting.UserVersion);
      }
      Dalteren.Common.ServiceFactory.FilePersistenceService.AddFile(CommonConstants.Folder_CsvImport, CommonConstants.File_ImportSetting_Name, importSetting, action);
    }
  }

  /// <summary>
  /// Has no members of its own; only its type tells it apart from other exceptions.
  /// </summary>
  class ImportInterruptedException : Exception
  {
  }
}
