/*
 * Turns report objects into export entities: trial balance rows, A/R and A/P aging invoices or
 * bills with their balance rows, and journal entries. Each public method walks every report's data
 * rows, finds column ids by matching column titles through GetColumnId, then reads cell values
 * with GetColumnValue. GetTrialBalances also fetches the account list and company preferences to
 * split account names and look up account types. It then either renames the A/R and A/P rows or
 * rebalances an equity row against A/P, depending on the settings' Type. No state is kept between
 * calls.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportService.Mapper
{
    public class ReportMapper
    {
        /// <summary>
        /// Builds one TrialBalanceEntity per data row of every report and then applies one
        /// post-pass to the whole list. Each element of list is cast to Report in the foreach, so
        /// any other QBEntity type throws InvalidCastException.
        /// </summary>
        public static List<PRIVERIOEntity> GetTrialBalances(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();

            foreach (Report report in list)
            {
                // The date comes from the column titles, not from the rows, so every row of one
                // report gets the same TrialBalanceDate.
                var date = GetReportDate(report.ColDescList, settings);
                var debitColumId = GetColumnId("Debit", report.ColDescList);
                var creditColumId = GetColumnId("Credit", report.ColDescList);
                // The account cell is read through the literal column id "ByRow" rather than a
                // title lookup.
                var accountColumId = "ByRow";
                // The account list and the company preferences are fetched once per report, before
                // the empty-report check below, and are used to resolve each row's account type by
                // its full name.
                var accounts = QBService.QBGeneralService.FetchEntityList(EntityType.Account, new List<string> { "TotalBalance" }).Cast<Account>().ToList();
                var preferences = QBService.QBCompanyService.FetchCompanyPreference();
                // A null preference chain leaves this null, which GetAccountName treats the same
                // as false.
                var isUsingAccountNumbers = preferences?.AccountingPreferences?.IsUsingAccountNumbers;
                if (report.ReportData?.DataRowList == null) continue;

                foreach (Datarow datarow in report.ReportData?.DataRowList)
                {
                   
                    var trialBalance = new TrialBalanceEntity();

                    trialBalance.Number = "ByRow";
                    // Only the full name without the account number is kept for AccountName and
                    // for the type lookup; the combined name-and-number output is discarded.
                    GetAccountName(GetColumnValue(accountColumId, datarow), isUsingAccountNumbers, out var accountNameAndNumber, out var accountFullName);
                    trialBalance.AccountName = accountFullName;
                    trialBalance.Debit = GetColumnValue(debitColumId, datarow);
                    trialBalance.Credit = GetColumnValue(creditColumId, datarow);
                    trialBalance.TrialBalanceDate = date;
                    // The desktop type found here drives the online type, the detail type and the
                    // contact, so a name missing from the account list leaves all of them resolved
                    // from a null type.
                    trialBalance.DesktopAccountType = GetAccountType(accountFullName, accounts);
                    trialBalance.OnlineAccountType = QBOMapper.GetOnlineAccountType(trialBalance.DesktopAccountType);
                    trialBalance.OnlineAccountDetailType = QBOMapper.GetAccountDetailType(trialBalance.DesktopAccountType, accountFullName);
                    trialBalance.Entity = GetContact(trialBalance.DesktopAccountType);
                    entities.Add(trialBalance);
                }
            }

            // Only an exact "General Setup" type gets the renaming pass; any other value,
            // including null, gets the A/P and equity rebalancing instead.
            if (settings.Type != null && settings.Type == "General Setup")
            {
                CorrectAccountNames(entities);
            }
            else
            {
                ManageAccountPayable(entities);
            }

            return entities;
        }

        /// <summary>
        /// With account numbers on, strips the number from the last colon-separated section and
        /// rebuilds the path. Example: "Assets:1000 - Checking" splits into ["Assets", "1000 -
        /// Checking"], the last part gives number "1000" and name "Checking", so accountFullName is
        /// "Assets:Checking" and accountNameAndNumber is "1000 - Assets:Checking". With numbers
        /// off, both outputs are the input unchanged. A null input with numbers on throws at Split.
        /// </summary>
        private static void GetAccountName(string accountColumnValue, bool? isUsingAccountNumbers, out string accountNameAndNumber, out string accountFullName)
        {
            accountNameAndNumber = accountFullName = accountColumnValue;

            if (isUsingAccountNumbers == true)
            {
                var sections = accountColumnValue.Split(':').ToList();
                var lastSection = sections.Last();
                var parts = lastSection.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries);
                // A section without " - " yields one part, so the number is null and the whole
                // section is the name. The combined value then starts with "- " because Trim
                // removes only whitespace.
                var accountNumber = parts.Length > 1 ? parts[0] : null;
                var fullName = parts.Last();
                accountFullName = fullName;
                sections.RemoveAt(sections.Count - 1);
                if (sections.Any())
                {
                    // Walks the earlier sections from last to first, prepending each, so the
                    // original parent order is restored.
                    for (int x = sections.Count - 1; x >= 0; x--)
                    {
                        accountFullName = sections[x] + ":" + accountFullName;
                    }
                }

                accountNameAndNumber = (accountNumber + " - " + accountFullName).Trim();
            }
        }

        /// <summary>
        /// Gives fixed names to the first A/P row and the first A/R row only; later rows of the
        /// same type keep their report names.
        /// </summary>
        private static void CorrectAccountNames(List<PRIVERIOEntity> entities)
        {
            var trialBalances = entities.Cast<TrialBalanceEntity>();
            var accountPayable = trialBalances.FirstOrDefault(x => x.DesktopAccountType == "AccountsPayable");
            if (accountPayable != null)
            {
                accountPayable.AccountName = "Accounts Payable";
            }

            var accountReceivable = trialBalances.FirstOrDefault(x => x.DesktopAccountType == "AccountsReceivable");
            if (accountReceivable != null)
            {
                accountReceivable.AccountName = "Accounts Receivable";
            }
        }

        /// <summary>
        /// Maps only the A/R and A/P desktop types to fixed contact strings; every other type, and
        /// null, gets no contact.
        /// </summary>
        private static string GetContact(string desktopAccountType)
        {
            switch (desktopAccountType)
            {
                case "AccountsReceivable":
                    return "DESKTOPCUST:QBWA_TEST_Customer";

                case "AccountsPayable":
                    return "DESKTOPVEND:QBWA_TEST_Vendor";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Finds the first A/P row and the first row whose name contains "Equity" (case-sensitive).
        /// A null AccountName on a row checked before a match throws here. Nothing changes unless
        /// both rows exist.
        /// </summary>
        private static void ManageAccountPayable(List<PRIVERIOEntity> entities)
        {
            var trialBalances = entities.Cast<TrialBalanceEntity>();
            var accountPayableEntry = trialBalances.FirstOrDefault(x => x.DesktopAccountType == "AccountsPayable");
            var retEarningEntry = trialBalances.FirstOrDefault(x => x.AccountName.Contains("Equity"));

            if (accountPayableEntry != null && retEarningEntry != null)
            {
                accountPayableEntry.Number = "ByRow";
                // An A/P credit that does not parse counts as 0.
                float.TryParse(accountPayableEntry.Credit, out float accountPayableCredit);
                // A parsable equity debit is netted against the A/P credit. Example: A/P credit
                // 500 and equity debit 200 give diff 300, so equity becomes a 300.00 credit; A/P
                // 100 and debit 250 give -150, so equity becomes a 150.00 debit. A zero diff
                // becomes a 0.00 debit.
                if (float.TryParse(retEarningEntry.Debit, out float retEarningDebit))
                {
                    float diffBalance = accountPayableCredit - retEarningDebit;
                    if (diffBalance > 0f)
                    {
                        retEarningEntry.Credit = diffBalance.ToString("F");
                        retEarningEntry.Debit = null;
                    }
                    else
                    {
                        retEarningEntry.Debit = Math.Abs(diffBalance).ToString("F");
                        retEarningEntry.Credit = null;
                    }
                }
                else if (float.TryParse(retEarningEntry.Credit, out float retEarningCredit))
                {
                    retEarningEntry.Credit = (accountPayableCredit + retEarningCredit).ToString("F");
                    retEarningEntry.Debit = null;
                }

                // The new row copies the equity entry, with the A/P credit placed on the debit
                // side. This offsets the amount added to equity's credit side, so total debits and
                // credits change by the same amount.
                var newAccountPayable = retEarningEntry.Clone() as TrialBalanceEntity;
                newAccountPayable.Number = "ByRow";
                newAccountPayable.Debit = accountPayableCredit.ToString("F");
                newAccountPayable.Credit = null;
                entities.Add(newAccountPayable);
            }
        }

        /// <summary>
        /// Returns the first column title that MapHelper.FormatDateTime changes, taken as that
        /// title reformatted into settings.DateFormat. If no title changes, the value returned
        /// equals the last title checked, or null when there are no titles.
        /// </summary>
        private static string GetReportDate(List<ColDesc> colDescList, ExportSettings settings)
        {
            string strDate = null;

            foreach (ColDesc colDesc in colDescList)
            {
                foreach (ColTitle colTitle in colDesc.ColTitleList)
                {
                    if ((strDate = MapHelper.FormatDateTime(colTitle.value, settings.DateFormat)) != colTitle.value)
                    {
                        return strDate;
                    }
                }
            }

            return strDate;
        }

        /// <summary>
        /// Returns the colID of the first column with any title equal to value, ignoring case
        /// through ToLower, or null when none matches.
        /// </summary>
        private static string GetColumnId(string value, List<ColDesc> colDescList)
        {
            return colDescList.FirstOrDefault(x => x.ColTitleList.FirstOrDefault(y => y.value?.ToLower() == value?.ToLower()) != null)?.colID;
        }

        /// <summary>
        /// Returns the value of the first cell with exactly this colID, or null when none matches.
        /// A null columnId matches only cells whose colID is also null.
        /// </summary>
        private static string GetColumnValue(string columnId, Datarow datarow)
        {
            return datarow.ColDataList.FirstOrDefault(x => x.colID == columnId)?.value;
        }

        /// <summary>
        /// Exact, case-sensitive match on FullName; an unknown name gives null.
        /// </summary>
        private static string GetAccountType(string accountName, List<Account> accounts)
        {
            return accounts.FirstOrDefault(x => x.FullName == accountName)?.AccountType;
        }

        /// <summary>
        /// Emits an InvoiceEntity for each "AgingTransaction" row and an A/R trial balance row for
        /// each "DataRow" row, using that row's Total as the debit and its Name as the contact.
        /// Rows of any other type are skipped.
        /// </summary>
        public static List<PRIVERIOEntity> GetARAgingDetails(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();
           

            foreach (Report report in list)
            {
                var rowTypeColumId = GetColumnId("rowType", report.ColDescList);

                var dateColumId = GetColumnId("TxnDate", report.ColDescList);
                var numberColumId = GetColumnId("RefNumber", report.ColDescList);
                var customerColumId = GetColumnId("Name", report.ColDescList);
                var termsColumId = GetColumnId("Terms", report.ColDescList);
                var totalColumId = GetColumnId("Total", report.ColDescList);
                // The id is read through the literal column id "LinkTxnTypeID", not through a
                // title lookup.
                var idColumId = "LinkTxnTypeID";

                if (report.ReportData?.DataRowList == null) continue;
                foreach (Datarow datarow in report.ReportData?.DataRowList)
                {
                    // The row type is read twice per row, once for each branch.
                    if (GetColumnValue(rowTypeColumId, datarow) == "AgingTransaction")
                    {
                        var arAging = new InvoiceEntity();
                        arAging.InvoiceDate = GetColumnValue(dateColumId, datarow);
                        arAging.Number = GetColumnValue(numberColumId, datarow);
                        arAging.Customer = GetColumnValue(customerColumId, datarow);
                        arAging.Terms = GetColumnValue(termsColumId, datarow);
                        arAging.TotalAmount = GetColumnValue(totalColumId, datarow);
                        arAging.Id = GetColumnValue(idColumId, datarow);
                        entities.Add(arAging);
                    }
                    else if (GetColumnValue(rowTypeColumId, datarow) == "DataRow")
                    {
                        var trialBalance = new TrialBalanceEntity();
                        trialBalance.Number = "ByRow";
                        trialBalance.AccountName = "Accounts Receivable";
                        trialBalance.Debit = GetColumnValue(totalColumId, datarow);
                        trialBalance.DesktopAccountType = "AccountsReceivable";
                        trialBalance.OnlineAccountType = "Accounts receivable (A/R)";
                        trialBalance.OnlineAccountDetailType = "Accounts receivable (A/R)";
                        trialBalance.Entity = GetColumnValue(customerColumId, datarow);
                        entities.Add(trialBalance);
                    }
                }
            }
            
            return entities;
        }

        /// <summary>
        /// Same shape as GetARAgingDetails, but emits BillEntity items and A/P balance rows, with
        /// Total placed on the credit side and Name used as the vendor.
        /// </summary>
        public static List<PRIVERIOEntity> GetAPAgingDetails(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();

            foreach (Report report in list)
            {
                var rowTypeColumId = GetColumnId("rowType", report.ColDescList);

                var dateColumId = GetColumnId("TxnDate", report.ColDescList);
                var numberColumId = GetColumnId("RefNumber", report.ColDescList);
                var customerColumId = GetColumnId("Name", report.ColDescList);
                var termsColumId = GetColumnId("Terms", report.ColDescList);
                var totalColumId = GetColumnId("Total", report.ColDescList);
                var idColumId = "LinkTxnTypeID";

                if (report.ReportData?.DataRowList == null) continue;
                foreach (Datarow datarow in report.ReportData?.DataRowList)
                {
                    if (GetColumnValue(rowTypeColumId, datarow) == "AgingTransaction")
                    {
                        var arAging = new BillEntity();
                        arAging.TxnDate = GetColumnValue(dateColumId, datarow);
                        arAging.Number = GetColumnValue(numberColumId, datarow);
                        arAging.Vendor = GetColumnValue(customerColumId, datarow);
                        arAging.Terms = GetColumnValue(termsColumId, datarow);
                        arAging.AmountInHomeCurrency = GetColumnValue(totalColumId, datarow);
                        arAging.Id = GetColumnValue(idColumId, datarow);
                        entities.Add(arAging);
                    }
                    else if (GetColumnValue(rowTypeColumId, datarow) == "DataRow")
                    {
                        var trialBalance = new TrialBalanceEntity();
                        trialBalance.Number = "ByRow";
                        trialBalance.AccountName = "Accounts Payable";
                        trialBalance.Credit = GetColumnValue(totalColumId, datarow);
                        trialBalance.DesktopAccountType = "AccountsPayable";
                        trialBalance.OnlineAccountType = "Accounts payable (A/P)";
                        trialBalance.OnlineAccountDetailType = "Accounts payable (A/P)";
                        trialBalance.Entity = GetColumnValue(customerColumId, datarow);
                        entities.Add(trialBalance);
                    }
                }
            }

            return entities;
        }
        /// <summary>
        /// Makes one JournalEntryEntity for every data row, with no row-type filter. Number comes
        /// from the TxnNumber column and also serves as Id, while Account is taken from the
        /// CompanyName column.
        /// </summary>
        public static List<PRIVERIOEntity> CustomTxnDetails(List<QBEntity> list, ExportSettings settings)
        {
            var entities = new List<PRIVERIOEntity>();

            foreach (Report report in list)
            {
                var dateColumId = GetColumnId("TxnDate", report.ColDescList);
                var numberColumId = GetColumnId("RefNumber", report.ColDescList);
                var entityColumId = GetColumnId("Name", report.ColDescList);
                var memoColumId = GetColumnId("Memo", report.ColDescList);
                var branchColumId = GetColumnId("CompanyName", report.ColDescList);
                var debitColumId = GetColumnId("Debit", report.ColDescList);
                var creditColumId = GetColumnId("Credit", report.ColDescList);
                var invoiceNoColumId = GetColumnId("TxnNumber", report.ColDescList);
                if (report.ReportData?.DataRowList == null) continue;

                foreach (Datarow datarow in report.ReportData?.DataRowList)
                {
                    var journalEntry = new JournalEntryEntity();
                    journalEntry.TxnDate = GetColumnValue(dateColumId, datarow);
                    journalEntry.Number = GetColumnValue(invoiceNoColumId, datarow);
                    journalEntry.Entity = GetColumnValue(entityColumId, datarow);
                    journalEntry.Memo = GetColumnValue(memoColumId, datarow);
                   
                    // The memo gets the reference number and then the entity name appended, each
                    // after " - ". Example: memo "Fee", ref "12" and entity "Vendor A" give "Fee -
                    // 12 - Vendor A". A null memo starts from empty, so it gives "- 12 - Vendor A"
                    // once trimmed.
                    var refNumber = GetColumnValue(numberColumId, datarow);
                    if (!string.IsNullOrEmpty(refNumber))
                    {
                        journalEntry.Memo += " - " + refNumber;
                    }

                    if (!string.IsNullOrEmpty(journalEntry.Entity))
                    {
                        journalEntry.Memo += " - " + journalEntry.Entity;
                    }

                    if (!string.IsNullOrEmpty(journalEntry.Memo))
                    {
                        journalEntry.Memo = journalEntry.Memo.Trim();
                    }
                    journalEntry.Account = GetColumnValue(branchColumId, datarow);
                    journalEntry.Debit = GetColumnValue(debitColumId, datarow);
                    journalEntry.Credit = GetColumnValue(creditColumId, datarow);
                    journalEntry.Id = journalEntry.Number;
                    entities.Add(journalEntry);
                }
            }

            return entities;
        }
        
    }
}
