using System.Threading;

namespace Dalteren.Common
{
    /// <summary>
    /// Tells whether this is the only running instance of the application, through a named mutex
    /// that the first instance holds until Shutdown.
    /// </summary>
    public class SingleInstanceService : IBaseService
    {
        private string appName;
        private Mutex mutex;
        private bool isSingleInstance;

        public SingleInstanceService(string appName)
        {
            this.appName = appName;
        }

        public void Start()
        {
            mutex = new Mutex(true, "Local\\" + appName, out isSingleInstance);
        }

        public bool IsSingleInstance()
        {
            return isSingleInstance;
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
            if (mutex == null)
                return;
            if (isSingleInstance)
                mutex.ReleaseMutex();
            mutex.Close();
            mutex = null;
        }
    }
}
