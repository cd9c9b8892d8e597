// Stand-in for OFXSharp: the kind of statement (bank or credit card).
namespace OFXSharp
{
    public enum AccountType
    {
        BANK,
        CC
    }
}
