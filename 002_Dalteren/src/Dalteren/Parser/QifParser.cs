/*
 * Turns a QIF document into the generic row-of-cells form used by the other parsers. GetRows loads
 * the file and then drains the document's transaction queue in order. It remembers the latest
 * class entry and account entry, and stamps them onto each basic or investment transaction that
 * follows. Each cell carries its column key in Index, so consumers match cells to the GetHeaders
 * list by key and not by position. A basic transaction with split amounts becomes one row per
 * split. GetRow re-parses the whole file on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using DalteRen.Qif;
using DalteRen.Qif.Transactions;

namespace Dalteren.Parser
{
    public class QifParser : IFileParser
    {
        /// <summary>
        /// Each key string serves as both a header name and the Index of matching cells, so a key
        /// changed here renames the column and the cells together.
        /// </summary>
        private string KEY_TRANSACTION_CLASS = "Transaction.ClassListTransaction";
        private string KEY_TRANSACTION_ACCOUNT = "Transaction.AccountListTransaction.Name";
        private string KEY_TRANSACTION_ACCOUNT_DESCRIPTION = "Transaction.AccountListTransaction.Description";
        private string KEY_TRANSACTION_ACCOUNT_TYPE = "Transaction.AccountListTransaction.Type";

        private string KEY_CREDIT = "Transaction.BasicTransaction.Credit";
        private string KEY_DEBIT = "Transaction.BasicTransaction.Debit";

        private string KEY_TRANSACTION_DATE = "Transaction.BasicTransaction.Date";
        private string KEY_MEMO = "Transaction.BasicTransaction.Memo";
        private string KEY_CLEARED_STATUS = "Transaction.BasicTransaction.ClearedStatus";
        private string KEY_TRANSACTION_AMOUNT = "Transaction.BasicTransaction.Amount";
        private string KEY_REFERENCE_NO = "Transaction.BasicTransaction.Number";
        private string KEY_PAYEE = "Transaction.BasicTransaction.Payee";
        private string KEY_CATEGORY = "Transaction.BasicTransaction.Category";
        private string KEY_SPLIT_CATEGORY = "Transaction.BasicTransaction.SplitCategories";
        private string KEY_SPLIT_MEMO = "Transaction.BasicTransaction.SplitMemos";
        private string KEY_SPLIT_AMOUNT = "Transaction.BasicTransaction.SplitAmounts";

        private string KEY_ADDRESS1 = "Transaction.BasicTransaction.Address.1";
        private string KEY_ADDRESS2 = "Transaction.BasicTransaction.Address.2";
        private string KEY_ADDRESS3 = "Transaction.BasicTransaction.Address.3";
        private string KEY_ADDRESS4 = "Transaction.BasicTransaction.Address.4";
        private string KEY_ADDRESS5 = "Transaction.BasicTransaction.Address.5";

        private string KEY_ACTION = "Transaction.InvestmentTransaction.Action";
        private string KEY_SECURITY = "Transaction.InvestmentTransaction.Security";
        private string KEY_PRICE = "Transaction.InvestmentTransaction.Price";
        private string KEY_QUANTITY = "Transaction.InvestmentTransaction.Quantity";
        private string KEY_TEXT_FIRST_LINE = "Transaction.InvestmentTransaction.TextFirstLine";
        private string KEY_COMMISSION = "Transaction.InvestmentTransaction.Commission";
        private string KEY_ACCOUNT_FOR_TRANSFER = "Transaction.InvestmentTransaction.AccountForTransfer";
        private string KEY_AMOUNT_TRANSFERRED = "Transaction.InvestmentTransaction.AmountTransferred";
        private string KEY_FILE_NAME = "Transaction.BasicTransaction.FileName";//Not contained in QIF file. Attached just to use file name as value since this column is required in output file structure.

        /// <summary>
        /// Ignores the request and returns the same fixed list of 30 headers in this order, each
        /// with Data and Index set to the key; no header is added or dropped based on file
        /// contents.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest reqeust)
        {
            List<FileData> headers = new List<FileData>();
            foreach (string header in new string[] { KEY_TRANSACTION_ACCOUNT, KEY_TRANSACTION_ACCOUNT_DESCRIPTION,
                    KEY_TRANSACTION_ACCOUNT_TYPE,KEY_CREDIT,KEY_DEBIT,  
                    KEY_TRANSACTION_CLASS, KEY_TRANSACTION_DATE, KEY_TRANSACTION_AMOUNT , KEY_MEMO ,KEY_CLEARED_STATUS, KEY_REFERENCE_NO, KEY_PAYEE, KEY_CATEGORY, KEY_SPLIT_CATEGORY, KEY_SPLIT_MEMO,KEY_SPLIT_AMOUNT, KEY_ADDRESS1, KEY_ADDRESS2 ,  KEY_ADDRESS3, KEY_ADDRESS4   ,KEY_ADDRESS5, KEY_ACTION ,KEY_SECURITY, KEY_PRICE, KEY_QUANTITY, KEY_TEXT_FIRST_LINE  ,KEY_COMMISSION ,KEY_ACCOUNT_FOR_TRANSFER, KEY_AMOUNT_TRANSFERRED,KEY_FILE_NAME})
            {
                FileData row = new FileData();
                row.Data = header;
                row.Index = header;
                headers.Add(row);
            }
            return headers;
        }

        /// <summary>
        /// Parses the whole file through GetRows each time and returns the zero-based row at
        /// Number, or null when Number is at or past the row count. Number counts output rows, so a
        /// transaction split three ways occupies three positions. A negative Number passes the
        /// count check and reaches the list indexer, which throws.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest reqeust, int Number)
        {
            List<List<FileData>> rows = GetRows(reqeust);
            if (rows.Count > Number)
                return rows[Number];

            return null;
        }

        /// <summary>
        /// Dequeues every transaction, so the document's queue is empty afterwards and a second
        /// call on the same document returns no rows. Row lengths vary: class, account, address and
        /// split cells appear only when their source data exists.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest reqeust, QifDocument qif)
        {
            List<List<FileData>> rows = new List<List<FileData>>();
            // Class and account entries persist across loop iterations; each one applies to every
            // later transaction until a newer entry of the same kind replaces it.
            ClassListTransaction classListTransaction = null;
            AccountListTransaction accountListTransaction = null;
            // Holds only the transaction being converted in the current iteration.
            BasicTransaction basicTransaction = null;
            InvestmentTransaction investmentTransaction = null;

            while (qif.TransactionQueue.Count > 0)
            {
                TransactionBase item = qif.TransactionQueue.Dequeue();

                if (item is ClassListTransaction)
                    classListTransaction = item as ClassListTransaction;
                else if (item is AccountListTransaction)
                    accountListTransaction = item as AccountListTransaction;
                else if (item is BasicTransaction)
                {
                    basicTransaction = item as BasicTransaction;

                    List<FileData> list = new List<FileData>();
                    // The class cell is present only if a class entry appeared earlier in the
                    // queue; transactions before any such entry get no class cell at all.
                    if (classListTransaction != null)
                    {
                        FileData row = new FileData();
                        row.Data = classListTransaction.ClassName;
                        row.Index = KEY_TRANSACTION_CLASS;
                        list.Add(row);
                    }

                    // Name, description and type cells are added as a group, taken from the most
                    // recent account entry.
                    if (accountListTransaction != null)
                    {
                        FileData account = new FileData();
                        account.Data = accountListTransaction.Name;
                        account.Index = KEY_TRANSACTION_ACCOUNT;
                        list.Add(account);

                        FileData accountDescription = new FileData();
                        accountDescription.Data = accountListTransaction.Description;
                        accountDescription.Index = KEY_TRANSACTION_ACCOUNT_DESCRIPTION;
                        list.Add(accountDescription);

                        FileData accountType = new FileData();
                        accountType.Data = accountListTransaction.Type;
                        accountType.Index = KEY_TRANSACTION_ACCOUNT_TYPE;
                        list.Add(accountType);
                    }

                    FileData trnDate = new FileData();
                    // The format string is built from the request, so a DateFormat of "yyyy-MM-dd"
                    // yields "{0:yyyy-MM-dd}" and the date is written in that pattern.
                    trnDate.Data = string.Format("{0:" + reqeust.DateFormat + "}", basicTransaction.Date);
                    trnDate.Index = KEY_TRANSACTION_DATE;
                    list.Add(trnDate);

                    FileData trnAmt = new FileData();
                    // The signed amount is kept as-is, alongside the split credit and debit
                    // columns below.
                    trnAmt.Data = basicTransaction.Amount.ToString();
                    trnAmt.Index = KEY_TRANSACTION_AMOUNT;
                    list.Add(trnAmt);

                    FileData credit = new FileData();
                    // Positive amounts fill credit, negative amounts fill debit as an absolute
                    // value, and zero leaves both empty. For example, -12.50 gives debit "12.50"
                    // and an empty credit.
                    credit.Data = basicTransaction.Amount > 0 ? basicTransaction.Amount.ToString() : "";
                    credit.Index = KEY_CREDIT;
                    list.Add(credit);

                    FileData debit = new FileData();
                    debit.Data = basicTransaction.Amount < 0 ? Math.Abs(basicTransaction.Amount).ToString() : "";
                    debit.Index = KEY_DEBIT;
                    list.Add(debit);

                    // Address lines get keys ".1" to ".5" in source order; the post-increment
                    // gives the first line ".1". Lines beyond the fifth are dropped so every key
                    // matches KEY_ADDRESS1 to KEY_ADDRESS5.
                    if (basicTransaction.Address != null)
                    {
                        int i = 1;
                        foreach (string line in basicTransaction.Address)
                        {
                            if (i > 5)
                            {
                                break;
                            }
                            FileData address = new FileData();
                            address.Data = line;
                            address.Index = "Transaction.BasicTransaction.Address." + i++;
                            list.Add(address);
                        }
                    }

                    FileData category = new FileData();
                    category.Data = basicTransaction.Category;
                    category.Index = KEY_CATEGORY;
                    list.Add(category);

                    FileData clearedStatus = new FileData();
                    clearedStatus.Data = basicTransaction.ClearedStatus;
                    clearedStatus.Index = KEY_CLEARED_STATUS;
                    list.Add(clearedStatus);

                    FileData memo = new FileData();
                    memo.Data = basicTransaction.Memo;
                    memo.Index = KEY_MEMO;
                    list.Add(memo);

                    FileData number = new FileData();
                    number.Data = basicTransaction.Number;
                    number.Index = KEY_REFERENCE_NO;
                    list.Add(number);

                    FileData payee = new FileData();
                    payee.Data = basicTransaction.Payee;
                    payee.Index = KEY_PAYEE;
                    list.Add(payee);

                    // The file name is not part of the QIF data; FileInfo.Name strips the
                    // directory, so "C:\data\bank.qif" gives "bank.qif".
                    FileData fileName = new FileData();
                    fileName.Data = new FileInfo(reqeust.Path).Name;
                    fileName.Index = KEY_FILE_NAME;
                    list.Add(fileName);

                    // With splits, the row is emitted once per split, and the base cells are
                    // repeated on each. Without splits, the base row is added alone and has no
                    // split cells. Three split amounts therefore give three rows sharing date,
                    // amount and payee.
                    IDictionary<int, decimal> splitAmounts = basicTransaction.SplitAmounts;
                    if (splitAmounts != null && splitAmounts.Count > 0)
                    {
                        foreach (KeyValuePair<int, decimal> split in splitAmounts)
                        {
                            List<FileData> splitRow = new List<FileData>();
                            // Each split row gets cloned cells, so no FileData instance is shared
                            // between rows and editing one row's cell leaves the others unchanged.
                            foreach (FileData cell in list)
                                splitRow.Add((FileData)cell.Clone());

                            FileData splitAmount = new FileData();
                            splitAmount.Data = split.Value.ToString();
                            splitAmount.Index = KEY_SPLIT_AMOUNT;
                            splitRow.Add(splitAmount);

                            FileData splitMemo = new FileData();
                            string splitMemoText;
                            // Memos and categories are looked up by the same key as the amount;
                            // when no entry exists, TryGetValue leaves the text null and the cell
                            // holds null.
                            basicTransaction.SplitMemos.TryGetValue(split.Key, out splitMemoText);
                            splitMemo.Data = splitMemoText;
                            splitMemo.Index = KEY_SPLIT_MEMO;
                            splitRow.Add(splitMemo);

                            FileData splitCategory = new FileData();
                            string splitCategoryText;
                            basicTransaction.SplitCategories.TryGetValue(split.Key, out splitCategoryText);
                            splitCategory.Data = splitCategoryText;
                            splitCategory.Index = KEY_SPLIT_CATEGORY;
                            splitRow.Add(splitCategory);

                            rows.Add(splitRow);
                        }
                    }
                    else
                        rows.Add(list);
                }
                else if (item is InvestmentTransaction)
                {
                    // Investment rows carry no address, category, reference number, payee or split
                    // cells. Their amount, credit and debit come from TransactionAmount, using the
                    // same sign rule as basic transactions.
                    investmentTransaction = item as InvestmentTransaction;

                    List<FileData> list = new List<FileData>();
                    if (classListTransaction != null)
                    {
                        FileData row = new FileData();
                        row.Data = classListTransaction.ClassName;
                        row.Index = KEY_TRANSACTION_CLASS;
                        list.Add(row);
                    }

                    if (accountListTransaction != null)
                    {
                        FileData account = new FileData();
                        account.Data = accountListTransaction.Name;
                        account.Index = KEY_TRANSACTION_ACCOUNT;
                        list.Add(account);

                        FileData accountDescription = new FileData();
                        accountDescription.Data = accountListTransaction.Description;
                        accountDescription.Index = KEY_TRANSACTION_ACCOUNT_DESCRIPTION;
                        list.Add(accountDescription);

                        FileData accountType = new FileData();
                        accountType.Data = accountListTransaction.Type;
                        accountType.Index = KEY_TRANSACTION_ACCOUNT_TYPE;
                        list.Add(accountType);
                    }

                    FileData trnDate = new FileData();
                    trnDate.Data = string.Format("{0:" + reqeust.DateFormat + "}", investmentTransaction.Date);
                    trnDate.Index = KEY_TRANSACTION_DATE;
                    list.Add(trnDate);

                    FileData trnAmt = new FileData();
                    trnAmt.Data = investmentTransaction.TransactionAmount.ToString();
                    trnAmt.Index = KEY_TRANSACTION_AMOUNT;
                    list.Add(trnAmt);

                    FileData credit = new FileData();
                    credit.Data = investmentTransaction.TransactionAmount > 0 ? investmentTransaction.TransactionAmount.ToString() : "";
                    credit.Index = KEY_CREDIT;
                    list.Add(credit);

                    FileData debit = new FileData();
                    debit.Data = investmentTransaction.TransactionAmount < 0 ? Math.Abs(investmentTransaction.TransactionAmount).ToString() : "";
                    debit.Index = KEY_DEBIT;
                    list.Add(debit);

                    FileData clearedStatus = new FileData();
                    clearedStatus.Data = investmentTransaction.ClearedStatus;
                    clearedStatus.Index = KEY_CLEARED_STATUS;
                    list.Add(clearedStatus);

                    FileData memo = new FileData();
                    memo.Data = investmentTransaction.Memo;
                    memo.Index = KEY_MEMO;
                    list.Add(memo);

                    FileData action = new FileData();
                    action.Data = investmentTransaction.Action;
                    action.Index = KEY_ACTION;
                    list.Add(action);

                    FileData security = new FileData();
                    security.Data = investmentTransaction.Security;
                    security.Index = KEY_SECURITY;
                    list.Add(security);

                    // Numeric investment fields are written with ToString, which uses the current
                    // culture's formatting.
                    FileData price = new FileData();
                    price.Data = investmentTransaction.Price.ToString(); 
                    price.Index = KEY_PRICE;
                    list.Add(price);

                    FileData quantity = new FileData();
                    quantity.Data = investmentTransaction.Quantity.ToString();
                    quantity.Index = KEY_QUANTITY;
                    list.Add(quantity);

                    FileData firstLine = new FileData();
                    firstLine.Data = investmentTransaction.TextFirstLine;
                    firstLine.Index = KEY_TEXT_FIRST_LINE;
                    list.Add(firstLine);

                    FileData commission = new FileData();
                    commission.Data = investmentTransaction.Commission.ToString();
                    commission.Index = KEY_COMMISSION;
                    list.Add(commission);

                    FileData accountForTransfer = new FileData();
                    accountForTransfer.Data = investmentTransaction.AccountForTransfer;
                    accountForTransfer.Index = KEY_ACCOUNT_FOR_TRANSFER;
                    list.Add(accountForTransfer);

                    FileData amountTransferred = new FileData();
                    amountTransferred.Data = investmentTransaction.AmountTransferred.ToString();
                    amountTransferred.Index = KEY_AMOUNT_TRANSFERRED;
                    list.Add(amountTransferred);

                    FileData fileName = new FileData();
                    fileName.Data = new FileInfo(reqeust.Path).Name;
                    fileName.Index = KEY_FILE_NAME;
                    list.Add(fileName);

                    // Investment transactions are never split, so each one yields exactly one row.
                    rows.Add(list);
                }
            }

            return rows;
        }

        public List<List<FileData>> GetRows(FileParserRequest reqeust)
        {
            // Opens the path read-only and hands both the stream and the request to
            // QifDocument.Load before converting.
            QifDocument doc = QifDocument.Load(File.OpenRead(reqeust.Path), reqeust);
            return GetRows(reqeust, doc);
        }


        /// <summary>
        /// QIF has no sheets, so a single cell with a fixed message is returned; its Index is left
        /// null.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest reqeust)
        {
            List<FileData> list = new List<FileData>();
            FileData row = new FileData();
            row.Data = "Qif files have no sheets";
            list.Add(row);
            return list;
        }
    }
}
