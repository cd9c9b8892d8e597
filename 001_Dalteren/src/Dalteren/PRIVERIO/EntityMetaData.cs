/*
 * Answers fixed lookup questions about EntityType values: which string category or transaction
 * type a value falls in, which id field name it uses, what custom-field type name it maps to,
 * whether it is a report, whether it has custom fields, an iterator or an owner id, and what name
 * length it gets. Every method is a static, stateless switch over the enum, so callers may use
 * them in any order and none keeps data between calls. Each switch ends in a default branch, so a
 * member not named in a method still gets a defined answer. The methods keep separate lists, so
 * the same member can land in different groups in different methods.
 */
namespace Dalteren.PRIVERIO
{
    public class EntityMetaData
    {
                /// <summary>
        /// Primary method to retrieve entity type for each PRIVERIO Entities 
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static string GetEntityType(EntityType entityType)
        {
            string returnEntityType = null;
            // Listed members map to "Expense" and any member not listed maps to "Sales". The
            // grouping differs from TxnType: Invoice gives "Expense" here but "Sales" from
            // TxnType, so the two results are not interchangeable.
            switch (entityType)
            {
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.ReceivePayment:
                case EntityType.Bill:
                case EntityType.Deposit:
                case EntityType.JournalEntry:
                case EntityType.Check:
                case EntityType.BillPayment:
                case EntityType.Charge:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.PurchaseOrder:
                case EntityType.SalesOrder:
                case EntityType.VendorCredit:
                case EntityType.InventoryAdjustment:
                case EntityType.TransferInventory:
                case EntityType.ItemReceipt:
                case EntityType.Transfer:
                case EntityType.VehicleMileage:
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                case EntityType.BuildAssembly:
                case EntityType.CreditCardStatement:
                case EntityType.CustomField:
                case EntityType.DataExtDef:
                case EntityType.CustomerSales:
                case EntityType.ItemSales:
                case EntityType.BalanceSheetStandard:
                // The four report members that IsReport accepts also fall in this "Expense" group,
                // as do CustomField and DataExtDef.
                case EntityType.GeneralDetail:
                    returnEntityType = "Expense";
                    break;
                default:
                    // Reached for list entities such as Customer, Vendor or Item and for any value
                    // not named above, so Customer returns "Sales".
                    returnEntityType = "Sales";
                    break;
            }
            return returnEntityType;
        }


