/*
 * Names two import outcomes and marks the enum Serializable; Success is 0 and is the default.
 */
using System;

namespace ImportService.PRIVERIO
{
    [Serializable]
    public enum ImportStatus
    {
        Success,
        Error
    }
}
