/*
 * Declares GuideManager as a public class that has no members.
 */
using Dalteren.transactions.UI.WinUI.Models;
using Dalteren.transactions.UI.WinUI.Properties;

namespace Dalteren.transactions.UI.WinUI.StaticData
{
    public class GuideManager
    {
       
    }
}
