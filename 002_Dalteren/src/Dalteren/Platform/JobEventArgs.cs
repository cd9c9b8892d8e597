/*
 * Carries a fetched job, its job type and a status string to the subscribers of the polling event.
 */
using PRIVERIO.Job;
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Platform
{
    public class JobEventArgs : EventArgs
    {
        public global::PRIVERIO.Job.Job Job { get; set; }

        public string Status { get; set; }

        public JobType Type { get; set; }
    }
}
