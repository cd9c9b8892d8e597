namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// The wizard page a reopened history job starts on: the UPS Store import opens its first
    /// page, the file import its second.
    /// </summary>
    public static class DeviceType
    {
        public const int UPS = 1;
        public const int POWER_TRANSACTION = 2;
    }
}
