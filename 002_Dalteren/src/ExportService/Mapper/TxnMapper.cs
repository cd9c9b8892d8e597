using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace ExportService.Mapper
{
    /// <summary>
    /// Maps desktop company-file transactions into flat export rows, one row per line item. Each
    /// method first builds a header entity from the transaction and then clones it once per line. A
    /// transaction with no lines yields the bare header row, except where a method says otherwise.
    /// The account-number cache is a static field shared by every method in the class.
    /// </summary>
    public class TxnMapper
    {
        /// <summary>
        /// Shared by every mapping method. m_accountsDict below is the static cache filled by
        /// PopulateAllAccounts, and it outlives any single call.
        /// </summary>
        static Dalteren.Common.SystemLogger LOG = Dalteren.Common.SystemLogger.getLogger(typeof(TxnMapper));
        static Dictionary<string, string> m_accountsDict = new Dictionary<string, string>();
        static Regex doubleRegex = new Regex(@"[^-0-9%.]");

        /// <summary>
        /// Returns -1000 as the "no value" marker for a null or empty string and for text that does
        /// not parse, so callers cannot tell that marker apart from a real -1000.
        /// </summary>
        public static double ParseDouble(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1000;
            }
            // Keeps only digits, '-', '%' and '.'. For example "$1,234.50" becomes "1234.50",
            // which parses as 1234.5. A '%' survives this step, so "5%" still fails to parse and
            // yields -1000.
            value = doubleRegex.Replace(value, string.Empty);

            double result = 0;
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : -1000;
        }

        public static List<PRIVERIOEntity> GetInvoices(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);

            if (settings.CustomerAccountNumber)
            {
                var invoiceList = list.Cast<Invoice>().ToList();
                // Names are collected for a single batched lookup. A null customer contributes a
                // null name to the list.
                var customerList = invoiceList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Invoice);

            foreach (var entity in list)
            {
                var invoice = entity as Invoice;
                InvoiceEntity baseEntity = new InvoiceEntity()
                {
                    Id = invoice.TxnID,
                    Number = invoice.RefNumber,
                    Customer = invoice.Customer?.FullName,
                    InvoiceDate = MapHelper.FormatDate(invoice.TxnDate, settings.DateFormat),
                    SalesRep = invoice.SalesRep?.FullName,
                    DueDate = MapHelper.FormatDate(invoice.DueDate, settings.DateFormat),
                    ShipDate = MapHelper.FormatDate(invoice.ShipDate, settings.DateFormat),
                    ShippingMethod = invoice.ShipMethod?.FullName,
                    CustomerSalesTax = invoice.CustomerSalesTaxCode?.FullName,
                    ItemSalesTax = invoice.ItemSalesTax?.FullName,
                    Memo = invoice.Memo,
                    ClassName = invoice.Class?.FullName,
                    ArName = GetAccountNameAndNumber(invoice.ARAccount, settings.ShowAccountNumber),
                    Template = invoice.Template?.FullName,
                    BillingAddressLine1 = invoice.BillAddr?.AddrLine1,
                    BillingAddressLine2 = invoice.BillAddr?.AddrLine2,
                    BillingAddressLine3 = invoice.BillAddr?.AddrLine3,
                    BillingAddressLine4 = invoice.BillAddr?.AddrLine4,
                    BillingAddressLine5 = invoice.BillAddr?.AddrLine5,
                    BillingAddressCity = invoice.BillAddr?.AddrCity,
                    BillingAddressState = invoice.BillAddr?.AddrState,
                    BillingAddressPostalCode = invoice.BillAddr?.AddrPostalCode,
                    BillingAddressCountry = invoice.BillAddr?.AddrCountry,
                    BillingAddressNote = invoice.BillAddr?.AddrNote,
                    ShippingAddressLine1 = invoice.ShipAddr?.AddrLine1,
                    ShippingAddressLine2 = invoice.ShipAddr?.AddrLine2,
                    ShippingAddressLine3 = invoice.ShipAddr?.AddrLine3,
                    ShippingAddressLine4 = invoice.ShipAddr?.AddrLine4,
                    ShippingAddressLine5 = invoice.ShipAddr?.AddrLine5,
                    ShippingAddressCity = invoice.ShipAddr?.AddrCity,
                    ShippingAddressState = invoice.ShipAddr?.AddrState,
                    ShippingAddressPostalCode = invoice.ShipAddr?.AddrPostalCode,
                    ShippingAddressCountry = invoice.ShipAddr?.AddrCountry,
                    ShippingAddressNote = invoice.ShipAddr?.AddrNote,
                    EnablePrinting = invoice.IsToBePrinted,
                    EnableEmail = invoice.IsToBeEmailed,
                    Terms = invoice.Terms?.FullName,
                    ExchangeRate = invoice.ExchangeRate,
                    Note = invoice.CustomerMsg?.FullName,
                    ExternalId = invoice.ExternalID,
                    Currency = GetCurrencyCode(invoice.Currency?.FullName),
                    IsTaxIncluded = FormateTaxIncluded(invoice.IsTaxIncluded),
                    Other = invoice.Other,
                    PONumber = invoice.PONumber,
                };

                // Only the first linked payment's reference number is kept. Later payments linked
                // to the same invoice are ignored.
                foreach (var l in invoice.LinkedTxns)
                {
                    if (l.TxnType == TxnTypeEnum.Payment)
                    {
                        baseEntity.LinkedTxnPaymentNo = l.RefNumber;
                        break;
                    }
                }

                try
                {
                    // Each amount is cleaned by NumberTrim and then parsed. A value NumberTrim
                    // rejects becomes null. For the balance, ParseDouble turns that null into -1000,
                    // while a missing subtotal or tax counts as 0.
                    double balanceRemaining = ParseDouble(NumberTrim(invoice.BalanceRemaining));
                    double subTotal = ParseDouble(NumberTrim(invoice.SubTotal) ?? "0");
                    double totalTax = ParseDouble(NumberTrim(invoice.TotalTax) ?? "0");
                    // Status is worked out from parsed doubles. Example: subtotal 100 and tax 8
                    // give a total of 108. A balance of 108 gives "Open", 0 gives "Paid", and 40
                    // gives "PartiallyPaid". The values are converted to decimals and compared
                    // with exact equality.
                    baseEntity.Status = balanceRemaining == 0 ? "Paid" : (decimal)balanceRemaining == (decimal)subTotal + (decimal)totalTax ? "Open" : "PartiallyPaid";
                    baseEntity.TotalAmount = (subTotal + totalTax).ToString();
                }
                catch (Exception e)
                {
                    LOG.Error(invoice.SubTotal + "-" + invoice.BalanceRemaining + "-" + invoice.TotalTax);
                    LOG.Error(e);
                }

                baseEntity.TotalTax = invoice.TotalTax;
                baseEntity.TaxPersentage = invoice.TaxPersentage;
                baseEntity.CreatedDate = MapHelper.FormatDateTime(invoice.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(invoice.TimeModified, settings.DateFormat);

                // The name is replaced by the customer's account number only when the setting is
                // on, the reference has a ListID, and that ListID was returned by the lookup.
                // Otherwise the full name set above stays.
                if (ValidLookUp(settings.CustomerAccountNumber, invoice.Customer) && customerDic.ContainsKey(invoice.Customer.ListID))
                    baseEntity.Customer = customerDic[invoice.Customer.ListID].AccountNumber;


                // counter spans both sales lines and group lines. It tells the first row of the
                // invoice apart from the rest, and it shows whether any line row was emitted at
                // all.
                int counter = 0;
                invoice.SalesLines?.ForEach(salesLine =>
                {
                    InvoiceEntity entity1 = (InvoiceEntity)baseEntity.Clone();
                    entity1.Item = salesLine.Item?.FullName;
                    entity1.InventorySite = salesLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = salesLine.UnitOfMeasure;
                    entity1.Description = salesLine.Description;
                    // Rate falls back to the percentage rate, with a '%' suffix added: a
                    // RatePercent of "10" becomes "10%". If both are null or empty, Rate is the
                    // empty string.
                    entity1.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    entity1.Quantity = salesLine.Quantity;
                    entity1.Amount = salesLine.Amount;
                    entity1.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    entity1.Class = salesLine.FieldClass?.FullName;
                    entity1.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    entity1.Other1 = salesLine.Other1;
                    entity1.Other2 = salesLine.Other2;
                    entity1.LotNumber = salesLine.LotNo;
                    entity1.SerialNumber = salesLine.SerialNo;

                    // Header custom fields go in first and line custom fields after them. CFMapper
                    // then receives the company's defined fields for invoices along with this
                    // combined list.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (invoice.CustomFields != null)
                        lineCustomFieldList.AddRange(invoice.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // Invoice-level totals are kept on the first line row only, so that summing
                    // TotalAmount or TotalTax across rows counts each invoice once.
                    if (counter > 0)
                    {
                        entity1.TotalTax = null;
                        entity1.TaxPersentage = null;
                        entity1.TotalAmount = null;
                    }

                    // For a "qbo" export this post-processes the row, using the US sales-tax
                    // lookup when one was built. Group-line rows below skip this step.
                    FormateEntitiesForQBO(settings, entity1, invoice, lookupMap);
                    entities.Add(entity1);
                    counter++;
                });

                invoice.SalesGroupLines?.ForEach(salesGroupLine =>
                {
                    InvoiceEntity entity1 = (InvoiceEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.Amount = salesGroupLine.TotalAmount;

                    entities.Add(entity1);
                    counter++;
                });

                // No line of either kind was emitted, so the header alone is exported as one row.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetBills(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();

            if (settings.VendorAccountNumber)
            {
                var billList = list.Cast<Bill>().ToList();
                var vendorList = billList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                vendorDic = VendorMap(vendorList);
            }

            PopulateAllAccounts(settings);
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Bill);
            foreach (var entity in list)
            {
                var bill = entity as Bill;
                BillEntity baseEntity = new BillEntity()
                {
                    Id = bill.TxnID,
                    Number = bill.RefNumber,
                    Vendor = bill.Vendor?.FullName,
                    VendorAddressLine1 = bill.VendorAddress?.AddrLine1,
                    VendorAddressLine2 = bill.VendorAddress?.AddrLine2,
                    VendorAddressLine3 = bill.VendorAddress?.AddrLine3,
                    VendorAddressLine4 = bill.VendorAddress?.AddrLine4,
                    VendorAddressLine5 = bill.VendorAddress?.AddrLine5,
                    VendorAddressCity = bill.VendorAddress?.AddrCity,
                    VendorAddressState = bill.VendorAddress?.AddrState,
                    VendorAddressCountry = bill.VendorAddress?.AddrCountry,
                    VendorAddressPostalCode = bill.VendorAddress?.AddrPostalCode,
                    APAccount = GetAccountNameAndNumber(bill.APAccount, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(bill.TxnDate, settings.DateFormat),
                    DueDate = MapHelper.FormatDate(bill.DueDate, settings.DateFormat),
                    Terms = bill.Terms?.FullName,
                    Memo = bill.Memo,
                    IsPaid = bill.IsPaid,
                    OpenAmount = bill.OpenAmount,
                    Currency = GetCurrencyCode(bill.Currency?.FullName),
                    ExchangeRate = bill.ExchangeRate,
                    AmountInHomeCurrency = bill.AmountInHomeCurrency,
                    IsTaxIncluded = FormateTaxIncluded(bill.IsTaxIncluded),
                    VendorSalesTaxCode = bill.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(bill.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(bill.TimeModified, settings.DateFormat),

                };

                if (ValidLookUp(settings.VendorAccountNumber, bill.Vendor) && vendorDic.ContainsKey(bill.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[bill.Vendor.ListID].AccountNumber;
                }
                FormateEntitiesForQBO(settings, baseEntity, bill);
                // bill.LinkedTxns is read without a null check here and in the loop below, so it
                // must be non-null.
                baseEntity.HasLinkedTxns = bill.LinkedTxns.Count > 0;

                // Sums the amounts of every linked bill-payment check and of every linked charge,
                // credit-card charge, credit-card credit and vendor credit, by size (the host gives
                // them as negative amounts). Other linked types do not count. When several payment
                // checks are linked, LinkedTxnBillPaymentNo ends up holding the last one's reference.
                double linkedTxnAmount = 0;
                foreach (var lt in bill.LinkedTxns)
                {
                    if (lt.TxnType == TxnTypeEnum.BillPaymentCheck)
                    {
                        baseEntity.LinkedTxnBillPaymentNo = lt.RefNumber;
                        linkedTxnAmount += Math.Abs(MapHelper.ConvertToNumber(lt.Amount));
                    }

                    if (lt.TxnType == TxnTypeEnum.Charge ||
                    lt.TxnType == TxnTypeEnum.CreditCardCharge ||
                    lt.TxnType == TxnTypeEnum.CreditCardCredit ||
                    lt.TxnType == TxnTypeEnum.VendorCredit)
                    {
                        linkedTxnAmount += Math.Abs(MapHelper.ConvertToNumber(lt.Amount));
                    }
                }

                // CurrentBalance is set only for bills whose IsPaid is not the exact string
                // "true". Example: AmountDue 500, minus a linked bill-payment check of 200 and a
                // vendor credit of 50, gives 250. Any exception here is swallowed, and
                // CurrentBalance stays unset.
                try
                {
                    if (baseEntity.IsPaid != "true")
                    {
                        double amountDue = MapHelper.ConvertToNumber(bill.AmountDue);
                        baseEntity.CurrentBalance = (amountDue - linkedTxnAmount).ToString();
                    }
                }
                catch
                {

                }

                // Expense-account lines, item lines and group lines each produce their own rows,
                // in that order. A missing list counts as zero lines. Only a bill with none of the
                // three gets a header-only row.
                int accountsCount = bill.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = bill.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = bill.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    BillEntity entity1 = (BillEntity)baseEntity.Clone();
                    var accountLine = bill.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;

                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (bill.CustomFields != null)
                        lineCustomFieldList.AddRange(bill.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    BillEntity entity1 = (BillEntity)baseEntity.Clone();
                    var itemLine = bill.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (bill.CustomFields != null)
                        lineCustomFieldList.AddRange(bill.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = bill.ExpenseItemGroupLines[i];
                    BillEntity entity1 = (BillEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.LineAmount = salesGroupLine.TotalAmount;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;

                    entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetBillPayments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BillPayment);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var billList = list.Cast<BillPayment>().ToList();
                var nameList = billList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var check = entity as BillPayment;
                BillPaymentEntity baseEntity = new BillPaymentEntity()
                {
                    Id = check.TxnID,
                    Number = check.RefNumber,
                    Payee = check.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, check.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(check.TxnDate, settings.DateFormat),
                    APAccount = GetAccountNameAndNumber(check.APAccount, settings.ShowAccountNumber),
                    PaymentMethod = check.BankAccount != null ? ConstantHelper.PaymentMethodCheck : (check.CreditCardAccount != null ? ConstantHelper.PaymentMethodCreditCard : ""),
                    CreditCardAccount = GetAccountNameAndNumber(check.CreditCardAccount, settings.ShowAccountNumber),
                    BankAccount = GetAccountNameAndNumber(check.BankAccount, settings.ShowAccountNumber),
                    Currency = GetCurrencyCode(check.Currency?.FullName),
                    ExchangeRate = check.ExchangeRate,
                    AmountInHomeCurrency = check.AmountInHomeCurrency,
                    Memo = check.Memo,
                    TotalAmount = check.TotalAmount,
                    IsToBePrinted = check.IsToBePrinted,
                    AddressLine1 = check.Address?.AddrLine1,
                    AddressLine2 = check.Address?.AddrLine2,
                    AddressLine3 = check.Address?.AddrLine3,
                    AddressCity = check.Address?.AddrCity,
                    AddressState = check.Address?.AddrState,
                    AddressCountry = check.Address?.AddrCountry,
                    AddressPostalCode = check.Address?.AddrPostalCode,
                    CreatedDate = MapHelper.FormatDateTime(check.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(check.TimeModified, settings.DateFormat),
                };
                FormateEntitiesForQBO(settings, baseEntity, check);
                check.AppliedToTxns?.ForEach(line =>
                {
                    BillPaymentEntity lineEntity = (BillPaymentEntity)baseEntity.Clone();
                    lineEntity.BillNumber = line.RefNumber;
                    lineEntity.BillTxnID = line.TxnID;
                    List<BillPaymentEntity> vendorCreditLines = new List<BillPaymentEntity>();
                    // Every vendor credit linked to an applied bill gets its own row, cloned from
                    // the bill-level row.
                    line.LinkedTxns?.Where(x => x.TxnType == TxnTypeEnum.VendorCredit).ToList().ForEach(vendorCreditLine =>
                    {
                        BillPaymentEntity lineEntity2 = (BillPaymentEntity)lineEntity.Clone();
                        lineEntity2.VendorCreditNo = vendorCreditLine.RefNumber;
                        // The credit amount is re-formatted through ConvertToNumber and the shared
                        // amount format, so it is exported in a consistent number style rather
                        // than as the raw string.
                        lineEntity2.VendorCreditAmount = MapHelper.ConvertToNumber(vendorCreditLine.Amount).ToString(Dalteren.PRIVERIO.Utility.NumberHelper.AmountValueFormat);
                        vendorCreditLines.Add(lineEntity2);
                    });
                    // Applied amount, balance and discount go on the first vendor-credit row only.
                    // The other credit rows for the same bill carry just their credit number and
                    // amount, so the applied amount is not repeated.
                    if (vendorCreditLines.Count > 0)
                    {
                        var firstLine = vendorCreditLines.First();
                        firstLine.Amount = line.Amount;
                        firstLine.BalanceRemainingAmount = line.BalanceRemainingAmount;
                        firstLine.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                        firstLine.DiscountAmount = line.DiscountAmount;
                        firstLine.DiscountClass = line.DiscountClass?.FullName;
                        entities.AddRange(vendorCreditLines);
                    }
                    else
                    {
                        lineEntity.Amount = line.Amount;
                        lineEntity.BalanceRemainingAmount = line.BalanceRemainingAmount;
                        lineEntity.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                        lineEntity.DiscountAmount = line.DiscountAmount;
                        lineEntity.DiscountClass = line.DiscountClass?.FullName;
                        entities.Add(lineEntity);
                    }
                });

                // A payment with no applied bills is still exported as a single header row.
                if (check.AppliedToTxns == null || check.AppliedToTxns.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetChecks(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Check);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var checkList = list.Cast<Check>().ToList();
                var nameList = checkList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var check = entity as Check;
                CheckEntity baseEntity = new CheckEntity()
                {
                    Id = check.TxnID,
                    Number = check.RefNumber,
                    BankAccount = GetAccountNameAndNumber(check.Account, settings.ShowAccountNumber),
                    Payee = check.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, check.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(check.TxnDate, settings.DateFormat),
                    TxnTotalAmount = check.Amount,
                    Currency = GetCurrencyCode(check.Currency?.FullName),
                    ExchangeRate = check.ExchangeRate,
                    AmountInHomeCurrency = check.AmountInHomeCurrency,
                    Memo = check.Memo,
                    IsToBePrinted = check.IsToBePrinted,
                    AddressLine1 = check.Address?.AddrLine1,
                    AddressLine2 = check.Address?.AddrLine2,
                    AddressLine3 = check.Address?.AddrLine3,
                    AddressCity = check.Address?.AddrCity,
                    AddressState = check.Address?.AddrState,
                    AddressCountry = check.Address?.AddrCountry,
                    AddressPostalCode = check.Address?.AddrPostalCode,
                    CreatedDate = MapHelper.FormatDateTime(check.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(check.TimeModified, settings.DateFormat),
                    IsTaxIncluded = FormateTaxIncluded(check.IsTaxIncluded),
                    VendorSalesTaxCode = check.SalesTaxCode?.FullName,
                };
                FormateEntitiesForQBO(settings, baseEntity, check);
                int accountsCount = check.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = check.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = check.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    CheckEntity entity1 = (CheckEntity)baseEntity.Clone();
                    var accountLine = check.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    CheckEntity entity1 = (CheckEntity)baseEntity.Clone();
                    var itemLine = check.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = check.ExpenseItemGroupLines[i];
                    CheckEntity entity1 = (CheckEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(entity1);
                }
            }

            return entities;
        }


        public static List<PRIVERIOEntity> GetCreditCardCharges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCharge);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var checkList = list.Cast<CreditCardCharge>().ToList();
                var nameList = checkList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var check = entity as CreditCardCharge;
                CreditCardChargeEntity baseEntity = new CreditCardChargeEntity()
                {
                    Id = check.TxnID,
                    Number = check.RefNumber,
                    CreditCardAccount = GetAccountNameAndNumber(check.Account, settings.ShowAccountNumber),
                    Payee = check.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, check.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(check.TxnDate, settings.DateFormat),
                    TxnAmount = check.Amount,
                    Currency = GetCurrencyCode(check.Currency?.FullName),
                    ExchangeRate = check.ExchangeRate,
                    AmountInHomeCurrency = check.AmountInHomeCurrency,
                    Memo = check.Memo,
                    IsTaxIncluded = FormateTaxIncluded(check.IsTaxIncluded),
                    VendorSalesTaxCode = check.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(check.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(check.TimeModified, settings.DateFormat),
                };
                FormateEntitiesForQBO(settings, baseEntity, check);
                int accountsCount = check.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = check.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = check.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    CreditCardChargeEntity entity1 = (CreditCardChargeEntity)baseEntity.Clone();
                    var accountLine = check.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    CreditCardChargeEntity entity1 = (CreditCardChargeEntity)baseEntity.Clone();
                    var itemLine = check.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = check.ExpenseItemGroupLines[i];
                    CreditCardChargeEntity entity1 = (CreditCardChargeEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetCreditCardCredits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCredit);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var checkList = list.Cast<CreditCardCredit>().ToList();
                var nameList = checkList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var check = entity as CreditCardCredit;
                CreditCardCreditEntity baseEntity = new CreditCardCreditEntity()
                {
                    Id = check.TxnID,
                    Number = check.RefNumber,
                    CreditCardAccount = GetAccountNameAndNumber(check.Account, settings.ShowAccountNumber),
                    Payee = check.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, check.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(check.TxnDate, settings.DateFormat),
                    TxnAmount = check.Amount,
                    Currency = GetCurrencyCode(check.Currency?.FullName),
                    ExchangeRate = check.ExchangeRate,
                    AmountInHomeCurrency = check.AmountInHomeCurrency,
                    Memo = check.Memo,
                    IsTaxIncluded = FormateTaxIncluded(check.IsTaxIncluded),
                    VendorSalesTaxCode = check.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(check.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(check.TimeModified, settings.DateFormat),

                };
                FormateEntitiesForQBO(settings, baseEntity, check);
                int accountsCount = check.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = check.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = check.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    CreditCardCreditEntity entity1 = (CreditCardCreditEntity)baseEntity.Clone();
                    var accountLine = check.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    CreditCardCreditEntity entity1 = (CreditCardCreditEntity)baseEntity.Clone();
                    var itemLine = check.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);
                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = check.ExpenseItemGroupLines[i];
                    CreditCardCreditEntity entity1 = (CreditCardCreditEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetCreditMemos(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditMemo);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);
            if (settings.CustomerAccountNumber)
            {
                var invoiceList = list.Cast<CreditMemo>().ToList();
                var customerList = invoiceList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var creditMemo = entity as CreditMemo;
                CreditMemoEntity baseEntity = new CreditMemoEntity()
                {
                    Id = creditMemo.TxnID,
                    Number = creditMemo.RefNumber,
                    Customer = creditMemo.Customer?.FullName,
                    TxnClass = creditMemo.Class?.FullName,
                    ARAccount = GetAccountNameAndNumber(creditMemo.ARAccount, settings.ShowAccountNumber),
                    Template = creditMemo.Template?.FullName,
                    TxnDate = MapHelper.FormatDate(creditMemo.TxnDate, settings.DateFormat),
                    BillAddressLine1 = creditMemo.BillAddr?.AddrLine1,
                    BillAddressLine2 = creditMemo.BillAddr?.AddrLine2,
                    BillAddressLine3 = creditMemo.BillAddr?.AddrLine3,
                    BillAddressCity = creditMemo.BillAddr?.AddrCity,
                    BillAddressState = creditMemo.BillAddr?.AddrState,
                    BillAddressCountry = creditMemo.BillAddr?.AddrCountry,
                    BillAddressPostalCode = creditMemo.BillAddr?.AddrPostalCode,
                    ShipAddressLine1 = creditMemo.ShipAddr?.AddrLine1,
                    ShipAddressLine2 = creditMemo.ShipAddr?.AddrLine2,
                    ShipAddressLine3 = creditMemo.ShipAddr?.AddrLine3,
                    ShipAddressCity = creditMemo.ShipAddr?.AddrCity,
                    ShipAddressState = creditMemo.ShipAddr?.AddrState,
                    ShipAddressCountry = creditMemo.ShipAddr?.AddrCountry,
                    ShipAddressPostalCode = creditMemo.ShipAddr?.AddrPostalCode,
                    IsPending = creditMemo.IsPending,
                    PONumber = creditMemo.PONumber,
                    Terms = creditMemo.Terms?.FullName,
                    DueDate = MapHelper.FormatDate(creditMemo.DueDate, settings.DateFormat),
                    SalesRep = creditMemo.SalesRep?.FullName,
                    FOB = creditMemo.FOB,
                    ShipDate = MapHelper.FormatDate(creditMemo.ShipDate, settings.DateFormat),
                    ShipMethod = creditMemo.ShipMethod?.FullName,
                    ItemSalesTax = creditMemo.ItemSalesTax?.FullName,
                    Currency = GetCurrencyCode(creditMemo.Currency?.FullName),
                    ExchangeRate = creditMemo.ExchangeRate,
                    AmountInHomeCurrency = creditMemo.AmountInHomeCurrency,
                    Memo = creditMemo.Memo,
                    CustomerMsg = creditMemo.CustomerMsg?.FullName,
                    IsToBePrinted = creditMemo.IsToBePrinted,
                    IsToBeEmailed = creditMemo.IsToBeEmailed,
                    CustomerSalesTaxCode = creditMemo.CustomerSalesTaxCode?.FullName,
                    Other = creditMemo.Other,
                    TotalTax = creditMemo.TotalTax,
                    TaxPersentage = creditMemo.TaxPersentage,
                    TotalAmount = creditMemo.TotalAmount,
                    IsTaxIncluded = FormateTaxIncluded(creditMemo.IsTaxIncluded),
                    CreatedDate = MapHelper.FormatDateTime(creditMemo.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(creditMemo.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.CustomerAccountNumber, creditMemo.Customer) && customerDic.ContainsKey(creditMemo.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[creditMemo.Customer.ListID].AccountNumber;
                }

                int counter = 0;
                creditMemo.SalesLines?.ForEach(salesLine =>
                {
                    CreditMemoEntity entity1 = (CreditMemoEntity)baseEntity.Clone();
                    entity1.Item = salesLine.Item?.FullName;
                    entity1.Description = salesLine.Description;
                    entity1.UnitOfMeasure = salesLine.UnitOfMeasure;
                    entity1.InventorySite = salesLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    entity1.SerialNumber = salesLine.SerialNo;
                    entity1.LotNumber = salesLine.LotNo;
                    entity1.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    entity1.Quantity = salesLine.Quantity;
                    entity1.Amount = salesLine.Amount;
                    entity1.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    entity1.Class = salesLine.FieldClass?.FullName;
                    entity1.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    entity1.Other1 = salesLine.Other1;
                    entity1.Other2 = salesLine.Other2;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (creditMemo.CustomFields != null)
                        lineCustomFieldList.AddRange(creditMemo.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // Each sales-line row gets its own card object, so the values filled in below
                    // never leak between rows that share the cloned header.
                    entity1.CreditCardEnity = new CreditCardEnity();
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                    {
                        var creditCardEnity = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                        entity1.CreditCardEnity.CreditCardNumber = creditCardEnity.CreditCardNumber;
                        entity1.CreditCardEnity.ExpirationMonth = creditCardEnity.ExpirationMonth;
                        entity1.CreditCardEnity.ExpirationYear = creditCardEnity.ExpirationYear;
                        entity1.CreditCardEnity.NameOnCard = creditCardEnity.NameOnCard;
                        entity1.CreditCardEnity.CreditCardAddress = creditCardEnity.CreditCardAddress;
                        entity1.CreditCardEnity.TransactionMode = creditCardEnity.TransactionMode;
                    }

                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                    {
                        var resultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                        entity1.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                        entity1.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                        entity1.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                        entity1.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                        entity1.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                    }
                    if (counter > 0)
                    {
                        entity1.TotalTax = null;
                        entity1.TaxPersentage = null;
                        entity1.TotalAmount = null;
                    }
                    FormateEntitiesForQBO(settings, entity1, creditMemo, lookupMap);
                    entities.Add(entity1);
                    counter++;
                });

                creditMemo.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    CreditMemoEntity entity1 = (CreditMemoEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.Amount = salesGroupLine.TotalAmount;
                    // Unlike the other sales types, credit memos also clear the repeated totals on
                    // group-line rows. Totals therefore appear only on the very first row,
                    // whichever kind of line it comes from.
                    if (counter > 0)
                    {
                        entity1.TotalTax = null;
                        entity1.TaxPersentage = null;
                        entity1.TotalAmount = null;
                    }
                    entities.Add(entity1);
                    counter++;
                });

                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetDeposits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Deposit);

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var deposit = entity as Deposit;
                DepositEntity baseEntity = new DepositEntity()
                {
                    Id = deposit.TxnID,
                    Number = deposit.TxnNumber,
                    DepositToAccount = GetAccountNameAndNumber(deposit.DepositToAccount, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(deposit.TxnDate, settings.DateFormat),
                    Memo = deposit.Memo,
                    DepositTotal = deposit.DepositTotal,
                    Currency = GetCurrencyCode(deposit.Currency?.FullName),
                    ExchangeRate = deposit.ExchangeRate,
                    DepositTotalInHomeCurrency = deposit.DepositTotalInHomeCurrency,
                    CashBackAccount = GetAccountNameAndNumber(deposit.CashBack?.Account, settings.ShowAccountNumber),
                    CashBackAmount = deposit.CashBack?.Amount,
                    CashBackMemo = deposit.CashBack?.Memo,
                    CreatedDate = MapHelper.FormatDateTime(deposit.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(deposit.TimeModified, settings.DateFormat),
                };

                deposit.DepositLines?.ForEach(depositLine =>
                {
                    DepositEntity entity1 = (DepositEntity)baseEntity.Clone();
                    entity1.DepositFromAccount = GetAccountNameAndNumber(depositLine.Account, settings.ShowAccountNumber);
                    entity1.ReceivedFrom = depositLine.Entity?.FullName;
                    entity1.LineMemo = depositLine.Memo;
                    entity1.TxnClass = depositLine.Class?.FullName;
                    entity1.CheckNumber = depositLine.CheckNumber;
                    entity1.PaymentMethod = depositLine.PaymentMethod?.FullName;
                    entity1.Amount = depositLine.Amount;
                    entities.Add(entity1);
                });

                if (deposit.DepositLines == null || deposit.DepositLines.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetEstimates(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Estimate);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);

            if (settings.CustomerAccountNumber)
            {
                var estimateList = list.Cast<Estimate>().ToList();
                var customerList = estimateList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var estimate = entity as Estimate;
                EstimateEntity baseEntity = new EstimateEntity()
                {
                    Id = estimate.TxnID,
                    Number = estimate.RefNumber,
                    Customer = estimate.Customer?.FullName,
                    TxnClass = estimate.Class?.FullName,
                    Template = estimate.Template?.FullName,
                    TxnDate = MapHelper.FormatDate(estimate.TxnDate, settings.DateFormat),
                    BillAddressLine1 = estimate.BillAddr?.AddrLine1,
                    BillAddressLine2 = estimate.BillAddr?.AddrLine2,
                    BillAddressLine3 = estimate.BillAddr?.AddrLine3,
                    BillAddressLine4 = estimate.BillAddr?.AddrLine4,
                    BillAddressLine5 = estimate.BillAddr?.AddrLine5,
                    BillAddressCity = estimate.BillAddr?.AddrCity,
                    BillAddressState = estimate.BillAddr?.AddrState,
                    BillAddressCountry = estimate.BillAddr?.AddrCountry,
                    BillAddressPostalCode = estimate.BillAddr?.AddrPostalCode,
                    ShipAddressLine1 = estimate.ShipAddr?.AddrLine1,
                    ShipAddressLine2 = estimate.ShipAddr?.AddrLine2,
                    ShipAddressLine3 = estimate.ShipAddr?.AddrLine3,
                    ShipAddressLine4 = estimate.ShipAddr?.AddrLine4,
                    ShipAddressLine5 = estimate.ShipAddr?.AddrLine5,
                    ShipAddressCity = estimate.ShipAddr?.AddrCity,
                    ShipAddressState = estimate.ShipAddr?.AddrState,
                    ShipAddressCountry = estimate.ShipAddr?.AddrCountry,
                    ShipAddressPostalCode = estimate.ShipAddr?.AddrPostalCode,
                    IsActive = estimate.IsActive,
                    PONumber = estimate.PONumber,
                    Terms = estimate.Terms?.FullName,
                    DueDate = MapHelper.FormatDate(estimate.DueDate, settings.DateFormat),
                    SalesRep = estimate.SalesRep?.FullName,
                    FOB = estimate.FOB,
                    Subtotal = estimate.Subtotal,
                    ItemSalesTax = estimate.ItemSalesTax?.FullName,
                    Currency = GetCurrencyCode(estimate.Currency?.FullName),
                    ExchangeRate = estimate.ExchangeRate,
                    AmountInHomeCurrency = estimate.AmountInHomeCurrency,
                    Memo = estimate.Memo,
                    CustomerMsg = estimate.CustomerMsg?.FullName,
                    IsToBeEmailed = estimate.IsToBeEmailed,
                    CustomerSalesTaxCode = estimate.CustomerSalesTaxCode?.FullName,
                    Other = estimate.Other,
                    ARAccount = GetAccountNameAndNumber(estimate.ARAccount, settings.ShowAccountNumber),
                    TotalTax = estimate.TotalTax,
                    TaxPersentage = estimate.TaxPersentage,
                    TotalAmount = estimate.TotalAmount,
                    IsTaxIncluded = FormateTaxIncluded(estimate.IsTaxIncluded),
                    CreatedDate = MapHelper.FormatDateTime(estimate.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(estimate.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.CustomerAccountNumber, estimate.Customer) && customerDic.ContainsKey(estimate.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[estimate.Customer.ListID].AccountNumber;
                }

                int counter = 0;
                estimate.SalesLines?.ForEach(saleLine =>
                {
                    EstimateEntity entity1 = (EstimateEntity)baseEntity.Clone();
                    entity1.Item = saleLine.Item?.FullName;
                    entity1.InventorySite = saleLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = saleLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = saleLine.UnitOfMeasure;
                    entity1.Description = saleLine.Description;
                    entity1.Rate = saleLine.Rate ?? (string.IsNullOrEmpty(saleLine.RatePercent) ? string.Empty : $"{saleLine.RatePercent}%");
                    entity1.Quantity = saleLine.Quantity;
                    entity1.Amount = saleLine.Amount;
                    entity1.SalesTaxCode = saleLine.FieldSalesTaxCode?.FullName;
                    entity1.Class = saleLine.FieldClass?.FullName;
                    entity1.Other1 = saleLine.Other1;
                    entity1.Other2 = saleLine.Other2;
                    entity1.MarkupPrice = saleLine.MarkupPrice;
                    entity1.MarkupPercent = saleLine.MarkupPercent;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (estimate.CustomFields != null)
                        lineCustomFieldList.AddRange(estimate.CustomFields);

                    if (saleLine.CustomFields != null)
                        lineCustomFieldList.AddRange(saleLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    if (counter > 0)
                    {
                        entity1.TotalTax = null;
                        entity1.TaxPersentage = null;
                        entity1.TotalAmount = null;
                    }
                    FormateEntitiesForQBO(settings, entity1, estimate, lookupMap);
                    entities.Add(entity1);
                    counter++;
                });

                estimate.SalesGroupLines?.ForEach(salesGroupLine =>
                {
                    EstimateEntity entity1 = (EstimateEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.Amount = salesGroupLine.TotalAmount;
                    entities.Add(entity1);
                    counter++;
                });

                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetInventoryAdjustments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.InventoryAdjustment);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var inventoryAdjustmentList = list.Cast<InventoryAdjustment>().ToList();
                var customerList = inventoryAdjustmentList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var invAdj = entity as InventoryAdjustment;
                InventoryAdjustmentEntity baseEntity = new InventoryAdjustmentEntity()
                {
                    Id = invAdj.TxnID,
                    Number = invAdj.RefNumber,
                    Account = GetAccountNameAndNumber(invAdj.Account, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(invAdj.TxnDate, settings.DateFormat),
                    InventorySite = invAdj.InventorySite?.FullName,
                    Customer = invAdj.Customer?.FullName,
                    Class = invAdj.Class?.FullName,
                    Memo = invAdj.Memo,
                    CreatedDate = MapHelper.FormatDateTime(invAdj.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(invAdj.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.CustomerAccountNumber, invAdj.Customer) && customerDic.ContainsKey(invAdj.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[invAdj.Customer.ListID].AccountNumber;
                }

                invAdj.InventoryAdjustmentLine?.ForEach(adjLine =>
                {
                    InventoryAdjustmentEntity entity1 = (InventoryAdjustmentEntity)baseEntity.Clone();
                    entity1.Item = adjLine.Item?.FullName;
                    entity1.SerialNumber = adjLine.SerialNumber;
                    // The exported flag is lower-cased and trimmed. The comparison below uses the
                    // raw value, and any value that does not equal the remove marker, null
                    // included, puts the serial number in AddSerialNumber.
                    entity1.SerialNumberAddedOrRemoved = adjLine.SerialNumberAddedOrRemoved?.ToLower().Trim();
                    if (adjLine.SerialNumberAddedOrRemoved == ConstantHelper.RemoveString)
                        entity1.RemoveSerialNumber = entity1.SerialNumber;
                    else
                        entity1.AddSerialNumber = entity1.SerialNumber;
                    entity1.LotNumber = adjLine.LotNumber;
                    entity1.InventorySiteLocation = adjLine.InventorySiteLocation?.FullName;
                    entity1.QuantityDifference = adjLine.QuantityDifference;
                    entity1.ValueDifference = adjLine.ValueDifference;
                    entity1.NewQuantity = adjLine.NewQuantity;
                    entity1.NewValue = adjLine.NewValue;
                    entities.Add(entity1);
                });

                // With a null line list, "?.Count == 0" is false. Such an adjustment therefore
                // emits no row at all, while one with an empty list emits the header row.
                if (invAdj.InventoryAdjustmentLine?.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetInventoryTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TransferInventory);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var trans = entity as InventoryTransfer;
                InventoryTransferEntity baseEntity = new InventoryTransferEntity()
                {
                    Id = trans.TxnID,
                    Number = trans.RefNumber,
                    TxnDate = MapHelper.FormatDate(trans.TxnDate, settings.DateFormat),
                    FromInventorySite = trans.FromInventorySite?.FullName,
                    ToInventorySite = trans.ToInventorySite?.FullName,
                    Memo = trans.Memo,
                    CreatedDate = MapHelper.FormatDateTime(trans.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(trans.TimeModified, settings.DateFormat),
                };

                // InventoryTransferLine is dereferenced without a null check, so every transfer
                // must carry a non-null line list. The empty-list check further down only ever
                // fires for an empty list.
                trans.InventoryTransferLine.ForEach(invTransferLine =>
                {
                    InventoryTransferEntity entity1 = (InventoryTransferEntity)baseEntity.Clone();
                    entity1.Item = invTransferLine.Item?.FullName;
                    entity1.FromInventorySiteLocation = invTransferLine.FromInventorySiteLocation?.FullName;
                    entity1.ToInventorySiteLocation = invTransferLine.ToInventorySiteLocation?.FullName;
                    entity1.QuantityTransferred = invTransferLine.QuantityTransferred;
                    entity1.SerialNumber = invTransferLine.SerialNumber;
                    entity1.LotNumber = invTransferLine.LotNumber;
                    entities.Add(entity1);
                });

                if (trans.InventoryTransferLine?.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetItemReceipts(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ItemReceipt);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var billList = list.Cast<ItemReceipt>().ToList();
                var vendorList = billList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                vendorDic = VendorMap(vendorList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var itemReceipt = entity as ItemReceipt;
                ItemReceiptEntity baseEntity = new ItemReceiptEntity()
                {
                    Id = itemReceipt.TxnID,
                    Number = itemReceipt.RefNumber,
                    Vendor = itemReceipt.Vendor?.FullName,
                    TxnDate = MapHelper.FormatDate(itemReceipt.TxnDate, settings.DateFormat),
                    APAccount = GetAccountNameAndNumber(itemReceipt.APAccount, settings.ShowAccountNumber),
                    LiabilityAccount = GetAccountNameAndNumber(itemReceipt.LiabilityAccount, settings.ShowAccountNumber),
                    TotalAmount = itemReceipt.TotalAmount,
                    Currency = GetCurrencyCode(itemReceipt.Currency?.FullName),
                    ExchangeRate = itemReceipt.ExchangeRate,
                    AmountInHomeCurrency = itemReceipt.AmountInHomeCurrency,
                    Memo = itemReceipt.Memo,
                    IsTaxIncluded = FormateTaxIncluded(itemReceipt.IsTaxIncluded),
                    VendorSalesTaxCode = itemReceipt.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(itemReceipt.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(itemReceipt.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.VendorAccountNumber, itemReceipt.Vendor) && vendorDic.ContainsKey(itemReceipt.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[itemReceipt.Vendor.ListID].AccountNumber;
                }
                FormateEntitiesForQBO(settings, baseEntity, itemReceipt);
                int accountsCount = itemReceipt.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = itemReceipt.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = itemReceipt.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    ItemReceiptEntity entity1 = (ItemReceiptEntity)baseEntity.Clone();
                    var accountLine = itemReceipt.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (itemReceipt.CustomFields != null)
                        lineCustomFieldList.AddRange(itemReceipt.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    ItemReceiptEntity entity1 = (ItemReceiptEntity)baseEntity.Clone();
                    var itemLine = itemReceipt.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (itemReceipt.CustomFields != null)
                        lineCustomFieldList.AddRange(itemReceipt.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = itemReceipt.ExpenseItemGroupLines[i];
                    ItemReceiptEntity entity1 = (ItemReceiptEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetJournalEntrys(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.JournalEntry);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var journal = entity as JournalEntry;
                JournalEntryEntity baseEntity = new JournalEntryEntity()
                {
                    Id = journal.TxnID,
                    Number = journal.RefNumber,
                    TxnDate = MapHelper.FormatDate(journal.TxnDate, settings.DateFormat),
                    IsAdjustment = journal.IsAdjustment,
                    IsHomeCurrencyAdjustment = journal.IsHomeCurrencyAdjustment,
                    IsAmountsEnteredInHomeCurrency = journal.IsAmountsEnteredInHomeCurrency,
                    Currency = GetCurrencyCode(journal.Currency?.FullName),
                    ExchangeRate = journal.ExchangeRate,
                    CreatedDate = MapHelper.FormatDateTime(journal.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(journal.TimeModified, settings.DateFormat),
                };
                int creditLinesCount = journal.CreditLines?.Count ?? 0;
                int debitLinesCount = journal.DebitLines?.Count ?? 0;
                int totalLinesCount = creditLinesCount + debitLinesCount;
                // Only a journal with no credit or debit lines at all gets a header-only row. A
                // journal whose lines all lack an account exports no row.
                if (totalLinesCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < creditLinesCount; i++)
                {
                    JournalEntryEntity entity1 = (JournalEntryEntity)baseEntity.Clone();
                    var creditLine = journal.CreditLines[i];
                    entity1.Account = GetAccountNameAndNumber(creditLine.Account, settings.ShowAccountNumber);
                    // Credit lines are signed by prefixing the negative operator to the raw amount
                    // string, while Credit keeps the unsigned value. Debit lines keep a positive
                    // Amount, so all of a journal's Amount values can be summed directly.
                    entity1.Amount = ConstantHelper.NegativeOperator + creditLine.Amount;
                    entity1.TaxItem = creditLine.ItemSalesTax?.FullName;
                    entity1.BillableStatus = creditLine.BillableStatus;
                    entity1.Credit = creditLine.Amount;
                    entity1.Class = creditLine.Class?.FullName;
                    entity1.Memo = creditLine.Memo;
                    entity1.Entity = creditLine.Entity?.FullName;
                    // Lines with no account name are dropped, so a journal can export fewer rows
                    // than it has lines.
                    if (!string.IsNullOrEmpty(entity1.Account))
                        entities.Add(entity1);
                }

                for (int i = 0; i < debitLinesCount; i++)
                {
                    JournalEntryEntity entity1 = (JournalEntryEntity)baseEntity.Clone();
                    var debitLine = journal.DebitLines[i];
                    entity1.Account = GetAccountNameAndNumber(debitLine.Account, settings.ShowAccountNumber);
                    entity1.Amount = debitLine.Amount;
                    entity1.BillableStatus = debitLine.BillableStatus;
                    entity1.Class = debitLine.Class?.FullName;
                    entity1.TaxItem = debitLine.ItemSalesTax?.FullName;
                    entity1.Memo = debitLine.Memo;
                    entity1.Debit = debitLine.Amount;
                    entity1.Entity = debitLine.Entity?.FullName;
                    if (!string.IsNullOrEmpty(entity1.Account))
                        entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetPurchaseOrders(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.PurchaseOrder);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var purchaseOrderList = list.Cast<PurchaseOrder>().ToList();
                var vendorList = purchaseOrderList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                vendorDic = VendorMap(vendorList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var purchaseOrder = entity as PurchaseOrder;
                PurchaseOrderEntity baseEntity = new PurchaseOrderEntity()
                {
                    Id = purchaseOrder.TxnID,
                    Number = purchaseOrder.RefNumber,
                    Vendor = purchaseOrder.Vendor?.FullName,
                    TxnClass = purchaseOrder.Class?.FullName,
                    InventorySite = purchaseOrder.InventorySite?.FullName,
                    ShipToEntity = purchaseOrder.ShipToEntity?.FullName,
                    Template = purchaseOrder.Template?.FullName,
                    TxnDate = MapHelper.FormatDate(purchaseOrder.TxnDate, settings.DateFormat),
                    VendorAddressLine1 = purchaseOrder.VendorAddress?.AddrLine1,
                    VendorAddressLine2 = purchaseOrder.VendorAddress?.AddrLine2,
                    VendorAddressLine3 = purchaseOrder.VendorAddress?.AddrLine3,
                    VendorAddressCity = purchaseOrder.VendorAddress?.AddrCity,
                    VendorAddressState = purchaseOrder.VendorAddress?.AddrState,
                    VendorAddressCountry = purchaseOrder.VendorAddress?.AddrCountry,
                    VendorAddressPostalCode = purchaseOrder.VendorAddress?.AddrPostalCode,
                    ShipAddressLine1 = purchaseOrder.ShipAddr?.AddrLine1,
                    ShipAddressLine2 = purchaseOrder.ShipAddr?.AddrLine2,
                    ShipAddressLine3 = purchaseOrder.ShipAddr?.AddrLine3,
                    ShipAddressCity = purchaseOrder.ShipAddr?.AddrCity,
                    ShipAddressState = purchaseOrder.ShipAddr?.AddrState,
                    ShipAddressCountry = purchaseOrder.ShipAddr?.AddrCountry,
                    ShipAddressPostalCode = purchaseOrder.ShipAddr?.AddrPostalCode,
                    Terms = purchaseOrder.Terms?.FullName,
                    DueDate = MapHelper.FormatDate(purchaseOrder.DueDate, settings.DateFormat),
                    ExpectedDate = MapHelper.FormatDate(purchaseOrder.ExpectedDate, settings.DateFormat),
                    ShipMethod = purchaseOrder.ShipMethod?.FullName,
                    FOB = purchaseOrder.FOB,
                    TotalAmount = purchaseOrder.TotalAmount,
                    Currency = GetCurrencyCode(purchaseOrder.Currency?.FullName),
                    ExchangeRate = purchaseOrder.ExchangeRate,
                    AmountInHomeCurrency = purchaseOrder.AmountInHomeCurrency,
                    IsManuallyClosed = purchaseOrder.IsManuallyClosed,
                    IsFullyReceived = purchaseOrder.IsFullyReceived,
                    Memo = purchaseOrder.Memo,
                    IsTaxIncluded = FormateTaxIncluded(purchaseOrder.IsTaxIncluded),
                    VendorSalesTaxCode = purchaseOrder.SalesTaxCode?.FullName,
                    VendorMsg = purchaseOrder.VendorMsg,
                    IsToBePrinted = purchaseOrder.IsToBePrinted,
                    IsToBeEmailed = purchaseOrder.IsToBeEmailed,
                    TransactionOther1 = purchaseOrder.Other1,
                    TransactionOther2 = purchaseOrder.Other2,
                    CreatedDate = MapHelper.FormatDateTime(purchaseOrder.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(purchaseOrder.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.VendorAccountNumber, purchaseOrder.Vendor) && vendorDic.ContainsKey(purchaseOrder.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[purchaseOrder.Vendor.ListID].AccountNumber;
                }
                FormateEntitiesForQBO(settings, baseEntity, purchaseOrder);

                // Only the first linked receipt's reference is kept. purchaseOrder.LinkedTxns must
                // be non-null.
                foreach (var lt in purchaseOrder.LinkedTxns)
                {
                    if (lt.TxnType == TxnTypeEnum.PurchaseOrderReceipt)
                    {
                        baseEntity.LinkedTxnBillNo = lt.RefNumber;
                        break;
                    }
                }
                int counter = 0;
                purchaseOrder.ExpenseItemLines?.ForEach(itemLine =>
                {
                    PurchaseOrderEntity entity1 = (PurchaseOrderEntity)baseEntity.Clone();
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.ProductRate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.ManufacturerPartNumber = itemLine.ManufacturePartNo;
                    // Line Other1 and Other2 are copied only when set, so that null does not
                    // overwrite whatever the cloned header carried in these fields.
                    if (itemLine.Other1 != null) entity1.Other1 = itemLine.Other1;
                    if (itemLine.Other2 != null) entity1.Other2 = itemLine.Other2;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    // ServiceDate is formatted as a date-time here, while the sales transactions
                    // format it as a date.
                    entity1.ServiceDate = MapHelper.FormatDateTime(itemLine.ServiceDate, settings.DateFormat);
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (purchaseOrder.CustomFields != null)
                        lineCustomFieldList.AddRange(purchaseOrder.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                    counter++;
                });

                purchaseOrder.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
                {
                    PurchaseOrderEntity entity1 = (PurchaseOrderEntity)baseEntity.Clone();
                    entity1.Item = itemGroupLine.Item?.FullName;
                    entity1.Quantity = itemGroupLine.Quantity;
                    entity1.UnitOfMeasure = itemGroupLine.UnitOfMeasure;
                    entity1.LineAmount = itemGroupLine.TotalAmount;

                    entities.Add(entity1);
                    counter++;
                });

                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetReceivePayments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();

            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ReceivePayment);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var receivePaymentList = list.Cast<ReceivePayment>().ToList();
                var customerList = receivePaymentList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var pay = entity as ReceivePayment;
                ReceivePaymentEntity baseEntity = new ReceivePaymentEntity()
                {
                    Id = pay.TxnID,
                    Number = pay.RefNumber,
                    Customer = pay.Customer?.FullName,
                    ARAccount = GetAccountNameAndNumber(pay.ARAccount, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(pay.TxnDate, settings.DateFormat),
                    TotalAmount = pay.TotalAmount,
                    Currency = GetCurrencyCode(pay.Currency?.FullName),
                    ExchangeRate = pay.ExchangeRate,
                    AmountInHomeCurrency = pay.AmountInHomeCurrency,
                    PaymentMethod = pay.PaymentMethod?.FullName,
                    DepositToAccount = GetAccountNameAndNumber(pay.DepositToAccount, settings.ShowAccountNumber),
                    Memo = pay.Memo,
                    CreatedDate = MapHelper.FormatDateTime(pay.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(pay.TimeModified, settings.DateFormat),
                };
                // For check payments the payment's reference number doubles as the check number.
                if (baseEntity.PaymentMethod == ConstantHelper.PaymentMethodCheck)
                {
                    baseEntity.CheckNumber = baseEntity.Number;
                }

                // Header-level reference numbers come from linked transactions. For each type
                // (invoice, journal, charge), the last one linked wins.
                foreach (var lt in pay.LinkedTxns)
                {
                    if (lt.TxnType == TxnTypeEnum.Invoice)
                    {
                        baseEntity.InvoiceNumber = lt.RefNumber;
                    }
                    else if (lt.TxnType == TxnTypeEnum.Journal)
                    {
                        baseEntity.JournalNumber = lt.RefNumber;
                    }
                    else if (lt.TxnType == TxnTypeEnum.Charge)
                    {
                        baseEntity.ChargeNumber = lt.RefNumber;
                    }
                }

                // A fresh card object is always attached, even when no card data exists, so
                // consumers never see null here.
                baseEntity.CreditCardEnity = new CreditCardEnity();
                if (pay.CreditCardTxnInfo != null && pay.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                {
                    var creditCardEnity = pay.CreditCardTxnInfo.CreditCardTxnInputInfo;
                    baseEntity.CreditCardEnity.CreditCardNumber = creditCardEnity.CreditCardNumber;
                    baseEntity.CreditCardEnity.ExpirationMonth = creditCardEnity.ExpirationMonth;
                    baseEntity.CreditCardEnity.ExpirationYear = creditCardEnity.ExpirationYear;
                    baseEntity.CreditCardEnity.NameOnCard = creditCardEnity.NameOnCard;
                    baseEntity.CreditCardEnity.CreditCardAddress = creditCardEnity.CreditCardAddress;
                    baseEntity.CreditCardEnity.TransactionMode = creditCardEnity.TransactionMode;
                }

                if (pay.CreditCardTxnInfo != null && pay.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                {
                    var resultInfo = pay.CreditCardTxnInfo.CreditCardTxnResultInfo;
                    baseEntity.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                    baseEntity.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                    baseEntity.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                    baseEntity.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                    baseEntity.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                }

                if (ValidLookUp(settings.CustomerAccountNumber, pay.Customer) && customerDic.ContainsKey(pay.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[pay.Customer.ListID].AccountNumber;
                }

                // Each applied transaction becomes its own row, and its reference number overrides
                // the header value for the matching type.
                pay.AppliedToTxns?.ForEach(line =>
                {
                    ReceivePaymentEntity entity1 = (ReceivePaymentEntity)baseEntity.Clone();
                    if (line.TxnType == TxnTypeEnum.Invoice)
                    {
                        entity1.InvoiceNumber = line.RefNumber;
                    }
                    else if (line.TxnType == TxnTypeEnum.Journal)
                    {
                        entity1.JournalNumber = line.RefNumber;
                    }
                    else if (line.TxnType == TxnTypeEnum.Charge)
                    {
                        entity1.ChargeNumber = line.RefNumber;
                    }
                    entity1.TxnType = line.TxnType;
                    entity1.TxnID = line.TxnID;
                    entity1.Amount = line.Amount;
                    entity1.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                    entity1.DiscountAmount = line.DiscountAmount;
                    entity1.DiscountClass = line.DiscountClass?.FullName;
                    entities.Add(entity1);
                });

                // A payment with nothing applied is exported only when ShowUnappliedPayments is
                // on. Otherwise it is silently left out.
                if (settings.ShowUnappliedPayments)
                {
                    if (pay.AppliedToTxns == null || pay.AppliedToTxns.Count == 0)
                        entities.Add(baseEntity);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetSalesOrders(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesOrder);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var salesOrderList = list.Cast<SalesOrder>().ToList();
                var customerList = salesOrderList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var salesOrder = entity as SalesOrder;
                SalesOrderEntity baseEntity = new SalesOrderEntity()
                {
                    Id = salesOrder.TxnID,
                    Number = salesOrder.RefNumber,
                    Customer = salesOrder.Customer?.FullName,
                    TxnClass = salesOrder.Class?.FullName,
                    Template = salesOrder.Template?.FullName,
                    TxnDate = MapHelper.FormatDate(salesOrder.TxnDate, settings.DateFormat),
                    DueDate = MapHelper.FormatDate(salesOrder.DueDate, settings.DateFormat),
                    BillAddressLine1 = salesOrder.BillAddr?.AddrLine1,
                    BillAddressLine2 = salesOrder.BillAddr?.AddrLine2,
                    BillAddressLine3 = salesOrder.BillAddr?.AddrLine3,
                    BillAddressCity = salesOrder.BillAddr?.AddrCity,
                    BillAddressState = salesOrder.BillAddr?.AddrState,
                    BillAddressCountry = salesOrder.BillAddr?.AddrCountry,
                    BillAddressPostalCode = salesOrder.BillAddr?.AddrPostalCode,
                    ShipAddressLine1 = salesOrder.ShipAddr?.AddrLine1,
                    ShipAddressLine2 = salesOrder.ShipAddr?.AddrLine2,
                    ShipAddressLine3 = salesOrder.ShipAddr?.AddrLine3,
                    ShipAddressCity = salesOrder.ShipAddr?.AddrCity,
                    ShipAddressState = salesOrder.ShipAddr?.AddrState,
                    ShipAddressCountry = salesOrder.ShipAddr?.AddrCountry,
                    ShipAddressPostalCode = salesOrder.ShipAddr?.AddrPostalCode,
                    Terms = salesOrder.Terms?.FullName,
                    SalesRep = salesOrder.SalesRep?.FullName,
                    FOB = salesOrder.FOB,
                    ShipDate = MapHelper.FormatDate(salesOrder.ShipDate, settings.DateFormat),
                    ShipMethod = salesOrder.ShipMethod?.FullName,
                    ItemSalesTax = salesOrder.ItemSalesTax?.FullName,
                    Currency = GetCurrencyCode(salesOrder.Currency?.FullName),
                    ExchangeRate = salesOrder.ExchangeRate,
                    AmountInHomeCurrency = salesOrder.AmountInHomeCurrency,
                    IsManuallyClosed = salesOrder.IsManuallyClosed,
                    IsFullyInvoiced = salesOrder.IsFullyInvoiced,
                    IsFullyReceived = salesOrder.IsFullyReceived,
                    Memo = salesOrder.Memo,
                    CustomerMsg = salesOrder.CustomerMsg?.FullName,
                    IsToBePrinted = salesOrder.IsToBePrinted,
                    IsToBeEmailed = salesOrder.IsToBeEmailed,
                    CustomerSalesTaxCode = salesOrder.CustomerSalesTaxCode?.FullName,
                    Other = salesOrder.Other,
                    TotalTax = salesOrder.TotalTax,
                    TaxPercentage = salesOrder.TaxPercentage,
                    TotalAmount = salesOrder.TotalAmount,
                    IsTaxIncluded = FormateTaxIncluded(salesOrder.IsTaxIncluded),
                    CreatedDate = MapHelper.FormatDateTime(salesOrder.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(salesOrder.TimeModified, settings.DateFormat),
                    PONumber = salesOrder.PONumber,
                };

                if (ValidLookUp(settings.CustomerAccountNumber, salesOrder.Customer) && customerDic.ContainsKey(salesOrder.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[salesOrder.Customer.ListID].AccountNumber;
                }

                int counter = 0;

                salesOrder.SalesLines?.ForEach(salesLine =>
                {
                    SalesOrderEntity entity1 = (SalesOrderEntity)baseEntity.Clone();
                    entity1.Item = salesLine.Item?.FullName;
                    entity1.InventorySite = salesLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = salesLine.UnitOfMeasure;
                    entity1.Description = salesLine.Description;
                    entity1.Rate = salesLine.Rate;
                    entity1.Quantity = salesLine.Quantity;
                    entity1.Amount = salesLine.Amount;
                    entity1.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    entity1.Class = salesLine.FieldClass?.FullName;
                    entity1.Other1 = salesLine.Other1;
                    entity1.Other2 = salesLine.Other2;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (salesOrder.CustomFields != null)
                        lineCustomFieldList.AddRange(salesOrder.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    if (counter > 0)
                    {
                        entity1.TotalTax = null;
                        entity1.TaxPercentage = null;
                        entity1.TotalAmount = null;
                    }
                    entities.Add(entity1);
                    counter++;
                });

                salesOrder.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    SalesOrderEntity entity1 = (SalesOrderEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.Amount = salesGroupLine.TotalAmount;
                    entities.Add(entity1);
                    counter++;
                });

                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetSalesReceipt(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesReceipt);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);
            if (settings.CustomerAccountNumber)
            {
                var salesReceiptList = list.Cast<SalesReceipt>().ToList();
                var customerList = salesReceiptList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var receipt = entity as SalesReceipt;
                SalesReceiptEntity baseEntity = new SalesReceiptEntity()
                {
                    Id = receipt.TxnID,
                    Number = receipt.RefNumber,
                    Customer = receipt.Customer?.FullName,
                    TxnClass = receipt.Class?.FullName,
                    Template = receipt.Template?.FullName,
                    TxnDate = MapHelper.FormatDate(receipt.TxnDate, settings.DateFormat),
                    BillAddressLine1 = receipt.BillAddr?.AddrLine1,
                    BillAddressLine2 = receipt.BillAddr?.AddrLine2,
                    BillAddressLine3 = receipt.BillAddr?.AddrLine3,
                    BillAddressCity = receipt.BillAddr?.AddrCity,
                    BillAddressState = receipt.BillAddr?.AddrState,
                    BillAddressCountry = receipt.BillAddr?.AddrCountry,
                    BillAddressPostalCode = receipt.BillAddr?.AddrPostalCode,
                    ShipAddressLine1 = receipt.ShipAddr?.AddrLine1,
                    ShipAddressLine2 = receipt.ShipAddr?.AddrLine2,
                    ShipAddressLine3 = receipt.ShipAddr?.AddrLine3,
                    ShipAddressCity = receipt.ShipAddr?.AddrCity,
                    ShipAddressState = receipt.ShipAddr?.AddrState,
                    ShipAddressCountry = receipt.ShipAddr?.AddrCountry,
                    ShipAddressPostalCode = receipt.ShipAddr?.AddrPostalCode,
                    IsPending = receipt.IsPending,
                    CheckNumber = receipt.CheckNumber,
                    PaymentMethod = receipt.PaymentMethod?.FullName,
                    DueDate = MapHelper.FormatDate(receipt.DueDate, settings.DateFormat),
                    SalesRep = receipt.SalesRep?.FullName,
                    ShipDate = MapHelper.FormatDate(receipt.ShipDate, settings.DateFormat),
                    ShipMethod = receipt.ShipMethod?.FullName,
                    FOB = receipt.FOB,
                    Subtotal = receipt.Subtotal,
                    ItemSalesTax = receipt.ItemSalesTax?.FullName,
                    Currency = GetCurrencyCode(receipt.Currency?.FullName),
                    ExchangeRate = receipt.ExchangeRate,
                    AmountInHomeCurrency = receipt.AmountInHomeCurrency,
                    Memo = receipt.Memo,
                    CustomerMsg = receipt.CustomerMsg?.FullName,
                    IsToBePrinted = receipt.IsToBePrinted,
                    IsToBeEmailed = receipt.IsToBeEmailed,
                    CustomerSalesTaxCode = receipt.CustomerSalesTaxCode?.FullName,
                    DepositToAccount = GetAccountNameAndNumber(receipt.DepositToAccount, settings.ShowAccountNumber),
                    Other = receipt.Other,
                    TotalTax = receipt.TotalTax,
                    TaxPercentage = receipt.TaxPercentage,
                    TotalAmount = receipt.TotalAmount,
                    IsTaxIncluded = FormateTaxIncluded(receipt.IsTaxIncluded),
                    CreatedDate = MapHelper.FormatDateTime(receipt.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(receipt.TimeModified, settings.DateFormat),
                };

                if (ValidLookUp(settings.CustomerAccountNumber, receipt.Customer) && customerDic.ContainsKey(receipt.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[receipt.Customer.ListID].AccountNumber;
                }

                int counter = 0;
                receipt.SalesLines?.ForEach(salesLine =>
                {
                    SalesReceiptEntity entity1 = (SalesReceiptEntity)baseEntity.Clone();
                    entity1.Item = salesLine.Item?.FullName;
                    entity1.InventorySite = salesLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = salesLine.UnitOfMeasure;
                    entity1.Description = salesLine.Description;
                    entity1.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    entity1.Quantity = salesLine.Quantity;
                    entity1.Amount = salesLine.Amount;
                    entity1.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    entity1.Class = salesLine.FieldClass?.FullName;
                    entity1.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    entity1.Other1 = salesLine.Other1;
                    entity1.Other2 = salesLine.Other2;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (receipt.CustomFields != null)
                        lineCustomFieldList.AddRange(receipt.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entity1.CreditCardEnity = new CreditCardEnity();
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                    {
                        var creditCardEnity = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                        entity1.CreditCardEnity.CreditCardNumber = creditCardEnity.CreditCardNumber;
                        entity1.CreditCardEnity.ExpirationMonth = creditCardEnity.ExpirationMonth;
                        entity1.CreditCardEnity.ExpirationYear = creditCardEnity.ExpirationYear;
                        entity1.CreditCardEnity.NameOnCard = creditCardEnity.NameOnCard;
                        entity1.CreditCardEnity.CreditCardAddress = creditCardEnity.CreditCardAddress;
                        entity1.CreditCardEnity.TransactionMode = creditCardEnity.TransactionMode;
                    }

                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                    {
                        var resultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                        entity1.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                        entity1.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                        entity1.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                        entity1.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                        entity1.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                    }
                    FormateEntitiesForQBO(settings, entity1, receipt, lookupMap);
                    entities.Add(entity1);
                    counter++;
                });

                receipt.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    SalesReceiptEntity entity1 = (SalesReceiptEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    entity1.Amount = salesGroupLine.TotalAmount;
                    entities.Add(entity1);
                    counter++;
                });
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetStatementCharges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Charge);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var stmtList = list.Cast<StatementCharge>().ToList();
                var customerList = stmtList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var charge = entity as StatementCharge;
                StatementChargeEntity baseEntity = new StatementChargeEntity()
                {
                    Id = charge.TxnID,
                    Number = charge.RefNumber,
                    Customer = charge.Customer?.FullName,
                    TxnDate = MapHelper.FormatDate(charge.TxnDate, settings.DateFormat),
                    Item = charge.Item?.FullName,
                    Quantity = charge.Quantity,
                    Rate = charge.Rate,
                    Amount = charge.Amount,
                    BalanceRemaining = charge.BalanceRemaining,
                    Description = charge.Description,
                    ARAccount = GetAccountNameAndNumber(charge.ARAccount, settings.ShowAccountNumber),
                    Class = charge.Class?.FullName,
                    BilledDate = MapHelper.FormatDate(charge.BilledDate, settings.DateFormat),
                    DueDate = MapHelper.FormatDate(charge.DueDate, settings.DateFormat),
                    InventorySite = charge.InventorySite?.FullName,
                    InventorySiteLocation = charge.InventorySiteLocation?.FullName,
                    UnitOfMeasure = charge.UnitOfMeasure,
                    CreatedDate = MapHelper.FormatDateTime(charge.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(charge.TimeModified, settings.DateFormat),
                };
                if (ValidLookUp(settings.CustomerAccountNumber, charge.Customer) && customerDic.ContainsKey(charge.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[charge.Customer.ListID].AccountNumber;
                }

                // Statement charges are single-line transactions, so each one always yields
                // exactly one row.
                entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetTimeTrackings(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TimeTracking);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var time = entity as TimeTracking;
                TimeTrackingEntity baseEntity = new TimeTrackingEntity()
                {
                    Id = time.TxnID,
                    Number = time.RefNumber,
                    TxnDate = MapHelper.FormatDate(time.TxnDate, settings.DateFormat),
                    Entity = time.Entity?.FullName,
                    Customer = time.Customer?.FullName,
                    ItemService = time.ItemService?.FullName,
                };

                // The duration is an ISO 8601 duration such as "PT2H5M", "PT2H" or "PT45M"; it is
                // read into hours and minutes, so "PT2H5M" gives 2 and 5 and is shown as "02h 05m".
                // A null Duration still throws.
                TimeSpan span = System.Xml.XmlConvert.ToTimeSpan(time.Duration);
                baseEntity.Duration = string.Format("{0:00}h {1:00}m", (int)span.TotalHours, span.Minutes);
                baseEntity.Hours = ((int)span.TotalHours).ToString();
                baseEntity.Minutes = span.Minutes.ToString();
                baseEntity.Class = time.Class?.FullName;
                baseEntity.PayrollItemWage = time.PayrollItemWage?.FullName;
                baseEntity.Notes = time.Notes;
                baseEntity.BillableStatus = time.BillableStatus;
                baseEntity.IsBilled = time.IsBilled;
                baseEntity.CreatedDate = MapHelper.FormatDateTime(time.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(time.TimeModified, settings.DateFormat);
                entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Transfer);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var trans = entity as Transfer;
                TransferEntity baseEntity = new TransferEntity()
                {
                    Id = trans.TxnID,
                    Number = trans.RefNumber,
                    TxnDate = MapHelper.FormatDate(trans.TxnDate, settings.DateFormat),
                    TransferFromAccount = GetAccountNameAndNumber(trans.TransferFromAccount, settings.ShowAccountNumber),
                    FromAccountBalance = trans.FromAccountBalance,
                    TransferToAccount = GetAccountNameAndNumber(trans.TransferToAccount, settings.ShowAccountNumber),
                    ToAccountBalance = trans.ToAccountBalance,
                    Class = trans.Class?.FullName,
                    Amount = trans.Amount,
                    Memo = trans.Memo,
                    CreatedDate = MapHelper.FormatDateTime(trans.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(trans.TimeModified, settings.DateFormat),
                };
                entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetVehicleMileges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VehicleMileage);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var vehicle = entity as VehicleMilege;
                VehicleMilegeEntity baseEntity = new VehicleMilegeEntity()
                {
                    Id = vehicle.TxnID,
                    Number = vehicle.RefNumber,
                    Vehicle = vehicle.Vehicle?.FullName,
                    Customer = vehicle.Customer?.FullName,
                    Item = vehicle.Item?.FullName,
                    Class = vehicle.Class?.FullName,
                    TripStartDate = MapHelper.FormatDate(vehicle.TripStartDate, settings.DateFormat),
                    TripEndDate = MapHelper.FormatDate(vehicle.TripEndDate, settings.DateFormat),
                    OdometerStart = vehicle.OdometerStart,
                    OdometerEnd = vehicle.OdometerEnd,
                    TotalMiles = vehicle.TotalMiles,
                    Notes = vehicle.Notes,
                    BillableStatus = vehicle.BillableStatus,
                    StandardMileageRate = vehicle.StandardMileageRate,
                    StandardMileageTotalAmount = vehicle.StandardMileageTotalAmount,
                    BillableRate = vehicle.BillableRate,
                    BillableAmount = vehicle.BillableAmount,
                    CreatedDate = MapHelper.FormatDateTime(vehicle.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(vehicle.TimeModified, settings.DateFormat),
                };
                entities.Add(baseEntity);
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetVendorCredits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VendorCredit);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var vendList = list.Cast<VendorCredit>().ToList();
                var vendorList = vendList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                vendorDic = VendorMap(vendorList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var credit = entity as VendorCredit;
                VendorCreditEntity baseEntity = new VendorCreditEntity()
                {
                    Id = credit.TxnID,
                    Number = credit.RefNumber,
                    Vendor = credit.Vendor?.FullName,
                    APAccount = GetAccountNameAndNumber(credit.APAccount, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(credit.TxnDate, settings.DateFormat),
                    CreditAmount = credit.CreditAmount,
                    ExchangeRate = credit.ExchangeRate,
                    AmountInHomeCurrency = credit.AmountInHomeCurrency,
                    Memo = credit.Memo,
                    IsTaxIncluded = FormateTaxIncluded(credit.IsTaxIncluded),
                    VendorSalesTaxCode = credit.SalesTaxCode?.FullName,
                    OpenAmount = credit.OpenAmount,
                    CreatedDate = MapHelper.FormatDateTime(credit.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(credit.TimeModified, settings.DateFormat),
                };

                // When the vendor lookup hits, the vendor record also supplies the tax id and the
                // currency, and that currency replaces the one on the credit itself.
                if (ValidLookUp(settings.VendorAccountNumber, credit.Vendor) && vendorDic.ContainsKey(credit.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[credit.Vendor.ListID].AccountNumber;
                    baseEntity.VendorTaxId = vendorDic[credit.Vendor.ListID].VendorTaxIdent;
                    baseEntity.Currency = GetCurrencyCode(vendorDic[credit.Vendor.ListID]?.Currency?.FullName);
                }
                FormateEntitiesForQBO(settings, baseEntity, credit);
                int accountsCount = credit.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = credit.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = credit.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                if (totalCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < accountsCount; i++)
                {
                    VendorCreditEntity entity1 = (VendorCreditEntity)baseEntity.Clone();
                    var accountLine = credit.ExpenseAccountLines[i];
                    entity1.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    entity1.ExpAmount = accountLine.Amount;
                    entity1.ExpMemo = accountLine.Memo;
                    entity1.ExpCustomer = accountLine.Customer?.FullName;
                    entity1.ExpBillableStatus = accountLine.BillableStatus;
                    entity1.ExpSalesRep = accountLine.SalesRep?.FullName;
                    entity1.ExpClass = accountLine.Class?.FullName;
                    entity1.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemLinesCount; i++)
                {
                    VendorCreditEntity entity1 = (VendorCreditEntity)baseEntity.Clone();
                    var itemLine = credit.ExpenseItemLines[i];
                    entity1.Item = itemLine.Item?.FullName;
                    entity1.InventorySite = itemLine.InventorySite?.FullName;
                    entity1.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    entity1.UnitOfMeasure = itemLine.UnitOfMeasure;
                    entity1.Description = itemLine.Description;
                    entity1.Rate = itemLine.Rate;
                    entity1.Quantity = itemLine.Quantity;
                    entity1.LineAmount = itemLine.Amount;
                    entity1.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    entity1.LineClass = itemLine.FieldClass?.FullName;
                    entity1.LineCustomer = itemLine.Customer?.FullName;
                    entity1.LineBillableStatus = itemLine.BillableStatus;
                    entity1.LineSalesRep = itemLine.SalesRep?.FullName;
                    entity1.SerialNumber = itemLine.SerialNo;
                    entity1.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    entity1.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(entity1);
                }

                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = credit.ExpenseItemGroupLines[i];
                    VendorCreditEntity entity1 = (VendorCreditEntity)baseEntity.Clone();
                    entity1.Item = salesGroupLine.Item?.FullName;
                    entity1.Description = salesGroupLine.Description;
                    entity1.Quantity = salesGroupLine.Quantity;
                    entity1.UnitOfMeasure = salesGroupLine.UnitOfMeasure;

                    entities.Add(entity1);
                }
            }

            return entities;
        }

        public static List<PRIVERIOEntity> GetBuildAssemblies(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BuildAssembly);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var transfer = entity as BuildAssembly;
                BuildAssemblyEntity baseEntity = new BuildAssemblyEntity()
                {
                    Id = transfer.TxnID,
                    Number = transfer.RefNumber,
                    TxnDate = MapHelper.FormatDate(transfer.TxnDate, settings.DateFormat),
                    ItemInventoryAssembly = transfer.ItemInventoryAssembly?.FullName,
                    InventorySite = transfer.InventorySite?.FullName,
                    InventorySiteLocation = transfer.InventorySiteLocation?.FullName,
                    SerialNumber = transfer.SerialNumber,
                    LotNumber = transfer.LotNumber,
                    ExpirationDateForSerialLotNumber = transfer.ExpirationDateForSerialLotNumber,
                    Memo = transfer.Memo,
                    IsPending = transfer.IsPending,
                    QuantityToBuild = transfer.QuantityToBuild,
                    QuantityCanBuild = transfer.QuantityCanBuild,
                    QuantityOnHand = transfer.QuantityOnHand,
                    QuantityOnSalesOrder = transfer.QuantityOnSalesOrder,
                    CreatedDate = MapHelper.FormatDateTime(transfer.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(transfer.TimeModified, settings.DateFormat),
                };

                transfer.ComponentItemLines?.ForEach(componentItemLine =>
                {
                    BuildAssemblyEntity entity1 = (BuildAssemblyEntity)baseEntity.Clone();
                    entity1.LineItem = componentItemLine.Item?.FullName;
                    entity1.LineItemInventorySite = componentItemLine.InventorySite?.FullName;
                    entity1.LineItemInventorySiteLocation = componentItemLine.InventorySiteLocation?.FullName;
                    entity1.LineItemSerialNumber = componentItemLine.SerialNumber;
                    entity1.LineItemLotNumber = componentItemLine.LotNumber;
                    entity1.LineItemExpirationDateForSerialLotNumber = componentItemLine.ExpirationDateForSerialLotNumber;
                    entity1.LineItemDesc = componentItemLine.Desc;
                    entity1.LineItemQuantityOnHand = componentItemLine.QuantityOnHand;
                    entity1.LineItemQuantityNeeded = componentItemLine.QuantityNeeded;
                    entities.Add(entity1);
                });

                if (transfer.ComponentItemLines == null || transfer.ComponentItemLines.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// True only when the lookup setting is on and the reference has a ListID, so callers can
        /// then safely index the map by ListID.
        /// </summary>
        public static bool ValidLookUp(bool settings, FieldRefEntity entity)
        {
            return settings && entity != null && entity.ListID != null;
        }

        /// <summary>
        /// Refreshes the shared ListID-to-account-number cache, but only when account numbers are
        /// shown. With the setting off, the previous cache stays in place, and
        /// GetAccountNameAndNumber does not read it in that case. ToDictionary throws if the
        /// fetched list repeats a ListID.
        /// </summary>
        public static void PopulateAllAccounts(ExportSettings settings)
        {
            if (settings.ShowAccountNumber)
            {
                var accountsList = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string>() { "yes" });
                m_accountsDict = accountsList.ToDictionary(x => (x as Dalteren.PRIVERIO.Account).ListID, x => (x as Dalteren.PRIVERIO.Account).AccountNumber);
            }
        }

        /// <summary>
        /// Returns null for a null reference. With numbers enabled and a cached number found, it
        /// returns "&lt;number&gt; &lt;full name&gt;", for example "1200 Accounts Receivable".
        /// Otherwise it returns the bare full name.
        /// </summary>
        public static string GetAccountNameAndNumber(FieldRefEntity accountRefEntity, bool showAccountNumer)
        {
            string accountFullName = null;
            if (accountRefEntity != null)
            {
                accountFullName = accountRefEntity.FullName;
                if (showAccountNumer && !string.IsNullOrEmpty(accountRefEntity.ListID))
                {
                    string accountNumber;
                    m_accountsDict.TryGetValue(accountRefEntity.ListID, out accountNumber);
                    if (!string.IsNullOrEmpty(accountNumber))
                    {
                        accountFullName = $"{accountNumber} {accountFullName}";
                    }
                }
            }
            return accountFullName;
        }

        /// <summary>
        /// The lookup is by full name but the result is keyed by ListID, because callers match on
        /// the reference's ListID. If a ListID repeats, the last record wins.
        /// </summary>
        public static Dictionary<string, Customer> CustomerMap(List<string> names)
        {
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            var customerList = QBService.QBGeneralService.FetchEntityListByName(EntityType.Customer, names, new List<string>() { "yes" });
            foreach (Customer c in customerList)
            {
                customerDic[c.ListID] = c;
            }
            return customerDic;
        }

        public static Dictionary<string, Vendor> VendorMap(List<string> names)
        {
            Dictionary<string, Vendor> venderDic = new Dictionary<string, Vendor>();
            var venderList = QBService.QBGeneralService.FetchEntityListByName(EntityType.Vendor, names, new List<string>() { "yes" });
            foreach (Vendor v in venderList)
            {
                venderDic[v.ListID] = v;
            }
            return venderDic;
        }

        /// <summary>
        /// Returns customers and vendors together, keyed by ListID. FetchPayeeLookup tells them
        /// apart by runtime type name.
        /// </summary>
        public static Dictionary<string, ListEntity> NameEntityMap(List<string> names)
        {
            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            var entityList = QBService.QBGeneralService.FetchEntityListByName(EntityType.Entity, names, new List<string>() { "yes" });
            foreach (ListEntity e in entityList)
            {
                entityDic[e.ListID] = e;
            }

            return entityDic;
        }

        /// <summary>
        /// Runtime type names decide the branch. Any other entity type, or a type whose setting is
        /// off, yields null.
        /// </summary>
        public static string FetchPayeeLookup(ExportSettings settings, FieldRefEntity entity, Dictionary<string, ListEntity> entityMap)
        {
            string payeeAccountNumber = null;
            if (entity != null && !string.IsNullOrEmpty(entity.ListID))
            {
                if (entityMap.ContainsKey(entity.ListID))
                {
                    var entityType = entityMap[entity.ListID].GetType().Name;
                    if (entityType == "Customer" && settings.CustomerAccountNumber)
                    {
                        Customer customer = (Customer)entityMap[entity.ListID];
                        payeeAccountNumber = customer.AccountNumber;
                    }
                    else if (entityType == "Vendor" && settings.VendorAccountNumber)
                    {
                        Vendor vendor = (Vendor)entityMap[entity.ListID];
                        payeeAccountNumber = vendor.AccountNumber;
                    }
                }
            }

            return payeeAccountNumber;
        }

        /// <summary>
        /// Builds a map only for "qbo" exports in a US company, holding sales-tax codes by name
        /// under the tax-code key. Every other case returns null. Add throws if two tax codes share
        /// a name.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> GetLookupMap(ExportSettings settings)
        {
            Dictionary<string, Dictionary<string, object>> lookupMap = null;
            if (settings.Type != null && settings.Type == "qbo" && QBService.QBSessionManager.Country == ConstantHelper.USCountryName)
            {
                lookupMap = new Dictionary<string, Dictionary<string, object>>();
                var taxList = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, new List<string>() { "yes" });
                Dictionary<string, object> taxMap = new Dictionary<string, object>();
                taxList.ForEach(entity => taxMap.Add((entity as SalesTaxCode).Name, entity as SalesTaxCode));
                lookupMap.Add(ConstantHelper.TaxCode, taxMap);
            }
            return lookupMap;
        }

        #region Tools
        private static string GetCurrencyCode(string currency)
        {
            return Dalteren.Common.CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
        }

        /// <summary>
        /// Only the exact string "false" is blanked. Every other value, null included, passes
        /// through unchanged.
        /// </summary>
        private static string FormateTaxIncluded(string isTaxIncluded)
        {
            return isTaxIncluded == "false" ? string.Empty : isTaxIncluded;
        }

        /// <summary>
        /// This is a no-op unless the export type is "qbo". The lookup map may be null, and then it
        /// is passed on as null.
        /// </summary>
        private static void FormateEntitiesForQBO(ExportSettings settings, Dalteren.Mapping.PRIVERIOEntity priverioEntity, QBEntity qbEntity, Dictionary<string, Dictionary<string, object>> lookupMap = null)
        {
            if (settings.Type != null && settings.Type == "qbo")
            {
                QBOMapper.FormateEntitiesForQBO(priverioEntity, qbEntity, lookupMap);
            }
        }
        #endregion

        #region Util
        /// <summary>
        /// Normalises an amount string to plain digits, dot and minus. It returns null when the
        /// input is null or empty, or when the cleaned text does not parse. For example
        /// "(1,250.00)" becomes "-1250.00" and "USD 30" becomes "30".
        /// </summary>
        public static string NumberTrim(string amount)
        {
            string value = null;
            if (!string.IsNullOrEmpty(amount))
            {
                // Brackets have to be turned into a leading minus before the regex runs, because
                // the regex removes the brackets themselves and the sign would be lost.
                amount = CheckAndRemoveBrackets(amount);
                amount = Regex.Replace(amount, @"[^0-9\.\-]", "");

                try
                {
                    // The parse only checks the cleaned text. The method returns the cleaned
                    // string, not the float. Only FormatException is caught here: an
                    // OverflowException from a very long digit run reaches the caller.
                    var a = float.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);
                    value = amount.ToString();
                }
                catch (FormatException e)
                {
                }
            }

            return value;
        }

        /// <summary>
        /// Treats accounting-style "(x)" as negative. For example "(12.50)" becomes "-12.50". The
        /// rule applies only when the string both starts and ends with a bracket, and then every
        /// bracket in it is removed.
        /// </summary>
        private static string CheckAndRemoveBrackets(string str)
        {
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                str = str.Replace("(", "").Replace(")", "");
                str = "-" + str;
            }

            return str;
        }
        #endregion
    }
}
