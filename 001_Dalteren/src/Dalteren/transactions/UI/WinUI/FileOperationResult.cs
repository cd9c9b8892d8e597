/*
 * Plain holder for a file operation's outcome: IsSucess starts false and Result starts at
 * default(T) until an operation sets them, so a result never filled in reads as a failure.
 */
namespace Dalteren.transactions.UI.WinUI
{
    public class FileOperationResult<T>
    {
        bool isSucess;
        public bool IsSucess
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isSucess;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isSucess = value;
            }
        }
        /// <summary>
        /// Set only by a successful load; saving leaves it unset.
        /// </summary>
        T result;
        public T Result
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return result;
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                result = value;
            }
        }
    }
}
