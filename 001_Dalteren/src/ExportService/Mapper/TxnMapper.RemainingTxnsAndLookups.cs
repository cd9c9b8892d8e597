/*
 * Converts lists of QuickBooks transactions into flat export rows, and holds the lookup helpers
 * those conversions share. The transaction types are statement charges, time tracking, transfers,
 * vehicle mileage, vendor credits and assembly builds. Each converter casts the incoming QBEntity
 * list to its concrete type, copies and formats fields one transaction at a time, and returns a
 * list of PRIVERIOEntity rows. Before its loop each converter calls PopulateAllAccounts, which
 * refills the static m_accountsDict that GetAccountNameAndNumber reads, so that order must hold
 * whenever ShowAccountNumber is on. Customer and vendor account numbers are fetched once per batch
 * by name and then matched per row by ListID.
 */
using Dalteren.PRIVERIO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Dalteren.Common;
using Dalteren.Mapping;
using QBService;

namespace ExportService.Mapper
{
    public partial class TxnMapper
    {
        /// <summary>
        /// cached all quickbooks accounts list data
        /// </summary>
        private static Dictionary<string, string> m_accountsDict;

        #region
        /// <summary>
        /// Convert QB entities to PRIVERIO mapping entities
        /// </summary>
        public static List<PRIVERIOEntity> GetStatementCharges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();

            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Charge);

            var customerDict = new Dictionary<string, Customer>();
            // The customer lookup is only fetched when account numbers are wanted, so with the
            // setting off customerDict stays empty and every row keeps the customer's full name.
            if (settings.CustomerAccountNumber)
            {
                var statementCharges = list.Cast<StatementCharge>().ToList();
                // Distinct names keep the batch to one CustomerMap call per export; the returned
                // dictionary is keyed by ListID, so rows are matched on ListID below, not on name.
                var nameList = statementCharges.Select(t => t.Customer.FullName).Distinct().ToList();
                customerDict = CustomerMap(nameList);
            }
            // Must run before GetAccountNameAndNumber below, which reads the account dictionary
            // this call fills.
            PopulateAllAccounts(settings);

            foreach (StatementCharge statementCharge in list)
            {
                StatementChargeEntity entity = new StatementChargeEntity();
                entity.Id = statementCharge.TxnID;
                entity.Number = statementCharge.RefNumber;
                entity.Customer = statementCharge.Customer?.FullName;
                // The account number replaces the full name only when the setting is on, the row
                // has a customer with a ListID, and that ListID came back from CustomerMap; in
                // every other case Customer keeps the FullName set above.
                if (ValidLookUp(settings.CustomerAccountNumber, statementCharge.Customer) && customerDict.ContainsKey(statementCharge.Customer.ListID))
                {
                    entity.Customer = customerDict[statementCharge.Customer.ListID].AccountNumber;
                }

                // Plain dates go through FormatDate, while the created and modified timestamps
                // below use FormatDateTime with the same DateFormat setting.
                entity.TxnDate = MapHelper.FormatDate(statementCharge.TxnDate, settings.DateFormat);
                entity.Item = statementCharge.Item?.FullName;
                entity.Quantity = statementCharge.Quantity;
                entity.Rate = statementCharge.Rate;
                entity.Amount = statementCharge.Amount;
                entity.BalanceRemaining = statementCharge.BalanceRemaining;
                entity.Description = statementCharge.Description;
                entity.ARAccount = GetAccountNameAndNumber(statementCharge.ARAccount, settings.ShowAccountNumber);
                entity.Class = statementCharge.Class?.FullName;
                entity.BilledDate = MapHelper.FormatDate(statementCharge.BilledDate, settings.DateFormat);
                entity.DueDate = MapHelper.FormatDate(statementCharge.DueDate, settings.DateFormat);
                entity.InventorySite = statementCharge.InventorySite?.FullName;
                entity.InventorySiteLocation = statementCharge.InventorySiteLocation?.FullName;
                entity.UnitOfMeasure = statementCharge.UnitOfMeasure;
                entity.CreatedDate = MapHelper.FormatDateTime(statementCharge.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(statementCharge.TimeModified, settings.DateFormat);

                entities.Add(entity);
            }
            return entities;
        }

