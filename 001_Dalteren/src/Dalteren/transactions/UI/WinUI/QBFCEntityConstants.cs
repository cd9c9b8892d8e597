namespace Dalteren.transactions.UI.WinUI
{
    /// <summary>
    /// Entity names of history records that belong to no single entity.
    /// </summary>
    public static class QBFCEntityConstants
    {
        public static string Blank = string.Empty;
    }
}
