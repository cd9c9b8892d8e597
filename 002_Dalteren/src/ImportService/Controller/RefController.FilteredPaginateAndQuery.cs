/*
 * Fetches entity records from QuickBooks page by page, and separately runs a qbXML query filtered
 * by full names. PaginateAndFetchAll calls PaginateAndFetch with a rising page number until it
 * reports no more data, pausing between pages. QueryQuickBooks builds a versioned qbXML document,
 * adds one FullName filter per name, posts it over the job's connection and turns the response
 * into entity details through DownloadController.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

#endregion

namespace ImportService.Controller
{
    public partial class RefController
    {
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public static void PaginateAndFetchAll(ImportJob job, EntityType entityType, string XmlElement, string filter)
        {
            // Pages are numbered from 1, so the first call asks for page 1.
            int iterator = 1;
            while (true)
            {
                if (!PaginateAndFetch(job, entityType, XmlElement, filter, iterator)) break;
                // Waits five seconds before asking for the next page.
                Thread.Sleep(5000);
                iterator++;
            }
        }
        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        private static void QueryQuickBooks(ImportJob job, EntityType entity, List<string> nameCollection)
        {
            // A null or empty name list sends no request.
            if (nameCollection == null || nameCollection.Count == 0)
                return;

            Type entityClassType = Helper.Common.GetEntityType(entity);

            XmlElement rootElement;
            XmlDocument xmlDoc;
            XmlElement entityQueryRq;

            xmlDoc = new XmlDocument();

            rootElement = DownloadController.CreateQBXMLVersion(xmlDoc, job.Credential.Version);

            // The request element's path is built from the entity's name, so each entity type
            // selects its own QueryRq node.
            entityQueryRq = (XmlElement)rootElement.SelectSingleNode("/QBXML/QBXMLMsgsRq/" + entity + "QueryRq");

            entityQueryRq.SetAttribute("metadata", "MetaDataAndResponseData");
            // Asks for a new iterator, along with metadata and response data.
            entityQueryRq.SetAttribute("iterator", "Start");
            entityQueryRq.SetAttribute("iteratorID", "201");

            foreach (var name in nameCollection)
                entityQueryRq.AppendChild(ImportService.Helper.XmlHelper.CreateXmlElement(xmlDoc, "FullName", name));

            int countFetched = 0;
            // countFetched is passed by ref so BuildElements can hand back a count.
            GenericEntityDetail[] outputEntities = DownloadController.BuildElements(DownloadController.FetchData(DownloadController.PostRequest(job.qbCon, xmlDoc.OuterXml), entity), ref countFetched, entityClassType);
        }
    }
}
