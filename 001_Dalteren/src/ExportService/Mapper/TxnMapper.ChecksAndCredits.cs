/*
 * Turns lists of checks, credit card charges, credit card credits and credit memos into flat
 * export rows, one row per detail line, where each row is a clone of a header built from the
 * transaction's own fields. Every method follows the same path: fetch the company's custom field
 * definitions for its entity type, optionally build a payee or customer lookup when an
 * account-number option is on, call PopulateAllAccounts, then walk the transactions in input
 * order. Each expense account line, item line and group line (sales line and group line for credit
 * memos) adds a cloned row with its line fields set, and a transaction with no lines yields its
 * header alone. Line rows merge the transaction's custom field values with the line's own before
 * CFMapper maps them against the definitions, while group lines carry no custom fields.
 */
using log4net;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QbService = QBService;

namespace ExportService.Mapper
{
    /// <summary>
    /// Generate Transaction data from model objects.
    /// </summary>
    public partial class TxnMapper
    {
        #region Method : GetChecks(List<Check> list, ExportSettings settings)
        /// <summary>
        /// Generate data from <paramref name="list"/> with Export <paramref name="settings"/>.
        /// </summary>
        /// <param name="list">PRIVERIO entity list</param>
        /// <param name="settings">Export settings</param>
        /// <returns>A list of <see cref="CheckEntity"/> generated from PRIVERIO entity list </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> GetChecks(List<QBEntity> list, ExportSettings settings)
        {
            // Collects the rows of every check in input order; with an empty input list the setup
            // calls below still run and an empty list is returned.
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            // Check custom field definitions are fetched once per call and shared by the mapping
            // of every line row below, not fetched again per transaction.
            var customFields = QbService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Check);
            // Starts as an empty dictionary so that, when neither account-number option is set,
            // FetchPayeeLookup receives an empty map rather than null.
            var nameEntityMap = new Dictionary<string, ListEntity>();
            // The payee lookup is built only when at least one account-number option is on;
            // otherwise the map stays empty for the whole call.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                // Cast throws InvalidCastException on any element that is not a Check, so the list
                // must hold checks only; the foreach below makes the same cast per element.
                var checksList = list.Cast<Check>().ToList();
                // Distinct asks for each payee once: IDs A, B, A and a null from a check without a
                // payee become A, B, null.
                var idList = checksList.Select(x => x.Payee?.ListID).Distinct().ToList();
                nameEntityMap = NameEntityMap(idList);
            }

            // Populate Missing Accounts
            PopulateAllAccounts(settings);

