/*
 * Records unhandled exceptions from four event sources (AppDomain, unobserved tasks, WPF
 * dispatcher, Windows Forms thread) by storing each exception's text through the file persistence
 * service and then logging it. Start later hands ReportCrash to AsyncManager with the value 10000.
 * ReportCrash reads the stored text, posts it to CrashReportURL and deletes it. Saving, reading
 * and deleting all use the same group and identifier, so they address one shared stored entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Dalteren.Common
{
    public class CrashReportService : IBaseService
    {
        public static string CrashReportURL = "http://crashreports.example/api/services/app/Home/CrashReport";

        private SystemLogger logger;

        /// <summary>
        /// Used with IDENTIFIER by the save, read and delete calls, so changing either makes them
        /// address a different stored entry.
        /// </summary>
        private static string FILE_GROUP = "CrashReport";

        private static string IDENTIFIER = "Dump";
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Shutdown() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            SaveException(e.ExceptionObject as Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Task_UnhandledException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            SaveException(e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            SaveException(e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            SaveException(e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            AsyncManager.RunTaskBackground(10000, ReportCrash);            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveException(Exception exception)
        {
            // The text is stored before logging, so a logger failure cannot lose the report.
            ServiceFactory.FilePersistenceService.AddBinaryFile(FILE_GROUP, IDENTIFIER, exception.ToString());
            // Errors thrown by the logger are swallowed, so they do not raise a further exception
            // from inside an exception handler.
            try
            {
                logger.Error(exception);
            }
            catch (Exception){}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReportCrash()
        {
            Object exception = GetSavedException();
            Dictionary<string, string> postData = new Dictionary<String, String>();
            // When nothing is stored, nothing is posted or deleted.
            if (exception != null)
            {
                postData.Add("exception", exception.ToString()); 
                ServiceFactory.HttpService.Post<string>(CrashReportURL, postData, null, 1);
                // Removing the stored text after posting keeps a later run from sending the same
                // report again.
                DeleteSavedException();
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Object GetSavedException()
        {
            return ServiceFactory.FilePersistenceService.GetBinaryFile(FILE_GROUP, IDENTIFIER);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteSavedException()
        {
            ServiceFactory.FilePersistenceService.DeleteBinaryFile(FILE_GROUP, IDENTIFIER);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CrashReportService()
        {
            // SaveException needs this logger, so it is set when the service is constructed.
            logger = SystemLogger.getLogger(typeof(CrashReportService));
        }
    }
}
