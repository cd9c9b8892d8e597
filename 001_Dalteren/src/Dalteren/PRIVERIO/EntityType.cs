/*
 * Names 77 record, list and report kinds, numbered implicitly from Invoice at 0 to Expense at 76.
 * The numbers come only from declaration order, so inserting or reordering a member changes the
 * number of every member after it, including any that are stored or cast as integers.
 */
namespace Dalteren.PRIVERIO
{
    public enum EntityType
    {
        Invoice,
        SalesReceipt,
        ReceivePayment,
        Bill,
        Deposit,
        JournalEntry,
        Check,
        Charge,
        BillPayment,
        CreditCardCharge,
        CreditCardCredit,
        CreditMemo,
        Estimate,
        PurchaseOrder,
        SalesOrder,
        VendorCredit,
        TimeTracking,
        BankStatement,
        CreditCardStatement,
        InventoryAdjustment,
        TransferInventory,
        ItemReceipt,
        Transfer,
        VehicleMileage,
        CustomField,
        DataExtDef,
        /// <summary>
        /// These two names also exist in EntitySubType, where they are 0 and 1; here they are 26
        /// and 27, so mapping between the enums must go by name.
        /// </summary>
        BillPaymentCheck,
        BillPaymentCreditCard,
        BuildAssembly,
        Customer,
        Item,
        Class,
        Account,
        Employee,
        Vendor,
        Currency,
        ItemInventoryAssembly,
        ItemDiscount,
        ItemFixedAsset,
        ItemSalesTax,
        ItemSalesTaxGroup,
        OtherName,
        ItemPayment,
        PriceLevel,
        ItemInventory,
        ItemNonInventory,
        ItemService,
        ItemOtherCharge,
        ItemGroup,
        
        /// <summary>
        /// The blank lines around Entity do not affect numbering; it takes the next value, 49.
        /// </summary>
        Entity,

        CustomerMsg,
        CustomerType,
        SalesTaxCode,
        ShipMethod,
        SalesRep,
        Template,
        Terms,
        StandardTerms,
        DateDrivenTerms,
        InventorySite,
        PayrollItemWage,
        Vehicle,
        JobType,
        VendorType,
        UnitOfMeasureSet,
        PaymentMethod,
        ItemSites,
        LinkedTxn,
        BillingRate,
        TrialBalance,
        APAgingDetail,
        ARAgingDetail,
        CustomTxnDetail,
        Select,
        TestContext,
        /// <summary>
        /// None is 75 and is not the default; default(EntityType) is Invoice, and Expense follows
        /// at 76.
        /// </summary>
        None,
        Expense
    }
}
