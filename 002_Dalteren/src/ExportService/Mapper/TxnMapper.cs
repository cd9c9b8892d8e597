/*
 * Turns lists of host transaction records (QBEntity) into flat PRIVERIO export rows, with one
 * public Get* method per transaction type. Most methods build one header entity per transaction
 * and then clone it once for each line, so header fields repeat on every line row; a transaction
 * with no lines becomes a single header row. Before building headers, several methods fetch
 * customer, vendor or payee records by distinct name so a name can be swapped for an account
 * number. Each method calls PopulateAllAccounts first, because GetAccountNameAndNumber reads the
 * static account-number dictionary it fills. For "qbo" exports, entities are also passed to
 * QBOMapper through FormateEntitiesForQBO, and for US sessions GetLookupMap supplies a tax-code
 * lookup.
 */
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
    /// Has only static members, so every call to every Get* method shares m_accountsDict. Each
    /// PopulateAllAccounts call made with ShowAccountNumber on replaces that dictionary as a whole,
    /// and the new one serves all later calls.
    /// </summary>
    public class TxnMapper
    {
        /// <summary>
        /// Used only by GetInvoices, to log the raw amounts of an invoice whose status could not be
        /// worked out.
        /// </summary>
        static Dalteren.Common.SystemLogger LOG = Dalteren.Common.SystemLogger.getLogger(typeof(TxnMapper));
        /// <summary>
        /// Maps an account ListID to its AccountNumber. It starts empty, so until
        /// PopulateAllAccounts has filled it, GetAccountNameAndNumber finds no numbers and returns
        /// bare names. When ShowAccountNumber is off it keeps whatever an earlier call stored, but
        /// GetAccountNameAndNumber does not read it in that case.
        /// </summary>
        static Dictionary<string, string> m_accountsDict = new Dictionary<string, string>();
        /// <summary>
        /// Matches every character that is not a minus sign, digit, percent sign or dot.
        /// ParseDouble deletes all matches, so "$1,250.00" becomes "1250.00" before parsing.
        /// </summary>
        static Regex doubleRegex = new Regex(@"[^-0-9%.]");

        /// <summary>
        /// Returns -1000 for null, empty or unparsable input, and the parsed number otherwise.
        /// Parsing uses NumberStyles.Float with the invariant culture, so the dot is always the
        /// decimal separator whatever the machine's culture. A percent sign survives the cleanup
        /// but the parser does not accept it, so "12%" also gives -1000. GetInvoices compares the
        /// result with 0 and with the subtotal plus tax, so -1000 takes part in those comparisons
        /// like any other number.
        /// </summary>
        public static double ParseDouble(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return -1000;
            }
            // Brackets are deleted too, without making the value negative. GetInvoices first
            // passes amounts through NumberTrim, which turns "(20)" into "-20" before this step,
            // so the sign survives.
            value = doubleRegex.Replace(value, string.Empty);

            double result = 0;
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : -1000;
        }

        /// <summary>
        /// Builds one row per sales line and per sales group line of each invoice, or one
        /// header-only row for an invoice with neither. Header data, the derived Status and
        /// TotalAmount are computed once per invoice on baseEntity, and every line row starts as a
        /// clone of it. When CustomerAccountNumber is on, every element of list must be an Invoice,
        /// because Cast throws InvalidCastException for any other type as soon as ToList enumerates
        /// it.
        /// </summary>
        public static List<PRIVERIOEntity> GetInvoices(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            // Null unless the export type is "qbo" and the session country equals the US constant.
            // It is passed only to the QBO formatting of sales lines further down.
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);

            if (settings.CustomerAccountNumber)
            {
                var invoiceList = list.Cast<Invoice>().ToList();
                // Names come from Customer?.FullName, so an invoice without a customer contributes
                // a null entry. Distinct keeps one entry per name however many invoices share a
                // customer, so each customer is requested once.
                var customerList = invoiceList.Select(s => s.Customer?.FullName).Distinct().ToList();
                // The returned dictionary is keyed by ListID, not by name, and the loop below
                // reads it through invoice.Customer.ListID.
                customerDic = CustomerMap(customerList);
            }

            // Must run before the first GetAccountNameAndNumber call in the loop, which reads the
            // account numbers this fills in.
            PopulateAllAccounts(settings);
            // Company-level custom field definitions for invoices, fetched once per call and
            // reused in the CFMapper call for every sales line.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Invoice);

            // Invoices are handled in list order and their rows are appended as they are built, so
            // all rows of one invoice stay next to each other in the result.
            foreach (var entity in list)
            {
                var invoice = entity as Invoice;
                // Every reference is read with a null-conditional, so a missing BillAddr, Terms,
                // Class and so on leaves the matching field null instead of throwing. ArName goes
                // through GetAccountNameAndNumber, so with ShowAccountNumber on it reads like
                // "1200 Accounts Receivable" when the account has a number.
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

                // Only the first linked transaction of type Payment is used, because the loop
                // stops there. LinkedTxns is enumerated without a null check, so the invoice must
                // carry a list, even an empty one.
                foreach (var l in invoice.LinkedTxns)
                {
                    if (l.TxnType == TxnTypeEnum.Payment)
                    {
                        baseEntity.LinkedTxnPaymentNo = l.RefNumber;
                        break;
                    }
                }

                // Only Status and TotalAmount depend on this block. Converting a double outside
                // the decimal range, such as an infinity, throws OverflowException. The catch then
                // leaves both fields unset, and the invoice is still exported with its other data.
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
                    // The header total is recomputed from the parsed values rather than copied.
                    // Example: 100 + 8 gives "108". double.ToString uses the current culture, so
                    // the decimal separator in the output can differ from the invariant one used
                    // when parsing.
                    baseEntity.TotalAmount = (subTotal + totalTax).ToString();
                }
                catch (Exception e)
                {
                    // Writes the three raw strings in the order subtotal, balance, tax, joined by
                    // "-", and then writes the exception itself.
                    LOG.Error(invoice.SubTotal + "-" + invoice.BalanceRemaining + "-" + invoice.TotalTax);
                    LOG.Error(e);
                }

                // TotalTax and TaxPersentage are copied as raw text from the invoice, unlike
                // TotalAmount, which was rebuilt from parsed numbers above.
                baseEntity.TotalTax = invoice.TotalTax;
                baseEntity.TaxPersentage = invoice.TaxPersentage;
                // Creation and modification times go through FormatDateTime, while the document
                // dates in the header use FormatDate. Both take the same DateFormat setting.
                baseEntity.CreatedDate = MapHelper.FormatDateTime(invoice.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(invoice.TimeModified, settings.DateFormat);

                // ValidLookUp makes sure the flag is on and that Customer and its ListID exist
                // before ListID is used as a key. On a hit, the customer's AccountNumber replaces
                // the full name, even when that number is null; without a hit the full name stays.
                if (ValidLookUp(settings.CustomerAccountNumber, invoice.Customer) && customerDic.ContainsKey(invoice.Customer.ListID))
                    baseEntity.Customer = customerDic[invoice.Customer.ListID].AccountNumber;


                // Counts sales lines and group lines together. The count decides which row keeps
                // the header totals and whether a header-only row is needed at the end.
                int counter = 0;
                invoice.SalesLines?.ForEach(salesLine =>
                {
                    // Each line row starts as a clone of the fully prepared header, so Status,
                    // TotalAmount, the customer swap and the linked payment number appear on every
                    // row of the invoice.
                    InvoiceEntity lineEntity = (InvoiceEntity)baseEntity.Clone();
                    lineEntity.Item = salesLine.Item?.FullName;
                    lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                    lineEntity.Description = salesLine.Description;
                    // Uses Rate when it is present. Otherwise RatePercent is shown with a percent
                    // sign, or the field is left empty when that is missing too. Example: Rate
                    // null and RatePercent "7.5" give "7.5%".
                    lineEntity.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    lineEntity.Quantity = salesLine.Quantity;
                    lineEntity.Amount = salesLine.Amount;
                    lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    lineEntity.Class = salesLine.FieldClass?.FullName;
                    lineEntity.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    lineEntity.Other1 = salesLine.Other1;
                    lineEntity.Other2 = salesLine.Other2;
                    lineEntity.LotNumber = salesLine.LotNo;
                    lineEntity.SerialNumber = salesLine.SerialNo;

                    // The invoice's own custom fields come first and the line's follow.
                    // CFMapper.GetCustomFields matches the combined list against the company
                    // definitions fetched before the loop.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (invoice.CustomFields != null)
                        lineCustomFieldList.AddRange(invoice.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // Only the first sales line keeps TotalTax, TaxPersentage and TotalAmount;
                    // every later sales line has them set to null. Example: an invoice totalling
                    // 108 with three lines shows 108 on the first row and nothing on the next two.
                    if (counter > 0)
                    {
                        lineEntity.TotalTax = null;
                        lineEntity.TaxPersentage = null;
                        lineEntity.TotalAmount = null;
                    }

                    // QBO formatting runs once per line, after all line fields are set, and
                    // receives the tax-code lookup map. It does nothing unless the export type is
                    // "qbo".
                    FormateEntitiesForQBO(settings, lineEntity, invoice, lookupMap);
                    entities.Add(lineEntity);
                    counter++;
                });

                // Group lines set only item, quantity, unit and total amount. They skip
                // custom-field mapping and QBO formatting but still raise counter.
                invoice.SalesGroupLines?.ForEach(salesGroupLine =>
                {
                    InvoiceEntity lineEntity = (InvoiceEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.Amount = salesGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                    counter++;
                });

                // An invoice with no lines of either kind is exported as its header row alone.
                // This is the only case where baseEntity itself is added.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per expense account line, expense item line and item group line of each
        /// bill, in that order, or a header-only row when a bill has none. The header carries the
        /// vendor account-number swap, a HasLinkedTxns flag and, for unpaid bills, a CurrentBalance
        /// derived from AmountDue and the linked payments and credits.
        /// </summary>
        public static List<PRIVERIOEntity> GetBills(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();

            if (settings.VendorAccountNumber)
            {
                var billList = list.Cast<Bill>().ToList();
                // Distinct vendor names, with a null entry for any bill without a vendor.
                // VendorMap fetches each vendor once and returns them keyed by ListID.
                var vendorList = billList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                vendorDic = VendorMap(vendorList);
            }

            // Fills the account numbers before APAccount and the expense accounts are formatted in
            // the loop.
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

                // Swaps the vendor's full name for its AccountNumber only when the lookup is on,
                // the bill has a vendor ListID and that ListID was returned by VendorMap.
                if (ValidLookUp(settings.VendorAccountNumber, bill.Vendor) && vendorDic.ContainsKey(bill.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[bill.Vendor.ListID].AccountNumber;
                }
                // QBO formatting runs once on the header, without a lookup map, and the line rows
                // below are cloned from the header only after it.
                FormateEntitiesForQBO(settings, baseEntity, bill);
                // Set for any linked transaction of any type, not only the types summed below.
                // LinkedTxns must be non-null here and in the loop that follows.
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

                try
                {
                    // The balance is computed only when IsPaid is not exactly the text "true"; for
                    // a paid bill CurrentBalance stays unset. Example: AmountDue "500.00" with a
                    // linked payment check of -200 and a vendor credit of -50 gives 500 - 250, so
                    // CurrentBalance is "250". Any exception leaves the field unset and the bill
                    // is still exported.
                    if (baseEntity.IsPaid != "true")
                    {
                        double amountDue = MapHelper.ConvertToNumber(bill.AmountDue);
                        baseEntity.CurrentBalance = (amountDue - linkedTxnAmount).ToString();
                    }
                }
                catch
                {

                }

                // Each count falls back to 0 through ?? 0, so a null line list behaves like an
                // empty one in the total and in the loops.
                int accountsCount = bill.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = bill.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = bill.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // The header row is added alone only when all three line lists are empty or null.
                // Otherwise only line rows are exported for the bill.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Expense account lines fill the Account column and the Exp* fields. The account
                // is formatted with its number when ShowAccountNumber is on.
                for (int i = 0; i < accountsCount; i++)
                {
                    BillEntity lineEntity = (BillEntity)baseEntity.Clone();
                    var accountLine = bill.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;

                    // Bill-level custom fields are listed before the line's own. The combined list
                    // is matched against the company's bill definitions.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (bill.CustomFields != null)
                        lineCustomFieldList.AddRange(bill.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(lineEntity);
                }

                // Item lines fill the Line* fields plus the item, site, serial, lot and unit
                // details. Their custom fields are merged the same way as for account lines.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    BillEntity lineEntity = (BillEntity)baseEntity.Clone();
                    var itemLine = bill.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (bill.CustomFields != null)
                        lineCustomFieldList.AddRange(bill.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    entities.Add(lineEntity);
                }

                // Group lines carry only item, description, quantity, unit and total amount, and
                // no custom fields.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = bill.ExpenseItemGroupLines[i];
                    BillEntity lineEntity = (BillEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per transaction a bill payment is applied to, and splits that row into
        /// one row per vendor credit linked to the applied transaction. A payment applied to
        /// nothing gives a header-only row. Payee account numbers come from FetchPayeeLookup, which
        /// checks per payee whether it is a customer or a vendor.
        /// </summary>
        public static List<PRIVERIOEntity> GetBillPayments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BillPayment);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            // One name lookup covers customers and vendors together, so it runs when either flag
            // is on. FetchPayeeLookup then applies each flag separately.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var billPaymentList = list.Cast<BillPayment>().ToList();
                // Distinct payee names, with a null entry for a payment without a payee.
                // NameEntityMap returns the records keyed by ListID.
                var nameList = billPaymentList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var billPayment = entity as BillPayment;
                // PaymentMethod is the check constant when a bank account is set, else the
                // credit-card constant when a credit-card account is set, else empty. When both
                // accounts are present, the bank account decides.
                BillPaymentEntity baseEntity = new BillPaymentEntity()
                {
                    Id = billPayment.TxnID,
                    Number = billPayment.RefNumber,
                    Payee = billPayment.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, billPayment.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(billPayment.TxnDate, settings.DateFormat),
                    APAccount = GetAccountNameAndNumber(billPayment.APAccount, settings.ShowAccountNumber),
                    PaymentMethod = billPayment.BankAccount != null ? ConstantHelper.PaymentMethodCheck : (billPayment.CreditCardAccount != null ? ConstantHelper.PaymentMethodCreditCard : ""),
                    CreditCardAccount = GetAccountNameAndNumber(billPayment.CreditCardAccount, settings.ShowAccountNumber),
                    BankAccount = GetAccountNameAndNumber(billPayment.BankAccount, settings.ShowAccountNumber),
                    Currency = GetCurrencyCode(billPayment.Currency?.FullName),
                    ExchangeRate = billPayment.ExchangeRate,
                    AmountInHomeCurrency = billPayment.AmountInHomeCurrency,
                    Memo = billPayment.Memo,
                    TotalAmount = billPayment.TotalAmount,
                    IsToBePrinted = billPayment.IsToBePrinted,
                    AddressLine1 = billPayment.Address?.AddrLine1,
                    AddressLine2 = billPayment.Address?.AddrLine2,
                    AddressLine3 = billPayment.Address?.AddrLine3,
                    AddressCity = billPayment.Address?.AddrCity,
                    AddressState = billPayment.Address?.AddrState,
                    AddressCountry = billPayment.Address?.AddrCountry,
                    AddressPostalCode = billPayment.Address?.AddrPostalCode,
                    CreatedDate = MapHelper.FormatDateTime(billPayment.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(billPayment.TimeModified, settings.DateFormat),
                };
                // Formats the header once for QBO before any applied-transaction rows are cloned
                // from it.
                FormateEntitiesForQBO(settings, baseEntity, billPayment);
                // Each applied transaction gets a row cloned from the header that records the
                // reference number and TxnID of the transaction it pays.
                billPayment.AppliedToTxns?.ForEach(line =>
                {
                    BillPaymentEntity lineEntity = (BillPaymentEntity)baseEntity.Clone();
                    lineEntity.BillNumber = line.RefNumber;
                    lineEntity.BillTxnID = line.TxnID;
                    List<BillPaymentEntity> vendorCreditLines = new List<BillPaymentEntity>();
                    // Only linked transactions of type VendorCredit are used, and each becomes its
                    // own row cloned from the applied-transaction row. The credit amount is parsed
                    // by ConvertToNumber and rewritten with NumberHelper.AmountValueFormat, so its
                    // text can differ from the host's.
                    line.LinkedTxns?.Where(x => x.TxnType == TxnTypeEnum.VendorCredit).ToList().ForEach(vendorCreditLine =>
                    {
                        BillPaymentEntity vendorCreditEntity = (BillPaymentEntity)lineEntity.Clone();
                        vendorCreditEntity.VendorCreditNo = vendorCreditLine.RefNumber;
                        vendorCreditEntity.VendorCreditAmount = MapHelper.ConvertToNumber(vendorCreditLine.Amount).ToString(Dalteren.PRIVERIO.Utility.NumberHelper.AmountValueFormat);
                        vendorCreditLines.Add(vendorCreditEntity);
                    });
                    // Amount, remaining balance and discount data belong to the applied
                    // transaction as a whole, so only the first vendor-credit row gets them.
                    // Example: a bill paid with the help of two vendor credits yields two rows;
                    // the first has the payment amount and discount, the second only its own
                    // credit number and amount.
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
                        // With no vendor credits, the applied-transaction row itself carries the
                        // amount, remaining balance and discount data.
                        lineEntity.Amount = line.Amount;
                        lineEntity.BalanceRemainingAmount = line.BalanceRemainingAmount;
                        lineEntity.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                        lineEntity.DiscountAmount = line.DiscountAmount;
                        lineEntity.DiscountClass = line.DiscountClass?.FullName;
                        entities.Add(lineEntity);
                    }
                });

                // A payment whose applied list is null or empty is exported as its header row, so
                // every bill payment produces at least one row.
                if (billPayment.AppliedToTxns == null || billPayment.AppliedToTxns.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds check rows with the same expansion as bills: one row per expense account line,
        /// item line and group line, in that order, or a header-only row. The payee's account
        /// number comes from the combined customer and vendor lookup. Checks have no
        /// linked-transaction or balance handling.
        /// </summary>
        public static List<PRIVERIOEntity> GetChecks(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Check);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            // As for bill payments, one combined name lookup serves both account-number flags.
            // FetchPayeeLookup applies each flag separately when it reads the result.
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
                // BankAccount is the check's Account reference formatted with its number when
                // enabled, and TxnTotalAmount is the check's Amount text.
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
                // QBO formatting is applied to the header before any line row is cloned from it.
                FormateEntitiesForQBO(settings, baseEntity, check);
                int accountsCount = check.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = check.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = check.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // The header row stands alone only when the check has no expense account, item or
                // group lines at all.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Account lines carry the Account column and the Exp* fields, with header custom
                // fields merged before the line's own.
                for (int i = 0; i < accountsCount; i++)
                {
                    CheckEntity lineEntity = (CheckEntity)baseEntity.Clone();
                    var accountLine = check.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Item lines carry item, site, rate, quantity and the Line* fields, with custom
                // fields merged as for account lines.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    CheckEntity lineEntity = (CheckEntity)baseEntity.Clone();
                    var itemLine = check.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (check.CustomFields != null)
                        lineCustomFieldList.AddRange(check.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Group lines carry only item, description, quantity, unit and total, without
                // custom fields.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = check.ExpenseItemGroupLines[i];
                    CheckEntity lineEntity = (CheckEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }


        /// <summary>
        /// Builds credit-card charge rows with the same line expansion as checks. The charged
        /// account goes into CreditCardAccount and the charge amount into TxnAmount. The payee's
        /// account number comes from the combined name lookup.
        /// </summary>
        public static List<PRIVERIOEntity> GetCreditCardCharges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCharge);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            // The combined customer and vendor name lookup runs when either account-number flag is
            // on.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var chargeList = list.Cast<CreditCardCharge>().ToList();
                var nameList = chargeList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var charge = entity as CreditCardCharge;
                CreditCardChargeEntity baseEntity = new CreditCardChargeEntity()
                {
                    Id = charge.TxnID,
                    Number = charge.RefNumber,
                    CreditCardAccount = GetAccountNameAndNumber(charge.Account, settings.ShowAccountNumber),
                    Payee = charge.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, charge.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(charge.TxnDate, settings.DateFormat),
                    TxnAmount = charge.Amount,
                    Currency = GetCurrencyCode(charge.Currency?.FullName),
                    ExchangeRate = charge.ExchangeRate,
                    AmountInHomeCurrency = charge.AmountInHomeCurrency,
                    Memo = charge.Memo,
                    IsTaxIncluded = FormateTaxIncluded(charge.IsTaxIncluded),
                    VendorSalesTaxCode = charge.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(charge.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(charge.TimeModified, settings.DateFormat),
                };
                // QBO formatting happens once on the header, before the line clones are made.
                FormateEntitiesForQBO(settings, baseEntity, charge);
                int accountsCount = charge.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = charge.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = charge.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // The header row alone is exported only when all three line lists are empty or
                // null.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Account lines fill Account and the Exp* fields, and their custom fields are
                // merged after the charge's own.
                for (int i = 0; i < accountsCount; i++)
                {
                    CreditCardChargeEntity lineEntity = (CreditCardChargeEntity)baseEntity.Clone();
                    var accountLine = charge.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (charge.CustomFields != null)
                        lineCustomFieldList.AddRange(charge.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Item lines fill the item details and Line* fields, with custom fields merged as
                // above.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    CreditCardChargeEntity lineEntity = (CreditCardChargeEntity)baseEntity.Clone();
                    var itemLine = charge.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (charge.CustomFields != null)
                        lineCustomFieldList.AddRange(charge.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Group lines carry only item, description, quantity, unit and total.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = charge.ExpenseItemGroupLines[i];
                    CreditCardChargeEntity lineEntity = (CreditCardChargeEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds credit-card credit rows in the same shape as credit-card charges. The card
        /// account goes into CreditCardAccount and the credit amount into TxnAmount.
        /// </summary>
        public static List<PRIVERIOEntity> GetCreditCardCredits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditCardCredit);

            Dictionary<string, ListEntity> entityDic = new Dictionary<string, ListEntity>();
            // Payee names are resolved once for both flags. FetchPayeeLookup later picks the
            // customer or vendor account number per payee.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var creditList = list.Cast<CreditCardCredit>().ToList();
                var nameList = creditList.Select(s => s.Payee?.FullName).Distinct().ToList();
                entityDic = NameEntityMap(nameList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var credit = entity as CreditCardCredit;
                CreditCardCreditEntity baseEntity = new CreditCardCreditEntity()
                {
                    Id = credit.TxnID,
                    Number = credit.RefNumber,
                    CreditCardAccount = GetAccountNameAndNumber(credit.Account, settings.ShowAccountNumber),
                    Payee = credit.Payee?.FullName,
                    PayeeAccountNumber = FetchPayeeLookup(settings, credit.Payee, entityDic),
                    TxnDate = MapHelper.FormatDate(credit.TxnDate, settings.DateFormat),
                    TxnAmount = credit.Amount,
                    Currency = GetCurrencyCode(credit.Currency?.FullName),
                    ExchangeRate = credit.ExchangeRate,
                    AmountInHomeCurrency = credit.AmountInHomeCurrency,
                    Memo = credit.Memo,
                    IsTaxIncluded = FormateTaxIncluded(credit.IsTaxIncluded),
                    VendorSalesTaxCode = credit.SalesTaxCode?.FullName,
                    CreatedDate = MapHelper.FormatDateTime(credit.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(credit.TimeModified, settings.DateFormat),

                };
                // The header is formatted for QBO before any line row is cloned from it.
                FormateEntitiesForQBO(settings, baseEntity, credit);
                int accountsCount = credit.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = credit.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = credit.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // A credit without expense, item or group lines is exported as its header row
                // alone.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Account lines fill Account and the Exp* fields, with the credit's custom fields
                // listed before the line's.
                for (int i = 0; i < accountsCount; i++)
                {
                    CreditCardCreditEntity lineEntity = (CreditCardCreditEntity)baseEntity.Clone();
                    var accountLine = credit.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Item lines fill item, site, rate, quantity and the Line* fields, with custom
                // fields merged the same way.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    CreditCardCreditEntity lineEntity = (CreditCardCreditEntity)baseEntity.Clone();
                    var itemLine = credit.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Group lines set only item, description, quantity, unit and total.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = credit.ExpenseItemGroupLines[i];
                    CreditCardCreditEntity lineEntity = (CreditCardCreditEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds credit memo rows like invoice rows: one row per sales line and per item group
        /// line, or a header-only row. Header totals are kept only on the first row, and each sales
        /// line's card transaction details are copied into its own CreditCardEnity.
        /// </summary>
        public static List<PRIVERIOEntity> GetCreditMemos(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.CreditMemo);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            // Null unless the export is "qbo" for a US session. Only sales lines pass it on to the
            // QBO formatting.
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);
            if (settings.CustomerAccountNumber)
            {
                var invoiceList = list.Cast<CreditMemo>().ToList();
                // Distinct customer names across all credit memos, so each customer is fetched
                // once. The result is keyed by ListID.
                var customerList = invoiceList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            // Fills the account numbers that ARAccount formatting reads inside the loop.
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

                // The customer's full name is swapped for its AccountNumber only when the lookup
                // is enabled and the customer's ListID was found.
                if (ValidLookUp(settings.CustomerAccountNumber, creditMemo.Customer) && customerDic.ContainsKey(creditMemo.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[creditMemo.Customer.ListID].AccountNumber;
                }

                // Shared by sales lines and group lines. It marks the first emitted row and
                // triggers the header-only fallback.
                int counter = 0;
                creditMemo.SalesLines?.ForEach(salesLine =>
                {
                    CreditMemoEntity lineEntity = (CreditMemoEntity)baseEntity.Clone();
                    lineEntity.Item = salesLine.Item?.FullName;
                    lineEntity.Description = salesLine.Description;
                    lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                    lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    lineEntity.SerialNumber = salesLine.SerialNo;
                    lineEntity.LotNumber = salesLine.LotNo;
                    // Rate falls back to RatePercent plus "%" when Rate is null, or to empty when
                    // both are missing. Example: RatePercent "10" gives "10%".
                    lineEntity.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    lineEntity.Quantity = salesLine.Quantity;
                    lineEntity.Amount = salesLine.Amount;
                    lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    lineEntity.Class = salesLine.FieldClass?.FullName;
                    lineEntity.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    lineEntity.Other1 = salesLine.Other1;
                    lineEntity.Other2 = salesLine.Other2;
                    // Credit memo custom fields come first, then the line's, matched against the
                    // company's credit memo definitions.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (creditMemo.CustomFields != null)
                        lineCustomFieldList.AddRange(creditMemo.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // Every sales line row gets a new CreditCardEnity, so one line's card data is
                    // never shared with another row. When the line has no card info, the object's
                    // fields stay unset.
                    lineEntity.CreditCardEnity = new CreditCardEnity();
                    // Input details (number, expiry, name, address, mode) are copied only when
                    // both CreditCardTxnInfo and its input part are present.
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                    {
                        var txnInputInfo = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                        lineEntity.CreditCardEnity.CreditCardNumber = txnInputInfo.CreditCardNumber;
                        lineEntity.CreditCardEnity.ExpirationMonth = txnInputInfo.ExpirationMonth;
                        lineEntity.CreditCardEnity.ExpirationYear = txnInputInfo.ExpirationYear;
                        lineEntity.CreditCardEnity.NameOnCard = txnInputInfo.NameOnCard;
                        lineEntity.CreditCardEnity.CreditCardAddress = txnInputInfo.CreditCardAddress;
                        lineEntity.CreditCardEnity.TransactionMode = txnInputInfo.TransactionMode;
                    }

                    // Result details (message, transaction id, merchant account, authorization
                    // code, status) are copied independently of the input details, under the same
                    // kind of two-level null check.
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                    {
                        var resultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                        lineEntity.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                        lineEntity.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                        lineEntity.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                        lineEntity.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                        lineEntity.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                    }
                    // After the first row of the memo, TotalTax, TaxPersentage and TotalAmount are
                    // cleared, so each memo's totals appear once.
                    if (counter > 0)
                    {
                        lineEntity.TotalTax = null;
                        lineEntity.TaxPersentage = null;
                        lineEntity.TotalAmount = null;
                    }
                    // QBO formatting runs per sales line with the tax-code lookup map. It does
                    // nothing for other export types.
                    FormateEntitiesForQBO(settings, lineEntity, creditMemo, lookupMap);
                    entities.Add(lineEntity);
                    counter++;
                });

                creditMemo.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    CreditMemoEntity lineEntity = (CreditMemoEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.Amount = salesGroupLine.TotalAmount;
                    // Group lines clear the header totals too once any row, sales or group, has
                    // already been emitted for this memo. A memo with only group lines keeps its
                    // totals on the first group row.
                    if (counter > 0)
                    {
                        lineEntity.TotalTax = null;
                        lineEntity.TaxPersentage = null;
                        lineEntity.TotalAmount = null;
                    }
                    entities.Add(lineEntity);
                    counter++;
                });

                // With no sales or group lines, the memo is exported as its header row alone.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per deposit line, each naming the account and the payer the money came
        /// from, or a header-only row for a deposit without lines. Number is taken from TxnNumber,
        /// and deposits go through no customer lookup or QBO formatting.
        /// </summary>
        public static List<PRIVERIOEntity> GetDeposits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Deposit);

            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var deposit = entity as Deposit;
                // Cash-back fields use deposit.CashBack?., so a deposit without cash back leaves
                // all three empty. GetAccountNameAndNumber returns null for the null account
                // reference.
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

                // Each deposit line is cloned from the header and adds the source account,
                // received-from name, memo, class, check number, payment method and amount.
                deposit.DepositLines?.ForEach(depositLine =>
                {
                    DepositEntity lineEntity = (DepositEntity)baseEntity.Clone();
                    lineEntity.DepositFromAccount = GetAccountNameAndNumber(depositLine.Account, settings.ShowAccountNumber);
                    lineEntity.ReceivedFrom = depositLine.Entity?.FullName;
                    lineEntity.LineMemo = depositLine.Memo;
                    lineEntity.TxnClass = depositLine.Class?.FullName;
                    lineEntity.CheckNumber = depositLine.CheckNumber;
                    lineEntity.PaymentMethod = depositLine.PaymentMethod?.FullName;
                    lineEntity.Amount = depositLine.Amount;
                    entities.Add(lineEntity);
                });

                // A null or empty DepositLines list yields the header row alone.
                if (deposit.DepositLines == null || deposit.DepositLines.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds estimate rows like invoice rows, without the invoice status logic: one row per
        /// sales line and per group line, or a header-only row. Header totals are kept on the first
        /// sales line only, and sales lines receive custom fields, markup data and QBO formatting
        /// with the tax-code lookup map.
        /// </summary>
        public static List<PRIVERIOEntity> GetEstimates(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Estimate);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            // Built once per call and passed to the QBO formatting of every sales line; null
            // outside "qbo" exports for US sessions.
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);

            if (settings.CustomerAccountNumber)
            {
                var estimateList = list.Cast<Estimate>().ToList();
                // One customer fetch per distinct name, returned keyed by ListID for the swap
                // below.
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

                // Replaces the customer's full name with its AccountNumber when the lookup is on
                // and the ListID is known.
                if (ValidLookUp(settings.CustomerAccountNumber, estimate.Customer) && customerDic.ContainsKey(estimate.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[estimate.Customer.ListID].AccountNumber;
                }

                // Counts both kinds of line, so the first emitted row keeps the totals and an
                // estimate without lines falls back to its header row.
                int counter = 0;
                estimate.SalesLines?.ForEach(saleLine =>
                {
                    EstimateEntity lineEntity = (EstimateEntity)baseEntity.Clone();
                    lineEntity.Item = saleLine.Item?.FullName;
                    lineEntity.InventorySite = saleLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = saleLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = saleLine.UnitOfMeasure;
                    lineEntity.Description = saleLine.Description;
                    // Rate, or RatePercent with a trailing "%", or empty when neither is present.
                    lineEntity.Rate = saleLine.Rate ?? (string.IsNullOrEmpty(saleLine.RatePercent) ? string.Empty : $"{saleLine.RatePercent}%");
                    lineEntity.Quantity = saleLine.Quantity;
                    lineEntity.Amount = saleLine.Amount;
                    lineEntity.SalesTaxCode = saleLine.FieldSalesTaxCode?.FullName;
                    lineEntity.Class = saleLine.FieldClass?.FullName;
                    lineEntity.Other1 = saleLine.Other1;
                    lineEntity.Other2 = saleLine.Other2;
                    // Markup price and percent are copied as given, one per line row.
                    lineEntity.MarkupPrice = saleLine.MarkupPrice;
                    lineEntity.MarkupPercent = saleLine.MarkupPercent;
                    // Estimate-level custom fields are listed before the line's own for CFMapper.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (estimate.CustomFields != null)
                        lineCustomFieldList.AddRange(estimate.CustomFields);

                    if (saleLine.CustomFields != null)
                        lineCustomFieldList.AddRange(saleLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // From the second sales line on, TotalTax, TaxPersentage and TotalAmount are
                    // cleared so each estimate's totals appear once.
                    if (counter > 0)
                    {
                        lineEntity.TotalTax = null;
                        lineEntity.TaxPersentage = null;
                        lineEntity.TotalAmount = null;
                    }
                    // QBO formatting is applied to each finished sales line row, together with the
                    // tax-code lookup map.
                    FormateEntitiesForQBO(settings, lineEntity, estimate, lookupMap);
                    entities.Add(lineEntity);
                    counter++;
                });

                // Group lines set only item, quantity, unit and total amount, and skip custom
                // fields and QBO formatting.
                estimate.SalesGroupLines?.ForEach(salesGroupLine =>
                {
                    EstimateEntity lineEntity = (EstimateEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.Amount = salesGroupLine.TotalAmount;
                    entities.Add(lineEntity);
                    counter++;
                });

                // Estimates with neither kind of line are exported as their header row.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per adjustment line, carrying the item, the serial or lot number and the
        /// quantity and value changes. The header holds the adjustment account, site, customer and
        /// class, and the customer can be swapped for its account number.
        /// </summary>
        public static List<PRIVERIOEntity> GetInventoryAdjustments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.InventoryAdjustment);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var inventoryAdjustmentList = list.Cast<InventoryAdjustment>().ToList();
                var customerList = inventoryAdjustmentList.Select(s => s.Customer?.FullName).Distinct().ToList();
                // Adjustments without a customer add a null name. Distinct keeps each real name
                // once.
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

                // The swap needs the lookup flag, a customer with a ListID and a matching entry in
                // the fetched map.
                if (ValidLookUp(settings.CustomerAccountNumber, invAdj.Customer) && customerDic.ContainsKey(invAdj.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[invAdj.Customer.ListID].AccountNumber;
                }

                invAdj.InventoryAdjustmentLine?.ForEach(adjLine =>
                {
                    // Each line row starts as a clone of the adjustment header.
                    InventoryAdjustmentEntity lineEntity = (InventoryAdjustmentEntity)baseEntity.Clone();
                    lineEntity.Item = adjLine.Item?.FullName;
                    lineEntity.SerialNumber = adjLine.SerialNumber;
                    // Stored in lower case and trimmed. Example: " Removed " is stored as
                    // "removed".
                    lineEntity.SerialNumberAddedOrRemoved = adjLine.SerialNumberAddedOrRemoved?.ToLower().Trim();
                    // The comparison uses the raw line value, not the lowered copy. Any value
                    // unequal to ConstantHelper.RemoveString, null included, puts the serial
                    // number into AddSerialNumber instead of RemoveSerialNumber.
                    if (adjLine.SerialNumberAddedOrRemoved == ConstantHelper.RemoveString)
                        lineEntity.RemoveSerialNumber = lineEntity.SerialNumber;
                    else
                        lineEntity.AddSerialNumber = lineEntity.SerialNumber;
                    lineEntity.LotNumber = adjLine.LotNumber;
                    lineEntity.InventorySiteLocation = adjLine.InventorySiteLocation?.FullName;
                    lineEntity.QuantityDifference = adjLine.QuantityDifference;
                    lineEntity.ValueDifference = adjLine.ValueDifference;
                    lineEntity.NewQuantity = adjLine.NewQuantity;
                    lineEntity.NewValue = adjLine.NewValue;
                    entities.Add(lineEntity);
                });

                // Only an empty, non-null line list gives a header-only row. With a null list,
                // null?.Count is null, null == 0 is false, and the adjustment produces no row at
                // all.
                if (invAdj.InventoryAdjustmentLine?.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per inventory transfer line, naming the item, the from and to site
        /// locations, the quantity and the serial or lot number. The header gives the from and to
        /// sites.
        /// </summary>
        public static List<PRIVERIOEntity> GetInventoryTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TransferInventory);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var transfer = entity as InventoryTransfer;
                InventoryTransferEntity baseEntity = new InventoryTransferEntity()
                {
                    Id = transfer.TxnID,
                    Number = transfer.RefNumber,
                    TxnDate = MapHelper.FormatDate(transfer.TxnDate, settings.DateFormat),
                    FromInventorySite = transfer.FromInventorySite?.FullName,
                    ToInventorySite = transfer.ToInventorySite?.FullName,
                    Memo = transfer.Memo,
                    CreatedDate = MapHelper.FormatDateTime(transfer.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(transfer.TimeModified, settings.DateFormat),
                };

                // InventoryTransferLine must be non-null here, because ForEach is called on it
                // directly without a null-conditional.
                transfer.InventoryTransferLine.ForEach(invTransferLine =>
                {
                    InventoryTransferEntity lineEntity = (InventoryTransferEntity)baseEntity.Clone();
                    lineEntity.Item = invTransferLine.Item?.FullName;
                    lineEntity.FromInventorySiteLocation = invTransferLine.FromInventorySiteLocation?.FullName;
                    lineEntity.ToInventorySiteLocation = invTransferLine.ToInventorySiteLocation?.FullName;
                    lineEntity.QuantityTransferred = invTransferLine.QuantityTransferred;
                    lineEntity.SerialNumber = invTransferLine.SerialNumber;
                    lineEntity.LotNumber = invTransferLine.LotNumber;
                    entities.Add(lineEntity);
                });

                // A transfer with an empty line list is exported as its header row.
                if (transfer.InventoryTransferLine?.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds item receipt rows with the same expansion as bills: expense account lines, item
        /// lines and group lines, or a header-only row. The header carries AP and liability
        /// accounts and an optional vendor account-number swap.
        /// </summary>
        public static List<PRIVERIOEntity> GetItemReceipts(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ItemReceipt);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var billList = list.Cast<ItemReceipt>().ToList();
                // Distinct vendor names across all receipts; VendorMap returns the vendors keyed
                // by ListID.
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

                // The vendor's full name becomes its AccountNumber only when the lookup is on and
                // the ListID is known.
                if (ValidLookUp(settings.VendorAccountNumber, itemReceipt.Vendor) && vendorDic.ContainsKey(itemReceipt.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[itemReceipt.Vendor.ListID].AccountNumber;
                }
                // The header is formatted for QBO once, before the line clones.
                FormateEntitiesForQBO(settings, baseEntity, itemReceipt);
                int accountsCount = itemReceipt.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = itemReceipt.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = itemReceipt.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // The header row stands alone only when the receipt has no lines of any of the
                // three kinds.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Account lines fill Account and the Exp* fields, with receipt custom fields
                // merged before the line's.
                for (int i = 0; i < accountsCount; i++)
                {
                    ItemReceiptEntity lineEntity = (ItemReceiptEntity)baseEntity.Clone();
                    var accountLine = itemReceipt.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (itemReceipt.CustomFields != null)
                        lineCustomFieldList.AddRange(itemReceipt.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Item lines fill the item details and Line* fields; custom fields are merged the
                // same way.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    ItemReceiptEntity lineEntity = (ItemReceiptEntity)baseEntity.Clone();
                    var itemLine = itemReceipt.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (itemReceipt.CustomFields != null)
                        lineCustomFieldList.AddRange(itemReceipt.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Group lines carry only item, description, quantity, unit and total.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = itemReceipt.ExpenseItemGroupLines[i];
                    ItemReceiptEntity lineEntity = (ItemReceiptEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per credit line and then one per debit line of each journal entry. The
        /// Amount column carries the sign, while Credit or Debit holds the unsigned text. Lines
        /// whose account formats to null or empty are dropped.
        /// </summary>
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
                // Null line lists count as zero lines.
                int creditLinesCount = journal.CreditLines?.Count ?? 0;
                int debitLinesCount = journal.DebitLines?.Count ?? 0;
                int totalLinesCount = creditLinesCount + debitLinesCount;
                // The header row is added only when there are no lines at all. If there are lines
                // but none has an account, the journal contributes no row.
                if (totalLinesCount == 0)
                    entities.Add(baseEntity);

                for (int i = 0; i < creditLinesCount; i++)
                {
                    JournalEntryEntity lineEntity = (JournalEntryEntity)baseEntity.Clone();
                    var creditLine = journal.CreditLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(creditLine.Account, settings.ShowAccountNumber);
                    // Amount is ConstantHelper.NegativeOperator joined in front of the credit
                    // amount text, while Credit keeps the text unchanged. Example: a credit of
                    // "75.00" gives Credit "75.00" and an Amount that starts with that operator.
                    lineEntity.Amount = ConstantHelper.NegativeOperator + creditLine.Amount;
                    lineEntity.TaxItem = creditLine.ItemSalesTax?.FullName;
                    lineEntity.BillableStatus = creditLine.BillableStatus;
                    lineEntity.Credit = creditLine.Amount;
                    lineEntity.Class = creditLine.Class?.FullName;
                    lineEntity.Memo = creditLine.Memo;
                    lineEntity.Entity = creditLine.Entity?.FullName;
                    // Lines whose account reference is missing or has no name are skipped, because
                    // GetAccountNameAndNumber returns null for them.
                    if (!string.IsNullOrEmpty(lineEntity.Account))
                        entities.Add(lineEntity);
                }

                for (int i = 0; i < debitLinesCount; i++)
                {
                    JournalEntryEntity lineEntity = (JournalEntryEntity)baseEntity.Clone();
                    var debitLine = journal.DebitLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(debitLine.Account, settings.ShowAccountNumber);
                    // Debit amounts go unchanged into both Amount and Debit.
                    lineEntity.Amount = debitLine.Amount;
                    lineEntity.BillableStatus = debitLine.BillableStatus;
                    lineEntity.Class = debitLine.Class?.FullName;
                    lineEntity.TaxItem = debitLine.ItemSalesTax?.FullName;
                    lineEntity.Memo = debitLine.Memo;
                    lineEntity.Debit = debitLine.Amount;
                    lineEntity.Entity = debitLine.Entity?.FullName;
                    if (!string.IsNullOrEmpty(lineEntity.Account))
                        entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per item line and per group line of each purchase order, or a header-only
        /// row. The header carries the vendor account-number swap and the reference of the first
        /// linked receipt. Header totals are repeated on every row.
        /// </summary>
        public static List<PRIVERIOEntity> GetPurchaseOrders(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.PurchaseOrder);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var purchaseOrderList = list.Cast<PurchaseOrder>().ToList();
                // Distinct vendor names, fetched once and keyed by ListID.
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

                // Swaps the vendor name for its AccountNumber when the lookup is on and the
                // vendor's ListID was found.
                if (ValidLookUp(settings.VendorAccountNumber, purchaseOrder.Vendor) && vendorDic.ContainsKey(purchaseOrder.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[purchaseOrder.Vendor.ListID].AccountNumber;
                }
                // QBO formatting runs on the header before the lines are cloned from it.
                FormateEntitiesForQBO(settings, baseEntity, purchaseOrder);

                // Takes the reference of the first linked transaction of type PurchaseOrderReceipt
                // and stops. LinkedTxns must be non-null.
                foreach (var lt in purchaseOrder.LinkedTxns)
                {
                    if (lt.TxnType == TxnTypeEnum.PurchaseOrderReceipt)
                    {
                        baseEntity.LinkedTxnBillNo = lt.RefNumber;
                        break;
                    }
                }
                // Used only to decide whether the header-only fallback is needed.
                int counter = 0;
                purchaseOrder.ExpenseItemLines?.ForEach(itemLine =>
                {
                    PurchaseOrderEntity lineEntity = (PurchaseOrderEntity)baseEntity.Clone();
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.Description = itemLine.Description;
                    // The line rate comes from ProductRate.
                    lineEntity.Rate = itemLine.ProductRate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.ManufacturerPartNumber = itemLine.ManufacturePartNo;
                    // Other1 and Other2 are overwritten only when the line supplies them, so a
                    // null on the line keeps whatever the clone already held.
                    if (itemLine.Other1 != null) lineEntity.Other1 = itemLine.Other1;
                    if (itemLine.Other2 != null) lineEntity.Other2 = itemLine.Other2;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    // ServiceDate goes through FormatDateTime here, while the sales-document
                    // methods use FormatDate for it.
                    lineEntity.ServiceDate = MapHelper.FormatDateTime(itemLine.ServiceDate, settings.DateFormat);
                    // Purchase order custom fields come first, then the line's, matched against
                    // the company's purchase order definitions.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (purchaseOrder.CustomFields != null)
                        lineCustomFieldList.AddRange(purchaseOrder.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                    counter++;
                });

                // Group lines carry only item, quantity, unit and total amount.
                purchaseOrder.ExpenseItemGroupLines?.ForEach(itemGroupLine =>
                {
                    PurchaseOrderEntity lineEntity = (PurchaseOrderEntity)baseEntity.Clone();
                    lineEntity.Item = itemGroupLine.Item?.FullName;
                    lineEntity.Quantity = itemGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = itemGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = itemGroupLine.TotalAmount;

                    entities.Add(lineEntity);
                    counter++;
                });

                // With no item or group lines, the header row is exported.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per transaction a received payment is applied to. Each row names the
        /// invoice, journal or charge it settles, plus the amount and discount. Unapplied payments
        /// become header-only rows only when ShowUnappliedPayments is on. Card transaction details
        /// and the customer account-number swap are set on the header before any row is cloned.
        /// </summary>
        public static List<PRIVERIOEntity> GetReceivePayments(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();

            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ReceivePayment);

            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var receivePaymentList = list.Cast<ReceivePayment>().ToList();
                // One customer fetch per distinct name across all payments.
                var customerList = receivePaymentList.Select(s => s.Customer?.FullName).Distinct().ToList();
                customerDic = CustomerMap(customerList);
            }

            PopulateAllAccounts(settings);

            foreach (var entity in list)
            {
                var payment = entity as ReceivePayment;
                ReceivePaymentEntity baseEntity = new ReceivePaymentEntity()
                {
                    Id = payment.TxnID,
                    Number = payment.RefNumber,
                    Customer = payment.Customer?.FullName,
                    ARAccount = GetAccountNameAndNumber(payment.ARAccount, settings.ShowAccountNumber),
                    TxnDate = MapHelper.FormatDate(payment.TxnDate, settings.DateFormat),
                    TotalAmount = payment.TotalAmount,
                    Currency = GetCurrencyCode(payment.Currency?.FullName),
                    ExchangeRate = payment.ExchangeRate,
                    AmountInHomeCurrency = payment.AmountInHomeCurrency,
                    PaymentMethod = payment.PaymentMethod?.FullName,
                    DepositToAccount = GetAccountNameAndNumber(payment.DepositToAccount, settings.ShowAccountNumber),
                    Memo = payment.Memo,
                    CreatedDate = MapHelper.FormatDateTime(payment.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(payment.TimeModified, settings.DateFormat),
                };
                // A payment whose method text exactly equals the check constant uses its reference
                // number as CheckNumber.
                if (baseEntity.PaymentMethod == ConstantHelper.PaymentMethodCheck)
                {
                    baseEntity.CheckNumber = baseEntity.Number;
                }

                // Links set header references by type, and the loop runs to the end. When several
                // links share a type, the last one wins; for example, two linked invoices leave
                // the second one's number.
                foreach (var lt in payment.LinkedTxns)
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

                // A new CreditCardEnity is always created on the header, so every applied row
                // cloned later starts with card data in place. Its fields stay unset without card
                // info.
                baseEntity.CreditCardEnity = new CreditCardEnity();
                // Input details are copied only when both CreditCardTxnInfo and its input part are
                // present.
                if (payment.CreditCardTxnInfo != null && payment.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                {
                    var txnInputInfo = payment.CreditCardTxnInfo.CreditCardTxnInputInfo;
                    baseEntity.CreditCardEnity.CreditCardNumber = txnInputInfo.CreditCardNumber;
                    baseEntity.CreditCardEnity.ExpirationMonth = txnInputInfo.ExpirationMonth;
                    baseEntity.CreditCardEnity.ExpirationYear = txnInputInfo.ExpirationYear;
                    baseEntity.CreditCardEnity.NameOnCard = txnInputInfo.NameOnCard;
                    baseEntity.CreditCardEnity.CreditCardAddress = txnInputInfo.CreditCardAddress;
                    baseEntity.CreditCardEnity.TransactionMode = txnInputInfo.TransactionMode;
                }

                // Result details are copied under their own two-level null check, independently of
                // the input details.
                if (payment.CreditCardTxnInfo != null && payment.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                {
                    var resultInfo = payment.CreditCardTxnInfo.CreditCardTxnResultInfo;
                    baseEntity.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                    baseEntity.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                    baseEntity.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                    baseEntity.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                    baseEntity.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                }

                // The swap happens before the applied rows are cloned, so they carry the account
                // number too.
                if (ValidLookUp(settings.CustomerAccountNumber, payment.Customer) && customerDic.ContainsKey(payment.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[payment.Customer.ListID].AccountNumber;
                }

                payment.AppliedToTxns?.ForEach(line =>
                {
                    ReceivePaymentEntity lineEntity = (ReceivePaymentEntity)baseEntity.Clone();
                    // The applied transaction's reference overwrites only the header reference of
                    // the same type; the other two keep the header's linked values. Example:
                    // header InvoiceNumber "1001" from the links, applied to invoice "1002", gives
                    // a row with "1002".
                    if (line.TxnType == TxnTypeEnum.Invoice)
                    {
                        lineEntity.InvoiceNumber = line.RefNumber;
                    }
                    else if (line.TxnType == TxnTypeEnum.Journal)
                    {
                        lineEntity.JournalNumber = line.RefNumber;
                    }
                    else if (line.TxnType == TxnTypeEnum.Charge)
                    {
                        lineEntity.ChargeNumber = line.RefNumber;
                    }
                    // TxnType and TxnID identify the applied transaction on every row, whatever
                    // its type.
                    lineEntity.TxnType = line.TxnType;
                    lineEntity.TxnID = line.TxnID;
                    lineEntity.Amount = line.Amount;
                    // The discount account is formatted with its number when enabled; the discount
                    // amount and class are copied as given.
                    lineEntity.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                    lineEntity.DiscountAmount = line.DiscountAmount;
                    lineEntity.DiscountClass = line.DiscountClass?.FullName;
                    entities.Add(lineEntity);
                });

                // Without this setting, a payment applied to nothing produces no row at all.
                if (settings.ShowUnappliedPayments)
                {
                    if (payment.AppliedToTxns == null || payment.AppliedToTxns.Count == 0)
                        entities.Add(baseEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per sales line and per group line of each sales order, or a header-only
        /// row. Totals are kept only on the first sales line. There is no QBO formatting or lookup
        /// map here, and Rate is copied as given, without the percent fallback.
        /// </summary>
        public static List<PRIVERIOEntity> GetSalesOrders(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesOrder);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var salesOrderList = list.Cast<SalesOrder>().ToList();
                var customerList = salesOrderList.Select(s => s.Customer?.FullName).Distinct().ToList();
                // One customer fetch per distinct name, keyed by ListID for the swap below.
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

                // The customer's account number replaces the name only when the lookup is enabled
                // and the ListID was found.
                if (ValidLookUp(settings.CustomerAccountNumber, salesOrder.Customer) && customerDic.ContainsKey(salesOrder.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[salesOrder.Customer.ListID].AccountNumber;
                }

                // Shared by both line kinds. It marks the first sales row and triggers the
                // fallback.
                int counter = 0;

                salesOrder.SalesLines?.ForEach(salesLine =>
                {
                    SalesOrderEntity lineEntity = (SalesOrderEntity)baseEntity.Clone();
                    lineEntity.Item = salesLine.Item?.FullName;
                    lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                    lineEntity.Description = salesLine.Description;
                    lineEntity.Rate = salesLine.Rate;
                    lineEntity.Quantity = salesLine.Quantity;
                    lineEntity.Amount = salesLine.Amount;
                    lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    lineEntity.Class = salesLine.FieldClass?.FullName;
                    lineEntity.Other1 = salesLine.Other1;
                    lineEntity.Other2 = salesLine.Other2;
                    // Sales order custom fields come first, then the line's own.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (salesOrder.CustomFields != null)
                        lineCustomFieldList.AddRange(salesOrder.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                    // From the second row on, TotalTax, TaxPercentage and TotalAmount are cleared
                    // so each order's totals appear once.
                    if (counter > 0)
                    {
                        lineEntity.TotalTax = null;
                        lineEntity.TaxPercentage = null;
                        lineEntity.TotalAmount = null;
                    }
                    entities.Add(lineEntity);
                    counter++;
                });

                // Group lines set only item, unit, quantity and total amount.
                salesOrder.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    SalesOrderEntity lineEntity = (SalesOrderEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.Amount = salesGroupLine.TotalAmount;
                    entities.Add(lineEntity);
                    counter++;
                });

                // A sales order with no lines is exported as its header row.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per sales line and per group line of each sales receipt, or a header-only
        /// row. Sales lines get custom fields, their own card transaction details and QBO
        /// formatting with the tax-code lookup map.
        /// </summary>
        public static List<PRIVERIOEntity> GetSalesReceipt(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesReceipt);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            // Null unless this is a "qbo" export for a US session; passed only to sales-line
            // formatting.
            Dictionary<string, Dictionary<string, object>> lookupMap = GetLookupMap(settings);
            if (settings.CustomerAccountNumber)
            {
                var salesReceiptList = list.Cast<SalesReceipt>().ToList();
                var customerList = salesReceiptList.Select(s => s.Customer?.FullName).Distinct().ToList();
                // One customer fetch per distinct name, keyed by ListID.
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

                // Swaps the customer name for its AccountNumber when the lookup is enabled and the
                // ListID matches.
                if (ValidLookUp(settings.CustomerAccountNumber, receipt.Customer) && customerDic.ContainsKey(receipt.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[receipt.Customer.ListID].AccountNumber;
                }

                int counter = 0;
                receipt.SalesLines?.ForEach(salesLine =>
                {
                    SalesReceiptEntity lineEntity = (SalesReceiptEntity)baseEntity.Clone();
                    lineEntity.Item = salesLine.Item?.FullName;
                    lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                    lineEntity.Description = salesLine.Description;
                    // Rate, or RatePercent with "%" appended, or empty. Example: RatePercent "15"
                    // gives "15%".
                    lineEntity.Rate = salesLine.Rate ?? (string.IsNullOrEmpty(salesLine.RatePercent) ? string.Empty : $"{salesLine.RatePercent}%");
                    lineEntity.Quantity = salesLine.Quantity;
                    lineEntity.Amount = salesLine.Amount;
                    lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                    lineEntity.Class = salesLine.FieldClass?.FullName;
                    lineEntity.ServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
                    lineEntity.Other1 = salesLine.Other1;
                    lineEntity.Other2 = salesLine.Other2;
                    // Receipt-level custom fields come before the line's own in the list given to
                    // CFMapper.
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (receipt.CustomFields != null)
                        lineCustomFieldList.AddRange(receipt.CustomFields);

                    if (salesLine.CustomFields != null)
                        lineCustomFieldList.AddRange(salesLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    // Each sales line row gets its own new CreditCardEnity, filled from the line's
                    // card info when present.
                    lineEntity.CreditCardEnity = new CreditCardEnity();
                    // Input details are copied only when both CreditCardTxnInfo and its input part
                    // exist.
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
                    {
                        var txnInputInfo = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                        lineEntity.CreditCardEnity.CreditCardNumber = txnInputInfo.CreditCardNumber;
                        lineEntity.CreditCardEnity.ExpirationMonth = txnInputInfo.ExpirationMonth;
                        lineEntity.CreditCardEnity.ExpirationYear = txnInputInfo.ExpirationYear;
                        lineEntity.CreditCardEnity.NameOnCard = txnInputInfo.NameOnCard;
                        lineEntity.CreditCardEnity.CreditCardAddress = txnInputInfo.CreditCardAddress;
                        lineEntity.CreditCardEnity.TransactionMode = txnInputInfo.TransactionMode;
                    }

                    // Result details are copied independently under their own null checks.
                    if (salesLine.CreditCardTxnInfo != null && salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
                    {
                        var resultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                        lineEntity.CreditCardEnity.ResultMessage = resultInfo.ResultMessage;
                        lineEntity.CreditCardEnity.CreditCardTransID = resultInfo.CreditCardTransID;
                        lineEntity.CreditCardEnity.MerchantAccountNumber = resultInfo.MerchantAccountNumber;
                        lineEntity.CreditCardEnity.AuthorizationCode = resultInfo.AuthorizationCode;
                        lineEntity.CreditCardEnity.PaymentStatus = resultInfo.PaymentStatus;
                    }
                    // Each finished sales line is formatted for QBO with the lookup map; nothing
                    // happens for other export types.
                    FormateEntitiesForQBO(settings, lineEntity, receipt, lookupMap);
                    entities.Add(lineEntity);
                    counter++;
                });

                // Group lines set only item, quantity, unit and total amount, without custom
                // fields, card data or QBO formatting.
                receipt.SalesItemGroupLines?.ForEach(salesGroupLine =>
                {
                    SalesReceiptEntity lineEntity = (SalesReceiptEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.Amount = salesGroupLine.TotalAmount;
                    entities.Add(lineEntity);
                    counter++;
                });
                // A receipt with no lines of either kind is exported as its header row.
                if (counter == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds exactly one row per statement charge. Item, quantity, rate, amount and balance
        /// sit on the header itself, so there is no line expansion; the customer can be swapped for
        /// its account number.
        /// </summary>
        public static List<PRIVERIOEntity> GetStatementCharges(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Charge);
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            if (settings.CustomerAccountNumber)
            {
                var stmtList = list.Cast<StatementCharge>().ToList();
                // One customer fetch per distinct name across all charges.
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
                // The swap needs the lookup flag, a customer with a ListID and a match in the
                // fetched map.
                if (ValidLookUp(settings.CustomerAccountNumber, charge.Customer) && customerDic.ContainsKey(charge.Customer.ListID))
                {
                    baseEntity.Customer = customerDic[charge.Customer.ListID].AccountNumber;
                }

                entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds exactly one row per time tracking record, with the duration split into a display
        /// text and separate hour and minute columns.
        /// </summary>
        public static List<PRIVERIOEntity> GetTimeTrackings(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TimeTracking);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var timeTracking = entity as TimeTracking;
                TimeTrackingEntity baseEntity = new TimeTrackingEntity()
                {
                    Id = timeTracking.TxnID,
                    Number = timeTracking.RefNumber,
                    TxnDate = MapHelper.FormatDate(timeTracking.TxnDate, settings.DateFormat),
                    Entity = timeTracking.Entity?.FullName,
                    Customer = timeTracking.Customer?.FullName,
                    ItemService = timeTracking.ItemService?.FullName,
                };

                // The duration is an ISO 8601 duration such as "PT2H5M", "PT2H" or "PT45M"; it is
                // read into hours and minutes, so "PT2H5M" gives 2 and 5 and is shown as "02h 05m".
                // A null Duration still throws.
                TimeSpan span = System.Xml.XmlConvert.ToTimeSpan(timeTracking.Duration);
                // (int)span.TotalHours keeps hours beyond a day instead of wrapping. Example:
                // "P1DT2H30M" gives TotalHours 26.5, shown as "26h 30m".
                baseEntity.Duration = string.Format("{0:00}h {1:00}m", (int)span.TotalHours, span.Minutes);
                // Whole hours only: fractions of an hour are dropped by the int cast.
                baseEntity.Hours = ((int)span.TotalHours).ToString();
                // Minutes is the minute part (0 to 59) without padding, so 5 minutes gives "5"
                // here but "05" in Duration.
                baseEntity.Minutes = span.Minutes.ToString();
                baseEntity.Class = timeTracking.Class?.FullName;
                baseEntity.PayrollItemWage = timeTracking.PayrollItemWage?.FullName;
                baseEntity.Notes = timeTracking.Notes;
                baseEntity.BillableStatus = timeTracking.BillableStatus;
                baseEntity.IsBilled = timeTracking.IsBilled;
                baseEntity.CreatedDate = MapHelper.FormatDateTime(timeTracking.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(timeTracking.TimeModified, settings.DateFormat);
                entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds exactly one row per transfer between accounts. From and to accounts are formatted
        /// with their numbers when enabled, and their balances are copied as given.
        /// </summary>
        public static List<PRIVERIOEntity> GetTransfers(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Transfer);
            PopulateAllAccounts(settings);
            foreach (var entity in list)
            {
                var transfer = entity as Transfer;
                TransferEntity baseEntity = new TransferEntity()
                {
                    Id = transfer.TxnID,
                    Number = transfer.RefNumber,
                    TxnDate = MapHelper.FormatDate(transfer.TxnDate, settings.DateFormat),
                    TransferFromAccount = GetAccountNameAndNumber(transfer.TransferFromAccount, settings.ShowAccountNumber),
                    FromAccountBalance = transfer.FromAccountBalance,
                    TransferToAccount = GetAccountNameAndNumber(transfer.TransferToAccount, settings.ShowAccountNumber),
                    ToAccountBalance = transfer.ToAccountBalance,
                    Class = transfer.Class?.FullName,
                    Amount = transfer.Amount,
                    Memo = transfer.Memo,
                    CreatedDate = MapHelper.FormatDateTime(transfer.TimeCreated, settings.DateFormat),
                    ModifiedDate = MapHelper.FormatDateTime(transfer.TimeModified, settings.DateFormat),
                };
                entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// Builds exactly one row per vehicle mileage record, with trip dates formatted and
        /// odometer, mileage and billing figures copied as given.
        /// </summary>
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

        /// <summary>
        /// Builds vendor credit rows with the same expansion as bills: expense account lines, item
        /// lines and group lines, or a header-only row. A vendor lookup hit also supplies the
        /// vendor's tax id and currency.
        /// </summary>
        public static List<PRIVERIOEntity> GetVendorCredits(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.VendorCredit);
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            if (settings.VendorAccountNumber)
            {
                var vendorCreditList = list.Cast<VendorCredit>().ToList();
                var vendorList = vendorCreditList.Select(s => s.Vendor?.FullName).Distinct().ToList();
                // One vendor fetch per distinct name, keyed by ListID.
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

                // On a hit, Vendor becomes the vendor's AccountNumber, and VendorTaxId and
                // Currency come from the vendor record. Without a hit, Currency stays unset,
                // because the initializer does not fill it from the credit.
                if (ValidLookUp(settings.VendorAccountNumber, credit.Vendor) && vendorDic.ContainsKey(credit.Vendor.ListID))
                {
                    baseEntity.Vendor = vendorDic[credit.Vendor.ListID].AccountNumber;
                    baseEntity.VendorTaxId = vendorDic[credit.Vendor.ListID].VendorTaxIdent;
                    baseEntity.Currency = GetCurrencyCode(vendorDic[credit.Vendor.ListID]?.Currency?.FullName);
                }
                // QBO formatting runs on the header before any line clone.
                FormateEntitiesForQBO(settings, baseEntity, credit);
                int accountsCount = credit.ExpenseAccountLines?.Count ?? 0;
                int itemLinesCount = credit.ExpenseItemLines?.Count ?? 0;
                int itemGroupLinesCount = credit.ExpenseItemGroupLines?.Count ?? 0;
                int totalCount = accountsCount + itemLinesCount + itemGroupLinesCount;
                // The header row alone is exported only when all three line lists are empty or
                // null.
                if (totalCount == 0)
                    entities.Add(baseEntity);

                // Account lines fill Account and the Exp* fields, with the credit's custom fields
                // listed before the line's.
                for (int i = 0; i < accountsCount; i++)
                {
                    VendorCreditEntity lineEntity = (VendorCreditEntity)baseEntity.Clone();
                    var accountLine = credit.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(accountLine.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = accountLine.Amount;
                    lineEntity.ExpMemo = accountLine.Memo;
                    lineEntity.ExpCustomer = accountLine.Customer?.FullName;
                    lineEntity.ExpBillableStatus = accountLine.BillableStatus;
                    lineEntity.ExpSalesRep = accountLine.SalesRep?.FullName;
                    lineEntity.ExpClass = accountLine.Class?.FullName;
                    lineEntity.ExpSalesTaxCode = accountLine.SalesTaxCode?.FullName;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();
                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (accountLine.CustomFields != null)
                        lineCustomFieldList.AddRange(accountLine.CustomFields);
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Item lines fill item details and Line* fields, with custom fields merged the
                // same way.
                for (int i = 0; i < itemLinesCount; i++)
                {
                    VendorCreditEntity lineEntity = (VendorCreditEntity)baseEntity.Clone();
                    var itemLine = credit.ExpenseItemLines[i];
                    lineEntity.Item = itemLine.Item?.FullName;
                    lineEntity.InventorySite = itemLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = itemLine.InventorySiteLocation?.FullName;
                    lineEntity.UnitOfMeasure = itemLine.UnitOfMeasure;
                    lineEntity.Description = itemLine.Description;
                    lineEntity.Rate = itemLine.Rate;
                    lineEntity.Quantity = itemLine.Quantity;
                    lineEntity.LineAmount = itemLine.Amount;
                    lineEntity.LineSalesTaxCode = itemLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = itemLine.FieldClass?.FullName;
                    lineEntity.LineCustomer = itemLine.Customer?.FullName;
                    lineEntity.LineBillableStatus = itemLine.BillableStatus;
                    lineEntity.LineSalesRep = itemLine.SalesRep?.FullName;
                    lineEntity.SerialNumber = itemLine.SerialNo;
                    lineEntity.LotNumber = itemLine.LotNo;
                    List<CustomField> lineCustomFieldList = new List<CustomField>();

                    if (credit.CustomFields != null)
                        lineCustomFieldList.AddRange(credit.CustomFields);

                    if (itemLine.CustomFields != null)
                        lineCustomFieldList.AddRange(itemLine.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                    entities.Add(lineEntity);
                }

                // Group lines carry only item, description, quantity and unit.
                for (int i = 0; i < itemGroupLinesCount; i++)
                {
                    var salesGroupLine = credit.ExpenseItemGroupLines[i];
                    VendorCreditEntity lineEntity = (VendorCreditEntity)baseEntity.Clone();
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds one row per component line of each assembly build. The header names the assembly
        /// item, its site, serial or lot number and the build quantities, and each component row
        /// adds LineItem* fields for the part consumed.
        /// </summary>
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

                // Each component row starts from a clone of the build header.
                transfer.ComponentItemLines?.ForEach(componentItemLine =>
                {
                    BuildAssemblyEntity lineEntity = (BuildAssemblyEntity)baseEntity.Clone();
                    lineEntity.LineItem = componentItemLine.Item?.FullName;
                    lineEntity.LineItemInventorySite = componentItemLine.InventorySite?.FullName;
                    lineEntity.LineItemInventorySiteLocation = componentItemLine.InventorySiteLocation?.FullName;
                    lineEntity.LineItemSerialNumber = componentItemLine.SerialNumber;
                    lineEntity.LineItemLotNumber = componentItemLine.LotNumber;
                    lineEntity.LineItemExpirationDateForSerialLotNumber = componentItemLine.ExpirationDateForSerialLotNumber;
                    lineEntity.LineItemDesc = componentItemLine.Desc;
                    lineEntity.LineItemQuantityOnHand = componentItemLine.QuantityOnHand;
                    lineEntity.LineItemQuantityNeeded = componentItemLine.QuantityNeeded;
                    entities.Add(lineEntity);
                });

                // A build with a null or empty component list is exported as its header row.
                if (transfer.ComponentItemLines == null || transfer.ComponentItemLines.Count == 0)
                    entities.Add(baseEntity);
            }

            return entities;
        }

        /// <summary>
        /// True only when the flag is on, the reference exists and its ListID is not null. An empty
        /// ListID still passes; callers then check it against their dictionary before reading it.
        /// </summary>
        public static bool ValidLookUp(bool settings, FieldRefEntity entity)
        {
            return settings && entity != null && entity.ListID != null;
        }

        /// <summary>
        /// Refreshes the shared account-number dictionary, but only when ShowAccountNumber is on.
        /// Every Get* method calls it before formatting accounts, so each export run sees the
        /// current list.
        /// </summary>
        public static void PopulateAllAccounts(ExportSettings settings)
        {
            if (settings.ShowAccountNumber)
            {
                // Fetches the account list with the same single filter value "yes" that the other
                // fetch calls in this class use.
                var accountsList = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string>() { "yes" });
                // Replaces the dictionary as a whole. ToDictionary throws ArgumentException if two
                // accounts share a ListID, and ArgumentNullException if an element is not an
                // Account, because its key would then be null.
                m_accountsDict = accountsList.ToDictionary(x => (x as Dalteren.PRIVERIO.Account).ListID, x => (x as Dalteren.PRIVERIO.Account).AccountNumber);
            }
        }

        /// <summary>
        /// Returns null for a null reference, and otherwise the full name, prefixed by the account
        /// number when showAccountNumer is set and the number is known. An unknown ListID or empty
        /// number leaves the bare name.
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
                    // On a miss, accountNumber stays null, which the check below treats like an
                    // empty number.
                    m_accountsDict.TryGetValue(accountRefEntity.ListID, out accountNumber);
                    if (!string.IsNullOrEmpty(accountNumber))
                    {
                        // Example: number "1200" and name "Checking" give "1200 Checking", with a
                        // single space between them.
                        accountFullName = $"{accountNumber} {accountFullName}";
                    }
                }
            }
            return accountFullName;
        }

        /// <summary>
        /// Fetches the named customers and indexes them by ListID. If two fetched records share a
        /// ListID, the later one replaces the earlier one through the indexer.
        /// </summary>
        public static Dictionary<string, Customer> CustomerMap(List<string> names)
        {
            Dictionary<string, Customer> customerDic = new Dictionary<string, Customer>();
            var customerList = QBService.QBGeneralService.FetchEntityListByName(EntityType.Customer, names, new List<string>() { "yes" });
            // The explicit Customer type in foreach casts each element and throws
            // InvalidCastException for any other type.
            foreach (Customer c in customerList)
            {
                customerDic[c.ListID] = c;
            }
            return customerDic;
        }

        /// <summary>
        /// Fetches the named vendors and indexes them by ListID. A repeated ListID keeps the last
        /// record.
        /// </summary>
        public static Dictionary<string, Vendor> VendorMap(List<string> names)
        {
            Dictionary<string, Vendor> vendorDic = new Dictionary<string, Vendor>();
            var vendorList = QBService.QBGeneralService.FetchEntityListByName(EntityType.Vendor, names, new List<string>() { "yes" });
            foreach (Vendor v in vendorList)
            {
                vendorDic[v.ListID] = v;
            }
            return vendorDic;
        }

        /// <summary>
        /// Fetches records of any entity kind by name and keys them by ListID. FetchPayeeLookup
        /// tells customers and vendors apart by their runtime type.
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
        /// Returns the payee's customer or vendor account number, or null when the payee is
        /// missing, has no ListID, is not in the map, is of another kind, or the matching flag is
        /// off.
        /// </summary>
        public static string FetchPayeeLookup(ExportSettings settings, FieldRefEntity entity, Dictionary<string, ListEntity> entityMap)
        {
            string payeeAccountNumber = null;
            if (entity != null && !string.IsNullOrEmpty(entity.ListID))
            {
                if (entityMap.ContainsKey(entity.ListID))
                {
                    // Compares the exact runtime type name, so only objects whose class is named
                    // exactly "Customer" or "Vendor" get an account number.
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
        /// Returns null except for "qbo" exports where the session country equals
        /// ConstantHelper.USCountryName. In that case it returns one entry, under
        /// ConstantHelper.TaxCode, that maps each sales tax code's Name to its SalesTaxCode record.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> GetLookupMap(ExportSettings settings)
        {
            Dictionary<string, Dictionary<string, object>> lookupMap = null;
            // Both checks are exact, case-sensitive string comparisons.
            if (settings.Type != null && settings.Type == "qbo" && QBService.QBSessionManager.Country == ConstantHelper.USCountryName)
            {
                lookupMap = new Dictionary<string, Dictionary<string, object>>();
                var taxList = QBService.QBGeneralService.FetchEntityList(EntityType.SalesTaxCode, new List<string>() { "yes" });
                Dictionary<string, object> taxMap = new Dictionary<string, object>();
                // Keyed by Name with Add, so two tax codes with the same name throw
                // ArgumentException and stop the export call.
                taxList.ForEach(entity => taxMap.Add((entity as SalesTaxCode).Name, entity as SalesTaxCode));
                lookupMap.Add(ConstantHelper.TaxCode, taxMap);
            }
            return lookupMap;
        }

        #region Tools
        /// <summary>
        /// Every Get* method sends currency full names through CurrencyMapService here, and a null
        /// name passes through the same call.
        /// </summary>
        private static string GetCurrencyCode(string currency)
        {
            return Dalteren.Common.CurrencyMapService.GetCurrencyCodeOrCurrency(currency);
        }

        /// <summary>
        /// Only the exact lower-case text "false" becomes empty; "true", null and any other text
        /// are returned unchanged.
        /// </summary>
        private static string FormateTaxIncluded(string isTaxIncluded)
        {
            return isTaxIncluded == "false" ? string.Empty : isTaxIncluded;
        }

        /// <summary>
        /// Forwards to QBOMapper only when the export type is exactly "qbo"; otherwise the entity
        /// is left untouched. The lookup map defaults to null for callers that have none.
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
        /// Returns a cleaned numeric string, or null for null, empty or unparsable input. Example:
        /// "(1,234.50)" becomes "-1,234.50", then "-1234.50", which parses and is returned. Input
        /// that is empty after cleanup, such as "N/A", or that has two dots, such as "1.2.3", fails
        /// to parse and gives null.
        /// </summary>
        public static string NumberTrim(string amount)
        {
            string value = null;
            if (!string.IsNullOrEmpty(amount))
            {
                amount = CheckAndRemoveBrackets(amount);
                // Keeps only digits, dots and minus signs, so currency symbols, spaces and
                // thousands separators are dropped.
                amount = Regex.Replace(amount, @"[^0-9\.\-]", "");

                try
                {
                    // Parsing only checks the cleaned text; the float itself is discarded, and the
                    // caller receives the cleaned string, not a rounded float.
                    float.Parse(amount, System.Globalization.CultureInfo.InvariantCulture);
                    value = amount;
                }
                catch (FormatException e)
                {
                }
            }

            return value;
        }

        /// <summary>
        /// Turns accounting-style negative amounts into a leading minus sign. It applies only when
        /// the text both starts with "(" and ends with ")"; otherwise the text is returned
        /// unchanged.
        /// </summary>
        private static string CheckAndRemoveBrackets(string str)
        {
            if (str.StartsWith("(") && str.EndsWith(")"))
            {
                // Removes every bracket in the text, not just the outer pair, before the minus
                // sign is added. Example: "(50)" becomes "-50".
                str = str.Replace("(", "").Replace(")", "");
                str = "-" + str;
            }

            return str;
        }
        #endregion
    }
}
