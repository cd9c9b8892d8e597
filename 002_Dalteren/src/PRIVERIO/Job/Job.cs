/*
 * Holds the identity and counters of one job: entity type, company, job id, item counts and row
 * counts. Status is derived on every read from SuccessCount, ErrorCount and ProcessedCount and
 * written back into its field, so a value assigned through the setter lasts only until the next
 * read. The row counters take no part in that derivation.
 */
using System;
using System.Runtime.CompilerServices;

namespace PRIVERIO.Job
{
    # region Job

    /// <summary>
    /// Serializers that walk fields copy every private field here, including status, which holds
    /// whichever value was last set or computed.
    /// </summary>
    [Serializable]
    public class Job
    {
        private Dalteren.PRIVERIO.EntityType entity;

        private string company;

        private string jobId;

        private int successCount;

        private int errorCount;

        private int totalCount;

        private int processedCount;

        /// <summary>
        /// These four row counters are stored and returned exactly as set; nothing in this class
        /// keeps them consistent with each other or with the item counters.
        /// </summary>
        private int totalRowsCount;

        private int processedRowsCount;

        private int successRowsCount;

        private int errorRowsCount;

        private Dalteren.PRIVERIO.JobStatus status;

        public Dalteren.PRIVERIO.EntityType EntityType
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( entity ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { entity = value; }
        }

        public string Company
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( company ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { company = value; }
        }

        public string JobId
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( jobId ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { jobId = value; }
        }

        public int SuccessCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( successCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { successCount = value; }
        }

        public int ErrorCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( errorCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { errorCount = value; }
        }

        public int TotalCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( totalCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { totalCount = value; }
        }

        public int ProcessedCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( processedCount); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { processedCount = value; }
        }

        public int TotalRowsCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( totalRowsCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { totalRowsCount = value; }
        }

        public int ProcessedRowsCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( processedRowsCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { processedRowsCount = value; }
        }

        public int SuccessRowsCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( successRowsCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { successRowsCount = value; }
        }

        public int ErrorRowsCount
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return ( errorRowsCount ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { errorRowsCount = value; }
        }

        public Dalteren.PRIVERIO.JobStatus Status
        {
            // Success is tested first: with ProcessedCount 10, SuccessCount 10 gives SUCCESS,
            // ErrorCount 10 gives ERROR, and 6 successes with 4 errors gives PARTIAL_SUCCESS. When
            // every counter is still 0 the first test already matches, so the result is SUCCESS.
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { status = SuccessCount == ProcessedCount ? Dalteren.PRIVERIO.JobStatus.SUCCESS : ErrorCount == ProcessedCount ? Dalteren.PRIVERIO.JobStatus.ERROR : Dalteren.PRIVERIO.JobStatus.PARTIAL_SUCCESS; return ( status ); }
            [MethodImpl( MethodImplOptions.NoInlining )]
            set { status = value; }
        }

        /// <summary>
        /// Leaves all counters at 0 and the strings null, so Status reads SUCCESS until the
        /// counters change.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public Job()
        {
        }
    }

    # endregion
}
