/*
 * Classifies entity types through static lookups with no shared state: each method takes an
 * EntityType and returns a label, a flag or a length. Most are membership tests over fixed groups
 * of enum values, with a default for anything unlisted, so a newly added enum value silently takes
 * each method's default. The groups overlap across methods; for example TrialBalance is a report,
 * a "Name" type and a "TxnID" type. Each method must therefore be read and changed on its own.
 */
namespace Dalteren.PRIVERIO
{
    public class EntityMetaData
    {
        /// <summary>
        /// Returns "Name" for Vendor, Employee, Customer and OtherName plus the four report types,
        /// and "Non-Name" for every other value; for example Invoice falls to the else branch and
        /// gives "Non-Name".
        /// </summary>
        public static string GetEntityType(EntityType entityType)
        {
            string type = null;
            if (entityType == EntityType.Vendor ||
                entityType == EntityType.Employee ||
                entityType == EntityType.Customer ||
                entityType == EntityType.OtherName ||
                entityType == EntityType.TrialBalance ||
                entityType == EntityType.APAgingDetail ||
                entityType == EntityType.ARAgingDetail ||
                entityType == EntityType.CustomTxnDetail)
                type = "Name";
            else
                type = "Non-Name";
            return type;
        }

        /// <summary>
        /// True only for the two aging details, CustomTxnDetail and TrialBalance, the same four
        /// report types that GetEntityType places in its "Name" group.
        /// </summary>
        public static bool IsReport(EntityType entityType)
        {
            if (entityType == EntityType.ARAgingDetail ||
               entityType == EntityType.APAgingDetail ||
               entityType == EntityType.CustomTxnDetail ||
               entityType == EntityType.TrialBalance)
                return true;
            return false;
        }

        /// <summary>
        /// Returns an identifier field name: the transaction group gives "TxnID", four item and
        /// price types give "Name", and every other value gives "ListID". For example Customer
        /// skips the first two groups and returns "ListID", as does any enum value not named
        /// anywhere.
        /// </summary>
        public static string EntityUniqueIdentifier(EntityType entityType)
        {
            string type = null;

            // TrialBalance is in this group, so it returns "TxnID" even though IsReport also
            // treats it as a report.
            if (entityType == EntityType.Invoice ||
                entityType == EntityType.SalesReceipt ||
                entityType == EntityType.ReceivePayment ||
                entityType == EntityType.Bill ||
                entityType == EntityType.Deposit ||
                entityType == EntityType.JournalEntry ||
                entityType == EntityType.Check ||
                entityType == EntityType.BillPayment ||
                entityType == EntityType.CreditCardCharge ||
                entityType == EntityType.CreditCardCredit ||
                entityType == EntityType.CreditMemo ||
                entityType == EntityType.Estimate ||
                entityType == EntityType.PurchaseOrder ||
                entityType == EntityType.SalesOrder ||
                entityType == EntityType.VendorCredit ||
                entityType == EntityType.InventoryAdjustment ||
                entityType == EntityType.TransferInventory ||
                entityType == EntityType.ItemReceipt ||
                entityType == EntityType.Transfer ||
                entityType == EntityType.VehicleMileage ||
                entityType == EntityType.BillPaymentCheck ||
                entityType == EntityType.BillPaymentCreditCard ||
                entityType == EntityType.BuildAssembly ||
                entityType == EntityType.Charge ||
                entityType == EntityType.TimeTracking ||
                entityType == EntityType.BankStatement ||
                entityType == EntityType.CreditCardStatement ||
                entityType == EntityType.TrialBalance)
                type = "TxnID";
            else if (entityType == EntityType.ItemInventoryAssembly ||
                entityType == EntityType.ItemSalesTaxGroup ||
                entityType == EntityType.PriceLevel ||
                entityType == EntityType.ItemGroup)
                type = "Name";
            else if (entityType == EntityType.CustomField ||
                     entityType == EntityType.DataExtDef ||
                     entityType == EntityType.Customer ||
                     entityType == EntityType.Item ||
                     entityType == EntityType.Class ||
                     entityType == EntityType.Account ||
                     entityType == EntityType.Employee ||
                     entityType == EntityType.Vendor ||
                     entityType == EntityType.Currency ||
                     entityType == EntityType.ItemDiscount ||
                     entityType == EntityType.ItemFixedAsset ||
                     entityType == EntityType.ItemSalesTax ||
                     entityType == EntityType.OtherName ||
                     entityType == EntityType.ItemPayment ||
                     entityType == EntityType.ItemInventory ||
                     entityType == EntityType.ItemNonInventory ||
                     entityType == EntityType.ItemService ||
                     entityType == EntityType.ItemOtherCharge)
                type = "ListID";
            else
                type = "ListID";

            // Never null, since every branch assigns a value.
            return type;
        }

