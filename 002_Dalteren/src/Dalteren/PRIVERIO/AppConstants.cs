namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Application constants read by the entity classes and the WinUI helpers.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// Removed from names to build the trimmed look-up keys; DBHelper strips spaces the same way.
        /// </summary>
        public const string Colon = " ";
    }
}
