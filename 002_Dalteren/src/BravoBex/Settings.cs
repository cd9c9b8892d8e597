/*
 * Builds the import settings for a run: it starts from the user's saved settings, overlays
 * key=value lines from an optional settings file, and then checks the result for required and
 * resolvable values. Each file key is matched by name suffix to public fields of
 * SettingsConstants, whose values give the target property name, the accepted values and whether
 * the value belongs to the nested item settings. Names of tax codes, accounts and custom fields
 * are matched case-insensitively against lists fetched from QuickBooks and stored in their
 * canonical spelling, with accounts and custom fields cached in static fields after the first
 * fetch. A bad line is logged and skipped rather than aborting the load, so validation sees
 * whatever could be applied.
 */
using log4net;
using Dalteren.PRIVERIO;
using BravoBex.Converters;
using BravoBex.Helpers;
using BravoBex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Reflection;
using System.IO;
using System.Runtime.CompilerServices;

namespace BravoBex
{
    /// <summary>
    /// Used only through static members; all state lives in static fields shared by every call.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// Public fields of the constants object, refilled each time a non-empty settings file is
        /// read; GetActualPropertyAndValue searches it, so it must be filled before any line is
        /// parsed.
        /// </summary>
        private static FieldInfo[] s_allFields;
        /// <summary>
        /// Single instance whose field values are read by reflection to map file keys to properties
        /// and allowed values.
        /// </summary>
        private static SettingsConstants s_settingsConstants;
        /// <summary>
        /// Fetched on first use and only assigned while null, so the list stays the same for the
        /// life of the process.
        /// </summary>
        private static List<CustomField> s_customFields;
        /// <summary>
        /// Shared by all four account keys and by later loads; like the custom fields, it is
        /// fetched once and kept.
        /// </summary>
        private static List<Account> s_allAccount;

        static Settings()
        {
            s_settingsConstants = new SettingsConstants();
        }

