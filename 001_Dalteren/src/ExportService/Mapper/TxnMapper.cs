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
        private static Dictionary<string, string> m_accountsDict;
        /// <summary>
        /// The character class keeps only digits, '.' and '-'; every other character, including
        /// thousands separators and currency signs, is removed.
        /// </summary>
        private static Regex doubleRegex = new Regex(@"[^-0-9.-]");

        /// <summary>
        /// Strips every character except digits, dots and minus signs before parsing, so
        /// "$1,234.50" becomes "1234.50". Null, empty or still unparseable input returns -1000.0 as
        /// a marker value rather than throwing.
        /// </summary>
        public static double ParseDouble(string value)
        {
            double a;
            if (string.IsNullOrEmpty(value))
                return -1000.0;

            value = doubleRegex.Replace(value, string.Empty);

            return double.TryParse(value, out a) ? a : -1000.0;
        }

        /// <summary>
        /// Map Invoice
        /// </summary>
        public static List<PRIVERIOEntity> GetInvoices(List<QBEntity> list, ExportSettings settings)
        {
            List<Invoice> qblist = list.Cast<Invoice>().ToList();
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            Dictionary<string, Customer> dictCustomer = new Dictionary<string, Customer>();

            // lookup map  
            var lookupMap = GetLookupMap(settings);

            // get accountnumber 
            if (settings.CustomerAccountNumber)
            {
                // Builds the lookup from distinct full names, so each customer is fetched once
                // however many invoices it has.
                var qbcustomers = qblist.Select(x => x.Customer?.FullName).Distinct().ToList();
                dictCustomer = CustomerMap(qbcustomers);
            }

            // Must run before the line loops, because the ItemCategory lookup and the account
            // formatting read the dictionary it fills.
            PopulateAllAccounts(settings);
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Invoice);
            foreach (Invoice invoice in list)
            {
                var csv = new InvoiceEntity();
                csv.Id = invoice.TxnID;
                csv.Number = invoice.RefNumber;
                csv.Customer = invoice.Customer?.FullName;
                // The account number replaces the customer's full name only when the option is on,
                // the reference passes ValidLookUp, and the customer was found in the map.
                if (ValidLookUp(settings.CustomerAccountNumber, invoice.Customer) && dictCustomer.ContainsKey(invoice.Customer.ListID))
                {
                    csv.Customer = dictCustomer[invoice.Customer.ListID].AccountNumber;
                }

                csv.InvoiceDate = MapHelper.FormatDate(invoice.TxnDate, settings.DateFormat);
                csv.SalesRep = invoice.SalesRep?.FullName;
                csv.DueDate = MapHelper.FormatDate(invoice.DueDate, settings.DateFormat);
                csv.ShipDate = MapHelper.FormatDate(invoice.ShipDate, settings.DateFormat);
                csv.ShippingMethod = invoice.ShipMethod?.FullName;
                csv.CustomerSalesTax = invoice.CustomerSalesTaxCode?.FullName;
                csv.ItemSalesTax = invoice.ItemSalesTax?.FullName;
                csv.Memo = invoice.Memo;
                csv.ClassName = invoice.Class?.FullName;
                csv.ArName = GetAccountNameAndNumber(invoice.ARAccount, settings.ShowAccountNumber);
                csv.Template = invoice.Template?.FullName;

                // BillAddr 
                csv.BillingAddressLine1 = invoice.BillAddr?.AddrLine1;
                csv.BillingAddressLine2 = invoice.BillAddr?.AddrLine2;
                csv.BillingAddressLine3 = invoice.BillAddr?.AddrLine3;
                csv.BillingAddressLine4 = invoice.BillAddr?.AddrLine4;
                csv.BillingAddressLine5 = invoice.BillAddr?.AddrLine5;
                csv.BillingAddressCity = invoice.BillAddr?.AddrCity;
                csv.BillingAddressState = invoice.BillAddr?.AddrState;
                csv.BillingAddressPostalCode = invoice.BillAddr?.AddrPostalCode;
                csv.BillingAddressCountry = invoice.BillAddr?.AddrCountry;
                csv.BillingAddressNote = invoice.BillAddr?.AddrNote;

                // Ship Addr 
                csv.ShippingAddressLine1 = invoice.ShipAddr?.AddrLine1;
                csv.ShippingAddressLine2 = invoice.ShipAddr?.AddrLine2;
                csv.ShippingAddressLine3 = invoice.ShipAddr?.AddrLine3;
                csv.ShippingAddressLine4 = invoice.ShipAddr?.AddrLine4;
                csv.ShippingAddressLine5 = invoice.ShipAddr?.AddrLine5;
                csv.ShippingAddressCity = invoice.ShipAddr?.AddrCity;
                csv.ShippingAddressState = invoice.ShipAddr?.AddrState;
                csv.ShippingAddressPostalCode = invoice.ShipAddr?.AddrPostalCode;
                csv.ShippingAddressCountry = invoice.ShipAddr?.AddrCountry;
                csv.ShippingAddressNote = invoice.ShipAddr?.AddrNote;

                csv.EnablePrinting = invoice.IsToBePrinted;
                csv.EnableEmail = invoice.IsToBeEmailed;
                csv.Terms = invoice.Terms?.FullName;
                csv.ExchangeRate = invoice.ExchangeRate;
                csv.Note = invoice.CustomerMsg?.FullName;
                csv.ExternalId = invoice.ExternalID;
                csv.Currency = GetCurrencyCode(invoice.Currency?.FullName);
                csv.IsTaxIncluded = FormateTaxIncluded(invoice.IsTaxIncluded);
                csv.Other = invoice.Other;
                csv.PONumber = invoice.PONumber;

                // Only the first linked ReceivePayment is recorded; the loop stops at it.
                foreach (LinkedTxn item in invoice.LinkedTxns)
                {
                    if (item.TxnType == "ReceivePayment")
                    {
                        csv.LinkedTxnPaymentNo = item.RefNumber;
                        break;
                    }
                }

                // A failure here is logged with the three raw strings and does not stop the
                // export. Status and TotalAmount then stay unset for this invoice only.
                try
                {
                    var balance = ParseDouble(NumberTrim(invoice.BalanceRemaining));
                    var subTotal = ParseDouble(NumberTrim(invoice.SubTotal) ?? "0");
                    var totalTax = ParseDouble(NumberTrim(invoice.TotalTax) ?? "0");

                    // With SubTotal 100 and TotalTax 8: a balance of 0 gives "Paid", 108 gives
                    // "Pending", and any other value, such as 50, gives "Partial". The values are
                    // converted to decimals and compared with exact equality.
                    csv.Status = balance == 0 ? "Paid" : (decimal)balance == ((decimal)subTotal + (decimal)totalTax) ? "Pending" : "Partial";
                    csv.TotalAmount = (subTotal + totalTax).ToString();
                }
                catch (Exception exp)
                {
                    LOG.Error(invoice.SubTotal + " , " + invoice.BalanceRemaining + " , " + invoice.TotalTax);
                    LOG.Error(exp);
                }

                csv.TotalTax = invoice.TotalTax;
                csv.TaxPersentage = invoice.TaxPersentage;
                csv.CreatedDate = MapHelper.FormatDateTime(invoice.TimeCreated, settings.DateFormat);
                csv.ModifiedDate = MapHelper.FormatDateTime(invoice.TimeModified, settings.DateFormat);

                // Counts SalesLines and SalesGroupLines rows and decides below whether the bare
                // header row is emitted.
                int counter = 0;

                invoice.SalesLines?.ForEach(a =>
                {
                    // Each line becomes its own row. Cloning copies every header field set above,
                    // so each row repeats the invoice header.
                    var temp = (InvoiceEntity)csv.Clone();
                    temp.LineNumber = a.LineNumber;
                    temp.Item = a.Item?.FullName;
                    // Uses the item's parent name when it has one. Otherwise it reads the item
                    // name from m_accountsDict, which PopulateAllAccounts fills, so that call has
                    // to run before this loop.
                    temp.ItemCategory = a.Item?.ParentRef?.FullName ?? (a.Item?.FullName != null && m_accountsDict.TryGetValue(a.Item.FullName, out var category) ? category : null);
                    temp.Description = a.Description;
                    temp.Rate = a.Rate;
                    temp.Quantity = a.Quantity;
                    temp.UnitOfMeasure = a.UnitOfMeasure;
                    temp.LineAmount = a.Amount;
                    temp.LineSalesTaxCode = a.SalesTaxCode?.FullName;
                    temp.LineClass = a.FieldClass?.FullName;
                    temp.InventorySite = a.InventorySite?.FullName;
                    temp.InventorySiteLocation = a.InventorySiteLocation?.FullName;
                    temp.LineServiceDateOrDateRange = a.ServiceDate;
                    temp.SerialNumber = a.SerialNo;
                    temp.LotNumber = a.LotNo;

                    if (a.CustomFields != null)
                        temp.CustomFields = CFMapper.GetCustomFields(customFields, a.CustomFields);

                    entities.Add(temp);
                    counter++;
                });

                // The group itself produces one row, and then each child line produces a further
                // row.
                invoice.SalesGroupLines?.ForEach(a =>
                {
                    var temp = (InvoiceEntity)csv.Clone();
                    temp.LineNumber = a.LineNumber;
                    temp.Item = a.Item?.FullName;
                    temp.Description = a.Description;
                    temp.Quantity = a.Quantity;
                    temp.UnitOfMeasure = a.UnitOfMeasure;
                    temp.LineAmount = a.TotalAmount;
                    temp.LineSalesTaxCode = a.SalesTaxCode?.FullName;

                    if (a.CustomFields != null)
                        temp.CustomFields = CFMapper.GetCustomFields(customFields, a.CustomFields);

                    entities.Add(temp);
                    counter++;

                    var lines = a.Lines;
                    if (lines != null)
                    {
                        lines.ForEach(L =>
                        {
                            // Clones the group row rather than the header, so a child row keeps
                            // the group's LineSalesTaxCode and custom fields unless the child sets
                            // its own.
                            var temp2 = (InvoiceEntity)temp.Clone();
                            temp2.LineNumber = L.LineNumber;
                            temp2.Item = L.Item?.FullName;
                            temp2.Description = L.Description;
                            temp2.Rate = L.Rate;
                            temp2.Quantity = L.Quantity;
                            temp2.UnitOfMeasure = L.UnitOfMeasure;
                            temp2.LineAmount = L.Amount;

                            if (L.CustomFields != null)
                                temp2.CustomFields = CFMapper.GetCustomFields(customFields, L.CustomFields);

                            entities.Add(temp2);
                        });
                    }
                });

                // Keeps an invoice with no sales lines in the export as a single header-only row.
                if (counter == 0)
                    entities.Add(csv);

            }

            return entities;
        }

        /// <summary>
        /// Get Bill
        /// </summary>
        public static List<PRIVERIOEntity> GetBills(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
            Dictionary<string, Vendor> dictVendor = new Dictionary<string, Vendor>();

            // get accountnumber
            if (settings.VendorAccountNumber)
            {
                var qbvendors = list.Cast<Bill>().ToList().Select(x => x.Vendor?.FullName).Distinct().ToList();
                dictVendor = VendorMap(qbvendors);
            }

            PopulateAllAccounts(settings);
            var customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Bill);
            foreach (Bill bill in list)
            {
                var entity = new BillEntity();
                entity.Id = bill.TxnID;
                entity.Number = bill.RefNumber;
                entity.Vendor = bill.Vendor?.FullName;
                // When the vendor is found, its account number replaces the name and its currency
                // is taken first.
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
                // Called after all header fields are set, so any settings-specific adjustments it
                // makes are copied into every cloned line row below.
                FormateEntitiesForQBO(settings, entity, bill, null);

                entity.HasLinkedTxns = bill.LinkedTxns.Count > 0;

                double totalPaidAmount = 0;
                // Sums the amounts of linked bill payment checks, vendor credits, invoices, credit
                // card charges and purchase orders. LinkedTxnBillPaymentNo ends up holding the
                // last payment check seen.
                foreach (LinkedTxn item in bill.LinkedTxns)
                {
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
                    // The balance is computed only when IsPaid is not exactly "true". For example,
                    // AmountDue 500 minus linked amounts of 200 and 50 gives "250".
                    if (entity.IsPaid != "true")
                    {
                        var total = MapHelper.ConvertToNumber(bill.AmountDue);
                        entity.CurrentBalance = (total - totalPaidAmount).ToString();
                    }
                }
                catch { }

                var expenseAccountC = bill.ExpenseAccountLines?.Count ?? 0;
                var expenseItemC = bill.ExpenseItemLines?.Count ?? 0;
                var expenseItemGroupC = bill.ExpenseItemGroupLines?.Count ?? 0;
                // A bill with no expense, item or item group lines is still exported as one header
                // row.
                if (expenseAccountC + expenseItemC + expenseItemGroupC == 0)
                {
                    entities.Add(entity);
                }

                // Expense Account
                for (var i = 0; i < expenseAccountC; i++)
                {
                    var temp = (BillEntity)entity.Clone();
                    var expAccount = bill.ExpenseAccountLines[i];
                    temp.Account = GetAccountNameAndNumber(expAccount.ExpenseAccount, settings.ShowAccountNumber);
                    temp.ExpAmount = expAccount.Amount;
                    temp.ExpMemo = expAccount.Memo;
                    temp.ExpSalesTaxCode = expAccount.SalesTaxCode?.FullName;
                    temp.ExpCustomer = expAccount.Customer?.FullName;
                    temp.ExpBillableStatus = expAccount.BillableStatus;
                    temp.ExpSalesRep = expAccount.SalesRep?.FullName;
                    temp.ExpClass = expAccount.Class?.FullName;
                    // Header custom fields come first and line custom fields are added after them,
                    // and both lists are passed together to CFMapper for each row.
                    var fieldcustomFields = new List<CustomField>();
                    if (bill.CustomFields != null)
                        fieldcustomFields.AddRange(bill.CustomFields);

                    if (expAccount.CustomFields != null)
                        fieldcustomFields.AddRange(expAccount.CustomFields);

                    temp.CustomFields = CFMapper.GetCustomFields(customFields, fieldcustomFields);

                    entities.Add(temp);
                }

                // Expense Item
                for (var i = 0; i < expenseItemC; i++)
                {
                    var temp = (BillEntity)entity.Clone();
                    var expItem = bill.ExpenseItemLines[i];
                    temp.Item = expItem.Item?.FullName;
                    temp.InventorySite = expItem.InventorySite?.FullName;
                    temp.InventorySiteLocation = expItem.InventorySiteLocation?.FullName;
                    temp.Description = expItem.Description;
                    temp.Rate = expItem.Rate;
                    temp.Quantity = expItem.Quantity;
                    temp.LineAmount = expItem.Amount;
                    temp.LineSalesTaxCode = expItem.SalesTaxCode?.FullName;
                    temp.LineClass = expItem.FieldClass?.FullName;
                    temp.LineCustomer = expItem.Customer?.FullName;
                    temp.LineBillableStatus = expItem.BillableStatus;
                    temp.LineSalesRep = expItem.SalesRep?.FullName;
                    temp.SerialNumber = expItem.SerialNo;
                    temp.LotNumber = expItem.LotNo;
                    temp.UnitOfMeasure = expItem.UnitOfMeasure;
                    var itemFieldcustomFields = new List<CustomField>();
                    if (bill.CustomFields != null)
                        itemFieldcustomFields.AddRange(bill.CustomFields);

                    if (expItem.CustomFields != null)
                        itemFieldcustomFields.AddRange(expItem.CustomFields);

                    temp.CustomFields = CFMapper.GetCustomFields(customFields, itemFieldcustomFields);

                    entities.Add(temp);
                }

                // Expense Item Group
                for (var i = 0; i < expenseItemGroupC; i++)
                {
                    // Item group rows carry only group level values; the lines inside the group
                    // are not expanded.
                    var temp = (BillEntity)entity.Clone();
                    var expItemGroup = bill.ExpenseItemGroupLines[i];
                    temp.Item = expItemGroup.Item?.FullName;
                    temp.Description = expItemGroup.Description;
                    temp.Quantity = expItemGroup.Quantity;
                    temp.LineAmount = expItemGroup.TotalAmount;
                    temp.UnitOfMeasure = expItemGroup.UnitOfMeasure;

                    entities.Add(temp);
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
            Dictionary<string, ListEntity> map = new Dictionary<string, ListEntity>();

            // The payee map is built when either account number option is on, since a payee can be
            // a customer or a vendor.
            if (settings.CustomerAccountNumber || settings.VendorAccountNumber)
            {
                var qbpayess = list.Cast<BillPayment>().ToList().Select(x => x.Payee?.FullName).Distinct().ToList();
                map = NameEntityMap(qbpayess);
            }

            PopulateAllAccounts(settings);
            foreach (BillPayment payment in list)
            {
                var csv = new BillPaymentEntity();
                csv.Id = payment.TxnID;
                csv.Number = payment.RefNumber;
                csv.Payee = payment.Payee?.FullName;
                csv.PayeeAccountNumber = FetchPayeeLookup(settings, payment.Payee, map);

                csv.TxnDate = MapHelper.FormatDate(payment.TxnDate, settings.DateFormat);
                csv.APAccount = GetAccountNameAndNumber(payment.APAccount, settings.ShowAccountNumber);
                // A bank account takes priority, so a payment that has both accounts is reported
                // as "Check". With neither account the method is empty.
                csv.PaymentMethod = payment.BankAccount != null ? "Check" : payment.CreditCardAccount != null ? "CreditCard" : "";
                csv.CreditCardAccount = GetAccountNameAndNumber(payment.CreditCardAccount, settings.ShowAccountNumber);
                csv.BankAccount = GetAccountNameAndNumber(payment.BankAccount, settings.ShowAccountNumber);
                csv.Currency = GetCurrencyCode(payment.Currency?.FullName);
                csv.ExchangeRate = payment.ExchangeRate;
                csv.AmountInHomeCurrency = payment.AmountInHomeCurrency;
                csv.Memo = payment.Memo;
                csv.TotalAmount = payment.TotalAmount;
                csv.IsToBePrinted = payment.IsToBePrinted;
                csv.AddressLine1 = payment.Address?.AddrLine1;
                csv.AddressLine2 = payment.Address?.AddrLine2;
                csv.AddressLine3 = payment.Address?.AddrLine3;
                csv.AddressCity = payment.Address?.AddrCity;
                csv.AddressState = payment.Address?.AddrState;
                csv.AddressCountry = payment.Address?.AddrCountry;
                csv.AddressPostalCode = payment.Address?.AddrPostalCode;
                csv.CreatedDate = MapHelper.FormatDateTime(payment.TimeCreated, settings.DateFormat);
                csv.ModifiedDate = MapHelper.FormatDateTime(payment.TimeModified, settings.DateFormat);
                // Runs before cloning, so its changes appear on every applied transaction row.
                FormateEntitiesForQBO(settings, csv, payment, null);

                // Emits one row per applied transaction. RefNumber, Date and TxnType repeat the
                // applied transaction's values in the AppliedTo columns.
                payment.AppliedToTxns?.ForEach(temp =>
                {
                    var temp1 = (BillPaymentEntity)csv.Clone();
                    temp1.TxnType = temp.TxnType;
                    temp1.Date = temp.TxnDate;
                    temp1.RefNumber = temp.RefNumber;
                    temp1.AppliedToTxnNo = temp.RefNumber;
                    temp1.AppliedToTxnDate = temp.TxnDate;
                    temp1.AppliedToTxnType = temp.TxnType;
                    temp1.AppliedToTxnAmount = temp.Amount;
                    temp1.DiscountAmount = temp.DiscountAmount;
                    entities.Add(temp1);
                });

                // A payment applied to nothing, or with a null list, is exported as its header row
                // alone.
                if (payment.AppliedToTxns == null || payment.AppliedToTxns.Count == 0)
                {
                    entities.Add(csv);
                }
            }

            return entities;
        }
    }
}
