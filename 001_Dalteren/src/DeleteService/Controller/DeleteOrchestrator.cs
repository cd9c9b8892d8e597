using DeleteService.PRIVERIO;
using DeleteService.Common;
using DeleteService.Controller;
using DeleteService.Deleter;
using DeleteService.Helper;
using DeleteService.ResponseProcessor;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;
using Dalteren.BusinessRule;
using QBService.Helper;

namespace DeleteService.Controller
{
    /// <summary>
    /// Each call handles one batch of a delete job, given as the list ids of the records in that
    /// batch.
    /// </summary>
    public delegate void BatchOrchestrator(DeleteJob job, string[] listIds);
}
