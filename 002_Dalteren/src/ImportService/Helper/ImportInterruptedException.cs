/*
 * Exception with no members beyond those of Exception; only its type sets it apart.
 */
using System;

namespace ImportService.Helper
{
    class ImportInterruptedException : Exception
    {
        public ImportInterruptedException()
        { }
    }
}
