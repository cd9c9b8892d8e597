/*
 * Wraps one NLog logger per type and sets up a single log file per job. InitLog should run before
 * messages are expected in a file. It trims old files in the log folder under the application
 * path, adds a file target named after the job id, and routes every logger at the chosen level to
 * that target. Close clears the configuration again. Info and Error run string.Format themselves
 * only when arguments are passed, while Debug hands its arguments to NLog.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;
using System.Linq;

namespace Dalteren.Common
{
    public class JobLogger
    {
        private NLog.Logger Log { get; set; }

        private JobLogger(NLog.Logger instance)
        {
            this.Log = instance;
        }

        /// <summary>
        /// Names the NLog logger by the type's full name, which the ${logger} part of the file
        /// layout prints on each line.
        /// </summary>
        public static JobLogger getLogger(Type type)
        {
            return new JobLogger(NLog.LogManager.GetLogger(type.FullName));
        }

        public void Info(string str, params object[] args)
        {
            if (this.Log.IsInfoEnabled)
            {
                // With no arguments the text is written unformatted, so braces in a plain message
                // are kept; with arguments, string.Format runs here before NLog sees the text.
                this.Log.Info(args?.Length > 0 ? string.Format(str, args) : str);
            }
        }

        public bool IsDebugEnabled()
        {
            return this.Log.IsDebugEnabled;
        }

        public void Debug(string str, params object[] args)
        {
            if (this.Log.IsDebugEnabled)
            {
                // NLog formats the message, so a message that is not a valid format string (such
                // as a hidden one) is written as it stands instead of failing the job.
                this.Log.Debug(str, args);
            }
        }

        /// <summary>
        /// The exception comes before the format arguments, so a caller who passes arguments must
        /// also give exp, even as null.
        /// </summary>
        public void Error(string str, Exception exp = null, params object[] args)
        {
            if (this.Log.IsErrorEnabled)
            {
                this.Log.Error(exp, args?.Length > 0 ? string.Format(str, args) : str);
            }
        }

        // https://stackoverflow.com/questions/64230200/how-can-i-setup-nlog-simply-to-log-to-a-programmatically-set-file
        public static void InitLog(string jobId, string level = "Debug")
        {
            // Any failure during setup is written to the console and swallowed, so the job keeps
            // running without file logging.
            try
            {
                // Step 1. Create configuration object 
                NLog.Config.LoggingConfiguration config = NLog.LogManager.Configuration ?? new NLog.Config.LoggingConfiguration();

                // Step 2. Create targets
                string logPath = ServiceFactory.AppPath + @"\log\";
                if (Directory.Exists(logPath))
                {
                    DirectoryInfo di = new DirectoryInfo(logPath);
                    // Files in all subfolders are sorted newest first by creation time, and all
                    // but the first three are deleted; five files leave the three newest. A file
                    // that cannot be deleted is skipped.
                    foreach (var file in di.GetFiles("*", SearchOption.AllDirectories)
                                        .OrderByDescending(file => file.CreationTime)
                                        .Skip(3))
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception)
                        {
                        }  
                    }
                }
                else
                {
                    Directory.CreateDirectory(logPath);
                }

                // The file is named after the job id, so job 42 writes log\42.txt. KeepFileOpen
                // false makes NLog open and close the file for each write.
                var logTarget = new FileTarget()
                {
                    // Same logTarget object for all Logger instances
                    Name = "logfile",
                    Layout = "${date:format=HH\\:mm\\:ss} ${logger} ${message}",
                    FileName = logPath + jobId + ".txt",
                    KeepFileOpen = false,
                    ConcurrentWrites = false,
                    CreateDirs = false,
                };

                config.AddTarget("logfile", logTarget);

                // Step 4. Define rules
                LogLevel lvl = (level == "Debug") ? LogLevel.Debug : (level == "Info") ? LogLevel.Info : LogLevel.Error;

                // Every job logger reaches this target.
                var loggingRule = new LoggingRule("*", lvl, logTarget);
                // The rule is added to the existing configuration when there is one, so each call
                // adds another rule instead of replacing earlier ones.
                config.LoggingRules.Add(loggingRule);
                NLog.LogManager.Configuration = config;
                // Loggers created before this call pick up the new rules only after this
                // reconfiguration.
                NLog.LogManager.ReconfigExistingLoggers();
            }
            catch (Exception e) {
                Console.Write(e);
            }
        }

        public static void Close()
        {
            // Removes all targets and rules, so later messages are dropped until InitLog runs
            // again.
            NLog.LogManager.Configuration = null;
        }
    }
}
