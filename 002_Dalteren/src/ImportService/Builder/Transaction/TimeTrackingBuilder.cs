/*
 * Builds a TimeTracking request object from one row. Unlike the sales builders, it always queries
 * for an existing record rather than only after an update check. It reuses a match, starts a new
 * record, or stops on a flagged duplicate. The duration is chosen in order of precedence: an
 * explicit Duration, then Hours and Minutes, then StartTime and EndTime through GetDifference. The
 * chosen value is then passed to BuilderUtils.ComputeDuration. One BuilderContext collects
 * warnings and errors from every field lookup and is checked at the end. GetDifference is a
 * standalone helper that returns null on failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ImportService.PRIVERIO;
using ImportService.Builder.Field;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;

namespace ImportService.Builder.Transaction
{
    class TimeTrackingBuilder : PRIVERIOBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(TimeTrackingBuilder));

        /// <summary>
        /// Returns the built record or throws ImportInterruptedException, DuplicateEntityException
        /// or ImportException. Element 0 must be a TimeTrackingEntity.
        /// </summary>
        public static QBEntity GetQBEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            if (job.IsStopped) throw new ImportInterruptedException();
            var thisEntity = (TimeTrackingEntity)priverioEntities[0];

            LOG.Debug(Globals.BUILDER_BUILD_SALESRECEIPT, thisEntity.Number, thisEntity.RowNumber, messageId);

            var mode = job.JobContext.ImportSetting;

            TimeTracking timeTracking = null;
            string importType = null;
            // check for duplicate

            string source = mode.FindTxnStrategy == FindTxnStrategy.TXN_ID && !string.IsNullOrEmpty(thisEntity.Id) ? FindTxnById(Globals.TRANS_TIMETRACKING, thisEntity.Id) : FindTxnByDateAndEntity(Globals.TRANS_TIMETRACKING, thisEntity.TxnDate, mode.DateFormat, thisEntity.Entity, null);
            XmlSerializer serializer = new XmlSerializer(typeof(TimeTracking));
            // This response and element naming differs from the sales transaction queries.
            var reader = GetXMLReader(source, "TimeTrackingQueryResult", "TimeTracking");
            timeTracking = reader != null ? (TimeTracking)serializer.Deserialize(reader.ReadSubtree()) : null;
            if (CheckAndAlertDuplicate(job.JobContext, timeTracking))
            {
                LOG.Debug(Globals.BUILDER_DUPLICATE_LOG, thisEntity.RowNumber);
                throw new DuplicateEntityException();
            }

            // ADD or a missing match creates a new record; any other strategy keeps the match and
            // flags the context as an update.
            if (mode.InsertStrategy == InsertStrategy.ADD || timeTracking == null)
            {
                LOG.Debug(Globals.BUILDER_INSERT_LOG, thisEntity.RowNumber);
                timeTracking = new TimeTracking();
                timeTracking.RefNumber = thisEntity.Number;
            }
            else
            {
                LOG.Debug(Globals.BUILDER_UPDATE_LOG, "Time Tracking", thisEntity.RowNumber);
                importType = Globals.QB_IMPORT_TYPE_UPDATE;
            }

            timeTracking.RequestId = AddToRequestMap(job, priverioEntities, messageId);
            // A missing date defaults to the current local time, formatted with the import's
            // DateFormat.
            timeTracking.TxnDate = thisEntity.TxnDate ?? DateTime.Now.ToString(job.JobContext.ImportSetting.DateFormat);

            // This context is built from the row number alone, with no customer, reference number
            // or address, unlike the sales builders.
            var context = new BuilderContext(thisEntity.RowNumber) { LineNumber = thisEntity.RowNumber };
            context.ImportType = importType;
            timeTracking.Customer = FieldCustomerBuilder.GetField(job, context.Init(thisEntity.Customer));

            // The Entity is resolved in employee mode with EntityType.None.
            timeTracking.Entity = FieldNameEntityBuilder.GetField(job, context.Init(thisEntity.Entity, null, Globals.SALESLINE_ENTITY_MODE_EMPLOYEE, true), EntityType.None);
            timeTracking.ItemService = FieldItemBuilder.GetField(job, context.Init(thisEntity.ItemService));

            // An explicit Duration wins. Hours or Minutes come next, and start and end times are
            // used only when both are present.
            if (String.IsNullOrEmpty(thisEntity.Duration))
            {
                if (!String.IsNullOrEmpty(thisEntity.Hours) || !String.IsNullOrEmpty(thisEntity.Minutes))
                {
                    // Missing parts become empty strings, so Hours "3" with no Minutes gives "3:".
                    string h = (thisEntity.Hours != null) ? thisEntity.Hours : "";
                    string m = (thisEntity.Minutes != null) ? thisEntity.Minutes : "";
                    thisEntity.Duration = h + ":" + m;
                }
                else if (!String.IsNullOrEmpty(thisEntity.StartTime) && !String.IsNullOrEmpty(thisEntity.EndTime))
                {
                    // This can set Duration to null when GetDifference fails.
                    thisEntity.Duration = GetDifference(thisEntity.StartTime, thisEntity.EndTime);
                }
            }
            timeTracking.Duration = BuilderUtils.ComputeDuration(thisEntity.Duration);

            timeTracking.Class = FieldClassBuilder.GetField(job, context.Init(thisEntity.Class));

            timeTracking.PayrollItemWage = FieldPayrollItemWageBuilder.GetField(job, context.Init(thisEntity.PayrollItemWage, null, "LineTxnSalaryItem", false));

            timeTracking.Notes = thisEntity.Notes;
            // Defaults to "Billable" when the converter returns null.
            timeTracking.BillableStatus = EnumConverterHelper.BillableStatus(thisEntity.BillableStatus) ?? "Billable";
            timeTracking.IsBillable = EnumConverterHelper.BooleanString(thisEntity.IsBillable);

            // adding any validation warning messages to entity's warnings
            if (context.Warnings?.Count > 0)
            {
                // Warnings are kept on the row even when the error check below throws.
                if (thisEntity.Warnings == null)
                    thisEntity.Warnings = new List<ErrorMessage>();
                thisEntity.Warnings.AddRange(context.Warnings);
            }

            // throw exception if any errors
            if (context.ExecutionErrors?.Count > 0)
            {
                LOG.Debug(Globals.BUILDER_NO_ENTITY_BUILT_LOG, thisEntity.RowNumber, context.ExecutionErrors?.Count);
                // All errors recorded by any lookup are reported together, and no record is
                // returned.
                throw new ImportException(context.ExecutionErrors);
            }
            LOG.Debug(Globals.BUILDER_COMPLETED_LOG, thisEntity.RowNumber);

            return timeTracking;
        }

        /// <summary>
        /// Returns the time from startTime to endTime as "hours:minutes". For example, 22:30 to
        /// 01:15 gives 75 − 1350 = −1275 minutes; adding 1440 gives 165, which is "2:45". Any
        /// exception, including a null argument failing at Split, is logged and yields null.
        /// </summary>
        public static string GetDifference(string startTime, string endTime)
        {
            string dl = string.Empty;
            try
            {
                string[] s = startTime.Split(':');
                string[] e = endTime.Split(':');

                string sh = s[0];
                string eh = e[0];
                // A value without a colon counts as whole hours with an empty minutes part.
                string sm = s.Length > 1 ? s[1] : "";
                string em = e.Length > 1 ? e[1] : "";

                float sth = BuilderUtils.ConvertToNumber(sh);
                float eth = BuilderUtils.ConvertToNumber(eh);
                float stm = BuilderUtils.ConvertToNumber(sm);
                float etm = BuilderUtils.ConvertToNumber(em);

                float totalMinutes = (eth * 60 + etm) - (sth * 60 + stm);
                // A negative span is taken to end on the next day. Equal times give "0:0".
                if (totalMinutes < 0)
                    totalMinutes += 24 * 60;

                float hourDiff = (float)Math.Floor(totalMinutes / 60);
                // The minutes are the remainder left after the whole hours are removed from the
                // total.
                float minuteDiff = totalMinutes - hourDiff * 60;

                dl = hourDiff + ":" + minuteDiff;
            }

            catch (Exception ex)
            {
                LOG.Error("Getting Hours and Minutes is Failed", ex);
                return null;
            }
            return dl;
        }

    }
}
