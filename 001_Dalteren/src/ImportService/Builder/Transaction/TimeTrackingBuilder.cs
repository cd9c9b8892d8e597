/*
 * Builds one time tracking request from a group of parsed import rows, using the first row. It
 * always queries for an existing record, then stops on a flagged duplicate, updates the found
 * record, or creates a new one. Duration is taken from the row's Duration field, or from Hours and
 * Minutes, or from the gap between StartTime and EndTime, which GetDifference works out as an
 * hours:minutes string that can cross midnight. Warnings and execution errors gathered in the
 * shared BuilderContext are handled as for other transactions: warnings go onto the row, and
 * errors abort it.
 */
using ImportService.PRIVERIO;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ImportService.Builder.Field;

namespace ImportService.Builder.Transaction
{
    class TimeTrackingBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(TimeTrackingBuilder));

        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped)
                throw new ImportInterruptedException();

            // An empty list throws here, and so does a first element that is not a
            // TimeTrackingEntity.
            var entity = (TimeTrackingEntity)priverioEntities[0];

            LOG.Debug("TimeTrackingBuilder.GetQBEntity - Processing row {0} from line {1} from job.", entity.Number, entity.RowNumber, messageId);

            var importSettings = job.JobContext.ImportSetting;
            TimeTracking time = null;
            string alertType = null;

            // TXN_ID falls back to the date and entity lookup when the row has no Id. Every other
            // strategy, including BY_REF_NO, also uses the date and entity lookup.
            var result = importSettings.FindTxnStrategy == FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(entity.Id) ? 
                                            FindTxnById(EndPoint.TIME_TRACKING, entity.Id) :
                                            FindTxnByDateAndEntity(EndPoint.TIME_TRACKING, entity.TxnDate,
                                            importSettings.DateFormat, entity.Entity, null);

            var xs = new XmlSerializer(typeof(TimeTracking));
            var reader = GetXMLReader(result, "TimeTrackingQueryRs", "TimeTrackingRet");

            time = reader != null ? (TimeTracking)xs.Deserialize(reader.ReadSubtree()) : null;

            if (CheckAndAlertDuplicate(job.JobContext, time))
            {
                LOG.Debug("TimeTrackingBuilder.GetQBEntity - Skipping row {0} from job as it is already processed.", entity.RowNumber);
                throw new DuplicateEntityException();
            }

            // DUPLICATE always creates a new record. Otherwise a found record is updated in place
            // and marked as an UPDATE for the field builders.
            if (importSettings.InsertStrategy == InsertStrategy.DUPLICATE || time == null)
            {
                LOG.Debug("TimeTrackingBuilder.GetQBEntity - Create new sales order from row {0} from job.", entity.RowNumber);
                
                time = new TimeTracking();
                time.RefNumber = entity.Number;
            }
            else
            {
                LOG.Debug("TimeTrackingBuilder.GetQBEntity - Update sales order from row {0} from job.", entity.RowNumber);
                alertType = ImportType.UPDATE;
            }

            time.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            // A missing date is replaced with the current local date, formatted with the import's
            // DateFormat.
            time.TxnDate = entity.TxnDate ?? DateTime.Now.ToString(job.JobContext.ImportSetting.DateFormat);
            var builderContext = new BuilderContext(entity.RowNumber, false) { LineNumber = entity.RowNumber };
            builderContext.ImportType = alertType;
            time.Customer = FieldCustomerBuilder.GetField(job, builderContext.Init(entity.Customer));

            time.Entity = FieldNameEntityBuilder.GetField(job, builderContext.Init(entity.Entity, null, "Entity", true));

            time.ItemService = FieldItemBuilder.GetField(job, builderContext.Init(entity.ItemService));

            //From QBM to PRIVERIO, as QBM accepts start time and end time, for the sake of tests and PRIVERIO consistency, conveting starttime and end time.
            if (string.IsNullOrEmpty(entity.Duration))
            {
                // Hours and Minutes win over start and end times. A missing part becomes empty, so
                // Hours "2" with no Minutes gives "2:".
                if (!string.IsNullOrEmpty(entity.Hours) || !string.IsNullOrEmpty(entity.Minutes))
                {
                    var hours = entity.Hours != null ? entity.Hours : "";
                    var minutes = entity.Minutes != null ? entity.Minutes : "";
                    entity.Duration = hours + ":" + minutes;
                }
                else
                {
                    // Both times are needed. If either is missing, Duration stays empty when it is
                    // passed to ComputeDuration.
                    if (!string.IsNullOrEmpty(entity.StartTime) && !string.IsNullOrEmpty(entity.EndTime))
                        entity.Duration = GetDifference(entity.StartTime, entity.EndTime);
                }                
            }
            time.Duration = BuilderUtils.ComputeDuration(entity.Duration) ;


            time.Class = FieldClassBuilder.GetField(job, builderContext.Init(entity.Class));


            time.PayrollItemWage = FieldPayrollItemWageBuilder.GetField(job, builderContext.Init(entity.PayrollItemWage, null, "PayrollItemWage"));

            time.Notes = entity.Notes;

            // When the converter returns null, the status defaults to "Billable".
            time.BillableStatus = EnumConverterHelper.BillableStatus(entity.BillableStatus) ?? "Billable";

            time.IsBillable = EnumConverterHelper.BooleanString(entity.IsBillable);
            
            // Warnings are kept on the row, creating its list if needed, and the row goes on.
            if (builderContext.Warnings?.Count > 0)
            {
                (entity.Warnings ?? (entity.Warnings = new List<ErrorMessage>())).AddRange(builderContext.Warnings);
            }

            // Any execution error from the field builders aborts the row after all fields are
            // built.
            if (builderContext.ExecutionErrors?.Count > 0)
            {
                LOG.Debug("TimeTrackingBuilder.GetQBEntity - Skipping row {0}, field has execution errors: {1}", entity.RowNumber, builderContext.ExecutionErrors?.Count);
                throw new ImportException(builderContext.ExecutionErrors);
            }

            LOG.Debug("TimeTrackingBuilder.GetQBEntity - Processing row {0} from job is complete.", entity.RowNumber);

            return time;
        }

        /// <summary>
        /// Splits both times on ':' into hours and minutes and converts each part with
        /// ConvertToNumber. Returns null, after logging, if any step throws, for example when a
        /// time is null.
        /// </summary>
        public static string GetDifference(string startTime, string endTime)
        {
            try
            {
                string[] arrayOfTime = startTime.Split(':');
                string[] arrayOfEndTime = endTime.Split(':');
                string fromHr = arrayOfTime[0];
                string toHr = arrayOfEndTime[0];
                string fromMin = arrayOfTime.Length > 1 ? arrayOfTime[1] : "";
                string toMin = arrayOfEndTime.Length > 1 ? arrayOfEndTime[1] : "";

                float fromHrFinal = BuilderUtils.ConvertToNumber(fromHr);
                float toHrFinal = BuilderUtils.ConvertToNumber(toHr);
                float fromMinFinal = BuilderUtils.ConvertToNumber(fromMin);
                float toMinFinal = BuilderUtils.ConvertToNumber(toMin);
                float differenceHrs = 0;
                float differenceMins = 0;

                // An end hour earlier than the start hour is taken to cross midnight. From 22:30
                // to 01:15 this gives 24 − 22 + 1 = 3 hours, then 15 − 30 = −15 minutes becomes 45
                // and the hours drop to 2, so the result is "2:45".
                if (toHrFinal >= fromHrFinal)
                {
                    differenceHrs = toHrFinal - fromHrFinal;
                }
                else
                {
                    differenceHrs = 24 - fromHrFinal + toHrFinal;
                }

                differenceMins = toMinFinal - fromMinFinal;
                if (differenceMins < 0)
                {
                    differenceMins = differenceMins + 60;
                    differenceHrs = differenceHrs - 1;
                }
                // Equal hours with an earlier end minute wrap around the day. From 10:40 to 10:10
                // gives 0 hours, then 30 minutes and −1 hours, and finally "23:30".
                if (differenceHrs < 0)
                    differenceHrs = differenceHrs + 24;
                // The floats are joined with their default string form, with no padding, so 2
                // hours and 5 minutes becomes "2:5".
                return differenceHrs + ":" + differenceMins;
            }
            catch (Exception e)
            {
                LOG.Error("::GetDifference:", e, null);
            }
            return null;
        }
    }
}
