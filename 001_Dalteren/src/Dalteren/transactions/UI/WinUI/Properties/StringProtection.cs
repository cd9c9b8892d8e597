// Stand-in for the obfuscator's string table that Resources.6 reads. The table is not in the source
// and is not decoded: the number is returned as text, so the ResourceManager finds no such key and
// the property gives null.
namespace Dalteren.transactions.UI.WinUI.Properties
{
    internal static class StringProtection
    {
        internal static class StringTable
        {
            internal static string Decode(int id) => id.ToString();
        }
    }
}
