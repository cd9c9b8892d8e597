/*
 * Exception that carries an error code and message as settable properties; its constructor leaves
 * the base Exception message at its default.
 */
using System;

namespace ImportService.Helper
{
    public class FieldException : Exception
    {
        public FieldException(string errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
