// Stand-in for OFXSharp: the OFX ACCTTYPE of a bank account; NA where the file gives none.
namespace OFXSharp
{
    public enum BankAccountType
    {
        NA,
        CHECKING,
        SAVINGS,
        MONEYMRKT,
        CREDITLINE
    }
}
