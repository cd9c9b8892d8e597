using System;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.Common
{
    /// <summary>
    /// Reads the "key=value" files that ship in the installation folder, such as the mandatory and
    /// important field lists of the mappings. Blank lines and lines starting with # are skipped.
    /// </summary>
    public class PropertyUtil
    {
        public const string FILE_MANDATORY = "MandatoryMapping.txt";
        public const string FILE_IMPORTANT = "ImportantMapping.txt";
        public const string FILE_DEPENDENT_MANDATORY = "MandatoryDependents.txt";

        private static SystemLogger LOG = SystemLogger.getLogger(typeof(PropertyUtil));

        public static string GetAppInstallationDirectory()
        {
            return Path.GetDirectoryName(typeof(PropertyUtil).Assembly.Location);
        }

        /// <summary>
        /// A file that is missing gives an empty dictionary; a key given twice keeps its last value.
        /// </summary>
        public static IDictionary<string, string> ReadDictionaryFile(string fileName)
        {
            IDictionary<string, string> dictionary = new Dictionary<string, string>();
            string path = GetAppInstallationDirectory() + "\\" + fileName;
            if (!File.Exists(path))
            {
                LOG.Warn("Property file not found: {0}", path);
                return dictionary;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string trimmed = line.Trim();
                int separator = trimmed.IndexOf('=');
                if (trimmed.Length == 0 || trimmed.StartsWith("#") || separator < 1)
                    continue;
                dictionary[trimmed.Substring(0, separator).Trim()] = trimmed.Substring(separator + 1).Trim();
            }
            return dictionary;
        }

        /// <summary>
        /// Per entity: each dependent field, then the comma-separated main fields it needs.
        /// </summary>
        public static IDictionary<string, string> ReadDepententMandatoryDictionaryFile(string fileName)
        {
            return ReadDictionaryFile(fileName);
        }
    }
}
