/*
 * Exposes an OFX bank statement file through the same parser interface, with each transaction as
 * one row. The column set is the fixed key list from GetHeaders, and getRow fills a row by pairing
 * those keys with values from the document's account and statement data and from one transaction.
 * GetRows and GetRow both parse the whole file with OFXSharp on every call before building rows
 * through getRow, so statement-level values repeat in every row. The whole file counts as a single
 * sheet named "OFX". File and parse errors are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using OFXSharp;
using Dalteren.PRIVERIO;


namespace Dalteren.Parser {
    public class OfxParser : IFileParser {

        /// <summary>
        /// Each key string is both a header name and the Index of a value in a row, so renaming one
        /// changes what GetHeaders reports and what row lookups must use.
        /// </summary>
        private string KEY_STATEMENT_START_DATE = "STATEMENT_START_DATE";
        private string KEY_STATEMENT_END_DATE = "STATEMENT_END_DATE";
        private string KEY_ACCOUNT_TYPE = "ACCOUNT_TYPE";
        private string KEY_CURRENCY = "CURRENCY";
        private string KEY_BANK_ACCOUNT_ID = "BANK_ACCOUNT_ID";
        private string KEY_BANK_ACCOUNT_KEY = "BANK_ACCOUNT_KEY";
        private string KEY_BALANCE = "BALANCE";
        private string KEY_TRANSACTION_TYPE = "TRANSACTION_TYPE";
        private string KEY_TRANSACTION_AMOUNT = "TRANSACTION_AMOUNT";
        private string KEY_TRANSACTION_ID = "TRANSACTION_ID";
        private string KEY_NAME = "NAME";
        private string KEY_DATE = "DATE";
        private string KEY_TRANSACTION_INITIATION_DATE = "TRANSACTION_INITIATION_DATE";
        private string KEY_FUND_AVAILABILITY_DATE = "FUND_AVAILABILITY_DATE";
        private string KEY_MEMO = "MEMO";
        private string KEY_INCORRECT_TRANSACTION_ID = "INCORRECT_TRANSACTION_ID";
        private string KEY_TRANSACTION_CORRECTION_TYPE = "TRANSACTION_CORRECTION_TYPE";
        private string KEY_SERVER_TRANSACTION_ID = "SERVER_TRANSACTION_ID";
        private string KEY_CHECK_NUMBER = "CHECK_NUMBER";
        private string KEY_REFERENCE_NUMBER = "REFERENCE_NUMBER";
        private string KEY_SIC = "SIC";
        private string KEY_PAYEE_ID = "PAYEE_ID";
        private string KEY_TRANSACTION_SENDER_ACCOUNT = "TRANSACTION_SENDER_ACCOUNT";
        private string KEY_TRANSACTION_CURRENCY = "TRANSACTION_CURRENCY";
        private string KEY_FILE_NAME = "FILE_NAME";

        /// <summary>
        /// Returns a constant list of 25 keys, each as both Data and Index, without opening the
        /// file; the request is not read, so every OFX file gets the same headers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetHeaders(FileParserRequest reqeust) {
            List<FileData> fileData = new List<FileData>();
            string[] properties = new string[] {
                KEY_STATEMENT_START_DATE,
                KEY_STATEMENT_END_DATE,
                KEY_ACCOUNT_TYPE,
                KEY_CURRENCY,
                KEY_BANK_ACCOUNT_ID,
                KEY_BANK_ACCOUNT_KEY,
                KEY_BALANCE,
                KEY_TRANSACTION_TYPE,
                KEY_TRANSACTION_AMOUNT,
                KEY_TRANSACTION_ID,
                KEY_NAME,
                KEY_TRANSACTION_INITIATION_DATE,
                KEY_FUND_AVAILABILITY_DATE,
                KEY_MEMO,
                KEY_INCORRECT_TRANSACTION_ID,
                KEY_TRANSACTION_CORRECTION_TYPE,
                KEY_SERVER_TRANSACTION_ID,
                KEY_DATE,
                KEY_CHECK_NUMBER,
                KEY_REFERENCE_NUMBER,
                KEY_SIC,
                KEY_PAYEE_ID,
                KEY_TRANSACTION_SENDER_ACCOUNT,
                KEY_TRANSACTION_CURRENCY,
                KEY_FILE_NAME
            };
            foreach (string prop in properties) {
                FileData fdt = new FileData();
                fdt.Data = prop;
                fdt.Index = prop;
                fileData.Add(fdt);
            }
            return fileData;
        }

        /// <summary>
        /// Returns the transaction at zero-based position Number as a row, or null when Number is
        /// negative, past the last transaction, or the document has no transaction list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetRow(FileParserRequest reqeust, int Number) {
            OFXDocument ofxDocument;
            // FileMode.Open throws when the path does not exist, and nothing here catches it.
            using (FileStream stream = new FileStream(reqeust.Path, FileMode.Open)) {
                ofxDocument = new OFXDocumentParser().Import(stream);
            }
            List<Transaction> transactions = ofxDocument.Transactions;
            List<List<FileData>> fileData = new List<List<FileData>>();
            // i counts the transactions already skipped; the match test comes before the
            // increment, so Number 0 returns the first transaction.
            int i = 0;
            if (transactions != null) {
                foreach (Transaction transaction in transactions) {
                    if (i == Number) {
                        return getRow(reqeust, ofxDocument, transaction);
                    }
                    i++;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one row: statement dates, account details and currency from the document, then
        /// the transaction's own fields, then the source file name, each tagged with its key in
        /// Index. The order is fixed, but the count varies because the sender account entry is
        /// optional.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<FileData> getRow(FileParserRequest reqeust, OFXDocument ofxDocument, Transaction transaction) {
            OFXSharp.Account account = ofxDocument.Account;
            AccountType accountType = ofxDocument.AccType;
            decimal balance = ofxDocument.Balance;
            string currency = ofxDocument.Currency;
            DateTime statementStart = ofxDocument.StatementStart;
            DateTime statementEnd = ofxDocument.StatementEnd;
            List<FileData> line = new List<FileData>();
            FileData fd;
            FileData sd = new FileData();
            // DateFormat is spliced into a composite format, so a format of yyyy-MM-dd builds
            // "{0:yyyy-MM-dd}" and the date is rendered with that pattern; every date in the row
            // is formatted the same way.
            sd.Data = string.Format("{0:" + reqeust.DateFormat + @"}", statementStart);
            sd.Index = this.KEY_STATEMENT_START_DATE;
            line.Add(sd);
            FileData ed = new FileData();
            ed.Data = string.Format("{0:" + reqeust.DateFormat + @"}", statementEnd);
            ed.Index = this.KEY_STATEMENT_END_DATE;
            line.Add(ed);
            fd = new FileData();
            fd.Data = account.AccountType.ToString();
            fd.Index = this.KEY_ACCOUNT_TYPE;
            line.Add(fd);
            FileData abid = new FileData();
            abid.Data = account.AccountID;
            abid.Index = this.KEY_BANK_ACCOUNT_ID;
            line.Add(abid);
            FileData abk = new FileData();
            abk.Data = account.AccountKey;
            abk.Index = this.KEY_BANK_ACCOUNT_KEY;
            line.Add(abk);
            FileData at = new FileData();
            at.Data = account.BankAccountType.ToString();
            at.Index = this.KEY_ACCOUNT_TYPE;
            line.Add(at);
            FileData c = new FileData();
            c.Data = currency;
            c.Index = this.KEY_CURRENCY;
            line.Add(c);
            FileData rn = new FileData();
            rn.Data = transaction.ReferenceNumber;
            rn.Index = this.KEY_REFERENCE_NUMBER;
            line.Add(rn);
            FileData cn = new FileData();
            cn.Data = transaction.CheckNum;
            cn.Index = this.KEY_CHECK_NUMBER;
            line.Add(cn);
            FileData tc = new FileData();
            tc.Data = transaction.Currency;
            tc.Index = this.KEY_TRANSACTION_CURRENCY;
            line.Add(tc);
            FileData ta = new FileData();
            // Decimal.ToString uses the current culture, so the decimal separator depends on the
            // machine running the import.
            ta.Data = transaction.Amount.ToString();
            ta.Index = this.KEY_TRANSACTION_AMOUNT;
            line.Add(ta);
            DateTime tm = transaction.Date;
            FileData tm_ = new FileData();
            tm_.Data = string.Format("{0:" + reqeust.DateFormat + @"}", transaction.Date);
            tm_.Index = this.KEY_DATE;
            line.Add(tm_);
            FileData me = new FileData();
            me.Data = transaction.Memo;
            me.Index = this.KEY_MEMO;
            line.Add(me);
            FileData n = new FileData();
            n.Data = transaction.Name;
            n.Index = this.KEY_NAME;
            line.Add(n);
            FileData pi = new FileData();
            pi.Data = transaction.PayeeID;
            pi.Index = this.KEY_PAYEE_ID;
            line.Add(pi);
            FileData sti = new FileData();
            sti.Data = transaction.ServerTransactionID;
            sti.Index = this.KEY_SERVER_TRANSACTION_ID;
            line.Add(sti);
            FileData sic = new FileData();
            sic.Data = transaction.Sic;
            sic.Index = this.KEY_SIC;
            line.Add(sic);
            FileData ti = new FileData();
            ti.Data = transaction.TransactionID;
            ti.Index = this.KEY_TRANSACTION_ID;
            line.Add(ti);
            // When the transaction has no sender account, no entry is added at all, so the row is
            // one entry shorter instead of holding an empty value.
            if (transaction.TransactionSenderAccount != null) {
                FileData tsa = new FileData();
                tsa.Data = transaction.TransactionSenderAccount.AccountID;
                tsa.Index = this.KEY_TRANSACTION_SENDER_ACCOUNT;
                line.Add(tsa);
            }
            FileData tt = new FileData();
            tt.Data = transaction.TransType.ToString();
            tt.Index = this.KEY_TRANSACTION_TYPE;
            line.Add(tt);
            DateTime tid = transaction.TransactionInitializationDate;
            FileData tid_ = new FileData();
            tid_.Data = string.Format("{0:" + reqeust.DateFormat + @"}", transaction.TransactionInitializationDate);
            tid_.Index = this.KEY_TRANSACTION_INITIATION_DATE;
            line.Add(tid_);
            FileData from = new FileData();
            // FileInfo.Name keeps only the last path segment, so statements\a.ofx yields a.ofx;
            // the file is not opened for this.
            from.Data = new FileInfo(reqeust.Path).Name;
            from.Index = this.KEY_FILE_NAME;
            line.Add(from);
            return line;
        }

        /// <summary>
        /// Returns one row per transaction in document order with no filtering, or an empty list
        /// when the document has no transaction list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<List<FileData>> GetRows(FileParserRequest reqeust) {
            OFXDocument ofxDocument;
            using (FileStream stream = new FileStream(reqeust.Path, FileMode.Open)) {
                ofxDocument = new OFXDocumentParser().Import(stream);
            }
            List<Transaction> transactions = ofxDocument.Transactions;
            List<List<FileData>> rows = new List<List<FileData>>();
            if (transactions != null) {
                foreach (Transaction transaction in transactions) {
                    rows.Add(getRow(reqeust, ofxDocument, transaction));
                }
            }
            return rows;
        }

        /// <summary>
        /// Reports one fixed sheet named "OFX" without reading the file; the row methods never look
        /// at SheetName, so any sheet choice reads the whole statement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FileData> GetSheets(FileParserRequest reqeust) {
            List<FileData> fileData = new List<FileData>();
            FileData fd = new FileData();
            fd.Data = "OFX";
            fileData.Add(fd);
            return fileData;
        }
    }
}
