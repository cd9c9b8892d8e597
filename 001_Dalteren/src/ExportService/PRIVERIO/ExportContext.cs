/*
 * Bundles one export's filter, settings and query XML document so they travel as a single object.
 */
namespace ExportService.PRIVERIO
{
    #region Using Directives
    using ExportService.Filters;
    using System.Xml;
    #endregion

    public class ExportContext
    {
        #region Constructor
        /// <summary>
        /// Stores each argument as given, without null checks; every property stays reassignable
        /// afterwards.
        /// </summary>
        public ExportContext(QBQueryFilter filter, ExportSettings settings, XmlDocument query)
        {
            Filter = filter;
            Settings = settings;
            QueryXmlDoc = query;
        }
        #endregion

        #region Public Accessors
        public QBQueryFilter Filter { get; set; }

        public ExportSettings Settings { get; set; }

        public XmlDocument QueryXmlDoc { get; set; }
        #endregion
    }
}
