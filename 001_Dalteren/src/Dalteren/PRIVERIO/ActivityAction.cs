/*
 * Names ten activity actions; CANCELED is 0 and therefore the default value.
 */
namespace Dalteren.PRIVERIO {
    public enum ActivityAction {
        CANCELED,
        ADDED,
        MODIFIED,
        CLICKED,
        SAVED,
        MOVED,
        FAILED,
        ERRORED,
        DISCONNECTED,
        CONNECTED
    }
}
