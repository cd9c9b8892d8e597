/*
 * Reads an OFX bank statement with the OFXSharp parser and exposes its transactions as rows of
 * FileData, where Index holds a fixed key name and Data the text value. GetHeaders returns the
 * fixed key list without opening the file. GetRow and GetRows parse the whole file on each call
 * and pass each transaction, together with the statement's account, currency and date range, to
 * the private getRow, which builds the entries. GetSheets reports a single "OFX" sheet. Unlike the
 * Access parser, file and parse errors are not caught here and reach the caller.
 */
using System;
using System.Collections.Generic;
using Dalteren.PRIVERIO;
using System.IO;
using OFXSharp;
namespace Dalteren.Parser
{
    public class OfxParser:IFileParser
    {

        /// <summary>
        /// These strings are the keys written into FileData.Index and listed by GetHeaders.
        /// </summary>
        string KEY_STATEMENT_START_DATE = "Statement Start Date";
        string KEY_STATEMENT_END_DATE = "Statement End Date";
        string KEY_ACCOUNT_TYPE = "Account Type";
        string KEY_CURRENCY = "Currency";
        string KEY_BANK_ACCOUNT_ID = "Bank Account ID";
        string KEY_BANK_ACCOUNT_KEY = "Bank Account Key";
        string KEY_BALANCE = "Balance";
        string KEY_TRANSACTION_TYPE = "Transaction Type";
        string KEY_TRANSACTION_AMOUNT = "Transaction Amount";
        string KEY_TRANSACTION_ID  = "Transaction ID";
        string KEY_NAME = "Name";
        string KEY_DATE = "Date";
        string KEY_TRANSACTION_INITIATION_DATE = "Transaction Initiation Date";
        string KEY_FUND_AVAILABILITY_DATE = "Fund Availability Date";
        string KEY_MEMO = "Memo";
        string KEY_INCORRECT_TRANSACTION_ID = "Incorrect Transaction ID";
        string KEY_TRANSACTION_CORRECTION_TYPE = "Transaction Correction Type";
        string KEY_SERVER_TRANSACTION_ID = "Server Transaction ID";
        string KEY_CHECK_NUMBER = "Check Number";
        string KEY_REFERENCE_NUMBER = "Reference Number";
        string KEY_SIC = "Standard Industry Code";
        string KEY_PAYEE_ID = "Payee ID";
        string KEY_TRANSACTION_SENDER_ACCOUNT = "Transaction Sender Account ID";
        string KEY_TRANSACTION_CURRENCY = "Transaction Currency";
        string KEY_FILE_NAME = "File Name";
        /// <summary>
        /// Returns the 25 key names, each as both Data and Index. The request is not read, so the
        /// result is the same for every file.
        /// </summary>
        public List<FileData> GetHeaders(FileParserRequest reqeust)
        {
            List<FileData> retList = new List<FileData>();
            foreach (string item in new string[] { KEY_STATEMENT_START_DATE, KEY_STATEMENT_END_DATE, KEY_ACCOUNT_TYPE,
                KEY_CURRENCY, KEY_BANK_ACCOUNT_ID, KEY_BANK_ACCOUNT_KEY ,KEY_BALANCE,KEY_TRANSACTION_TYPE,KEY_TRANSACTION_AMOUNT,
                KEY_TRANSACTION_ID,KEY_NAME,KEY_TRANSACTION_INITIATION_DATE,KEY_FUND_AVAILABILITY_DATE,KEY_MEMO,
                KEY_INCORRECT_TRANSACTION_ID,KEY_TRANSACTION_CORRECTION_TYPE,KEY_SERVER_TRANSACTION_ID,KEY_DATE,
                KEY_CHECK_NUMBER,KEY_REFERENCE_NUMBER,KEY_SIC,KEY_PAYEE_ID,KEY_TRANSACTION_SENDER_ACCOUNT,KEY_TRANSACTION_CURRENCY,KEY_FILE_NAME})
            {
                FileData fileData = new FileData();
                fileData.Data = item;
                fileData.Index = item;
                retList.Add(fileData);
            }
            return retList;
        }

