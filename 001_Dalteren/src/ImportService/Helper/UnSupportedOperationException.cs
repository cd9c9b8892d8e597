/*
 * Exception that carries, in a settable property, the operation given at construction.
 */
using System;

namespace ImportService.Helper
{
    public class UnSupportedOperationException : Exception
    {
        public UnSupportedOperationException(string operation)
        {
            Operation = operation;
        }

        public string Operation { get; set; }
    }
}
