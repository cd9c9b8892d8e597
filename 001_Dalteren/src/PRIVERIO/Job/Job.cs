/*
 * Holds the identity and progress counters of one processing job: the entity type, company and job
 * id, plus item-level and row-level success, error, total and processed counts. Each property
 * except Status reads and writes its own backing field. Status is worked out again on every read
 * from SuccessCount, ErrorCount and ProcessedCount. The Serializable attribute lets the fields be
 * written out and restored by the runtime's serializers.
 */
using System;
using Dalteren.PRIVERIO;

namespace PRIVERIO.Job
{
    [Serializable]
    public class Job
    {
        private EntityType _entityType;
        private string _company;
        private string _jobId;
        private int _successCount;
        private int _errorCount;
        private int _totalCount;
        private int _processedCount;
        /// <summary>
        /// These row-level counters are separate from the item-level counters above, and Status
        /// reads none of them.
        /// </summary>
        private int _totalRowsCount;
        private int _processedRowsCount;
        private int _successRowsCount;
        private int _errorRowsCount;
        /// <summary>
        /// Backing field for Status, written by both the setter and every get.
        /// </summary>
        private JobStatus status;

        public EntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }

        public string JobId
        {
            get { return _jobId; }
            set { _jobId = value; }
        }

        public int SuccessCount
        {
            get { return _successCount; }
            set { _successCount = value; }
        }

        public int ErrorCount
        {
            get { return _errorCount; }
            set { _errorCount = value; }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        public int ProcessedCount
        {
            get { return _processedCount; }
            set { _processedCount = value; }
        }

        public int TotalRowsCount
        {
            get { return _totalRowsCount; }
            set { _totalRowsCount = value; }
        }

        public int ProcessedRowsCount
        {
            get { return _processedRowsCount; }
            set { _processedRowsCount = value; }
        }

        public int SuccessRowsCount
        {
            get { return _successRowsCount; }
            set { _successRowsCount = value; }
        }

        public int ErrorRowsCount
        {
            get { return _errorRowsCount; }
            set { _errorRowsCount = value; }
        }

        public JobStatus Status
        {
            get
            {
                // The tests run in order. With ProcessedCount 0 and no successes or errors, the
                // first test matches, so a job that has not started reads as Complete. With 10
                // processed, 7 succeeded and 3 failed, neither equality holds, so it reads
                // PartiallyComplete.
                if (SuccessCount == ProcessedCount)
                    status = JobStatus.Complete;
                else if (ErrorCount == ProcessedCount)
                    status = JobStatus.Failed;
                else
                    status = JobStatus.PartiallyComplete;
                return status;
            }
            // A value assigned here lasts only until the next get, which recomputes it and
            // overwrites it.
            set { status = value; }
        }
    }
}
