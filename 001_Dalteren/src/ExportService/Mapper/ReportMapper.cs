/*
 * Converts a list of report objects into flat export entities: trial balance rows, invoices and
 * bills from aging reports, and journal entry lines. Each public method first finds column ids by
 * matching column titles without regard to case, then reads each data row's cells by id through
 * GetColumnValue. The trial balance path also fetches accounts and company preferences for each
 * report to resolve account names and types. It then post-processes the whole result, either
 * renaming the first asset and liability rows or rebalancing the payable row and appending an
 * opening balance row. Each input element is cast to Report, so any other QBEntity type throws.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Linq;

namespace ExportService.Mapper
{
    public class ReportMapper
    {
        #region TrialBalance
        /// <summary>
        /// Builds one TrialBalanceEntity per data row across all reports, then adjusts the combined
        /// list once at the end, so the adjustments see rows from every report together.
        /// </summary>
        public static List<PRIVERIOEntity> GetTrialBalances(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> trialBalances = new List<PRIVERIOEntity>();
            foreach (Report report in list)
            {
                // One date per report, shared by all of its rows, taken from the column titles
                // rather than from any row.
                string date = GetReportDate(report.ColDescList, settings);
                // Debit and credit ids are found by title, but the account column id is the fixed
                // literal "ACCOUNT". A title that is not found gives a null id, and reading a null
                // id returns null unless a cell has a null colID.
                string creditColumnId = GetColumnId("CREDIT", report.ColDescList),
                    debitColumnId = GetColumnId("DEBIT", report.ColDescList),
                    accountColumnId = "ACCOUNT";
                // Fetched again for each report, before that report's rows are read, and used to
                // look up each row's account type.
                List<Account> accounts = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string> { "SELECTDESCRIPTION" }).Cast<Account>().ToList();
                QBCompanyPreferences qbCompanyPreferences = QBService.QBCompanyService.FetchCompanyPreference();
                // Null when the preferences or their accounting section are missing;
                // GetAccountName treats null the same as false.
                bool? isAccountAsNumber = qbCompanyPreferences?.AccountingPreferences?.IsUsingAccountNumbers;

                foreach (Datarow row in report.ReportData?.DataRowList ?? Enumerable.Empty<Datarow>())
                {
                    TrialBalanceEntity trialBalanceEntity = new TrialBalanceEntity();
                    // Every row starts with this literal number; ManageAccountPayable may later
                    // overwrite it for the first liability row.
                    trialBalanceEntity.Number = "ACCOUNT";
                    // Only the full name is kept; the combined number-and-name output is discarded
                    // here.
                    GetAccountName(GetColumnValue(accountColumnId, row), isAccountAsNumber, out string accountNameAndNumber, out string accountFullName);
                    trialBalanceEntity.AccountName = accountFullName;
                    trialBalanceEntity.Debit = GetColumnValue(debitColumnId, row);
                    trialBalanceEntity.Credit = GetColumnValue(creditColumnId, row);
                    trialBalanceEntity.TrialBalanceDate = date;
                    // The type comes from an exact, case-sensitive match on FullName; with no
                    // match it is null, and GetContact then returns null too.
                    trialBalanceEntity.DesktopAccountType = GetAccountType(accountFullName, accounts);
                    trialBalanceEntity.OnlineAccountType = QBOMapper.GetOnlineAccountType(trialBalanceEntity.DesktopAccountType);
                    trialBalanceEntity.OnlineAccountDetailType = QBOMapper.GetAccountDetailType(trialBalanceEntity.DesktopAccountType, accountFullName);
                    trialBalanceEntity.Entity = GetContact(trialBalanceEntity.DesktopAccountType);
                    trialBalances.Add(trialBalanceEntity);
                }
            }

            // Only a Type exactly equal to this literal takes the renaming path; any other value,
            // including null, goes through ManageAccountPayable.
            if (settings.Type != null && settings.Type == "gl-?-tb")
                CorrectAccountNames(trialBalances);
            else
                ManageAccountPayable(trialBalances);
            return trialBalances;
        }

        /// <summary>
        /// Strips the account number from the last segment of a colon-separated account path when
        /// the company uses account numbers. For example, "1000 · Bank:1010 · Checking" splits into
        /// two segments; the last yields number "1010" and name "Checking", and the parent is put
        /// back unchanged, giving full name "1000 · Bank:Checking" and name-and-number "1010 · 1000
        /// · Bank:Checking".
        /// </summary>
        private static void GetAccountName(string accountColumnValue, bool? isUsingAccountNumbers, out string accountNameAndNumber, out string accountFullName)
        {
            // When the preference is false or null, both outputs are the raw column value
            // unchanged, null included.
            accountNameAndNumber = accountFullName = accountColumnValue;
            if (isUsingAccountNumbers == true)
            {
                // With numbers on, the value must not be null, because Split is called on it
                // directly.
                List<string> accountNames = accountColumnValue.Split(':').ToList();
                string accountName = accountNames.Last();
                string[] accountNumberAndName = accountName.Split(new string[] { " · " }, StringSplitOptions.RemoveEmptyEntries);
                // A last segment without the " · " separator has no number, and the whole segment
                // becomes the name.
                string accountNumber = accountNumberAndName.Length > 1 ? accountNumberAndName[0] : null;
                accountFullName = accountNumberAndName.Last();

                // After the last segment is removed, the remaining parents are prepended from the
                // end backwards, which restores their original order around the stripped name.
                accountNames.RemoveAt(accountNames.Count - 1);
                if (accountNames.Any())
                    for (int i = accountNames.Count - 1; i >= 0; i--)
                        accountFullName = accountNames[i] + ":" + accountFullName;
                accountNameAndNumber = (accountNumber + " · " + accountFullName).Trim();
            }
        }

        /// <summary>
        /// Renames only the first Asset row and the first Liability row in list order; later rows
        /// of those types keep their names. The cast assumes every element is a TrialBalanceEntity.
        /// </summary>
        private static void CorrectAccountNames(List<PRIVERIOEntity> entities)
        {
            IEnumerable<TrialBalanceEntity> trialBalanceEntities = entities.Cast<TrialBalanceEntity>();
            TrialBalanceEntity firstAssetEntity = trialBalanceEntities.FirstOrDefault(x => x.DesktopAccountType == "Asset");
            if (firstAssetEntity != null)
                firstAssetEntity.AccountName = "BSAssets";
            TrialBalanceEntity firstLiabilitiesEntity = trialBalanceEntities.FirstOrDefault(x => x.DesktopAccountType == "Liability");
            if (firstLiabilitiesEntity != null)
                firstLiabilitiesEntity.AccountName = "BSLiabilities";
        }

        /// <summary>
        /// Maps the desktop account type to a fixed contact name; any type other than Asset or
        /// Liability, null included, gives null.
        /// </summary>
        private static string GetContact(string desktopAccountType)
        {
            if (desktopAccountType == "Asset")
                return "EDXConAccountReceivable";
            else if (desktopAccountType == "Liability")
                return "EDXConAccountPayable";
            return null;
        }

        /// <summary>
        /// Pairs the first Liability row with the first row whose name contains "Accounts Payable";
        /// both can be the same row. Nothing changes unless both exist.
        /// </summary>
        private static void ManageAccountPayable(List<PRIVERIOEntity> entities)
        {
            IEnumerable<TrialBalanceEntity> trialBalanceEntities = entities.Cast<TrialBalanceEntity>();
            TrialBalanceEntity accountPayable = trialBalanceEntities.FirstOrDefault(x => x.DesktopAccountType == "Liability");
            TrialBalanceEntity accountPayableAccount = trialBalanceEntities.FirstOrDefault(x => x.AccountName.Contains("Accounts Payable"));
            if (accountPayable != null && accountPayableAccount != null)
            {
                // Marks the liability row even when the amounts below fail to parse.
                accountPayable.Number = "OPENBALANCEAP";
                decimal apCredit = 0, apDebit = 0, apAccCreditValue = 0;
                // An unparseable or null credit leaves apCredit at 0.
                decimal.TryParse(accountPayable.Credit, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out apCredit);
                // Despite its name, apAccCreditValue holds the debit of the payable-named row;
                // this branch runs only when that debit parses.
                if (decimal.TryParse(accountPayableAccount.Debit, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out apAccCreditValue))
                {
                    // For example, a credit of 500 against a debit of 200 gives 300, stored as
                    // credit "300.00" with the debit cleared; a credit of 100 against a debit of
                    // 250 gives -150, stored as debit "150.00".
                    var difference = apCredit - apAccCreditValue;
                    if (difference > 0)
                    {
                        accountPayableAccount.Credit = difference.ToString("F2");
                        accountPayableAccount.Debit = null;
                    }
                    else
                    {
                        // A difference of exactly zero also lands here, leaving debit "0.00" and
                        // no credit.
                        accountPayableAccount.Debit = Math.Abs(difference).ToString("F2");
                        accountPayableAccount.Credit = null;
                    }
                }
                else if (decimal.TryParse(accountPayableAccount.Credit, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out apDebit))
                {
                    accountPayableAccount.Credit = (apCredit + apDebit).ToString("F2");
                    accountPayableAccount.Debit = null;
                }
                // The extra row copies the payable row after the adjustment above, then replaces
                // its number and amounts.
                TrialBalanceEntity additionalRow = accountPayableAccount.Clone() as TrialBalanceEntity;
                // This casing differs from "OPENBALANCEAP" used above, so the two numbers differ
                // when compared exactly.
                additionalRow.Number = "OPENBalanceAP";
                // The liability credit moves to the debit side of the extra row, which is appended
                // at the end of the list.
                additionalRow.Debit = apCredit.ToString("F2");
                additionalRow.Credit = null;
                entities.Add(additionalRow);
            }
        }
        #endregion TrialBalance

        /// <summary>
        /// Scans every title of every column in order and returns the first one that
        /// MapHelper.FormatDateTime changes. If none changes, it returns the last formatted value,
        /// which equals the last title, or null when there are no titles.
        /// </summary>
        private static string GetReportDate(List<ColDesc> colDescList, ExportSettings settings)
        {
            string formattedDate = null;
            foreach (ColDesc columnDescription in colDescList)
            {
                foreach (ColTitle title in columnDescription.ColTitleList)
                {
                    // The assignment happens inside the condition, so formattedDate always holds
                    // the latest attempt.
                    if ((formattedDate = MapHelper.FormatDateTime(title.value, settings.DateFormat)) != title.value)
                        return formattedDate;
                }
            }
            return formattedDate;
        }

        /// <summary>
        /// Returns the colID of the first column that has any title equal to the value, compared
        /// after ToLower, so "TxnDate" matches "txndate"; null when no title matches.
        /// </summary>
        private static string GetColumnId(string value, List<ColDesc> colDescList)
        {
            return colDescList.FirstOrDefault(x => x.ColTitleList.FirstOrDefault(y => y.value?.ToLower() == value?.ToLower()) != null)?.colID;
        }

        /// <summary>
        /// Matches colID exactly, with case, and returns the first matching cell's value, or null
        /// when the row has no such cell.
        /// </summary>
        private static string GetColumnValue(string columnId, Datarow datarow)
        {
            return datarow.ColDataList.FirstOrDefault(x => x.colID == columnId)?.value;
        }

        /// <summary>
        /// Returns the AccountType of the first account whose FullName equals the name exactly, or
        /// null.
        /// </summary>
        private static string GetAccountType(string accountName, List<Account> accounts)
        {
            return accounts.FirstOrDefault(x => x.FullName == accountName)?.AccountType;
        }

        #region AR Invoice
        /// <summary>
        /// Keeps only rows whose type is "Invoice" or "OpenBalance"; rows of any other type are
        /// skipped. Both kinds go into one result list.
        /// </summary>
        public static List<PRIVERIOEntity> GetARAgingDetails(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> invoices = new List<PRIVERIOEntity>();
            foreach (Report report in list)
            {
                // Ids are looked up by title, except the invoice id column, which is the fixed
                // literal "Num".
                string txnTypeColumnId = GetColumnId("TxnType", report.ColDescList),
                    txnDateColumnId = GetColumnId("TxnDate", report.ColDescList),
                    referenceNumberId = GetColumnId("RefNumber", report.ColDescList),
                    customerColumnId = GetColumnId("Customer", report.ColDescList),
                    termsColumnId = GetColumnId("Terms", report.ColDescList),
                    totalAmountColumnId = GetColumnId("Subtotal", report.ColDescList),
                    invoiceIdColumnId = "Num";

                foreach (Datarow row in report.ReportData?.DataRowList ?? Enumerable.Empty<Datarow>())
                {
                    if (GetColumnValue(txnTypeColumnId, row) == "Invoice")
                    {
                        InvoiceEntity invoice = new InvoiceEntity();

                        invoice.InvoiceDate = GetColumnValue(txnDateColumnId, row);
                        invoice.Number = GetColumnValue(referenceNumberId, row);
                        invoice.Customer = GetColumnValue(customerColumnId, row);
                        invoice.Terms = GetColumnValue(termsColumnId, row);
                        // The "Subtotal" column supplies the invoice total.
                        invoice.TotalAmount = GetColumnValue(totalAmountColumnId, row);
                        invoice.Id = GetColumnValue(invoiceIdColumnId, row);
                        invoices.Add(invoice);
                    }
                    else if (GetColumnValue(txnTypeColumnId, row) == "OpenBalance")
                    {
                        // An opening balance row becomes a receivable asset line: its subtotal is
                        // the debit and its customer is the entity.
                        TrialBalanceEntity trialBalanceEntity = new TrialBalanceEntity();
                        trialBalanceEntity.Number = "OPENBalanceAR";
                        trialBalanceEntity.AccountName = "BSAssets";
                        trialBalanceEntity.Debit = GetColumnValue(totalAmountColumnId, row);
                        trialBalanceEntity.DesktopAccountType = "Asset";
                        trialBalanceEntity.OnlineAccountType = "Accounts Receivable (A/R)";
                        trialBalanceEntity.OnlineAccountDetailType = "Accounts Receivable (A/R)";
                        trialBalanceEntity.Entity = GetColumnValue(customerColumnId, row);
                        invoices.Add(trialBalanceEntity);
                    }
                }
            }
            return invoices;
        }
        #endregion AR Invoice

        #region AP Bill
        /// <summary>
        /// Mirrors the receivable method for payables: "Bill" rows become bills, "OpenBalance" rows
        /// become liability lines, and rows of any other type are skipped.
        /// </summary>
        public static List<PRIVERIOEntity> GetAPAgingDetails(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> BillPayments = new List<PRIVERIOEntity>();
            foreach (Report report in list)
            {
                string txnTypeColumnId = GetColumnId("TxnType", report.ColDescList),
                    txnDateColumnId = GetColumnId("TxnDate", report.ColDescList),
                    referenceNumberId = GetColumnId("RefNumber", report.ColDescList),
                    vendorColumnId = GetColumnId("Vendor", report.ColDescList),
                    termsColumnId = GetColumnId("Terms", report.ColDescList),
                    totalAmountColumnId = GetColumnId("Subtotal", report.ColDescList),
                    invoiceIdColumnId = "Num";

                foreach (Datarow row in report.ReportData?.DataRowList ?? Enumerable.Empty<Datarow>())
                {
                    if (GetColumnValue(txnTypeColumnId, row) == "Bill")
                    {
                        BillEntity entity = new BillEntity();
                        entity.TxnDate = GetColumnValue(txnDateColumnId, row);
                        entity.Number = GetColumnValue(referenceNumberId, row);
                        entity.Vendor = GetColumnValue(vendorColumnId, row);
                        entity.Terms = GetColumnValue(termsColumnId, row);
                        // The "Subtotal" column fills the home-currency amount.
                        entity.AmountInHomeCurrency = GetColumnValue(totalAmountColumnId, row);
                        entity.Id = GetColumnValue(invoiceIdColumnId, row);
                        BillPayments.Add(entity);
                    }
                    else if (GetColumnValue(txnTypeColumnId, row) == "OpenBalance")
                    {
                        // The open balance goes on the credit side, with the vendor as entity,
                        // under the same number that ManageAccountPayable puts on its liability
                        // row.
                        TrialBalanceEntity trialBalanceEntity = new TrialBalanceEntity();
                        trialBalanceEntity.Number = "OPENBALANCEAP";
                        trialBalanceEntity.AccountName = "BSLiabilities";
                        trialBalanceEntity.Credit = GetColumnValue(totalAmountColumnId, row);
                        trialBalanceEntity.DesktopAccountType = "Liability";
                        trialBalanceEntity.OnlineAccountType = "Accounts Payable (A/P)";
                        trialBalanceEntity.OnlineAccountDetailType = "Accounts Payable (A/P)";
                        trialBalanceEntity.Entity = GetColumnValue(vendorColumnId, row);
                        BillPayments.Add(trialBalanceEntity);
                    }

                }
            }
            return BillPayments;
        }
        #endregion AP Bill

        #region Journal Entries
        /// <summary>
        /// Turns every data row into one journal entry line, with no filtering by type, so lines
        /// that belong together share only their Number value.
        /// </summary>
        public static List<PRIVERIOEntity> CustomTxnDetails(List<QBEntity> list, ExportSettings settings)
        {
            List<PRIVERIOEntity> journalEntries = new List<PRIVERIOEntity>();
            foreach (Report report in list)
            {
                // The id for "Id" is fixed and, unlike the others, is not looked up by title.
                string txnDateColumnId = GetColumnId("TxnDate", report.ColDescList),
                    memoColumnId = GetColumnId("Memo", report.ColDescList),
                    nameColumnId = GetColumnId("Name", report.ColDescList),
                    mnTneMemoColumnId = GetColumnId("MnTneMemo", report.ColDescList),
                    accountColumnId = GetColumnId("Account", report.ColDescList),
                    debitColumnId = GetColumnId("Debit", report.ColDescList),
                    creditColumnId = GetColumnId("Credit", report.ColDescList),
                    numberColumnId = GetColumnId("Number", report.ColDescList),
                    txnIdColumnId = "Id";

                foreach (Datarow row in report.ReportData?.DataRowList ?? Enumerable.Empty<Datarow>())
                {
                    JournalEntryEntity journalEntryEntity = new JournalEntryEntity();
                    journalEntryEntity.TxnDate = GetColumnValue(txnDateColumnId, row);
                    journalEntryEntity.Number = GetColumnValue(numberColumnId, row);
                    journalEntryEntity.Entity = GetColumnValue(nameColumnId, row);
                    journalEntryEntity.Memo = GetColumnValue(memoColumnId, row);
                    // The memo is built from up to three parts: Memo "Rent", MnTneMemo "March" and
                    // Name "Vendor A" give "Rent March Vendor A". If Memo is null, null plus "
                    // March" gives " March", and the trim below removes the leading space.
                    string mnTneMemo = GetColumnValue(mnTneMemoColumnId, row);
                    if (!string.IsNullOrEmpty(mnTneMemo))
                        journalEntryEntity.Memo += " " + mnTneMemo;
                    if (!string.IsNullOrEmpty(journalEntryEntity.Entity))
                        journalEntryEntity.Memo += " " + journalEntryEntity.Entity;
                    // The trim only runs when something was added, because calling Trim on a null
                    // memo would throw.
                    if (!string.IsNullOrEmpty(journalEntryEntity.Memo))
                        journalEntryEntity.Memo = journalEntryEntity.Memo.Trim();
                    journalEntryEntity.Account = GetColumnValue(accountColumnId, row);
                    journalEntryEntity.Debit = GetColumnValue(debitColumnId, row);
                    journalEntryEntity.Credit = GetColumnValue(creditColumnId, row);
                    // The line id is copied from the entry number, not read from a column.
                    journalEntryEntity.Id = journalEntryEntity.Number;
                    journalEntries.Add(journalEntryEntity);
                }
            }
            return journalEntries;
            #endregion Journal Entries
        }
    }
}
