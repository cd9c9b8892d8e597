/*
 * Builds one XML transaction query request, named from the entity type, inside the envelope from
 * QbXmlUtils.PrepareXmlEnvelope. The request is filled from a TxnFilter in one of two modes: a
 * list of reference numbers, or a set of filters under a 9999 row limit. It then adds line-item,
 * linked-transaction and owner flags that depend on the entity type and ExportSettings. When the
 * filter is null the request stays empty, and settings is not read at all.
 */
using System.Xml;
using QBService;
using ExportService.Filters;
using Dalteren.PRIVERIO;
using Dalteren.Common;

namespace ExportService.QueryReqBuilder
{
    public class TxnQueryReqBuilder
    {
        /// <summary>
        /// Each call builds a fresh XmlDocument; the request's child order follows the order of the
        /// steps below.
        /// </summary>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter, ExportSettings settings)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement qbXML = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);
            // The request name is the enum name plus a suffix, so Invoice gives InvoiceQueryRq.
            string entityQueryRqName = entityType.ToString()+"QueryRq";

            XmlElement entityQueryRq = xmlDoc.CreateElement(entityQueryRqName);

            // Every step below, including the line-item, linked-transaction and OwnerID flags,
            // sits inside this block, so a null filter yields a request with no children or
            // attributes.
            if (filter != null)
            {
                // The explicit cast throws InvalidCastException when the filter is another
                // QBQueryFilter subtype.
                var txnFilter = (TxnFilter)filter;

                // A non-empty RefNumbers list writes one RefNumber element per entry, in list
                // order, and skips MaxReturned, every range and name filter, both statuses and the
                // metaData attribute.
                if (txnFilter.RefNumbers != null && txnFilter.RefNumbers.Count > 0)
                {
                    foreach(string refNumber in txnFilter.RefNumbers)
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "RefNumber", refNumber));
                    }
                }
                else
                {
                    // MaxReturned is the first child in filter mode and limits the reply to 9999
                    // rows.
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "9999"));

                    // A range counts as set when either end differs from MinValue; the unset end
                    // is still written, as 0001-01-01, except an unset To end, which is left out.
                    if (txnFilter.ModifiedDateRangeFilter != null
                        && (txnFilter.ModifiedDateRangeFilter.FromDate != System.DateTime.MinValue
                        || txnFilter.ModifiedDateRangeFilter.ToDate != System.DateTime.MinValue))
                    {
                        var modifiedDtFilter = xmlDoc.CreateElement("ModifiedDateRangeFilter");
                        modifiedDtFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromModifiedDate", txnFilter.ModifiedDateRangeFilter.FromDate.ToString("yyyy-MM-dd")));
                        if (txnFilter.ModifiedDateRangeFilter.ToDate != System.DateTime.MinValue)
                            modifiedDtFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToModifiedDate", txnFilter.ModifiedDateRangeFilter.ToDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(modifiedDtFilter);
                    }
                    else if(txnFilter.TxnDateRangeFilter != null
                        && (txnFilter.TxnDateRangeFilter.FromDate != System.DateTime.MinValue
                        || txnFilter.TxnDateRangeFilter.ToDate != System.DateTime.MinValue))
                    {
                        var txndtnFilter = xmlDoc.CreateElement("TxnDateRangeFilter");
                        txndtnFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromTxnDate", txnFilter.TxnDateRangeFilter.FromDate.ToString("yyyy-MM-dd")));
                        if (txnFilter.TxnDateRangeFilter.ToDate != System.DateTime.MinValue)
                            txndtnFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToTxnDate", txnFilter.TxnDateRangeFilter.ToDate.ToString("yyyy-MM-dd")));
                        entityQueryRq.AppendChild(txndtnFilter);
                    }                    

                    // The name filters below are each written only when present, in the order
                    // entity, account, currency, with the reference range placed between account
                    // and currency.
                    if (txnFilter.EntityFilter != null)
                    {
                        var entityFilter = xmlDoc.CreateElement("EntityFilter");
                        // Each entry of FullNames is written as a FullName element, one per entry; a
                        // null list throws.
                        txnFilter.EntityFilter.FullNames.ForEach(fullName =>
                        {
                            entityFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                        });
                        entityQueryRq.AppendChild(entityFilter);
                    }

                    if (txnFilter.AccountFilter != null)
                    {
                        var accountFilter = xmlDoc.CreateElement("AccountFilter");
                        txnFilter.AccountFilter.FullNames.ForEach(fullName => {
                            accountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                        });
                        entityQueryRq.AppendChild(accountFilter);
                    }

                    // From and To are written as given, with no check that either is set or that
                    // From is not after To.
                    if (txnFilter.RefRangeFilter != null)
                    {
                        var refRangeFilter = xmlDoc.CreateElement("RefNumberRangeFilter");
                        refRangeFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromRefNumber", txnFilter.RefRangeFilter.From));
                        refRangeFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToRefNumber", txnFilter.RefRangeFilter.To));
                        entityQueryRq.AppendChild(refRangeFilter);
                    }

                    if (txnFilter.CurrencyFilter != null)
                    {
                        var curFilter = xmlDoc.CreateElement("CurrencyFilter");
                        txnFilter.CurrencyFilter.FullNames.ForEach(fullName =>
                        {
                            curFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                        });
                        entityQueryRq.AppendChild(curFilter);
                    }

                    // Null and empty status strings both leave the element out; other values are
                    // sent unchanged.
                    if (!string.IsNullOrEmpty(txnFilter.PaidStatus))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "PaidStatus", txnFilter.PaidStatus));
                    }

                    if (!string.IsNullOrEmpty(txnFilter.PendingStatus))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "PendingStatus", txnFilter.PendingStatus));
                    }
                    
                    // The metaData attribute is set only in filter mode, not for a RefNumbers
                    // request.
                    entityQueryRq.SetAttribute("metaData", "ID");
                }
                
                // Settings is read only here, so a null settings object throws only when a filter
                // is given; the four excluded types get no line flag, and BuildAssembly takes
                // AssemblyLineFilter where other types take IncludeLineItems.
                if (settings.EnableMultiLine && entityType != EntityType.Charge && entityType != EntityType.TimeTracking && entityType != EntityType.Transfer && entityType != EntityType.VehicleMileage)
                {
                    entityQueryRq.AppendChild(
                        QbXmlUtils.CreateXmlElement(xmlDoc, entityType == EntityType.BuildAssembly ? "AssemblyLineFilter" : "IncludeLineItems", "true")); // enable line items
                }
                // Only Invoice and Bill requests ask for linked transactions.
                if (entityType == EntityType.Invoice ||
                    entityType == EntityType.Bill)
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeLinkedTxns", "true")); // enable linked transactions
                }
                // OwnerID 0 is added only for types that EntityMetaData.HasCustomFields reports as
                // having custom fields.
                if (EntityMetaData.HasCustomFields(entityType))
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0")); // enable owner id
                }
            }

            // The request is attached last, so the envelope holds a single fully built request.
            qbXML.AppendChild(entityQueryRq);

            return xmlDoc;
        }
    }
}
