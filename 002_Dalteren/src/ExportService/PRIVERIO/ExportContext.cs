/*
 * Groups the filter, export settings and query XML document for one export; the constructor stores
 * all three references as given.
 */
using ExportService.Filters;
using System.Xml;

namespace ExportService.PRIVERIO
{
    public class ExportContext
    {
        public ExportContext(QBQueryFilter filter, ExportSettings settings, XmlDocument query)
        {
            this.Filter = filter;
            this.Settings = settings;
            this.QueryXmlDoc = query;
        }

        public QBQueryFilter Filter { get; set; }
        public ExportSettings Settings { get; set; }
        public XmlDocument QueryXmlDoc { get; set; }
    }
}
