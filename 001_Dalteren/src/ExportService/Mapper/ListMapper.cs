/*
 * Turns lists of records read from the accounting company file into flat export entities, with one
 * public static method for each kind of record. Each public method takes a List<QBEntity> and
 * casts every element to the one concrete type it expects. It copies fields onto a new mapping
 * entity and returns the entities as a List<PRIVERIOEntity>, grouped in input order. References
 * are reduced to their FullName, nested addresses become separate line fields, and dates pass
 * through MapHelper.FormatDateTime using the caller's settings.DateFormat. The customer, employee,
 * item, fixed-asset and vendor mappers fetch the company's custom field definitions once per call
 * and let CFMapper pair them with each record's values, while the group, assembly, price-level and
 * tax-group mappers can emit several rows for one source record.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using QBService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ExportService.Mapper
{
    /// <summary>
    /// Stateless holder of the mapping methods: it declares no fields, so calls share nothing
    /// except the lists and settings passed in and the services they reach. Every method carries
    /// MethodImplOptions.NoInlining, which makes the JIT keep it as a separate call instead of
    /// folding its body into the caller. Every public method has the same (List&lt;QBEntity&gt;,
    /// ExportSettings) to List&lt;PRIVERIOEntity&gt; shape, so any of them fits one delegate type.
    /// </summary>
    public class ListMapper
    {
        /// <summary>
        /// Maps accounts one to one, so the result has exactly as many entries as the input and in
        /// the same order; an empty list gives an empty result. The foreach casts each QBEntity to
        /// Account, so a list holding any other record kind throws InvalidCastException at the
        /// first such element. Parent, tax line, sales tax code and currency are optional
        /// references read through ?., and each leaves its target null when the reference is
        /// absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetAccounts(List<QBEntity> list, ExportSettings settings)
        {
            // The result is typed to the shared base entity, so output from every mapper in this
            // class can be handled through one list type.
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.Account account in list)
            {
                Dalteren.Mapping.AccountEntity entity = new Dalteren.Mapping.AccountEntity();
                // Name is taken from FullName here, while several other mappers below use Name;
                // the choice is made separately for each record kind.
                entity.Name = account.FullName;
                entity.IsActive = account.IsActive;
                entity.Parent = account.Parent?.FullName;
                entity.Sublevel = account.Sublevel;
                entity.AccountType = account.AccountType;
                entity.SpecialAccountType = account.SpecialAccountType;
                entity.AccountNumber = account.AccountNumber;
                entity.BankNumber = account.BankNumber;
                entity.Description = account.Description;
                entity.OpenBalance = account.OpenBalance;
                // The open balance date and the created and modified times all use the same helper
                // and settings.DateFormat, so one format setting controls every date column of
                // this export. Because settings is dereferenced here, a null settings throws on
                // the first account.
                entity.OpenBalanceDate = MapHelper.FormatDateTime(account.OpenBalanceDate, settings.DateFormat);
                entity.Balance = account.Balance;
                entity.TotalBalance = account.TotalBalance;
                // The currency reference's FullName goes through GetCurrencyCode; when the account
                // has no currency, the helper receives null.
                entity.Currency = GetCurrencyCode(account.Currency?.FullName);
                // Id is filled from ListID, the same source every mapper in this class uses for
                // Id.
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
        /// Maps customers one to one, adding custom fields, a credit card sub-entity and the
        /// Mobile, Pager and PagerPIN contacts. Elements are cast to Customer, so any other type
        /// throws InvalidCastException. The billing, shipping and ship-to addresses are each
        /// optional: when one is null, all seven of its fields stay null while the other blocks are
        /// still copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetCustomers(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            // The customer custom field definitions are fetched once before the loop and reused
            // for every customer. One call therefore makes exactly one fetch whatever the list
            // size, and it still makes that fetch when the list is empty.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Customer);
            foreach (Dalteren.PRIVERIO.Customer customer in list)
            {
                Dalteren.Mapping.CustomerEntity entity = new Dalteren.Mapping.CustomerEntity();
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
                // Each address line is read through ?., so a missing BillAddr leaves all seven
                // bill address fields null instead of throwing.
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
                // ShipToAddr is a separate source from ShipAddr and fills its own ShipAddressTo
                // fields; values from the two blocks are never combined.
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
                // The three job dates use the same formatter and format as the created and
                // modified times below.
                entity.JobStartDate = MapHelper.FormatDateTime(customer.JobStartDate, settings.DateFormat);
                entity.JobProjectedEndDate = MapHelper.FormatDateTime(customer.JobProjectedEndDate, settings.DateFormat);
                entity.JobEndDate = MapHelper.FormatDateTime(customer.JobEndDate, settings.DateFormat);
                entity.JobDesc = customer.JobDesc;
                entity.JobType = customer.JobType?.FullName;
                // Notes come from the Note member of AdditionalNotes; without that object, Notes
                // is null.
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
                // CFMapper pairs the definitions fetched before the loop with this customer's own
                // custom field values.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, customer.CustomFields);

                // A credit card sub-entity is created for every customer, even one with no
                // CreditCardInfo. In that case the sub-entity exists and all six of its fields are
                // null.
                entity.CreditCardEnity = new Dalteren.Mapping.CreditCardEnity();
                entity.CreditCardEnity.CreditCardNumber = customer.CreditCardInfo?.CreditCardNumber;
                entity.CreditCardEnity.ExpirationMonth = customer.CreditCardInfo?.ExpirationMonth;
                entity.CreditCardEnity.ExpirationYear = customer.CreditCardInfo?.ExpirationYear;
                entity.CreditCardEnity.NameOnCard = customer.CreditCardInfo?.NameOnCard;
                entity.CreditCardEnity.CreditCardAddress = customer.CreditCardInfo?.CreditCardAddress;
                entity.CreditCardEnity.CreditCardPostalCode = customer.CreditCardInfo?.CreditCardPostalCode;

                // Runs after every other field is set. It only fills Mobile, Other1 and Other2,
                // and leaves them untouched when the customer has no additional contacts.
                PopulateAdditionalContacts(customer, entity);

                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Copies three named contacts out of the customer's AdditionalContact list. The guard is a
        /// lifted comparison: for a null list, null &gt; 0 is false, so nothing is read, and an
        /// empty list reads nothing either. Each target takes the ContactValue of the first entry
        /// whose ContactName equals the given text exactly and case-sensitively. With two Mobile
        /// entries, only the first is exported, and a name with no match yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PopulateAdditionalContacts(Dalteren.PRIVERIO.Customer customer, CustomerEntity customerEntity)
        {
            bool isAdditionalContacts = customer.AdditionalContact?.Count > 0;
            if (isAdditionalContacts)
            {
                customerEntity.Mobile = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "Mobile")?.ContactValue;
                // Pager is stored in Other1 and PagerPIN in Other2; the entity has no fields named
                // after them.
                customerEntity.Other1 = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "Pager")?.ContactValue;
                customerEntity.Other2 = customer.AdditionalContact.FirstOrDefault(x => x.ContactName == "PagerPIN")?.ContactValue;
            }
        }
        /// <summary>
        /// Maps employees one to one, together with custom fields for the employee object. Unlike
        /// customers, Mobile, Pager and PagerPIN are plain employee fields here and are copied
        /// directly instead of being searched for in a contact list. Elements are cast to Employee,
        /// and the exported name comes from Name rather than FullName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetEmployees(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            // Fetched once per call and then used by CFMapper for every employee in the loop.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Employee);
            foreach (Dalteren.PRIVERIO.Employee employee in list)
            {
                Dalteren.Mapping.EmployeeEntity entity = new Dalteren.Mapping.EmployeeEntity();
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
                // A null EmployeeAddress leaves all seven employee address fields null.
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

                // Only the first additional contact is exported. With contacts [A, B], the name,
                // value and relation all come from A, and B does not appear in the output. A null
                // or empty list leaves the three fields unset.
                bool isAdditionalContacts = employee.AdditionalContacts != null && employee.AdditionalContacts.Count > 0;
                if (isAdditionalContacts)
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
                // The hire, original hire, adjusted service, release and birth dates, plus
                // WorkAuthExpireDate and the created and modified times, all share one formatter
                // and settings.DateFormat.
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
                // Custom fields use the definitions fetched before the loop for the employee
                // object.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, employee.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(employee.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(employee.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Maps the mixed item list one to one, choosing extra fields by the runtime class of each
        /// element. Every element is first cast to Item, then GetType().Name is compared against
        /// four exact class names, and a match is cast again to that subclass. An element whose
        /// class name matches none of the four, including a class derived from one of them, gets
        /// only the common fields and custom fields and no ItemType. This mapper never reads
        /// settings and sets no created or modified date.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItems(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            // Item custom field definitions are fetched once per call; GetItemFixedAssets fetches
            // definitions for the same object type.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Item);
            foreach (Dalteren.PRIVERIO.Item item in list)
            {
                Dalteren.Mapping.ItemEntity entity = new Dalteren.Mapping.ItemEntity();
                // FullName is preferred, and Name is used only when FullName is null. An empty
                // FullName is still taken as it is, because only null triggers the fallback.
                entity.Name = item.FullName == null ? item.Name : item.FullName;
                entity.Id = item.ListID;
                entity.IsActive = item.IsActive;
                entity.Parent = item.Parent?.FullName;
                entity.Sublevel = item.Sublevel;
                entity.Class = item.Class?.FullName;
                entity.BarCode = item.BarCodeValue;
                entity.UnitOfMeasureSet = item.UnitOfMeasureSet?.FullName;
                entity.ItemSubtype = item.ItemSubtype;
                // GetType().Name is the short class name without its namespace, so the comparisons
                // below match on class name alone. A renamed item class would fall through to the
                // path that sets no ItemType.
                var type = item.GetType().Name;

                if (type.Equals("ItemService"))
                {
                    ItemService itemEntity = (ItemService)item;
                    // Each branch writes a fixed ItemType label: Service, Non-inventory Part,
                    // Inventory Part or Other Charge.
                    entity.ItemType = "Service";
                    entity.SalesTax = itemEntity.SalesTaxCode?.FullName;
                    // SalesOrPurchase is checked first. When it is set, only income account, price
                    // and sales description are filled, and SalesAndPurchase is ignored even if it
                    // is also present. When both are null, this branch sets only SalesTax.
                    if (itemEntity.SalesOrPurchase != null)
                    {
                        entity.IncomeAccount = itemEntity.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemEntity.SalesOrPurchase.Price;
                        entity.SalesDescription = itemEntity.SalesOrPurchase.Description;
                    }
                    else if (itemEntity.SalesAndPurchase != null)
                    {
                        // With SalesAndPurchase, both sides are exported. The sales description,
                        // price and income account are joined by the purchase description, cost,
                        // expense account, preferred vendor and purchase tax code.
                        entity.SalesDescription = itemEntity.SalesAndPurchase.SalesDescription;
                        entity.Price = itemEntity.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemEntity.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemEntity.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemEntity.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemEntity.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemEntity.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemEntity.SalesAndPurchase.PurchaseTaxCode?.FullName;
                    }
                }
                else if (type.Equals("ItemNonInventory"))
                {
                    // Non-inventory parts follow the same two-way choice as services and add the
                    // manufacturer part number.
                    ItemNonInventory itemEntity = (ItemNonInventory)item;
                    entity.ItemType = "Non-inventory Part";
                    entity.ManufacturerPartNumber = itemEntity.ManufacturerPartNumber;
                    entity.SalesTax = itemEntity.SalesTaxCode?.FullName;
                    if (itemEntity.SalesOrPurchase != null)
                    {
                        entity.IncomeAccount = itemEntity.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemEntity.SalesOrPurchase.Price;
                        entity.SalesDescription = itemEntity.SalesOrPurchase.Description;
                    }
                    else if (itemEntity.SalesAndPurchase != null)
                    {
                        entity.SalesDescription = itemEntity.SalesAndPurchase.SalesDescription;
                        entity.Price = itemEntity.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemEntity.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemEntity.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemEntity.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemEntity.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemEntity.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemEntity.SalesAndPurchase.PurchaseTaxCode?.FullName;
                    }
                }
                else if (type.Equals("ItemInventory"))
                {
                    // Inventory parts hold sales and purchase data directly on the item, so these
                    // fields are copied without the SalesOrPurchase or SalesAndPurchase choice.
                    // The branch also sets the asset and COGS accounts, reorder point, max,
                    // average cost and the three quantities.
                    ItemInventory itemEntity = (ItemInventory)item;
                    entity.ItemType = "Inventory Part";
                    entity.ManufacturerPartNumber = itemEntity.ManufacturerPartNumber;
                    entity.IncomeAccount = itemEntity.IncomeAccount?.FullName;
                    entity.SalesTax = itemEntity.SalesTaxCode?.FullName;
                    entity.PurchaseTaxCode = itemEntity.PurchaseTaxCode?.FullName;
                    entity.SalesDescription = itemEntity.SalesDescription;
                    entity.Price = itemEntity.SalesPrice;
                    entity.PurchaseDescription = itemEntity.PurchaseDescription;
                    entity.PurchaseCost = itemEntity.PurchaseCost;
                    entity.AssetAccount = itemEntity.AssetAccount?.FullName;
                    entity.PrefVendor = itemEntity.PrefVendor?.FullName;
                    entity.COGSAccount = itemEntity.COGSAccount?.FullName;
                    entity.ReorderPoint = itemEntity.ReorderPoint;
                    entity.Max = itemEntity.Max;
                    entity.QuantityOnHand = itemEntity.QuantityOnHand;
                    entity.AverageCost = itemEntity.AverageCost;
                    entity.QuantityOnOrder = itemEntity.QuantityOnOrder;
                    entity.QuantityOnSalesOrder = itemEntity.QuantityOnSalesOrder;
                }
                else if (type.Equals("ItemOtherCharge"))
                {
                    // Other charges follow the service pattern: sales tax first, then
                    // SalesOrPurchase preferred over SalesAndPurchase.
                    ItemOtherCharge itemEntity = (ItemOtherCharge)item;
                    entity.ItemType = "Other Charge";
                    entity.SalesTax = itemEntity.SalesTaxCode?.FullName;
                    if (itemEntity.SalesOrPurchase != null)
                    {
                        entity.IncomeAccount = itemEntity.SalesOrPurchase.Account?.FullName;
                        entity.Price = itemEntity.SalesOrPurchase.Price;
                        entity.SalesDescription = itemEntity.SalesOrPurchase.Description;
                    }
                    else if (itemEntity.SalesAndPurchase != null)
                    {
                        entity.SalesDescription = itemEntity.SalesAndPurchase.SalesDescription;
                        entity.Price = itemEntity.SalesAndPurchase.SalesPrice;
                        entity.IncomeAccount = itemEntity.SalesAndPurchase.IncomeAccount?.FullName;
                        entity.PurchaseDescription = itemEntity.SalesAndPurchase.PurchaseDescription;
                        entity.PurchaseCost = itemEntity.SalesAndPurchase.PurchaseCost;
                        entity.ExpenseAccount = itemEntity.SalesAndPurchase.ExpenseAccount?.FullName;
                        entity.PrefVendor = itemEntity.SalesAndPurchase.PrefVendor?.FullName;
                        entity.PurchaseTaxCode = itemEntity.SalesAndPurchase.PurchaseTaxCode?.FullName;
                    }
                }

                // Custom fields are attached after the type branches, so every item gets them
                // whether or not its class matched.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, item.CustomFields);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Expands each item group into one row per group line. The group's own fields are set once
        /// on a base entity, and each line adds a Clone of it with item, quantity and unit of
        /// measure filled in. A group with three lines therefore yields three rows, and the base
        /// entity itself is not added. A group whose line list exists but is empty yields the base
        /// entity as its only row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemGroups(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemGroup group in list)
            {
                var entity = new Dalteren.Mapping.ItemGroupEntity();
                entity.Name = group.Name;
                entity.Id = group.ListID;
                entity.IsActive = group.IsActive;
                entity.Description = group.ItemDesc;
                entity.PrintItems = group.IsPrintItemsInGroup;
                entity.BarCodeValue = group.BarCodeValue;
                entity.CreatedDate = MapHelper.FormatDateTime(group.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(group.TimeModified, settings.DateFormat);
                // ForEach runs the lambda in list order and appends straight to entities, so the
                // rows of one group stay together and keep their line order.
                group.ItemGroupLines?.ForEach(itemGroupLine =>
                {
                    var cloned = (Dalteren.Mapping.ItemGroupEntity)entity.Clone();
                    cloned.Item = itemGroupLine.Item?.FullName;
                    cloned.Quantity = itemGroupLine.Quantity;
                    // The line's UnitOfMeasureSet is assigned directly, whereas the item reference
                    // above is reduced to its FullName.
                    cloned.ItemUnitOfMeasure = itemGroupLine.UnitOfMeasureSet;
                    entities.Add(cloned);
                });
                // This check runs after the lines, so the base row is added only when the line
                // list was present with no entries. A group that has lines is represented only by
                // its clones.
                if (group.ItemGroupLines?.Count == 0)
                {
                    entities.Add(entity);
                }
            }
            return entities;
        }
        /// <summary>
        /// Expands each assembly into one row per component line. The first row carries every
        /// assembly field plus the first component and its quantity, and each later row carries
        /// only name, id, created date, component and quantity. An assembly with lines L1, L2 and
        /// L3 gives one full row for L1 followed by two short rows for L2 and L3. Assemblies whose
        /// line list is null or empty produce no row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemAssemblies(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemAssembly itemAssembly in list)
            {
                try
                {
                    // An assembly without component lines fails this test and is left out of the
                    // output entirely.
                    bool isAssemblyLines = itemAssembly.ItemInventoryAssemblyLine != null && itemAssembly.ItemInventoryAssemblyLine.Count>0;
                    if (isAssemblyLines)
                    {
                        // The first line is captured before the list is modified below; its
                        // component and quantity go on the full row.
                        Dalteren.PRIVERIO.ItemInventoryAssemblyLine itemInventoryAssemblyLine = itemAssembly.ItemInventoryAssemblyLine[0];
                        Dalteren.Mapping.ItemAssemblyEntity entity = new Dalteren.Mapping.ItemAssemblyEntity();
                        entity.Name = itemAssembly.FullName;
                        entity.Class = itemAssembly.Class?.FullName;
                        entity.ManufacturerPartNumber = itemAssembly.ManufacturerPartNumber;
                        entity.UnitOfMeasureSet = itemAssembly.UnitOfMeasureSet?.FullName;
                        entity.SalesTax = itemAssembly.SalesTaxCode?.FullName;
                        entity.IncomeAccount = itemAssembly.IncomeAccount?.FullName;
                        entity.COGSAccount = itemAssembly.COGSAccount?.FullName;
                        entity.PrefVendor = itemAssembly.PrefVendor?.FullName;
                        entity.AssetAccount = itemAssembly.AssetAccount?.FullName;
                        entity.BuildPoint = itemAssembly.BuildPoint;
                        entity.Max = itemAssembly.Max;
                        entity.QuantityOnHand = itemAssembly.QuantityOnHand;
                        entity.AverageCost = itemAssembly.AverageCost;
                        entity.QuantityOnOrder = itemAssembly.QuantityOnOrder;
                        entity.QuantityOnSalesOrder = itemAssembly.QuantityOnSalesOrder;
                        entity.InventoryItem = itemInventoryAssemblyLine.ItemInventory.FullName;
                        entity.Quantity = itemInventoryAssemblyLine.Quantity;
                        entity.SalesPrice = itemAssembly.SalesPrice;
                        entity.SalesDescription = itemAssembly.SalesDescription;
                        entity.PurchaseDescription = itemAssembly.PurchaseDescription;
                        entity.PurchaseCost = itemAssembly.PurchaseCost;
                        entity.TotalValue = itemAssembly.TotalValue;
                        // Inventory, created and modified dates use the shared formatter with
                        // settings.DateFormat.
                        entity.InventoryDate = MapHelper.FormatDateTime(itemAssembly.InventoryDate, settings.DateFormat);
                        entity.Id = itemAssembly.ListID;
                        entity.Parent = itemAssembly.Parent?.FullName;
                        entity.BarCode = itemAssembly.BarCodeValue;
                        entity.IsActive = itemAssembly.IsActive;
                        entity.CreatedDate = MapHelper.FormatDateTime(itemAssembly.TimeCreated, settings.DateFormat);
                        entity.ModifiedDate = MapHelper.FormatDateTime(itemAssembly.TimeModified, settings.DateFormat);
                        entities.Add(entity);
                        // Removing the first entry lets the loop below visit only the remaining
                        // lines. The removal acts on the ItemInventoryAssemblyLine list held by
                        // the input assembly object itself.
                        itemAssembly.ItemInventoryAssemblyLine.RemoveAt(0);
                        foreach (Dalteren.PRIVERIO.ItemInventoryAssemblyLine line in itemAssembly.ItemInventoryAssemblyLine)
                        {
                            // Follow-up rows carry the same Name and Id as the full row, and all
                            // other assembly fields are left unset.
                            Dalteren.Mapping.ItemAssemblyEntity lineEntity = new Dalteren.Mapping.ItemAssemblyEntity();
                            lineEntity.Name = itemAssembly.FullName;
                            lineEntity.InventoryItem = line.ItemInventory.FullName;
                            lineEntity.Quantity = line.Quantity;
                            lineEntity.Id = itemAssembly.ListID;
                            lineEntity.CreatedDate = MapHelper.FormatDateTime(itemAssembly.TimeCreated, settings.DateFormat);
                            entities.Add(lineEntity);
                        }
                    }
                }
                catch (Exception) { }
            }
            return entities;
        }
        /// <summary>
        /// Maps discount items one to one. DiscountRate and DiscountRatePercent are both copied as
        /// they are, whichever of them holds a value. No dates are exported, and settings is not
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemDiscounts(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemDiscount discount in list)
            {
                Dalteren.Mapping.ItemDiscountEntity entity = new Dalteren.Mapping.ItemDiscountEntity();
                entity.Name = discount.FullName;
                entity.IsActive = discount.IsActive;
                entity.Parent = discount.Parent?.FullName;
                entity.Sublevel = discount.Sublevel;
                entity.Class = discount.Class?.FullName;
                entity.ItemDesc = discount.ItemDesc;
                entity.SalesTax = discount.SalesTaxCode?.FullName;
                entity.DiscountRate = discount.DiscountRate;
                entity.DiscountRatePercent = discount.DiscountRatePercent;
                entity.Account = discount.Account?.FullName;
                entity.Id = discount.ListID;
                entity.BarCode = discount.BarCodeValue;
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Maps sales tax items one to one with name, description, class, rate and tax vendor.
        /// Settings is not read, and no dates are exported.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemSalesTax(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemSalesTax salesTax in list)
            {
                Dalteren.Mapping.ItemSalesTaxEntity entity = new Dalteren.Mapping.ItemSalesTaxEntity();
                entity.Name = salesTax.Name;
                entity.ItemDesc = salesTax.ItemDescription;
                entity.Class = salesTax.Class?.FullName;
                entity.TaxRate = salesTax.TaxRate;
                entity.TaxVendor = salesTax.TaxVendor?.FullName;
                entity.Id = salesTax.ListID;
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Expands each tax group into one row per tax item it references, repeating the group's
        /// name, description and Id on each row. A group with two member taxes yields two rows, and
        /// a group with an empty member list yields none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemSalesTaxGroup(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemSalesTaxGroup salesTaxGroup in list)
            {
                foreach (Dalteren.PRIVERIO.FieldRefEntity taxEntity in salesTaxGroup.ItemSalesTax)
                {
                    Dalteren.Mapping.ItemSalesTaxGroupEntity entity = new Dalteren.Mapping.ItemSalesTaxGroupEntity();
                    entity.Name = salesTaxGroup.Name;
                    entity.ItemDescription = salesTaxGroup.ItemDescription;
                    // The ?. covers a null entry inside the member list: that entry still produces
                    // a row, with ItemSalesTax null.
                    entity.ItemSalesTax = taxEntity?.FullName;
                    entity.Id = salesTaxGroup.ListID;
                    entities.Add(entity);
                }
            }
            return entities;
        }
        /// <summary>
        /// Maps fixed assets one to one, including purchase, depreciation and sale details. Custom
        /// fields use the item object's definitions, fetched once per call before the loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemFixedAssets(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Item);
            foreach (Dalteren.PRIVERIO.ItemFixedAsset fixedAsset in list)
            {
                Dalteren.Mapping.ItemFixedAssetEntity entity = new Dalteren.Mapping.ItemFixedAssetEntity();
                entity.Name = fixedAsset.Name;
                entity.IsActive = fixedAsset.IsActive;
                entity.Class = fixedAsset.Class?.FullName;
                entity.AcquiredAs = fixedAsset.AcquiredAs;
                entity.PurchaseDesc = fixedAsset.PurchaseDesc;
                entity.PurchaseDate = MapHelper.FormatDateTime(fixedAsset.PurchaseDate, settings.DateFormat);
                entity.PurchaseCost = fixedAsset.PurchaseCost;
                entity.VendorOrPayeeName = fixedAsset.VendorOrPayeeName;
                entity.AssetAccount = fixedAsset.AssetAccount?.FullName;
                entity.AssetDescription = fixedAsset.AssetDescription;
                entity.Location = fixedAsset.Location;
                entity.PONumber = fixedAsset.PONumber;
                entity.SerialNumber = fixedAsset.SerialNumber;
                entity.WarrantyExpiryDate = MapHelper.FormatDateTime(fixedAsset.WarrantyExpiryDate, settings.DateFormat);
                entity.Notes = fixedAsset.Notes;
                entity.AssetNumber = fixedAsset.AssetNumber;
                entity.CostBasis = fixedAsset.CostBasis;
                entity.YearEndAccumulatedDepreciation = fixedAsset.YearEndAccumulatedDepreciation;
                entity.YearEndBookValue = fixedAsset.YearEndBookValue;
                // Sale details are optional. Without FixedAssetSalesInfo, the sales description,
                // price and expense are null, and the formatter receives a null sales date.
                entity.SalesDesc = fixedAsset.FixedAssetSalesInfo?.SalesDesc;
                entity.SalesDate = MapHelper.FormatDateTime(fixedAsset.FixedAssetSalesInfo?.SalesDate, settings.DateFormat);
                entity.SalesPrice = fixedAsset.FixedAssetSalesInfo?.SalesPrice;
                entity.SalesExpense = fixedAsset.FixedAssetSalesInfo?.SalesExpense;
                entity.Id = fixedAsset.ListID;
                entity.BarCodeValue = fixedAsset.BarCodeValue;
                // Custom fields are matched against the item definitions fetched above, not
                // against a separate fixed-asset set.
                entity.CustomFields = CFMapper.GetCustomFields(customFields, fixedAsset.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(fixedAsset.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(fixedAsset.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Maps payment items one to one with deposit account, payment method, bar code, active
        /// flag and dates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemPayment(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemPayment itemPayment in list)
            {
                Dalteren.Mapping.ItemPaymentEntity entity = new Dalteren.Mapping.ItemPaymentEntity();
                entity.Class = itemPayment.Class?.FullName;
                entity.Name = itemPayment.Name;
                entity.ItemDesc = itemPayment.ItemDesc;
                entity.DepositToAccount = itemPayment.DepositToAccount?.FullName;
                entity.PaymentMethod = itemPayment.PaymentMethod?.FullName;
                entity.Id = itemPayment.ListID;
                entity.BarCodeValue = itemPayment.BarCodeValue;
                entity.IsActive = itemPayment.IsActive;
                entity.CreatedDate = MapHelper.FormatDateTime(itemPayment.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(itemPayment.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Maps inventory sites one to one. The parent is read from ParentSite rather than Parent.
        /// Two address forms are copied: SiteAddr as five lines plus city, state, postal code and
        /// country, and SiteAddrBlock as five lines only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetInventorySite(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.InventorySite inventorySite in list)
            {
                Dalteren.Mapping.InventorySiteEntity entity = new Dalteren.Mapping.InventorySiteEntity();
                entity.Name = inventorySite.Name;
                entity.Id = inventorySite.ListID;
                entity.IsActive = inventorySite.IsActive;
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
                // SiteAddrBlock is a separate source: its lines fill the SiteAddressBlock fields
                // independently of SiteAddr, and either can be null without affecting the other.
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
        /// Maps other-name records one to one, with a single four-line address, phone, email and
        /// contact details, account number and notes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetOtherNames(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.OtherName name in list)
            {
                Dalteren.Mapping.OtherNameEntity entity = new Dalteren.Mapping.OtherNameEntity();
                entity.Name = name.Name;
                entity.IsActive = name.IsActive;
                entity.Parent = name.Parent?.FullName;
                entity.Sublevel = name.Sublevel;
                entity.CompanyName = name.CompanyName;
                entity.Salutation = name.Salutation;
                entity.FirstName = name.FirstName;
                entity.MiddleName = name.MiddleName;
                entity.LastName = name.LastName;
                // A missing Address leaves all eight address fields null.
                entity.AddressLine1 = name.Address?.AddrLine1;
                entity.AddressLine2 = name.Address?.AddrLine2;
                entity.AddressLine3 = name.Address?.AddrLine3;
                entity.AddressLine4 = name.Address?.AddrLine4;
                entity.AddressCity = name.Address?.AddrCity;
                entity.AddressState = name.Address?.AddrState;
                entity.AddressCountry = name.Address?.AddrCountry;
                entity.AddressPostalCode = name.Address?.AddrPostalCode;
                entity.Phone = name.Phone;
                entity.AltPhone = name.AltPhone;
                entity.Fax = name.Fax;
                entity.Email = name.Email;
                entity.Contact = name.Contact;
                entity.AltContact = name.AltContact;
                entity.AccountNumber = name.AccountNumber;
                entity.Notes = name.Notes;
                entity.Id = name.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(name.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(name.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Expands each price level into one row per item price. The level's own fields go on a
        /// base entity. With no per-item entries, whether the list is null or empty, that base
        /// entity is the single row. Otherwise each entry adds a Clone carrying the item, custom
        /// price, custom percent, adjust percentage and adjust-relative-to, and the base entity is
        /// not added. A level with four item prices therefore yields four rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetPriceLevels(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.PriceLevel priceLevel in list)
            {
                var entity = new Dalteren.Mapping.PriceLevelEntity();
                entity.Name = priceLevel.Name;
                entity.IsActive = priceLevel.IsActive;
                entity.PriceLevelType = priceLevel.PriceLevelType;
                entity.PriceLevelFixedPercentage = priceLevel.PriceLevelFixedPercentage;
                // The currency goes through the same GetCurrencyCode helper used for accounts,
                // customers and vendors.
                entity.Currency = GetCurrencyCode(priceLevel.Currency?.FullName);
                entity.Id = priceLevel.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(priceLevel.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(priceLevel.TimeModified, settings.DateFormat);
                // Both a null list and an empty list take this branch, so every price level yields
                // at least one row.
                if (priceLevel.PriceLevelPerItem == null || priceLevel.PriceLevelPerItem.Count == 0)
                {
                    entities.Add(entity);
                }
                else
                {
                    // ForEach appends the clones in PriceLevelPerItem order, so all rows for one
                    // level sit together.
                    priceLevel.PriceLevelPerItem.ForEach(priceLevelPerItem =>
                    {
                        var cloned = (Dalteren.Mapping.PriceLevelEntity)entity.Clone();
                        cloned.Item = priceLevelPerItem.Item?.FullName;
                        cloned.CustomPrice = priceLevelPerItem.CustomPrice;
                        cloned.CustomPricePercent = priceLevelPerItem.CustomPricePercent;
                        cloned.AdjustPercentage = priceLevelPerItem.AdjustPercentage;
                        cloned.AdjustRelativeTo = priceLevelPerItem.AdjustRelativeTo;
                        entities.Add(cloned);
                    });
                }
            }
            return entities;
        }
        /// <summary>
        /// Maps classes one to one using FullName, parent, sublevel, id and dates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetQBClasses(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.QBClass qbClass in list)
            {
                Dalteren.Mapping.ClassEntity entity = new Dalteren.Mapping.ClassEntity();
                entity.Name = qbClass.FullName;
                entity.IsActive = qbClass.IsActive;
                entity.Parent = qbClass.Parent?.FullName;
                entity.Sublevel = qbClass.Sublevel;
                entity.Id = qbClass.ListID;
                entity.CreatedDate = MapHelper.FormatDateTime(qbClass.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(qbClass.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Maps vendors one to one with vendor and ship addresses, contact, terms, tax and 1099
        /// fields, custom fields for the vendor object, and the Mobile, Pager and PagerPIN
        /// contacts. Elements are cast to Vendor, so any other type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetVendors(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            // Vendor custom field definitions are fetched once per call and reused for every
            // vendor in the loop.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Vendor);
            foreach (Dalteren.PRIVERIO.Vendor vendor in list)
            {
                Dalteren.Mapping.VendorEntity entity = new Dalteren.Mapping.VendorEntity();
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
                // A null VendorAddr or ShipAddr leaves only that block's seven fields null.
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
                entity.IsVendorEligibleFor1099 = vendor.IsVendorEligibleFor1099;
                entity.Balance = vendor.Balance;
                // The currency FullName is converted by the shared helper, as for accounts,
                // customers and price levels.
                entity.Currency = GetCurrencyCode(vendor.Currency?.FullName);
                entity.OpenBalance = vendor.OpenBalance;
                entity.OpenBalanceDate = MapHelper.FormatDateTime(vendor.OpenBalanceDate, settings.DateFormat);
                entity.BillingRate = vendor.BillingRate?.FullName;
                entity.Id = vendor.ListID;
                entity.SalesTaxCode = vendor.SalesTaxCode?.FullName;
                entity.CustomFields = CFMapper.GetCustomFields(customFields, vendor.CustomFields);
                entity.CreatedDate = MapHelper.FormatDateTime(vendor.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(vendor.TimeModified, settings.DateFormat);
                // Runs last before the entity is added, filling Mobile, Other1 and Other2 through
                // the Vendor overload.
                PopulateAdditionalContacts(vendor, entity);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Vendor counterpart of the customer helper. It reads AdditionalContacts (plural) where
        /// the customer uses AdditionalContact, and otherwise follows the same rules. A null or
        /// empty list sets nothing, and each target takes the first exact ContactName match. Pager
        /// maps to Other1 and PagerPIN to Other2, and a name with no match gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PopulateAdditionalContacts(Vendor vendor, VendorEntity vendorEntity)
        {
            bool isAdditionalContacts = vendor.AdditionalContacts?.Count > 0;
            if (isAdditionalContacts)
            {
                vendorEntity.Mobile = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "Mobile")?.ContactValue;
                vendorEntity.Other1 = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "Pager")?.ContactValue;
                vendorEntity.Other2 = vendor.AdditionalContacts.FirstOrDefault(x => x.ContactName == "PagerPIN")?.ContactValue;
            }
        }
        /// <summary>
        /// Maps vehicles one to one with name, id, active flag, description and dates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetVehicles(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.Vehicle vehicle in list)
            {
                Dalteren.Mapping.VehicleEntity entity = new Dalteren.Mapping.VehicleEntity();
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
        /// Maps sales reps one to one. The name is the FullName of the rep's SalesRepEntity
        /// reference, so a rep without that reference gets a null Name while its Id, active flag,
        /// initials and dates are still set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetSalesReps(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.SalesRep salesRep in list)
            {
                Dalteren.Mapping.SalesRepEntity entity = new Dalteren.Mapping.SalesRepEntity();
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
        /// Maps item site records one to one. Name comes from the inventory site reference, and the
        /// location, inventory item and inventory assembly references are each reduced to FullName,
        /// giving null when the reference is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Dalteren.Mapping.PRIVERIOEntity> GetItemSites(List<QBEntity> list, ExportSettings settings)
        {
            List<Dalteren.Mapping.PRIVERIOEntity> entities = new List<Dalteren.Mapping.PRIVERIOEntity>();
            foreach (Dalteren.PRIVERIO.ItemSites itemSite in list)
            {
                Dalteren.Mapping.ItemSitesEntity entity = new Dalteren.Mapping.ItemSitesEntity();
                entity.Name = itemSite.InventorySite?.FullName;
                entity.Id = itemSite.ListID;
                entity.InventorySiteLocation = itemSite.InventorySiteLocation?.FullName;
                entity.ItemInventory = itemSite.ItemInventory?.FullName;
                entity.ItemInventoryAssembly = itemSite.ItemInventoryAssembly?.FullName;
                entity.QuantityOnHand = itemSite.QuantityOnHand;
                entity.QuantityOnPurchaseOrders = itemSite.QuantityOnPurchaseOrders;
                entity.QuantityOnSalesOrders = itemSite.QuantityOnSalesOrders;
                entity.ReorderLevel = itemSite.ReorderLevel;
                entity.CreatedDate = MapHelper.FormatDateTime(itemSite.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(itemSite.TimeModified, settings.DateFormat);
                entities.Add(entity);
            }
            return entities;
        }
        /// <summary>
        /// Single conversion point for currencies, used by the account, customer, price level and
        /// vendor mappers. It passes the currency's FullName to
        /// CurrencyMapService.GetCurrencyCodeOrCurrency and returns that result unchanged, so
        /// changing currency output for all four mappers needs a change only here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCurrencyCode(string currency)
        {
            var code = Dalteren.Common.CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
            return code;
        }
    }
}
