// Stand-in for the obfuscator's string table that Resources.7 reads. The table is not in the source
// and is not decoded: the number is returned as text, so the ResourceManager finds no such key and
// the property gives null.
namespace Dalteren.transactions.UI.WinUI.Properties
{
    internal static class Protection
    {
        internal static class StringTable
        {
            internal static string Get(int id) => id.ToString();
        }
    }
}
