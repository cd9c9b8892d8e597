/*
 * Reads a QIF text stream line by line and lets the current section's parser handle each line. A
 * header line starting with "!" may replace the parser. A line starting with "^" calls the
 * parser's Yield with the document. Any other non-blank line goes to ParseLine with the caller's
 * request. Until a known header has been seen, the parser is null and the null-conditional calls
 * drop those lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalteren.PRIVERIO;
using DalteRen.Qif.Parsers;
using DalteRen.Qif.Transactions;

namespace DalteRen.Qif
{
    /// <summary>
    /// A QIF file read into its records. A "!Type:" or "!Account" line picks the parser for the
    /// lines that follow, and "^" ends a record. TransactionQueue keeps every record in file order.
    /// </summary>
    public class QifDocument
    {
        /// <summary>
        /// These get-only collections are made with the document. Callers can add to them but not
        /// replace them, and a new document starts with all of them empty.
        /// </summary>
        public Queue<TransactionBase> TransactionQueue { get; } = new Queue<TransactionBase>();
        public List<BasicTransaction> CashTransactions { get; } = new List<BasicTransaction>();
        public List<BasicTransaction> CreditCardTransactions { get; } = new List<BasicTransaction>();
        public List<BasicTransaction> LiabilityTransactions { get; } = new List<BasicTransaction>();
        public List<InvestmentTransaction> InvestmentTransactions { get; } = new List<InvestmentTransaction>();
        public List<AccountListTransaction> AccountListTransactions { get; } = new List<AccountListTransaction>();
        public List<CategoryListTransaction> CategoryListTransactions { get; } = new List<CategoryListTransaction>();
        public List<ClassListTransaction> ClassListTransactions { get; } = new List<ClassListTransaction>();
        public List<MemorizedTransactionListTransaction> MemorizedTransactionListTransactions { get; } = new List<MemorizedTransactionListTransaction>();

        /// <summary>
        /// Disposing the StreamReader at the end also closes the caller's stream, so the stream
        /// cannot be read again after Load returns.
        /// </summary>
        public static QifDocument Load(Stream stream, FileParserRequest reqeust)
        {
            QifDocument document = new QifDocument();
            // Null until the first known header. Each header makes a fresh parser instance, so no
            // parser state carries from one section into the next.
            IParser parser = null;
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Only trailing whitespace is removed, so the first character still decides
                    // the kind of line. A line of only spaces becomes empty and is skipped.
                    line = line.TrimEnd();
                    if (line.Length == 0)
                        continue;
                    if (line[0] == '!')
                    {
                        // Option and clear lines (e.g. "!Option:AutoSwitch") keep the current parser;
                        // a type this reader does not know skips its records.
                        if (line.StartsWith("!Type:", StringComparison.OrdinalIgnoreCase) || line.Trim().Equals("!Account", StringComparison.OrdinalIgnoreCase))
                            parser = GetParser(line.Trim());
                    }
                    else if (line[0] == '^')
                    {
                        // A "^" before any known header, or under an unknown type, does nothing
                        // because parser is null.
                        parser?.Yield(document);
                    }
                    else
                    {
                        // Field lines reach the parser with only their trailing whitespace
                        // removed, together with the caller's request.
                        parser?.ParseLine(line, reqeust);
                    }
                }
            }
            return document;
        }

        private static IParser GetParser(string header)
        {
            if (header.Equals("!Account", StringComparison.OrdinalIgnoreCase))
                return new AccountListParser();

            // The text after "!Type:" is trimmed and lowered, so "!Type:Oth A" gives "oth a" and a
            // CashParser, the same parser as Bank and Cash. Any other type returns null, and its
            // whole section is skipped.
            switch (header.Substring("!Type:".Length).Trim().ToLowerInvariant())
            {
                case "bank":
                case "cash":
                case "oth a":
                    return new CashParser();
                case "ccard":
                    return new CreditCardParser();
                case "oth l":
                    return new LiabilityParser();
                case "invst":
                    return new InvestmentParser();
                case "cat":
                    return new CategoryListParser();
                case "class":
                    return new ClassListParser();
                case "memorized":
                    return new MemorizedTransactionListParser();
                default:
                    return null;
            }
        }
    }
}
