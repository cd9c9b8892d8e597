/*
 * Names four ways to find a transaction; BY_REF_NO is 0 and the default, not NONE.
 */
namespace Dalteren.PRIVERIO
{
    public enum FindTxnStrategy
    {
        BY_REF_NO,
        ENTITY_DATE,
        TXN_ID,
        NONE
    }
}
