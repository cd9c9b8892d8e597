// Stand-in for OFXSharp: the OFX TRNTYPE of a transaction.
namespace OFXSharp
{
    public enum OFXTransactionType
    {
        CREDIT,
        DEBIT,
        INT,
        DIV,
        FEE,
        SRVCHG,
        DEP,
        ATM,
        POS,
        XFER,
        CHECK,
        PAYMENT,
        CASH,
        DIRECTDEP,
        DIRECTDEBIT,
        REPEATPMT,
        OTHER
    }
}
