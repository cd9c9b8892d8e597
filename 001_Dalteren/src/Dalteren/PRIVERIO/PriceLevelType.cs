/*
 * Names two price level kinds; FixedPercentage is 0 and is the default.
 */
namespace Dalteren.PRIVERIO
{
    public enum PriceLevelType
    {
        FixedPercentage,
        PerItem
    }
}
