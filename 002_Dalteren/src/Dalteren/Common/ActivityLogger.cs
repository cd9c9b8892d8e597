using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using Dalteren.PRIVERIO;

namespace Dalteren.Common
{
    /// <summary>
    /// The ActivityLogger service which records system activity events in a csv file.
    /// </summary>
    public class ActivityLogger : IBaseService
    {
        private static readonly SystemLogger Log = SystemLogger.getLogger(typeof(ActivityLogger));
        private readonly string FILE_NAME = "Activity.csv";
        /// <summary>
        /// The writer is static, so every instance shares one file handle; starting twice replaces
        /// the handle without closing the first one.
        /// </summary>
        private static StreamWriter writer;
        private static readonly object writeLock = new object();

        /// <summary>
        /// Records system activity events.
        /// 
        /// @param activity      the activity which has ocurred in the system.
        /// </summary>
        public void Write(Activity activity)
        {
            if (Log.IsDebugEnabled) Log.Debug("ENTER-writeActivity");

            // Create string which looks like csv file
            StringBuilder builder = new StringBuilder();
            // Fields are joined as is with no quoting, so a value holding a comma or newline adds
            // columns or rows. For example, an Action of "a,b" yields four columns instead of
            // three.
            builder.Append(activity.Group);
            builder.Append(",");
            builder.Append(activity.Type);
            builder.Append(",");
            builder.Append(activity.Action);

            if (activity.References != null)
            {   
                foreach (string reference in activity.References)
                {
                    builder.Append(",");
                    builder.Append(reference);
                }
            }

            // The line is built on the caller's thread and written on a pool thread, so writes can
            // finish out of order and can throw after Close. Such exceptions stay inside the task
            // and are not reported to the caller.
            Task.Factory.StartNew(() => {
                // Write the string to the file.
                lock (writeLock)
                {
                    writer.WriteLine(builder.ToString());
                    writer.Flush();
                }

                if (Log.IsDebugEnabled) Log.Debug("EXIT-writeActivity");
            });
        }

        /// <summary>
        /// Opens the activity file for appending.
        /// </summary>
        public void Start()
        {
            try
            {
                // Opening in append mode keeps earlier activity. If opening fails, the error is
                // only logged and the writer stays null.
                writer = new StreamWriter(ServiceFactory.AppPath + FILE_NAME, true, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Closes the activity file.
        /// </summary>
        public void Close()
        {
            writer.Close();
        }

        /// <summary>
        /// Closes the activity file when the system is shutdown.
        /// </summary>
        public void Shutdown()
        {
            writer.Close();
        }
    }
}
