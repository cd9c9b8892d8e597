/*
 * Carries one poll result to subscribers: the fetched job, which may be null, its job type, and a
 * status text that PollingService sets to Completed or Processing.
 */
using System;

namespace Dalteren.Platform
{
    public class JobEventArgs : EventArgs
    {
        private global::PRIVERIO.Job.Job mJob;
        public global::PRIVERIO.Job.Job Job
        {
            get { return mJob; }
            set { mJob = value; }
        }

        private string mStatus;
        public string Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        private Dalteren.PRIVERIO.JobType mType;
        public Dalteren.PRIVERIO.JobType Type
        {
            get { return mType; }
            set { mType = value; }
        }
    }
}
