using System;
using System.IO;
using Dalteren.PRIVERIO;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class Constants
    {
        public static string GROUP_EXPORT_TEMPLATE = "Group Import Template.csv";

        public static string DEFAULT_DATE_CONFIG = "MM/dd/yyyy";

        public static class ApplicationPaths
        {
            public static string ApplicationDataPath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "CoreConnect");
        }

        /// <summary>
        /// Looks up "&lt;entity&gt;.URI" and falls back to the LearnMoreURL resource when that
        /// value is null or empty.
        /// </summary>
        public static string GetEntityURL(string entity)
        {
            var URI = WikiManager.GetValue(entity + ".URI");

            if (string.IsNullOrEmpty(URI))
                return Properties.Resources.LearnMoreURL;

            return URI;
        }

        /// <summary>
        /// Case-insensitive parse of "&lt;entity&gt;.EntityType". Throws when the looked-up value
        /// is null or is not an EntityType name.
        /// </summary>
        public static EntityType ConvertToEntity(string entity)
        {
            var entityTypeString = WikiManager.GetValue(entity + ".EntityType");

            return (EntityType)Enum.Parse(typeof(EntityType), entityTypeString, true);
         
        }

        /// <summary>
        /// Typed records are classified from their own fields first. Any other object is looked up
        /// by its ToString(), so a null entity throws there.
        /// </summary>
        public static EntityType ConvertToEntity(object entity)
        {
            if (entity is Mapping.BillPaymentEntity)
            {
                // A bill payment with no bank account is treated as paid by credit card.
                if ((entity as Mapping.BillPaymentEntity).BankAccount == null)
                {
                    return EntityType.BillPaymentCreditCard;
                }
                else
                {
                    return EntityType.BillPaymentCheck;
                }
            }

            if (entity is Mapping.BankStatementEntity)
            {
                var bankStatementEntity = entity as Mapping.BankStatementEntity;

                // ExpAmount wins over Credit. A positive amount is a Deposit; zero or negative is
                // a Check, e.g. "-12.50" gives Check. float.Parse uses the current culture and
                // throws on text it cannot read.
                if (!string.IsNullOrEmpty(bankStatementEntity.ExpAmount))
                {
                    return float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(bankStatementEntity.ExpAmount)) > 0 ?
                        EntityType.Deposit : EntityType.Check;
                }
                else if (!string.IsNullOrEmpty(bankStatementEntity.Credit))
                {
                    return EntityType.Deposit;
                }
                else
                {
                    return EntityType.Check;
                }
            }

            if (entity is Mapping.CreditCardStatementEntity)
            {
                var creditCardStatementEntity = entity as Mapping.CreditCardStatementEntity;

                if (!string.IsNullOrEmpty(creditCardStatementEntity.ExpAmount))
                {
                    // The sign rule is the reverse of bank statements: a negative amount is a
                    // charge, and zero or positive is a credit.
                    return float.Parse(ImportService.Helper.BuilderUtils.NumberTrim(creditCardStatementEntity.ExpAmount)) < 0 ?
                        EntityType.CreditCardCharge : EntityType.CreditCardCredit;
                }
                // Debit is checked only when ExpAmount is empty. Any non-empty Debit text counts
                // as a charge, whatever its value.
                if (!string.IsNullOrEmpty(creditCardStatementEntity.Debit))
                {
                    return  EntityType.CreditCardCharge;
                }
                else
                {
                    return EntityType.CreditCardCredit;
                }
            }

            if (entity is Mapping.ItemEntity)
            {
                // Comparisons are exact and case-sensitive. A null or unknown ItemType becomes
                // ItemOtherCharge.
                if ((entity as Mapping.ItemEntity).ItemType == "InventoryPart")
                {
                    return EntityType.ItemInventory;
                }
                else if ((entity as Mapping.ItemEntity).ItemType == "NonInventoryPart")
                {
                    return EntityType.ItemNonInventory;
                }
                else if ((entity as Mapping.ItemEntity).ItemType == "Service")
                {
                    return EntityType.ItemService;
                }
                else
                {
                    return EntityType.ItemOtherCharge;
                }
            }

            var value = WikiManager.GetValue(entity.ToString() + ".EntityType");

            return (EntityType)Enum.Parse(typeof(EntityType), value, true);
        }

    }
}
