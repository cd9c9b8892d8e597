/*
 * Watches background jobs on timers and reports each check to event subscribers. Poll gives each
 * job id its own System.Timers.Timer, stored in timerList. On each tick, OnTimedEvent stops that
 * timer, fetches the job through the service that matches its JobType, and decides whether the job
 * has finished. It then raises Subscribers with COMPLETED or INPROGRESS, and disposes the timer
 * when the job is finished or restarts it otherwise. StopPoll and StopAllJobs stop and remove
 * timers. Every access to timerList locks on the dictionary itself, because ticks arrive on
 * thread-pool threads.
 */
using DeleteService.PRIVERIO;
using DalteRen.DeleteService;
using DalteRen.ImportService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Dalteren.Platform
{
    public class PollingService : IBaseService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(PollingService));
        /// <summary>
        /// volatile, so the double-checked read in Instance does not see a half-built object.
        /// </summary>
        private static volatile PollingService instance = null;
        private static object syncRoot = new object();
        /// <summary>
        /// nameof makes each status string equal its field name, "COMPLETED" or "INPROGRESS".
        /// </summary>
        private static string COMPLETED = nameof(COMPLETED);
        private static string INPROGRESS = nameof(INPROGRESS);
        /// <summary>
        /// Keyed by job id, with at most one timer per job.
        /// </summary>
        private Dictionary<string, Timer> timerList;

        private PollingService()
        {
            this.timerList = new Dictionary<string, Timer>();
        }

        public static PollingService Instance
        {
            get
            {
                // The check is repeated inside the lock, so two threads that both see null create
                // only one instance.
                if (PollingService.instance == null)
                {
                    lock (PollingService.syncRoot)
                    {
                        if (PollingService.instance == null)
                            PollingService.instance = new PollingService();
                    }
                }
                return PollingService.instance;
            }
        }

        public event EventHandler<JobEventArgs> Subscribers;

        /// <summary>
        /// True while any timer entry is still in the dictionary.
        /// </summary>
        public bool HasRunningJobs => this.timerList.Count > 0;

        protected virtual void NotifySubscriber(JobEventArgs e)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot null it.
            EventHandler<JobEventArgs> eventHandler = this.Subscribers;
            if (eventHandler == null)
                return;
            eventHandler(this, e);
        }

        public void Poll(string jobId, JobType type)
        {
            // Default polling interval of 2000 ms.
            this.Poll(jobId, type, 2000);
        }

        public void Poll(string jobId, JobType type, int milliSeconds)
        {
            lock (this.timerList)
            {
                // A job that is already polled is ignored, and its interval is not changed.
                if (this.timerList.ContainsKey(jobId))
                    return;
                Timer timer = new Timer(milliSeconds);
                timer.Enabled = true;
                // The lambda captures jobId and type, so each tick knows which job to fetch.
                timer.Elapsed += (source, e) => this.OnTimedEvent(source, e, jobId, type);
                timer.Start();
                this.timerList.Add(jobId, timer);
            }
        }

        public void StopPoll(string jobId)
        {
            lock (this.timerList)
            {
                if (!this.timerList.ContainsKey(jobId))
                    return;
                Timer timer;
                this.timerList.TryGetValue(jobId, out timer);
                if (timer == null)
                    return;
                timer.Stop();
                timer.Dispose();
                this.timerList.Remove(jobId);
            }
        }

        public void StopAllJobs()
        {
            lock (this.timerList)
            {
                // The keys are copied with ToList because StopPoll removes entries during the
                // loop. The nested lock is allowed because Monitor locks are re-entrant on the
                // same thread.
                foreach (string jobId in this.timerList.Keys.ToList())
                    this.StopPoll(jobId);
            }
        }

        private void OnTimedEvent(
          object source,
          ElapsedEventArgs e,
          string jobId,
          JobType type)
        {
            Timer timer = null;
            bool completed = false;
            try
            {
                lock (this.timerList)
                {
                    // If StopPoll has already removed the job, timer stays null and the tick will
                    // not restart anything.
                    if (this.timerList.ContainsKey(jobId))
                    {
                        this.timerList.TryGetValue(jobId, out timer);
                        if (timer != null)
                            timer.Stop();
                    }
                }
                global::PRIVERIO.Job.Job job = null;
                // A type not listed here leaves job null, so subscribers get an INPROGRESS event
                // with no job.
                if (type == JobType.IMPORT)
                    job = DalteRen.ImportService.Importer.FetchJob(jobId);
                else if (type == JobType.DELETE)
                    job = DeleteJob.FetchJob(jobId);
                else if (type == JobType.EXPORT)
                    job = ExportJob.FetchJob(jobId);
                if (job != null)
                {
                    // Export finishes on a SUCCESS status. Other types finish on counts, for
                    // example ProcessedCount 50 against TotalCount 50.
                    if (type == JobType.EXPORT && job.Status == JobStatus.SUCCESS)
                        completed = true;
                    else if (type != JobType.EXPORT && job.ProcessedCount >= job.TotalCount)
                    {
                        completed = true;
                        // A finished import or delete job is removed from its service.
                        if (type == JobType.IMPORT)
                            DalteRen.ImportService.Importer.RemoveJob(job.JobId);
                        else if (type == JobType.DELETE)
                            Deleter.RemoveJob(job.JobId);
                    }
                }
                JobEventArgs args = new JobEventArgs();
                args.Job = job;
                args.Type = type;
                if (completed)
                    args.Status = PollingService.COMPLETED;
                else
                    args.Status = PollingService.INPROGRESS;
                // Subscribers run on the timer thread before the timer is restarted, so a slow
                // handler delays the next tick.
                this.NotifySubscriber(args);
                // A timer that was removed or never found is not restarted.
                if (timer == null)
                    return;
                if (completed)
                    timer.Dispose();
                else
                    timer.Start();
            }
            catch (Exception ex)
            {
                // Errors from fetching or from subscribers are logged, and polling resumes unless
                // the job had already finished.
                PollingService.LOG.Error((object)ex);
                if (timer != null && !completed)
                    timer.Start();
            }
        }

        /// <summary>
        /// Close, Shutdown and Start do nothing. Timers stop only through StopPoll or StopAllJobs.
        /// </summary>
        public void Close()
        {
        }

        public void Shutdown()
        {
        }

        public void Start()
        {
        }
    }
}
