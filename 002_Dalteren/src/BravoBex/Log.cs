using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BravoBex
{
    /// <summary>
    /// Process-wide logger; every caller shares one instance and therefore one log file path.
    /// </summary>
    public class Log
    {
        private static Log m_log;

        public static Log Instance
        {
            get
            {
                // Lazy creation without locking, so two threads arriving first could each build an
                // instance.
                if (m_log == null)
                {
                    m_log = new Log();
                }
                return m_log;
            }
        }

        private string m_logFilePath;
        public string LogFilePath
        {
            get
            {
                return m_logFilePath;
            }
            set
            {
                m_logFilePath = value;

            }
        }

        /// <summary>
        /// find log file path
        /// </summary>
        /// <param name="commandsDict"></param>
        public void GetLogFilePath(Dictionary<string, string> commandsDict)
        {
            // Precedence is explicit log path, then root folder plus input file, then the input
            // file's own folder.
            if (commandsDict.ContainsKey(Constants.PARAM_NAME_LOGIN_FILE_PATH)) // if user has given path for log file
            {
                var logFilePath = commandsDict[Constants.PARAM_NAME_LOGIN_FILE_PATH];
                DirectoryInfo directoryInfo = null;
                FileInfo fileInfo = null;
                // A path counts as a directory when it exists as one, or when it does not exist
                // and has no extension.
                if (IsPathDirectory(logFilePath))
                {
                    directoryInfo = new DirectoryInfo(logFilePath);
                }
                else
                {
                    fileInfo = new FileInfo(logFilePath);
                    directoryInfo = fileInfo.Directory;
                }
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
                // fileInfo is null for a directory, so no name prefix is added; otherwise only the
                // text before the first dot is kept, e.g. "run.v2.log" gives the prefix "run".
                m_logFilePath = GetFilePath(directoryInfo.FullName, fileInfo?.Name.Split('.')[0]);
            }
            else if (commandsDict.Keys.Contains(Constants.PARAM_NAME_ROOT_FOLDER_PATH))// if user has provided root folder path
            {
                var logFilePath = Path.Combine(commandsDict[Constants.PARAM_NAME_ROOT_FOLDER_PATH], commandsDict[Constants.PARAM_NAME_DALTEREN_FILE]);
                var fileInfo = new FileInfo(logFilePath);
                // Only the folder is used; the log sits beside the input file under the root
                // folder.
                m_logFilePath = GetFilePath(fileInfo.Directory.FullName);
            }
            else // if user has not provided log file path and root folder path
            {
                var fileInfo = new FileInfo(commandsDict[Constants.PARAM_NAME_DALTEREN_FILE]);
                m_logFilePath = GetFilePath(fileInfo.Directory.FullName);
            }
            try
            {
                // Creates or empties the file now so an unwritable location is found before any
                // logging starts.
                File.Create(m_logFilePath).Dispose();
            }
            catch (Exception)
            {
                // The fallback is the application folder, and this path is not tested again.
                m_logFilePath = GetFilePath(AppDomain.CurrentDomain.BaseDirectory);
            }
        }

        private bool IsPathDirectory(string path)
        {
            path = path.Trim();
            if (Directory.Exists(path))
            {
                return true;
            }
            else if (File.Exists(path))
            {
                return false;
            }
            else // for unknown paths
            {
                // let’s add .txt,.log as unknown file extensions in the below array
                if (new string[] { ".txt", ".log" }.Any(x => path.EndsWith(x)))
                {
                    return false;
                }
                else
                {
                    return string.IsNullOrWhiteSpace(Path.GetExtension(path));
                }
            }
        }

        private string GetFilePath(string directoryPath, string fileName = null)
        {
            // The time uses a 12-hour clock with no AM/PM marker, so 09:00 and 21:00 give the same
            // name and one run can overwrite the other's file.
            return Path.Combine(directoryPath, (fileName == null ? "" : fileName + "_") + Constants.FILE_NAME_TRANSACTION + "_" + DateTime.Now.ToString("dd-MM-yyyy_hh-mm-ss") + ".log");
        }

        /// <summary>
        /// Writes the log for the given log inputs
        /// </summary>
        /// <param name="exception">exception</param>
        public void WriteLog(Exception exception)
        {
            this.WriteLog(exception.ToString());
        }

        /// <summary>
        /// Writes the log for the given log input
        /// </summary>
        /// <param name="logMessage">log message</param>
        public void WriteLog(string logMessage)
        {
            string line = string.Format(Constants.MESSAGE_LOG_FORMAT, DateTime.Now.ToString(), logMessage);
            // The console shows what the log gets, so a run that stops tells why.
            Console.WriteLine(logMessage);
            // Every message reopens the file in append mode, and FileShare.ReadWrite lets others
            // read the log while it is being written.
            using (FileStream fileStream = new FileStream(m_logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            using (StreamWriter streamWriter = new StreamWriter(fileStream))
            {
                streamWriter.WriteLine(line);
            }
        }
    }
}
