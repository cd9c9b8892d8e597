/*
 * Starts the external-import hooks by handing ExternalImport.Init as a delegate to
 * AsyncManager.RunTaskBackground instead of calling it inline.
 */
using System.Windows;
using Dalteren.Common;
using System.Windows.Threading;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsHooksManager
    {
        public static void Start()
        {
            AsyncManager.RunTaskBackground(() => ExternalImport.Init());
        }
    }
}
