/*
 * Appends one comma-separated line per activity to a text file under the application data path.
 * Start opens a shared append-mode writer, and Write uses it from background tasks under a lock so
 * lines do not interleave. Close and Shutdown release the writer, so Start must run before any of
 * the other methods.
 */
using System;
using System.IO;
using System.Text;
using System.Net.NetworkInformation;
using System.Windows;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Dalteren.Common
{
    public class ActivityLogger : IBaseService
    {
        static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ActivityLogger));


        readonly string FILE_NAME = "/activities.txt";

        static StreamWriter writer;

        /// <summary>
        /// Builds "Group,Type,Action" followed by each reference in turn; for example group A, type
        /// B, action C and references x and y give "A,B,C,x,y". The line is written on a task, so
        /// the call returns before the write, and lines from concurrent calls may land in any
        /// order.
        /// </summary>
        public void Write(Dalteren.PRIVERIO.Activity activity)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(SystemLogger.MSG_PROC_START, new object[0]);

            var builder = new StringBuilder();

            builder.Append(activity.Group);
            builder.Append(",");

            builder.Append(activity.Type);
            builder.Append(",");

            builder.Append(activity.Action);

            if (activity.References != null)
            {
                foreach (string item in activity.References)
                {
                    builder.Append(",");
                    builder.Append(item);
                }
            }

            Task.Factory.StartNew(() =>
            {
                lock (writer)
                {
                    writer.WriteLine(builder.ToString());
                    writer.Flush();
                }

                if (Log.IsDebugEnabled)
                    Log.Debug(SystemLogger.MSG_PROC_END, new object[0]);
            });
        }
        
        public void Start()
        {
            try
            {
                // Passing true opens the file in append mode, so entries survive restarts; a
                // failure here is only logged and leaves the writer unset.
                writer = new StreamWriter(ServiceFactory.AppPath + FILE_NAME, true, Encoding.UTF8);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }
        
        public void Close()
        {
            writer.Close();
        }
        
        public void Shutdown()
        {
            writer.Close();
        }
    }
}
