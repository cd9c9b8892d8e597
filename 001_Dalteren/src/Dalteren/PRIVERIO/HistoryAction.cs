/*
 * Names eight history actions; IMPORT is 0 and therefore the default value.
 */
namespace Dalteren.PRIVERIO
{
    public enum HistoryAction
    {
        IMPORT,
        DELETE,
        UPDATE,
        EXPORT,
        MIGRATION,
        UPSSTORE,
        STORE,
        TAX
    }
}
