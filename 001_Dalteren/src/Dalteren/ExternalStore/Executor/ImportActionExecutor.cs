/*
 * Runs import schedules one at a time on a single worker loop that drains two queues, always
 * taking the run-now queue before the regular one. ExecuteImportScheduleQueue is meant to run on
 * its own thread, while AddImportScheduleQueue and AddImportRunNowScheduleQueue enqueue work and
 * signal the loop. Each dequeued schedule gets a new ImportScheduleExecutor that is handed
 * m_autoEvent. The loop then blocks on that event before taking the next item. Setting RunSchedule
 * to false empties both queues and wakes every wait so the loop can exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

using Dalteren.Common;

using ImportService.PRIVERIO;

namespace Dalteren.ExternalStore.Executor
{
    public class ImportActionExecutor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportActionExecutor));

        /// <summary>
        /// Handed to every ImportScheduleExecutor. The loop blocks on it after starting a schedule,
        /// so the next schedule does not start until this event is set.
        /// </summary>
        private AutoResetEvent m_autoEvent;
        /// <summary>
        /// Wakes the idle loop. Being auto-reset, each Set releases a single wait, and a Set with
        /// no waiter stays signalled until the next wait consumes it.
        /// </summary>
        private AutoResetEvent m_autoEventForLoop;


        private Queue<ImportSchedule> m_importScheduleQueue;
        /// <summary>
        /// Drained first. For example, with one run-now item and two regular items queued, the
        /// run-now item runs first, then the two regular items in FIFO order.
        /// </summary>
        private Queue<ImportSchedule> m_importRunNowScheduleQueue;
        private bool m_runSchedule = true;
        private static ImportActionExecutor s_importActionExecutor;
        /// <summary>
        /// Holds an empty name and false again whenever running is stopped.
        /// </summary>
        private KeyValuePair<string, bool> m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);

        /// <summary>
        /// Passed on to each ImportScheduleExecutor created by the loop.
        /// </summary>
        public event Action<KeyValuePair<string, bool>> ScheduleAlerted;

        public bool RunSchedule
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_runSchedule;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_runSchedule = value;
                // Setting both events releases a loop blocked on either wait. The loop then
                // rechecks m_runSchedule, finds it false and leaves.
                if (!m_runSchedule)
                {
                    m_importRunNowScheduleQueue.Clear();
                    m_importScheduleQueue.Clear();

                    m_autoEvent.Set();
                    m_autoEventForLoop.Set();

                    m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);
                }
            }
        }

        public static ImportActionExecutor Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (s_importActionExecutor == null)
                {
                    s_importActionExecutor = new ImportActionExecutor();
                }
                return s_importActionExecutor;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportActionExecutor()
        {
            m_autoEvent = new System.Threading.AutoResetEvent(false);
            m_autoEventForLoop = new System.Threading.AutoResetEvent(false);
            m_importScheduleQueue = new Queue<ImportSchedule>();
            m_importRunNowScheduleQueue = new Queue<ImportSchedule>();
        }

        private bool debugEnabled;

        public bool DebugEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return debugEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                debugEnabled = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteImportScheduleQueue()
        {
            // The flag is only checked between items, so a running schedule is not interrupted by
            // stopping.
            while (m_runSchedule)
            {
                try
                {
                    if (m_importRunNowScheduleQueue.Count > 0)
                    {
                        ImportSchedule nextSchedule;
                        lock (m_importRunNowScheduleQueue)
                        {
                            nextSchedule = m_importRunNowScheduleQueue.Dequeue();
                        }
                        ImportScheduleExecutor importScheduleExecutor = new ImportScheduleExecutor(nextSchedule, DebugEnabled, m_autoEvent);
                        // Subscribing copies the handlers attached at this moment. Handlers added
                        // to this class afterwards do not reach an executor already created.
                        importScheduleExecutor.ScheduleAlerted += this.ScheduleAlerted;
                        importScheduleExecutor.ExecuteImportSchedule();
                        // Waits until m_autoEvent is set before looping to the next item.
                        m_autoEvent.WaitOne();
                    }
                    else if (m_importScheduleQueue.Count > 0)
                    {
                        ImportSchedule nextSchedule;
                        lock (m_importScheduleQueue)
                        {
                            nextSchedule = m_importScheduleQueue.Dequeue();
                        }
                        ImportScheduleExecutor importScheduleExecutor = new ImportScheduleExecutor(nextSchedule, DebugEnabled, m_autoEvent);
                        importScheduleExecutor.ScheduleAlerted += this.ScheduleAlerted;
                        importScheduleExecutor.ExecuteImportSchedule();
                        m_autoEvent.WaitOne();
                    }
                    else
                    {
                        // Nothing is queued, so the loop sleeps until an Add method or the
                        // RunSchedule setter signals.
                        m_autoEventForLoop.WaitOne();
                    }
                }
                catch (Exception ex)
                {
                    // Leaves both events signalled, so the next wait on either returns at once.
                    // The loop keeps going unless RunSchedule was set false.
                    m_autoEvent.Set();
                    m_autoEventForLoop.Set();

                    LOG.Error(ex);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddImportScheduleQueue(ImportSchedule importSchedule)
        {
            lock (m_importScheduleQueue)
            {
                m_importScheduleQueue.Enqueue(importSchedule);
            }
            // If the loop is busy, this signal stays pending. A later idle wait then passes
            // through once and rechecks the queues.
            m_autoEventForLoop.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddImportRunNowScheduleQueue(ImportSchedule importSchedule)
        {
            lock (m_importRunNowScheduleQueue)
            {
                m_importRunNowScheduleQueue.Enqueue(importSchedule);
            }
            m_autoEventForLoop.Set();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Store()
        {
        }
    }
}
