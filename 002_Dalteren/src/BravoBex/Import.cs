using System.Collections.Generic;
using System.Linq;
using BravoBex.Model;
using Dalteren.Mapping;
using Dalteren.PRIVERIO;
using ImportService;

namespace BravoBex
{
    /// <summary>
    /// The console's import: the desktop Import, fed from the checked arguments. When the job ends
    /// it writes the result file, before ExitEvent reaches the program.
    /// </summary>
    public class Import : Dalteren.transactions.UI.WinUI.ViewModel.Import
    {
        public ImportJob SendtoQB(List<PRIVERIOEntity> entities, ImportData importData, ImportSetting importSetting)
        {
            ExitEvent += () => Result.AddResult(AllFileData.Where(x => !x.Success).ToList(), AllFileData.Where(x => x.Success).ToList(), importData.ResultFolder);
            return SendtoQB(entities, importData.EntityName, importData.MappingConfig, importData.FilePath, importData.Sheet, importSetting);
        }
    }
}
