// Stand-in for OFXSharp: reads the first bank (STMTRS) or credit card (CCSTMTRS) statement of an OFX file.
// SGML (OFX 1.x, leaf tags left open) and XML (OFX 2.x) bodies are both read by one tag scanner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace OFXSharp
{
    public class OFXDocumentParser
    {
        private class Element
        {
            public string Name;
            public string Value;
            public Element Parent;
            public List<Element> Children = new List<Element>();

            public Element Find(string name)
            {
                foreach (Element child in Children)
                {
                    if (child.Name == name)
                        return child;
                    Element found = child.Find(name);
                    if (found != null)
                        return found;
                }
                return null;
            }

            public string Get(string name)
            {
                return Children.FirstOrDefault(x => x.Name == name)?.Value;
            }
        }

        public OFXDocument Import(Stream stream)
        {
            string text;
            using (StreamReader reader = new StreamReader(stream))
                text = reader.ReadToEnd();

            Element root = Parse(text);
            Element statement = root.Find("STMTRS") ?? root.Find("CCSTMTRS");
            if (statement == null)
                throw new FormatException("The file holds no OFX bank or credit card statement.");

            OFXDocument document = new OFXDocument();
            document.AccType = statement.Name == "STMTRS" ? AccountType.BANK : AccountType.CC;
            document.Currency = statement.Get("CURDEF");
            document.Account = ReadAccount(statement.Children.FirstOrDefault(x => x.Name == "BANKACCTFROM" || x.Name == "CCACCTFROM"));

            Element list = statement.Children.FirstOrDefault(x => x.Name == "BANKTRANLIST");
            if (list != null)
            {
                document.StatementStart = ReadDate(list.Get("DTSTART"));
                document.StatementEnd = ReadDate(list.Get("DTEND"));
                foreach (Element trn in list.Children.Where(x => x.Name == "STMTTRN"))
                    document.Transactions.Add(ReadTransaction(trn, document.Currency));
            }

            Element ledger = statement.Children.FirstOrDefault(x => x.Name == "LEDGERBAL");
            if (ledger != null)
                document.Balance = ReadDecimal(ledger.Get("BALAMT"));
            return document;
        }

        private static Transaction ReadTransaction(Element trn, string currency)
        {
            Transaction transaction = new Transaction();
            OFXTransactionType type;
            transaction.TransType = Enum.TryParse(trn.Get("TRNTYPE"), true, out type) ? type : OFXTransactionType.OTHER;
            transaction.Date = ReadDate(trn.Get("DTPOSTED"));
            transaction.TransactionInitializationDate = ReadDate(trn.Get("DTUSER"));
            transaction.Amount = ReadDecimal(trn.Get("TRNAMT"));
            transaction.TransactionID = trn.Get("FITID");
            transaction.ServerTransactionID = trn.Get("SRVRTID");
            transaction.CheckNum = trn.Get("CHECKNUM");
            transaction.ReferenceNumber = trn.Get("REFNUM");
            transaction.Sic = trn.Get("SIC");
            transaction.PayeeID = trn.Get("PAYEEID");
            transaction.Name = trn.Get("NAME");
            transaction.Memo = trn.Get("MEMO");
            // A transaction in another currency names it in CURRENCY or ORIGCURRENCY (CURSYM).
            Element other = trn.Children.FirstOrDefault(x => x.Name == "CURRENCY" || x.Name == "ORIGCURRENCY");
            transaction.Currency = other?.Get("CURSYM") ?? currency;
            Element to = trn.Children.FirstOrDefault(x => x.Name == "BANKACCTTO" || x.Name == "CCACCTTO");
            if (to != null)
                transaction.TransactionSenderAccount = ReadAccount(to);
            return transaction;
        }

        private static Account ReadAccount(Element element)
        {
            Account account = new Account();
            if (element == null)
                return account;
            account.AccountType = element.Name.StartsWith("CC") ? AccountType.CC : AccountType.BANK;
            account.BankID = element.Get("BANKID");
            account.AccountID = element.Get("ACCTID");
            account.AccountKey = element.Get("ACCTKEY");
            BankAccountType bankAccountType;
            account.BankAccountType = Enum.TryParse(element.Get("ACCTTYPE"), true, out bankAccountType) ? bankAccountType : BankAccountType.NA;
            return account;
        }

        // OFX dates are YYYYMMDD[HHMMSS[.XXX]][[gmt offset:tz name]]; the time zone part is dropped.
        private static DateTime ReadDate(string value)
        {
            if (string.IsNullOrEmpty(value))
                return default(DateTime);
            string digits = new string(value.TakeWhile(char.IsDigit).ToArray());
            string format = digits.Length >= 14 ? "yyyyMMddHHmmss" : digits.Length >= 12 ? "yyyyMMddHHmm" : "yyyyMMdd";
            return DateTime.ParseExact(digits.Substring(0, format.Length), format, CultureInfo.InvariantCulture);
        }

        private static decimal ReadDecimal(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            return decimal.Parse(value.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        private static Element Parse(string text)
        {
            int start = text.IndexOf("<OFX>", StringComparison.OrdinalIgnoreCase);
            if (start < 0)
                throw new FormatException("The file is not an OFX file.");

            Element root = new Element { Name = "" };
            Element current = root;
            foreach (Match match in Regex.Matches(text.Substring(start), @"<(/?)([A-Za-z0-9_.]+)[^>]*>([^<]*)"))
            {
                string name = match.Groups[2].Value.ToUpperInvariant();
                string value = match.Groups[3].Value.Trim();
                if (match.Groups[1].Value == "/")
                {
                    // Closes an aggregate, or the XML end tag of a leaf that is already closed.
                    Element open = current;
                    while (open != root && open.Name != name)
                        open = open.Parent;
                    if (open != root)
                        current = open.Parent;
                }
                else if (value.Length > 0)
                {
                    current.Children.Add(new Element { Name = name, Value = System.Net.WebUtility.HtmlDecode(value), Parent = current });
                }
                else
                {
                    Element element = new Element { Name = name, Parent = current };
                    current.Children.Add(element);
                    current = element;
                }
            }
            return root;
        }
    }
}
