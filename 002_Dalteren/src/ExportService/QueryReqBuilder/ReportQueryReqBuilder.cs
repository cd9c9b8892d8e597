/*
 * Builds the request XML document for one report query. PrepareQueryXml creates the envelope and
 * picks the request element and report-type tag from the entity type, using
 * GetEntityQueryRqElement and GetTagName. It then adds a period element from the optional
 * ReportFilter and a fixed set of options from one Populate helper. Last, it attaches the request
 * under the envelope's inner element. The helpers only append children, so element order in the
 * request follows the order of calls in PrepareQueryXml.
 */
using ExportService.Filters;
using Dalteren.PRIVERIO;
using System;
using System.Xml;
using Dalteren.Common;

namespace ExportService.QueryReqBuilder
{
    public class ReportQueryReqBuilder
    {
        /// <summary>
        /// When filter is non-null it must be a ReportFilter, because the cast throws
        /// InvalidCastException for any other QBQueryFilter type. The envelope version is read from
        /// QBService.QBSessionManager.MaxVersion at call time.
        /// </summary>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter)
        {
            XmlDocument reqXmlDoc = new XmlDocument();
            // inner is where the finished request goes; the request element is built detached and
            // attached only once it is complete.
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(reqXmlDoc, QBService.QBSessionManager.MaxVersion);

            // Every entity type other than TrialBalance and CustomTxnDetail gets the aging
            // report request element, APAgingDetail and ARAgingDetail alike; each request's
            // name matches the response element that Exporter reads.
            string rqType = GetEntityQueryRqElement(entityType);
            // The first child is the report-type tag, whose text is the enum name. For example,
            // ARAgingDetail gives AgingReportType=ARAgingDetail and TrialBalance gives
            // GeneralSummaryReportType=TrialBalance. This tag comes before the period and the
            // options.
            XmlElement entityQueryRq = reqXmlDoc.CreateElement(rqType);

            //TrialBalance,APAgingDetail,ARAgingDetail,CustomTxnDetail

            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(reqXmlDoc,
                GetTagName(entityType),
                entityType.ToString()));

            // With no filter, or with a filter whose ReportPeriod is null, no period or summary
            // element is written here.
            if (filter != null)
            {
                ReportFilter reportFilter = (ReportFilter)filter;
                if (reportFilter.ReportPeriod != null)
                {
                    // When both dates are DateTime.MinValue, no period is sent; the request asks
                    // for a monthly summary instead.
                    if (reportFilter.ReportPeriod.FromDate == DateTime.MinValue &&
                        reportFilter.ReportPeriod.ToDate == DateTime.MinValue)
                    {
                        XmlElement summarizeReportDate = reqXmlDoc.CreateElement("SummarizeReportBy");
                        summarizeReportDate.InnerText = "Month";
                        entityQueryRq.AppendChild(summarizeReportDate);
                    }
                    else
                    {
                        // This branch writes only a ToReportPeriod, and it carries FromDate
                        // formatted yyyy-MM-dd. ToDate is not read, and no lower bound is sent.
                        if (reportFilter.IsPeriodBetweenStartAndFromDate)
                        {
                            XmlElement reportPeriod = reqXmlDoc.CreateElement("ModifiedReportPeriod");
                            reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(reqXmlDoc, "ToReportPeriod",
                                reportFilter.ReportPeriod.FromDate.ToString("yyyy-MM-dd")));
                            entityQueryRq.AppendChild(reportPeriod);
                        }
                        else
                        {
                            // Both bounds are written here. If only one date was set, the other is
                            // sent as 0001-01-01, the yyyy-MM-dd form of DateTime.MinValue.
                            XmlElement reportPeriod = reqXmlDoc.CreateElement("ModifiedReportPeriod");
                            reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(reqXmlDoc, "FromReportPeriod",
                                reportFilter.ReportPeriod.FromDate.ToString("yyyy-MM-dd")));
                            reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(reqXmlDoc, "ToReportPeriod",
                                reportFilter.ReportPeriod.ToDate.ToString("yyyy-MM-dd")));
                            entityQueryRq.AppendChild(reportPeriod);
                        }
                    }
                }
            }

            // Entity types not listed here get no extra options, yet GetTagName and
            // GetEntityQueryRqElement still give them the aging tag and request element.
            switch (entityType)
            {
                case EntityType.TrialBalance:
                    PopulateTrialBalance(reqXmlDoc, entityQueryRq);
                    break;
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                    PopulateAgingReport(reqXmlDoc, entityQueryRq);
                    break;
                case EntityType.CustomTxnDetail:
                    PopulateCustomDetailReport(reqXmlDoc, entityQueryRq);
                    break;
            }


            // Attaching last puts the complete request, with all options, inside the envelope.
            inner.AppendChild(entityQueryRq);

            return reqXmlDoc;
        }

        #region Helpers

        /// <summary>
        /// Maps TrialBalance and CustomTxnDetail to their own tags and every other value to
        /// AgingReportType. It must stay in step with GetEntityQueryRqElement so that tag and
        /// request element agree.
        /// </summary>
        private static string GetTagName(EntityType entityType)
        {
            if (entityType == EntityType.TrialBalance)
            {
                return "GeneralSummaryReportType";
            }
            else if (entityType == EntityType.CustomTxnDetail)
            {
                return "CustomDetailReportType";
            }

            return "AgingReportType";
        }

        /// <summary>
        /// Uses the same three-way split as GetTagName, with the same fallback.
        /// </summary>
        private static string GetEntityQueryRqElement(EntityType entityType)
        {
            if (entityType == EntityType.TrialBalance)
            {
                return "GeneralSummaryReportQueryRq";
            }
            else if (entityType == EntityType.CustomTxnDetail)
            {
                return "CustomDetailReportQueryRq";
            }

            return "AgingReportQueryRq";
        }

        /// <summary>
        /// A trial balance request gets one option only, IncludeAccounts=true.
        /// </summary>
        private static void PopulateTrialBalance(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeAccounts", "true"));
        }

        /// <summary>
        /// Each call appends one more IncludeReportColumn sibling, so these seven elements appear
        /// in the request in call order.
        /// </summary>
        private static void PopulateAgingReport(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "CustomerType"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "JobType"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "LastPayment"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "RefNumber"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "ReferenceNumber"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "DueDate"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeReportColumn", "DaysOverDue"));
        }

        /// <summary>
        /// Appends grouping, two sort elements, ten columns, a monthly summary and IncludeAccounts,
        /// in that order. When the filter's dates were both MinValue, PrepareQueryXml has already
        /// added a SummarizeReportBy, so the request then holds two SummarizeReportBy elements.
        /// </summary>
        private static void PopulateCustomDetailReport(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "CustomTxnTypeGroupBy",
                "CustomerGroupBy"));


            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "CustomTxnTypeSort",
                "SortType"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "CustomTxnTypeSort", "SortOrder"));


            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "SortOrder"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "Type"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "Month"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "Account"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "Memo"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "CustomerType"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "RefNumber"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "OtherType"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "Amount"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeCustomTxnTypeColumn",
                "DaysOverDue"));

            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeReportBy",
                "Month"));

            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeAccounts", "true"));
        }
        #endregion
    }
}
