/*
 * Maps short error keys to readable messages in one static dictionary; keys match case-sensitively
 * under the default string comparer.
 */
using System.Collections.Generic;

namespace ExportService.Utility
{
    class ErrorConstants
    {
        internal static Dictionary<string, string> errors = new Dictionary<string, string>() { { "Unexpected Response", "QBD API is giving unexpected response" }, { "QB_QUOTA_REACHED", "The company file's request quota has been reached; the export stopped." } };
    }
}
