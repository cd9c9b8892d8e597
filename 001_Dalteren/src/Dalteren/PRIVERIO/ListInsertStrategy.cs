/*
 * Names three list insert strategies; UPDATE_IF_DUPLICATE is 0 and is the default.
 */
namespace Dalteren.PRIVERIO
{
    public enum ListInsertStrategy
    {
        UPDATE_IF_DUPLICATE,
        SHOW_WARNING_IF_DUPLICATE,
        NONE
    }
}
