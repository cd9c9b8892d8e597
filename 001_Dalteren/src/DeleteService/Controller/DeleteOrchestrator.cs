/*
 * Declares the callback shape for batch work on a DeleteJob with an array of list ids.
 */
using DeleteService.PRIVERIO;
using DeleteService.Controller;
using DeleteService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using QBService;

namespace DeleteService.Controller
{
    /// <summary>
    /// The ImportService.Controller namespace has a separate BatchOrchestrator type, so the two are
    /// not interchangeable.
    /// </summary>
    public delegate void BatchOrchestrator(DeleteJob job, string[] listIds);
}