            // Rows for one check are emitted together before the next check starts: either the
            // header alone, or its account rows, then item rows, then group rows.
            foreach (Check check in list)
            {
                // The header holds transaction-level fields only; it becomes a row itself only
                // when the check has no lines, and otherwise serves as the template every line row
                // is cloned from.
                CheckEntity header = new CheckEntity();
                header.Id = check.TxnID;
                header.Number = check.RefNumber;
                // Account text comes from GetAccountNameAndNumber with the ShowAccountNumber
                // option passed through; each expense line's account below goes through the same
                // helper and option.
                header.BankAccount = GetAccountNameAndNumber(check.Account, settings.ShowAccountNumber);
                header.Payee = check.Payee?.FullName;
                // FetchPayeeLookup gets the settings, the payee reference and the map built above;
                // when no account-number option is set that map has no entries.
                header.PayeeAccountNumber = FetchPayeeLookup(settings, check.Payee, nameEntityMap);
                // TxnDate uses FormatDate, while CreatedDate and ModifiedDate below use
                // FormatDateTime; all three share the one DateFormat setting.
                header.TxnDate = MapHelper.FormatDate(check.TxnDate, settings.DateFormat);
                header.TxnTotalAmount = check.Amount;
                // When the check has no currency the null-conditional hands null to
                // GetCurrencyCode instead of throwing.
                header.Currency = GetCurrencyCode(check.Currency?.FullName);
                header.ExchangeRate = check.ExchangeRate;
                header.AmountInHomeCurrency = check.AmountInHomeCurrency;
                header.Memo = check.Memo;
                header.IsToBePrinted = check.IsToBePrinted;
                // Every address part uses a null-conditional, so a check without an address gets
                // null in all seven address fields rather than an exception.
                header.AddressLine1 = check.Address?.AddrLine1;
                header.AddressLine2 = check.Address?.AddrLine2;
                header.AddressLine3 = check.Address?.AddrLine3;
                header.AddressCity = check.Address?.AddrCity;
                header.AddressState = check.Address?.AddrState;
                header.AddressCountry = check.Address?.AddrCountry;
                header.AddressPostalCode = check.Address?.AddrPostalCode;
                header.CreatedDate = MapHelper.FormatDateTime(check.TimeCreated, settings.DateFormat);
                header.ModifiedDate = MapHelper.FormatDateTime(check.TimeModified, settings.DateFormat);
                header.IsTaxIncluded = FormateTaxIncluded(check.IsTaxIncluded);
                header.VendorSalesTaxCode = check.SalesTaxCode?.FullName;

                // Applied to the header before any line is cloned from it, so the header-only row
                // and each line row of this check start from its output.
                FormateEntitiesForQBO(settings, header, check);

                // A null line collection counts as zero, so a check may have any mix of missing
                // and present collections.
                var accountsCount = check.ExpenseAccountLines?.Count ?? 0;
                var itemLinesCount = check.ExpenseItemLines?.Count ?? 0;
                var itemGroupLinesCount = check.ExpenseItemGroupLines?.Count ?? 0;
                // Example: two expense account lines, one item line and a null group collection
                // give 2 + 1 + 0 = 3, so three rows are emitted and the header is not.
                var totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;

                // Without this branch a check with no lines of any kind would produce no row and
                // drop out of the export.
                if (totalCount == 0)
                {
                    entities.Add(header);
                }

                for (int i = 0; i < accountsCount; i++)
                {
                    // Each line row starts as a clone of the header so the transaction fields
                    // repeat on every row of the check.
                    var line = (CheckEntity)header.Clone();
                    FieldExpenseAccountLine expenseAccount = check.ExpenseAccountLines[i];
                    // Account rows fill the Exp-prefixed fields, while item and group rows fill
                    // Item and the Line-prefixed fields, so the two kinds of row are told apart by
                    // which columns are set.
                    line.Account = GetAccountNameAndNumber(expenseAccount.ExpenseAccount, settings.ShowAccountNumber);
                    line.ExpAmount = expenseAccount.Amount;
                    line.ExpMemo = expenseAccount.Memo;
                    line.ExpCustomer = expenseAccount.Customer?.FullName;
                    line.ExpBillableStatus = expenseAccount.BillableStatus;
                    line.ExpSalesRep = expenseAccount.SalesRep?.FullName;
                    line.ExpClass = expenseAccount.Class?.FullName;
                    line.ExpSalesTaxCode = expenseAccount.SalesTaxCode?.FullName;

                    // A fresh list per row holds the check's custom values first and the account
                    // line's own after them; a null collection at either level is skipped.
                    var lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(check.CustomFields);
                    }
                    if (expenseAccount.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseAccount.CustomFields);
                    }
                    // GetCustomFields pairs the check definitions fetched at the top with the
                    // merged values; how a field present at both levels is resolved is decided
                    // there.
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                // Item rows are emitted only after every account row of the same check.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    var line = (CheckEntity)header.Clone();
                    FieldExpenseItemLine expenseItem = check.ExpenseItemLines[i];
                    line.Item = expenseItem.Item?.FullName;
                    line.InventorySite = expenseItem.InventorySite?.FullName;
                    line.InventorySiteLocation = expenseItem.InventorySiteLocation?.FullName;
                    line.UnitOfMeasure = expenseItem.UnitOfMeasure;
                    line.Description = expenseItem.Description;
                    line.Rate = expenseItem.Rate;
                    line.Quantity = expenseItem.Quantity;
                    // The item line's Amount goes to LineAmount, not ExpAmount, keeping item rows
                    // out of the expense-account columns.
                    line.LineAmount = expenseItem.Amount;
                    line.LineSalesTaxCode = expenseItem.SalesTaxCode?.FullName;
                    line.LineClass = expenseItem.FieldClass?.FullName;
                    line.LineCustomer = expenseItem.Customer?.FullName;
                    line.LineBillableStatus = expenseItem.BillableStatus;
                    line.LineSalesRep = expenseItem.SalesRep?.FullName;
                    line.SerialNumber = expenseItem.SerialNo;
                    line.LotNumber = expenseItem.LotNo;

