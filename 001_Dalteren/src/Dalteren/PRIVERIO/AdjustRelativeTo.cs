/*
 * Names three price bases; StandardPrice is 0, so it is the default.
 */
namespace Dalteren.PRIVERIO
{
    public enum AdjustRelativeTo
    {
        StandardPrice,
        Cost,
        CurrentCustomPrice
    }
}
