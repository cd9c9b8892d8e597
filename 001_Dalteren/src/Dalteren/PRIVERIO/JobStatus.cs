/*
 * Names nine job states and marks the enum Serializable; STARTED is 0, so it is the default.
 */
using System;

namespace Dalteren.PRIVERIO {
    [Serializable]
    public enum JobStatus 
    { 
        STARTED,
        SUCCESS,
        ERROR,
        INTERRUPTED,
        PARTIAL_SUCCESS,
        DUPLICATE,
        COMPLETED,
        ABORTED,
        INPROGRESS
    }
}
