/*
 * Runs one bulk export of a single entity type from the QB session and hands the rows to a
 * subclass to adjust and write. Process checks the connection, starts an export job with the
 * subclass filter, subscribes HandleNotification to the shared poller and blocks on the
 * ExportDetails event. HandleNotification fetches the job results, sorts them by Id, passes them
 * through AdjustEntities, stores them for Process to return and writes a CSV through
 * WriteIntoFile. Subclasses set m_entityType in their constructor, since the export and the
 * mapping lookup both read it.
 */
using PRIVERIO.Job;
using ExportService;
using ExportService.Filters;
using ExportService.Manager;
using QBService;
using DalteRen.ExportService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    /// <summary>
    /// Holds the state of one export run: the notification handler writes the job id, entities and
    /// row count, and Process and RowCount read them.
    /// </summary>
    public abstract class MigrationProcessor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationProcessor));

        private int m_rowCount;
        private List<PRIVERIOEntity> m_entities;
        protected EntityType m_entityType;
        private String m_jobId;
        protected ExportDetails m_exportDetails;
        /// <summary>
        /// Passed to every bulk export this class starts; because the field is protected, a
        /// subclass can change it before Process runs.
        /// </summary>
        protected ExportSettings m_exportSettings = new ExportSettings
        {
            DateFormat = Helpers.Constants.DEFAULT_DATE_CONFIG,
            CustomerAccountNumber = false,
            VendorAccountNumber = false,
            EnableMultiLine = true,
            ShowAccountNumber = false

        };

        protected abstract QBQueryFilter GetQueryFilter();

        public MigrationProcessor( ExportDetails exportDetails )
        {
            m_exportDetails = exportDetails;
        }

        /// <summary>
        /// Stays 0 until a COMPLETED notification for this job is handled. It counts entities after
        /// AdjustEntities, so 5 fetched with 2 dropped gives 3.
        /// </summary>
        public int RowCount
        {
            get
            {
                return m_rowCount;
            }
        }

		protected abstract bool WriteIntoFile( List<PRIVERIOEntity> entities );

        public virtual List<PRIVERIOEntity> Process()
        {
            try
            {
                if (!IsQBConnected())
                    return null;

                // The job id is stored before subscribing, so HandleNotification can match
                // incoming notifications against it.
                this.m_jobId = Exporter.BulkExport( this.m_entityType, GetQueryFilter(), m_exportSettings );

                // Subscribing before Poll starts means a notification raised for this job cannot
                // arrive before the handler is attached.
                PollingService.Instance.Subscribers +=
                                new EventHandler<JobEventArgs>( HandleNotification );
                PollingService.Instance.Poll( m_jobId, JobType.EXPORT );

                // Without a COMPLETED notification for this job nothing sets the event, so this
                // wait has no timeout.
                m_exportDetails.AutoEvent.WaitOne();
            }
            catch (Exception ex)
            {
                LOG.Error( ex );
                // Signals the shared event on failure as well, which is the same signal a handled
                // COMPLETED job gives.
                m_exportDetails.AutoEvent.Set();
            }
            // Null when the connection check fails, or when no COMPLETED notification stored a
            // list.
            return this.m_entities;
        }

        /// <summary>
        /// Only COMPLETED notifications are handled, the one end status the poller reports, also
        /// for a failed or stopped export; in-progress ones leave the handler subscribed.
        /// </summary>
        private void HandleNotification( object sender, JobEventArgs e )
        {
            if (e.Status == "COMPLETED")
            {
                if (this.m_jobId != e.Job.JobId)
                    return;

                try
                {
                    Job job = e.Job;
                    // Unsubscribes after the job id check, so a notification for another job leaves
                    // this handler subscribed.
                    PollingService.Instance.Subscribers -= new EventHandler<JobEventArgs>(HandleNotification);

                    List<Dalteren.Mapping.PRIVERIOEntity> priverioEntities = Exporter.FetchResults( job.JobId );
                    List<Dalteren.Mapping.PRIVERIOEntity> resultEntities = priverioEntities?.OrderBy( x => x.Id ).ToList();
                    List<PRIVERIOEntity> entities = resultEntities;
                    // AdjustEntities receives null when the fetch gives null, and it must return a
                    // list because Count is read next. A null return throws here, is logged, and
                    // leaves m_entities unset.
                    entities = AdjustEntities( entities );

                    this.m_rowCount = entities.Count;
                    this.m_entities = entities;
                    // WriteIntoFile runs after this close. Its mapping lookup goes through
                    // IsQBConnected, which opens a session again when no company file is reported
                    // connected.
                    QBSessionManager.CloseQBConnection();
                    // With 0 entities RowCount is 0 and WriteIntoFile is not called. Its bool
                    // result is not read.
                    if (entities.Count > 0)
                        WriteIntoFile( entities );
                    return;
                }
                catch (Exception ex)
                {
                    LOG.Error( ex );
                }
                finally
                {
                    // Runs on every path, including the early return, so Process always resumes
                    // once a COMPLETED notification arrives.
                    m_exportDetails.AutoEvent.Set();
                }

            }
        }

        protected abstract List<PRIVERIOEntity> AdjustEntities( List<PRIVERIOEntity> entities );

        protected virtual MappingConfig GetMappingConfig()
        {
            // Takes the first default mapping for the session country and m_entityType, or null if
            // there is none.
            return GetDefaultMappingWithCustomFiels( QBSessionManager.Country, m_entityType ).FirstOrDefault();

        }

        private List<MappingConfig> GetDefaultMappingWithCustomFiels( string country, EntityType type )
        {
            // Stays null when the session is not connected or the fetch throws; the default
            // mapping is then built without custom fields.
            List<string> customFieldList = null;

            try
            {
                if (IsQBConnected())
                    customFieldList = QBCompanyService.FetchCompanyCustomFieldsList( type );

            }
            catch (Exception ex)
            {
                LOG.Error( ex );
            }

            return MappingFactory.GetDefaultMapping( country, type, customFieldList );
        }

        /// <summary>
        /// Reuses an open company file or otherwise reconnects. It returns true only when the
        /// status is exactly "Connected" and company details come back non-null; any exception
        /// gives false.
        /// </summary>
        private static bool IsQBConnected()
        {
            bool isQBConnected = false;

            try
            {
                String status = "";
                if (QBSessionManager.ConnectedCompanyFile() == null)
                {
                    // Closes before opening, so a half-open session is replaced rather than
                    // reused.
                    QBSessionManager.CloseQBConnection();
                    status = QBSessionManager.OpenQBConnection();
                }
                else
                    status = "Connected";


                if (status == "Connected")
                {
                    QBCompany company = QBCompanyService.FetchCompanyDetails();
                    isQBConnected = company != null;
                }


            }
            catch (Exception ex)
            {
            }

            return isQBConnected;
        }
    }
}