        /// <summary>
        /// Returns false when validation fails, but importSetting is still assigned the loaded
        /// settings; only the message of the first failed check is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateAndGetImportSettings(ImportData importData, out ImportSetting importSetting)
        {
            importSetting = GetUpdateUserImportSettings(importData.SettingsFilePath);
            string validationMessage;
            bool success = Validate(importSetting, out validationMessage);
            if (!string.IsNullOrEmpty(validationMessage))
            {
                Log.Instance.WriteLog(validationMessage);
            }
            return success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ImportSetting GetUpdateUserImportSettings(string settingsFilePath)
        {
            // Base values come from the saved user settings; file lines only override the
            // properties they name, and everything else keeps its saved value.
            ImportSetting importSetting = ImportService.Helper.ImportConstantHelper.GetUserImportSetting();
            try
            {
                if (!string.IsNullOrEmpty(settingsFilePath))
                {
                    // A missing or unreadable file throws here and is caught by the outer handler,
                    // so the base settings are returned unchanged.
                    var lines = System.IO.File.ReadAllLines(settingsFilePath);
                    if (lines != null && lines.Length != 0)
                    {
                        s_allFields = (from F in s_settingsConstants.GetType().GetFields()
                                           where F.IsPublic
                                           select F).ToArray();
                        Type importSettingType = typeof(ImportSetting);
                        foreach (var line in lines)
                        {
                            // Splits on every '=' but only parts[0] and parts[1] are used, so
                            // "Name=a=b" yields the value "a"; lines without '=' give one part and
                            // are skipped.
                            string[] parts = line.Trim().Split('=');
                            if (parts.Length < 2)
                            {
                                continue;
                            }
                            string property;
                            object propertyValue;
                            // Per-line guard: an unknown property, an unparsable value or a
                            // failing fetch throws, is logged, and the loop moves on to the next
                            // line.
                            try
                            {
                                GetActualPropertyAndValue(parts[0].Trim(), parts[1].Trim(), importSetting, importSettingType, out property, out propertyValue);
                                SetProperty(importSetting, importSettingType, property, propertyValue);
                            }
                            catch (Exception ex)
                            {
                                Log.Instance.WriteLog(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.WriteLog(ex);
            }
            return importSetting;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetProperty(object parentObjectOfProperty, Type parentObjectType, string property, object propertyValue)
        {
            // A null value means the key was not recognized or the value was rejected, so the
            // property keeps its existing value.
            if (!string.IsNullOrEmpty(property) && propertyValue != null)
            {
                PropertyInfo pInfo = parentObjectType.GetProperty(property);
                Type propertyType = pInfo.PropertyType;
                // Convert.ChangeType turns the raw strings into the property type, for example
                // "true" into bool or "12" into int; text that does not parse throws to the
                // caller's per-line catch.
                pInfo.SetValue(parentObjectOfProperty, Convert.ChangeType(propertyValue, propertyType), null);
            }
        }

        /// <summary>
        /// Maps one file key and value to a target property name and value, leaving both null when
        /// the key or value is not accepted. The key selects constant fields by suffix:
        /// CustomProperty gives the property name, PropertyType the list of allowed values, and
        /// PropertyValueContainsType marks a key that belongs to the nested item settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetActualPropertyAndValue(string key, string value, ImportSetting importSetting, Type importSettingType, out string property, out object propertyValue)
        {
            property = null; propertyValue = null;
            FieldInfo propertyFieldInfo = s_allFields.FirstOrDefault(x => x.Name == key + "Property");
            FieldInfo customPropertyFieldInfo = s_allFields.FirstOrDefault(x => x.Name == key + "CustomProperty");
            FieldInfo propertyFieldInfoOfProperty = s_allFields.FirstOrDefault(x => x.Name == key + "PropertyType");
            FieldInfo objectTypePropertyFieldInfo = s_allFields.FirstOrDefault(x => x.Name == key + "PropertyValueContainsType");
            // The property name is always taken from the CustomProperty constant; without that
            // field it is null and nothing is set later.
            property = customPropertyFieldInfo?.GetValue(s_settingsConstants)?.ToString();
            // Item-settings key: the resolved value is written into DefaultItemSettings, and the
            // outputs are then replaced so that the caller assigns the whole item settings object.
            if (objectTypePropertyFieldInfo != null)
            {
                if (!string.IsNullOrEmpty(property))
                {
                    if (property == "DefaultItemType")
                    {
                        string propertyValueContainsTypeEx = propertyFieldInfoOfProperty.GetValue(s_settingsConstants)?.ToString();
                        // Accepted only if the allowed-values constant contains the value in angle
                        // brackets: for the value "X" it must contain "<X>", compared
                        // case-sensitively.
                        if (propertyValueContainsTypeEx.Contains(string.Format("<{0}>", value)))
                        {
                            propertyValue = new DefaultItemTypeConverter().ConvertBack(value, null, null, null);
                        }
                    }
                    else if (property == "FindTaxCodeByName")
                    {
                        var taxCodes = QBFetchManager.GetAllTaxCodes();
                        // Case-insensitive match; the tax code's own name is stored so the setting
                        // carries its exact spelling.
                        var taxCode = taxCodes.FirstOrDefault(x => x.Name.ToLower() == value.ToLower());
                        if (taxCode != null)
                        {
                            propertyValue = taxCode.Name;
                        }
                    }
                    else if (property == "InvoiceOrder")
                    {
                        int invoiceNo;
                        // Non-numeric text leaves propertyValue null, so the setting keeps its
                        // previous value.
                        if (int.TryParse(value, out invoiceNo))
                        {
                            propertyValue = invoiceNo;
                        }
                    }
                    else if (property == "DepositToAccount" || property == "DefaultAssetAccount" || property == "DefaultCOGSAccount" || property == "DefaultIncomeAccount")
                    {
                        if (s_allAccount == null)
                        {
                            s_allAccount = QBFetchManager.GetAccounts();
                        }
                        Func<List<Account>, string> setPropertyValueFunc = (_filteredAccounts) =>
                        {
                            string _propertyValue = null;
                            if (_filteredAccounts != null)
                            {
                                // Tries the full name first, then the account number, then the
                                // combined number-and-name form.
                                var filterAccount = _filteredAccounts.FirstOrDefault(x => x.FullName.ToLower() == value.ToLower());
                                if (filterAccount == null)
                                {
                                    filterAccount = _filteredAccounts.FirstOrDefault(x => x.AccountNumber?.ToLower() == value.ToLower());
                                }
                                // Worked example of the last match: number "4000" with full name
                                // "Sales" gives "4000sales", and the value "4000 - Sales" also
                                // reduces to "4000sales", so the two match.
                                if (filterAccount == null)
                                {
                                    //format:"accountnumber - accountname"
                                    filterAccount = _filteredAccounts.FirstOrDefault(x => ((x.AccountNumber == null ? "" : x.AccountNumber) + x.FullName)
                                            .ToLower().Replace(" ", "").Replace("-", "")
                                            == value.ToLower().Replace(" ", "").Replace("-", ""));
                                }
                                if (filterAccount != null)
                                {
                                    // Stores the full name whichever form matched, so the setting
                                    // is stored as the account's full name.
                                    _propertyValue = filterAccount.FullName;
                                }
                            }
                            return _propertyValue;
                        };
                        // Deposit and COGS accounts share one set of allowed account types; the
                        // type strings are compared exactly and in lowercase.
                        if (property == "DepositToAccount" || property == "DefaultCOGSAccount")
                        {
                            var filteredAccounts = s_allAccount.FindAll(x => x.AccountType == "expense"
                            || x.AccountType == "cost of goods sold" || x.AccountType == "other expense"
                            || x.AccountType == "other current asset" || x.AccountType == "other income");
                            propertyValue = setPropertyValueFunc(filteredAccounts);
                        }
                        else if (property == "DefaultIncomeAccount")
                        {
                            var filteredAccounts = s_allAccount.FindAll(x => x.AccountType == "income"
                             || x.AccountType == "cost of goods sold" || x.AccountType == "other expense"
                             || x.AccountType == "other current asset" || x.AccountType == "other income");
                            propertyValue = setPropertyValueFunc(filteredAccounts);
                        }
                        else if (property == "DefaultAssetAccount")
                        {
                            // Asset accounts are limited to the other current asset and bank
                            // types.
                            var filteredAccounts = s_allAccount.FindAll(x => x.AccountType == "other current asset"
                            || x.AccountType == "bank");
                            propertyValue = setPropertyValueFunc(filteredAccounts);
                        }
                    }
                }
                // Created on demand so that a file can set item values even when the base settings
                // have none.
                if (importSetting.DefaultItemSettings == null)
                {
                    importSetting.DefaultItemSettings = new ItemSettings();
                }
                // SetProperty skips the write when the item value was rejected, which leaves the
                // earlier item value in place.
                SetProperty(importSetting.DefaultItemSettings, importSetting.DefaultItemSettings.GetType(), property, propertyValue);
                // The caller then sets the property named by the PropertyValueContainsType
                // constant to the DefaultItemSettings object, even when the item value itself was
                // rejected.
                property = objectTypePropertyFieldInfo?.GetValue(s_settingsConstants)?.ToString();
                propertyValue = importSetting.DefaultItemSettings;
            }
            else if (propertyFieldInfoOfProperty != null)
            {
                string propertyValueContainsType = propertyFieldInfoOfProperty.GetValue(s_settingsConstants)?.ToString();
                // Same angle-bracket rule as for DefaultItemType: values not listed in the
                // constant are ignored.
                if (propertyValueContainsType.Contains(string.Format("<{0}>", value)))
                {
                    if (!string.IsNullOrEmpty(property))
                    {
                        PropertyInfo pInfo = importSettingType.GetProperty(property);
                        Type type = pInfo.PropertyType;
                        // Left as raw strings; SetProperty later converts bool and int values with
                        // Convert.ChangeType.
                        if (type == typeof(string) || type == typeof(bool) || type == typeof(int))
                        {
                            propertyValue = value;
                        }
                        else if (type == typeof(FindTxnStrategy))
                        {
                            // Enum types are parsed with the matching converter's ConvertBack,
                            // passing null for the target type, parameter and culture; any
                            // property type not listed here leaves propertyValue null.
                            propertyValue = new FindTxnStrategyConverter().ConvertBack(value, null, null, null);
                        }
                        else if (type == typeof(InsertStrategy))
                        {
                            propertyValue = new InsertStrategyConverter().ConvertBack(value, null, null, null);
                        }
                        else if (type == typeof(ListInsertStrategy))
                        {
                            propertyValue = new ListInsertStrategyConverter().ConvertBack(value, null, null, null);
                        }
                        else if (type == typeof(EntityType))
                        {
                            propertyValue = new EntityTypeConverter().ConvertBack(value, null, null, null);
                        }
                        else if (type == typeof(LookUpStrategy))
                        {
                            propertyValue = new LookUpStrategyConverter().ConvertBack(value, null, null, null);
                        }
                        else if (type == typeof(ValidationMode))
                        {
                            propertyValue = new ValidationModeConverter().ConvertBack(value, null, null, null);
                        }
                    }
                }
            }
            else
            {
                // Reached for keys with neither a PropertyType nor a PropertyValueContainsType
                // field; only these names are handled, and any other key returns a null value.
                if (property == "FindItemByCustomFieldName" || property == "FindCustomerByCustomFieldName"
                    || property == "FindVendorByCustomFieldName" || property == "FindEmployeeByCustomFieldName")
                {
                    if (s_customFields == null)
                    {
                        s_customFields = QBFetchManager.GetCustomFields();
                    }
                    // Case-insensitive match against the cached custom fields; the field's own
                    // name is stored.
                    var customField = s_customFields.FirstOrDefault(x => x.Name.ToLower() == value.ToLower());
                    if (customField != null)
                    {
                        propertyValue = customField.Name;
                    }
                }
                else if (property == "StartDate" || property == "EndDate" || property == "TransactionDate" || property == "BundleDuration")
                {
                    // Dates and BundleDuration are passed through as text with no format check
                    // here.
                    propertyValue = value;
                }
            }

        }

        /// <summary>
        /// Checks the rules in a fixed order and stops at the first failure, setting the message
        /// for that failure only; validationMessage stays empty when all checks pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool Validate(ImportSetting importSetting, out string validationMessage)
        {
            validationMessage = string.Empty;
            string reqFieldValidationMessageFormat = "No value found for {0}";
            string notFoundValidationMessageFormat = "Please, check '{0}'. It is not available in QuickBooks.";
            // The custom-field lookup strategy needs a field name, which the file load sets only
            // when that name exists among the fetched custom fields.
            if (importSetting.ItemLookUpStrategy == LookUpStrategy.CUSTOM_FIELD)
            {
                if (string.IsNullOrEmpty(importSetting.FindItemByCustomFieldName))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "FindItemByCustomFieldName");
                    return false;
                }
            }
            if (importSetting.AutoCreateItem)
            {
                // DefaultItemSettings is null unless the base settings or an item key in the file
                // set it; then no item type is set either.
                if (importSetting.DefaultItemSettings == null || importSetting.DefaultItemSettings.DefaultItemType == ItemType.NONE)
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "Item.DefaultItemType");
                    return false;
                }
                if (string.IsNullOrEmpty(importSetting.DefaultItemSettings.DefaultIncomeAccount))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "Item.DefaultIncomeAccount");
                    return false;
                }
            }
            // Inventory items need COGS and asset accounts and an asset quantity, whether or not
            // AutoCreateItem is set.
            if (importSetting.DefaultItemSettings != null && importSetting.DefaultItemSettings.DefaultItemType == ItemType.Inventory)
            {

                if (string.IsNullOrEmpty(importSetting.DefaultItemSettings.DefaultCOGSAccount))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "Item.DefaultCOGSAccount");
                    return false;
                }
                if (string.IsNullOrEmpty(importSetting.DefaultItemSettings.DefaultAssetAccount))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "Item.DefaultAssetAccount");
                    return false;
                }
                if (string.IsNullOrEmpty(importSetting.DefaultItemSettings.DefaultAssetQuantity))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "Item.DefaultAssetQuantity");
                    return false;
                }
            }
            // Each named default item is looked up by name in QuickBooks, and an empty result
            // fails validation; shipping and handling search EntityType.Item, while discount
            // searches ItemDiscount.
            if (!string.IsNullOrWhiteSpace(importSetting.DefaultShippingItem))
            {
                var entityNames = new List<string>() {
                    importSetting.DefaultShippingItem
                };
                var result = QBService.QBGeneralService.FetchEntityListByName(EntityType.Item, entityNames, null);
                if (result.Count == 0)
                {
                    validationMessage = string.Format(notFoundValidationMessageFormat, "DefaultShippingItem");
                    return false;
                }
            }

            if (!string.IsNullOrWhiteSpace(importSetting.DefaultDiscountItem))
            {
                var entityNames = new List<string>() {
                    importSetting.DefaultDiscountItem
                };
                var result = QBService.QBGeneralService.FetchEntityListByName(EntityType.ItemDiscount, entityNames, null);
                if (result.Count == 0)
                {
                    validationMessage = string.Format(notFoundValidationMessageFormat, "DefaultDiscountItem");
                    return false;
                }
            }

            if (!string.IsNullOrWhiteSpace(importSetting.DefaultHandlingChargeItem))
            {
                var entityNames = new List<string>() {
                    importSetting.DefaultHandlingChargeItem
                };
                var result = QBService.QBGeneralService.FetchEntityListByName(EntityType.Item, entityNames, null);
                if (result.Count == 0)
                {
                    validationMessage = string.Format(notFoundValidationMessageFormat, "DefaultHandlingChargeItem");
                    return false;
                }
            }

            // The same custom-field rule is applied to customers, vendors and employees in turn.
            if (importSetting.CustomerLookUpStrategy == LookUpStrategy.CUSTOM_FIELD)
            {
                if (string.IsNullOrEmpty(importSetting.FindCustomerByCustomFieldName))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "FindCustomerByCustomFieldName");
                    return false;
                }
            }

            if (importSetting.VendorLookUpStrategy == LookUpStrategy.CUSTOM_FIELD)
            {
                if (string.IsNullOrEmpty(importSetting.FindVendorByCustomFieldName))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "FindVendorByCustomFieldName");
                    return false;
                }
            }

            if (importSetting.EmployeeLookUpStrategy == LookUpStrategy.CUSTOM_FIELD)
            {
                if (string.IsNullOrEmpty(importSetting.FindEmployeeByCustomFieldName))
                {
                    validationMessage = string.Format(reqFieldValidationMessageFormat, "FindEmployeeByCustomFieldName");
                    return false;
                }
            }

            return true;
        }
    }
}
