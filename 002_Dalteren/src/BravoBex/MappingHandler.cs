/*
 * Builds the list of mapping configurations for one entity: default mappings with custom fields,
 * then the QBO default mappings, then any user mappings. Before user mappings are added, each one
 * is given every custom-field line from the first default configuration that it lacks. Every
 * failure is logged, and whatever list has been built so far is returned.
 */
using CommonServiceLocator;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Constants = Dalteren.transactions.UI.WinUI.Helpers.Constants;

namespace BravoBex
{
    public class MappingHandler
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(MappingHandler));

        /// <summary>
        /// Get list all mapping and default mapping
        /// </summary>
        /// <param name="requestedEntity">entity whose mappings are returned; null returns an empty list</param>
        /// <returns></returns>
        public static List<MappingConfig> GetAllMappings(EntityMapping requestedEntity)
        {
            List<MappingConfig> mappingConfig = new List<MappingConfig>();

            try
            {
                if (requestedEntity != null)
                {
                    // Turns the entity name into the EntityType that every lookup below is keyed
                    // by, together with QBSessionManager.Country.
                    EntityType entity = Constants.ConvertToEntity(requestedEntity.EntityName);

                    //All default Mappings
                    List<MappingConfig> defaultMapping = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entity);
                    mappingConfig.AddRange(defaultMapping);

                    List<MappingConfig> qboDefaultMapping = DefaultMappingManager.GetQBODefaultMappingWithCustomFields(QBSessionManager.Country, entity);
                    mappingConfig.AddRange(qboDefaultMapping);

                    // User Mappings
                    var userMapping = MappingFactory.GetUserMapping(QBSessionManager.Country, entity);

                    if (userMapping != null)
                    {
                        // Maps each custom-field key to its file header, collected only from the
                        // first configuration in the list.
                        var cfKeys = new Dictionary<string, string>();

                        // If both default lists are empty, indexing [0] throws. The catch logs it
                        // and the method returns the empty list.
                        mappingConfig[0].Lines?.ForEach(cfmappingLine =>
                        {
                            if (cfmappingLine.Key.IndexOf(Constants.CF_KEY_IDENTIFIER) > -1)
                            {
                                var fieldPath = cfmappingLine.Key;
                                // Dictionary.Add throws on a key seen twice. The catch then
                                // returns only the two default lists built so far.
                                cfKeys.Add(fieldPath, cfmappingLine.FileHeader);
                            }
                        });

                        // Each user configuration is changed in place: it gets a line for each
                        // collected key it has no line for. For example, if the first default
                        // holds key K with header H, a user configuration without K gains
                        // MappingLine(K, H), and one that already has K is left as it is.
                        userMapping?.ForEach(userMappingConfig =>
                        {
                            foreach (var entry in cfKeys)
                            {
                                var cfMappingLines = new List<MappingLine>();
                                if (!userMappingConfig.Lines.Where(u => u.Key == entry.Key).Any())
                                {
                                    cfMappingLines.Add(new MappingLine(entry.Key, entry.Value));
                                }

                                if (cfMappingLines.Count > 0)
                                    userMappingConfig.Lines.AddRange(cfMappingLines);
                            }
                        });

                        // Rebuilds the result so the user mappings follow the defaults, with the
                        // defaults first and the QBO defaults second. When there are no user
                        // mappings, the two default lists added above are returned instead.
                        mappingConfig = defaultMapping
                      .Concat(qboDefaultMapping)
                      .Concat(userMapping)
                      .ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                LOG.Error(ex);
            }
            return mappingConfig;
        }

        /// <summary>
        /// Returns the first default configuration for the entity in the current country, or null
        /// when there is none.
        /// </summary>
        public static MappingConfig GetDefaultMapping(EntityType entityType)
        {
            List<MappingConfig> mappingConfig = DefaultMappingManager.GetDefaultMappingWithCustomFields(QBSessionManager.Country, entityType);
            return mappingConfig.Count > 0 ? mappingConfig[0] : null;
        }
    }
}
