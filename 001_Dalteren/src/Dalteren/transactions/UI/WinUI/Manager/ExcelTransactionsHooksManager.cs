/*
 * Start queues ExternalImport.Init on a background task through AsyncManager and returns without
 * waiting for Init to finish.
 */
using ExportService.Manager;
using ExportService.Mapper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.ViewModel;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class ExcelTransactionsHooksManager
    {
        public static void Start()
        {
            Common.AsyncManager.RunTaskBackground(() => ExternalImport.Init());
        }

    }
}