                    // Same two-level merge as for account lines: check values first, then the item
                    // line's own.
                    var lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(check.CustomFields);
                    }
                    if (expenseItem.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseItem.CustomFields);
                    }
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                // Group lines carry item, description, quantity, unit of measure and total amount
                // here; no custom fields are merged for them.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    SalesGroupLine expenseGroup = check.ExpenseItemGroupLines[i];
                    var line = (CheckEntity)header.Clone();
                    line.Item = expenseGroup.Item?.FullName;
                    line.Description = expenseGroup.Description;
                    line.Quantity = expenseGroup.Quantity;
                    line.UnitOfMeasure = expenseGroup.UnitOfMeasure;
                    // A group's TotalAmount fills LineAmount, the column item rows use for their
                    // Amount.
                    line.LineAmount = expenseGroup.TotalAmount;
                    entities.Add(line);
                }
            }

            // Row count equals the sum of every check's line counts plus one for each check that
            // has no lines at all.
            return entities;
        }
        #endregion

        #region Method : GetCreditCardCharges(List<CreditCardCharge> list, ExportSettings settings)
        /// <summary>
        /// Generate data from <paramref name="list"/> with Export <paramref name="settings"/>.
        /// </summary>
        /// <param name="list">PRIVERIO entity list</param>
        /// <param name="settings">Export settings</param>
        /// <returns>A list of <see cref="CreditCardChargeEntity"/> generated from PRIVERIO entity list </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> GetCreditCardCharges(List<QBEntity> list, ExportSettings settings)
        {
            // Same steps as the check method, with custom field definitions fetched for credit
            // card charges and rows built as CreditCardChargeEntity.
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QbService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCharge);
            var nameEntityMap = new Dictionary<string, ListEntity>();
            // As for checks, either account-number option builds the payee map; otherwise it stays
            // empty.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                // Any element that is not a CreditCardCharge makes Cast throw, as does the foreach
                // cast below.
                var cardTxnList = list.Cast<CreditCardCharge>().ToList();
                // Duplicate payee IDs collapse to a single entry before NameEntityMap is called.
                var idList = cardTxnList.Select(x => x.Payee?.ListID).Distinct().ToList();
                nameEntityMap = NameEntityMap(idList);
            }

            // Populate Missing Accounts
            PopulateAllAccounts(settings);

            foreach (CreditCardCharge charge in list)
            {
                // Unlike the check header this one has no address or print flag, and the amount
                // goes to TxnAmount rather than TxnTotalAmount.
                CreditCardChargeEntity header = new CreditCardChargeEntity();
                header.Id = charge.TxnID;
                header.Number = charge.RefNumber;
                // The card account goes to CreditCardAccount through the same account formatting
                // used for each line's expense account.
                header.CreditCardAccount = GetAccountNameAndNumber(charge.Account, settings.ShowAccountNumber);
                header.Payee = charge.Payee?.FullName;
                header.PayeeAccountNumber = FetchPayeeLookup(settings, charge.Payee, nameEntityMap);
                header.TxnDate = MapHelper.FormatDate(charge.TxnDate, settings.DateFormat);
                header.TxnAmount = charge.Amount;
                header.Currency = GetCurrencyCode(charge.Currency?.FullName);
                header.ExchangeRate = charge.ExchangeRate;
                header.AmountInHomeCurrency = charge.AmountInHomeCurrency;
                header.Memo = charge.Memo;
                header.IsTaxIncluded = FormateTaxIncluded(charge.IsTaxIncluded);
                header.VendorSalesTaxCode = charge.SalesTaxCode?.FullName;
                header.CreatedDate = MapHelper.FormatDateTime(charge.TimeCreated, settings.DateFormat);
                header.ModifiedDate = MapHelper.FormatDateTime(charge.TimeModified, settings.DateFormat);

                // Applied to the header before cloning, as with checks, so every row of this
                // charge starts from its output.
                FormateEntitiesForQBO(settings, header, charge);

                var accountsCount = charge.ExpenseAccountLines?.Count ?? 0;
                var itemLinesCount = charge.ExpenseItemLines?.Count ?? 0;
                var itemGroupLinesCount = charge.ExpenseItemGroupLines?.Count ?? 0;
                // Example: a null ExpenseAccountLines, three item lines and one group line give 0
                // + 3 + 1 = 4 rows for this charge.
                var totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;

                // A charge with no lines still exports as a single header row.
                if (totalCount == 0)
                {
                    entities.Add(header);
                }

                for (int i = 0; i < accountsCount; i++)
                {
                    // Account rows are header clones with the Exp-prefixed fields set from the
                    // expense line.
                    var line = (CreditCardChargeEntity)header.Clone();
                    FieldExpenseAccountLine expenseAccount = charge.ExpenseAccountLines[i];
                    line.Account = GetAccountNameAndNumber(expenseAccount.ExpenseAccount, settings.ShowAccountNumber);
                    line.ExpAmount = expenseAccount.Amount;
                    line.ExpMemo = expenseAccount.Memo;
                    line.ExpSalesTaxCode = expenseAccount.SalesTaxCode?.FullName;
                    line.ExpCustomer = expenseAccount.Customer?.FullName;
                    line.ExpBillableStatus = expenseAccount.BillableStatus;
                    line.ExpSalesRep = expenseAccount.SalesRep?.FullName;
                    line.ExpClass = expenseAccount.Class?.FullName;

                    // Charge-level custom values come first, then the account line's own, before
                    // mapping against the charge definitions.
                    var lineCustomFieldList = new List<CustomField>();
                    if (charge.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(charge.CustomFields);
                    }
                    if (expenseAccount.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseAccount.CustomFields);
                    }
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    // Item rows follow all account rows of the same charge and fill the
                    // Line-prefixed fields.
                    var line = (CreditCardChargeEntity)header.Clone();
                    FieldExpenseItemLine expenseItem = charge.ExpenseItemLines[i];
                    line.Item = expenseItem.Item?.FullName;
                    line.InventorySite = expenseItem.InventorySite?.FullName;
                    line.InventorySiteLocation = expenseItem.InventorySiteLocation?.FullName;
                    line.Description = expenseItem.Description;
                    line.Rate = expenseItem.Rate;
                    line.Quantity = expenseItem.Quantity;
                    line.LineAmount = expenseItem.Amount;
                    line.LineSalesTaxCode = expenseItem.SalesTaxCode?.FullName;
                    line.LineClass = expenseItem.FieldClass?.FullName;
                    line.LineCustomer = expenseItem.Customer?.FullName;
                    line.LineBillableStatus = expenseItem.BillableStatus;
                    line.LineSalesRep = expenseItem.SalesRep?.FullName;
                    line.SerialNumber = expenseItem.SerialNo;
                    line.LotNumber = expenseItem.LotNo;
                    line.UnitOfMeasure = expenseItem.UnitOfMeasure;

                    // Same two-level merge for item lines, charge values first.
                    var lineCustomFieldList = new List<CustomField>();
                    if (charge.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(charge.CustomFields);
                    }
                    if (expenseItem.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseItem.CustomFields);
                    }
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    // Group rows set only item, description, quantity, unit of measure and total
                    // amount; no custom fields are merged for them.
                    var line = (CreditCardChargeEntity)header.Clone();
                    SalesGroupLine expenseGroup = charge.ExpenseItemGroupLines[i];
                    line.Item = expenseGroup.Item?.FullName;
                    line.Description = expenseGroup.Description;
                    line.Quantity = expenseGroup.Quantity;
                    line.UnitOfMeasure = expenseGroup.UnitOfMeasure;
                    line.LineAmount = expenseGroup.TotalAmount;
                    entities.Add(line);
                }
            }

            // Rows follow charge order, each charge's rows grouped as account, item, then group.
            return entities;
        }
        #endregion

        #region Method : GetCreditCardCredits(List<CreditCardCredit> list, ExportSettings settings)
        /// <summary>
        /// Generate data from <paramref name="list"/> with Export <paramref name="settings"/>.
        /// </summary>
        /// <param name="list">PRIVERIO entity list</param>
        /// <param name="settings">Export settings</param>
        /// <returns>A list of <see cref="CreditCardCreditEntity"/> generated from PRIVERIO entity list </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> GetCreditCardCredits(List<QBEntity> list, ExportSettings settings)
        {
            // Same flow as the charge method, with definitions fetched for credit card credits and
            // rows built as CreditCardCreditEntity.
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QbService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCredit);
            var nameEntityMap = new Dictionary<string, ListEntity>();
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                // Any element that is not a CreditCardCredit makes Cast throw.
                var cardTxnList = list.Cast<CreditCardCredit>().ToList();
                // Each payee ID is kept once before NameEntityMap is called, a null included when
                // some credit has no payee.
                var idList = cardTxnList.Select(x => x.Payee?.ListID).Distinct().ToList();
                nameEntityMap = NameEntityMap(idList);
            }

            // Populate Missing Accounts
            PopulateAllAccounts(settings);

            foreach (CreditCardCredit credit in list)
            {
                // The credit header carries the same fields as the charge header, with the card
                // account in CreditCardAccount.
                CreditCardCreditEntity header = new CreditCardCreditEntity();
                header.Id = credit.TxnID;
                header.Number = credit.RefNumber;
                header.CreditCardAccount = GetAccountNameAndNumber(credit.Account, settings.ShowAccountNumber);
                header.Payee = credit.Payee?.FullName;
                header.PayeeAccountNumber = FetchPayeeLookup(settings, credit.Payee, nameEntityMap);
                header.TxnDate = MapHelper.FormatDate(credit.TxnDate, settings.DateFormat);
                header.TxnAmount = credit.Amount;
                header.Currency = GetCurrencyCode(credit.Currency?.FullName);
                header.ExchangeRate = credit.ExchangeRate;
                header.AmountInHomeCurrency = credit.AmountInHomeCurrency;
                header.Memo = credit.Memo;
                header.IsTaxIncluded = FormateTaxIncluded(credit.IsTaxIncluded);
                header.VendorSalesTaxCode = credit.SalesTaxCode?.FullName;
                header.CreatedDate = MapHelper.FormatDateTime(credit.TimeCreated, settings.DateFormat);
                header.ModifiedDate = MapHelper.FormatDateTime(credit.TimeModified, settings.DateFormat);
                // Runs before the line counts are read, so every clone taken below starts from the
                // header as it leaves this call.
                FormateEntitiesForQBO(settings, header, credit);

                var accountsCount = credit.ExpenseAccountLines?.Count ?? 0;
                var itemLinesCount = credit.ExpenseItemLines?.Count ?? 0;
                var itemGroupLinesCount = credit.ExpenseItemGroupLines?.Count ?? 0;
                // Example: one expense account line and null item and group collections give a
                // total of one, so one account row is emitted and no header-only row.
                var totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;

                // A credit with no lines at all is still exported as its header alone.
                if (totalCount == 0)
                {
                    entities.Add(header);
                }

                for (int i = 0; i < accountsCount; i++)
                {
                    // Account rows are header clones carrying the expense account and its
                    // Exp-prefixed fields.
                    var line = (CreditCardCreditEntity)header.Clone();
                    FieldExpenseAccountLine expenseAccount = credit.ExpenseAccountLines[i];
                    line.Account = GetAccountNameAndNumber(expenseAccount.ExpenseAccount, settings.ShowAccountNumber);
                    line.ExpAmount = expenseAccount.Amount;
                    line.ExpMemo = expenseAccount.Memo;
                    line.ExpSalesTaxCode = expenseAccount.SalesTaxCode?.FullName;
                    line.ExpCustomer = expenseAccount.Customer?.FullName;
                    line.ExpBillableStatus = expenseAccount.BillableStatus;
                    line.ExpSalesRep = expenseAccount.SalesRep?.FullName;
                    line.ExpClass = expenseAccount.Class?.FullName;
                    // Credit-level custom values first, then the expense line's own.
                    var lineCustomFieldList = new List<CustomField>();
                    if (credit.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(credit.CustomFields);
                    }
                    if (expenseAccount.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseAccount.CustomFields);
                    }
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    // Item rows come after every account row of the same credit.
                    var line = (CreditCardCreditEntity)header.Clone();
                    FieldExpenseItemLine expenseItem = credit.ExpenseItemLines[i];
                    line.Item = expenseItem.Item?.FullName;
                    line.InventorySite = expenseItem.InventorySite?.FullName;
                    line.InventorySiteLocation = expenseItem.InventorySiteLocation?.FullName;
                    line.UnitOfMeasure = expenseItem.UnitOfMeasure;
                    line.Description = expenseItem.Description;
                    line.Rate = expenseItem.Rate;
                    line.Quantity = expenseItem.Quantity;
                    line.LineAmount = expenseItem.Amount;
                    line.LineSalesTaxCode = expenseItem.SalesTaxCode?.FullName;
                    line.LineClass = expenseItem.FieldClass?.FullName;
                    line.LineCustomer = expenseItem.Customer?.FullName;
                    line.LineBillableStatus = expenseItem.BillableStatus;
                    line.LineSalesRep = expenseItem.SalesRep?.FullName;
                    line.SerialNumber = expenseItem.SerialNo;
                    line.LotNumber = expenseItem.LotNo;
                    // Same merge for item lines: credit values, then the item line's own.
                    var lineCustomFieldList = new List<CustomField>();
                    if (credit.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(credit.CustomFields);
                    }
                    if (expenseItem.CustomFields != null)
                    {
                        lineCustomFieldList.AddRange(expenseItem.CustomFields);
                    }
                    line.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(line);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    // Group rows carry only item, description, quantity, unit of measure and total
                    // amount, with no custom fields.
                    var line = (CreditCardCreditEntity)header.Clone();
                    SalesGroupLine expenseGroup = credit.ExpenseItemGroupLines[i];
                    line.Item = expenseGroup.Item?.FullName;
                    line.Description = expenseGroup.Description;
                    line.Quantity = expenseGroup.Quantity;
                    line.UnitOfMeasure = expenseGroup.UnitOfMeasure;
                    line.LineAmount = expenseGroup.TotalAmount;
                    entities.Add(line);
                }
            }

            // One row per line of every credit, plus one for each credit with no lines.
            return entities;
        }
        #endregion

        #region Method : GetCreditMemos(List<CreditMemo> list, ExportSettings settings)
        /// <summary>
        /// Generate data from <paramref name="list"/> with Export <paramref name="settings"/>.
        /// </summary>
        /// <param name="list">PRIVERIO entity list</param>
        /// <param name="settings">Export settings</param>
        /// <returns>A list of <see cref="CreditMemoEntity"/> generated from PRIVERIO entity list </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<PRIVERIOEntity> GetCreditMemos(List<QBEntity> list, ExportSettings settings)
        {
            // Unlike the other three methods, this one looks up customers rather than payees and
            // rewrites the Customer field itself instead of calling FetchPayeeLookup.
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QbService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditMemo);
            // Starts empty so the ContainsKey test below is false for every memo when the customer
            // account-number option is off.
            var customerMap = new Dictionary<string, Customer>();
            var lookupMap = GetLookupMap(settings);
            // Only the customer option is consulted here; the vendor option plays no part for
            // credit memos.
            if (settings.CustomerAccountNumber)
            {
                // Any element that is not a CreditMemo makes Cast throw.
                var creditMemosList = list.Cast<CreditMemo>().ToList();
                // Distinct customer IDs: memos for customers C, C and D ask for C and D once each.
                var idList = creditMemosList.Select(x => x.Customer?.ListID).Distinct().ToList();
                customerMap = CustomerMap(idList);
            }

            // Populate Missing Accounts
            PopulateAllAccounts(settings);

            foreach (CreditMemo creditMemo in list)
            {
                // The header becomes a row only when no sales or group line produced one;
                // otherwise it is the template for each line row.
                CreditMemoEntity entity = new CreditMemoEntity();
                entity.Id = creditMemo.TxnID;
                entity.Number = creditMemo.RefNumber;
                // Customer starts as the full name; the block below replaces it with the account
                // number when the lookup applies.
                entity.Customer = creditMemo.Customer?.FullName;
                // ContainsKey is evaluated only when ValidLookUp returns true, and a customer
                // missing from the map keeps its full name rather than raising
                // KeyNotFoundException.
                if (ValidLookUp(settings.CustomerAccountNumber, creditMemo.Customer) && customerMap.ContainsKey(creditMemo.Customer.ListID))
                {
                    entity.Customer = customerMap[creditMemo.Customer.ListID].AccountNumber;
                }
                entity.TxnClass = creditMemo.Class?.FullName;
                // The AR account goes through the same account formatting as the accounts in the
                // other methods.
                entity.ARAccount = GetAccountNameAndNumber(creditMemo.ARAccount, settings.ShowAccountNumber);
                entity.Template = creditMemo.Template?.FullName;
                entity.TxnDate = MapHelper.FormatDate(creditMemo.TxnDate, settings.DateFormat);
                // Bill and ship addresses are copied part by part; a missing address leaves all
                // seven of its fields null.
                entity.BillAddressLine1 = creditMemo.BillAddr?.AddrLine1;
                entity.BillAddressLine2 = creditMemo.BillAddr?.AddrLine2;
                entity.BillAddressLine3 = creditMemo.BillAddr?.AddrLine3;
                entity.BillAddressCity = creditMemo.BillAddr?.AddrCity;
                entity.BillAddressState = creditMemo.BillAddr?.AddrState;
                entity.BillAddressCountry = creditMemo.BillAddr?.AddrCountry;
                entity.BillAddressPostalCode = creditMemo.BillAddr?.AddrPostalCode;

                entity.ShipAddressLine1 = creditMemo.ShipAddr?.AddrLine1;
                entity.ShipAddressLine2 = creditMemo.ShipAddr?.AddrLine2;
                entity.ShipAddressLine3 = creditMemo.ShipAddr?.AddrLine3;
                entity.ShipAddressCity = creditMemo.ShipAddr?.AddrCity;
                entity.ShipAddressState = creditMemo.ShipAddr?.AddrState;
                entity.ShipAddressCountry = creditMemo.ShipAddr?.AddrCountry;
                entity.ShipAddressPostalCode = creditMemo.ShipAddr?.AddrPostalCode;

                entity.IsPending = creditMemo.IsPending;
                entity.PONumber = creditMemo.PONumber;
                entity.Terms = creditMemo.Terms?.FullName;
                // DueDate and ShipDate use FormatDate like TxnDate, while the two timestamps below
                // use FormatDateTime.
                entity.DueDate = MapHelper.FormatDate(creditMemo.DueDate, settings.DateFormat);
                entity.SalesRep = creditMemo.SalesRep?.FullName;
                entity.FOB = creditMemo.FOB;
                entity.ShipDate = MapHelper.FormatDate(creditMemo.ShipDate, settings.DateFormat);
                entity.ShipMethod = creditMemo.ShipMethod?.FullName;
                entity.ItemSalesTax = creditMemo.ItemSalesTax?.FullName;
                entity.Currency = GetCurrencyCode(creditMemo.Currency?.FullName);
                entity.ExchangeRate = creditMemo.ExchangeRate;
                entity.AmountInHomeCurrency = creditMemo.AmountInHomeCurrency;
                entity.Memo = creditMemo.Memo;
                entity.CustomerMsg = creditMemo.CustomerMsg?.FullName;
                entity.IsToBePrinted = creditMemo.IsToBePrinted;
                entity.IsToBeEmailed = creditMemo.IsToBeEmailed;
                entity.CustomerSalesTaxCode = creditMemo.CustomerSalesTaxCode?.FullName;
                entity.Other = creditMemo.Other;
                entity.TotalTax = creditMemo.TotalTax;
                entity.TaxPersentage = creditMemo.TaxPersentage;
                entity.TotalAmount = creditMemo.TotalAmount;
                entity.IsTaxIncluded = FormateTaxIncluded(creditMemo.IsTaxIncluded);
                entity.CreatedDate = MapHelper.FormatDateTime(creditMemo.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(creditMemo.TimeModified, settings.DateFormat);

                // Counts rows emitted from either line kind; it decides below whether the header
                // row is needed, since no total is computed up front here.
                var counter = 0;
                // A null SalesLines skips the ForEach through the null-conditional and leaves
                // counter unchanged.
                creditMemo.SalesLines?.ForEach(delegate (SalesLine lines)
                {
                    // Each sales line becomes a header clone with its item, site, quantity, rate,
                    // amount, class, tax, service date, rep and billable fields set.
                    var lineEntity = (CreditMemoEntity)entity.Clone();
                    lineEntity.Item = lines.Item?.FullName;
                    lineEntity.InventorySite = lines.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = lines.InventorySiteLocation?.FullName;
                    lineEntity.SerialNumber = lines.SerialNo;
                    lineEntity.LotNumber = lines.LotNo;
                    lineEntity.Description = lines.Description;
                    lineEntity.Quantity = lines.Quantity;
                    lineEntity.UnitOfMeasure = lines.UnitOfMeasure;
                    lineEntity.Rate = lines.Rate;
                    lineEntity.LineAmount = lines.Amount;
                    lineEntity.LineClass = lines.FieldClass?.FullName;
                    lineEntity.LineSalesTaxCode = lines.SalesTaxCode?.FullName;
                    // The service date is formatted with the same DateFormat as the header dates.
                    lineEntity.LineServiceDate = MapHelper.FormatDate(lines.ServiceDate, settings.DateFormat);
                    lineEntity.LineSalesRep = lines.SalesRep?.FullName;
                    lineEntity.LineBillableStatus = lines.BillableStatus;

                    // Memo-level custom values come first, then the sales line's own, as in the
                    // other methods.
                    var customValues = new List<CustomField>();
                    if (creditMemo.CustomFields != null)
                    {
                        customValues.AddRange(creditMemo.CustomFields);
                    }
                    if (lines.CustomFields != null)
                    {
                        customValues.AddRange(lines.CustomFields);
                    }
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, customValues);
                    entities.Add(lineEntity);
                    // Here FormateEntitiesForQBO is applied to each line row, after the row is
                    // already in the list, and not to the header before cloning.
                    FormateEntitiesForQBO(settings, lineEntity, creditMemo);
                    counter++;
                });

                // Group lines are emitted after all sales lines of the memo and carry no custom
                // fields.
                creditMemo.SalesItemGroupLines?.ForEach(delegate (SalesGroupLine lines)
                {
                    var lineEntity = (CreditMemoEntity)entity.Clone();
                    lineEntity.Item = lines.Item?.FullName;
                    lineEntity.Description = lines.Description;
                    lineEntity.Quantity = lines.Quantity;
                    lineEntity.UnitOfMeasure = lines.UnitOfMeasure;
                    // The group's TotalAmount fills LineAmount, the same column sales lines use
                    // for their Amount.
                    lineEntity.LineAmount = lines.TotalAmount;
                    entities.Add(lineEntity);
                    FormateEntitiesForQBO(settings, lineEntity, creditMemo);
                    counter++;
                });

                // Example: a null SalesLines and an empty group list leave counter at 0, so the
                // header itself is exported as one row.
                if (counter == 0)
                {
                    entities.Add(entity);
                }
            }

            // Rows follow memo order, with each memo's sales rows before its group rows.
            return entities;
        }
        #endregion
    }
}
