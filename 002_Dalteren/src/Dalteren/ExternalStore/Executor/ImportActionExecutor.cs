/*
 * Runs import schedules one at a time on a loop thread, fed by two locked queues that other
 * threads fill and signal through m_autoEventForLoop. ExecuteImportScheduleQueue takes run-now
 * schedules before timed ones, hands each to an ImportScheduleExecutor and waits on m_autoEvent
 * before taking the next. Setting RunSchedule to false empties both queues and ends the loop.
 */
using ImportService.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dalteren.ExternalStore.Executor
{
  public class ImportActionExecutor
  {
    #region variables

    private static SystemLogger LOG = SystemLogger.getLogger(typeof(ImportActionExecutor));
    public event Action<KeyValuePair<string, bool>> ScheduleAlerted;
    private AutoResetEvent m_autoEvent;
    private AutoResetEvent m_autoEventForLoop;
    private Queue<ImportSchedule> m_importScheduleQueue;
    private Queue<ImportSchedule> m_importRunNowScheduleQueue;
    public bool RunSchedule
    {
      get
      {
        return m_runSchedule;
      }
      set
      {
        m_runSchedule = value;
        // Clearing the queues and signalling both events wakes a loop blocked in either WaitOne,
        // so it sees the false flag and returns instead of waiting for more work.
        if (!m_runSchedule)
        {
          lock (m_importRunNowScheduleQueue)
            m_importRunNowScheduleQueue.Clear();
          lock (m_importScheduleQueue)
            m_importScheduleQueue.Clear();
          m_autoEvent.Set();
          m_autoEventForLoop.Set();
          m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);
        }
      }
    }
    private bool m_runSchedule;

    private static ImportActionExecutor s_importActionExecutor;
    #endregion variables

    #region properties

    /// <summary>
    /// Created on first access; the Quartz jobs enqueue through this one shared instance.
    /// </summary>
    public static ImportActionExecutor Instance
    {
      get
      {
        if (s_importActionExecutor == null)
          s_importActionExecutor = new ImportActionExecutor();

        return s_importActionExecutor;
      }
    }

    private KeyValuePair<string, bool> m_scheduleAtExecution;

    public bool DebugEnabled { get => m_debugEnabled; set => m_debugEnabled = value; }
    private bool m_debugEnabled;

    #endregion properties

    #region import_schedule

    public void ExecuteImportScheduleQueue()
    {
      while (m_runSchedule)
      {
        try
        {
          ImportSchedule importSchedule;
          // The run-now queue is checked first, so a manual run goes ahead of timed schedules
          // already waiting.
          if (TryDequeueLocked(m_importRunNowScheduleQueue, out importSchedule))
          {
            ImportScheduleExecutor importScheduleExecutor = new ImportScheduleExecutor(importSchedule, DebugEnabled, m_autoEvent);
            // The += copies the handlers subscribed at this moment into the new executor.
            importScheduleExecutor.ScheduleAlerted += ScheduleAlerted;
            importScheduleExecutor.ExecuteImportSchedule();
            // The executor receives m_autoEvent, and the loop blocks here until it is signalled,
            // so only one import runs at a time.
            m_autoEvent.WaitOne();
          }
          else if (TryDequeueLocked(m_importScheduleQueue, out importSchedule))
          {
            ImportScheduleExecutor importScheduleExecutor = new ImportScheduleExecutor(importSchedule, DebugEnabled, m_autoEvent);
            importScheduleExecutor.ScheduleAlerted += ScheduleAlerted;
            importScheduleExecutor.ExecuteImportSchedule();
            m_autoEvent.WaitOne();
          }
          else
            m_autoEventForLoop.WaitOne();

        }
        catch (Exception ex)
        {
          // Both events stay signalled after this, so the next WaitOne on either returns at once
          // and the loop rechecks the flag and the queues.
          m_autoEvent.Set();
          m_autoEventForLoop.Set();
          LOG.Error(ex);
        }
      }
    }

    public void AddImportScheduleQueue(ImportSchedule importSchedule)
    {
      // Queue<T> is not thread-safe and Quartz threads enqueue here while the loop thread
      // dequeues, so access is locked.
      lock (m_importScheduleQueue)
        m_importScheduleQueue.Enqueue(importSchedule);
      // The loop waits on this event only when both queues are empty, so several enqueues that
      // collapse into one signal still lose no schedule.
      m_autoEventForLoop.Set();
    }

    public void AddImportRunNowScheduleQueue(ImportSchedule importSchedule)
    {
      lock (m_importRunNowScheduleQueue)
        m_importRunNowScheduleQueue.Enqueue(importSchedule);
      m_autoEventForLoop.Set();
    }

    private static bool TryDequeueLocked(Queue<ImportSchedule> queue, out ImportSchedule importSchedule)
    {
      lock (queue)
      {
        // Count and Dequeue run under one lock, so no other thread can empty the queue in between;
        // an empty queue yields default and false.
        if (queue.Count > 0)
        {
          importSchedule = queue.Dequeue();
          return true;
        }
        importSchedule = default(ImportSchedule);
        return false;
      }
    }

    public void Stop()
    {

    }

    #endregion import_schedule

    public void Store()
    {
      
    }

    public ImportActionExecutor()
    {
      m_autoEvent = new AutoResetEvent(false);
      m_autoEventForLoop = new AutoResetEvent(false);
      m_importScheduleQueue = new Queue<ImportSchedule>();
      m_importRunNowScheduleQueue = new Queue<ImportSchedule>();
      m_runSchedule = true;
      m_scheduleAtExecution = new KeyValuePair<string, bool>(string.Empty, false);
    }
  }
}
