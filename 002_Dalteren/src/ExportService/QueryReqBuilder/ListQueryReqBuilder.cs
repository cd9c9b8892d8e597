/*
 * Builds a qbXML list query request as an XmlDocument for one entity type. PrepareQueryXml creates
 * the envelope and names the request after the entity type. It then fills the request from a
 * ListFilter, using either explicit FullName entries alone, or an iterator start plus
 * active-status, modified-date, amount, currency and class filters. In both cases
 * AddIncludeRetElement then appends the customer field list, and an OwnerID is added for entities
 * with custom fields. The request element is attached to the envelope only when a filter is
 * supplied.
 */
using System.Collections.Generic;
using System.Xml;
using QBService;
using Dalteren.PRIVERIO;
using ExportService.Filters;
using Dalteren.Common;

namespace ExportService.QueryReqBuilder
{
    public class ListQueryReqBuilder
    {
        /// <summary>
        /// Builds a new document on each call, and the order of the AppendChild calls below is the
        /// order of the child elements in the request.
        /// </summary>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement parentElement = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            // Example: EntityType.Customer gives the element name CustomerQuery, so the enum
            // member names must match the qbXML request names.
            string entityName = entityType.ToString() + "Query";
            XmlElement entityQueryRq = xmlDoc.CreateElement(entityName);

            // With a null filter the query element is never attached, so the returned document
            // holds only the envelope.
            if (filter != null)
            {
                // Any non-null filter must be a ListFilter, or this cast throws.
                var listFilter = (ListFilter)filter;

                // Names, when present, replace every other criterion: only FullName elements are
                // written, with no iterator, status, date, amount, currency or class filter.
                if (listFilter.FullNames != null && listFilter.FullNames.Count > 0)
                {
                    foreach (string fullName in listFilter.FullNames)
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                    }
                }
                else
                {
                    // Iterated queries carry iterator="Start" and request ListID first; for a
                    // Customer, the customer field list is appended after it.
                    if (EntityMetaData.HasIterator(entityType))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", "ListID"));
                        entityQueryRq.SetAttribute("iterator", "Start");
                    }

                    if (!string.IsNullOrEmpty(listFilter.ActiveStatus))
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ActiveStatus", listFilter.ActiveStatus));
                    }

                    // DateTime.MinValue means a bound was not set. The lower bound is written once
                    // either one is set; an unset upper bound is left out.
                    if (listFilter.ModifiedDateRangeFilter != null &&
                        (listFilter.ModifiedDateRangeFilter.FromDate != System.DateTime.MinValue || listFilter.ModifiedDateRangeFilter.ToDate != System.DateTime.MinValue))
                    {
                        // Example: if FromDate is unset and ToDate is set, MinValue formatted with
                        // DATE_FORMAT_WITH_TIME is written as FromModifiedDate.
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromModifiedDate", listFilter.ModifiedDateRangeFilter.FromDate.ToString(Constants.DATE_FORMAT_WITH_TIME)));
                        if (listFilter.ModifiedDateRangeFilter.ToDate != System.DateTime.MinValue)
                            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToModifiedDate", listFilter.ModifiedDateRangeFilter.ToDate.ToString(Constants.DATE_FORMAT_WITH_TIME)));
                    }

                    if (listFilter.AmountFilter != null)
                    {
                        XmlElement amountFilter = xmlDoc.CreateElement("EntityAmountFilter");

                        amountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "Operator", listFilter.AmountFilter.Operator));
                        amountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, Constants.Amount, listFilter.AmountFilter.Amount));

                        entityQueryRq.AppendChild(amountFilter);
                    }

                    if (listFilter.CurrencyFilter != null)
                    {
                        XmlElement currencyFilter = xmlDoc.CreateElement("CurrencyFilter");

                        // Each name becomes a FullName child, and an empty list still writes an
                        // empty CurrencyFilter element.
                        listFilter.CurrencyFilter.FullNames.ForEach(fullName =>
                        {
                            currencyFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                        });

                        entityQueryRq.AppendChild(currencyFilter);
                    }

                    if (listFilter.ClassFilter != null)
                    {
                        XmlElement classFilter = xmlDoc.CreateElement("ClassFilter");

                        // Built the same way as the currency filter, so an empty name list leaves
                        // ClassFilter empty.
                        listFilter.ClassFilter.FullNames.ForEach(fullName =>
                        {
                            classFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                        });

                        entityQueryRq.AppendChild(classFilter);
                    }
                }
           
                // Runs on both branches, so a Customer queried by FullName also gets the
                // restricted field list.
                AddIncludeRetElement(entityType, entityQueryRq, xmlDoc);

                // OwnerID is set to 0 and follows all IncludeRetElement entries, for entity types
                // that EntityMetaData marks as having custom fields.
                if (EntityMetaData.HasCustomFields(entityType))
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));
                }

                parentElement.AppendChild(entityQueryRq);
            }
          
            return xmlDoc;
        }

        /// <summary>
        /// Adds IncludeRetElement entries, which limit the fields returned, only for
        /// EntityType.Customer and leaves other types unchanged. ListID is not in this list; only
        /// the iterator branch adds it.
        /// </summary>
        private static void AddIncludeRetElement(EntityType entityType, XmlElement entityQueryRq, XmlDocument xmlDoc)
        {
            if (entityType == EntityType.Customer)
            {
                var additionalFields = new List<string>()
                {
                    "BalanceTotal",
                    "CompanyName",
                    "Contact",
                    "Email",
                    "EntityRef",
                    "FormattedAddress",
                    "FullName",
                    "IsActive",
                    "Name",
                    "ParentRef",
                    "Phone",
                    "Sublevel",
                    "TimeCreated",
                    "TimeModified",
                    "Fax",
                    "CreditLimit",
                    "PreferredDeliveryMethod",
                    "CardNumber",
                    "TaxIdentifier",
                    "TermsRef",
                    "CurrencyRef",
                    "Notes",
                    "ExternalGUID",
                    "SalesRepRef",
                    "ShipAddress_Block",
                    "FirstName",
                    "MiddleName",
                    "LastName",
                    "JobTitle",
                    "Suffix",
                    "NamePrefix",
                    "AltPhone",
                    "AltContact",
                    "ResaleNumber",
                    "JobStatus",
                    "JobType",
                    "WebSite",
                    "Salutation",
                    "FOB",
                    "BillingAddress",
                    "ShippingMethodRef",
                    "PaymentMethodRef",
                    "BillAddress",
                    "BillAddressBlock",
                    "PrintAs",
                    "Tax1099Ident",
                    "OpenBal",
                    "JobStartDate",
                    "JobProjectedEndDate",
                    "JobEndDate",
                    "JobDesc",
                    "PriceLevelRef"
                };


                // Each name becomes its own IncludeRetElement child, in list order.
                additionalFields.ForEach(additionalField =>
                {
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", additionalField));
                });
            }         
        }
    }
}
