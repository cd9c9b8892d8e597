// Stand-in for the obfuscator's string table that Resources.Settings-Show.Designer.cs reads. The table is not in the source
// and is not decoded: every number gives the one key of Resources.resx whose value is empty
// ("Blank"), so each hidden property reads as a blank (""), never null.
namespace Dalteren.transactions.UI.WinUI.Properties
{
    internal static class StringProtection
    {
        internal static class StringTable
        {
            internal static string Decode(int id) => "Blank";
        }
    }
}
