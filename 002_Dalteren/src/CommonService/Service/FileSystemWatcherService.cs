/*
 * Lets callers hear when one named file in a folder is written to. CreateEvent creates the folder
 * if it is missing, aims the watcher at that file and turns on raising events. Each LastWrite
 * change then passes through OnFileChanged, which forwards it to Subscribers only if the file can
 * be opened for reading. Start, Close and Shutdown are empty, so watching begins only with
 * CreateEvent.
 */
using System;
using System.IO;
using Dalteren.Common;

namespace CommonService.Service
{
    public class FileSystemWatcherService : IBaseService
    {
        FileSystemWatcher m_watcher;

        public event FileSystemEventHandler Subscribers;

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

        public void CreateEvent(String folderName, String fileName)
        {
            DirectoryInfo folderPath = new DirectoryInfo(folderName);
            if (!folderPath.Exists)
                Directory.CreateDirectory(folderPath.FullName);

            m_watcher.Path = folderName;
            // Watch for changes in LastWrite times.
            m_watcher.NotifyFilter = NotifyFilters.LastWrite;
            // The filter is fileName itself, so changes to other files in folderName are not
            // reported.
            m_watcher.Filter = fileName;
            // Add event handlers.
            m_watcher.Changed += new FileSystemEventHandler(OnFileChanged);
            // Begin watching.
            m_watcher.EnableRaisingEvents = true;
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            // An event that arrives while the writer still holds the file is dropped, not retried.
            // Subscribers only hear of that file after a later write.
            if (!IsFileReady(e.FullPath))
                return;
            if (Subscribers != null)
                Subscribers(sender, e);
        }

        private bool IsFileReady(String path)
        {
            // If the file can be opened for reading it means that the file
            // is no longer locked by another process.
            try
            {
                // Opening with FileShare.Read fails with IOException while another handle has the
                // file open for writing. The stream is closed again at once.
                using (FileStream inputStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
