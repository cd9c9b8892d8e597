/*
 * Holds one error's text with an optional code, field and line position, all as strings, set
 * through constructors or setters, and uses the message alone when the error is turned into text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Error Message
    /// </summary>
    [Serializable]
    public class ErrorMessage
    {
        public string Message { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string SuggestionKey { get; set; }
        public string Field { get; set; }
        public string LineNumber { get; set; }
        public string SubLineNumber { get; set; }

        /// <summary>
        /// Leaves every property null until it is set.
        /// </summary>
        public ErrorMessage()
        {
        }

        public ErrorMessage( string message)
        {
            Message = message;
        }

        public ErrorMessage(string message, string code, string field)
        {
            Message = message;
            Code = code;
            Field = field;
        }

        /// <summary>
        /// Type, SuggestionKey and SubLineNumber stay null in every constructor and are filled only
        /// through their setters.
        /// </summary>
        public ErrorMessage(string message, string code, string field, string lineNo)
        {
            Message = message;
            Code = code;
            Field = field;
            LineNumber = lineNo;
        }

        /// <summary>
        /// Returns only Message, so code, field and line data are left out of the text, and a null
        /// Message gives null.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
