/*
 * Builds default mapping lists for an entity type by delegating to MappingFactory, choosing the
 * generic, UPS, QBO or IIF variant. The "WithCustomFields" methods first ask QBCompanyService for
 * the company's custom field names for that type, while the other methods pass null instead. If
 * the fetch throws, the exception is logged and the mapping is still built, with null custom
 * fields, so callers get a result rather than an error.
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
        /// <summary>
        /// One logger is shared by all the static methods here.
        /// </summary>
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(DefaultMappingManager));
        public static List<MappingConfig> GetDefaultMappingWithCustomFields(string country, EntityType type)
        {
            // Stays null when the fetch throws, so MappingFactory then gets the same argument the
            // plain GetDefaultMapping passes.
            List<string> customFields = null;
            try
            {
                customFields = QBCompanyService.FetchCompanyCustomFieldsList(type);

            }
            catch (Exception e)
            {
                // Swallowed after logging; the default mapping below is still returned.
                LOG.Error(e);
            }
            return MappingFactory.GetDefaultMapping(country, type, customFields);
        }

        /// <summary>
        /// Unlike the other variants, this one takes no country; only the entity type reaches
        /// GetUPSDefaultMapping.
        /// </summary>
        public static List<MappingConfig> GetUPSDefaultMappingWithCustomFields( EntityType type)
        {
            List<string> customFields = null;
            try
            {
                customFields = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return MappingFactory.GetUPSDefaultMapping(type, customFields);
        }

        public static List<MappingConfig> GetQBODefaultMappingWithCustomFields(string country, EntityType type)
        {
            List<string> customFields = null;
            try
            {
                customFields = QBCompanyService.FetchCompanyCustomFieldsList(type);
            }
            catch (Exception e)
            {
                LOG.Error(e);
            }
            return MappingFactory.GetQBODefaultMapping(country, type, customFields);
        }

        public static List<MappingConfig> GetIIFDefaultMappingWithCustomFields(string country, EntityType type)
        {
            List<string> customFields = null;
            try
            {
                customFields = QBCompanyService.FetchCompanyCustomFieldsList(type);

            }
            catch(Exception e)
            {
                LOG.Error(e);
            }
            return MappingFactory.GetIIFDefaultMapping(country, type,customFields);
        }

        /// <summary>
        /// Makes no company lookup, so it never calls QBCompanyService and never logs.
        /// </summary>
        public static List<MappingConfig> GetIIFDefaultMapping(string country, EntityType type)
        {
            return MappingFactory.GetIIFDefaultMapping(country, type,null);
        }

        public static List<MappingConfig> GetQBODefaultMapping(string country, EntityType type)
        {
            return MappingFactory.GetQBODefaultMapping(country, type,null);
        }

        public static List<MappingConfig> GetDefaultMapping(string country, EntityType type)
        {
            return MappingFactory.GetDefaultMapping(country, type, null);
        }
    }
}
