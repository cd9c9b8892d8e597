/*
 * Names three job kinds; IMPORT is 0 and therefore the default value.
 */
namespace Dalteren.PRIVERIO
{
    public enum JobType
    {
        IMPORT,
        DELETE,
        EXPORT
    }
}
