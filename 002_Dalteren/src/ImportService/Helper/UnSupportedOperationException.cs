using System;

namespace ImportService.Helper
{
    /// <summary>
    /// Carries the name of the unsupported operation. The base message is left at its default.
    /// </summary>
    public class UnSupportedOperationException : Exception
    {
        /*
         * <summary>Thrown to indicate that a method has been invoked on an object that 
         * doesn't support the method.</summary>
         */

        private string operation;

        /// <summary>
        /// The operation name is stored as given. Null is accepted.
        /// </summary>
        public UnSupportedOperationException(String operation)
            : base()
        {
            this.Operation = operation;
        }

        public String Operation
        {
            get { return operation; }
            set { this.operation = value; }
        }
    }
}
