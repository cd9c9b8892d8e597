using System.IO;




using Dalteren.Common;

namespace CommonService.Service
{
    /// <summary>
    /// Wraps one FileSystemWatcher and forwards change events for a single file to Subscribers.
    /// </summary>
    public class FileSystemWatcherService : IBaseService
    {
        /// <summary>
        /// Declare event to notify anyone
        /// </summary>
        public event FileSystemEventHandler Subscribers;
        private FileSystemWatcher m_watcher;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileSystemWatcherService()
        {
            m_watcher = new FileSystemWatcher();
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        public void Start()
        {
        }

        /// <summary>
        /// Raise event to notify delegate when some action happen to specific file on the specific folder
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="fileName"></param>
        public void CreateEvent(string folderName, string fileName)
        {
            // The folder is created when missing, because setting Path to a nonexistent directory
            // throws.
            DirectoryInfo di = new DirectoryInfo(folderName);
            if (!di.Exists)
            {
                Directory.CreateDirectory(di.FullName);
            }
            m_watcher.Path = folderName;

            // Watch for changes in LastWrite times.
            m_watcher.NotifyFilter = NotifyFilters.LastWrite;

            // Only watch the given file.
            m_watcher.Filter = fileName;

            // Add event handlers.
            m_watcher.Changed += new FileSystemEventHandler(OnFileChanged);

            // Begin watching.
            m_watcher.EnableRaisingEvents = true;
        }
        /// <summary>
        /// Raise event to notify any delegator that has subscribered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            // Writers often raise several LastWrite events while the file is still locked; these
            // are dropped, so subscribers only see changes once the file can be opened for shared
            // read.
            if (!IsFileReady(e.FullPath)) return;
            if (Subscribers != null)
            {
                // Raise the event by using the () operator.
                Subscribers(sender, e);
            }
        }
        /// <summary>
        /// Determinded whether file is ready to check or edit or delete
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        bool IsFileReady(string path)
        {
            try
            {
                // Success means the file opens for read with read sharing; the handle is closed at
                // once.
                using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                // Only IOException counts as not ready; access or path errors still propagate out
                // of the event.
                return false;
            }
        }
    }
}
