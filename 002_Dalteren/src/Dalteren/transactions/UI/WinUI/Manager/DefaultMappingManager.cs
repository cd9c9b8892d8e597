/*
 * Builds default field-mapping lists for an entity type by delegating to MappingFactory, in a
 * default, UPS, QBO or IIF flavour. The WithCustomFields methods first ask QBCompanyService for
 * the company's custom field names for that type and pass them on. The plain methods pass null and
 * never query the company. A failed fetch is logged and does not stop the call, so the factory
 * still runs, only with a null list.
 */
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;

namespace Dalteren.transactions.UI.WinUI.Manager
{
    public class DefaultMappingManager
    {
        static SystemLogger LOG = SystemLogger.getLogger(typeof(DefaultMappingManager));

        /// <summary>
        /// The fetch runs before the build. If FetchCompanyCustomFieldsList throws,
        /// customFieldNames stays null and the result matches GetDefaultMapping(country, type).
        /// </summary>
        public static List<MappingConfig> GetDefaultMappingWithCustomFields(string country, EntityType type)
        {
            List<string> customFieldNames = null;
            try
            {
                customFieldNames = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception c)
            {
                // The exception is logged and swallowed, so callers never see the fetch failure.
                LOG.Error(c); 
            }
            return MappingFactory.GetDefaultMapping(country, type, customFieldNames);
        }

        /// <summary>
        /// Uses the same fetch-then-build steps, but the UPS mapping takes no country argument.
        /// </summary>
        public static List<MappingConfig> GetUPSDefaultMappingWithCustomFields(EntityType type)
        {
            List<string> customFieldNames = null;
            try
            {
                customFieldNames = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception c)
            {
                LOG.Error(c);
            }
            return MappingFactory.GetUPSDefaultMapping(type, customFieldNames);
        }

        public static List<MappingConfig> GetQBODefaultMappingWithCustomFields(string country, EntityType type)
        {
            List<string> customFieldNames = null;
            try
            {
                customFieldNames = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception c)
            {
                LOG.Error(c);
            }
            return MappingFactory.GetQBODefaultMapping(country, type, customFieldNames);
        }

        public static List<MappingConfig> GetIIFDefaultMappingWithCustomFields(string country, EntityType type)
        {
            List<string> customFieldNames = null;
            try
            {
                customFieldNames = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception c)
            {
                LOG.Error(c);
            }
            return MappingFactory.GetIIFDefaultMapping(country, type, customFieldNames);
        
        }

        /// <summary>
        /// Makes no company lookup, so this works without reaching QBCompanyService.
        /// </summary>
        public static List<MappingConfig> GetIIFDefaultMapping(string country, EntityType type)
        {
            return MappingFactory.GetIIFDefaultMapping(country, type, null);
        }

        public static List<MappingConfig> GetQBODefaultMapping(string country, EntityType type)
        {
            return MappingFactory.GetQBODefaultMapping(country, type, null);
        }

        public static List<MappingConfig> GetDefaultMapping(string country, EntityType type)
        {
            // The cast gives the null the List<string> type that the custom-field variants pass.
            return MappingFactory.GetDefaultMapping(country, type, (List<string>)null);
        }
    }
}