        /// <summary>
        /// True for the listed transaction types plus Customer, Item, Account, Employee, Vendor,
        /// ItemFixedAsset and OtherName; any other value, such as Class, Currency or the report
        /// types, gives false.
        /// </summary>
        public static bool HasCustomFields(EntityType entityType)
        {
            bool HasCustomFields;

            // This transaction group is narrower than the "TxnID" group in EntityUniqueIdentifier:
            // Transfer, TransferInventory, VehicleMileage, TimeTracking, BillPayment, the two
            // statement types and TrialBalance are left out and return false.
            if (entityType == EntityType.Invoice ||
                entityType == EntityType.SalesReceipt ||
                entityType == EntityType.ReceivePayment ||
                entityType == EntityType.Bill ||
                entityType == EntityType.Deposit ||
                entityType == EntityType.JournalEntry ||
                entityType == EntityType.Check ||
                entityType == EntityType.Charge ||
                entityType == EntityType.CreditCardCharge ||
                entityType == EntityType.CreditCardCredit ||
                entityType == EntityType.CreditMemo ||
                entityType == EntityType.Estimate ||
                entityType == EntityType.PurchaseOrder ||
                entityType == EntityType.SalesOrder ||
                entityType == EntityType.VendorCredit ||
                entityType == EntityType.InventoryAdjustment ||
                entityType == EntityType.ItemReceipt ||
                entityType == EntityType.BillPaymentCheck ||
                entityType == EntityType.BillPaymentCreditCard ||
                entityType == EntityType.BuildAssembly ||
                entityType == EntityType.Customer ||
                entityType == EntityType.Item ||
                entityType == EntityType.Account ||
                entityType == EntityType.Employee ||
                entityType == EntityType.Vendor ||
                entityType == EntityType.ItemFixedAsset ||
                entityType == EntityType.OtherName)
                HasCustomFields = true;
            else
                HasCustomFields = false;

            return HasCustomFields;
        }

        /// <summary>
        /// Maps each type to a fixed name length; unlisted types, including every transaction, take
        /// the default of 31, which most cases also use. For example Customer gives 41, ShipMethod
        /// gives 15 and Invoice gives 31 through the default.
        /// </summary>
        public static int NameLength(EntityType entityType)
        {
            int nameLength = 0;
            switch (entityType)
            {
                case EntityType.Account: nameLength = 31;
                    break;
                case EntityType.Class: nameLength = 31;
                    break;
                case EntityType.Currency: nameLength = 64;
                    break;
                // Customer, Employee, OtherName and Vendor share the length 41.
                case EntityType.Customer: nameLength = 41;
                    break;
                case EntityType.CustomerMsg: nameLength = 95;
                    break;
                case EntityType.CustomerType: nameLength = 31;
                    break;
                case EntityType.Employee: nameLength = 41;
                    break;
                case EntityType.InventorySite: nameLength = 31;
                    break;
                case EntityType.Item: nameLength = 31;
                    break;
                case EntityType.ItemSalesTax: nameLength = 31;
                    break;
                case EntityType.JobType: nameLength = 31;
                    break;
                case EntityType.PaymentMethod: nameLength = 31;
                    break;
                case EntityType.PayrollItemWage: nameLength = 31;
                    break;
                case EntityType.PriceLevel: nameLength = 31;
                    break;
                case EntityType.SalesRep: nameLength = 31;
                    break;
                case EntityType.SalesTaxCode: nameLength = 3;
                    break;
                case EntityType.ShipMethod: nameLength = 15;
                    break;
                case EntityType.Terms: nameLength = 31;
                    break;
                case EntityType.UnitOfMeasureSet: nameLength = 31;
                    break;
                case EntityType.OtherName: nameLength = 41;
                    break;
                case EntityType.Vehicle: nameLength = 31;
                    break;
                case EntityType.Vendor: nameLength = 41;
                    break;
                case EntityType.VendorType: nameLength = 31;
                    break;
                default: nameLength = 31;
                    break;
            }
            return nameLength;
        }

