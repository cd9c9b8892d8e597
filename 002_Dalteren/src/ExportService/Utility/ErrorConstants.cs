/*
 * Maps one error key to its message, both taken from Constants, in a static, non-readonly
 * dictionary.
 */
using System.Collections.Generic;

namespace ExportService.Utility
{
    internal class ErrorConstants
    {
        // Error constants
        internal static Dictionary<string, string> errors = new Dictionary<string, string>
        {
            { Constants.QBOChartOfAccountError, Constants.QBOChartOfAccConnError } 
           
        };
    }
}
