/*
 * Names six insert strategies; DUPLICATE is 0 and the default, while NONE is 5.
 */
namespace Dalteren.PRIVERIO
{
    public enum InsertStrategy
    {
        DUPLICATE,
        APPEND,
        OVERRIDE,
        IGNORE_IF_DUPLICATE,
        SHOW_WARNING_IF_DUPLICATE,
        NONE
    }
}
