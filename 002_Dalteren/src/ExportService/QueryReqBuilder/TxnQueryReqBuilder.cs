/*
 * Builds the request XML for one transaction query and names the request element after the entity
 * type, for example BillQueryRq for Bill. With a TxnFilter, either a list of reference numbers is
 * sent alone, or date, name, account, reference-range, currency and status filters are combined.
 * Line-item, linked-transaction and custom-field options are then added according to entity type
 * and ExportSettings. With a null filter the request element is attached empty.
 */
using ExportService.Filters;
using Dalteren.PRIVERIO;
using System;
using System.Xml;
using Dalteren.Common;

namespace ExportService.QueryReqBuilder
{
    public class TxnQueryReqBuilder
    {
        /// <summary>
        /// When filter is non-null it must be a TxnFilter. settings is read only when filter is
        /// non-null, so a null settings with a null filter does not fail.
        /// </summary>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter, ExportSettings settings)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement inner = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBService.QBSessionManager.MaxVersion);

            string txnqueryname = entityType.ToString() + "QueryRq";
            XmlElement entityQueryRq = xmlDoc.CreateElement(txnqueryname);
            if (filter != null)
            {
                TxnFilter transactionFilter = (TxnFilter)filter;

                // Reference numbers take priority. When any are given, every other filter and both
                // the metaData and requestID attributes are skipped, and one RefNumber element is
                // written per entry, in list order.
                if (transactionFilter.RefNumbers != null &&
                    transactionFilter.RefNumbers.Count > 0)
                {
                    foreach (var refNumber in transactionFilter.RefNumbers)
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "RefNumber", refNumber));
                    }
                }
                else
                {
                    // The metaData and requestID attributes are set only on this path, where no
                    // reference numbers were given.
                    entityQueryRq.SetAttribute("metaData", "NoMetaData");

                    // The modified-date range wins over the transaction-date range, so when both
                    // are set only ModifiedDateRangeFilter is written. A range counts as set when
                    // either bound differs from DateTime.MinValue.
                    if (transactionFilter.ModifiedDateRangeFilter != null && 
                        (transactionFilter.ModifiedDateRangeFilter.FromDate != DateTime.MinValue ||
                        transactionFilter.ModifiedDateRangeFilter.ToDate != DateTime.MinValue))
                    {
                        XmlElement reportPeriod = xmlDoc.CreateElement("ModifiedDateRangeFilter");
                        // FromModifiedDate is always written in this branch, so a range with only
                        // ToDate set sends 0001-01-01 as its start. ToModifiedDate is left out
                        // when ToDate is MinValue.
                        reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromModifiedDate",
                            transactionFilter.ModifiedDateRangeFilter.FromDate.ToString("yyyy-MM-dd")));
                        if (transactionFilter.ModifiedDateRangeFilter.ToDate != DateTime.MinValue)
                            reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToModifiedDate",
                                transactionFilter.ModifiedDateRangeFilter.ToDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(reportPeriod);
                    }
                    else if (transactionFilter.TxnDateRangeFilter != null &&
                        (transactionFilter.TxnDateRangeFilter.FromDate != DateTime.MinValue ||
                        transactionFilter.TxnDateRangeFilter.ToDate != DateTime.MinValue))
                    {
                        // Follows the same rule: FromTxnDate is always written, and ToTxnDate only
                        // when ToDate is set.
                        XmlElement reportPeriod = xmlDoc.CreateElement("TxnDateRangeFilter");
                        reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromTxnDate",
                            transactionFilter.TxnDateRangeFilter.FromDate.ToString("yyyy-MM-dd")));
                        if (transactionFilter.TxnDateRangeFilter.ToDate != DateTime.MinValue)
                            reportPeriod.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToTxnDate",
                                transactionFilter.TxnDateRangeFilter.ToDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(reportPeriod);
                    }

                    if (transactionFilter.EntityFilter != null)
                    {
                        XmlElement entityFilter = xmlDoc.CreateElement("EntityFilter");
                        // One FullName child is written per entry; an empty FullNames list leaves
                        // an empty EntityFilter element.
                        transactionFilter.EntityFilter.FullNames.ForEach(fullName => 
                            entityFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName)));
                        entityQueryRq.AppendChild(entityFilter);
                    }
                    if (transactionFilter.AccountFilter != null)
                    {
                        XmlElement accountFilter = xmlDoc.CreateElement("AccountFilter");
                        transactionFilter.AccountFilter.FullNames.ForEach(fullName => 
                            accountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName)));
                        entityQueryRq.AppendChild(accountFilter);
                    }
                    if (transactionFilter.RefRangeFilter != null)
                    {
                        // Both bounds are always written, each exactly as given in RefRangeFilter.
                        XmlElement fullNameRangeFilter = xmlDoc.CreateElement("RefNumberRangeFilter");
                        fullNameRangeFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromRefNumber",
                            transactionFilter.RefRangeFilter.From));
                        fullNameRangeFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToRefNumber",
                            transactionFilter.RefRangeFilter.To));
                        entityQueryRq.AppendChild(fullNameRangeFilter);
                    }
                    if (transactionFilter.CurrencyFilter != null)
                    {
                        XmlElement currencyFilter = xmlDoc.CreateElement("CurrencyFilter");
                        transactionFilter.CurrencyFilter.FullNames.ForEach(fullName =>
                            currencyFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName)));
                        entityQueryRq.AppendChild(currencyFilter);
                    }

                    // Null or empty status strings add no element.
                    if (!string.IsNullOrEmpty(transactionFilter.PaidStatus))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "PaidStatus", transactionFilter.PaidStatus));
                    }
                    if (!string.IsNullOrEmpty(transactionFilter.PendingStatus))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "PendingStatus", transactionFilter.PendingStatus));
                    }
                    entityQueryRq.SetAttribute("requestID", "1");
                }

                // Line items are requested only when the setting is on and the type is not one of
                // the four excluded here. BuildAssembly uses ExpandAssemblies instead of
                // IncludeLineItems.
                if (settings.EnableMultiLine && entityType != EntityType.Charge &&
                    entityType != EntityType.TimeTracking && entityType != EntityType.Transfer &&
                    entityType != EntityType.VehicleMileage)
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc,
                        entityType == EntityType.BuildAssembly ? "ExpandAssemblies" : "IncludeLineItems", "true"));
                }

                // Only Estimate and Bill requests include their linked transactions.
                if (entityType == EntityType.Estimate || entityType == EntityType.Bill)
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeLinkedTxns", "true"));
                }

                // Custom field values come back only when an OwnerID is requested explicitly.
                if (EntityMetaData.HasCustomFields(entityType))
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
                }
            }

            // All options above apply only when a filter was given; the request is attached last
            // either way.
            inner.AppendChild(entityQueryRq);

            return xmlDoc;
        }
    }
}