        /// <summary>
        /// Parses the file again on every call and returns the transaction at zero-based position
        /// Number. It returns null when the statement has no transaction list or fewer than Number
        /// + 1 transactions.
        /// </summary>
        public List<FileData> GetRow(FileParserRequest reqeust, int Number)
        {
            OFXDocument ofxDocument;
            using (FileStream stream = new FileStream(reqeust.Path, FileMode.Open, FileAccess.Read))
                ofxDocument = new OFXDocumentParser().Import(stream);
            List<Transaction> transactions = ofxDocument.Transactions;
            List<List<FileData>> fileDatas = new List<List<FileData>>();
            int i = 0;
            if(transactions!=null)
            foreach (var item in transactions)
            {
                if (i == Number)
                    return getRow(reqeust, ofxDocument, item);
                i++;
            }
            return null;


            

        }
        /// <summary>
        /// Builds one row with statement-level values repeated first, followed by the transaction's
        /// own fields and the file name. A row has 21 entries, or 22 when a sender account is
        /// present.
        /// </summary>
        private List<FileData> getRow(FileParserRequest reqeust, OFXDocument ofxDocument, Transaction transaction)
        {
            

            Account accountInfo = ofxDocument.Account;
            var accountType = ofxDocument.AccType;
            var balance = ofxDocument.Balance;
            var balanceCurrency = ofxDocument.Currency;
            var statementStartDate = ofxDocument.StatementStart;
            var statementEndDate = ofxDocument.StatementEnd;
            List<FileData> tdata = new List<FileData>();

            FileData colData = new FileData();
            // The request's DateFormat is spliced into a composite format, e.g. "yyyy-MM-dd" gives
            // "{0:yyyy-MM-dd}", so the value is formatted with that custom pattern.
            colData.Data = string.Format("{0:"+ reqeust.DateFormat + "}", statementStartDate);
            colData.Index = KEY_STATEMENT_START_DATE;
            tdata.Add(colData);

            colData = new FileData();
            colData.Data = string.Format("{0:" + reqeust.DateFormat + "}", statementEndDate);
            colData.Index = KEY_STATEMENT_END_DATE;
            tdata.Add(colData);
            

            FileData tdataAccountType = new FileData();
            tdataAccountType.Data = accountInfo.AccountType.ToString();
            tdataAccountType.Index = KEY_ACCOUNT_TYPE;
            tdata.Add(tdataAccountType);

            FileData tdataAccountId = new FileData();
            tdataAccountId.Data = accountInfo.AccountID;
            tdataAccountId.Index = KEY_BANK_ACCOUNT_ID;
            tdata.Add(tdataAccountId);


            FileData tdataAccountKey = new FileData();
            tdataAccountKey.Data = accountInfo.AccountKey;
            tdataAccountKey.Index = KEY_BANK_ACCOUNT_KEY;
            tdata.Add(tdataAccountKey);


            // This entry uses the same Account Type key as the one above, so the row holds two
            // entries under that key, this one from BankAccountType.
            FileData tdataAccountTypeFromBank = new FileData();
            tdataAccountTypeFromBank.Data = accountInfo.BankAccountType.ToString();
            tdataAccountTypeFromBank.Index = KEY_ACCOUNT_TYPE;

            tdata.Add(tdataAccountTypeFromBank);

            FileData tdataCurrency = new FileData();
            tdataCurrency.Data = balanceCurrency;
            tdataCurrency.Index = KEY_CURRENCY;
            tdata.Add(tdataCurrency);


            FileData tdataTransactionReferenceNumber = new FileData();
            tdataTransactionReferenceNumber.Data = transaction.ReferenceNumber;
            tdataTransactionReferenceNumber.Index = KEY_REFERENCE_NUMBER;
            tdata.Add(tdataTransactionReferenceNumber);


            FileData tdataTransactionCheckNumber = new FileData();
            tdataTransactionCheckNumber.Data = transaction.CheckNum;
            tdataTransactionCheckNumber.Index = KEY_CHECK_NUMBER;
            tdata.Add(tdataTransactionCheckNumber);

            FileData tdataTransactionCurrency = new FileData();
            tdataTransactionCurrency.Data = transaction.Currency;
            tdataTransactionCurrency.Index = KEY_TRANSACTION_CURRENCY;
            tdata.Add(tdataTransactionCurrency);
            
            FileData tdataTransactionAmount = new FileData();
            tdataTransactionAmount.Data = transaction.Amount.ToString();
            tdataTransactionAmount.Index = KEY_TRANSACTION_AMOUNT;
            tdata.Add(tdataTransactionAmount);

            
            var txDate = transaction.Date;
            FileData tdataTransactionDate = new FileData();
            tdataTransactionDate.Data = string.Format("{0:" + reqeust.DateFormat + "}", transaction.Date);
            tdataTransactionDate.Index = KEY_DATE;
            tdata.Add(tdataTransactionDate);


            FileData tdataTransactionMemo = new FileData();
            tdataTransactionMemo.Data = transaction.Memo;
            tdataTransactionMemo.Index = KEY_MEMO;
            tdata.Add(tdataTransactionMemo);


            FileData tdataTransactionName = new FileData();
            tdataTransactionName.Data = transaction.Name;
            tdataTransactionName.Index = KEY_NAME;
            tdata.Add(tdataTransactionName);


            FileData tdataTransactionPayeeID = new FileData();
            tdataTransactionPayeeID.Data = transaction.PayeeID;
            tdataTransactionPayeeID.Index = KEY_PAYEE_ID;
            tdata.Add(tdataTransactionPayeeID);


            FileData tdataTransactionServerTransactionID = new FileData();
            tdataTransactionServerTransactionID.Data = transaction.ServerTransactionID;
            tdataTransactionServerTransactionID.Index = KEY_SERVER_TRANSACTION_ID;
            tdata.Add(tdataTransactionServerTransactionID); 
            
            FileData tdataTransactionSIC = new FileData();
            tdataTransactionSIC.Data = transaction.Sic;
            tdataTransactionSIC.Index = KEY_SIC;
            tdata.Add(tdataTransactionSIC);

            FileData tdataTransactionTransactionID = new FileData();
            tdataTransactionTransactionID.Data = transaction.TransactionID;
            tdataTransactionTransactionID.Index = KEY_TRANSACTION_ID;
            tdata.Add(tdataTransactionTransactionID);

            // The sender account ID is added only when the transaction carries one, so this key is
            // absent from some rows.
            if (transaction.TransactionSenderAccount != null)
            {
                FileData tdataTransactionTransactionSenderAccountId = new FileData();
                tdataTransactionTransactionSenderAccountId.Data = transaction.TransactionSenderAccount.AccountID;
                tdataTransactionTransactionSenderAccountId.Index = KEY_TRANSACTION_SENDER_ACCOUNT;
                tdata.Add(tdataTransactionTransactionSenderAccountId);
            }

            FileData tdataTransactionType = new FileData();
            tdataTransactionType.Data = transaction.TransType.ToString();
            tdataTransactionType.Index = KEY_TRANSACTION_TYPE;
            tdata.Add(tdataTransactionType);


            var txTransactionInitializationDate = transaction.TransactionInitializationDate;
            FileData tdataTransactionTransactionInitializationDate = new FileData();
            tdataTransactionTransactionInitializationDate.Data = string.Format("{0:" + reqeust.DateFormat + "}", transaction.TransactionInitializationDate);
            tdataTransactionTransactionInitializationDate.Index = KEY_TRANSACTION_INITIATION_DATE;
            tdata.Add(tdataTransactionTransactionInitializationDate);

            FileData tdataTransactionFileName = new FileData();
            // Only the last path segment is stored, e.g. a path ending in "stmt.ofx" gives
            // "stmt.ofx".
            tdataTransactionFileName.Data = new FileInfo(reqeust.Path).Name;
            tdataTransactionFileName.Index = KEY_FILE_NAME;
            tdata.Add(tdataTransactionFileName);
            



            return tdata;

        }

        /// <summary>
        /// Returns one row per transaction, in file order. It returns an empty list when the parsed
        /// document has no transaction list.
        /// </summary>
        public List<List<FileData>> GetRows(FileParserRequest reqeust)
        {
            
            OFXDocument ofxDocument;
            using (FileStream stream = new FileStream(reqeust.Path, FileMode.Open, FileAccess.Read))
                ofxDocument = new OFXDocumentParser().Import(stream);
            List<Transaction> transactions=ofxDocument.Transactions;
            List<List<FileData>> fileDatas = new List<List<FileData>>();
            if (transactions != null)
                foreach (var item in transactions)
                    fileDatas.Add(getRow(reqeust, ofxDocument, item));

            return fileDatas;
        }

        /// <summary>
        /// An OFX file is presented as a single sheet named "OFX"; its Index is left unset and the
        /// request is not read.
        /// </summary>
        public List<FileData> GetSheets(FileParserRequest reqeust)
        {
            List<FileData> fileDatas = new List<FileData>();

            FileData fileData = new FileData();
            fileData.Data = "OFX";
            fileDatas.Add(fileData);

            return fileDatas;
        }
    }
}
