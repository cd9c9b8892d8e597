// Stand-in for OFXSharp: a statement read by OFXDocumentParser.
using System;
using System.Collections.Generic;

namespace OFXSharp
{
    public class OFXDocument
    {
        public AccountType AccType { get; set; }
        public Account Account { get; set; }
        public string Currency { get; set; }
        public decimal Balance { get; set; }
        public DateTime StatementStart { get; set; }
        public DateTime StatementEnd { get; set; }
        public List<Transaction> Transactions { get; set; } = new List<Transaction>();
    }
}