        public static List<PRIVERIOEntity> GetTimeTrackings(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TimeTracking);
            PopulateAllAccounts(settings);
            // Time tracking yields exactly one row per record, with no line expansion.
            foreach (TimeTracking timeTracking in list)
            {
                TimeTrackingEntity entity = new TimeTrackingEntity();
                entity.Id = timeTracking.TxnID;
                entity.Number = timeTracking.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(timeTracking.TxnDate, settings.DateFormat);
                entity.Entity = timeTracking.Entity?.FullName;
                entity.Customer = timeTracking.Customer?.FullName;
                entity.ItemService = timeTracking.ItemService?.FullName;
                // The duration text is split on colons and the letters H and M with empty pieces
                // dropped, and the first two pieces are read as hours and minutes. For example
                // "02H05M" splits to "02" and "05", giving Duration "2H5M". Input with fewer than
                // two pieces, or with non-numeric pieces, throws here.
                var durArray = timeTracking.Duration.Split(new[] { ":", "H", "M" }, StringSplitOptions.RemoveEmptyEntries);
                entity.Duration = $"{int.Parse(durArray[0])}H{int.Parse(durArray[1])}M";
                // Hours and Minutes keep the raw split text, so leading zeros survive here even
                // though Duration drops them: "02" stays "02".
                entity.Hours = durArray[0];
                entity.Minutes = durArray[1];

                entity.Class = timeTracking.Class?.FullName;
                entity.PayrollItemWage = timeTracking.PayrollItemWage?.FullName;
                entity.Notes = timeTracking.Notes;
                entity.BillableStatus = timeTracking.BillableStatus;
                entity.IsBilled = timeTracking.IsBilled;

                entity.CreatedDate = MapHelper.FormatDateTime(timeTracking.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(timeTracking.TimeModified, settings.DateFormat);


                entities.Add(entity);
            }
            return entities;
        }

