/*
 * Declares three parameterless void methods, Start, Close and Shutdown, that every implementing
 * service must supply.
 */
namespace Dalteren.Common {
    public interface IBaseService {
        void Start();
        void Close();
        void Shutdown();
    }
}
