/*
 * Carries one error as plain strings (message, type, code, suggestion key, field, line and
 * sub-line numbers); the constructors set message, code, field and line number, while type,
 * suggestion key and sub-line number are set only through their properties.
 */
using System;

namespace Dalteren.Mapping
{
    [Serializable]
    public class ErrorMessage
    {
        public ErrorMessage() { }
        public ErrorMessage(string message) { Message = message; }
        public ErrorMessage(string message, string code, string field)
        {
            Message = message;
            Code = code;
            Field = field;
        }
        public ErrorMessage(string message, string code, string field, string lineNo)
        {
            Message = message;
            Code = code;
            Field = field;
            LineNumber = lineNo;
        }

        public string Message { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string SuggestionKey { get; set; }
        public string Field { get; set; }
        public string LineNumber { get; set; }
        public string SubLineNumber { get; set; }

        /// <summary>
        /// Returns Message alone, so code, field and line numbers never appear in the text, and an
        /// unset Message gives null.
        /// </summary>
        public override string ToString()
        {
            return Message;
        }
    }
}