        public static List<PRIVERIOEntity> GetTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Transfer);
            PopulateAllAccounts(settings);
            // Transfers are one row per record; both the from and the to account go through the
            // same account-number formatting.
            foreach (Transfer transfer in list)
            {
                TransferEntity entity = new TransferEntity();
                entity.Id = transfer.TxnID;
                entity.Number = transfer.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(transfer.TxnDate, settings.DateFormat);
                entity.TransferFromAccount = GetAccountNameAndNumber(transfer.TransferFromAccount, settings.ShowAccountNumber);
                entity.FromAccountBalance = transfer.FromAccountBalance;
                entity.TransferToAccount = GetAccountNameAndNumber(transfer.TransferToAccount, settings.ShowAccountNumber);
                entity.ToAccountBalance = transfer.ToAccountBalance;
                entity.Class = transfer.Class?.FullName;
                entity.Amount = transfer.Amount;
                entity.Memo = transfer.Memo;

                entity.CreatedDate = MapHelper.FormatDateTime(transfer.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(transfer.TimeModified, settings.DateFormat);

                entities.Add(entity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetVehicleMileges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VehicleMileage);
            PopulateAllAccounts(settings);
            // Mileage records are copied field by field into one row each; dates go through the
            // shared date formatting.
            foreach (VehicleMilege vehicleMileage in list)
            {
                VehicleMilegeEntity entity = new VehicleMilegeEntity();
                entity.Id = vehicleMileage.TxnID;
                entity.Number = vehicleMileage.RefNumber;
                entity.Vehicle = vehicleMileage.Vehicle?.FullName;
                entity.Customer = vehicleMileage.Customer?.FullName;
                entity.Item = vehicleMileage.Item?.FullName;
                entity.Class = vehicleMileage.Class?.FullName;
                entity.TripStartDate = MapHelper.FormatDate(vehicleMileage.TripStartDate, settings.DateFormat);
                entity.TripEndDate = MapHelper.FormatDate(vehicleMileage.TripEndDate, settings.DateFormat);
                entity.OdometerStart = vehicleMileage.OdometerStart;
                entity.OdometerEnd = vehicleMileage.OdometerEnd;
                entity.TotalMiles = vehicleMileage.TotalMiles;
                entity.Notes = vehicleMileage.Notes;
                entity.BillableStatus = vehicleMileage.BillableStatus;
                entity.StandardMileageRate = vehicleMileage.StandardMileageRate;
                entity.StandardMileageTotalAmount = vehicleMileage.StandardMileageTotalAmount;
                entity.BillableRate = vehicleMileage.BillableRate;
                entity.BillableAmount = vehicleMileage.BillableAmount;

                entity.CreatedDate = MapHelper.FormatDateTime(vehicleMileage.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(vehicleMileage.TimeModified, settings.DateFormat);



                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Convert QB entities to PRIVERIO mapping entities
        /// </summary>
        public static List<PRIVERIOEntity> GetVendorCredits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VendorCredit);

            var vendorDict = new Dictionary<string, Vendor>();
            // As with statement charges, vendors are only looked up when VendorAccountNumber is
            // on, batched by distinct vendor name and keyed by ListID.
            if (settings.VendorAccountNumber)
            {
                var vendorCredits = list.Cast<VendorCredit>().ToList();

                var nameList = vendorCredits.Select(t => t.Vendor.FullName).Distinct().ToList();
                vendorDict = VendorMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (VendorCredit vendorCredit in list)
            {
                VendorCreditEntity entity = new VendorCreditEntity();
                entity.Id = vendorCredit.TxnID;
                entity.Number = vendorCredit.RefNumber;
                entity.Vendor = vendorCredit.Vendor?.FullName;

                // A matched vendor supplies three values at once: the account number replaces the
                // vendor name, and the tax id and currency code are filled. An unmatched vendor
                // leaves Vendor as the full name and the other two unset.
                if (ValidLookUp(settings.VendorAccountNumber, vendorCredit.Vendor) && vendorDict.ContainsKey(vendorCredit.Vendor.ListID))
                {
                    entity.Vendor = vendorDict[vendorCredit.Vendor.ListID].AccountNumber;
                    entity.VendorTaxId = vendorDict[vendorCredit.Vendor.ListID].VendorTaxIdent;
                    // The vendor's currency FullName, which may be null when the vendor has no
                    // currency reference, is mapped to a code through CurrencyMapService.
                    entity.Currency = GetCurrencyCode(vendorDict[vendorCredit.Vendor.ListID].Currency?.FullName);
                }

                entity.APAccount = GetAccountNameAndNumber(vendorCredit.APAccount, settings.ShowAccountNumber);
                entity.TxnDate = MapHelper.FormatDate(vendorCredit.TxnDate, settings.DateFormat);
                entity.CreditAmount = vendorCredit.CreditAmount;
                entity.ExchangeRate = vendorCredit.ExchangeRate;
                entity.AmountInHomeCurrency = vendorCredit.AmountInHomeCurrency;
                entity.Memo = vendorCredit.Memo;
                // Tax-included text "On" is exported as an empty string; any other value passes
                // through unchanged.
                entity.IsTaxIncluded = FormateTaxIncluded(vendorCredit.IsTaxIncluded);
                entity.VendorSalesTaxCode = vendorCredit.SalesTaxCode?.FullName;
                entity.OpenAmount = vendorCredit.OpenAmount;
                entity.CreatedDate = MapHelper.FormatDateTime(vendorCredit.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(vendorCredit.TimeModified, settings.DateFormat);

                // QuickBooks Online formatting runs on the header entity before any line row is
                // cloned from it. No lookup map is passed, so the null default is used.
                FormateEntitiesForQBO(settings, entity, vendorCredit);

                // Missing line collections count as zero, so a credit with null lines falls
                // through to the header-only row below.
                var accountsCount = vendorCredit.ExpenseAccountLines?.Count ?? 0;
                var itemLinesCount = vendorCredit.ExpenseItemLines?.Count ?? 0;
                var itemGroupLinesCount = vendorCredit.ExpenseItemGroupLines?.Count ?? 0;

                // A header row is only emitted when the credit has no lines at all. Otherwise
                // every row is a line row carrying the header fields, e.g. two account lines and
                // one item line give three rows and no separate header row.
                if (accountsCount + itemLinesCount + itemGroupLinesCount == 0)
                {
                    entities.Add(entity);
                }

                for (int i = 0; i < accountsCount; i++)
                {
                    // Each line row starts from a clone of the header, so the header's vendor,
                    // dates and amounts repeat on every line row.
                    VendorCreditEntity lineEntity = (VendorCreditEntity)entity.Clone();

                    FieldExpenseAccountLine line = vendorCredit.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(line.ExpenseAccount, settings.ShowAccountNumber);

                    lineEntity.ExpAmount = line.Amount;
                    lineEntity.ExpMemo = line.Memo;
                    lineEntity.ExpCustomer = line.Customer?.FullName;
                    lineEntity.ExpBillableStatus = line.BillableStatus;
                    lineEntity.ExpSalesRep = line.SalesRep?.FullName;
                    lineEntity.ExpClass = line.Class?.FullName;
                    lineEntity.ExpSalesTaxCode = line.SalesTaxCode?.FullName;


                    // Header custom fields go in first and the line's own custom fields after
                    // them. CFMapper then resolves this combined list against the company
                    // definitions fetched at the top.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (vendorCredit.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(vendorCredit.CustomFields);
                    }
                    if (line.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(line.CustomFields);
                    }
                    // CFMapper matches the combined list against the company custom-field
                    // definitions for vendor credits.
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(lineEntity);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    // Item lines fill the Line* and item fields instead of the Exp* fields used by
                    // account lines, so one export can hold both kinds side by side.
                    VendorCreditEntity lineEntity = (VendorCreditEntity)entity.Clone();

                    FieldExpenseItemLine line = vendorCredit.ExpenseItemLines[i];
                    lineEntity.Item = line.Item?.FullName;
                    lineEntity.InventorySite = line.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = line.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = line.UnitOfMeasure;
                    lineEntity.Description = line.Description;
                    lineEntity.Rate = line.Rate;
                    lineEntity.Quantity = line.Quantity;
                    lineEntity.LineAmount = line.Amount;
                    lineEntity.LineSalesTaxCode = line.SalesTaxCode?.FullName;
                    lineEntity.LineClass = line.FieldClass?.FullName;
                    lineEntity.LineCustomer = line.Customer?.FullName;
                    lineEntity.LineBillableStatus = line.BillableStatus;
                    lineEntity.LineSalesRep = line.SalesRep?.FullName;

                    lineEntity.SerialNumber = line.SerialNo;
                    lineEntity.LotNumber = line.LotNo;

                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (vendorCredit.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(vendorCredit.CustomFields);
                    }
                    if (line.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(line.CustomFields);
                    }
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(lineEntity);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    SalesGroupLine line = vendorCredit.ExpenseItemGroupLines[i];
                    // Group lines copy only item, description, quantity and unit of measure, and
                    // get no custom fields.
                    VendorCreditEntity lineEntity = (VendorCreditEntity)entity.Clone();
                    lineEntity.Item = line.Item?.FullName;
                    lineEntity.Description = line.Description;
                    lineEntity.Quantity = line.Quantity;
                    lineEntity.UnitOfMeasure = line.UnitOfMeasure;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetBuildAssemblies(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();

            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BuildAssembly);

            PopulateAllAccounts(settings);

            foreach (BuildAssembly buildAssembly in list)
            {
                // Header fields are set once per build before its component lines are read.
                BuildAssemblyEntity entity = new BuildAssemblyEntity();
                entity.Id = buildAssembly.TxnID;
                entity.Number = buildAssembly.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(buildAssembly.TxnDate, settings.DateFormat);
                entity.ItemInventoryAssembly = buildAssembly.ItemInventoryAssembly?.FullName;
                entity.InventorySite = buildAssembly.InventorySite?.FullName;
                entity.InventorySiteLocation = buildAssembly.InventorySiteLocation?.FullName;
                entity.SerialNumber = buildAssembly.SerialNumber;
                entity.LotNumber = buildAssembly.LotNumber;
                entity.ExpirationDateForSerialLotNumber = buildAssembly.ExpirationDateForSerialLotNumber;
                entity.Memo = buildAssembly.Memo;
                entity.IsPending = buildAssembly.IsPending;
                entity.QuantityToBuild = buildAssembly.QuantityToBuild;
                entity.QuantityCanBuild = buildAssembly.QuantityCanBuild;
                entity.QuantityOnHand = buildAssembly.QuantityOnHand;
                entity.QuantityOnSalesOrder = buildAssembly.QuantityOnSalesOrder;
                entity.CreatedDate = MapHelper.FormatDateTime(buildAssembly.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(buildAssembly.TimeModified, settings.DateFormat);

                buildAssembly.ComponentItemLines?.ForEach(line =>
                {
                    entity.ComponentItem = line.ComponentItem?.FullName;
                    entity.ComponentInventorySite = line.ComponentInventorySite?.FullName;
                    entity.ComponentInventorySiteLocation = line.ComponentInventorySiteLocation?.FullName;
                    entity.ComponentSerialNumber = line.ComponentSerialNumber;
                    entity.ComponentLotNumber = line.ComponentLotNumber;
                    entity.ComponentExpirationDateForSerialLotNumber = line.ComponentExpirationDateForSerialLotNumber;
                    entity.ComponentQuantity = line.ComponentQuantity;
                    entity.CompnentItemCost = line.CompnentItemCost;
                    entity.CompnentItemQuantityNeeded = line.CompnentItemQuantityNeeded;

                    entities.Add(entity);
                });

                // A build with a null or empty component list still yields a single row holding
                // only the header fields.
                if (buildAssembly.ComponentItemLines == null || buildAssembly.ComponentItemLines.Count == 0)
                {
                    entities.Add(entity);
                }
            }
            return entities;
        }

        #endregion

        /// <summary>
        /// Verify that the AccountNumber setting is valid
        /// </summary>
        public static bool ValidLookUp(bool settings, FieldRefEntity entity)
        {
            // True only when the lookup setting is on and the reference and its ListID are both
            // non-null; callers rely on this before reading Customer.ListID or Vendor.ListID.
            return settings && entity != null && entity.ListID != null;
        }

        public static void PopulateAllAccounts(ExportSettings settings)
        {
            // With the setting off the cached dictionary is left untouched, which is fine because
            // GetAccountNameAndNumber only reads it when the same setting is on.
            if (settings.ShowAccountNumber)
            {
                // Fetches every account in one call with all fields requested.
                var accounts = QBGeneralService.FetchEntityList(EntityType.Account, new List<string>() { "*" });
                // ToDictionary throws if two fetched accounts share a ListID.
                m_accountsDict = accounts.ToDictionary(acct => acct.ListID, acct => acct.FullName);
            }
        }

        public static string GetAccountNameAndNumber(FieldRefEntity accountRefEntity, bool showAccountNumer)
        {
            string acctName = null;
            // A null reference yields null, and a reference without a usable ListID yields its
            // plain FullName.
            if (accountRefEntity != null)
            {
                acctName = accountRefEntity.FullName;
                if (showAccountNumer && !string.IsNullOrEmpty(accountRefEntity.ListID))
                {
                    // Precondition: PopulateAllAccounts has already run with ShowAccountNumber on,
                    // since the dictionary is null before that. An unknown ListID leaves
                    // acctNumber null, so the name comes back unchanged.
                    m_accountsDict.TryGetValue(accountRefEntity.ListID, out string acctNumber);
                    if (!string.IsNullOrEmpty(acctNumber))
                    {
                        // The stored value is joined ahead of the name with a hyphen, e.g. a
                        // stored "1200" and the name "Accounts Receivable" give "1200-Accounts
                        // Receivable".
                        acctName = $"{acctNumber}-{acctName}";
                    }
                }
            }

            return acctName;
        }

        /// <summary>
        /// Gets the Customer ListID and Customer dictionary structure
        /// </summary>
        public static Dictionary<string, Customer> CustomerMap(List<string> names)
        {
            var customers = new Dictionary<string, Customer>();

            // Customers are requested by name with all fields, but the returned map is keyed by
            // ListID, which is what the row lookups use.
            var fetchedCustomers = QBGeneralService.FetchEntityListByName(EntityType.Customer, names, new List<string>() { "*" });

            foreach (Customer customer in fetchedCustomers)
            {
                // Indexer assignment means a repeated ListID keeps the last record fetched instead
                // of throwing.
                customers[customer.ListID] = customer;
            }

            return customers;
        }

        public static Dictionary<string, Vendor> VendorMap(List<string> names)
        {
            var vendors = new Dictionary<string, Vendor>();

            // Vendors are requested by name with all fields, the same way as in CustomerMap.
            var fetchedVendors = QBGeneralService.FetchEntityListByName(EntityType.Vendor, names, new List<string>() { "*" });

            foreach (Vendor vendor in fetchedVendors)
            {
                // As in CustomerMap, the map is keyed by ListID and a repeated ListID keeps the
                // last record.
                vendors[vendor.ListID] = vendor;
            }
            return vendors;
        }


        /// <summary>
        /// Gets the ListEntity ListID and ListEntity dictionary structure
        /// </summary>
        public static Dictionary<string, ListEntity> NameEntityMap(List<string> names)
        {
            var entityMap = new Dictionary<string, ListEntity>();
            // Fetches the general entity list by name, so the result can mix customers, vendors
            // and other list types under one ListID key.
            var fetchedEntities = QBGeneralService.FetchEntityListByName(EntityType.Entity, names, new List<string>() { "*" });

            foreach (ListEntity listEntity in fetchedEntities)
            {
                // The map is keyed by ListID, with the last record kept when a ListID repeats.
                entityMap[listEntity.ListID] = listEntity;
            }

            return entityMap;
        }

        /// <summary>
        /// Gets the account number of the payee
        /// </summary>
        public static string FetchPayeeLookup(ExportSettings settings, FieldRefEntity entity, Dictionary<string, ListEntity> entityMap)
        {
            string acctNumber = null;
            // Returns null when the reference is missing, has no ListID, or its ListID is absent
            // from entityMap.
            if (entity != null && !string.IsNullOrEmpty(entity.ListID) && entityMap.ContainsKey(entity.ListID))
            {
                // The runtime type of the fetched record decides which setting applies. A Customer
                // only yields its number when CustomerAccountNumber is on, a Vendor only when
                // VendorAccountNumber is on, and any other type returns null.
                var type = entityMap[entity.ListID].GetType().Name;
                if (type == "Customer" && settings.CustomerAccountNumber)
                {
                    var customer = (Customer)entityMap[entity.ListID];
                    acctNumber = customer.AccountNumber;
                }
                else if (type == "Vendor" && settings.VendorAccountNumber)
                {
                    var vendor = (Vendor)entityMap[entity.ListID];
                    acctNumber = vendor.AccountNumber;
                }
            }

            return acctNumber;
        }

        public static Dictionary<string, Dictionary<string, object>> GetLookupMap(ExportSettings settings)
        {
            Dictionary<string, Dictionary<string, object>> lookupMap = null;
            // The map is only built for QuickBooks Online exports from a US session; every other
            // case returns null, which FormateEntitiesForQBO accepts through its default.
            if (settings.Type != null && settings.Type == ExportTypes.QuickBooksOnline && QBSessionManager.Country == Constants.CountryUS)
            {
                lookupMap = new Dictionary<string, Dictionary<string, object>>();
                var taxes = QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, new List<string>() { "*" });
                var taxMap = new Dictionary<string, object>();
                taxes.ForEach(tax =>
                {
                    // Tax codes are keyed by their Code with Add, so two codes sharing a Code stop
                    // the build with an exception.
                    taxMap.Add(((SalesTaxCode)tax).Code, (SalesTaxCode)tax);
                });
                // The inner map is filed under the enum name of SalesTaxCode, so readers must use
                // that same string as the key.
                lookupMap.Add(EntityType.SalesTaxCode.ToString(), taxMap);
            }

            return lookupMap;
        }

        private static string GetCurrencyCode(string currency)
        {
            return CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
        }

        /// <summary>
        /// Formate the tax field
        /// </summary>
        private static string FormateTaxIncluded(string isTaxIncluded)
        {
            // Maps "On" to an empty string; any other value, including null, is returned as is.
            return isTaxIncluded == "On" ? string.Empty : isTaxIncluded;
        }

        /// <summary>
        /// Formate the entity of the attribute
        /// </summary>
        private static void FormateEntitiesForQBO(ExportSettings settings, PRIVERIOEntity priverioEntity, QBEntity qbEntity, Dictionary<string, Dictionary<string, object>> lookupMap = null)
        {
            // Outside QuickBooks Online exports the entity is left exactly as the caller built it.
            if (settings.Type != null && settings.Type == ExportTypes.QuickBooksOnline)
            {
                QBOMapper.FormateEntitiesForQBO(priverioEntity, qbEntity, lookupMap);
            }
        }

        /// <summary>
        /// Format the amount string
        /// </summary>
        public static string NumberTrim(string amount)
        {
            string numberResult = null;
            // Null or empty input returns null without any parsing.
            if (!string.IsNullOrEmpty(amount))
            {
                //Any(144),"(2,000.00)"
                amount = CheckAndRemoveBrackets(amount);
                // After brackets become a leading minus, everything but digits, dots and minus
                // signs is removed. "(2,000.00)" becomes "-2,000.00", then "-2000.00". "$1,234.50"
                // becomes "1234.50".
                amount = Regex.Replace(amount, "[^0-9.\\-]", "");
                try
                {
                    // The parse only validates the cleaned text; the cleaned string itself is
                    // returned, not the parsed float, so no digits are lost to float precision.
                    // Text that fails, such as "" from "abc" or "1.2.3", leaves the result null.
                    float.Parse(amount);
                    numberResult = amount;
                }
                catch (FormatException)
                { }
            }

            return numberResult;
        }

        private static string CheckAndRemoveBrackets(string str)
        {
            // Only text wrapped in a leading and a trailing parenthesis counts as negative; "(5)"
            // becomes "-5", while "5)" is returned unchanged.
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                // Every parenthesis in the string is removed, not just the outer pair, before the
                // minus sign is prefixed.
                str = str.Replace("(", "").Replace(")", "");
                str = "-" + str;
            }
            return str;
        }
    }
}
