namespace Dalteren.PRIVERIO.Utility
{
    /// <summary>
    /// The number formats that exported amounts are written in.
    /// </summary>
    public static class NumberHelper
    {
        /// <summary>
        /// Amounts are written with two decimals, as the host shows them.
        /// </summary>
        public const string AmountValueFormat = "0.00";
    }
}
