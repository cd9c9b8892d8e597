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
            if (settings.CustomerAccountNumber)
            {
                // Cast throws if the list holds anything other than StatementCharge. The lambda
                // below reads Customer.FullName without a null check, so a charge with no customer
                // fails when this option is on.
                var items = list.Cast<StatementCharge>().ToList();
                var nameList = items.Select(t => t.Customer.FullName).Distinct().ToList();
                // The lookup is by name but the result is keyed by ListID, which is what the loop
                // below matches on.
                customerDict = CustomerMap(nameList);
            }
            // Must run before any GetAccountNameAndNumber call. When ShowAccountNumber is off the
            // dictionary is not rebuilt, and the lookup does not read it then.
            PopulateAllAccounts(settings);

            foreach (StatementCharge item in list)
            {
                StatementChargeEntity entity = new StatementChargeEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.Customer = item.Customer?.FullName;
                // The account number replaces the name only when the option is on, the customer
                // reference has a ListID, and the lookup returned that customer. Otherwise the
                // full name stays.
                if (ValidLookUp(settings.CustomerAccountNumber, item.Customer) && customerDict.ContainsKey(item.Customer.ListID))
                {
                    entity.Customer = customerDict[item.Customer.ListID].AccountNumber;
                }

                entity.TxnDate = MapHelper.FormatDate(item.TxnDate, settings.DateFormat);
                entity.Item = item.Item?.FullName;
                entity.Quantity = item.Quantity;
                entity.Rate = item.Rate;
                entity.Amount = item.Amount;
                entity.BalanceRemaining = item.BalanceRemaining;
                entity.Description = item.Description;
                entity.ARAccount = GetAccountNameAndNumber(item.ARAccount, settings.ShowAccountNumber);
                entity.Class = item.Class?.FullName;
                entity.BilledDate = MapHelper.FormatDate(item.BilledDate, settings.DateFormat);
                entity.DueDate = MapHelper.FormatDate(item.DueDate, settings.DateFormat);
                entity.InventorySite = item.InventorySite?.FullName;
                entity.InventorySiteLocation = item.InventorySiteLocation?.FullName;
                entity.UnitOfMeasure = item.UnitOfMeasure;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);

                entities.Add(entity);
            }
            return entities;
        }

        public static List<PRIVERIOEntity> GetTimeTrackings(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TimeTracking);
            PopulateAllAccounts(settings);
            foreach (TimeTracking item in list)
            {
                TimeTrackingEntity entity = new TimeTrackingEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(item.TxnDate, settings.DateFormat);
                entity.Entity = item.Entity?.FullName;
                entity.Customer = item.Customer?.FullName;
                entity.ItemService = item.ItemService?.FullName;
                // Splits a duration string on ':', 'H' and 'M', dropping empty pieces, so
                // durArray[0] holds hours and durArray[1] holds minutes. A value that yields fewer
                // than two numeric pieces throws here, and the whole export of time entries fails
                // with it.
                var durArray = item.Duration.Split(new[] { ":", "H", "M" }, StringSplitOptions.RemoveEmptyEntries);
                // int.Parse drops leading zeros, so pieces "02" and "05" become "2H5M". Hours and
                // Minutes below keep the raw strings, "02" and "05".
                entity.Duration = $"{int.Parse(durArray[0])}H{int.Parse(durArray[1])}M";
                entity.Hours = durArray[0];
                entity.Minutes = durArray[1];

                entity.Class = item.Class?.FullName;
                entity.PayrollItemWage = item.PayrollItemWage?.FullName;
                entity.Notes = item.Notes;
                entity.BillableStatus = item.BillableStatus;
                entity.IsBilled = item.IsBilled;

                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);


                entities.Add(entity);
            }
            return entities;
        }

        public static List<PRIVERIOEntity> GetTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Transfer);
            PopulateAllAccounts(settings);
            foreach (Transfer item in list)
            {
                TransferEntity entity = new TransferEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(item.TxnDate, settings.DateFormat);
                entity.TransferFromAccount = GetAccountNameAndNumber(item.TransferFromAccount, settings.ShowAccountNumber);
                entity.FromAccountBalance = item.FromAccountBalance;
                entity.TransferToAccount = GetAccountNameAndNumber(item.TransferToAccount, settings.ShowAccountNumber);
                entity.ToAccountBalance = item.ToAccountBalance;
                entity.Class = item.Class?.FullName;
                entity.Amount = item.Amount;
                entity.Memo = item.Memo;

                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);

                entities.Add(entity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetVehicleMileges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VehicleMileage);
            PopulateAllAccounts(settings);
            foreach (VehicleMilege item in list)
            {
                VehicleMilegeEntity entity = new VehicleMilegeEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.Vehicle = item.Vehicle?.FullName;
                entity.Customer = item.Customer?.FullName;
                entity.Item = item.Item?.FullName;
                entity.Class = item.Class?.FullName;
                entity.TripStartDate = MapHelper.FormatDate(item.TripStartDate, settings.DateFormat);
                entity.TripEndDate = MapHelper.FormatDate(item.TripEndDate, settings.DateFormat);
                entity.OdometerStart = item.OdometerStart;
                entity.OdometerEnd = item.OdometerEnd;
                entity.TotalMiles = item.TotalMiles;
                entity.Notes = item.Notes;
                entity.BillableStatus = item.BillableStatus;
                entity.StandardMileageRate = item.StandardMileageRate;
                entity.StandardMileageTotalAmount = item.StandardMileageTotalAmount;
                entity.BillableRate = item.BillableRate;
                entity.BillableAmount = item.BillableAmount;

                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);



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
            if (settings.VendorAccountNumber)
            {
                var items = list.Cast<VendorCredit>().ToList();

                // Unlike the loop below, this reads Vendor.FullName without a null check, so it
                // runs only when vendor account numbers are requested.
                var nameList = items.Select(t => t.Vendor.FullName).Distinct().ToList();
                vendorDict = VendorMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (VendorCredit item in list)
            {
                VendorCreditEntity entity = new VendorCreditEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.Vendor = item.Vendor?.FullName;

                // When the vendor is matched, the name is replaced by the account number, and the
                // tax id and currency come from the vendor record. Unmatched vendors leave those
                // two fields unset.
                if (ValidLookUp(settings.VendorAccountNumber, item.Vendor) && vendorDict.ContainsKey(item.Vendor.ListID))
                {
                    entity.Vendor = vendorDict[item.Vendor.ListID].AccountNumber;
                    entity.VendorTaxId = vendorDict[item.Vendor.ListID].VendorTaxIdent;
                    entity.Currency = GetCurrencyCode(vendorDict[item.Vendor.ListID].Currency?.FullName);
                }

                entity.APAccount = GetAccountNameAndNumber(item.APAccount, settings.ShowAccountNumber);
                entity.TxnDate = MapHelper.FormatDate(item.TxnDate, settings.DateFormat);
                entity.CreditAmount = item.CreditAmount;
                entity.ExchangeRate = item.ExchangeRate;
                entity.AmountInHomeCurrency = item.AmountInHomeCurrency;
                entity.Memo = item.Memo;
                entity.IsTaxIncluded = FormateTaxIncluded(item.IsTaxIncluded);
                entity.VendorSalesTaxCode = item.SalesTaxCode?.FullName;
                entity.OpenAmount = item.OpenAmount;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);

                // Runs before the line loops, so every clone below carries the header values as
                // already adjusted for the online edition.
                FormateEntitiesForQBO(settings, entity, item);

                var lineCount1 = item.ExpenseAccountLines?.Count ?? 0;
                var lineCount2 = item.ExpenseItemLines?.Count ?? 0;
                var lineCount3 = item.ExpenseItemGroupLines?.Count ?? 0;

                // A vendor credit with no expense, item or group lines still yields one
                // header-only row. Otherwise only the per-line clones are added and the header
                // entity itself is never added.
                if (lineCount1 + lineCount2 + lineCount3 == 0)
                {
                    entities.Add(entity);
                }

                for (int i = 0; i < lineCount1; i++)
                {
                    // Each line gets its own copy of the header so that line fields do not
                    // overwrite each other. Rows come out as all expense account lines, then item
                    // lines, then group lines.
                    VendorCreditEntity entity1 = (VendorCreditEntity)entity.Clone();

                    FieldExpenseAccountLine line = item.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(line.ExpenseAccount, settings.ShowAccountNumber);

                    entity1.ExpAmount = line.Amount;
                    entity1.ExpMemo = line.Memo;
                    entity1.ExpCustomer = line.Customer?.FullName;
                    entity1.ExpBillableStatus = line.BillableStatus;
                    entity1.ExpSalesRep = line.SalesRep?.FullName;
                    entity1.ExpClass = line.Class?.FullName;
                    entity1.ExpSalesTaxCode = line.SalesTaxCode?.FullName;


                    // Header custom fields come first, then the line's own, and both sets are
                    // passed to CFMapper together with the company definitions fetched above.
                    List<CustomField> cfList1 = new List<CustomField>();
                    if (item.CustomFields != null)
                    {
                        cfList1.AddRange(item.CustomFields);
                    }
                    if (line.CustomFields != null)
                    {
                        cfList1.AddRange(line.CustomFields);
                    }
                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, cfList1);

                    entities.Add(entity1);
                }

                for (int i = 0; i < lineCount2; i++)
                {
                    VendorCreditEntity entity2 = (VendorCreditEntity)entity.Clone();

                    FieldExpenseItemLine line = item.ExpenseItemLines[i];
                    entity2.Item = line.Item?.FullName;
                    entity2.InventorySite = line.InventorySite?.FullName;
                    entity2.InventorySiteLocation = line.InventorySiteLocation?.FullName;
                    entity2.UnitOfMeasure = line.UnitOfMeasure;
                    entity2.Description = line.Description;
                    entity2.Rate = line.Rate;
                    entity2.Quantity = line.Quantity;
                    entity2.LineAmount = line.Amount;
                    entity2.LineSalesTaxCode = line.SalesTaxCode?.FullName;
                    entity2.LineClass = line.FieldClass?.FullName;
                    entity2.LineCustomer = line.Customer?.FullName;
                    entity2.LineBillableStatus = line.BillableStatus;
                    entity2.LineSalesRep = line.SalesRep?.FullName;

                    entity2.SerialNumber = line.SerialNo;
                    entity2.LotNumber = line.LotNo;

                    List<CustomField> cfList = new List<CustomField>();
                    if (item.CustomFields != null)
                    {
                        cfList.AddRange(item.CustomFields);
                    }
                    if (line.CustomFields != null)
                    {
                        cfList.AddRange(line.CustomFields);
                    }
                    entity2.CustomFields = CFMapper.GetCustomFields(customFields, cfList);

                    entities.Add(entity2);
                }

                for (int i = 0; i < lineCount3; i++)
                {
                    // Group lines take only item, description, quantity and unit, and no custom
                    // fields are set on them.
                    SalesGroupLine line = item.ExpenseItemGroupLines[i];
                    VendorCreditEntity entity3 = (VendorCreditEntity)entity.Clone();
                    entity3.Item = line.Item?.FullName;
                    entity3.Description = line.Description;
                    entity3.Quantity = line.Quantity;
                    entity3.UnitOfMeasure = line.UnitOfMeasure;

                    entities.Add(entity3);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetBuildAssemblies(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();

            List<CustomField> customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BuildAssembly);

            PopulateAllAccounts(settings);

            foreach (BuildAssembly item in list)
            {
                BuildAssemblyEntity entity = new BuildAssemblyEntity();
                entity.Id = item.TxnID;
                entity.Number = item.RefNumber;
                entity.TxnDate = MapHelper.FormatDate(item.TxnDate, settings.DateFormat);
                entity.ItemInventoryAssembly = item.ItemInventoryAssembly?.FullName;
                entity.InventorySite = item.InventorySite?.FullName;
                entity.InventorySiteLocation = item.InventorySiteLocation?.FullName;
                entity.SerialNumber = item.SerialNumber;
                entity.LotNumber = item.LotNumber;
                entity.ExpirationDateForSerialLotNumber = item.ExpirationDateForSerialLotNumber;
                entity.Memo = item.Memo;
                entity.IsPending = item.IsPending;
                entity.QuantityToBuild = item.QuantityToBuild;
                entity.QuantityCanBuild = item.QuantityCanBuild;
                entity.QuantityOnHand = item.QuantityOnHand;
                entity.QuantityOnSalesOrder = item.QuantityOnSalesOrder;
                entity.CreatedDate = MapHelper.FormatDateTime(item.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(item.TimeModified, settings.DateFormat);

                // One BuildAssemblyEntity is reused for every component line, so each Add puts the
                // same reference in the list again. After the loop every row for this build holds
                // the values of the last component line.
                item.ComponentItemLines?.ForEach(line =>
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

                // A build with no component lines still produces one row with only the header
                // fields set.
                if (item.ComponentItemLines == null || item.ComponentItemLines.Count == 0)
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
            // True only when the option is on and the reference carries a ListID. The callers
            // still check the dictionary before reading it.
            var result = settings && entity != null && entity.ListID != null;
            return result;
        }

        public static void PopulateAllAccounts(ExportSettings settings)
        {
            // Rebuilds the static cache on each call when the option is on, so the values come
            // from the latest fetch. ToDictionary throws if two accounts share a ListID.
            if (settings.ShowAccountNumber)
            {
                var accounts = QBGeneralService.FetchEntityList(EntityType.Account, new List<string>() { "*" });
                // The value kept is the account's FullName, and GetAccountNameAndNumber prefixes
                // it to the reference name.
                m_accountsDict = accounts.ToDictionary(acct => acct.ListID, acct => acct.FullName);
            }
        }

        public static string GetAccountNameAndNumber(FieldRefEntity accountRefEntity, bool showAccountNumer)
        {
            string acctName = null;
            if (accountRefEntity != null)
            {
                acctName = accountRefEntity.FullName;
                // m_accountsDict is only read when showAccountNumer is true, so callers must have
                // called PopulateAllAccounts with the same setting first. Otherwise this access
                // throws.
                if (showAccountNumer && !string.IsNullOrEmpty(accountRefEntity.ListID))
                {
                    m_accountsDict.TryGetValue(accountRefEntity.ListID, out string acctNumber);
                    if (!string.IsNullOrEmpty(acctNumber))
                    {
                        // For example, a value "1000" and the name "Checking" give
                        // "1000-Checking". An empty or missing value leaves the name unchanged.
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

            var tempCustomers = QBGeneralService.FetchEntityListByName(EntityType.Customer, names, new List<string>() { "*" });

            foreach (Customer customer in tempCustomers)
            {
                // The indexer is used instead of Add, so a ListID returned twice keeps the last
                // record rather than throwing.
                customers[customer.ListID] = customer;
            }

            return customers;
        }

        public static Dictionary<string, Vendor> VendorMap(List<string> names)
        {
            var vendors = new Dictionary<string, Vendor>();

            var tempVendors = QBGeneralService.FetchEntityListByName(EntityType.Vendor, names, new List<string>() { "*" });

            foreach (Vendor vendor in tempVendors)
            {
                vendors[vendor.ListID] = vendor;
            }
            return vendors;
        }


        /// <summary>
        /// Gets the ListEntity ListID and ListEntity dictionary structure
        /// </summary>
        public static Dictionary<string, ListEntity> NameEntityMap(List<string> names)
        {
            var entity = new Dictionary<string, ListEntity>();
            var tempEntities = QBGeneralService.FetchEntityListByName(EntityType.Entity, names, new List<string>() { "*" });

            foreach (ListEntity item in tempEntities)
            {
                entity[item.ListID] = item;
            }

            return entity;
        }

        /// <summary>
        /// Gets the account number of the payee
        /// </summary>
        public static string FetchPayeeLookup(ExportSettings settings, FieldRefEntity entity, Dictionary<string, ListEntity> entityMap)
        {
            string acctNumber = null;
            // Returns null when the reference is missing, has no ListID, is not in the map, or the
            // matching account number option is off.
            if (entity != null && !string.IsNullOrEmpty(entity.ListID) && entityMap.ContainsKey(entity.ListID))
            {
                // The dispatch relies on the runtime type name, so only the exact types Customer
                // and Vendor are matched, not subclasses.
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
            // A map is built only for online-edition exports when the session country is US.
            // Everything else gets null, so callers must allow a null map.
            if (settings.Type != null && settings.Type == ExportTypes.QuickBooksOnline && QBSessionManager.Country == Constants.CountryUS)
            {
                lookupMap = new Dictionary<string, Dictionary<string, object>>();
                var taxes = QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, new List<string>() { "*" });
                var taxMap = new Dictionary<string, object>();
                taxes.ForEach(tax =>
                {
                    // Keyed by tax code with Add, so two tax codes that share a Code throw here.
                    taxMap.Add(((SalesTaxCode)tax).Code, (SalesTaxCode)tax);
                });
                lookupMap.Add(EntityType.SalesTaxCode.ToString(), taxMap);
            }

            return lookupMap;
        }

        private static string GetCurrencyCode(string currency)
        {
            var value = CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
            return value;
        }

        /// <summary>
        /// Formate the tax field
        /// </summary>
        private static string FormateTaxIncluded(string isTaxIncluded)
        {
            // "On" becomes an empty string, and every other value, null included, passes through
            // unchanged.
            var result = isTaxIncluded == "On" ? string.Empty : isTaxIncluded;

            return result;
        }

        /// <summary>
        /// Formate the entity of the attribute
        /// </summary>
        private static void FormateEntitiesForQBO(ExportSettings settings, PRIVERIOEntity priverioEntity, QBEntity qbEntity, Dictionary<string, Dictionary<string, object>> lookupMap = null)
        {
            // Only the online edition gets any adjustment. Other export types leave the entity as
            // it was mapped.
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
            if (!string.IsNullOrEmpty(amount))
            {
                //Any(144),"(2,000.00)"
                amount = CheckAndRemoveBrackets(amount);
                // Once brackets have been turned into a leading minus, this strips everything but
                // digits, dots and minus signs. For example, "(2,000.00)" becomes "-2,000.00" and
                // then "-2000.00".
                amount = Regex.Replace(amount, "[^0-9.\\-]", "");
                try
                {
                    // The parse is only a check. The cleaned string is returned as it is, not the
                    // parsed float, so no float rounding reaches the output.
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
            // Only a value wrapped at both ends counts as negative. A one-sided bracket is left
            // for the regex to remove.
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                str = str.Replace("(", "").Replace(")", "");
                str = "-" + str;
            }
            return str;
        }
    }
}
