/*
 * Turns exported invoices, bills and bill payments into flat export rows, with one row per
 * transaction line or applied transaction. Each Get method first builds an optional
 * name-to-account-number lookup from the distinct customer, vendor or payee names, then calls
 * PopulateAllAccounts. It then fills one header entity per transaction and clones it for each
 * line, so every line row carries the header fields. A transaction with no lines still yields its
 * bare header row. Invoice mapping also reads the shared static m_accountsDict for item
 * categories, and it uses ParseDouble to derive a payment status from cleaned amount strings.
 */
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ExportService.Mapper
{
    public partial class TxnMapper
    {
        private static readonly SystemLogger LOG = new SystemLogger(typeof(TxnMapper));
        /// <summary>
        /// Static, so one dictionary is shared by every call and thread. GetInvoices looks up item
        /// full names in it when a sales line's item has no parent, so it must be non-null before
        /// any invoice with sales lines is mapped, or TryGetValue throws.
        /// </summary>
        private static Dictionary<string, string> m_accountsDict;
        /// <summary>
        /// Matches every character that is not a minus sign, digit or dot. ParseDouble deletes
        /// those matches, so only signs, digits and dots survive.
        /// </summary>
        private static Regex doubleRegex = new Regex(@"[^-0-9.-]");

        /// <summary>
        /// Cleans a numeric string and parses it. For example, "1,234.50 USD" loses the comma,
        /// space and letters and becomes "1234.50", which parses to 1234.5. Parsing uses
        /// double.TryParse with the current culture's number format.
        /// </summary>
        public static double ParseDouble(string value)
        {
            double a;
            // Null or empty input returns -1000.0 without touching the regex.
            if (string.IsNullOrEmpty(value))
                return -1000.0;

            value = doubleRegex.Replace(value, string.Empty);

            // Input that still fails to parse after cleaning, such as "--5" or "1.2.3", also
            // returns -1000.0 rather than throwing.
            return double.TryParse(value, out a) ? a : -1000.0;
        }

        /// <summary>
        /// Map Invoice
        /// </summary>
        public static List<PRIVERIOEntity> GetInvoices(List<QBEntity> list, ExportSettings settings)
        {
            // Cast throws InvalidCastException if any element is not an Invoice. The foreach below
            // casts in the same way.
            List<Invoice> invoiceList = list.Cast<Invoice>().ToList();
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            // Starts empty, so the ContainsKey check in the loop is simply false when customer
            // account numbers are off.
            Dictionary<string, Customer> dictCustomer = new Dictionary<string, Customer>();

            // lookup map  
            var lookupMap = GetLookupMap(settings);

            // get accountnumber 
            if (settings.CustomerAccountNumber)
            {
                // Customers without a reference contribute null, and Distinct keeps just one null,
                // so each name is sent to CustomerMap once.
                var customerNames = invoiceList.Select(x => x.Customer?.FullName).Distinct().ToList();
                dictCustomer = CustomerMap(customerNames);
            }

            PopulateAllAccounts(settings);
            // Fetched once per call and passed to every CFMapper.GetCustomFields call below, so
            // every line maps its custom fields against the same definitions.
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Invoice);
            foreach (Invoice invoice in list)
            {
                var baseEntity = new InvoiceEntity();
                baseEntity.Id = invoice.TxnID;
                baseEntity.Number = invoice.RefNumber;
                baseEntity.Customer = invoice.Customer?.FullName;
                // The Customer column is replaced by the account number only when the setting is
                // on, the lookup is valid and the map has this customer's ListID. Otherwise the
                // full name set just above remains.
                if (ValidLookUp(settings.CustomerAccountNumber, invoice.Customer) && dictCustomer.ContainsKey(invoice.Customer.ListID))
                {
                    baseEntity.Customer = dictCustomer[invoice.Customer.ListID].AccountNumber;
                }

                baseEntity.InvoiceDate = MapHelper.FormatDate(invoice.TxnDate, settings.DateFormat);
                baseEntity.SalesRep = invoice.SalesRep?.FullName;
                baseEntity.DueDate = MapHelper.FormatDate(invoice.DueDate, settings.DateFormat);
                baseEntity.ShipDate = MapHelper.FormatDate(invoice.ShipDate, settings.DateFormat);
                baseEntity.ShippingMethod = invoice.ShipMethod?.FullName;
                baseEntity.CustomerSalesTax = invoice.CustomerSalesTaxCode?.FullName;
                baseEntity.ItemSalesTax = invoice.ItemSalesTax?.FullName;
                baseEntity.Memo = invoice.Memo;
                baseEntity.ClassName = invoice.Class?.FullName;
                // Uses the same ShowAccountNumber switch as the bill and bill-payment account
                // columns.
                baseEntity.ArName = GetAccountNameAndNumber(invoice.ARAccount, settings.ShowAccountNumber);
                baseEntity.Template = invoice.Template?.FullName;

                // BillAddr 
                baseEntity.BillingAddressLine1 = invoice.BillAddr?.AddrLine1;
                baseEntity.BillingAddressLine2 = invoice.BillAddr?.AddrLine2;
                baseEntity.BillingAddressLine3 = invoice.BillAddr?.AddrLine3;
                baseEntity.BillingAddressLine4 = invoice.BillAddr?.AddrLine4;
                baseEntity.BillingAddressLine5 = invoice.BillAddr?.AddrLine5;
                baseEntity.BillingAddressCity = invoice.BillAddr?.AddrCity;
                baseEntity.BillingAddressState = invoice.BillAddr?.AddrState;
                baseEntity.BillingAddressPostalCode = invoice.BillAddr?.AddrPostalCode;
                baseEntity.BillingAddressCountry = invoice.BillAddr?.AddrCountry;
                baseEntity.BillingAddressNote = invoice.BillAddr?.AddrNote;

                // Ship Addr 
                baseEntity.ShippingAddressLine1 = invoice.ShipAddr?.AddrLine1;
                baseEntity.ShippingAddressLine2 = invoice.ShipAddr?.AddrLine2;
                baseEntity.ShippingAddressLine3 = invoice.ShipAddr?.AddrLine3;
                baseEntity.ShippingAddressLine4 = invoice.ShipAddr?.AddrLine4;
                baseEntity.ShippingAddressLine5 = invoice.ShipAddr?.AddrLine5;
                baseEntity.ShippingAddressCity = invoice.ShipAddr?.AddrCity;
                baseEntity.ShippingAddressState = invoice.ShipAddr?.AddrState;
                baseEntity.ShippingAddressPostalCode = invoice.ShipAddr?.AddrPostalCode;
                baseEntity.ShippingAddressCountry = invoice.ShipAddr?.AddrCountry;
                baseEntity.ShippingAddressNote = invoice.ShipAddr?.AddrNote;

                baseEntity.EnablePrinting = invoice.IsToBePrinted;
                baseEntity.EnableEmail = invoice.IsToBeEmailed;
                baseEntity.Terms = invoice.Terms?.FullName;
                baseEntity.ExchangeRate = invoice.ExchangeRate;
                baseEntity.Note = invoice.CustomerMsg?.FullName;
                baseEntity.ExternalId = invoice.ExternalID;
                baseEntity.Currency = GetCurrencyCode(invoice.Currency?.FullName);
                baseEntity.IsTaxIncluded = FormateTaxIncluded(invoice.IsTaxIncluded);
                baseEntity.Other = invoice.Other;
                baseEntity.PONumber = invoice.PONumber;

                // Assumes LinkedTxns is non-null. The break keeps the ref number of the first
                // ReceivePayment link, and later payments are ignored.
                foreach (LinkedTxn item in invoice.LinkedTxns)
                {
                    if (item.TxnType == "ReceivePayment")
                    {
                        baseEntity.LinkedTxnPaymentNo = item.RefNumber;
                        break;
                    }
                }

                try
                {
                    // SubTotal and TotalTax fall back to "0" when NumberTrim yields null.
                    // BalanceRemaining has no fallback, so a null there reaches ParseDouble and
                    // becomes -1000.0.
                    var balance = ParseDouble(NumberTrim(invoice.BalanceRemaining));
                    var subTotal = ParseDouble(NumberTrim(invoice.SubTotal) ?? "0");
                    var totalTax = ParseDouble(NumberTrim(invoice.TotalTax) ?? "0");

                    // With SubTotal 100 and TotalTax 8: a balance of 0 gives "Paid", 108 gives
                    // "Pending", and any other value, such as 50, gives "Partial". The values are
                    // converted to decimals and compared with exact equality.
                    baseEntity.Status = balance == 0 ? "Paid" : (decimal)balance == ((decimal)subTotal + (decimal)totalTax) ? "Pending" : "Partial";
                    // The sum is written with the default double ToString, so 100 plus 8 gives
                    // "108".
                    baseEntity.TotalAmount = (subTotal + totalTax).ToString();
                }
                catch (Exception exp)
                {
                    // The decimal casts throw OverflowException for values outside the decimal
                    // range, such as an infinity from a huge exponent. The raw strings and the
                    // exception are logged, Status and TotalAmount stay unset for this invoice,
                    // and mapping continues.
                    LOG.Error(invoice.SubTotal + " , " + invoice.BalanceRemaining + " , " + invoice.TotalTax);
                    LOG.Error(exp);
                }

                // The raw TotalTax string is kept as given, separate from the parsed value used
                // above.
                baseEntity.TotalTax = invoice.TotalTax;
                baseEntity.TaxPersentage = invoice.TaxPersentage;
                baseEntity.CreatedDate = MapHelper.FormatDateTime(invoice.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(invoice.TimeModified, settings.DateFormat);

                // Counts SalesLines and SalesGroupLines rows and decides below whether the bare
                // header row is emitted.
                int counter = 0;

                invoice.SalesLines?.ForEach(salesLine =>
                {
                    // Each sales line starts from a clone of the fully filled header, so the
                    // header columns repeat on every line row and the base entity is left
                    // unchanged.
                    var lineEntity = (InvoiceEntity)baseEntity.Clone();
                    lineEntity.LineNumber = salesLine.LineNumber;
                    lineEntity.Item = salesLine.Item?.FullName;
                    // Prefers the item's parent name. Failing that, it uses the m_accountsDict
                    // entry for the item's full name, and otherwise null. For example, an item
                    // "Bolt" with parent "Parts" gets "Parts" without any dictionary lookup.
                    lineEntity.ItemCategory = salesLine.Item?.ParentRef?.FullName ?? (salesLine.Item?.FullName != null && m_accountsDict.TryGetValue(salesLine.Item.FullName, out var category) ? category : null);
                    lineEntity.Description = salesLine.Description;
                    lineEntity.Rate = salesLine.Rate;
                    lineEntity.Quantity = salesLine.Quantity;
                    lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesLine.Amount;
                    lineEntity.LineSalesTaxCode = salesLine.SalesTaxCode?.FullName;
                    lineEntity.LineClass = salesLine.FieldClass?.FullName;
                    lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                    lineEntity.LineServiceDateOrDateRange = salesLine.ServiceDate;
                    lineEntity.SerialNumber = salesLine.SerialNo;
                    lineEntity.LotNumber = salesLine.LotNo;

                    // Line custom fields are mapped only when the line has them. Otherwise the row
                    // keeps whatever the header clone carried.
                    if (salesLine.CustomFields != null)
                        lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, salesLine.CustomFields);

                    entities.Add(lineEntity);
                    counter++;
                });

                invoice.SalesGroupLines?.ForEach(salesGroupLine =>
                {
                    // A group line gets its own row. TotalAmount fills LineAmount because a group
                    // has no single Amount.
                    var lineEntity = (InvoiceEntity)baseEntity.Clone();
                    lineEntity.LineNumber = salesGroupLine.LineNumber;
                    lineEntity.Item = salesGroupLine.Item?.FullName;
                    lineEntity.Description = salesGroupLine.Description;
                    lineEntity.Quantity = salesGroupLine.Quantity;
                    lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                    lineEntity.LineAmount = salesGroupLine.TotalAmount;
                    lineEntity.LineSalesTaxCode = salesGroupLine.SalesTaxCode?.FullName;

                    if (salesGroupLine.CustomFields != null)
                        lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, salesGroupLine.CustomFields);

                    entities.Add(lineEntity);
                    counter++;

                    // Child rows are cloned from the group row, not the header, so they inherit
                    // group values such as LineSalesTaxCode unless they overwrite them. They do
                    // not bump counter, but a group row has always been counted before its
                    // children.
                    var lines = salesGroupLine.Lines;
                    if (lines != null)
                    {
                        lines.ForEach(childLine =>
                        {
                            var childLineEntity = (InvoiceEntity)lineEntity.Clone();
                            childLineEntity.LineNumber = childLine.LineNumber;
                            childLineEntity.Item = childLine.Item?.FullName;
                            childLineEntity.Description = childLine.Description;
                            childLineEntity.Rate = childLine.Rate;
                            childLineEntity.Quantity = childLine.Quantity;
                            childLineEntity.UnitOfMeasure = childLine.UnitOfMeasure;
                            childLineEntity.LineAmount = childLine.Amount;

                            if (childLine.CustomFields != null)
                                childLineEntity.CustomFields = CFMapper.GetCustomFields(customFields, childLine.CustomFields);

                            entities.Add(childLineEntity);
                        });
                    }
                });

                // The bare header is emitted only when no sales or group rows were added, so each
                // invoice yields at least one row.
                if (counter == 0)
                    entities.Add(baseEntity);

            }

            return entities;
        }

        /// <summary>
        /// Get Bill
        /// </summary>
        public static List<PRIVERIOEntity> GetBills(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            // Starts empty, so the ContainsKey check below is false when vendor account numbers
            // are off.
            Dictionary<string, Vendor> dictVendor = new Dictionary<string, Vendor>();

            // get accountnumber
            if (settings.VendorAccountNumber)
            {
                // Bills without a vendor add a single null name after Distinct.
                var vendorNames = list.Cast<Bill>().ToList().Select(x => x.Vendor?.FullName).Distinct().ToList();
                dictVendor = VendorMap(vendorNames);
            }

            PopulateAllAccounts(settings);
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Bill);
            foreach (Bill bill in list)
            {
                var entity = new BillEntity();
                entity.Id = bill.TxnID;
                entity.Number = bill.RefNumber;
                entity.Vendor = bill.Vendor?.FullName;
                // The vendor account number replaces the name only when the setting is on, the
                // lookup is valid and the map holds the vendor's ListID.
                if (ValidLookUp(settings.VendorAccountNumber, bill.Vendor) && dictVendor.ContainsKey(bill.Vendor.ListID))
                {
                    entity.Vendor = dictVendor[bill.Vendor.ListID].AccountNumber;
                    entity.Currency = GetCurrencyCode(dictVendor[bill.Vendor.ListID].Currency?.FullName);
                }

                entity.VendorAddressLine1 = bill.VendorAddress?.AddrLine1;
                entity.VendorAddressLine2 = bill.VendorAddress?.AddrLine2;
                entity.VendorAddressLine3 = bill.VendorAddress?.AddrLine3;
                entity.VendorAddressLine4 = bill.VendorAddress?.AddrLine4;
                entity.VendorAddressLine5 = bill.VendorAddress?.AddrLine5;
                entity.VendorAddressCity = bill.VendorAddress?.AddrCity;
                entity.VendorAddressState = bill.VendorAddress?.AddrState;
                entity.VendorAddressCountry = bill.VendorAddress?.AddrCountry;
                entity.VendorAddressPostalCode = bill.VendorAddress?.AddrPostalCode;
                entity.APAccount = GetAccountNameAndNumber(bill.APAccount, settings.ShowAccountNumber);
                entity.TxnDate = MapHelper.FormatDate(bill.TxnDate, settings.DateFormat);
                entity.DueDate = MapHelper.FormatDate(bill.DueDate, settings.DateFormat);
                entity.Terms = bill.Terms?.FullName;
                entity.Memo = bill.Memo;
                entity.IsPaid = bill.IsPaid;
                entity.OpenAmount = bill.OpenAmount;
                entity.Currency = GetCurrencyCode(bill.Currency?.FullName);
                entity.ExchangeRate = bill.ExchangeRate;
                entity.AmountInHomeCurrency = bill.AmountInHomeCurrency;
                entity.IsTaxIncluded = FormateTaxIncluded(bill.IsTaxIncluded);
                entity.VendorSalesTaxCode = bill.SalesTaxCode?.FullName;
                entity.CreatedDate = MapHelper.FormatDateTime(bill.TimeCreated, settings.DateFormat);
                entity.ModifiedDate = MapHelper.FormatDateTime(bill.TimeModified, settings.DateFormat);
                // Runs after every header field is filled and before any line is cloned, so any
                // change it makes to entity reaches every line row.
                FormateEntitiesForQBO(settings, entity, bill, null);

                // Assumes LinkedTxns is non-null, as does the loop below.
                entity.HasLinkedTxns = bill.LinkedTxns.Count > 0;

                // Sums check payments plus credits and other linked documents. For example, a
                // BillPaymentCheck of 200 and a VendorCredit of 50 give 250.
                double totalPaidAmount = 0;
                foreach (LinkedTxn item in bill.LinkedTxns)
                {
                    // There is no break, so when several checks are linked the last one's ref
                    // number is kept and every check's amount is added.
                    if (item.TxnType == "BillPaymentCheck")
                    {
                        entity.LinkedTxnBillPaymentNo = item.RefNumber;
                        totalPaidAmount += MapHelper.ConvertToNumber(item.Amount);
                    }

                    if (item.TxnType == "VendorCredit" || item.TxnType == "Invoice" || item.TxnType == "CreditCardCharge" || item.TxnType == "PurchaseOrder")
                    {
                        totalPaidAmount += MapHelper.ConvertToNumber(item.Amount);
                    }
                }

                try
                {
                    // The comparison is a case-sensitive string check, so any IsPaid value other
                    // than exactly "true" gets a balance. For example, AmountDue "500" minus 250
                    // paid gives CurrentBalance "250".
                    if (entity.IsPaid != "true")
                    {
                        var total = MapHelper.ConvertToNumber(bill.AmountDue);
                        entity.CurrentBalance = (total - totalPaidAmount).ToString();
                    }
                }
                catch { }

                // Missing line lists count as zero, so the header-only check and the loops below
                // both treat null as empty.
                var accountsCount = bill.ExpenseAccountLines?.Count ?? 0;
                var itemLinesCount = bill.ExpenseItemLines?.Count ?? 0;
                var itemGroupLinesCount = bill.ExpenseItemGroupLines?.Count ?? 0;
                // The bare header is added only for a bill with no expense, item or group lines,
                // so each bill yields at least one row.
                if (accountsCount + itemLinesCount + itemGroupLinesCount == 0)
                {
                    entities.Add(entity);
                }

                // Expense Account
                for (var i = 0; i < accountsCount; i++)
                {
                    var lineEntity = (BillEntity)entity.Clone();
                    var expAccount = bill.ExpenseAccountLines[i];
                    lineEntity.Account = GetAccountNameAndNumber(expAccount.ExpenseAccount, settings.ShowAccountNumber);
                    lineEntity.ExpAmount = expAccount.Amount;
                    lineEntity.ExpMemo = expAccount.Memo;
                    lineEntity.ExpSalesTaxCode = expAccount.SalesTaxCode?.FullName;
                    lineEntity.ExpCustomer = expAccount.Customer?.FullName;
                    lineEntity.ExpBillableStatus = expAccount.BillableStatus;
                    lineEntity.ExpSalesRep = expAccount.SalesRep?.FullName;
                    lineEntity.ExpClass = expAccount.Class?.FullName;
                    // Bill-level custom fields come first, then the line's own, and both are
                    // mapped together for each expense account row.
                    var fieldcustomFields = new List<CustomField>();
                    if (bill.CustomFields != null)
                        fieldcustomFields.AddRange(bill.CustomFields);

                    if (expAccount.CustomFields != null)
                        fieldcustomFields.AddRange(expAccount.CustomFields);

                    // Always assigned here, even when both lists are empty, which replaces
                    // whatever the header clone held.
                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, fieldcustomFields);

                    entities.Add(lineEntity);
                }

                // Expense Item
                for (var i = 0; i < itemLinesCount; i++)
                {
                    var lineEntity = (BillEntity)entity.Clone();
                    var expItem = bill.ExpenseItemLines[i];
                    lineEntity.Item = expItem.Item?.FullName;
                    lineEntity.InventorySite = expItem.InventorySite?.FullName;
                    lineEntity.InventorySiteLocation = expItem.InventorySiteLocation?.FullName;
                    lineEntity.Description = expItem.Description;
                    lineEntity.Rate = expItem.Rate;
                    lineEntity.Quantity = expItem.Quantity;
                    lineEntity.LineAmount = expItem.Amount;
                    lineEntity.LineSalesTaxCode = expItem.SalesTaxCode?.FullName;
                    lineEntity.LineClass = expItem.FieldClass?.FullName;
                    lineEntity.LineCustomer = expItem.Customer?.FullName;
                    lineEntity.LineBillableStatus = expItem.BillableStatus;
                    lineEntity.LineSalesRep = expItem.SalesRep?.FullName;
                    lineEntity.SerialNumber = expItem.SerialNo;
                    lineEntity.LotNumber = expItem.LotNo;
                    lineEntity.UnitOfMeasure = expItem.UnitOfMeasure;
                    // Same merge as for expense account rows: bill fields first, then item line
                    // fields.
                    var itemFieldcustomFields = new List<CustomField>();
                    if (bill.CustomFields != null)
                        itemFieldcustomFields.AddRange(bill.CustomFields);

                    if (expItem.CustomFields != null)
                        itemFieldcustomFields.AddRange(expItem.CustomFields);

                    lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, itemFieldcustomFields);

                    entities.Add(lineEntity);
                }

                // Expense Item Group
                for (var i = 0; i < itemGroupLinesCount; i++)
                {
                    // Group rows carry only item, description, quantity, total amount and unit. No
                    // custom fields or child lines are mapped for them.
                    var lineEntity = (BillEntity)entity.Clone();
                    var expItemGroup = bill.ExpenseItemGroupLines[i];
                    lineEntity.Item = expItemGroup.Item?.FullName;
                    lineEntity.Description = expItemGroup.Description;
                    lineEntity.Quantity = expItemGroup.Quantity;
                    lineEntity.LineAmount = expItemGroup.TotalAmount;
                    lineEntity.UnitOfMeasure = expItemGroup.UnitOfMeasure;

                    entities.Add(lineEntity);
                }
            }

            return entities;
        }

        /// <summary>
        /// Get BillPayment
        /// </summary>
        public static List<PRIVERIOEntity> GetBillPayments(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.BillPayment);
            // Starts empty, and it is filled only when either the customer or vendor
            // account-number setting is on, because a payee can be either kind of name.
            Dictionary<string, ListEntity> payeeMap = new Dictionary<string, ListEntity>();

            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                // Null payee names collapse into one entry after Distinct.
                var payeeNames = list.Cast<BillPayment>().ToList().Select(x => x.Payee?.FullName).Distinct().ToList();
                payeeMap = NameEntityMap(payeeNames);
            }

            PopulateAllAccounts(settings);
            foreach (BillPayment payment in list)
            {
                var baseEntity = new BillPaymentEntity();
                baseEntity.Id = payment.TxnID;
                baseEntity.Number = payment.RefNumber;
                baseEntity.Payee = payment.Payee?.FullName;
                // The payee name and its account number are kept in separate columns, unlike
                // invoices and bills, which overwrite the name.
                baseEntity.PayeeAccountNumber = FetchPayeeLookup(settings, payment.Payee, payeeMap);

                baseEntity.TxnDate = MapHelper.FormatDate(payment.TxnDate, settings.DateFormat);
                baseEntity.APAccount = GetAccountNameAndNumber(payment.APAccount, settings.ShowAccountNumber);
                // A bank account takes precedence: a payment with both accounts is labelled
                // "Check", and one with neither gets an empty string.
                baseEntity.PaymentMethod = payment.BankAccount != null ? "Check" : payment.CreditCardAccount != null ? "CreditCard" : "";
                baseEntity.CreditCardAccount = GetAccountNameAndNumber(payment.CreditCardAccount, settings.ShowAccountNumber);
                baseEntity.BankAccount = GetAccountNameAndNumber(payment.BankAccount, settings.ShowAccountNumber);
                baseEntity.Currency = GetCurrencyCode(payment.Currency?.FullName);
                baseEntity.ExchangeRate = payment.ExchangeRate;
                baseEntity.AmountInHomeCurrency = payment.AmountInHomeCurrency;
                baseEntity.Memo = payment.Memo;
                baseEntity.TotalAmount = payment.TotalAmount;
                baseEntity.IsToBePrinted = payment.IsToBePrinted;
                baseEntity.AddressLine1 = payment.Address?.AddrLine1;
                baseEntity.AddressLine2 = payment.Address?.AddrLine2;
                baseEntity.AddressLine3 = payment.Address?.AddrLine3;
                baseEntity.AddressCity = payment.Address?.AddrCity;
                baseEntity.AddressState = payment.Address?.AddrState;
                baseEntity.AddressCountry = payment.Address?.AddrCountry;
                baseEntity.AddressPostalCode = payment.Address?.AddrPostalCode;
                baseEntity.CreatedDate = MapHelper.FormatDateTime(payment.TimeCreated, settings.DateFormat);
                baseEntity.ModifiedDate = MapHelper.FormatDateTime(payment.TimeModified, settings.DateFormat);
                FormateEntitiesForQBO(settings, baseEntity, payment, null);

                // One row per applied transaction. Each row copies the applied ref number, date
                // and type into both the plain columns and the AppliedTo columns.
                payment.AppliedToTxns?.ForEach(appliedTxn =>
                {
                    var lineEntity = (BillPaymentEntity)baseEntity.Clone();
                    lineEntity.TxnType = appliedTxn.TxnType;
                    lineEntity.Date = appliedTxn.TxnDate;
                    lineEntity.RefNumber = appliedTxn.RefNumber;
                    lineEntity.AppliedToTxnNo = appliedTxn.RefNumber;
                    lineEntity.AppliedToTxnDate = appliedTxn.TxnDate;
                    lineEntity.AppliedToTxnType = appliedTxn.TxnType;
                    lineEntity.AppliedToTxnAmount = appliedTxn.Amount;
                    lineEntity.DiscountAmount = appliedTxn.DiscountAmount;
                    entities.Add(lineEntity);
                });

                // The header row is added only when there are no applied transactions, whether the
                // list is null or empty, so each payment yields at least one row.
                if (payment.AppliedToTxns == null || payment.AppliedToTxns.Count == 0)
                {
                    entities.Add(baseEntity);
                }
            }

            return entities;
        }
    }
}
