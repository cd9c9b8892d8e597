/*
 * Maps entity names and imported record objects to PRIVERIO.EntityType values and resolves help
 * URLs. Names are looked up in Manager.WikiManager with keys made of the entity text, a pipe and a
 * ResourcesName field. Bill payment, statement and item records are classified by their own fields
 * without a lookup. Any other object falls back to the lookup by its ToString text. The class also
 * holds shared string settings and the common application data folder.
 */
using System;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    /// <summary>
    /// All constant values that can be used in the app should be added here. 
    /// </summary>
    public static class Constants
    {
        public static string GROUP_EXPORT_TEMPLATE = "@@/";

        public static string DEFAULT_DATE_CONFIG = "yyyy-mm-dd,1init yyyy-mm-dd,mm/dd/yyyy,dd/mm/yyyy";


        /// <summary>
        /// Returns the looked-up URL, or Properties.Resources.LearnMoreURL when the lookup gives
        /// null or an empty string.
        /// </summary>
        public static string GetEntityURL(string entity)
        {
            string url = Manager.WikiManager.GetValue(entity + "|" + ResourcesName.URL);
            if (string.IsNullOrEmpty(url))
            {
                return Properties.Resources.LearnMoreURL;
            }
            return url;
        }

        public static PRIVERIO.EntityType ConvertToEntity(string entity)
        {
            string par = Manager.WikiManager.GetValue(entity + "|" + ResourcesName.EntityName);
            return (PRIVERIO.EntityType)Enum.Parse(typeof(PRIVERIO.EntityType), value, true);
        }

        public static PRIVERIO.EntityType ConvertToEntity(object entity)
        {
            // Checks run in order and the first matching type wins. A BillPaymentEntity is a
            // credit card payment when it has no BankAccount, and a check otherwise.
            if (entity is Dalteren.Mapping.BillPaymentEntity)
            {
                var billPaymentEntity = entity as Dalteren.Mapping.BillPaymentEntity;
                if (billPaymentEntity.BankAccount == null)
                    return PRIVERIO.EntityType.BillPaymentCreditCard;
                else
                    return PRIVERIO.EntityType.BillPaymentCheck;
            }
            if (entity is Dalteren.Mapping.BankStatementEntity)
            {
                var bankStatementEntity = entity as Dalteren.Mapping.BankStatementEntity;
                // ExpAmount takes precedence over Credit. A trimmed value such as 25.00 gives
                // Deposit, while 0 or -25.00 gives Check. float.Parse throws if the trimmed text
                // is not a number.
                if (!string.IsNullOrEmpty(bankStatementEntity.ExpAmount))
                {
                    if (float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(bankStatementEntity.ExpAmount)) > 0)
                        return PRIVERIO.EntityType.Deposit;
                    else
                        return PRIVERIO.EntityType.Check;
                }
                else
                {
                    if (!string.IsNullOrEmpty(bankStatementEntity.Credit))
                        return PRIVERIO.EntityType.Deposit;
                    else
                        return PRIVERIO.EntityType.Check;
                }
            }
            if (entity is Dalteren.Mapping.CreditCardStatementEntity)
            {
                var creditCardStatementEntity = entity as Dalteren.Mapping.CreditCardStatementEntity;
                // The sign rule is the reverse of bank statements: a negative ExpAmount such as
                // -40 is a charge, and zero or positive is a credit. Without ExpAmount, any Debit
                // text means a charge.
                if (!string.IsNullOrEmpty(creditCardStatementEntity.ExpAmount))
                {
                    if (float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(creditCardStatementEntity.ExpAmount)) < 0)
                        return PRIVERIO.EntityType.CreditCardCharge;
                    else
                        return PRIVERIO.EntityType.CreditCardCredit;
                }
                else
                {
                    if (!string.IsNullOrEmpty(creditCardStatementEntity.Debit))
                        return PRIVERIO.EntityType.CreditCardCharge;
                    else
                        return PRIVERIO.EntityType.CreditCardCredit;
                }
            }
            if (entity is Dalteren.Mapping.ItemEntity)
            {
                // ItemType is compared exactly and case-sensitively. Any other value, including
                // null, becomes ItemOtherCharge.
                if ((entity as Dalteren.Mapping.ItemEntity).ItemType == "Inventory")
                    return Dalteren.PRIVERIO.EntityType.ItemInventory;
                if ((entity as Dalteren.Mapping.ItemEntity).ItemType == "Non-Inventory")
                    return Dalteren.PRIVERIO.EntityType.ItemNonInventory;
                if ((entity as Dalteren.Mapping.ItemEntity).ItemType == "Service")
                    return Dalteren.PRIVERIO.EntityType.ItemService;
                return Dalteren.PRIVERIO.EntityType.ItemOtherCharge;
            }
            // Enum.Parse ignores case but throws if the looked-up name is null or is not an
            // EntityType member.
            string value = Manager.WikiManager.GetValue(entity.ToString() + "|" + ResourcesName.EntityName);
            return (PRIVERIO.EntityType)Enum.Parse(typeof(PRIVERIO.EntityType), value, true);
        }

        public static class ApplicationPaths
        {
            /// <summary>
            /// Set once when ApplicationPaths is first used: the machine-wide application data
            /// folder plus the app's own subfolder.
            /// </summary>
            public static string ApplicationDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dalteren.Transaction.UI");

        }
    }
}
