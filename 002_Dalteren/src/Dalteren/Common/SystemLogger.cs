/*
 * Wraps a log4net logger for each type, and its static constructor loads the log4net XML
 * configuration once before any wrapper is built. getLogger makes a new wrapper on every call.
 * Most methods check the level before formatting, so String.Format costs nothing when that level
 * is off, while the overloads that take an exception, and the plain Error overloads, pass straight
 * to log4net, which still applies its own level filter. The constants are shared message texts,
 * two of them String.Format templates.
 */
using log4net;
using log4net.Config;

using System;

namespace Dalteren.Common
{
    public class SystemLogger
    {

        private ILog Log;
        private RSAEncryptor RSAEncryptor;
        public static bool _isProdMode = true;

        public const string MSG_PROC_START = "Process start";
        public const string MSG_PROC_END = "Process end";
        /// <summary>
        /// Takes two arguments, for example ("HistoryManager", "Start") gives "HistoryManager.Start
        /// enter".
        /// </summary>
        public const string LOG_ENTER = "{0}.{1} enter";
        public const string LOG_EXIT = "{0}.{1} exit";
        public const string Start = "Issue report: collecting data";
        public const string UnencryptedFilesFolderCreationStart = "Issue report: creating the unencrypted files folder";
        public const string HostInfoFileCreationStart = "Issue report: writing the host information";
        public const string SystemInformationCollectionStart = "Issue report: collecting the system information";
        public const string SystemInformation = "System information:";
        public const string LicensedInformation = "License information:";
        public const string OtherFileCreationStart = "Issue report: writing the other files";
        public const string OtherFilesCopyStart = "Issue report: copying the other files";
        public const string OtherFilesCopyEnd = "Issue report: other files copied";
        public const string EncryptionStart = "Issue report: encryption start";
        public const string EncryptionEnd = "Issue report: encryption end";
        public const string CompressionStart = "Issue report: compression start";
        public const string CompressionEnd = "Issue report: compression end";

        /// <summary>
        /// The runtime runs this once, before the type is first used, so configuration always comes
        /// before the first getLogger call.
        /// </summary>
        static SystemLogger()
        {
            XmlConfigurator.Configure();
        }

        private SystemLogger(Type name)
        {
            Log = LogManager.GetLogger(name);
        }

        /// <summary>
        /// Nothing is cached; callers such as HistoryManager keep their instance in a static field.
        /// </summary>
        public static SystemLogger getLogger(Type name)
        {

            return new SystemLogger(name);
        }

        public bool IsDebugEnabled { get { return Log.IsDebugEnabled; } }
        public bool IsInfoEnabled { get { return Log.IsInfoEnabled; } }
        public bool IsWarnEnabled { get { return Log.IsWarnEnabled; } }

        /// <summary>
        /// Formats only when debug is enabled, for example ("{0} rows", 5) logs "5 rows";
        /// String.Format throws if the text names more placeholders than there are arguments.
        /// </summary>
        public void Debug(string str, params object[] args)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(String.Format(str, args));
            }
        }

        public void Debug(Object Object)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(Object);
            }
        }

        public void Debug(Object Object, Exception e)
        {
            Log.Debug(Object, e);
        }

        /// <summary>
        /// The single object fills placeholder {0}.
        /// </summary>
        public void Warn(string str, Object Object)
        {
            if (Log.IsWarnEnabled)
            {
                Log.Warn(String.Format(str, Object));
            }
        }

        public void Warn(Object Object)
        {
            if (Log.IsWarnEnabled)
            {
                Log.Warn(Object);
            }
        }

        public void Warn(Object Object, Exception e)
        {
            Log.Warn(Object, e);
        }


        public void Info(string str, Object Object)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(String.Format(str, Object));
            }
        }


        public void Info(Object Object)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Object);
            }
        }

        public void Info(Object Object, Exception e)
        {
            if (Log.IsInfoEnabled)
            {
                Log.Info(Object, e);
            }
        }

        /// <summary>
        /// For an exception, str is not used as a format string: it is joined directly to the
        /// message, for example "Load failed: " + ex.Message, and then the exception itself is
        /// logged as a second entry.
        /// </summary>
        public void Error(string str, Object Object)
        {
            if (Log.IsErrorEnabled)
            {
                if (Object is Exception)
                {
                    Log.Error(str + ((Exception)Object).Message);
                    Log.Error(Object);
                }
                else
                    Log.Error(String.Format(str, Object));
            }
        }

        public void Error(Object Object)
        {
            Log.Error(Object);
        }

        /// <summary>
        /// Overload resolution picks this method over Error(Object) for exception-typed arguments,
        /// as in HistoryManager's Log.Error(ex).
        /// </summary>
        public void Error(Exception e)
        {
            Log.Error(e);
        }



    }
}
