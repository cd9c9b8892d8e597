/*
 * Turns a QIF file into table-like rows of FileData cells, where each cell's Index names its
 * column. GetHeaders returns a fixed column list that does not depend on the file.
 * GetRows(request) loads the document from request.Path and hands it to the worker overload, which
 * takes transactions off the document's queue in order. Class-list and account-list entries make
 * no row of their own; the latest one of each is stamped onto every later transaction until
 * another replaces it. Basic transactions give one row, or one row per split, and investment
 * transactions give one row with their security fields.
 */
using System;
using System.Collections.Generic;
using DalteRen.Qif;
using DalteRen.Qif.Transactions;
using Dalteren.PRIVERIO;
using System.IO;

namespace Dalteren.Parser
{
    public class QifParser : IFileParser
    {
        #region Constants

        /// <summary>
        /// Each of these strings is both a header name and the Index given to matching row cells.
        /// The address cells built in GetRows form their Index as "Address" plus a number, so those
        /// values must stay in step with KEY_ADDRESS1 through KEY_ADDRESS5.
        /// </summary>
        private string KEY_TRANSACTION_CLASS = "Transaction Class";
        private string KEY_TRANSACTION_ACCOUNT = "Transaction Account";
        private string KEY_TRANSACTION_ACCOUNT_DESCRIPTION = "Transaction Account Description";
        private string KEY_TRANSACTION_ACCOUNT_TYPE = "Transaction Account Type";
        private string KEY_CREDIT = "Credit";
        private string KEY_DEBIT = "Debit";
        private string KEY_TRANSACTION_DATE = "Transaction Date";
        private string KEY_MEMO = "Memo";
        private string KEY_CLEARED_STATUS = "Cleared Status";
        private string KEY_TRANSACTION_AMOUNT = "Transaction Amount";
        private string KEY_REFERENCE_NO = "Reference Number";
        private string KEY_PAYEE = "Payee";
        private string KEY_CATEGORY = "Category";
        private string KEY_SPLIT_CATEGORY = "Split Category";
        private string KEY_SPLIT_MEMO = "Split Memo";
        private string KEY_SPLIT_AMOUNT = "Split Amount";
        private string KEY_ADDRESS1 = "Address1";
        private string KEY_ADDRESS2 = "Address2";
        private string KEY_ADDRESS3 = "Address3";
        private string KEY_ADDRESS4 = "Address4";
        private string KEY_ADDRESS5 = "Address5";

        //Investment Account transaction
        private string KEY_ACTION = "Action";
        private string KEY_SECURITY = "Security";
        private string KEY_PRICE = "Price";
        private string KEY_QUANTITY = "Quantity";
        private string KEY_TEXT_FIRST_LINE = "TextFirstLine";
        private string KEY_COMMISSION = "Commission";
        private string KEY_ACCOUNT_FOR_TRANSFER = "AccountForTransfer";
        private string KEY_AMOUNT_TRANSFERRED = "AmountTransferred";

        private string KEY_FILE_NAME = "File Name";
        #endregion


        /// <summary>
        /// The list is built from constants only, so every QIF file reports the same columns and
        /// the request is not read. Each header carries the column name in both Data and Index.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest reqeust)
        {
            List<FileData> headers = new List<FileData>();
            // This array sets the order of the headers. Rows add their cells in a different order
            // and can leave columns out, so a cell's position in a row does not line up with its
            // position here.
            String[] headerNames = {KEY_TRANSACTION_ACCOUNT, KEY_TRANSACTION_ACCOUNT_DESCRIPTION, KEY_TRANSACTION_ACCOUNT_TYPE,
                KEY_CREDIT, KEY_DEBIT,KEY_TRANSACTION_CLASS, KEY_TRANSACTION_DATE, KEY_TRANSACTION_AMOUNT, KEY_MEMO, KEY_CLEARED_STATUS,
                KEY_REFERENCE_NO, KEY_PAYEE, KEY_CATEGORY, KEY_SPLIT_CATEGORY, KEY_SPLIT_MEMO, KEY_SPLIT_AMOUNT, KEY_ADDRESS1,
                KEY_ADDRESS2, KEY_ADDRESS3, KEY_ADDRESS4, KEY_ADDRESS5,KEY_ACTION, KEY_SECURITY, KEY_PRICE, KEY_QUANTITY, KEY_TEXT_FIRST_LINE, 
                KEY_COMMISSION, KEY_ACCOUNT_FOR_TRANSFER, KEY_AMOUNT_TRANSFERRED, KEY_FILE_NAME };
            foreach (string h in headerNames)
            {
                FileData fd = new FileData();
                fd.Data = h;
                fd.Index = h;
                headers.Add(fd);
            }
            return headers;
        }


