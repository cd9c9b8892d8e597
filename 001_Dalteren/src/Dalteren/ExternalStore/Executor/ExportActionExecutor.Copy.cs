/*
 * Runs export schedules one at a time on a single consumer loop, taking them from two queues. On
 * every pass the run-now queue is checked before the regular one. Producers on any thread call
 * AddExportScheduleQueue or AddExportRunNowScheduleQueue; each enqueues under that queue's lock
 * and sets m_autoEventForLoop to wake an idle loop. ExecuteExportScheduleQueue hands each schedule
 * to a ScheduleExecutor together with m_autoEvent, forwards the ScheduleAlerted subscribers, and
 * blocks until m_autoEvent is set. Setting RunSchedule to false empties both queues and sets both
 * events, so a blocked loop wakes and exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ExportService.PRIVERIO;
using Dalteren.ExternalStore.Executor;

namespace DalteRen.ExternalStore.Executor
{
    public class ExportActionExecutor
    {

        #region Field
        /// <summary>
        /// Passed to every ScheduleExecutor; the loop waits on it after starting each schedule, and
        /// the stop path and the catch block also set it.
        /// </summary>
        private AutoResetEvent m_autoEvent;

        /// <summary>
        /// Auto-reset, so a Set made while the loop is busy stays signalled and the next idle wait
        /// returns at once instead of missing the new schedule.
        /// </summary>
        private AutoResetEvent m_autoEventForLoop;
        
        /// <summary>
        /// Each queue doubles as its own lock object, so every read or write of it must happen
        /// inside lock on that same queue.
        /// </summary>
        private Queue<ExportSchedule> m_exportScheduleQueue;
        private Queue<ExportSchedule> m_exportRunNowScheduleQueue;

        private bool m_runSchedule;

        private static ExportActionExecutor s_exportActionExecutor;

        private static Dalteren.Common.SystemLogger LOG = Dalteren.Common.SystemLogger.getLogger(typeof(ExportActionExecutor));
	  private KeyValuePair<string, bool> m_scheduleAtExecution;
                        //Relevent event for schedules
        public event Action<KeyValuePair<string, bool>> ScheduleAlerted;

        #endregion

        #region Property

        /// <summary>
        /// Setting true only changes the flag and does not restart a loop that has already
        /// returned; ExecuteExportScheduleQueue must be called again.
        /// </summary>
        public bool RunSchedule
        {
            get { return m_runSchedule; }
            set 
            { 
                m_runSchedule = value;
                if (!m_runSchedule)
                {
                    lock (m_exportRunNowScheduleQueue)
                    {
                        m_exportRunNowScheduleQueue.Clear();
                    }
                    lock (m_exportScheduleQueue)
                    {
                        m_exportScheduleQueue.Clear();
                    }

                    // The flag is written before the events are set, so a woken loop rechecks the
                    // while condition, reads false and leaves.
                    m_autoEvent.Set();
                    m_autoEventForLoop.Set();


                    m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);
                }

            }
        }

        /// <summary>
        /// Creates the shared instance on first read and returns that one afterwards; the public
        /// constructor still allows separate instances.
        /// </summary>
        public static ExportActionExecutor Instance
        {
            get 
            {
                if (s_exportActionExecutor == null)
                {
                    s_exportActionExecutor = new ExportActionExecutor();
                }

                return s_exportActionExecutor;
            }
        }
        #endregion

        /// <summary>
        /// Both events start unsignalled and the flag starts true, so a loop started now keeps
        /// running until RunSchedule is set false.
        /// </summary>
        public ExportActionExecutor()
        {
            
            m_autoEvent = new AutoResetEvent(false);
            m_autoEventForLoop = new AutoResetEvent(false);
            m_exportScheduleQueue = new Queue<ExportSchedule>();
            m_exportRunNowScheduleQueue = new Queue<ExportSchedule>();
            m_runSchedule = true;

            m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);
        }

        /// <summary>
        /// Blocks the calling thread until RunSchedule becomes false, running at most one schedule
        /// per pass. Example: with regular A and B queued and run-now R added while A runs, the
        /// order is A, R, B.
        /// </summary>
        public void ExecuteExportScheduleQueue()
        {
            while (m_runSchedule)
            {
                try
                {
                    ExportSchedule nextSchedule;
                    if ((nextSchedule = TryDequeue(m_exportRunNowScheduleQueue)) != null)
                    {
                        ScheduleExecutor exportExecutor = new ScheduleExecutor(nextSchedule, m_autoEvent);
                        // Combines the subscribers present now; handlers added to this instance
                        // later are not seen by this executor.
                        exportExecutor.ScheduleAlerted += this.ScheduleAlerted;
                        exportExecutor.ExecuteExportSchedule();
                        // The next schedule cannot start until m_autoEvent is set, so schedules
                        // never overlap.
                        m_autoEvent.WaitOne();
                    }
                    else if((nextSchedule = TryDequeue(m_exportScheduleQueue)) != null)
                    {
                        
                        ScheduleExecutor exportExecutor = new ScheduleExecutor(nextSchedule, m_autoEvent);
                        exportExecutor.ScheduleAlerted += this.ScheduleAlerted;
                        exportExecutor.ExecuteExportSchedule();
                        m_autoEvent.WaitOne();

                    }
                    else
                    {
                        // Both queues were empty; sleeps until an Add call or the stop path sets
                        // the event.
                        m_autoEventForLoop.WaitOne();
                    }


                }

                catch (Exception ex)
                {
                    // Setting both events keeps the next pass from blocking after the failure; the
                    // loop then continues while m_runSchedule is true.
                    m_autoEvent.Set();
                    m_autoEventForLoop.Set();
                    LOG.Error(ex);
                }

               
            }


        }

        /// <summary>
        /// Returns null for an empty queue where Queue.Dequeue would throw; the count check and
        /// dequeue share one lock, so no other thread can empty the queue between them.
        /// </summary>
        private static ExportSchedule TryDequeue(Queue<ExportSchedule> queue)
        {
            lock (queue)
            {
                return queue.Count > 0 ? queue.Dequeue() : null;
            }
        }

        public void AddExportScheduleQueue(ExportSchedule exportSchedule)
        {
            lock (m_exportScheduleQueue)
            {
                m_exportScheduleQueue.Enqueue(exportSchedule);
            }

            m_autoEventForLoop.Set();
        }

        /// <summary>
        /// Jumps ahead of any queued regular schedules but does not interrupt the one already
        /// running.
        /// </summary>
        public void AddExportRunNowScheduleQueue(ExportSchedule exportSchedule)
        {
            lock (m_exportRunNowScheduleQueue)
            {
                m_exportRunNowScheduleQueue.Enqueue(exportSchedule);
            }
            m_autoEventForLoop.Set();
        }
        
        public void Stop()
        {
            
        }

        public void Store()
        {
           
        }


    }

}
