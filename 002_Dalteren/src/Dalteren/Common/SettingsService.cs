using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dalteren.Common
{
    /// <summary>
    /// Settings of the application as named text values, kept in a JSON file in the application
    /// folder. A setting that was never written reads as null. Each read or write of a setting
    /// reads the file first, so a file written from outside (an uploaded settings zip) holds.
    /// </summary>
    public class SettingsService : IBaseService
    {
        private static SystemLogger LOG = SystemLogger.getLogger(typeof(SettingsService));
        private static string FILE_NAME = "settings.json";

        private Dictionary<string, string> properties = new Dictionary<string, string>();
        private object lockObject = new object();

        private string FilePath
        {
            get { return ServiceFactory.AppPath + "\\" + FILE_NAME; }
        }

        public void Start()
        {
            lock (lockObject)
            {
                try
                {
                    if (File.Exists(FilePath))
                        properties = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
                }
                catch (Exception e)
                {
                    LOG.Error(e);
                }
            }
        }

        public string GetProperty(string key)
        {
            lock (lockObject)
            {
                Start();
                string value;
                return properties.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Stores the value and writes the whole settings file at once.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            lock (lockObject)
            {
                Start();
                properties[key] = value;
                Directory.CreateDirectory(ServiceFactory.AppPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties, Formatting.Indented));
            }
        }

        public void Close()
        {
        }

        public void Shutdown()
        {
        }
    }
}
