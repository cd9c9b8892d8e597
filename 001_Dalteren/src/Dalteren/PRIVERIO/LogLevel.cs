/*
 * Names three log levels, Info 0, Error 1 and Debug 2.
 */
namespace Dalteren.PRIVERIO
{
    public enum LogLevel
    {
        Info,
        Error,
        Debug
    }
}
