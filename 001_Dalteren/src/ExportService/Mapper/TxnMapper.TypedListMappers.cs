/*
 * Turns lists of invoices, bill payments, bills, credit memos, card charges and credits, checks,
 * deposits, estimates and inventory adjustments into flat export rows, usually one PRIVERIOEntity
 * per line. Most mappers build a header entity from the transaction's own fields, then Clone it
 * once per line and overwrite the line columns, so every row repeats the header values. Invoices
 * and credit memos take two paths chosen by settings.QBCompanyType: the Premier_US path maps sales
 * lines as given, while the other path first splits each account-bearing sales line into one line
 * per amount entry and may replace the header account with a name found through
 * GetLastAccountFromPath. Sales-line rows merge transaction and line custom fields and pass
 * through FormateEntitiesForQBO before they are added. Static state set up in the type
 * initializer, including the m_accountsDict cache used by the account lookup, lasts for the whole
 * process and is shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using static ExportService.Mapper.CFMapper;
using static ExportService.Mapper.ListMapper;
using static ExportService.Mapper.MapHelper;


namespace ExportService.Mapper
{
    public partial class TxnMapper
    {
        /// <summary>
        /// The type initializer runs once, before the first use of TxnMapper, so the logger, the
        /// account cache and the number pattern exist before any mapper runs; an exception here
        /// would make every later access to the type fail with TypeInitializationException.
        /// </summary>
        static TxnMapper()
        {
            LOG = Dalteren.Common.SystemLogger.getLogger(typeof(TxnMapper));
            // Maps a lookup key to its resolved account text for the life of the process, using
            // the default ordinal, case-sensitive key comparison, so "Bank" and "bank" are cached
            // separately; no method here removes entries.
            m_accountsDict = new Dictionary<string, string>();
            // The pattern takes an optional sign, optional integer digits, an optional point and
            // at least one digit, then an optional exponent with an uppercase E. It is anchored
            // only at the end, so "-3.25" and "1.5E-3" match, and "abc12" matches too because a
            // numeric tail is enough.
            doubleRegex = new Regex(@"[-+]?\d*\.?\d+(E[-+]?\d+)?$");
        }
        public static List<PRIVERIOEntity> Invoices(ExportSettings settings, List<Invoice> invoices, List<CustomField> customFields, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            // Rows collect across all invoices in input order; within one invoice its sales-line
            // rows come before its group-line rows.
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            // Premier_US companies use the sales lines as they arrive; every other company type
            // takes the else branch, which splits account lines and may rewrite the deposit
            // account.
            if (settings.QBCompanyType == QBSaaSclassificationENUM.Premier_US)
            {
                foreach (var invoice in invoices)
                {
                    // The header entity is never added itself and only serves as the template
                    // cloned for each line, so an invoice whose SalesLines and SalesGroupLines are
                    // both null yields no rows. ShipAddress is empty when there is no address,
                    // Combine() when UseStructuredAddress is set, and otherwise Combine(true, ...)
                    // with the address's country code. Both account columns go through the
                    // extension form that also takes settings.AccountFormat.
                    var entity = new InvoiceEntity
                    {
                        //export header fields
                        Type = Get(invoice, s => s.Customer?.FullName),
                        Customer = invoice.Customer?.FullName,
                        InvoiceDate = FormatDate(invoice.TxnDate, settings.DateFormat),
                        InvoiceNumber = invoice.RefNumber,
                        PONumber = invoice.PONumber,
                        Terms = invoice.Terms?.FullName,
                        DueDate = FormatDate(invoice.DueDate, settings.DateFormat),
                        SalesRep = invoice.SalesRep?.FullName,
                        FOB = invoice.FOB,
                        Ship = invoice.Ship,
                        ShipDate = FormatDate(invoice.ShipDate, settings.DateFormat),
                        ShippingMethod = invoice.ShippingMethod?.FullName,
                        Memo = invoice.Memo,
                        CustomerMemo = invoice.CustomerMessage?.FullName,
                        SalesTaxCode = invoice.CustomerSalesTaxCode?.FullName,
                        ShipAddress = (invoice.ShipAddress is null) ? 
                            string.Empty : 
                            settings.UseStructuredAddress ? invoice.ShipAddress.Combine() : invoice.ShipAddress.Combine(true, invoice.ShipAddress.CountryCode()),
                        DepositToAccount =
                            invoice.DepositToAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                                settings.AccountFormat),
                        ARAccount = invoice.ARAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                            settings.AccountFormat),
                    };

                    // The header mapping gets a fresh copy of the definition list, while the
                    // per-line call below passes customFields itself; both read the same
                    // definitions.
                    if (invoice.CustomFields != null)
                    {
                        entity.CustomFields = GetCustomFields(new List<CustomField>(customFields), invoice.CustomFields);
                    }

                    if (invoice.SalesLines != null)
                    {
                        // Counts the rows emitted from this invoice's sales lines. Only the first
                        // row (counter 0) keeps TotalTax, TaxPersentage and TotalAmount, so
                        // invoice totals show once instead of on every row; with three lines, row
                        // 1 has the totals and rows 2 and 3 have null.
                        int counter = 0;
                        foreach (var salesLine in invoice.SalesLines)
                        {
                            // Clone gives each row its own starting copy of the header values; the
                            // cast needs Clone to return an InvoiceEntity at run time, or it
                            // throws InvalidCastException.
                            var lineEntity = (InvoiceEntity)entity.Clone();
                            lineEntity.Item = salesLine.Item?.FullName;
                            lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                            lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                            lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                            lineEntity.Description = salesLine.Description;
                            // A non-null Rate always wins, even when it is empty; only a null Rate
                            // falls back to RatePercent with a percent sign. For example Rate null
                            // and RatePercent "7.5" give "7.5%", while a null or empty RatePercent
                            // gives an empty string.
                            lineEntity.Rate = salesLine.Rate ??
                                              (string.IsNullOrEmpty(salesLine.RatePercent)
                                                  ? string.Empty
                                                  : $"{salesLine.RatePercent}%");
                            lineEntity.Quantity = salesLine.Quantity;
                            lineEntity.Amount = salesLine.Amount;
                            lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                            lineEntity.Class = salesLine.FieldClass?.FullName;
                            lineEntity.ServiceDate = FormatDate(salesLine.ServiceDate, settings.DateFormat);
                            lineEntity.Other1 = salesLine.Other1;
                            lineEntity.Other2 = salesLine.Other2;
                            lineEntity.LotNumber = salesLine.LotNo;
                            lineEntity.SerialNumber = salesLine.SerialNo;

                            // Transaction-level custom fields go in before line-level ones, so the
                            // combined list handed to GetCustomFields has header values first; a
                            // field present at both levels appears twice in this list.
                            var lineCustomFieldList = new List<Dalteren.PRIVERIO.CustomField>();
                            if (invoice.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(invoice.CustomFields);
                            }

                            if (salesLine.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(salesLine.CustomFields);
                            }


                            lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);

                            // Runs after the custom-field mapping and before
                            // FormateEntitiesForQBO, so that call already sees the cleared totals
                            // on every row but the first.
                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            // FormateEntitiesForQBO receives the row, the source invoice and
                            // lookupMap before the row is added, so whatever it sets on the row is
                            // what gets exported.
                            FormateEntitiesForQBO(settings, lineEntity, invoice, lookupMap);
                            entities.Add(lineEntity);
                            counter++;
                        }
                    }

                    // Group lines keep their own counter from zero. These rows copy only item,
                    // quantity, unit of measure and total amount onto the header clone; they skip
                    // the line custom-field merge and FormateEntitiesForQBO, so they keep whatever
                    // custom fields the header clone carries.
                    if (invoice.SalesGroupLines != null)
                    {
                        int counter = 0;
                        foreach (var salesGroupLine in invoice.SalesGroupLines)
                        {
                            var lineEntity = (InvoiceEntity)entity.Clone();
                            lineEntity.Item = salesGroupLine.Item?.FullName;
                            lineEntity.Quantity = salesGroupLine.Quantity;
                            lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                            // A group row's Amount is the group's TotalAmount.
                            lineEntity.Amount = salesGroupLine.TotalAmount;


                            entities.Add(lineEntity);
                            counter++;
                        }
                    }


                }
            }
            else
            {
                // Here sales lines are rewritten and split first, the deposit account is resolved
                // next, and only then is the header built, because every row is cloned from a
                // header that must already hold the resolved account.
                foreach (var invoice in invoices)
                {
                    // Stays null when the invoice has no SalesLines, so the sales-row loop is
                    // skipped; an empty list, when no line has an Account, likewise yields no
                    // sales rows.
                    List<SalesLine> expandAccountSalesLines = null;
                    if (invoice.SalesLines != null)
                    {
                        expandAccountSalesLines = new List<SalesLine>();
                        foreach (var sales_Line in invoice.SalesLines)
                        {
                            // Lines without an Account are left out of the split entirely, so on
                            // this path they produce no row.
                            if (sales_Line.Account != null)
                            {
                                // The source line's fields are overwritten in place through
                                // ParseActual and ParseDate before they are copied, which changes
                                // the caller's SalesLine objects; mapping the same invoices again
                                // runs these calls on values that were already rewritten.
                                sales_Line.Amount = ParseActual(sales_Line.Amount);
                                sales_Line.Rate = ParseActual(sales_Line.Rate);
                                sales_Line.Quantity = ParseActual(sales_Line.Quantity);
                                sales_Line.ServiceDate = ParseDate(sales_Line.ServiceDate);
                                sales_Line.CustomerSalesTaxAmount = ParseActual(sales_Line.CustomerSalesTaxAmount);
                                sales_Line.InventorySite = ParseActual(sales_Line.InventorySite);
                                sales_Line.InventorySiteLocation = ParseActual(sales_Line.InventorySiteLocation);
                                sales_Line.Markup = ParseActual(sales_Line.Markup);
                                sales_Line.MarkupPercent = ParseActual(sales_Line.MarkupPercent);
                                sales_Line.SerialNo = ParseActual(sales_Line.SerialNo);
                                sales_Line.LotNo = ParseActual(sales_Line.LotNo);
                                sales_Line.TaxAmount = ParseActual(sales_Line.TaxAmount);
                                sales_Line.TaxPersentage = ParseActual(sales_Line.TaxPersentage);
                                sales_Line.UnitOfMeasure = ParseActual(sales_Line.UnitOfMeasure);

                                // The length of AmountLines.Amount sets how many lines come out.
                                // SalesTaxCode, Class, TaxAmount and TaxPercentage are read at the
                                // same index, so each needs at least amountCount entries or
                                // IndexOutOfRangeException is thrown. With three amounts you get
                                // three lines that share item, rate and quantity, each with its
                                // own amount, tax code, class, tax amount and percentage.
                                var amountCount = sales_Line.AmountLines.Amount.Length;
                                for (int i = 0; i < amountCount; i++)
                                {
                                    // RatePercent is not copied onto the new line, so in the row
                                    // loop below a null Rate falls back to whatever a fresh
                                    // SalesLine holds for RatePercent.
                                    SalesLine accountSalesLine = new SalesLine();
                                    accountSalesLine.Amount = sales_Line.AmountLines.Amount[i];
                                    accountSalesLine.Rate = sales_Line.Rate;
                                    accountSalesLine.Quantity = sales_Line.Quantity;
                                    accountSalesLine.ServiceDate = sales_Line.ServiceDate;
                                    accountSalesLine.CustomerSalesTaxAmount = sales_Line.CustomerSalesTaxAmount;
                                    accountSalesLine.SerialNo = sales_Line.SerialNo;
                                    accountSalesLine.LotNo = sales_Line.LotNo;
                                    accountSalesLine.Item = sales_Line.Item;
                                    accountSalesLine.InventorySite = sales_Line.InventorySite;
                                    accountSalesLine.UnitOfMeasure = sales_Line.UnitOfMeasure;
                                    accountSalesLine.InventorySiteLocation = sales_Line.InventorySiteLocation;
                                    accountSalesLine.Markup = sales_Line.Markup;
                                    accountSalesLine.MarkupPercent = sales_Line.MarkupPercent;
                                    accountSalesLine.Description = sales_Line.Description;
                                    accountSalesLine.Other1 = sales_Line.Other1;
                                    accountSalesLine.Other2 = sales_Line.Other2;
                                    accountSalesLine.WorkersCompCode = sales_Line.WorkersCompCode;

                                    // Tax code and class are wrapped in new FieldSalesTaxCode and
                                    // FieldClass objects that hold only FullName, the only member
                                    // the row mapping reads from them.
                                    accountSalesLine.FieldSalesTaxCode = new FieldSalesTaxCode();
                                    accountSalesLine.FieldSalesTaxCode.FullName = sales_Line.AmountLines.SalesTaxCode[i];
                                    accountSalesLine.FieldClass = new FieldClass();
                                    accountSalesLine.FieldClass.FullName = sales_Line.AmountLines.Class[i];
                                    accountSalesLine.TaxAmount = sales_Line.AmountLines.TaxAmount[i];
                                    // Stores the per-amount tax percentage as text on the new
                                    // line.
                                    accountSalesLine.TaxPersentage = Convert.ToString(sales_Line.AmountLines.TaxPercentage[i]);
                                    // All lines split from one source line share the same
                                    // custom-field collection reference, so a change made through
                                    // one of them shows on all.
                                    accountSalesLine.CustomFields = sales_Line.CustomFields;
                                    expandAccountSalesLines.Add(accountSalesLine);
                               
                                }
                            }
                        }
                    }

                    // Stays empty unless the lookup below returns a different name; an empty value
                    // makes the header fall back to GetAccountNameAndNumber on the deposit
                    // account.
                    string accountName = string.Empty;
                    if (invoice.DepositToAccount != null)
                    {
                        // Split always returns at least one element, so FirstOrDefault gives the
                        // first segment of the colon path: "Bank:Checking" gives "Bank", and a
                        // name without colons gives the whole name. FullName must be non-null for
                        // Split to run.
                        var accountList = invoice.DepositToAccount.FullName.Split(':').ToList();
                        var lastAccountName = accountList.FirstOrDefault();
                        if (lastAccountName != null)
                        {
                            // GetLastAccountFromPath receives the segment as both its second and
                            // third argument; if it returns the segment unchanged, no override
                            // happens.
                            var accountRef = GetLastAccountFromPath(settings, lastAccountName, lastAccountName);
                            if (!accountRef.Equals(lastAccountName))
                            {
                                // string.Replace removes every occurrence of ":" plus the segment;
                                // for example a result of "Assets:Bank" with segment "Bank" leaves
                                // "Assets".
                                accountName = accountRef.Replace(":" + lastAccountName, "");
                            }
                        }
                    }

                    // Matches the Premier header except that Type comes from TxnType and
                    // DepositToAccount takes the resolved accountName when one was found.
                    var entity = new InvoiceEntity
                    {
                        //export header fields
                        Type = invoice.TxnType,
                        Customer = invoice.Customer?.FullName,
                        InvoiceDate = FormatDate(invoice.TxnDate, settings.DateFormat),
                        InvoiceNumber = invoice.RefNumber,
                        PONumber = invoice.PONumber,
                        Terms = invoice.Terms?.FullName,
                        DueDate = FormatDate(invoice.DueDate, settings.DateFormat),
                        SalesRep = invoice.SalesRep?.FullName,
                        FOB = invoice.FOB,
                        Ship = invoice.Ship,
                        ShipDate = FormatDate(invoice.ShipDate, settings.DateFormat),
                        ShippingMethod = invoice.ShippingMethod?.FullName,
                        Memo = invoice.Memo,
                        CustomerMemo = invoice.CustomerMessage?.FullName,
                        SalesTaxCode = invoice.CustomerSalesTaxCode?.FullName,
                        ShipAddress = (invoice.ShipAddress is null) ?
                            string.Empty :
                            settings.UseStructuredAddress ? invoice.ShipAddress.Combine() : invoice.ShipAddress.Combine(true, invoice.ShipAddress.CountryCode()),
                        DepositToAccount =
                            accountName != string.Empty
                                ? accountName
                                : invoice.DepositToAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                                    settings.AccountFormat),
                        ARAccount = invoice.ARAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                            settings.AccountFormat),
                    };

                    if (invoice.CustomFields != null)
                    {
                        entity.CustomFields = GetCustomFields(new List<CustomField>(customFields), invoice.CustomFields);
                    }

                    // Only the split lines become sales rows here; SalesLines entries without an
                    // Account were already dropped above.
                    if (expandAccountSalesLines != null)
                    {
                        int counter = 0;
                        foreach (var salesLine in expandAccountSalesLines)
                        {
                            var lineEntity = (InvoiceEntity)entity.Clone();
                            lineEntity.Item = salesLine.Item?.FullName;
                            lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                            lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                            lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                            lineEntity.Description = salesLine.Description;
                            lineEntity.Rate = salesLine.Rate ??
                                              (string.IsNullOrEmpty(salesLine.RatePercent)
                                                  ? string.Empty
                                                  : $"{salesLine.RatePercent}%");
                            lineEntity.Quantity = salesLine.Quantity;
                            lineEntity.Amount = salesLine.Amount;
                            lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                            lineEntity.Class = salesLine.FieldClass?.FullName;
                            lineEntity.ServiceDate = FormatDate(salesLine.ServiceDate, settings.DateFormat);
                            lineEntity.Other1 = salesLine.Other1;
                            lineEntity.Other2 = salesLine.Other2;
                            lineEntity.LotNumber = salesLine.LotNo;
                            lineEntity.SerialNumber = salesLine.SerialNo;
                            // WorkersCompCode is set only on this path; Premier rows keep whatever
                            // the header clone holds.
                            lineEntity.WorkersCompCode = salesLine.WorkersCompCode?.FullName;

                            var lineCustomFieldList = new List<Dalteren.PRIVERIO.CustomField>();
                            if (invoice.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(invoice.CustomFields);
                            }

                            if (salesLine.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(salesLine.CustomFields);
                            }

                            lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);


                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            FormateEntitiesForQBO(settings, lineEntity, invoice, lookupMap);
                            entities.Add(lineEntity);
                            counter++;
                        }
                    }

                    // Group lines on this path are used as given, not split, and like the Premier
                    // path they skip FormateEntitiesForQBO.
                    if (invoice.SalesGroupLines != null)
                    {
                        int counter = 0;
                        foreach (var salesGroupLine in invoice.SalesGroupLines)
                        {
                            var lineEntity = (InvoiceEntity)entity.Clone();
                            lineEntity.Item = salesGroupLine.Item?.FullName;
                            lineEntity.Quantity = salesGroupLine.Quantity;
                            lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                            lineEntity.Amount = salesGroupLine.TotalAmount;


                            entities.Add(lineEntity);
                            counter++;
                        }
                    }
                }
            }
            // An empty invoices list returns an empty list; a null list throws at the foreach.
            return entities;
        }
    

        /// <summary>
        /// Resolves an account from the "Account" entry of the lookup map and memoises the result
        /// per lookupkey. The key "Account" must exist in lookupMap, or the indexer throws. It
        /// returns null when propertyname is absent or the stored value is not a KeyValuePair
        /// wrapping a Dalteren.PRIVERIO.Account. A null result is not cached, so the lookup repeats on
        /// the next call.
        /// </summary>
        private static string searchAccountNameAndNumberFromLookupMap(string lookupkey, string propertyname,
            Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            // A cached key returns at once without reading lookupMap or searchByAccountNumber, so
            // the first value stored for a key is returned for the rest of the process even if the
            // map or the flag changes later.
            if (m_accountsDict.ContainsKey(lookupkey))
                return m_accountsDict[lookupkey];

            // Entries in the account map are keyed by property value; only entries that are boxed
            // KeyValuePair<string, object> values pass the check below.
            var accountDict = lookupMap["Account"];// All the accounts available in cache

            if (accountDict.ContainsKey(propertyname)) // contains key FullName
            {
                var perAccountDict = accountDict[propertyname];// The each account dictionary

                // The is test checks the boxed struct's exact type; any other stored type falls
                // through to the null return.
                if (perAccountDict is KeyValuePair<string, object>)
                {
                    var accountEntry = (KeyValuePair<string, object>)perAccountDict;
                    if (accountEntry.Value is Dalteren.PRIVERIO.Account)
                    {
                        var account = (Dalteren.PRIVERIO.Account)accountEntry.Value;
                        // When the flag is set, a non-null AccountNumber is cached instead of
                        // FullName; when the number is null, or the flag is not set, FullName is
                        // stored.
                        if (searchByAccountNumber)
                        {
                            if (account.AccountNumber != null)
                                m_accountsDict.Add(lookupkey, account.AccountNumber);
                            else if (account.FullName.Contains("::") == false)
                            {
                                m_accountsDict.Add(lookupkey, account.FullName);
                            }
                            else
                            {
                                m_accountsDict.Add(lookupkey, account.FullName);
                            }
                        }
                        else
                        {
                            m_accountsDict.Add(lookupkey, account.FullName);
                            searchByAccountNumber = false;
                        }
                        // Add cannot hit an existing key here because the early return above
                        // handles cached keys; the value just stored is returned.
                        return m_accountsDict[lookupkey];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// One bill payment can yield several rows: one per applied transaction, or one per linked
        /// vendor credit when that transaction has any. A payment with a null AppliedToTxn yields
        /// no rows.
        /// </summary>
        public static List<PRIVERIOEntity> BillPayments(ExportSettings settings, List<BillPayment> billPayments, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var billPayment in billPayments)
            {
                // Ordinal, case-sensitive comparison. For "Check" the RefNumber fills
                // ReferenceNumber and CheckNumber; a null or differently cased payment method
                // counts as not a check, so RefNumber goes to CreditCardReference and the other
                // two stay empty.
                var isCheck = billPayment.PaymentMethod?.FullName == "Check";
                var entity = new BillPaymentEntity
                {
                    Type = Get(billPayment, s => s.Payee?.FullName),
                    Payee = billPayment.Payee?.FullName,
                    PaymentAccount = GetAccountNameAndNumber(billPayment.PaymentAccount, settings.ShowAccountNumber),
                    PaymentDate = FormatDate(billPayment.TxnDate, settings.DateFormat),
                    ReferenceNumber = isCheck ? billPayment.RefNumber : string.Empty,
                    CheckNumber = isCheck ? billPayment.RefNumber : string.Empty,
                    CreditCardReference = isCheck ? string.Empty : billPayment.RefNumber,
                    CreditCardAccount =
                        GetAccountNameAndNumber(billPayment.CreditCardAccount, settings.ShowAccountNumber),
                    AccountsPayableAccount =
                        GetAccountNameAndNumber(billPayment.AccountsPayableAccount, settings.ShowAccountNumber),
                    BillToBeAddedToPayment = string.Empty,
                    PrintCheckLater = string.Empty
                };
                if (billPayment.AppliedToTxn != null)
                {
                    foreach (var line in billPayment.AppliedToTxn)
                    {
                        // Each applied transaction starts from its own clone of the payment header
                        // before bill number and id are set.
                        BillPaymentEntity lineEntity = (BillPaymentEntity)entity.Clone();
                        lineEntity.BillNumber = line.RefNumber;
                        lineEntity.BillTxnID = line.TxnID;
                        List<BillPaymentEntity> vendorCreditLines = new List<BillPaymentEntity>();

                        // Only linked transactions whose TxnType is exactly "Vendor Credit" become
                        // rows, each cloned from the applied-transaction row and given the
                        // credit's number and amount. A null LinkedTxns skips this step and leaves
                        // the list empty.
                        line.LinkedTxns?.Where(x => x.TxnType == "Vendor Credit").ToList().ForEach(vendorCreditLine =>
                        {
                            var vendorCreditLineEntity = (BillPaymentEntity)lineEntity.Clone();
                            vendorCreditLineEntity.VendorCreditNo = vendorCreditLine.RefNumber;
                            vendorCreditLineEntity.VendorCreditAmount = vendorCreditLine.Amount.ConvertToNumber().ToString();
                            vendorCreditLines.Add(vendorCreditLineEntity);
                        });

                        // The clones were made before any amount was set on lineEntity, so payment
                        // amount, balance and discount go only onto the first credit row. With two
                        // credits, row 1 has Amount and the discount fields and row 2 has only the
                        // credit number and amount.
                        if (vendorCreditLines.Count > 0)
                        {
                            var lastLine = vendorCreditLines.First();
                            lastLine.Amount = line.Amount;
                            lastLine.BalanceRemainingAmount = line.BalanceRemainingAmount;
                            lastLine.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                            lastLine.DiscountAmount = line.DiscountAmount;
                            lastLine.DiscountClass = line.DiscountClass?.FullName;

                            entities.AddRange(vendorCreditLines);
                        }
                        else
                        {
                            // Without vendor credits, the applied-transaction row itself carries
                            // amount, balance and discount and is added once.
                            lineEntity.Amount = line.Amount;
                            lineEntity.BalanceRemainingAmount = line.BalanceRemainingAmount;
                            lineEntity.DiscountAccount = GetAccountNameAndNumber(line.DiscountAccount, settings.ShowAccountNumber);
                            lineEntity.DiscountAmount = line.DiscountAmount;
                            lineEntity.DiscountClass = line.DiscountClass?.FullName;
                            entities.Add(lineEntity);
                        }
                    }
                }
            }

            return entities;
        }

        /// <summary>
        /// Each bill yields one row per account line from ExpandAccountLines; a bill without splits
        /// gives a single row from the bill itself.
        /// </summary>
        public static List<PRIVERIOEntity> Bills(ExportSettings settings, List<Bill> bills, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities =  new List<PRIVERIOEntity>();

            foreach (var bill in bills)
            {
                // ExpandAccountLines rewrites the bill's split arrays in place and may return the
                // original bill, so the caller's Bill objects are changed by this mapper.
                List<Bill> expandAccountLines = ExpandAccountLines(bill);
                foreach (var expandAccountLine in expandAccountLines)
                {
                    // Account columns use GetAccountNameAndNumber with ShowAccountNumber only.
                    // Customer, class and tax code come from the BillsLineItem that
                    // ExpandAccountLines builds for each split, and TaxCode reads
                    // BillsLineItem.FullName because that is where the split's tax code is stored.
                    var entity = new BillEntity
                    {
                        Type = Get(expandAccountLine, s => s.Vendor?.FullName),
                        Vendor = expandAccountLine.Vendor?.FullName,
                        BillDate = FormatDate(expandAccountLine.TxnDate, settings.DateFormat),
                        BillNumber = expandAccountLine.RefNumber,
                        DueDate = FormatDate(expandAccountLine.DueDate, settings.DateFormat),
                        Terms = expandAccountLine.Terms?.FullName,
                        ExchangeRate = expandAccountLine.ExchangeRate,
                        ExternalGUID = expandAccountLine.ExternalGUID,
                        VendorMessage = expandAccountLine.VendorMessage,
                        APAccount = GetAccountNameAndNumber(expandAccountLine.ApAccount,
                            settings.ShowAccountNumber),
                        Memo = expandAccountLine.Memo,
                        BillLineAccount =
                            GetAccountNameAndNumber(expandAccountLine.BillLineAccount,
                                settings.ShowAccountNumber),
                        BillLineAmount = expandAccountLine.BillLineAmount,
                        BillLinememo = expandAccountLine.BillLinememo,
                        Customer= expandAccountLine.BillsLineItem?.Customer?.FullName,
                        Billlineclass = expandAccountLine.BillsLineItem?.Class?.FullName,
                        TaxCode= expandAccountLine.BillsLineItem?.FullName,
                        year1099 = expandAccountLine.Year1099,
                        ShipTo = expandAccountLine.ShipTo,
                        Memo2 = expandAccountLine.Memo2,
                        TaxPersentage=expandAccountLine.Taxpercentage
                    };

                    if (expandAccountLine.CustomFields != null)
                    {
                        // bills.First() cannot throw here because the outer loop only runs when
                        // the list has at least one bill.
                        entity.CustomFields = CFMapper.GetCustomFields(bills.First().CustomFields, expandAccountLine.CustomFields);
                    }
                    entities.Add(entity);
                }
            }
            return entities;
        }

        /// <summary>
        /// Expands a bill into one clone per account name across its split lines. A bill with a
        /// null split collection, or one that yields no account name, comes back as a single-element
        /// list holding the original instance, not a clone, so that bill still exports one row.
        /// </summary>
        private static List<Bill> ExpandAccountLines(Bill bill)
        {
            var accountLines = new List<Bill>();
            if (bill.BillSplitAccountLines is null)
                return new List<Bill> { bill };

            // Each split entry adds its accounts in order, so a bill with two split entries of two
            // accounts each yields four clones.
            foreach (var accountLine in bill.BillSplitAccountLines)
            {
                // BillLinesSplit must be non-null. Its arrays are rewritten through ParseActual
                // before any index is read, so the clones take the rewritten values, and the
                // rewrite stays on the caller's bill.
                var accountSplitLine = accountLine.BillLinesSplit;
                accountSplitLine.Amount = ParseActual(accountSplitLine.Amount);
                accountSplitLine.class1 = ParseActual(accountSplitLine.class1);
                accountSplitLine.Memo = ParseActual(accountSplitLine.Memo);
                accountSplitLine.customer = ParseActual(accountSplitLine.customer);
                accountSplitLine.TaxCode = ParseActual(accountSplitLine.TaxCode);

                // AccountName's length drives the loop; Amount, Memo, class1, customer, TaxCode,
                // Is1099Eligible, ShipTo and TaxPercentage are read at the same index and need at
                // least as many entries. AccountName ["Rent","Utilities"] with matching arrays
                // yields two bills, the second carrying Amount[1], Memo[1] and so on.
                var accountCount = accountSplitLine.AccountName.Length;
                for (var i = 0; i < accountCount; i++)
                {
                    // Each clone starts from the whole bill, so header fields such as vendor,
                    // dates, terms and AP account repeat on every split row.
                    var currentAccountLine = (Bill)bill.Clone();
                    currentAccountLine.BillLineAccount = accountSplitLine.AccountName[i];
                    currentAccountLine.BillLineAmount = accountSplitLine.Amount[i];
                    currentAccountLine.BillLinememo = accountSplitLine.Memo[i];

                    // A new BillsLineItem for each clone keeps split rows from sharing one line
                    // item object; its FullName holds the tax code that Bills exports as TaxCode.
                    currentAccountLine.BillsLineItem = new BillsLineItem();
                    currentAccountLine.BillsLineItem.Class = new TalriVo.PRIVERIO.Data.FieldClass();
                    currentAccountLine.BillsLineItem.Class.FullName = accountSplitLine.class1[i];
                    currentAccountLine.BillsLineItem.Customer = new TalriVo.PRIVERIO.Data.FieldCustomer();
                    currentAccountLine.BillsLineItem.Customer.FullName = accountSplitLine.customer[i];
                    currentAccountLine.BillsLineItem.FullName = accountSplitLine.TaxCode[i];

                    currentAccountLine.Year1099 = accountSplitLine.Is1099Eligible[i];
                    currentAccountLine.ShipTo = accountSplitLine.ShipTo[i];
                    currentAccountLine.Memo2 = bill.Memo2;
                    currentAccountLine.Taxpercentage = accountSplitLine.TaxPercentage[i];

                    accountLines.Add(currentAccountLine);
                }
            }
            return accountLines.Count > 0 ? accountLines : new List<Bill> { bill };
        }



        private static int searchCounter = 0;
        private static string currentTxnId = string.Empty;
        /// <summary>
        /// Static flag read by searchAccountNameAndNumberFromLookupMap to pick account number over
        /// full name; it is false until assigned and is shared by every call in the process.
        /// </summary>
        private static bool searchByAccountNumber;
        private static object tempResult = null;
        /// <summary>
        /// Uses the same two-path layout as Invoices, but the non-Premier path resolves the AR
        /// account instead of a deposit account, and every sales row gets its own credit-card
        /// details.
        /// </summary>
        public static List<PRIVERIOEntity> CreditMemos(ExportSettings settings, List<CreditMemo> creditMemos, List<CustomField> customFields, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            if (settings.QBCompanyType == QBSaaSclassificationENUM.Premier_US)
            {
                foreach (var creditMemo in creditMemos)
                {
                    // In this Premier header ShipAddress is Combine() on the address, or null when
                    // there is none, and UseStructuredAddress is not read; there is no deposit
                    // account column, and a placeholder CreditCardEnity is set.
                    var entity = new CreditMemoEntity
                    {
                        Type = Get(creditMemo, s => s.Customer?.FullName),
                        Customer = creditMemo.Customer?.FullName,
                        CreditMemoDate = FormatDate(creditMemo.TxnDate, settings.DateFormat),
                        CreditMemoNumber = creditMemo.RefNumber,
                        SalesRep = creditMemo.SalesRep?.FullName,
                        Ship = creditMemo.Ship,
                        ShipDate = FormatDate(creditMemo.ShipDate, settings.DateFormat),
                        ShippingMethod = creditMemo.ShippingMethod?.FullName,
                        Memo = creditMemo.Memo,
                        CustomerMemo = creditMemo.CustomerMessage?.FullName,
                        SalesTaxCode = creditMemo.CustomerSalesTaxCode?.FullName,
                        ShipAddress = creditMemo.ShipAddress?.Combine(),
                        ARAccount = creditMemo.ARAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                            settings.AccountFormat),
                        CreditCardEnity = new CreditCardEnity(),
                    };

                    if (creditMemo.SalesLines != null)
                    {
                        // Only the first sales row keeps TotalTax, TaxPersentage and TotalAmount;
                        // later rows clear them.
                        int counter = 0;
                        foreach (var salesLine in creditMemo.SalesLines)
                        {
                            var lineEntity = (CreditMemoEntity)entity.Clone();
                            lineEntity.Item = salesLine.Item?.FullName;
                            lineEntity.Description = salesLine.Description;
                            lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                            lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                            lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                            lineEntity.SerialNumber = salesLine.SerialNo;
                            lineEntity.LotNumber = salesLine.LotNo;
                            lineEntity.Rate = salesLine.Rate ??
                                              (string.IsNullOrEmpty(salesLine.RatePercent)
                                                  ? string.Empty
                                                  : $"{salesLine.RatePercent}%");
                            lineEntity.Quantity = salesLine.Quantity;
                            lineEntity.Amount = salesLine.Amount;
                            lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                            lineEntity.Class = salesLine.FieldClass?.FullName;
                            lineEntity.ServiceDate = FormatDate(salesLine.ServiceDate, settings.DateFormat);
                            lineEntity.Other1 = salesLine.Other1;
                            lineEntity.Other2 = salesLine.Other2;

                            var lineCustomFieldList = new List<Dalteren.PRIVERIO.CustomField>();
                            if (creditMemo.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(creditMemo.CustomFields);
                            }

                            if (salesLine.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(salesLine.CustomFields);
                            }

                            lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                            // A fresh CreditCardEnity for each row makes the writes below land on
                            // this row's own object, never on the header's or another row's,
                            // whatever Clone copied.
                            lineEntity.CreditCardEnity = new CreditCardEnity();
                            // Input info (card number, expiry, name on card, address, transaction
                            // mode) and result info (message, transaction id, merchant account,
                            // authorization code, status) are copied independently; a row with
                            // neither keeps an empty CreditCardEnity.
                            if (salesLine.CreditCardTxnInfo != null &&
                                salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo !=
                                null) // Assign CreditCardTxnInputInfo model properties to CreditCardEnity props values
                            {
                                var creditCardTxnInputInfo = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                                lineEntity.CreditCardEnity.CreditCardNumber =
                                    creditCardTxnInputInfo.CreditCardNumber;
                                lineEntity.CreditCardEnity.ExpirationMonth = creditCardTxnInputInfo.ExpirationMonth;
                                lineEntity.CreditCardEnity.ExpirationYear = creditCardTxnInputInfo.ExpirationYear;
                                lineEntity.CreditCardEnity.NameOnCard = creditCardTxnInputInfo.NameOnCard;
                                lineEntity.CreditCardEnity.CreditCardAddress =
                                    creditCardTxnInputInfo.CreditCardAddress;
                                lineEntity.CreditCardEnity.TransactionMode = creditCardTxnInputInfo.TransactionMode;
                            }

                            if (salesLine.CreditCardTxnInfo != null &&
                                salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo !=
                                null) // Assign CreditCardTxnResultInfo model properties to CreditCardEnity props values
                            {
                                var cardTxnResultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                                lineEntity.CreditCardEnity.ResultMessage = cardTxnResultInfo.ResultMessage;
                                lineEntity.CreditCardEnity.CreditCardTransID = cardTxnResultInfo.CreditCardTransID;
                                lineEntity.CreditCardEnity.MerchantAccountNumber =
                                    cardTxnResultInfo.MerchantAccountNumber;
                                lineEntity.CreditCardEnity.AuthorizationCode = cardTxnResultInfo.AuthorizationCode;
                                lineEntity.CreditCardEnity.PaymentStatus = cardTxnResultInfo.PaymentStatus;
                            }

                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            FormateEntitiesForQBO(settings, lineEntity, creditMemo, lookupMap);
                            entities.Add(lineEntity);
                            counter++;
                        }
                    }

                    if (creditMemo.SalesGroupLines != null)
                    {
                        int counter = 0;
                        foreach (var salesGroupLine in creditMemo.SalesGroupLines)
                        {
                            var lineEntity = (CreditMemoEntity)entity.Clone();
                            lineEntity.Item = salesGroupLine.Item?.FullName;
                            lineEntity.Quantity = salesGroupLine.Quantity;
                            lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                            lineEntity.Amount = salesGroupLine.TotalAmount;

                            // Credit-memo group rows also clear totals after the first group row,
                            // unlike invoice and estimate group rows. The count starts again at
                            // zero here, so the first group row keeps the totals even when sales
                            // rows came before it.
                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            entities.Add(lineEntity);
                            counter++;
                        }
                    }
                }
            }
            else
            {
                foreach (var creditMemo in creditMemos)
                {                          
                    // Stays null without SalesLines, and becomes an empty list when no line has an
                    // Account, so neither case yields sales rows.
                    List<SalesLine> expandAccountSalesLines = null;
                    if (creditMemo.SalesLines != null)
                    {
                        expandAccountSalesLines = new List<SalesLine>();
                        foreach (var sales_Line in creditMemo.SalesLines)
                        {
                            if (sales_Line.Account != null)
                            {
                                // As for invoices, the source line is rewritten in place through
                                // ParseActual and ParseDate, which changes the caller's credit
                                // memo lines.
                                sales_Line.Amount = ParseActual(sales_Line.Amount);
                                sales_Line.Rate = ParseActual(sales_Line.Rate);
                                sales_Line.Quantity = ParseActual(sales_Line.Quantity);
                                sales_Line.ServiceDate = ParseDate(sales_Line.ServiceDate);
                                sales_Line.CustomerSalesTaxAmount = ParseActual(sales_Line.CustomerSalesTaxAmount);
                                sales_Line.InventorySite = ParseActual(sales_Line.InventorySite);
                                sales_Line.InventorySiteLocation = ParseActual(sales_Line.InventorySiteLocation);
                                sales_Line.Markup = ParseActual(sales_Line.Markup);
                                sales_Line.MarkupPercent = ParseActual(sales_Line.MarkupPercent);
                                sales_Line.SerialNo = ParseActual(sales_Line.SerialNo);
                                sales_Line.LotNo = ParseActual(sales_Line.LotNo);
                                sales_Line.TaxAmount = ParseActual(sales_Line.TaxAmount);
                                sales_Line.TaxPersentage = ParseActual(sales_Line.TaxPersentage);
                                sales_Line.UnitOfMeasure = ParseActual(sales_Line.UnitOfMeasure);

                                // AmountLines.Amount sets the number of split lines; SalesTaxCode,
                                // Class, TaxAmount and TaxPercentage are read at the same index
                                // and need at least as many entries.
                                var amountCount = sales_Line.AmountLines.Amount.Length;                                
                                for (int i = 0; i < amountCount; i++)
                                {
                                    SalesLine accountSalesLine = new SalesLine();

                                    accountSalesLine.Amount = sales_Line.AmountLines.Amount[i];
                                    accountSalesLine.Rate = sales_Line.Rate;
                                    accountSalesLine.Quantity = sales_Line.Quantity;
                                    accountSalesLine.ServiceDate = sales_Line.ServiceDate;
                                    accountSalesLine.CustomerSalesTaxAmount = sales_Line.CustomerSalesTaxAmount;
                                    accountSalesLine.SerialNo = sales_Line.SerialNo;
                                    accountSalesLine.LotNo = sales_Line.LotNo;
                                    accountSalesLine.Item = sales_Line.Item;
                                    accountSalesLine.InventorySite = sales_Line.InventorySite;
                                    accountSalesLine.UnitOfMeasure = sales_Line.UnitOfMeasure;
                                    accountSalesLine.InventorySiteLocation = sales_Line.InventorySiteLocation;
                                    accountSalesLine.Markup = sales_Line.Markup;
                                    accountSalesLine.MarkupPercent = sales_Line.MarkupPercent;
                                    accountSalesLine.Description = sales_Line.Description;
                                    accountSalesLine.Other1 = sales_Line.Other1;
                                    accountSalesLine.Other2 = sales_Line.Other2;     
                                    accountSalesLine.WorkersCompCode = sales_Line.WorkersCompCode;

                                    accountSalesLine.FieldSalesTaxCode = new FieldSalesTaxCode();
                                    accountSalesLine.FieldSalesTaxCode.FullName = sales_Line.AmountLines.SalesTaxCode[i];
                                    accountSalesLine.FieldClass = new FieldClass();
                                    accountSalesLine.FieldClass.FullName = sales_Line.AmountLines.Class[i];
                                    accountSalesLine.TaxAmount = sales_Line.AmountLines.TaxAmount[i];
                                    accountSalesLine.TaxPersentage = Convert.ToString(sales_Line.AmountLines.TaxPercentage[i]);
                                    accountSalesLine.CustomFields = sales_Line.CustomFields;
                                    expandAccountSalesLines.Add(accountSalesLine);
                              
                                }
                            }
                        }
                    }
                    
                    string accountName = string.Empty;
                    // This path resolves the AR account by its first colon segment, and the result
                    // replaces the header ARAccount column; with no ARAccount, the header uses
                    // GetAccountNameAndNumber.
                    if (creditMemo.ARAccount != null)
                    {
                        var accountList = creditMemo.ARAccount.FullName.Split(':').ToList();
                        var lastAccountName = accountList.FirstOrDefault();
                        if (lastAccountName != null)
                        {
                            var accountRef = GetLastAccountFromPath(settings, lastAccountName, lastAccountName);
                            if (!accountRef.Equals(lastAccountName))
                            {
                                accountName = accountRef.Replace(":" + lastAccountName, "");
                            }
                        }
                    }
                    
                    // Unlike the Premier header, ShipAddress here follows UseStructuredAddress and
                    // is an empty string when there is no address.
                    var entity = new CreditMemoEntity
                    {
                        //export header fields
                        Type = creditMemo.TxnType,
                        Customer = creditMemo.Customer?.FullName,
                        CreditMemoDate = FormatDate(creditMemo.TxnDate, settings.DateFormat),
                        CreditMemoNumber = creditMemo.RefNumber,
                        SalesRep = creditMemo.SalesRep?.FullName,                        
                        Ship = creditMemo.Ship,
                        ShipDate = FormatDate(creditMemo.ShipDate, settings.DateFormat),
                        ShippingMethod = creditMemo.ShippingMethod?.FullName,
                        Memo = creditMemo.Memo,
                        CustomerMemo = creditMemo.CustomerMessage?.FullName,
                        SalesTaxCode = creditMemo.CustomerSalesTaxCode?.FullName,
                        ShipAddress = (creditMemo.ShipAddress is null)?
                            string.Empty :
                            settings.UseStructuredAddress ? creditMemo.ShipAddress.Combine() : creditMemo.ShipAddress.Combine(true, creditMemo.ShipAddress.CountryCode()),
                        ARAccount =
                            accountName != string.Empty
                                ? accountName
                                : creditMemo.ARAccount.GetAccountNameAndNumber(settings.ShowAccountNumber,
                                    settings.AccountFormat),
                        CreditCardEnity = new CreditCardEnity(),
                    };
                    
                    if (creditMemo.CustomFields != null)
                    {
                        entity.CustomFields = GetCustomFields(new List<CustomField>(customFields), creditMemo.CustomFields);
                    }

                    
                    
                    if (expandAccountSalesLines != null)
                    {
                        int counter = 0;
                        foreach (var salesLine in expandAccountSalesLines)
                        {
                            var lineEntity = (CreditMemoEntity)entity.Clone();
                            lineEntity.Item = salesLine.Item?.FullName;
                            lineEntity.Description = salesLine.Description;
                            lineEntity.UnitOfMeasure = salesLine.UnitOfMeasure;
                            lineEntity.InventorySite = salesLine.InventorySite?.FullName;
                            lineEntity.InventorySiteLocation = salesLine.InventorySiteLocation?.FullName;
                            lineEntity.SerialNumber = salesLine.SerialNo;
                            lineEntity.LotNumber = salesLine.LotNo;
                            lineEntity.Rate = salesLine.Rate ??
                                              (string.IsNullOrEmpty(salesLine.RatePercent)
                                                  ? string.Empty
                                                  : $"{salesLine.RatePercent}%");
                            lineEntity.Quantity = salesLine.Quantity;
                            lineEntity.Amount = salesLine.Amount;
                            lineEntity.SalesTaxCode = salesLine.FieldSalesTaxCode?.FullName;
                            lineEntity.Class = salesLine.FieldClass?.FullName;
                            lineEntity.ServiceDate = FormatDate(salesLine.ServiceDate, settings.DateFormat);
                            lineEntity.Other1 = salesLine.Other1;
                            lineEntity.Other2 = salesLine.Other2;
                            // WorkersCompCode is set only on this path; the split line carries the
                            // source line's value.
                            lineEntity.WorkersCompCode = salesLine.WorkersCompCode?.FullName;

                            var lineCustomFieldList = new List<Dalteren.PRIVERIO.CustomField>();
                            if (creditMemo.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(creditMemo.CustomFields);
                            }

                            if (salesLine.CustomFields != null)
                            {
                                lineCustomFieldList.AddRange(salesLine.CustomFields);
                            }

                            lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);
                            // Each row again gets its own CreditCardEnity before the card details
                            // are copied.
                            lineEntity.CreditCardEnity = new CreditCardEnity();
                            if (salesLine.CreditCardTxnInfo != null &&
                                salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo !=
                                null) // Assign CreditCardTxnInputInfo model properties to CreditCardEnity props values
                            {
                                var creditCardTxnInputInfo = salesLine.CreditCardTxnInfo.CreditCardTxnInputInfo;
                                lineEntity.CreditCardEnity.CreditCardNumber =
                                    creditCardTxnInputInfo.CreditCardNumber;
                                lineEntity.CreditCardEnity.ExpirationMonth = creditCardTxnInputInfo.ExpirationMonth;
                                lineEntity.CreditCardEnity.ExpirationYear = creditCardTxnInputInfo.ExpirationYear;
                                lineEntity.CreditCardEnity.NameOnCard = creditCardTxnInputInfo.NameOnCard;
                                lineEntity.CreditCardEnity.CreditCardAddress =
                                    creditCardTxnInputInfo.CreditCardAddress;
                                lineEntity.CreditCardEnity.TransactionMode = creditCardTxnInputInfo.TransactionMode;
                            }
                            if (salesLine.CreditCardTxnInfo != null &&
                                salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo !=
                                null) // Assign CreditCardTxnResultInfo model properties to CreditCardEnity props values
                            {
                                var cardTxnResultInfo = salesLine.CreditCardTxnInfo.CreditCardTxnResultInfo;
                                lineEntity.CreditCardEnity.ResultMessage = cardTxnResultInfo.ResultMessage;
                                lineEntity.CreditCardEnity.CreditCardTransID = cardTxnResultInfo.CreditCardTransID;
                                lineEntity.CreditCardEnity.MerchantAccountNumber =
                                    cardTxnResultInfo.MerchantAccountNumber;
                                lineEntity.CreditCardEnity.AuthorizationCode = cardTxnResultInfo.AuthorizationCode;
                                lineEntity.CreditCardEnity.PaymentStatus = cardTxnResultInfo.PaymentStatus;
                            }

                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            FormateEntitiesForQBO(settings, lineEntity, creditMemo, lookupMap);
                            entities.Add(lineEntity);
                            counter++;
                        }
                    }

                    // Group lines on this path are not split; totals stay only on the first group
                    // row, and FormateEntitiesForQBO is not called.
                    if (creditMemo.SalesGroupLines != null)
                    {
                        int counter = 0;
                        foreach (var salesGroupLine in creditMemo.SalesGroupLines)
                        {
                            var lineEntity = (CreditMemoEntity)entity.Clone();
                            lineEntity.Item = salesGroupLine.Item?.FullName;
                            lineEntity.Quantity = salesGroupLine.Quantity;
                            lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                            lineEntity.Amount = salesGroupLine.TotalAmount;

                            if (counter > 0)
                            {
                                lineEntity.TotalTax = null;
                                lineEntity.TaxPersentage = null;
                                lineEntity.TotalAmount = null;
                            }

                            entities.Add(lineEntity);
                            counter++;
                        }
                    }
                }
            }

            // An empty input list gives an empty result; rows follow input order, with sales rows
            // before group rows for each memo.
            return entities;
        }

        /// <summary>
        /// One row for each charge with no line splitting; all columns come from the charge's flat
        /// properties, and account columns use ShowAccountNumber without AccountFormat.
        /// </summary>
        public static List<PRIVERIOEntity> CreditCardCharges(ExportSettings settings, List<CreditCardCharge> creditCardCharges, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var creditCardCharge in creditCardCharges)
            {
                var entity = new CreditCardChargeEntity
                {
                    Type = Get(creditCardCharge, s => s.Payee?.FullName),
                    Payee = creditCardCharge.Payee?.FullName,
                    CreditCardAccount =
                        GetAccountNameAndNumber(creditCardCharge.CreditCardAccount, settings.ShowAccountNumber),
                    Date = FormatDate(creditCardCharge.TxnDate, settings.DateFormat),
                    RefNumber = creditCardCharge.RefNumber,
                    ExternalGUID = creditCardCharge.ExternalGUID,
                    Memo = creditCardCharge.Memo,
                    ExpenseAccount = GetAccountNameAndNumber(creditCardCharge.ExpenseAccount, settings.ShowAccountNumber),
                    ExpenseAmount = creditCardCharge.ExpenseAmount,
                    ExpenseMemo = creditCardCharge.ExpenseMemo,
                    Customer = creditCardCharge.FieldCustomer?.FullName,
                    Class1 = creditCardCharge.FieldClass?.FullName,
                    BillableStatus = creditCardCharge.BillableStatus,
                    ItemAmount = creditCardCharge.ItemAmount,
                    ItemDescription = creditCardCharge.ItemDescription,
                    ItemTaxCode = creditCardCharge.FieldSalesTaxCode?.FullName
                };
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// Credits map field for field like charges, one CreditCardCreditEntity per credit, again
        /// with account columns formatted by ShowAccountNumber only.
        /// </summary>
        public static List<PRIVERIOEntity> CreditCardCredits(ExportSettings settings, List<CreditCardCredit> creditCardCredits, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var creditCardCredit in creditCardCredits)
            {
                var entity = new CreditCardCreditEntity
                {
                    Type = Get(creditCardCredit, s => s.Payee?.FullName),
                    Payee = creditCardCredit.Payee?.FullName,
                    CreditCardAccount =
                        GetAccountNameAndNumber(creditCardCredit.CreditCardAccount, settings.ShowAccountNumber),
                    Date = FormatDate(creditCardCredit.TxnDate, settings.DateFormat),
                    RefNumber = creditCardCredit.RefNumber,
                    ExternalGUID = creditCardCredit.ExternalGUID,
                    Memo = creditCardCredit.Memo,
                    ExpenseAccount = GetAccountNameAndNumber(creditCardCredit.ExpenseAccount, settings.ShowAccountNumber),
                    ExpenseAmount = creditCardCredit.ExpenseAmount,
                    ExpenseMemo = creditCardCredit.ExpenseMemo,
                    Customer = creditCardCredit.FieldCustomer?.FullName,
                    Class1 = creditCardCredit.FieldClass?.FullName,
                    BillableStatus = creditCardCredit.BillableStatus,
                    ItemAmount = creditCardCredit.ItemAmount,
                    ItemDescription = creditCardCredit.ItemDescription,
                    ItemTaxCode = creditCardCredit.FieldSalesTaxCode?.FullName
                };
                entities.Add(entity);
            }
            return entities;
        }

        /// <summary>
        /// One row per check; the bank account takes the place of the card account, CheckNo comes
        /// from RefNumber, and the class goes to Class rather than Class1.
        /// </summary>
        public static List<PRIVERIOEntity> Checks(ExportSettings settings, List<Check> checkList, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var check in checkList)
            {
                var entity = new CheckEntity
                {
                    Type = Get(check, s => s.Payee?.FullName),
                    Payee = check.Payee?.FullName,
                    BankAccount = GetAccountNameAndNumber(check.BankAccount, settings.ShowAccountNumber),
                    Date = FormatDate(check.TxnDate, settings.DateFormat),
                    CheckNo = check.RefNumber,
                    ExternalGUID = check.ExternalGUID,
                    Memo = check.Memo,
                    ExpenseAccount = GetAccountNameAndNumber(check.ExpenseAccount, settings.ShowAccountNumber),
                    ExpenseAmount = check.ExpenseAmount,
                    ExpenseMemo = check.ExpenseMemo,
                    Customer = check.FieldCustomer?.FullName,
                    Class = check.FieldClass?.FullName,
                    BillableStatus = check.BillableStatus,
                    ItemAmount = check.ItemAmount,
                    ItemDescription = check.ItemDescription,
                    ItemTaxCode = check.FieldSalesTaxCode?.FullName
                };
                entities.Add(entity);
            }

            return entities;
        }

        /// <summary>
        /// Builds a header with type, deposit-to account, date, memo and GUID, then one row per
        /// deposit line; a deposit with null DepositLines yields no rows.
        /// </summary>
        public static List<PRIVERIOEntity> Deposits(ExportSettings settings, List<Deposit> deposits, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var deposit in deposits)
            {
                var entity = new DepositEntity
                {
                    Type = deposit.TxnType,
                    DepositToAccount = GetAccountNameAndNumber(deposit.DepositToAccount, settings.ShowAccountNumber),
                    Date = FormatDate(deposit.TxnDate, settings.DateFormat),
                    Memo = deposit.Memo,
                    ExternalGUID = deposit.ExternalGUID,
                };

                if (deposit.DepositLines != null)
                {
                    foreach (var depositLine in deposit.DepositLines)
                    {
                        var lineEntity = (DepositEntity)entity.Clone();
                        // The line's Account becomes DepositFromAccount and the line's Entity name
                        // becomes ReceivedFrom, so each row pairs the shared deposit-to account
                        // with its own source.
                        lineEntity.DepositFromAccount = GetAccountNameAndNumber(depositLine.Account, settings.ShowAccountNumber);
                        lineEntity.ReceivedFrom = depositLine.Entity?.FullName;
                        lineEntity.LineMemo = depositLine.Memo;
                        lineEntity.TxnClass = depositLine.Class?.FullName;
                        lineEntity.CheckNumber = depositLine.CheckNumber;
                        lineEntity.PaymentMethod = depositLine.PaymentMethod?.FullName;
                        lineEntity.Amount = depositLine.Amount;
                        entities.Add(lineEntity);
                    }
                }

            }
            return entities;
        }

        /// <summary>
        /// Estimates use a single path whatever the company type, with no account splitting and no
        /// account lookup.
        /// </summary>
        public static List<PRIVERIOEntity> Estimates(ExportSettings settings, List<Estimate> estimates, List<CustomField> customFields, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var estimate in estimates)
            {
                // The header sets Class and ItemGroup. Sales rows overwrite Class with the line's
                // class, null when the line has none, while group rows keep the header's class.
                var entity = new EstimateEntity
                {
                    Type = Get(estimate, s => s.Customer?.FullName),
                    Customer = estimate.Customer?.FullName,
                    EstimateDate = FormatDate(estimate.TxnDate, settings.DateFormat),
                    EstimateNumber = estimate.RefNumber,
                    SalesRep = estimate.SalesRep?.FullName,
                    Ship = estimate.Ship,
                    ShipDate = FormatDate(estimate.ShipDate, settings.DateFormat),
                    ShippingMethod = estimate.ShippingMethod?.FullName,
                    ItemGroup = estimate.ItemGroup?.FullName,
                    Memo = estimate.Memo,
                    CustomerMemo = estimate.CustomerMessage?.FullName,
                    Class = estimate.FieldClass?.FullName,
                    SalesTaxCode = estimate.CustomerSalesTaxCode?.FullName,
                    ShipAddress = (estimate.ShipAddress is null) ?
                        	string.Empty :
                            settings.UseStructuredAddress ? estimate.ShipAddress.Combine() : estimate.ShipAddress.Combine(true, estimate.ShipAddress.CountryCode()),
                };

                // The header mapping gets a copy of the definition list; sales rows below map the
                // merged estimate and line fields against customFields itself.
                if (estimate.CustomFields != null)
                {
                    entity.CustomFields = GetCustomFields(new List<CustomField>(customFields), estimate.CustomFields);
                }

                if (estimate.SalesLines != null)
                {
                    // Only the first sales row keeps TotalTax, TaxPersentage and TotalAmount;
                    // later rows clear them.
                    int counter = 0;
                    foreach (var saleLine in estimate.SalesLines)
                    {
                        var lineEntity = (EstimateEntity)entity.Clone();
                        lineEntity.Item = saleLine.Item?.FullName;
                        lineEntity.InventorySite = saleLine.InventorySite?.FullName;
                        lineEntity.InventorySiteLocation = saleLine.InventorySiteLocation?.FullName;
                        lineEntity.UnitOfMeasure = saleLine.UnitOfMeasure;
                        lineEntity.Description = saleLine.Description;
                        lineEntity.Rate = saleLine.Rate ??
                                          (string.IsNullOrEmpty(saleLine.RatePercent)
                                              ? string.Empty
                                              : $"{saleLine.RatePercent}%");
                        lineEntity.Quantity = saleLine.Quantity;
                        lineEntity.Amount = saleLine.Amount;
                        lineEntity.SalesTaxCode = saleLine.FieldSalesTaxCode?.FullName;
                        lineEntity.Class = saleLine.FieldClass?.FullName;
                        lineEntity.Other1 = saleLine.Other1;
                        lineEntity.Other2 = saleLine.Other2;
                        // Markup price and percent are exported only for estimates, and no service
                        // date is set on these rows.
                        lineEntity.MarkupPrice = saleLine.MarkupPrice;
                        lineEntity.MarkupPercent = saleLine.MarkupPercent;

                        var lineCustomFieldList = new List<Dalteren.PRIVERIO.CustomField>();
                        if (estimate.CustomFields != null)
                        {
                            lineCustomFieldList.AddRange(estimate.CustomFields);
                        }

                        if (saleLine.CustomFields != null)
                        {
                            lineCustomFieldList.AddRange(saleLine.CustomFields);
                        }

                        lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, lineCustomFieldList);


                        if (counter > 0)
                        {
                            lineEntity.TotalTax = null;
                            lineEntity.TaxPersentage = null;
                            lineEntity.TotalAmount = null;
                        }

                        FormateEntitiesForQBO(settings, lineEntity, estimate, lookupMap);
                        entities.Add(lineEntity);
                        counter++;
                    }
                }

                // Group rows copy item, quantity, unit of measure and total amount, keep the
                // header totals and custom fields, and skip FormateEntitiesForQBO.
                if (estimate.SalesGroupLines != null)
                {
                    int counter = 0;
                    foreach (var salesGroupLine in estimate.SalesGroupLines)
                    {
                        var lineEntity = (EstimateEntity)entity.Clone();
                        lineEntity.Item = salesGroupLine.Item?.FullName;
                        lineEntity.Quantity = salesGroupLine.Quantity;
                        lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
                        lineEntity.Amount = salesGroupLine.TotalAmount;
                        entities.Add(lineEntity);
                        counter++;
                    }
                }

            }
            return entities;
        }

        /// <summary>
        /// Only adjustments with a non-null line list yield rows; the header is built inside that
        /// check, so an adjustment without lines produces nothing.
        /// </summary>
        public static List<PRIVERIOEntity> InventoryAdjustments(ExportSettings settings, List<InventoryAdjustment> inventoryAdjustments, Dictionary<string, Dictionary<string, object>> lookupMap)
        {
            List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
            foreach (var invAdj in inventoryAdjustments)
            {
                if (invAdj.InventoryAdjustmentLines != null)
                {
                    var entity = new InventoryAdjustmentEntity
                    {
                        Type = Get(invAdj, s => s.Customer?.FullName),
                        AdjustmentAccount = invAdj.AdjustmentAccount?.FullName.GetAccountNameAndNumber(settings.ShowAccountNumber, settings.AccountFormat),
                        TxnDate = FormatDate(invAdj.TxnDate, settings.DateFormat),
                        RefNo = invAdj.RefNumber,
                        CustomerWhoEarnsCredit = invAdj.Customer?.FullName
                    };
                    foreach (var adjLine in invAdj.InventoryAdjustmentLines)
                    {
                        var lineEntity = (InventoryAdjustmentEntity)entity.Clone();
                        lineEntity.Item = adjLine.Item?.FullName;
                        lineEntity.SerialNumber = adjLine.SerialNumber;
                        // The exported value is lowercased with the current culture and trimmed,
                        // so " Removed " becomes "removed"; a null value stays null.
                        lineEntity.SerialNumberAddedOrRemoved = adjLine.SerialNumberAddedOrRemoved?.ToLower().Trim();
                        // The test reads the raw value, not the lowercased copy: only exactly
                        // "Removed" fills RemoveSerialNumber, and every other value, including
                        // null, "removed" or "Removed " with a trailing space, fills
                        // AddSerialNumber.
                        if (adjLine.SerialNumberAddedOrRemoved == "Removed")
                        {
                            lineEntity.RemoveSerialNumber = lineEntity.SerialNumber;
                        }
                        else
                        {
                            lineEntity.AddSerialNumber = lineEntity.SerialNumber;
                        }
                        lineEntity.LotNumber = adjLine.LotNumber;
                        lineEntity.InventorySiteLocation = adjLine.InventorySiteLocation?.FullName;
                        lineEntity.QuantityDifference = adjLine.QuantityDifference;
                        lineEntity.ValueDifference = adjLine.ValueDifference;
                        lineEntity.NewQuantity = adjLine.NewQuantity;
                        lineEntity.NewValue = adjLine.NewValue;

                        entities.Add(lineEntity);
                    }
                }
            }

            // Rows follow input order, one per adjustment line; an empty input list returns an
            // empty list.
            return entities;
        }
    }
}
