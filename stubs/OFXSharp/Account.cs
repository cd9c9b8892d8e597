// Stand-in for OFXSharp: an account aggregate (BANKACCTFROM, CCACCTFROM, BANKACCTTO, CCACCTTO).
namespace OFXSharp
{
    public class Account
    {
        public AccountType AccountType { get; set; }
        public string AccountID { get; set; }
        public string AccountKey { get; set; }
        public string BankID { get; set; }
        public BankAccountType BankAccountType { get; set; }
    }
}
