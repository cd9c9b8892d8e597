/*
 * Names three validation modes; Strict is 0, so it is the default.
 */
namespace Dalteren.PRIVERIO
{
    public enum ValidationMode
    {
        Strict,
        ContinueOnError,
        NONE
    }
}
