using ExportService.Filters;
using QBService;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ExportService.QueryReqBuilder
{
    /// <summary>
    /// Builds list query requests, named from the entity type plus "QueryRq", inside the envelope
    /// for the session's highest version.
    /// </summary>
    public class ListQueryReqBuilder
    {
        /// <summary>
        /// Prepare query xml
        /// </summary>
        /// <param name="entityType"> Entity type </param>
        /// <param name="filter"> Filter </param>
        /// <returns> Xml document </returns>
        public static XmlDocument PrepareQueryXml(EntityType entityType, QBQueryFilter filter)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement envelope = QbXmlUtils.PrepareXmlEnvelope(xmlDoc, QBSessionManager.MaxVersion);

            string queryReqName = entityType.ToString() + "QueryRq";
            XmlElement entityQueryRq = xmlDoc.CreateElement(queryReqName);

            // With a null filter the request element is never added, so the document holds only an
            // empty envelope.
            if (filter != null)
            {
                // Throws InvalidCastException when the filter is not a ListFilter.
                ListFilter listFilter = (ListFilter)filter;

                // filter for full name list
                if (listFilter.FullNames != null && listFilter.FullNames.Count > 0)
                {
                    // A name lookup goes out alone: no paging, status, date, amount, currency or
                    // class elements are added alongside FullName.
                    foreach (var fullName in listFilter.FullNames)
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName));
                }
                else
                {
                    // Paged queries ask for 100 records at a time and open an iterator with
                    // iterator="Start".
                    if (EntityMetaData.HasIterator(entityType)) // add max returned and iterator for query using iterator
                    {
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "MaxReturned", "100"));
                        entityQueryRq.SetAttribute("iterator", "Start");
                    }

                    if (!string.IsNullOrEmpty(listFilter.ActiveStatus))
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ActiveStatus", listFilter.ActiveStatus));

                    // filter for modified date range
                    if (listFilter.ModifiedDateRangeFilter != null && 
                        (listFilter.ModifiedDateRangeFilter.FromDate != DateTime.MinValue || listFilter.ModifiedDateRangeFilter.ToDate != DateTime.MinValue))
                    {
                        // The lower bound is written once either is set, and an unset one goes out
                        // on the day of DateTime.MinValue; an unset upper bound is left out. The upper
                        // bound is the end of its day, so a range that ends today takes in what was
                        // modified today.
                        entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "FromModifiedDate",
                            listFilter.ModifiedDateRangeFilter.FromDate.ToString(Constants.DATE_FORMAT_WITH_TIME)));
                        if (listFilter.ModifiedDateRangeFilter.ToDate != DateTime.MinValue)
                            entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "ToModifiedDate",
                                listFilter.ModifiedDateRangeFilter.ToDate.Date.AddDays(1).AddSeconds(-1).ToString(Constants.DATE_FORMAT_WITH_TIME)));
                    }


                    // filter for amount
                    if (listFilter.AmountFilter != null)
                    {
                        XmlElement amountFilter = xmlDoc.CreateElement("AmountFilter");
                        amountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "Operator", listFilter.AmountFilter.Operator));
                        amountFilter.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "Amount", listFilter.AmountFilter.Amount));

                        entityQueryRq.AppendChild(amountFilter);
                    }

                    // filter for currency
                    if (listFilter.CurrencyFilter != null)
                    {
                        XmlElement currencyFilter = xmlDoc.CreateElement("CurrencyFilter");
                        // Throws when the currency filter is present but its FullNames list is
                        // null; an empty list yields an empty CurrencyFilter element.
                        listFilter.CurrencyFilter.FullNames.ForEach(fullName => currencyFilter.AppendChild
                        (QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName)));

                        entityQueryRq.AppendChild(currencyFilter);
                    }

                    // filter for class
                    if (listFilter.ClassFilter != null)
                    {
                        XmlElement classFilter = xmlDoc.CreateElement("ClassFilter");
                        // Same as the currency filter: a null FullNames list throws and an empty
                        // one leaves ClassFilter empty.
                        listFilter.ClassFilter.FullNames.ForEach(fullName => classFilter.AppendChild
                        (QbXmlUtils.CreateXmlElement(xmlDoc, "FullName", fullName)));

                        entityQueryRq.AppendChild(classFilter);
                    }
                }

                // To receive completed fields
                AddIncludeRetElement(entityType, entityQueryRq, xmlDoc);

                //GetCustomFields
                if (EntityMetaData.HasCustomFields(entityType))
                    entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "OwnerID", "0"));

                // The request is added to the envelope only after all of its child elements, so
                // the child order set above is kept.
                envelope.AppendChild(entityQueryRq);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Add include return element for the entity
        /// </summary>
        /// <param name="entityType"> Entity type </param>
        /// <param name="entityQueryRq"> Xml element </param>
        /// <param name="xmlDoc"> Xml document </param>
        private static void AddIncludeRetElement(EntityType entityType, XmlElement entityQueryRq, XmlDocument xmlDoc)
        {
            // Only customers limit the returned fields; other entity types get no
            // IncludeRetElement and receive their full records.
            if (entityType == EntityType.Customer)
            {
                List<string> additionalFields = new List<string>() {"Email", "Fax", "Contact", "Phone", "FullName", "Name", "CompanyName", "FirstName", 
                    "MiddleName","LastName","BillAddress","ShipAddress","Terms","SalesRepRef","ListID","TimeCreated","TimeModified","EditSequence","IsActive", "AccountNumber","AddressInfo","CreditLimit","ParentRef","PreferredPaymentMethodRef","Sublevel","SalesTaxCodeRef", "DefaultShipTo"};
                // Each field becomes its own IncludeRetElement, in list order.
                additionalFields.ForEach(additionalField => entityQueryRq.AppendChild(QbXmlUtils.CreateXmlElement(xmlDoc, "IncludeRetElement", additionalField)));
            }
        }
    }
}