        /// <summary>
        /// Method to retrieve whether entity is report or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsReport(EntityType entityType)
        {

            // Only the four report members return true; transaction, list and unlisted values all
            // return false.
            switch (entityType)
            {
                
                case EntityType.CustomerSales:
                case EntityType.ItemSales:
                case EntityType.BalanceSheetStandard:
                case EntityType.GeneralDetail:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Method to retrieve task unique identifier for each entity
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static string EntityUniqueIdentifier(EntityType entityType)
        {
            string id = null;
            // Transaction members, with TrialBalance among them, yield "TxnID"; everything else
            // yields "ListID". For example, Invoice gives "TxnID", Customer gives "ListID", and
            // CustomerSales, which is not listed, also gives "ListID" through the default.
            switch (entityType)
            {
                case EntityType.Bill:
                case EntityType.BillPayment:
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                case EntityType.BuildAssembly:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Deposit:
                case EntityType.Estimate:
                case EntityType.InventoryAdjustment:
                case EntityType.Invoice:
                case EntityType.ItemReceipt:
                case EntityType.JournalEntry:
                case EntityType.PurchaseOrder:
                case EntityType.ReceivePayment:
                case EntityType.SalesOrder:
                case EntityType.SalesReceipt:
                case EntityType.VendorCredit:
                case EntityType.VehicleMileage:
                case EntityType.Transfer:
                case EntityType.TransferInventory:
                case EntityType.TrialBalance:
                    id = "TxnID";
                    break;
                case EntityType.Customer:
                case EntityType.Item:
                case EntityType.OtherName:
                case EntityType.Account:
                case EntityType.Class:
                case EntityType.Employee:
                case EntityType.Vendor:
                case EntityType.Currency:
                case EntityType.ItemDiscount:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemSalesTax:
                case EntityType.ItemOtherCharge:
                case EntityType.ItemPayment:
                case EntityType.ItemInventory:
                case EntityType.ItemNonInventory:
                case EntityType.ItemService:
                case EntityType.ItemGroup:
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemSalesTaxGroup:
                case EntityType.PriceLevel:
                    // This branch and the None/default branch return the same value, so a list
                    // member and an unlisted member get identical results.
                    id = "ListID";
                    break;
                case EntityType.None:
                default:
                    id = "ListID";
                    break;
            }
            return id;
        }

        /// <summary>
        /// Method to retrieve wether entity has custom fields or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool HasCustomFields(EntityType entityType)
        {
            bool hasCustomFields = false;
            // Members listed below return true and everything else returns false; the initial
            // false is always overwritten by one of the two branches.
            switch (entityType)
            {
                case EntityType.Account:
                case EntityType.Bill:
                case EntityType.BillPaymentCheck:
                case EntityType.BillPaymentCreditCard:
                case EntityType.BuildAssembly:
                case EntityType.Charge:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.CreditMemo:
                case EntityType.Customer:
                case EntityType.Deposit:
                case EntityType.Estimate:
                case EntityType.Employee:
                case EntityType.InventoryAdjustment:
                case EntityType.Invoice:
                case EntityType.Item:
                case EntityType.ItemFixedAsset:
                case EntityType.ItemReceipt:
                case EntityType.JournalEntry:
                case EntityType.OtherName:
                case EntityType.PurchaseOrder:
                case EntityType.ReceivePayment:
                case EntityType.SalesOrder:
                case EntityType.SalesReceipt:
                case EntityType.Vendor:
                case EntityType.VendorCredit:
                    // The true list mixes list types such as Account, Customer, Employee, Item,
                    // ItemFixedAsset, OtherName and Vendor with transactions. Item subtypes such
                    // as ItemDiscount or ItemService, and BillPayment, are not in it and so return
                    // false.
                    hasCustomFields = true;
                    break;
                default:
                    hasCustomFields = false;
                    break;
            }
            return hasCustomFields;
        }

        /// <summary>
        /// Method to retrieve name length of the entities
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static int NameLength(EntityType entityType)
        {
            int nameLength = 0;
            // The starting 0 is never returned, since the default assigns 31. Most listed members
            // repeat that 31, so only the exceptions change results: CustomerMsg 95, Currency 64,
            // Customer, Employee, OtherName and Vendor 41, ShipMethod 15, and SalesTaxCode 3.
            switch (entityType)
            {
                case EntityType.Account:
                    nameLength = 31;
                    break;
                case EntityType.Class:
                    nameLength = 31;
                    break;

                case EntityType.Currency:
                    nameLength = 64;
                    break;
                case EntityType.Customer:
                    nameLength = 41;
                    break;
                case EntityType.CustomerMsg:
                    nameLength = 95;
                    break;
                case EntityType.CustomerType:
                    nameLength = 31;
                    break;
                case EntityType.Employee:
                    nameLength = 41;
                    break;

                case EntityType.InventorySite:
                    nameLength = 31;
                    break;
                case EntityType.Item:
                    nameLength = 31;
                    break;
                case EntityType.ItemSalesTax:
                    nameLength = 31;
                    break;
                case EntityType.JobType:
                    nameLength = 31;
                    break;
                case EntityType.PaymentMethod:
                    nameLength = 31;
                    break;
                case EntityType.PayrollItemWage:
                    nameLength = 31;
                    break;
                case EntityType.PriceLevel:
                    nameLength = 31;
                    break;
                case EntityType.SalesRep:
                    nameLength = 31;
                    break;
                case EntityType.SalesTaxCode:
                    nameLength = 3;
                    break;
                case EntityType.ShipMethod:
                    nameLength = 15;
                    break;
                case EntityType.Terms:
                    nameLength = 31;
                    break;
                case EntityType.UnitOfMeasureSet:
                    nameLength = 31;
                    break;
                case EntityType.OtherName:
                    nameLength = 41;
                    break;
                case EntityType.Vehicle:
                    nameLength = 31;
                    break;
                case EntityType.Vendor:
                    nameLength = 41;
                    break;
                case EntityType.VendorType:
                    nameLength = 31;
                    break;
                // Any member not listed, such as Invoice or Bill, gets 31.
                default:
                    nameLength = 31;
                    break;
            }
            return nameLength;
        }

        /// <summary>
        /// Method to retrieve wether the entity has iterator or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool HasIterator(EntityType entityType)
        {
            // Starts from true, and only the listed members switch it to false. So Account,
            // Employee and OtherName answer false here even though HasOwnerId returns true for
            // them, while transactions such as Invoice answer true.
            bool hasIterator = true;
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
                    hasIterator = false;
                    break;
                default:
                    hasIterator = true;
                    break;
            }
            return hasIterator;
        }

        /// <summary>
        /// Method to retrieve whethet the entity id has ownerID or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool HasOwnerId(EntityType entityType)
        {
            // Same shape as HasIterator with its own list: true by default, false for the listed
            // members. Entity, PayrollItemWage and ItemSites answer false here but true from
            // HasIterator, while Account, Employee, OtherName, StandardTerms and DateDrivenTerms
            // answer true here but false there.
            bool hasOwnerID = true;
            switch (entityType)
            {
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
                    hasOwnerID = false;
                    break;
                default:
                    hasOwnerID = true;
                    break;
            }
            return hasOwnerID;
        }

        /// <summary>
        /// Returns an enum member name, built with ToString, as the custom-field type for the given
        /// entity. Bill and Check take "PurchaseOrder", four item subtypes take "Item", and every
        /// other value returns its own name, so Invoice gives "Invoice" and None gives "None". The
        /// empty starting string is always replaced by one of the branches.
        /// </summary>
        public static string CustomFieldType(EntityType entityType)
        {
            string type = "";
            switch (entityType)
            {
                case EntityType.Bill:
                case EntityType.Check:
                    // An enum value's ToString gives its member name, so this yields the text
                    // "PurchaseOrder" rather than a number.
                    type = EntityType.PurchaseOrder.ToString();
                    break;
                case EntityType.ItemInventoryAssembly:
                case EntityType.ItemDiscount:
                case EntityType.ItemPayment:
                case EntityType.ItemGroup:
                    // Only ItemInventoryAssembly, ItemDiscount, ItemPayment and ItemGroup share
                    // the "Item" name; other item subtypes, such as ItemService or ItemFixedAsset,
                    // fall to the default and keep their own name.
                    type = EntityType.Item.ToString();
                    break;
                default:
                    type = entityType.ToString();
                    break;
            }
            return type;
        }


        /// <summary>
        /// Method to retrieve the transaction type 
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static string TxnType(EntityType entityType)
        {
            string txnType = "";
            // Returns "Expense" for the same seven members that IsExpenseEntity accepts and
            // "Sales" for everything else. So list types such as Customer are labelled "Sales"
            // here, while IsSales returns false for them.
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
                default:
                    txnType = "Sales";
                    break;
            }
            return txnType;
        }


        /// <summary>
        /// Method to retrieve whether the entity is expense transaction or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsExpenseEntity(EntityType entityType)
        {
            // The accepted set matches TxnType's "Expense" branch member for member. Changing one
            // list without the other would make the two methods disagree.
            switch (entityType)
            {
                case EntityType.Bill:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.ItemReceipt:
                case EntityType.VendorCredit:
                case EntityType.PurchaseOrder:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Method to retrieve whether the transaction is sales transaction or not
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public static bool IsSales(EntityType entityType)
        {
            // Only these five sales documents return true. ReceivePayment and list types such as
            // Customer return false. Invoice is true here even though GetEntityType groups it
            // under "Expense".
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
