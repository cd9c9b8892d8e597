// Stand-in for OFXSharp: one STMTTRN of a statement.
using System;

namespace OFXSharp
{
    /// <summary>
    /// Holds only settable properties; nothing here parses an OFX STMTTRN node.
    /// </summary>
    public class Transaction
    {
        public OFXTransactionType TransType { get; set; }
        public DateTime Date { get; set; }
        public DateTime TransactionInitializationDate { get; set; }
        public decimal Amount { get; set; }
        public string TransactionID { get; set; }
        public string ServerTransactionID { get; set; }
        public string CheckNum { get; set; }
        public string ReferenceNumber { get; set; }
        public string Sic { get; set; }
        public string PayeeID { get; set; }
        public string Name { get; set; }
        public string Memo { get; set; }
        public string Currency { get; set; }
        public Account TransactionSenderAccount { get; set; }
    }
}