        /// <summary>
        /// Returns false for the listed types and true for all others. Employee is listed and gives
        /// false, while Customer, Vendor, every Item variant, the transactions and the report types
        /// reach the default and give true.
        /// </summary>
        public static bool HasIterator(EntityType entityType)
        {
            bool HasIterator = true;

            switch (entityType)
            {
                case EntityType.DataExtDef:
                case EntityType.Class:
                case EntityType.Account:
                case EntityType.Employee:
                case EntityType.Currency:
                case EntityType.OtherName:
                case EntityType.PriceLevel:
                case EntityType.CustomerMsg:
                case EntityType.SalesTaxCode:
                case EntityType.ShipMethod:
                case EntityType.SalesRep:
                case EntityType.Template:
                case EntityType.Terms:
                case EntityType.StandardTerms:
                case EntityType.DateDrivenTerms:
                case EntityType.InventorySite:
                case EntityType.Vehicle:
                case EntityType.JobType:
                case EntityType.VendorType:
                case EntityType.UnitOfMeasureSet:
                case EntityType.PaymentMethod:
                    HasIterator = false; break;
                default: HasIterator = true;  break;
            }
            return HasIterator;
        }

        /// <summary>
        /// Returns false only for the types in the second case group; every other value returns
        /// true, whether it is named in the first group or reaches the default. For example Terms
        /// returns false while StandardTerms and DateDrivenTerms return true.
        /// </summary>
        public static bool HasOwnerId(EntityType entityType)
        {
            bool HasOwnerId = true;

            switch (entityType)
            {
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemSalesTax:
                case EntityType.ItemSalesTaxGroup:
                case EntityType.OtherName:
                case EntityType.ItemPayment:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemOtherCharge:
                case EntityType.ItemGroup:
                case EntityType.CustomerType:
                case EntityType.StandardTerms:
                case EntityType.DateDrivenTerms:
                    HasOwnerId = true;
                    break;
                // Entities that can't have Owner ID's
                case EntityType.DataExtDef:
                case EntityType.Class:
                case EntityType.Currency:
                case EntityType.PriceLevel:
                case EntityType.Entity:
                case EntityType.CustomerMsg:
                case EntityType.SalesTaxCode:
                case EntityType.ShipMethod:
                case EntityType.SalesRep:
                case EntityType.Template:
                case EntityType.Terms:
                case EntityType.InventorySite:
                case EntityType.PayrollItemWage:
                case EntityType.Vehicle:
                case EntityType.JobType:
                case EntityType.VendorType:
                case EntityType.UnitOfMeasureSet:
                case EntityType.PaymentMethod:
                case EntityType.ItemSites:
                    HasOwnerId = false;
                    break;
                default: HasOwnerId = true; break;
            }
            return HasOwnerId;
        }

        /// <summary>
        /// Returns a type name for custom fields: four item variants map to "Item", Bill and Check
        /// map to "PurchaseOrder", and every other value keeps its own name. For example ItemGroup
        /// gives "Item" and Invoice gives "Invoice".
        /// </summary>
        public static string CustomFieldType(EntityType entityType)
        {
            string customFieldType = "";
            switch (entityType)
            {
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemPayment:
                // Item variants not listed here, such as ItemInventory or ItemService, keep their
                // own names through the default.
                case EntityType.ItemGroup: customFieldType = EntityType.Item.ToString();
                    break;
                case EntityType.Bill:
                case EntityType.Check: customFieldType = EntityType.PurchaseOrder.ToString();
                break;
                // Enum ToString yields the member name, so Customer becomes "Customer"; a numeric
                // value with no defined member would yield its digits.
                default: customFieldType = entityType.ToString();
                    break;
            }
            return customFieldType;
        }

        /// <summary>
        /// Labels the seven listed types "Expense" and every other value "Sales", including
        /// non-transaction types such as Customer or the report types.
        /// </summary>
        public static string TxnType(EntityType entityType)
        {
            string txnType = "";
            switch (entityType)
            {
                case EntityType.Bill:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.PurchaseOrder:
                case EntityType.VendorCredit:
                case EntityType.ItemReceipt:
                    txnType = "Expense";
                    break;
                default: txnType = "Sales";
                    break;
            }
            return txnType;
        }

        /// <summary>
        /// True for exactly the seven types TxnType labels "Expense", so IsExpenseEntity(x) matches
        /// TxnType(x) == "Expense" only while the two lists stay identical.
        /// </summary>
        public static bool IsExpenseEntity(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.Bill:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.ItemReceipt:
                case EntityType.PurchaseOrder:
                case EntityType.VendorCredit:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for these five types, which is narrower than TxnType's "Sales" label; for
        /// example ReceivePayment gets "Sales" from TxnType yet false here.
        /// </summary>
        public static bool IsSales(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.Invoice:
                case EntityType.SalesOrder:
                case EntityType.SalesReceipt:
                    return true;
                default:
                    return false;
            }
        }
    }
}
