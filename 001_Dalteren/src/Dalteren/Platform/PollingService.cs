/*
 * Polls the progress of import, delete and export jobs on one timer per job id and reports each
 * poll to event subscribers. Poll registers the timer in timerList. Each tick pauses its timer,
 * fetches the job for its type, decides whether it has finished, and raises Subscribers with a
 * Completed or Processing status. It then restarts the timer or disposes it. Poll, StopPoll,
 * StopAllJobs and the tick handler touch timerList under a lock on the dictionary, because callers
 * and timer threads share it.
 */
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Dalteren.Platform
{
    public class PollingService : IBaseService
    {
        #region private properties

        private static readonly SystemLogger LOG = SystemLogger.getLogger(typeof(PollingService));
        /// <summary>
        /// volatile so that the double-checked read in Instance never sees a partly constructed
        /// object.
        /// </summary>
        private static volatile PollingService instance;
        private static object syncRoot = new Object();

        private static string COMPLETED = "Completed";
        private static string INPROGRESS = "Processing";

        /// <summary>
        /// Holds one timer per job id; OnTimedEvent disposes a finished job's timer, but the entry
        /// stays until StopPoll or StopAllJobs removes it.
        /// </summary>
        private Dictionary<string, Timer> timerList = new Dictionary<string, Timer>();
        private EventHandler<JobEventArgs> _Subscribers;

        #endregion

        #region Singleton

        private PollingService() { }

        public static PollingService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new PollingService();
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Public methods

        public event EventHandler<JobEventArgs> Subscribers
        {
            // Lock-free add: it combines the handler into the current delegate and publishes it
            // with CompareExchange only if _Subscribers is unchanged, otherwise it retries with
            // the newer value; remove works the same way.
            add
            {
                EventHandler<JobEventArgs> seen = _Subscribers;
                EventHandler<JobEventArgs> expected;
                do
                {
                    expected = seen;
                    EventHandler<JobEventArgs> updated = (EventHandler<JobEventArgs>)Delegate.Combine(expected, value);
                    seen = System.Threading.Interlocked.CompareExchange(ref _Subscribers, updated, expected);
                } while (seen != expected);
            }
            remove
            {
                EventHandler<JobEventArgs> seen = _Subscribers;
                EventHandler<JobEventArgs> expected;
                do
                {
                    expected = seen;
                    EventHandler<JobEventArgs> updated = (EventHandler<JobEventArgs>)Delegate.Remove(expected, value);
                    seen = System.Threading.Interlocked.CompareExchange(ref _Subscribers, updated, expected);
                } while (seen != expected);
            }
        }

        public bool HasRunningJobs
        {
            get
            {
                // Counts every registered entry, including finished jobs that were never stopped,
                // and reads the count without taking the lock.
                return timerList.Count > 0;
            }
        }

        protected virtual void NotifySubscriber(JobEventArgs e)
        {
            // Safely raise the event for all subscribers
            EventHandler<JobEventArgs> handler = _Subscribers;
            // The local copy means a handler removed on another thread between the check and the
            // call cannot cause a null call; a handler that throws lands in OnTimedEvent's catch.
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public void Poll(string jobId, Dalteren.PRIVERIO.JobType type)
        {
            // Polls every 2000 ms by default.
            Poll(jobId, type, 2000);
        }
        public void Poll(string jobId, Dalteren.PRIVERIO.JobType type, int milliSeconds)
        {
            lock (timerList)
            {
                // A second Poll for an id that is already present is ignored and keeps the first
                // interval and job type.
                if (!timerList.ContainsKey(jobId))
                {
                    Timer timer = new Timer(milliSeconds);
                    timer.Enabled = true;
                    // The lambda captures jobId and type so the shared handler knows which job
                    // this timer serves; Elapsed runs on a thread-pool thread.
                    timer.Elapsed += (sender, e) => OnTimedEvent(sender, e, jobId, type);
                    timer.Start();
                    timerList.Add(jobId, timer);
                }
            }
        }


        public void StopPoll(string jobId)
        {
            lock (timerList)
            {
                if (timerList.ContainsKey(jobId))
                {
                    Timer mTimer = null;
                    timerList.TryGetValue(jobId, out mTimer);
                    if (mTimer != null)
                    {
                        mTimer.Stop();
                        mTimer.Dispose();
                        timerList.Remove(jobId);
                    }
                }
            }

        }

        public void StopAllJobs()
        {
            lock (timerList)
            {
                // The keys are copied with ToList because StopPoll removes entries during the
                // loop; StopPoll takes the same lock again, which Monitor allows.
                foreach (string j in timerList.Keys.ToList())
                {
                    StopPoll(j);
                }
            }
        }

        private void OnTimedEvent(object source, ElapsedEventArgs e, string jobId, Dalteren.PRIVERIO.JobType type)
        {

            Timer mTimer = null;
            bool completed = false;
            try
            {
                lock (timerList)
                {
                    if (timerList.ContainsKey(jobId))
                    {
                        timerList.TryGetValue(jobId, out mTimer);
                        if (mTimer != null)
                        {
                            // Pausing before the fetch keeps a slow fetch from overlapping the
                            // next tick for the same job.
                            mTimer.Stop();
                        }
                    }
                }

                global::PRIVERIO.Job.Job job = null;

                // Any other job type leaves job null, which is reported as Processing on every
                // tick.
                if (type == Dalteren.PRIVERIO.JobType.IMPORT)
                {
                    job = DalteRen.ImportService.Importer.FetchJob(jobId);
                }
                else if (type == Dalteren.PRIVERIO.JobType.DELETE)
                {
                    job = DeleteService.PRIVERIO.DeleteJob.FetchJob(jobId);
                }
                else if (type == Dalteren.PRIVERIO.JobType.EXPORT)
                {
                    job = DeleteService.PRIVERIO.ExportJob.FetchJob(jobId);
                }


                if (job != null)
                {
                    // Exports finish on SUCCESS status; imports and deletes finish once
                    // ProcessedCount reaches TotalCount, for example 50 of 50, and a job at 0 of 0
                    // counts as finished on its first poll.
                    if (type == Dalteren.PRIVERIO.JobType.EXPORT && job.Status == Dalteren.PRIVERIO.JobStatus.SUCCESS)
                    {
                        completed = true;
                    }
                    else if (type != Dalteren.PRIVERIO.JobType.EXPORT && job.ProcessedCount >= job.TotalCount)
                    {
                        completed = true;
                        // Finished import and delete jobs are removed from their services here;
                        // exports are not removed.
                        if (type == Dalteren.PRIVERIO.JobType.IMPORT)
                        {
                            DalteRen.ImportService.Importer.RemoveJob(job.JobId);
                        }
                        else if (type == Dalteren.PRIVERIO.JobType.DELETE)
                        {
                            DalteRen.DeleteService.Deleter.RemoveJob(job.JobId);
                        }
                    }

                }

                JobEventArgs args = new JobEventArgs();
                args.Job = job;
                args.Type = type;
                if (completed)
                {
                    args.Status = COMPLETED;
                }
                else
                {
                    args.Status = INPROGRESS;
                }
                NotifySubscriber(args);

                // mTimer is null when StopPoll removed the entry before this tick, so nothing
                // restarts; a finished job's timer is disposed rather than restarted.
                if (mTimer != null)
                {
                    if (completed)
                    {
                        mTimer.Dispose();
                    }
                    else
                    {
                        mTimer.Start();
                    }
                }



            }
            catch (Exception ex)
            {
            	// Any failure is logged and swallowed, and the paused timer of an unfinished job
            	// starts again.
            	LOG.Error(ex);
            	if (mTimer != null && !completed)
            	{
            		mTimer.Start();
            	}
            }
        }
        #endregion

        #region IBaseService

        public void Close()
        {
            // Do nothing
        }

        /// <summary>
        /// Lifecycle calls leave running timers alone; only StopPoll and StopAllJobs stop them.
        /// </summary>
        public void Shutdown()
        {
            // Do nothing
        }

        public void Start()
        {
            // Do nothing
        }
        #endregion
    }
}
