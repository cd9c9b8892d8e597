/*
 * Loads, for each entity name, a file that maps each dependent field to a comma-separated list of
 * main fields. The result is cached in a static dictionary on first use, so later calls for that
 * entity read from memory.
 */
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping
{
    public class DependentMandatoryMappingService
    {
        static IDictionary<string, IDictionary<string, string>> dictionaries = new Dictionary<string, IDictionary<string, string>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllDependentFields(string entity)
        {
            // Both methods share this load-once check. The file name is the entity name followed
            // by FILE_DEPENDENT_MANDATORY.
            if (!dictionaries.Keys.Contains(entity))
            {
                var dictionary = PropertyUtil.ReadDepententMandatoryDictionaryFile(entity + PropertyUtil.FILE_DEPENDENT_MANDATORY);
                dictionaries.Add(entity, dictionary);
            }
            return dictionaries[entity].Keys.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllMainFields(string entity, string dependentField)
        {
            if (!dictionaries.Keys.Contains(entity))
            {
                var dictionary = PropertyUtil.ReadDepententMandatoryDictionaryFile(entity + PropertyUtil.FILE_DEPENDENT_MANDATORY);
                dictionaries.Add(entity, dictionary);
            }
            // An unknown dependentField throws KeyNotFoundException. Empty entries are dropped, so
            // "A,,B" gives A and B.
            return dictionaries[entity][dependentField].Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
