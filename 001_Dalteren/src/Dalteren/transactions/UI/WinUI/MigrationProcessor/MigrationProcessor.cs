/*
 * Runs one bulk export job for a single entity type, blocks the caller until that job completes,
 * then passes the results through the subclass hooks. Process checks or reopens the QB connection,
 * starts the job with the subclass's query filter, subscribes HandleNotification to the polling
 * service and waits on m_exportDetails.AutoEvent. HandleNotification fetches the job's results
 * sorted by Id and runs AdjustEntities on them. It then stores the list and its count, closes the
 * QB connection, calls WriteIntoFile when the list is not empty, and sets the event so Process can
 * return the list. Subclass constructors must set m_entityType, because both the export and the
 * mapping lookup read it.
 */
using PRIVERIO.Job;
using ExportService;
using ExportService.Filters;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.Platform;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExportService;
using DalteRen.ExternalStore.Executor;
using System;
using System.Collections.Generic;
using System.Linq;
using static Dalteren.Common.Constants;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public abstract class MigrationProcessor
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MigrationProcessor));
        private int m_rowCount;
        /// <summary>
        /// Filled only by HandleNotification. It stays null when the connection check fails or the
        /// handler fails before assigning it, and Process returns it as it is.
        /// </summary>
        private List<PRIVERIOEntity> m_entities;
        protected EntityType m_entityType;
        private string m_jobId;

        protected ExportDetails m_exportDetails;
        protected ExportSettings m_exportSettings;

        protected abstract QBQueryFilter GetQueryFilter();

        protected abstract bool WriteIntoFile(List<PRIVERIOEntity> entities);

        /// <summary>
        /// Receives the fetched list, which is null when FetchResults returns null. The result must
        /// not be null, since the handler reads its Count.
        /// </summary>
        protected abstract List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities);

        public MigrationProcessor(ExportDetails exportDetails)
        {
            m_exportSettings = new ExportSettings
            {
                DateFormat = Helpers.Constants.DEFAULT_DATE_CONFIG,
                CustomerAccountNumber = false,
                VendorAccountNumber = false,
                EnableMultiLine = true,
                ShowAccountNumber = false,
            };
            m_exportDetails = exportDetails;
        }

        public int RowCount
        {
            get { return m_rowCount; }
        }

        public virtual List<PRIVERIOEntity> Process()
        {
            try
            {
                if (!IsQBConnected())
                {
                    return null;
                }

                this.m_jobId = Exporter.BulkExport(m_entityType, GetQueryFilter(), m_exportSettings);
                PollingService.Instance.Subscribers += HandleNotification;
                PollingService.Instance.Poll(this.m_jobId, JobType.EXPORT);

                // Returns only once the event is set. The handler sets it in a finally block, but
                // only for a completed notification that carries m_jobId.
                m_exportDetails.AutoEvent.WaitOne();
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                m_exportDetails.AutoEvent.Set();
            }
            return m_entities;
        }

        void HandleNotification(object sender, JobEventArgs e)
        {
            // Other statuses are ignored, and the handler stays subscribed for later polls.
            if (e.Status == AppConstants.JOB_STATUS_COMPLETED)
            {
                if (this.m_jobId != e.Job.JobId)
                {
                    return;
                }

                try
                {
                    Job job = e.Job;
                    // Unsubscribes after the job id check, so a completion for another job leaves
                    // this handler subscribed.
                    PollingService.Instance.Subscribers -= HandleNotification;

                    var entities = Exporter.FetchResults(job.JobId)?.OrderBy(x => x.Id).ToList();
                    entities = AdjustEntities(entities);

                    m_rowCount = entities.Count;
                    m_entities = entities;

                    // The connection is closed before writing, but WriteIntoFile reaches
                    // GetMappingConfig, whose IsQBConnected call reopens a connection to read
                    // custom fields.
                    QBSessionManager.CloseQBConnection();

                    if (entities.Count > 0)
                    {
                        WriteIntoFile(entities);
                    }
                }
                catch (Exception ex)
                {
                    LOG.Error(ex);
                }
                finally
                {
                    m_exportDetails.AutoEvent.Set();
                }
            }
        }

        /// <summary>
        /// Returns null when the default mapping list is empty.
        /// </summary>
        protected virtual MappingConfig GetMappingConfig()
        {
            var mapping = GetDefaultMappingWithCustomFiels(QBSessionManager.Country, m_entityType);
            return mapping.FirstOrDefault();
        }

        private List<MappingConfig> GetDefaultMappingWithCustomFiels(string country, EntityType type)
        {
            List<string> customFields = null;

            try
            {
                if (IsQBConnected())
                {
                    customFields = QBCompanyService.FetchCompanyCustomFieldsList(type);
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }

            return MappingFactory.GetDefaultMapping(country, type, customFields);
        }

        /// <summary>
        /// With no company file open, it closes and reopens the connection. In either case it then
        /// confirms the connection by fetching company details, and any exception yields false.
        /// </summary>
        private static bool IsQBConnected()
        {
            bool isConnected = false;
            try
            {
                string status = AppConstants.QB_OPENED;
                if (QBSessionManager.ConnectedCompanyFile() == null)
                {
                    QBSessionManager.CloseQBConnection();
                    status = QBSessionManager.OpenQBConnection();
                }
                else
                {
                    status = AppConstants.QB_CONNECTED;
                }

                if (status == AppConstants.QB_CONNECTED)
                {
                    var info = QBCompanyService.FetchCompanyDetails();
                    isConnected = info != null;
                }
            }
            catch (Exception)
            {
            }

            return isConnected;
        }
    }
}
