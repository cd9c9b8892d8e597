using Dalteren.PRIVERIO;
using ImportService.Controller;

namespace ImportService.Helper
{
    /// <summary>
    /// Loads a whole reference list of the host into the job's look-up store, one list at a time.
    /// </summary>
    public static class DataUtils
    {
        public static readonly object PopulateEntityLock = new object();

        public static void Populate(ImportJob job, EntityType entityType)
        {
            RefController.PaginateAndFetchAll(job, entityType);
        }
    }
}
