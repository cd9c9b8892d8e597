/*
 * Builds one XML report query request inside the envelope from QbXmlUtils.PrepareXmlEnvelope and
 * returns the whole document. PrepareQueryXml maps the entity type to a request element and a
 * report type element through two matching if-chains, adds a period element taken from an optional
 * ReportFilter, then adds fixed summary options per report type. The period step has to run before
 * the per-type step, because PopulateCustomDetailReport checks what period is already present.
 * Each call makes a fresh XmlDocument, so no state is shared between calls.
 */
using System;
using System.Xml;
using QBService;
using ExportService.Filters;
using Dalteren.Common;
using Dalteren.PRIVERIO;

namespace ExportService.QueryReqBuilder
{
    public class ReportQueryReqBuilder
    {
        /// <summary>
        /// The children of the request come out in a fixed order: the report type element, at most
        /// one period element from the filter, then the per-type options; the request is attached
        /// to the envelope only at the end.
        /// </summary>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement qbXML = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            string entityQueryRqName = GetEntityQueryRqElement(entityType);

            XmlElement entityQueryRq = xmlDoc.CreateElement(entityQueryRqName);

            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, GetTagName(entityType), entityType.ToString()));
            
            if (filter != null)
            {
                // The explicit cast throws InvalidCastException when the filter is another
                // QBQueryFilter subtype, so callers must pass a ReportFilter or null.
                var reportFilter = (ReportFilter)filter;

                // With no ReportPeriod no period element is written here; only the CustomTxnDetail
                // branch below adds a default one.
                if (reportFilter.ReportPeriod != null)
                {
                    // EntireYear
                    if (reportFilter.ReportPeriod.FromDate == DateTime.MinValue && reportFilter.ReportPeriod.ToDate == DateTime.MinValue)
                    {
                        // Both ends left at DateTime.MinValue counts as no chosen period, and is
                        // sent as the whole-year period instead of a date range.
                        var intuitEntireYear = xmlDoc.CreateElement("IntuitReportPeriod");
                        intuitEntireYear.InnerText = "EntireYear";
                        entityQueryRq.AppendChild(intuitEntireYear);
                    }
                    // StartAndFromDate
                    else if (reportFilter.IsPeriodBetweenStartAndFromDate)
                    {
                        // This branch writes a single ToReportDate element, and its value is
                        // FromDate, not ToDate; ToDate is not read here.
                        var reportFromPeriod = xmlDoc.CreateElement("ReportDate");
                        reportFromPeriod.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToReportDate", reportFilter.ReportPeriod.FromDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(reportFromPeriod);
                    }
                    // StartToDate
                    else
                    {
                        // This branch is also taken when only one end is set; the unset end is
                        // DateTime.MinValue and prints as 0001-01-01.
                        var reportDateRange = xmlDoc.CreateElement("ReportDate");
                        reportDateRange.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromReportDate", reportFilter.ReportPeriod.FromDate.ToString("yyyy-MM-dd")));
                        reportDateRange.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToReportDate", reportFilter.ReportPeriod.ToDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(reportDateRange);
                    }
                }
            }

            // Types other than the four listed add no options beyond the report type and period.
            switch (entityType)
            {
                case EntityType.TrialBalance:
                    PopulateTrialBalance(xmlDoc, entityQueryRq);
                    break;
                case EntityType.APAgingDetail:
                case EntityType.ARAgingDetail:
                    PopulateAgingReport(xmlDoc, entityQueryRq);
                    break;
                case EntityType.CustomTxnDetail:
                    PopulateCustomDetailReport(xmlDoc, entityQueryRq);
                    break;
            }

            // The request is attached after it is fully built, so it is the envelope's last child.
            qbXML.AppendChild(entityQueryRq);

            return xmlDoc;
        }

        /// <summary>
        /// The element's text is the enum name, so TrialBalance gives GeneralSummaryReportType with
        /// text TrialBalance, and APAgingDetail gives AgingReportType with text APAgingDetail; any
        /// other type falls through to AgingReportType.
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
        /// Same split as GetTagName: any type other than TrialBalance or CustomTxnDetail becomes an
        /// aging report request, named as the response element that Exporter reads.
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
        /// Adds one SummarizeRowsBy element with the value Total after the period element.
        /// </summary>
        private static void PopulateTrialBalance(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowsBy", "Total"));
        }

        /// <summary>
        /// Appends seven SummarizeRowBy elements in this fixed order, shared by the AP and AR aging
        /// types.
        /// </summary>
        private static void PopulateAgingReport(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Employee"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Memo"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "ModifiedDate"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "RefNumber"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "TxnDate"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Ref"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Vendor"));
        }

        /// <summary>
        /// Appends its own EntireYear period only when the filter supplied none, so a request
        /// carries a single period element.
        /// </summary>
        private static void PopulateCustomDetailReport(XmlDocument xmlDoc, XmlElement entityQueryRq)
        {
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "DisplayReport", "true"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "TxnID"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Account"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Account"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Customer"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Employee"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Item"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "LastModified"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Memo"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "RefNumber"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Ref"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Txndate"));
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowBy", "Vendor"));
            // The XmlElement indexer returns the first child element with that name, or null; this
            // works only because PrepareQueryXml adds the filter's period before calling this
            // method.
            if (entityQueryRq["ReportDate"] == null && entityQueryRq["IntuitReportPeriod"] == null)
                entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IntuitReportPeriod", "EntireYear"));
            // SummarizeRowsBy is the last child, after any default period added just above.
            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "SummarizeRowsBy", "Total"));
        }
    }
}
