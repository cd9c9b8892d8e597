/*
 * Turns lists of records, handed over as a base-typed List<QBEntity>, into flat export rows typed
 * as PRIVERIOEntity, with one public static method per record kind. Each method casts every
 * element to its concrete type in its foreach, copies scalar fields, reduces each referenced
 * record to its FullName, and formats dates with MapHelper.FormatDateTime using
 * settings.DateFormat. The customer, employee, item, fixed-asset and vendor methods first fetch
 * the company's custom-field definitions and let CFMapper pair them with each record's values.
 * Records with child lines (item groups, assemblies, sales tax groups, price levels) fan out into
 * one row per line, and GetItemAssemblies changes the records it is given.
 */
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.Mapping;

namespace ExportService.Mapper
{
    /// <summary>
    /// Static and stateless, so the methods can be called in any order. The caller must pick the
    /// method that matches the list's element type: the foreach in each method performs an explicit
    /// cast, so an element of any other type throws InvalidCastException at that point. Every
    /// method returns a new list, and an empty input list gives an empty result.
    /// </summary>
    public class ListMapper
    {
        /// <summary>
        /// Produces exactly one AccountEntity per account, in input order. Name takes FullName,
        /// while the parent's FullName and the Sublevel are kept in their own fields, so the
        /// hierarchy can be rebuilt from the rows.
        /// </summary>
        public static List<PRIVERIOEntity> GetAccounts(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (Account account in list)
            {
                var entity = new AccountEntity();
                entity.Name = account.FullName;
                entity.IsActive = account.IsActive;
                // The null-conditional access leaves Parent null for a top-level account instead
                // of throwing. Every reference field in this file is read the same way, so a
                // missing reference always becomes a null column rather than an error.
                entity.Parent = account.Parent?.FullName;
                entity.Sublevel = account.Sublevel;
                entity.AccountType = account.AccountType;
                entity.SpecialAccountType = account.SpecialAccountType;
                entity.AccountNumber = account.AccountNumber;
                entity.BankNumber = account.BankNumber;
                entity.Description = account.Description;
                entity.OpenBalance = account.OpenBalance;
                // Each date is turned into a string here, in the one format taken from settings,
                // so every date column of an export run shares the same layout.
                entity.OpenBalanceDate = MapHelper.FormatDateTime(account.OpenBalanceDate, settings.DateFormat);
                entity.Balance = account.Balance;
                entity.TotalBalance = account.TotalBalance;
                // The currency reference is reduced to its FullName, and that name goes through
                // GetCurrencyCode. When there is no currency, null is passed on.
                entity.Currency = GetCurrencyCode(account.Currency?.FullName);
                // Id carries the source ListID, the key that ties each exported row back to its
                // source record.
                entity.Id = account.ListID;
                entity.TaxLine = account.TaxLine?.TaxLineName;
                entity.SalesTaxCode = account.SalesTaxCode?.FullName;
                entity.CreatedDate = MapHelper.FormatDateTime(account.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(account.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// One CustomerEntity per customer. Besides direct copies, it flattens three addresses,
        /// builds a nested credit card object, maps custom fields and finally resolves named
        /// additional contacts through the Customer overload of PopulateAdditionalContacts.
        /// </summary>
        public static List<PRIVERIOEntity> GetCustomers(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            // The custom-field definitions for customers are fetched once per call, before the
            // loop, and the same definitions are reused for every customer in the list.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Customer);
            foreach (Customer customer in list)
            {
                var entity = new CustomerEntity();
                entity.Name = customer.FullName;
                entity.IsActive = customer.IsActive;
                entity.Parent = customer.Parent?.FullName;
                entity.Sublevel = customer.Sublevel;
                entity.Class = customer.Class?.FullName;
                entity.CompanyName = customer.CompanyName;
                entity.Salutation = customer.Salutation;
                entity.FirstName = customer.FirstName;
                entity.MiddleName = customer.MiddleName;
                entity.LastName = customer.LastName;
                // Billing, shipping and ship-to addresses each flatten into seven columns. When an
                // address block is absent, all seven of its columns stay null.
                entity.BillAddressLine1 = customer.BillAddr?.AddrLine1;
                entity.BillAddressLine2 = customer.BillAddr?.AddrLine2;
                entity.BillAddressLine3 = customer.BillAddr?.AddrLine3;
                entity.BillAddressCity = customer.BillAddr?.AddrCity;
                entity.BillAddressState = customer.BillAddr?.AddrState;
                entity.BillAddressCountry = customer.BillAddr?.AddrCountry;
                entity.BillAddressPostalCode = customer.BillAddr?.AddrPostalCode;
                entity.ShipAddressLine1 = customer.ShipAddr?.AddrLine1;
                entity.ShipAddressLine2 = customer.ShipAddr?.AddrLine2;
                entity.ShipAddressLine3 = customer.ShipAddr?.AddrLine3;
                entity.ShipAddressCity = customer.ShipAddr?.AddrCity;
                entity.ShipAddressState = customer.ShipAddr?.AddrState;
                entity.ShipAddressCountry = customer.ShipAddr?.AddrCountry;
                entity.ShipAddressPostalCode = customer.ShipAddr?.AddrPostalCode;
                entity.ShipAddressToLine1 = customer.ShipToAddr?.AddrLine1;
                entity.ShipAddressToLine2 = customer.ShipToAddr?.AddrLine2;
                entity.ShipAddressToLine3 = customer.ShipToAddr?.AddrLine3;
                entity.ShipAddressToCity = customer.ShipToAddr?.AddrCity;
                entity.ShipAddressToState = customer.ShipToAddr?.AddrState;
                entity.ShipAddressToCountry = customer.ShipToAddr?.AddrCountry;
                entity.ShipAddressToPostalCode = customer.ShipToAddr?.AddrPostalCode;
                entity.Phone = customer.Phone;
                entity.AltPhone = customer.AltPhone;
                entity.Fax = customer.Fax;
                entity.Email = customer.Email;
                entity.Cc = customer.Cc;
                entity.Contact = customer.Contact;
                entity.AltContact = customer.AltContact;
                entity.CustomerType = customer.CustomerType?.FullName;
                entity.Terms = customer.Terms?.FullName;
                entity.SalesRep = customer.SalesRep?.FullName;
                entity.Balance = customer.Balance;
                entity.TotalBalance = customer.TotalBalance;
                entity.SalesTax = customer.SalesTaxCode?.FullName;
                entity.ItemSalesTax = customer.ItemSalesTax?.FullName;
                entity.ResaleNumber = customer.ResaleNumber;
                entity.AccountNumber = customer.AccountNumber;
                entity.CreditLimit = customer.CreditLimit;
                entity.PaymentMethod = customer.PaymentMethod?.FullName;
                entity.PreferredDeliveryMethod = customer.PreferredDeliveryMethod;
                entity.JobStatus = customer.JobStatus;
                // The three job dates go through the same formatter as every other date, so they
                // follow settings.DateFormat as well.
                entity.JobStartDate = MapHelper.FormatDateTime(customer.JobStartDate, settings.DateFormat);
                entity.JobProjectedEndDate = MapHelper.FormatDateTime(customer.JobProjectedEndDate, settings.DateFormat);
                entity.JobEndDate = MapHelper.FormatDateTime(customer.JobEndDate, settings.DateFormat);
                entity.JobDesc = customer.JobDesc;
                entity.JobType = customer.JobType?.FullName;
                // Only the Note text of AdditionalNotes is exported. A customer without that
                // object gets a null Notes column.
                entity.Notes = customer.AdditionalNotes?.Note;
                entity.Currency = GetCurrencyCode(customer.Currency?.FullName);
                entity.OpenBalance = customer.OpenBalance;
                entity.OpenBalanceDate = MapHelper.FormatDateTime(customer.OpenBalanceDate, settings.DateFormat);
                entity.JobTitle = customer.JobTitle;
                entity.PriceLevel = customer.PriceLevel?.FullName;
                entity.TaxRegistrationNumber = customer.TaxRegistrationNumber;
                entity.Id = customer.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(customer.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(customer.TimeModified, settings.DateFormat);
                // CFMapper receives both the company-wide definitions fetched above and this
                // customer's own values, and its result becomes the row's CustomFields.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, customer.CustomFields);
                // The nested object is created for every customer, even one without
                // CreditCardInfo. Its six fields are then all null, but the object itself is never
                // null.
                entity.CreditCardEnity = new CreditCardEnity();
                entity.CreditCardEnity.CreditCardNumber = customer.CreditCardInfo?.CreditCardNumber;
                entity.CreditCardEnity.ExpirationMonth = customer.CreditCardInfo?.ExpirationMonth;
                entity.CreditCardEnity.ExpirationYear = customer.CreditCardInfo?.ExpirationYear;
                entity.CreditCardEnity.NameOnCard = customer.CreditCardInfo?.NameOnCard;
                entity.CreditCardEnity.CreditCardAddress = customer.CreditCardInfo?.CreditCardAddress;
                entity.CreditCardEnity.CreditCardPostalCode = customer.CreditCardInfo?.CreditCardPostalCode;

                // This runs last and fills Mobile, Other1 and Other2. The call resolves to the
                // Customer overload because of the static types of the arguments.
                PopulateAdditionalContacts(customer, entity);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Looks each of the three fields up by an exact, case-sensitive ContactName match and
        /// takes the first match's value. For example, contacts [("Mobile","555"), ("Other2","x"),
        /// ("Other2","y")] give Mobile "555", Other1 null and Other2 "x". Contacts with any other
        /// name are not exported.
        /// </summary>
        private static void PopulateAdditionalContacts(Customer customer, CustomerEntity customerEntity)
        {
            // A lifted comparison with null is false, so a null list and an empty list both skip
            // the block and leave the three fields at their defaults.
            if (customer.AdditionalContact?.Count > 0)
            {
                customerEntity.Mobile = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "Mobile")?.ContactValue;
                customerEntity.Other1 = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "Other1")?.ContactValue;
                customerEntity.Other2 = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "Other2")?.ContactValue;
            }
        }

        /// <summary>
        /// One EmployeeEntity per employee. Unlike accounts and customers, Name comes from the
        /// employee's Name rather than FullName.
        /// </summary>
        public static List<PRIVERIOEntity> GetEmployees(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Employee);
            foreach (Employee employee in list)
            {
                var entity = new EmployeeEntity();
                entity.Name = employee.Name;
                entity.IsActive = employee.IsActive;
                entity.Parent = employee.Parent?.FullName;
                entity.Sublevel = employee.Sublevel;
                entity.Salutation = employee.Salutation;
                entity.FirstName = employee.FirstName;
                entity.MiddleName = employee.MiddleName;
                entity.LastName = employee.LastName;
                entity.JobTitle = employee.JobTitle;
                entity.Supervisor = employee.Supervisor?.FullName;
                entity.Department = employee.Department;
                entity.Description = employee.Description;
                entity.TargetBonus = employee.TargetBonus;

                // The employee's single address flattens into seven columns, all null when
                // EmployeeAddress is absent.
                entity.EmployeeAddressLine1 = employee.EmployeeAddress?.AddrLine1;
                entity.EmployeeAddressLine2 = employee.EmployeeAddress?.AddrLine2;
                entity.EmployeeAddressLine3 = employee.EmployeeAddress?.AddrLine3;
                entity.EmployeeAddressCity = employee.EmployeeAddress?.AddrCity;
                entity.EmployeeAddressState = employee.EmployeeAddress?.AddrState;
                entity.EmployeeAddressCountry = employee.EmployeeAddress?.AddrCountry;
                entity.EmployeeAddressPostalCode = employee.EmployeeAddress?.AddrPostalCode;

                entity.PrintAs = employee.PrintAs;
                entity.Phone = employee.Phone;
                entity.Mobile = employee.Mobile;
                entity.Pager = employee.Pager;
                entity.PagerPIN = employee.PagerPIN;
                entity.AltPhone = employee.AltPhone;
                entity.Fax = employee.Fax;
                entity.SSN = employee.SSN;
                entity.Email = employee.Email;

                // Only the first additional contact is exported, as name, value and relation. Any
                // further contacts are dropped, and a null or empty list leaves all three columns
                // null.
                if (employee.AdditionalContacts != null && employee.AdditionalContacts.Count > 0)
                {
                    entity.AdditionalContactName = employee.AdditionalContacts[0].ContactName;
                    entity.AdditionalContactValue = employee.AdditionalContacts[0].ContactValue;
                    entity.AdditionalContactRelation = employee.AdditionalContacts[0].Relation;
                }

                entity.EmployeeType = employee.EmployeeType;
                entity.PartOrFullTime = employee.PartOrFullTime;
                entity.Exempt = employee.Exempt;
                entity.KeyEmployee = employee.KeyEmployee;
                entity.Gender = employee.Gender;
                // All six employee dates (hired, original hired, adjusted service, released, birth
                // and work authorization expiry) are formatted with the same settings.DateFormat.
                entity.HiredDate = MapHelper.FormatDateTime(employee.HiredDate, settings.DateFormat);
                entity.OriginalHiredDate = MapHelper.FormatDateTime(employee.OriginalHiredDate, settings.DateFormat);
                entity.AdjustedServiceDate = MapHelper.FormatDateTime(employee.AdjustedServiceDate, settings.DateFormat);
                entity.ReleasedDate = MapHelper.FormatDateTime(employee.ReleasedDate, settings.DateFormat);
                entity.BirthDate = MapHelper.FormatDateTime(employee.BirthDate, settings.DateFormat);
                entity.USCitizen = employee.USCitizen;
                entity.Ethnicity = employee.Ethnicity;
                entity.Disabled = employee.Disabled;
                entity.DisabilityDesc = employee.DisabilityDesc;
                entity.OnFile = employee.OnFile;
                entity.WorkAuthExpireDate = MapHelper.FormatDateTime(employee.WorkAuthExpireDate, settings.DateFormat);
                entity.USVeteran = employee.USVeteran;
                entity.MilitaryStatus = employee.MilitaryStatus;
                entity.AccountNumber = employee.AccountNumber;
                entity.Notes = employee.Notes;
                entity.Id = employee.ListID;
                entity.BillingRate = employee.BillingRate?.FullName;
                // Custom fields use the Employee definitions fetched once before the loop.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, employee.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(employee.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(employee.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// One ItemEntity per item, with kind-specific fields for four concrete item classes. The
        /// kind is chosen from the runtime class name. Any other subclass gets only the shared
        /// fields and custom fields, and its ItemType stays unset.
        /// </summary>
        public static List<PRIVERIOEntity> GetItems(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            // The Item definitions are fetched once per call and shared by every item kind in the
            // list.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Item);
            foreach (Item item in list)
            {
                var entity = new ItemEntity();
                // Falls back to Name when FullName is null, so the row is named even if only the
                // short name is filled in.
                entity.Name = item.FullName != null ? item.FullName : item.Name;
                entity.Id = item.ListID;
                entity.IsActive = item.IsActive;
                entity.Parent = item.Parent?.FullName;
                entity.Sublevel = item.Sublevel;
                entity.Class = item.Class?.FullName;
                entity.BarCode = item.BarCodeValue;
                entity.UnitOfMeasureSet = item.UnitOfMeasureSet?.FullName;
                entity.ItemSubtype = item.ItemSubtype;
                // GetType().Name is the simple class name without its namespace and matches only
                // that exact class. An instance of a subclass of, say, ItemService has a different
                // name and falls through every branch.
                var itemtype = item.GetType().Name;
                if (itemtype.Equals("ItemService"))
                {
                    var itemService = (ItemService)item;
                    entity.ItemType = "Service";
                    entity.SalesTax = itemService.SalesTaxCode?.FullName;

                    // SalesOrPurchase is checked first. When it is present, SalesAndPurchase is
                    // ignored even if it is also set, and the purchase columns
                    // (PurchaseDescription, PurchaseCost, ExpenseAccount, PrefVendor,
                    // PurchaseTaxCode) stay null. If both are null, no price or account is
                    // exported.
                    if(itemService.SalesOrPurchase != null)
                    {                       
                        // In the single-sided form, the income account comes from the generic
                        // Account reference and the price from Price.
                        entity.IncomeAccount = itemService.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemService.SalesOrPurchase.Price;
                        entity.SalesDescription = itemService.SalesOrPurchase.Description;
                    }
                    else if (itemService.SalesAndPurchase != null)
                    {
                        // The two-sided form fills both the sales side (description, SalesPrice
                        // into Price, IncomeAccount) and the purchase side.
                        entity.SalesDescription =  itemService.SalesAndPurchase.SalesDescription;
                        entity.Price = itemService.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemService.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemService.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemService.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemService.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemService.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemService.SalesAndPurchase.PurchaseTaxCode?.FullName;                  
                    }
                }
                else if (itemtype.Equals("ItemNonInventory"))
                {
                    // Non-inventory items follow the same precedence as services, SalesOrPurchase
                    // before SalesAndPurchase, and also export ManufacturerPartNumber.
                    var itemNonInventory = (ItemNonInventory)item;
                    entity.ItemType = "NonInventory";
                    entity.ManufacturerPartNumber = itemNonInventory.ManufacturerPartNumber;
                    entity.SalesTax = itemNonInventory.SalesTaxCode?.FullName;
                    if (itemNonInventory.SalesOrPurchase != null)
                    {                        
                        entity.IncomeAccount = itemNonInventory.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemNonInventory.SalesOrPurchase.Price;
                        entity.SalesDescription = itemNonInventory.SalesOrPurchase.Description;                        
                    }
                    else if (itemNonInventory.SalesAndPurchase != null)
                    {
                        entity.SalesDescription = itemNonInventory.SalesAndPurchase.SalesDescription;
                        entity.Price = itemNonInventory.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemNonInventory.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemNonInventory.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemNonInventory.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemNonInventory.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemNonInventory.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemNonInventory.SalesAndPurchase.PurchaseTaxCode?.FullName;                       
                    }
                }
                else if (itemtype.Equals("ItemInventory"))
                {
                    // Inventory items keep their sales and purchase data in flat properties rather
                    // than in a nested block, so there is no precedence check here. They also
                    // export the stock columns (reorder point, max, quantities, average cost) and
                    // the asset and COGS accounts.
                    var itemInventory = (ItemInventory)item;
                    entity.ItemType = "Inventory";
                    entity.ManufacturerPartNumber = itemInventory.ManufacturerPartNumber;
                    entity.IncomeAccount = itemInventory.IncomeAccount?.FullName;
                    entity.SalesTax = itemInventory.SalesTaxCode?.FullName;
                    entity.PurchaseTaxCode = itemInventory.PurchaseTaxCode?.FullName;
                    entity.SalesDescription = itemInventory.SalesDescription;
                    entity.Price = itemInventory.SalesPrice;
                    entity.PurchaseDescription = itemInventory.PurchaseDescription;
                    entity.PurchaseCost = itemInventory.PurchaseCost;
                    entity.AssetAccount = itemInventory.AssetAccount?.FullName;
                    entity.PrefVendor = itemInventory.PrefVendor?.FullName;
                    entity.COGSAccount = itemInventory.COGSAccount?.FullName;
                    entity.ReorderPoint = itemInventory.ReorderPoint;
                    entity.Max = itemInventory.Max;
                    entity.QuantityOnHand = itemInventory.QuantityOnHand;
                    entity.AverageCost = itemInventory.AverageCost;
                    entity.QuantityOnOrder = itemInventory.QuantityOnOrder;
                    entity.QuantityOnSalesOrder = itemInventory.QuantityOnSalesOrder;
                }
                else if (itemtype.Equals("ItemOtherCharge"))
                {
                    // Other-charge items use the same SalesOrPurchase-first rule as services and
                    // non-inventory items.
                    var itemOtherCharge = (ItemOtherCharge)item;
                    entity.ItemType = "OtherCharge";
                    entity.SalesTax = itemOtherCharge.SalesTaxCode?.FullName;

                    if (itemOtherCharge.SalesOrPurchase != null)
                    {
                        entity.IncomeAccount = itemOtherCharge.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemOtherCharge.SalesOrPurchase.Price;
                        entity.SalesDescription = itemOtherCharge.SalesOrPurchase.Description;
                    }
                    else if (itemOtherCharge.SalesAndPurchase != null)
                    {
                        entity.SalesDescription = itemOtherCharge.SalesAndPurchase.SalesDescription;
                        entity.Price = itemOtherCharge.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemOtherCharge.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemOtherCharge.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemOtherCharge.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemOtherCharge.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemOtherCharge.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemOtherCharge.SalesAndPurchase.PurchaseTaxCode?.FullName;
                    }
                }


                // Custom fields are mapped for every item, whichever branch was taken and also
                // when none matched.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, item.CustomFields);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Fans each group out into one row per group line. A header entity holds the group's own
        /// fields, and each line gets a clone of it carrying that line's Item, Quantity and unit of
        /// measure. A group with 3 lines yields 3 rows and no separate header row. A group with an
        /// empty line list yields just the header row.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemGroups(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemGroup itemGroup in list)
            {
                var entity = new ItemGroupEntity();
                entity.Name = itemGroup.Name;
                entity.Id = itemGroup.ListID;
                entity.IsActive = itemGroup.IsActive;
                entity.Description = itemGroup.ItemDesc;
                entity.PrintItems = itemGroup.IsPrintItemsInGroup;
                entity.BarCodeValue = itemGroup.BarCodeValue;
                entity.CreatedDate = MapHelper.FormatDateTime(itemGroup.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(itemGroup.TimeModified, settings.DateFormat);

                // The null-conditional skips the loop entirely when ItemGroupLines is null.
                itemGroup.ItemGroupLines?.ForEach(itemGroupLine =>
                {
                    // Cloning gives each line its own row object, so setting Item and Quantity on
                    // one row does not change the header or the other rows.
                    var itemGrpEntity = (ItemGroupEntity)entity.Clone();
                    
                    itemGrpEntity.Item = itemGroupLine.Item?.FullName;
                    itemGrpEntity.Quantity = itemGroupLine.Quantity;
                    // The line's UnitOfMeasureSet is assigned as it is, not reduced to a FullName
                    // as other references are.
                    itemGrpEntity.ItemUnitOfMeasure = itemGroupLine.UnitOfMeasureSet;
                    entities.Add(itemGrpEntity);
                });

                // The header is added only for an empty line list. For a null list, null == 0 is
                // false, so such a group contributes no row at all.
                if (itemGroup.ItemGroupLines?.Count == 0) entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Produces one row per component line of each assembly. The first row carries every
        /// assembly field plus the first component. Later rows carry only Name, InventoryItem,
        /// Quantity, Id and CreatedDate. For example, lines A×2, B×5, C×1 give three rows, and only
        /// the one for A has prices, accounts and stock figures. An assembly whose line list is
        /// null or empty produces no row.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemAssemblies(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemAssembly item in list)
            {
                // The try covers a whole assembly. Any exception ends the work on that assembly,
                // rows it already added stay in the result, and the loop goes on with the next
                // assembly without a trace of the failure.
                try
                {
                    if (item.ItemInventoryAssemblyLine != null && item.ItemInventoryAssemblyLine.Count > 0)
                    {
                        // The first component is merged into the full row, which is why the full
                        // row is built only when at least one line exists.
                        var lineItem = item.ItemInventoryAssemblyLine[0];

                        var entity = new ItemAssemblyEntity();
                        entity.Name = item.FullName;
                        entity.Class = item.Class?.FullName;
                        entity.ManufacturerPartNumber = item.ManufacturerPartNumber;
                        entity.UnitOfMeasureSet = item.UnitOfMeasureSet?.FullName;
                        entity.SalesTax = item.SalesTaxCode?.FullName;
                        entity.IncomeAccount = item.IncomeAccount?.FullName;
                        entity.COGSAccount = item.COGSAccount?.FullName;
                        entity.PrefVendor = item.PrefVendor?.FullName;
                        entity.AssetAccount = item.AssetAccount?.FullName;
                        entity.BuildPoint = item.BuildPoint;
                        entity.Max = item.Max;
                        entity.QuantityOnHand = item.QuantityOnHand;
                        entity.AverageCost = item.AverageCost;
                        entity.QuantityOnOrder = item.QuantityOnOrder;
                        entity.QuantityOnSalesOrder = item.QuantityOnSalesOrder;
                        // ItemInventory is dereferenced without a null check. A line without it
                        // throws here, and the catch below drops the rest of this assembly.
                        entity.InventoryItem = lineItem.ItemInventory.FullName;
                        entity.Quantity = lineItem.Quantity;
                        entity.SalesPrice = item.SalesPrice;
                        entity.SalesDescription = item.SalesDescription;
                        entity.PurchaseDescription = item.PurchaseDescription;
                        entity.PurchaseCost = item.PurchaseCost;
                        entity.TotalValue = item.TotalValue;
                        entity.InventoryDate = MapHelper.FormatDateTime(item.InventoryDate, settings.DateFormat);
                        entity.Id = item.ListID;
                        entity.Parent = item.Parent?.FullName;
                        entity.BarCode = item.BarCodeValue;
                        entity.IsActive = item.IsActive;
                        entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                        entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);
                        // The full row is added before the remaining lines are processed, so it
                        // survives even if a later line fails.
                        entities.Add(entity);

                        // This removes the first line from the caller's own ItemAssembly object,
                        // so the loop below starts at the second component. After the method
                        // returns, that object holds one line fewer than before.
                        item.ItemInventoryAssemblyLine.RemoveAt(0);
                        foreach (ItemInventoryAssemblyLine _item in item.ItemInventoryAssemblyLine)
                        {
                            // Secondary rows repeat the assembly's Name and Id, so each component
                            // row can be tied back to its assembly.
                            var _entity = new ItemAssemblyEntity();
                            _entity.Name = item.FullName;
                            _entity.InventoryItem = _item.ItemInventory.FullName;
                            _entity.Quantity = _item.Quantity;
                            _entity.Id = item.ListID;
                            _entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                            entities.Add(_entity);                        
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return entities;
        }

        /// <summary>
        /// One ItemDiscountEntity per discount item. DiscountRate and DiscountRatePercent are both
        /// copied as they are, so the source record decides which of the two holds a value.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemDiscounts(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemDiscount item in list)
            {
                var entity = new ItemDiscountEntity();
                entity.Name = item.FullName;
                entity.IsActive = item.IsActive;
                entity.Parent = item.Parent?.FullName;
                entity.Sublevel = item.Sublevel;
                entity.Class = item.Class?.FullName;
                entity.ItemDesc = item.ItemDesc;
                entity.SalesTax = item.SalesTaxCode?.FullName;
                entity.DiscountRate = item.DiscountRate;
                entity.DiscountRatePercent = item.DiscountRatePercent;
                entity.Account = item.Account?.FullName;
                entity.Id = item.ListID;
                entity.BarCode = item.BarCodeValue;
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// One ItemSalesTaxEntity per sales tax item, holding its description, class, rate and tax
        /// vendor name.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemSalesTax(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemSalesTax item in list)
            {
                var entity = new ItemSalesTaxEntity();
                entity.Name = item.Name;
                entity.ItemDesc = item.ItemDescription;
                entity.Class = item.Class?.FullName;
                entity.TaxRate = item.TaxRate;
                entity.TaxVendor = item.TaxVendor?.FullName;
                entity.Id = item.ListID;
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Emits one row per member tax item of each group, each repeating the group's Name,
        /// ItemDescription and Id. A group with 2 members gives 2 rows. A group with an empty
        /// member list gives none.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemSalesTaxGroup(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemSalesTaxGroup item in list)
            {
                foreach(var items in item.ItemSalesTax)
                {
                    var entity = new ItemSalesTaxGroupEntity();
                    entity.Name = item.Name;
                    entity.ItemDescription = item.ItemDescription;
                    // A null member yields a row with a null ItemSalesTax column instead of
                    // throwing.
                    entity.ItemSalesTax = items?.FullName;
                    entity.Id = item.ListID;
                    entities.Add(entity);
                }
            }
            return entities;
        }
        /// <summary>
        /// One row per fixed asset. The custom-field definitions are fetched for EntityType.Item,
        /// the same definitions GetItems uses.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemFixedAssets(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Item);
            foreach (ItemFixedAsset item in list)
            {
                var entity = new ItemFixedAssetEntity();
                entity.Name = item.Name;
                entity.IsActive = item.IsActive;
                entity.Class = item.Class?.FullName;
                entity.AcquiredAs = item.AcquiredAs;
                entity.PurchaseDesc = item.PurchaseDesc;
                entity.PurchaseDate = MapHelper.FormatDateTime(item.PurchaseDate, settings.DateFormat);
                entity.PurchaseCost = item.PurchaseCost;
                entity.VendorOrPayeeName = item.VendorOrPayeeName;
                entity.AssetAccount = item.AssetAccount?.FullName;
                entity.AssetDescription = item.AssetDescription;
                entity.Location = item.Location;
                entity.PONumber = item.PONumber;
                entity.SerialNumber = item.SerialNumber;
                entity.WarrantyExpiryDate = MapHelper.FormatDateTime(item.WarrantyExpiryDate, settings.DateFormat);
                entity.Notes = item.Notes;
                entity.AssetNumber = item.AssetNumber;
                entity.CostBasis = item.CostBasis;
                entity.YearEndAccumulatedDepreciation = item.YearEndAccumulatedDepreciation;
                entity.YearEndBookValue = item.YearEndBookValue;
                // The four sale columns come from FixedAssetSalesInfo. When that object is absent,
                // the description, price and expense are null, and null is passed to
                // FormatDateTime for SalesDate.
                entity.SalesDesc = item.FixedAssetSalesInfo?.SalesDesc;
                entity.SalesDate = MapHelper.FormatDateTime(item.FixedAssetSalesInfo?.SalesDate, settings.DateFormat);
                entity.SalesPrice = item.FixedAssetSalesInfo?.SalesPrice;
                entity.SalesExpense = item.FixedAssetSalesInfo?.SalesExpense;
                entity.Id = item.ListID;
                entity.BarCodeValue = item.BarCodeValue;
                entity.CustomFields = CFMapper.GetCustomFields(customFields, item.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }

            return entities;
        }
        /// <summary>
        /// One ItemPaymentEntity per payment item, with its deposit account and payment method
        /// reduced to FullName.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemPayment(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemPayment item in list)
            {
                var entity = new ItemPaymentEntity();
                entity.Class = item.Class?.FullName;
                entity.Name = item.Name;
                entity.ItemDesc = item.ItemDesc;
                entity.DepositToAccount = item.DepositToAccount?.FullName;
                entity.PaymentMethod = item.PaymentMethod?.FullName;
                entity.Id = item.ListID;
                entity.BarCodeValue = item.BarCodeValue;
                entity.IsActive = item.IsActive;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// One row per inventory site. The site address is exported twice: the structured SiteAddr
        /// as five lines plus city, state, postal code and country, and SiteAddrBlock as five plain
        /// lines only.
        /// </summary>
        public static List<PRIVERIOEntity> GetInventorySite(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (InventorySite inventorySite in list)
            {
                var entity = new InventorySiteEntity();
                entity.Name = inventorySite.Name;
                entity.Id = inventorySite.ListID;
                entity.IsActive = inventorySite.IsActive;
                // The parent is read from ParentSite, not Parent as in most other record kinds.
                entity.ParentSite = inventorySite.ParentSite?.FullName;
                entity.Description = inventorySite.Description;
                entity.Contact = inventorySite.Contact;
                entity.Phone = inventorySite.Phone;
                entity.Fax = inventorySite.Fax;
                entity.Email = inventorySite.Email;
                entity.SiteAddressLine1 = inventorySite.SiteAddr?.AddrLine1;
                entity.SiteAddressLine2 = inventorySite.SiteAddr?.AddrLine2;
                entity.SiteAddressLine3 = inventorySite.SiteAddr?.AddrLine3;
                entity.SiteAddressLine4 = inventorySite.SiteAddr?.AddrLine4;
                entity.SiteAddressLine5 = inventorySite.SiteAddr?.AddrLine5;
                entity.SiteAddressLineCity = inventorySite.SiteAddr?.AddrCity;
                entity.SiteAddressLineState = inventorySite.SiteAddr?.AddrState;
                entity.SiteAddressLinePostalCode = inventorySite.SiteAddr?.AddrPostalCode;
                entity.SiteAddressLineCountry = inventorySite.SiteAddr?.AddrCountry;
                entity.SiteAddressBlockLine1 = inventorySite.SiteAddrBlock?.AddrLine1;
                entity.SiteAddressBlockLine2 = inventorySite.SiteAddrBlock?.AddrLine2;
                entity.SiteAddressBlockLine3 = inventorySite.SiteAddrBlock?.AddrLine3;
                entity.SiteAddressBlockLine4 = inventorySite.SiteAddrBlock?.AddrLine4;
                entity.SiteAddressBlockLine5 = inventorySite.SiteAddrBlock?.AddrLine5;
                entity.CreatedDate = MapHelper.FormatDateTime(inventorySite.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(inventorySite.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// One OtherNameEntity per record. Its single address flattens into eight columns,
        /// including a fourth address line that the customer and vendor addresses do not export.
        /// </summary>
        public static List<PRIVERIOEntity> GetOtherNames(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (OtherName item in list)
            {
                var entity = new OtherNameEntity();
                entity.Name = item.Name;
                entity.IsActive = item.IsActive;
                entity.Parent = item.Parent?.FullName;
                entity.Sublevel = item.Sublevel;
                entity.CompanyName = item.CompanyName;
                entity.Salutation = item.Salutation;
                entity.FirstName = item.FirstName;
                entity.MiddleName = item.MiddleName;
                entity.LastName = item.LastName;
                entity.AddressLine1 = item.Address?.AddrLine1;
                entity.AddressLine2 = item.Address?.AddrLine2;
                entity.AddressLine3 = item.Address?.AddrLine3;
                entity.AddressLine4 = item.Address?.AddrLine4;
                entity.AddressCity = item.Address?.AddrCity;
                entity.AddressState = item.Address?.AddrState;
                entity.AddressCountry = item.Address?.AddrCountry;
                entity.AddressPostalCode = item.Address?.AddrPostalCode;
                entity.Phone = item.Phone;
                entity.AltPhone = item.AltPhone;
                entity.Fax = item.Fax;
                entity.Email = item.Email;
                entity.Contact = item.Contact;
                entity.AltContact = item.AltContact;
                entity.AccountNumber = item.AccountNumber;
                entity.Notes = item.Notes;
                entity.Id = item.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// Fans each price level out into one row per per-item price. A level with 3 item prices
        /// gives 3 rows that share the level's name, type, percentage and currency. A level whose
        /// list is null or empty gives one header row.
        /// </summary>
        public static List<PRIVERIOEntity> GetPriceLevels(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (PriceLevel item in list)
            {
                var entity = new PriceLevelEntity();
                entity.Name = item.Name;
                entity.IsActive = item.IsActive;
                entity.PriceLevelType = item.PriceLevelType;
                entity.PriceLevelFixedPercentage = item.PriceLevelFixedPercentage;
                // The currency passes through GetCurrencyCode before the header is cloned, so
                // every per-item row inherits the converted value.
                entity.Currency = GetCurrencyCode(item.Currency?.FullName);
                entity.Id = item.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);                

                if (item.PriceLevelPerItem == null || item.PriceLevelPerItem.Count == 0)
                {
                    entities.Add(entity);
                }
                else
                {
                    // Each per-item row starts as a clone of the header, so the header fields
                    // appear on every row while each row holds its own item and custom price
                    // columns.
                    item.PriceLevelPerItem.ForEach(priceLevelPerItem =>
                    {
                        var priceLevel = (PriceLevelEntity)entity.Clone();
                        priceLevel.Item = priceLevelPerItem.Item?.FullName;
                        priceLevel.CustomPrice = priceLevelPerItem.CustomPrice;
                        priceLevel.CustomPricePercent = priceLevelPerItem.CustomPricePercent;
                        priceLevel.AdjustPercentage = priceLevelPerItem.AdjustPercentage;
                        priceLevel.AdjustRelativeTo = priceLevelPerItem.AdjustRelativeTo;
                        entities.Add(priceLevel);
                    });
                }
            }
            return entities;
        }

        /// <summary>
        /// One ClassEntity per class, named by FullName, with Parent and Sublevel kept for the
        /// hierarchy.
        /// </summary>
        public static List<PRIVERIOEntity> GetQBClasses(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (QBClass classEntity in list)
            {
                var entity = new ClassEntity();
                entity.Name = classEntity.FullName;
                entity.IsActive = classEntity.IsActive;
                entity.Parent = classEntity.Parent?.FullName;
                entity.Sublevel = classEntity.Sublevel;
                entity.Id = classEntity.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(classEntity.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(classEntity.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// One VendorEntity per vendor. It uses the Vendor custom-field definitions fetched once
        /// before the loop and flattens the vendor and shipping addresses into seven columns each.
        /// </summary>
        public static List<PRIVERIOEntity> GetVendors(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Vendor);
            foreach (Vendor vendor in list)
            {
                var entity = new VendorEntity();
                entity.Name = vendor.Name;
                entity.IsActive = vendor.IsActive;
                entity.Parent = vendor.Parent?.FullName;
                entity.Sublevel = vendor.Sublevel;
                entity.Class = vendor.Class?.FullName;
                entity.CompanyName = vendor.CompanyName;
                entity.Salutation = vendor.Salutation;
                entity.FirstName = vendor.FirstName;
                entity.MiddleName = vendor.MiddleName;
                entity.LastName = vendor.LastName;
                entity.JobTitle = vendor.JobTitle;

                entity.VendorAddressLine1 = vendor.VendorAddr?.AddrLine1;
                entity.VendorAddressLine2 = vendor.VendorAddr?.AddrLine2;
                entity.VendorAddressLine3 = vendor.VendorAddr?.AddrLine3;
                entity.VendorAddressCity = vendor.VendorAddr?.AddrCity;
                entity.VendorAddressState = vendor.VendorAddr?.AddrState;
                entity.VendorAddressCountry = vendor.VendorAddr?.AddrCountry;
                entity.VendorAddressPostalCode = vendor.VendorAddr?.AddrPostalCode;

                entity.ShipAddressLine1 = vendor.ShipAddr?.AddrLine1;
                entity.ShipAddressLine2 = vendor.ShipAddr?.AddrLine2;
                entity.ShipAddressLine3 = vendor.ShipAddr?.AddrLine3;
                entity.ShipAddressCity = vendor.ShipAddr?.AddrCity;
                entity.ShipAddressState = vendor.ShipAddr?.AddrState;
                entity.ShipAddressCountry = vendor.ShipAddr?.AddrCountry;
                entity.ShipAddressPostalCode = vendor.ShipAddr?.AddrPostalCode;

                entity.Phone = vendor.Phone;
                entity.AltPhone = vendor.AltPhone;
                entity.Fax = vendor.Fax;
                entity.Email = vendor.Email;
                entity.Cc = vendor.Cc;
                entity.Contact = vendor.Contact;
                entity.AltContact = vendor.AltContact;
                entity.NameOnCheck = vendor.NameOnCheck;
                entity.AccountNumber = vendor.AccountNumber;
                entity.Notes = vendor.Notes;
                entity.VendorType = vendor.VendorType?.FullName;
                entity.Terms = vendor.Terms?.FullName;
                entity.CreditLimit = vendor.CreditLimit;
                entity.VendorTaxIdent = vendor.VendorTaxIdent;
                // The 1099 eligibility flag and the tax identifier are copied as they are, with no
                // conversion.
                entity.IsVendorEligibleFor1099 = vendor.IsVendorEligibleFor1099;
                entity.Balance = vendor.Balance;
                entity.Currency = GetCurrencyCode(vendor.Currency?.FullName);
                entity.OpenBalance = vendor.OpenBalance;
                entity.OpenBalanceDate = MapHelper.FormatDateTime(vendor.OpenBalanceDate, settings.DateFormat);
                entity.BillingRate = vendor.BillingRate?.FullName;
                entity.Id = vendor.ListID;
                entity.SalesTaxCode = vendor.SalesTaxCode?.FullName;
                entity.CustomFields = CFMapper.GetCustomFields(customFields, vendor.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(vendor.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(vendor.TimeModified, settings.DateFormat);

                // This resolves to the Vendor overload by static type, which fills Mobile, Other1
                // and Other2 last.
                PopulateAdditionalContacts(vendor, entity);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Same lookup as the Customer overload: an exact, case-sensitive ContactName match, first
        /// match wins, and a missing name leaves the field null. Here the source list is
        /// AdditionalContacts, and a null or empty list skips the block.
        /// </summary>
        private static void PopulateAdditionalContacts(Vendor vendor, VendorEntity vendorEntity)
        {
            if (vendor.AdditionalContacts?.Count > 0)
            {
                vendorEntity.Mobile = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "Mobile")?.ContactValue;
                vendorEntity.Other1 = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "Other1")?.ContactValue;
                vendorEntity.Other2 = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "Other2")?.ContactValue;
            }
        }

        /// <summary>
        /// One VehicleEntity per vehicle, holding its name, id, active flag, description and dates.
        /// </summary>
        public static List<PRIVERIOEntity> GetVehicles(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (Vehicle vehicle in list)
            {
                var entity = new VehicleEntity();
                entity.Name = vehicle.Name;
                entity.Id = vehicle.ListID;
                entity.IsActive = vehicle.IsActive;
                entity.Description = vehicle.Description;
                entity.CreatedDate = MapHelper.FormatDateTime(vehicle.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(vehicle.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// One SalesRepEntity per sales rep. Name is taken from the FullName of the rep's
        /// SalesRepEntity reference, so a rep without that reference exports a null Name.
        /// </summary>
        public static List<PRIVERIOEntity> GetSalesReps(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (SalesRep salesRep in list)
            {
                var entity = new SalesRepEntity();
                entity.Name = salesRep.SalesRepEntity?.FullName;
                entity.Id = salesRep.ListID;
                entity.IsActive = salesRep.IsActive;
                entity.Initial = salesRep.Initial;
                entity.CreatedDate = MapHelper.FormatDateTime(salesRep.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(salesRep.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// One ItemSitesEntity per item-site record. Name is the inventory site's FullName. Both
        /// the inventory item and the inventory assembly references are copied, and whichever one
        /// the record lacks stays null.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemSites(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            foreach (ItemSites item in list)
            {
                var entity = new ItemSitesEntity();
                entity.Name = item.InventorySite?.FullName;
                entity.Id = item.ListID;
                entity.InventorySiteLocation = item.InventorySiteLocation?.FullName;
                entity.ItemInventory = item.ItemInventory?.FullName;
                entity.ItemInventoryAssembly = item.ItemInventoryAssembly?.FullName;
                entity.QuantityOnHand = item.QuantityOnHand;
                entity.QuantityOnPurchaseOrders = item.QuantityOnPurchaseOrders;
                entity.QuantityOnSalesOrders = item.QuantityOnSalesOrders;
                entity.ReorderLevel = item.ReorderLevel;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Every currency column in this class goes through here, and the lookup is left to
        /// CurrencyMapService.GetCurrencyCodeOrCurrency. A null currency name is passed on
        /// unchanged.
        /// </summary>
        private static string GetCurrencyCode(string currency)
        {
            return CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
        }
    }
}
