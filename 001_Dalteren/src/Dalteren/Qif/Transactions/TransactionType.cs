/*
 * Names five transaction kinds; Check is 0 and therefore the default value.
 */
namespace DalteRen.Qif.Transactions
{
    #region TransactionType
    public enum TransactionType
    {
        Check,
        Deposit,
        Payment,
        Investment,
        ElectronicPayee
    } 
    #endregion
}