        /// <summary>
        /// Number is a zero-based index over all produced rows, split rows included; for example, a
        /// file whose only transaction has three splits yields rows 0 to 2, so Number 3 returns
        /// null. Each call loads and parses the whole file again.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest reqeust, int Number)
        {
            List<List<FileData>> rows = GetRows(reqeust);
            if (rows.Count > Number)
            {
                return rows[Number];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Dequeuing empties qif.TransactionQueue, so a second call with the same document returns
        /// an empty list.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest reqeust, QifDocument qif)
        {
            List<List<FileData>> rows = new List<List<FileData>>();
            // These keep the most recent class list and account list across loop iterations; only
            // the transaction variables are reassigned per item.
            ClassListTransaction classList = null;
            AccountListTransaction accountList = null;
            BasicTransaction transaction = null;
            InvestmentTransaction inTransaction = null;
            // Queue order matters: a transaction gets the class and account of entries that came
            // before it, not after. An item of none of the handled types is dequeued and produces
            // nothing.
            while (qif.TransactionQueue.Count > 0)
            {
                TransactionBase item = qif.TransactionQueue.Dequeue();
                if (item is ClassListTransaction)
                {
                    classList = item as ClassListTransaction;
                    continue;
                }
                else if (item is AccountListTransaction)
                {
                    accountList = item as AccountListTransaction;
                    continue;
                }
                else if (item is BasicTransaction)
                {
                    transaction = item as BasicTransaction;
                    List<FileData> row = new List<FileData>();
                    // When no class list has been seen yet, the row has no Transaction Class cell
                    // at all rather than an empty one; the same holds for the three account cells
                    // below.
                    if (classList != null)
                    {
                        FileData classNameData = new FileData();
                        classNameData.Data = classList.ClassName;
                        classNameData.Index = KEY_TRANSACTION_CLASS;
                        row.Add(classNameData);
                    }

                    if (accountList != null)
                    {
                        FileData data = new FileData();
                        data.Data = accountList.Name;
                        data.Index = KEY_TRANSACTION_ACCOUNT;
                        row.Add(data);

                        FileData accountsDescriptionData = new FileData();
                        accountsDescriptionData.Data = accountList.Description;
                        accountsDescriptionData.Index = KEY_TRANSACTION_ACCOUNT_DESCRIPTION;
                        row.Add(accountsDescriptionData);

                        FileData accountsTypeData = new FileData();
                        accountsTypeData.Data = accountList.Type;
                        accountsTypeData.Index = KEY_TRANSACTION_ACCOUNT_TYPE;
                        row.Add(accountsTypeData);

                    }

                    FileData dateData = new FileData();
                    // The request's DateFormat is spliced into a composite format, so "yyyy-MM-dd"
                    // gives "{0:yyyy-MM-dd}" and a date like 2 March prints in that pattern.
                    dateData.Data = string.Format("{0:" + reqeust.DateFormat + "}", transaction.Date);
                    dateData.Index = KEY_TRANSACTION_DATE;
                    row.Add(dateData);

                    FileData amountData = new FileData();
                    amountData.Data = transaction.Amount.ToString();
                    amountData.Index = KEY_TRANSACTION_AMOUNT;
                    row.Add(amountData);

                    FileData creditData = new FileData();
                    // The signed amount is also split into two columns: 12.50 gives Credit "12.50"
                    // and Debit "", -12.50 gives Credit "" and Debit "12.50", and zero leaves both
                    // empty.
                    creditData.Data = transaction.Amount > 0 ? transaction.Amount.ToString() : "";
                    creditData.Index = KEY_CREDIT;
                    row.Add(creditData);

                    FileData debitData = new FileData();
                    debitData.Data = transaction.Amount < 0 ? Math.Abs(transaction.Amount).ToString() : "";
                    debitData.Index = KEY_DEBIT;
                    row.Add(debitData);

                    if (transaction.Address != null)
                    {
                        // Numbering starts at 1 so the Index values run Address1 to Address5;
                        // after the fifth line index is 6 and the loop stops, so extra address
                        // lines are dropped.
                        int index = 1;
                        foreach (string address in transaction.Address)
                        {
                            if (index > 5)
                            {
                                break;
                            }

                            FileData addressData = new FileData();
                            addressData.Data = address;
                            // The post-increment uses the current number for this cell and moves
                            // on to the next for the following line.
                            addressData.Index = "Address" + index++;
                            row.Add(addressData);
                        }
                    }

                    FileData categoryData = new FileData();
                    categoryData.Data = transaction.Category;
                    categoryData.Index = KEY_CATEGORY;
                    row.Add(categoryData);

                    FileData clearedStatusData = new FileData();
                    clearedStatusData.Data = transaction.ClearedStatus;
                    clearedStatusData.Index = KEY_CLEARED_STATUS;
                    row.Add(clearedStatusData);


                    FileData memoData = new FileData();
                    memoData.Data = transaction.Memo;
                    memoData.Index = KEY_MEMO;
                    row.Add(memoData);

                    FileData numberData = new FileData();
                    numberData.Data = transaction.Number;
                    numberData.Index = KEY_REFERENCE_NO;
                    row.Add(numberData);

                    FileData transactionData = new FileData();
                    transactionData.Data = transaction.Payee;
                    transactionData.Index = KEY_PAYEE;
                    row.Add(transactionData);

                    FileData fileNameData = new FileData();
                    // Only the file name is kept, so a path ending in bank.qif gives "bank.qif"
                    // whatever the folder.
                    fileNameData.Data = new FileInfo(reqeust.Path).Name;
                    fileNameData.Index = KEY_FILE_NAME;
                    row.Add(fileNameData);


                    // With splits, the base row itself is never added; each split adds its own row
                    // made of copies of the base cells plus split amount, memo and category. Every
                    // split row still carries the whole transaction amount, so two splits give two
                    // rows with the same Transaction Amount.
                    if (transaction.SplitAmounts != null && transaction.SplitAmounts.Count > 0)
                    {
                        foreach (KeyValuePair<int, decimal> split in transaction.SplitAmounts)
                        {
                            List<FileData> splitRow = new List<FileData>();
                            // Each split row gets its own list filled with Clone results of the
                            // base cells, so adding split cells to one row does not touch another.
                            foreach (FileData fd in row)
                            {
                                splitRow.Add((FileData)fd.Clone());
                            }

                            FileData splitAmountData = new FileData();
                            splitAmountData.Data = split.Value.ToString();
                            splitAmountData.Index = KEY_SPLIT_AMOUNT;
                            splitRow.Add(splitAmountData);

                            FileData splitMemoData = new FileData();
                            string memo = "";
                            // The same split.Key looks up memo and category, tying them to this
                            // split's amount.
                            transaction.SplitMemos.TryGetValue(split.Key, out memo);
                            splitMemoData.Data = memo;
                            splitMemoData.Index = KEY_SPLIT_MEMO;
                            splitRow.Add(splitMemoData);

                            FileData splitCategoryData = new FileData();
                            string category = "";
                            transaction.SplitCategories.TryGetValue(split.Key, out category);
                            splitCategoryData.Data = category;
                            splitCategoryData.Index = KEY_SPLIT_CATEGORY;
                            splitRow.Add(splitCategoryData);


                            rows.Add(splitRow);

                        }
                    }
                    else
                    {
                        // A transaction with no splits adds just the base row, which has no split
                        // columns.
                        rows.Add(row);
                    }
                }
                else if (item is InvestmentTransaction)
                {
                    // Same class, account, date, amount, credit and debit handling as basic
                    // transactions, but with no address, category, reference number or payee
                    // cells, and with investment fields added instead.
                    inTransaction = item as InvestmentTransaction;
                    List<FileData> row = new List<FileData>();
                    if (classList != null)
                    {
                        FileData classNameData = new FileData();
                        classNameData.Data = classList.ClassName;
                        classNameData.Index = KEY_TRANSACTION_CLASS;
                        row.Add(classNameData);
                    }

                    if (accountList != null)
                    {
                        FileData data = new FileData();
                        data.Data = accountList.Name;
                        data.Index = KEY_TRANSACTION_ACCOUNT;
                        row.Add(data);

                        FileData accountsDescriptionData = new FileData();
                        accountsDescriptionData.Data = accountList.Description;
                        accountsDescriptionData.Index = KEY_TRANSACTION_ACCOUNT_DESCRIPTION;
                        row.Add(accountsDescriptionData);

                        FileData accountsTypeData = new FileData();
                        accountsTypeData.Data = accountList.Type;
                        accountsTypeData.Index = KEY_TRANSACTION_ACCOUNT_TYPE;
                        row.Add(accountsTypeData);

                    }

                    FileData dateData = new FileData();
                    dateData.Data = string.Format("{0:" + reqeust.DateFormat + "}", inTransaction.Date);
                    dateData.Index = KEY_TRANSACTION_DATE;
                    row.Add(dateData);

                    FileData amountData = new FileData();
                    amountData.Data = inTransaction.TransactionAmount.ToString();
                    amountData.Index = KEY_TRANSACTION_AMOUNT;
                    row.Add(amountData);

                    FileData creditData = new FileData();
                    // TransactionAmount drives all three amount columns here, by the same sign
                    // rule as the basic branch.
                    creditData.Data = inTransaction.TransactionAmount > 0 ? inTransaction.TransactionAmount.ToString() : "";
                    creditData.Index = KEY_CREDIT;
                    row.Add(creditData);

                    FileData debitData = new FileData();
                    debitData.Data = inTransaction.TransactionAmount < 0 ? Math.Abs(inTransaction.TransactionAmount).ToString() : "";
                    debitData.Index = KEY_DEBIT;
                    row.Add(debitData);


                    FileData clearedStatusData = new FileData();
                    clearedStatusData.Data = inTransaction.ClearedStatus;
                    clearedStatusData.Index = KEY_CLEARED_STATUS;
                    row.Add(clearedStatusData);


                    FileData memoData = new FileData();
                    memoData.Data = inTransaction.Memo;
                    memoData.Index = KEY_MEMO;
                    row.Add(memoData);

                    FileData actionData = new FileData();
                    actionData.Data = inTransaction.Action;
                    actionData.Index = KEY_ACTION;
                    row.Add(actionData);

                    FileData securityData = new FileData();
                    securityData.Data = inTransaction.Security;
                    securityData.Index = KEY_SECURITY;
                    row.Add(securityData);

                    FileData priceData = new FileData();
                    // Price, quantity, commission and amount transferred are written with
                    // ToString, so they always produce a cell whatever their value.
                    priceData.Data = inTransaction.Price.ToString();
                    priceData.Index = KEY_PRICE;
                    row.Add(priceData);

                    FileData quantityData = new FileData();
                    quantityData.Data = inTransaction.Quantity.ToString();
                    quantityData.Index = KEY_QUANTITY;
                    row.Add(quantityData);

                    FileData tFLData = new FileData();
                    tFLData.Data = inTransaction.TextFirstLine;
                    tFLData.Index = KEY_TEXT_FIRST_LINE;
                    row.Add(tFLData);

                    FileData commissionData = new FileData();
                    commissionData.Data = inTransaction.Commission.ToString();
                    commissionData.Index = KEY_COMMISSION;
                    row.Add(commissionData);

                    FileData aFTData = new FileData();
                    aFTData.Data = inTransaction.AccountForTransfer;
                    aFTData.Index = KEY_ACCOUNT_FOR_TRANSFER;
                    row.Add(aFTData);

                    FileData aTData = new FileData();
                    aTData.Data = inTransaction.AmountTransferred.ToString();
                    aTData.Index = KEY_AMOUNT_TRANSFERRED;
                    row.Add(aTData);


                    FileData fileNameData = new FileData();
                    // As in the basic branch, each row records the bare file name of the request's
                    // path.
                    fileNameData.Data = new FileInfo(reqeust.Path).Name;
                    fileNameData.Index = KEY_FILE_NAME;
                    row.Add(fileNameData);


                    rows.Add(row);
                }

            }
            return rows;
        }

        public List<List<FileData>> GetRows(FileParserRequest reqeust)
        {
            // The whole document is loaded and parsed before any row is built.
            QifDocument file = QifDocument.Load(File.OpenRead(reqeust.Path), reqeust);
            return GetRows(reqeust, file);
        }

        /// <summary>
        /// QIF has no sheets, so one entry named "QIF Document" is returned to present the file as
        /// a single sheet; its Index is left unset.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest reqeust)
        {
            List<FileData> sheets = new List<FileData>();
            FileData sheet = new FileData();
            sheet.Data = "QIF Document";
            sheets.Add(sheet);
            return sheets;
        }
    }
}
