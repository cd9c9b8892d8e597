namespace ExportService.Filters
{
    /// <summary>
    /// Base of the list, transaction and report query filters; the query builders cast it to the
    /// kind they build.
    /// </summary>
    public abstract class QBQueryFilter
    {
    }
}
